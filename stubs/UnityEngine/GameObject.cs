// Stand-in for the Unity engine (UnityEngine): GameObject, a named holder of components in the Transform tree.
// Written from the callers in src/, not from Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_dontDestroyOnLoad;
        internal bool m_isAsset;        // a prefab (loaded asset), not in the scene: no lifecycle
        internal bool m_placeholder;    // stands in for a prefab's contents (see DESIGN.md)
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(false, name) { }
        public GameObject(string name, params Type[] components) : this(false, name)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(bool asset, string name)
        {
            this.name = name;
            m_isAsset = asset;
            Transform t = new Transform();
            t.gameObject = this;
            m_components.Add(t);
            transform = t;
            if (!asset) EngineStandIn.Register(this);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31 and reports an error for
        /// other values.
        /// </summary>
        public int layer { get; set; }
        public string tag { get { return m_tag; } set { m_tag = value ?? "Untagged"; } }
        /// <summary>
        /// Any string is compared as it stands, and an unknown tag simply gives false; Unity logs
        /// an error for a tag that is not defined in its tag list.
        /// </summary>
        public bool CompareTag(string tag) { return m_tag == tag; }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed) return false;
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.m_activeSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value || m_destroyed) return;
            List<KeyValuePair<GameObject, bool>> before = EngineStandIn.ActiveSnapshot(this);
            m_activeSelf = value;
            EngineStandIn.ApplyActiveChanges(before);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) { return EngineStandIn.AddComponent(this, type, true); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            // A placeholder object that lacks a non-abstract Component type gets that component
            // added and returned here. Unity's GetComponent never adds a component and returns
            // null when none is found.
            if (m_placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                return EngineStandIn.AddComponent(this, type, true);
            return null;
        }

        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (Component c in m_components) if (c is T && !c.m_destroyed) l.Add((T)(object)c);
            return l.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var l = new List<Component>();
            // A placeholder always searches its inactive objects too, and when nothing matches,
            // the missing component is added to it. Unity honours includeInactive and returns null
            // when nothing is found.
            Collect(type, includeInactive || m_placeholder, l);
            if (l.Count > 0) return l[0];
            if (m_placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                return EngineStandIn.AddComponent(this, type, true);
            return null;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(typeof(T), includeInactive, l); return l.ToArray(); }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.m_components)
                    if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            }
            return null;
        }

        // Depth first from this object.
        internal void Collect<T>(Type type, bool includeInactive, List<T> into)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in m_components.ToArray())
                if (type.IsInstanceOfType(c) && !c.m_destroyed) into.Add((T)(object)c);
            foreach (Transform child in transform.m_children.ToArray())
                child.gameObject.Collect(type, includeInactive, into);
        }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!EngineStandIn.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ---- finding ----
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name[0] == '/';
            string path = rooted ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject go in EngineStandIn.LiveObjects())
            {
                if (!go.activeInHierarchy || go.name != first) continue;
                if (rooted && go.transform.parent != null) continue;
                if (slash < 0) return go;
                Transform t = go.transform.FindPath(path.Substring(slash + 1), false);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
        /// <summary>
        /// A tag that matches no object gives null here without any check, whereas Unity throws for
        /// a tag that is not defined.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in EngineStandIn.LiveObjects())
                if (go.activeInHierarchy && go.m_tag == tag) return go;
            return null;
        }
    }
}
