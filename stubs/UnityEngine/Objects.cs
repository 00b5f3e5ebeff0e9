// Stand-in for the Unity engine (not Unity's code): objects, components, the hierarchy and messages.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Object {
        public virtual string name { get; set; }

        /// <summary>False when null, as the scripts write `if (healthBar)`.</summary>
        public static implicit operator bool(Object o) {
            return !ReferenceEquals(o, null);
        }

        public static T Instantiate<T>(T original) where T : Object {
            if (original is Component component) {
                return (T)(object)Host.Copy(component.gameObject).GetComponent(component.GetType());
            }
            return (T)(object)Host.Copy((GameObject)(object)original);
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object {
        internal bool active = true;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public int layer;
        public string tag = "Untagged";

        /// <summary>A RectTransform among the types makes this a UI object.</summary>
        public GameObject(string name, params Type[] types) {
            this.name = name;
            transform = Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            Attach(transform);
            Host.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            if (active == value) {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) {
                Host.ActiveChanged(this, !was);
            }
        }

        public bool CompareTag(string tag) {
            return this.tag == tag;
        }

        internal void Attach(Component component) {
            component.owner = this;
            components.Add(component);
        }

        public T AddComponent<T>() where T : Component, new() {
            T component = new T();
            Attach(component);
            if (activeInHierarchy) {
                Host.Wake(component);
            }
            return component;
        }

        public Component GetComponent(Type type) {
            return components.Find(type.IsInstanceOfType);
        }

        public T GetComponent<T>() {
            foreach (Component component in components) {
                if (component is T found) {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponents<T>() {
            var found = new List<T>();
            foreach (Component component in components) {
                if (component is T match) {
                    found.Add(match);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Searches inactive children too, where Unity's skips inactive objects by default.
        /// </summary>
        public T GetComponentInChildren<T>() {
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.children.Count; i++) {
                found = transform.children[i].gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
            // A missing receiver throws here, where Unity only logs an error.
            if (!Host.SendToAll(this, methodName, value) && options == SendMessageOptions.RequireReceiver) {
                throw new MissingMethodException(name + " has no receiver for " + methodName);
            }
        }
    }

    public class Component : Object {
        internal GameObject owner;
        internal bool awoken;
        internal bool started;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }

        public T GetComponent<T>() {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() {
            return owner.GetComponentInChildren<T>();
        }

        public bool CompareTag(string tag) {
            return owner.CompareTag(tag);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
            owner.SendMessage(methodName, value, options);
        }
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        public Coroutine StartCoroutine(IEnumerator routine) {
            return Host.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines() {
            Host.StopCoroutines(this);
        }

        public static void print(object message) {
            Console.WriteLine(message);
        }
    }

    /// <summary>A plain world position: a parent does not move its children.</summary>
    public class Transform : Component {
        public Vector3 position;
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        /// <summary>
        /// Always the world x axis, where Unity turns it with the transform's rotation.
        /// </summary>
        public Vector3 right => Vector3.right;

        public void SetParent(Transform newParent) {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public void Translate(Vector3 translation) {
            position += translation;
        }
    }

    public class RectTransform : Transform {
        public Vector2 anchorMin;
        public Vector2 anchorMax;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute {
        public ContextMenu(string itemName) { }
    }
}
