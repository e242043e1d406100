// Stand-in for the Unity engine (not the engine): game objects, components and transforms, with
// only the members this project calls.
using System.Collections.Generic;

namespace UnityEngine {

    public class GameObject {
        public string name;
        public readonly Transform transform;
        private readonly List<Component> components = new List<Component> ();
        private bool active = true;

        public GameObject (string name) {
            this.name = name;
            transform = AddComponent<Transform> ();
        }

        public bool activeSelf { get { return active; } }

        /// <summary>
        /// This stub only sets the flag, while Unity also calls OnEnable or OnDisable on the
        /// object's scripts.
        /// </summary>
        public void SetActive (bool value) {
            active = value;
        }

        public T AddComponent<T> () where T : Component, new() {
            T component = new T ();
            component.gameObject = this;
            components.Add (component);
            return component;
        }

        public T GetComponent<T> () where T : class {
            foreach (Component component in components) {
                if (component is T) {
                    return component as T;
                }
            }
            return null;
        }
    }

    public class Component {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T> () where T : class {
            return gameObject.GetComponent<T> ();
        }
    }

    public class Transform : Component {
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform> ();

        public Transform parent {
            get { return parentTransform; }
            set {
                if (parentTransform != null) {
                    parentTransform.children.Remove (this);
                }
                parentTransform = value;
                if (value != null) {
                    value.children.Add (this);
                }
            }
        }

        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

        /// <summary>Finds a descendant by a path of child names, such as "Header/Name"; null when none.</summary>
        public Transform Find (string path) {
            Transform current = this;
            foreach (string childName in path.Split ('/')) {
                current = current.children.Find (child => child.gameObject.name == childName);
                if (current == null) {
                    return null;
                }
            }
            return current;
        }
    }

    public class MonoBehaviour : Component {
        /// <summary>
        /// Runs to the first yield at once, as Unity does. Unlike Unity, it returns no Coroutine
        /// and doesn't stop when the object is deactivated.
        /// </summary>
        public void StartCoroutine (System.Collections.IEnumerator routine) {
            Time.resume (routine);
        }
    }
}
