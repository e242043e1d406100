// Stand-in for the Unity engine (not the engine): time, coroutine waits, the save, the log and
// assets, with only the members this project calls. Time passes only when the host calls Advance.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

    public static class Time {
        public static float timeSinceLevelLoad { get; private set; }

        private static readonly List<KeyValuePair<float, IEnumerator>> waiting = new List<KeyValuePair<float, IEnumerator>> ();

        /// <summary>The host's call: lets seconds pass and resumes each coroutine that comes due.</summary>
        public static void Advance (float seconds) {
            timeSinceLevelLoad += seconds;
            int due;
            while ((due = waiting.FindIndex (entry => entry.Key <= timeSinceLevelLoad)) >= 0) {
                IEnumerator routine = waiting [due].Value;
                waiting.RemoveAt (due);
                resume (routine);
            }
        }

        internal static void resume (IEnumerator routine) {
            if (routine.MoveNext ()) {
                WaitForSeconds wait = routine.Current as WaitForSeconds;
                float dueAt = timeSinceLevelLoad + (wait == null ? 0 : wait.seconds);
                // Kept in order of due time, so Advance resumes the earliest first.
                int at = waiting.FindIndex (entry => entry.Key > dueAt);
                waiting.Insert (at < 0 ? waiting.Count : at, new KeyValuePair<float, IEnumerator> (dueAt, routine));
            }
        }
    }

    public class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds (float seconds) {
            this.seconds = seconds;
        }
    }

    /// <summary>The save, kept in memory for the run.</summary>
    public static class PlayerPrefs {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object> ();

        public static int GetInt (string key, int defaultValue = 0) {
            object value;
            return values.TryGetValue (key, out value) ? (int)value : defaultValue;
        }

        public static void SetInt (string key, int value) {
            values [key] = value;
        }

        public static string GetString (string key, string defaultValue = "") {
            object value;
            return values.TryGetValue (key, out value) ? (string)value : defaultValue;
        }

        public static void SetString (string key, string value) {
            values [key] = value;
        }

        public static void DeleteAll () {
            values.Clear ();
        }
    }

    public static class Debug {
        public static void Log (object message) {
            System.Console.WriteLine (message);
        }

        public static void LogError (object message) {
            System.Console.Error.WriteLine (message);
        }
    }

    public class Texture {
        public string name;
    }

    public class Texture2D : Texture {
        public Texture2D (int width, int height) {
        }

        /// <summary>No decoder here: takes any non-empty data as the image.</summary>
        public bool LoadImage (byte[] data) {
            return data != null && data.Length > 0;
        }
    }

    public class Sprite {
        public string name;
    }
}
