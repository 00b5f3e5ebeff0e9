// Stand-in for the Unity engine (not Unity's code): UI components that only hold their values, the
// audio mixer, and the event system and scene manager the scripts name.
using System.Collections.Generic;

namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text = "";
    }

    public class Button : Behaviour {
        public bool interactable = true;
    }

    public class Image : Behaviour {
        public Color color = new Color(1, 1, 1);
        public Sprite sprite;
    }

    /// <summary>Its value is kept within minValue..maxValue.</summary>
    public class Slider : Behaviour {
        float min;
        float max = 1;
        float current;
        public RectTransform fillRect;

        public float minValue { get => min; set { min = value; this.value = current; } }
        public float maxValue { get => max; set { max = value; this.value = current; } }
        public float value { get => current; set => current = Mathf.Clamp(value, min, max); }
    }
}

namespace UnityEngine.Audio {
    public class AudioMixerGroup : Object { }

    /// <summary>Holds its exposed parameters; others can't be set or read.</summary>
    public class AudioMixer : Object {
        internal readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value) {
            if (!parameters.ContainsKey(name)) {
                return false;
            }
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) {
            return parameters.TryGetValue(name, out value);
        }
    }
}

namespace UnityEngine.EventSystems {
    public class EventSystem {
        public static EventSystem current { get; } = new EventSystem();

        /// <summary>The stand-in has no pointer over UI.</summary>
        public bool IsPointerOverGameObject(int pointerId) => false;
    }

    public interface ICanvasRaycastFilter {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager { }
}
