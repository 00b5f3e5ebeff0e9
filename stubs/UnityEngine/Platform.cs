// Stand-in for the Unity engine (not Unity's code): time, input the host sets, the screen and camera,
// the application, quality levels, PlayerPrefs kept in a file and the Resources folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {
    public static class Time {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    /// <summary>Unity's key numbers, for the keys a player may bind.</summary>
    public enum KeyCode {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        /// <summary>True only in the frame the key went down.</summary>
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool anyKeyDown => down.Count > 0;
        public static Touch[] touches => Host.touches;
        public static int touchCount => Host.touches.Length;
        public static bool touchSupported => Host.touchSupported;
        public static Vector3 mousePosition => Host.mousePosition;
    }

    public static class Screen {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public class Camera : Behaviour {
        public bool orthographic = true;
        public float orthographicSize = 5;

        /// <summary>The camera tagged MainCamera.</summary>
        public static Camera main {
            get {
                // Only being active counts here; Unity also needs the camera to be enabled.
                GameObject obj = Host.objects.Find(o => o.CompareTag("MainCamera") && o.activeInHierarchy);
                return obj ? obj.GetComponent<Camera>() : null;
            }
        }

        public Vector3 ViewportToWorldPoint(Vector3 point) {
            float aspect = (float)Screen.width / Screen.height;
            Vector3 center = transform.position;
            // z comes back as given, where Unity takes it as a distance in front of the camera.
            return new Vector3(center.x + (point.x - 0.5f) * 2 * orthographicSize * aspect, center.y + (point.y - 0.5f) * 2 * orthographicSize, point.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 point) {
            return ViewportToWorldPoint(new Vector3(point.x / Screen.width, point.y / Screen.height, point.z));
        }
    }

    public static class Application {
        /// <summary>
        /// Always false, where Unity gives true on a phone or tablet.
        /// </summary>
        public static bool isMobilePlatform => false;

        /// <summary>Ends the host's run.</summary>
        public static void Quit() {
            Host.quit = true;
        }
    }

    public static class QualitySettings {
        static int level;

        public static int GetQualityLevel() => level;

        public static void SetQualityLevel(int index) {
            level = index;
        }
    }

    /// <summary>Kept in one plain file in the working directory: read at first use, written by Save
    /// and when the run ends.</summary>
    public static class PlayerPrefs {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, object> prefs;

        static Dictionary<string, object> Prefs {
            get {
                if (prefs == null) {
                    prefs = new Dictionary<string, object>();
                    if (File.Exists(FileName)) {
                        foreach (string line in File.ReadAllLines(FileName)) {
                            string[] parts = line.Split('\t', 3);
                            prefs[parts[0]] = parts[1] == "int" ? int.Parse(parts[2], CultureInfo.InvariantCulture)
                                : parts[1] == "float" ? float.Parse(parts[2], CultureInfo.InvariantCulture) : (object)parts[2];
                        }
                    }
                    AppDomain.CurrentDomain.ProcessExit += (sender, args) => Save();
                }
                return prefs;
            }
        }

        public static void SetInt(string key, int value) => Prefs[key] = value;
        public static void SetFloat(string key, float value) => Prefs[key] = value;
        public static void SetString(string key, string value) => Prefs[key] = value;
        public static int GetInt(string key) => Prefs.TryGetValue(key, out object value) && value is int i ? i : 0;
        public static float GetFloat(string key) => Prefs.TryGetValue(key, out object value) && value is float f ? f : 0;
        public static string GetString(string key) => Prefs.TryGetValue(key, out object value) && value is string s ? s : "";
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) => Prefs.Remove(key);
        public static void DeleteAll() => Prefs.Clear();

        public static void Save() {
            var lines = new List<string>();
            foreach (KeyValuePair<string, object> pair in Prefs) {
                string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
                lines.Add(pair.Key + "\t" + type + "\t" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
            }
            File.WriteAllLines(FileName, lines);
        }
    }

    public static class Resources {
        /// <summary>The asset of that name in the Resources folder shipped beside the game.</summary>
        public static Object Load(string path) {
            // Only .mixer files load, and always as an AudioMixer; Unity loads any asset type.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".mixer");
            if (!File.Exists(file)) {
                return null;
            }
            var mixer = new Audio.AudioMixer { name = path };
            foreach (string line in File.ReadAllLines(file)) {
                string[] parts = line.Split(' ');
                mixer.parameters[parts[0]] = float.Parse(parts[1], CultureInfo.InvariantCulture);
            }
            return mixer;
        }
    }
}
