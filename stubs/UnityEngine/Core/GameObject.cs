// Stand-in for the Unity engine: GameObject, its components, activation and lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only two shapes exist in this stub, so Cube is 1. In Unity's PrimitiveType, Cube is 3 and
    /// there are further shapes between and after.
    /// </summary>
    public enum PrimitiveType { Sphere, Cube }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        bool selfActive = true;
        string objectTag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null, new Type[0]) { }
        public GameObject(string name, params Type[] components) : this(name, null, components) { }
        internal GameObject(string name, Transform asTransform, Type[] types)
        {
            this.name = name;
            Engine.Objects.Add(this);
            var t = asTransform ?? new Transform();
            t.gameObject = this;
            components.Add(t);
            transform = t;
            foreach (var type in types) AddComponent(type);
        }

        public Transform transform { get; internal set; }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag in this stub, and CompareTag just compares strings.
        /// Unity rejects a tag that is not defined in the project's tag list: the setter throws and
        /// CompareTag reports an error.
        /// </summary>
        public string tag { get { return objectTag; } set { objectTag = value ?? "Untagged"; } }
        public bool CompareTag(string t) { return objectTag == t; }
        public bool activeSelf { get { return selfActive; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && selfActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == selfActive || destroyed) return;
            var before = Engine.ActiveStates(this);
            selfActive = value;
            Engine.ApplyActivation(before);
        }
        internal void SetActiveSilently(bool value) { selfActive = value; }
        public void SetActiveRecursively(bool state)
        {
            var before = Engine.ActiveStates(this);
            foreach (var t in transform.SelfAndDescendants()) t.gameObject.selfActive = state;
            Engine.ApplyActivation(before);
        }

        public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return transform.SelfAndDescendants().Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();
        }

        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) received |= Messages.Send(c, methodName);
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                var path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (var root in Engine.Roots())
                {
                    if (root.name != rootName || !root.activeInHierarchy) continue;
                    var t = slash < 0 ? root.transform : root.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Engine.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.Objects.Where(g => g.objectTag == tag && g.activeInHierarchy).ToArray();
        }

        /// <summary>
        /// The primitive gets a MeshRenderer and a collider but no MeshFilter or mesh in this stub.
        /// Unity's CreatePrimitive also adds a MeshFilter holding the shape's mesh.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshRenderer>();
            if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>(); else go.AddComponent<BoxCollider>();
            return go;
        }
    }
}
