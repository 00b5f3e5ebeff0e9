// Stand-in for the Unity engine (not Unity's code): 2D boxes and layers, sound and render components.
// Nothing is drawn or heard: these only hold their values.
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>A box of size around the transform's position.</summary>
    public class Collider2D : Behaviour {
        public Vector2 size = Vector2.one;
        public bool isTrigger;

        internal bool Overlaps(Collider2D other) {
            Vector3 a = transform.position, b = other.transform.position;
            return System.Math.Abs(a.x - b.x) * 2 < size.x + other.size.x && System.Math.Abs(a.y - b.y) * 2 < size.y + other.size.y;
        }
    }

    public class Collision2D {
        public GameObject gameObject;
    }

    public static class LayerMask {
        static readonly List<string> names = new List<string> { "Default" };

        /// <summary>Numbers a name on its first use; Default is 0.</summary>
        public static int NameToLayer(string layerName) {
            if (!names.Contains(layerName)) {
                names.Add(layerName);
            }
            return names.IndexOf(layerName);
        }
    }

    public static class Physics2D {
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2) {
            ignored.Add((layer1, layer2));
            ignored.Add((layer2, layer1));
        }

        internal static bool Ignored(int layer1, int layer2) => ignored.Contains((layer1, layer2));
    }

    /// <summary>A silent placeholder.</summary>
    public class AudioClip : Object {
        public float length = 0.5f;
    }

    public class AudioSource : Behaviour {
        public float volume = 1;
        public float pitch = 1;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        public void PlayOneShot(AudioClip clip) { }
    }

    /// <summary>A blank placeholder.</summary>
    public class Sprite : Object { }

    public class SpriteRenderer : Component {
        public bool enabled = true;
        public Sprite sprite;
    }

    public class TrailRenderer : Component {
        public float time = 0.2f;
    }

    public class ParticleSystem : Component {
        public float duration = 1;
        float enabledAt;

        void OnEnable() {
            enabledAt = Time.time;
        }

        /// <summary>True for its duration after the object was enabled.</summary>
        public bool IsAlive() => Time.time - enabledAt < duration;
    }
}
