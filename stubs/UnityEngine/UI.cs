// Stand-in for the Unity engine's UI (not the engine), with only the members this project calls.
namespace UnityEngine.UI {

    public class Text : Component {
        public string text;
    }

    public class RawImage : Component {
        public Texture texture;
    }

    public class Image : Component {
        public Sprite sprite;
    }

    public class Button : Component {
        public bool interactable = true;
    }
}
