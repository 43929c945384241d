// Stand-in for the Unity engine (UnityEngine.Object, GameObject): written for this project, not the engine's code.
// Objects live in Engine's registry; Destroy marks them dead so `obj == null` and `if (obj)` turn false, as in the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        readonly int m_id = ++s_nextId;
        string m_name = "";
        internal bool m_destroyed;

        public string name
        {
            get => this is Component c && c.m_gameObject != null ? c.m_gameObject.m_name : m_name;
            set { if (this is Component c && c.m_gameObject != null) c.m_gameObject.m_name = value; else m_name = value; }
        }
        public override string ToString() => $"{name} ({GetType().FullName})";
        public override bool Equals(object o) => o is Object other ? this == other : o == null && m_destroyed;
        public override int GetHashCode() => m_id;

        static bool IsDead(Object o) => o is null || o.m_destroyed;
        public static implicit operator bool(Object o) => !IsDead(o);
        public static bool operator ==(Object a, Object b)
        {
            bool da = IsDead(a), db = IsDead(b);
            if (da || db) return da && db;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        // ---- destroy ----
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// allowDestroyingAssets is ignored in this stub. In Unity it must be true to destroy an
        /// asset; otherwise the call refuses with an error.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsDead(obj)) return;
            if (obj is GameObject go) go.DestroyHierarchy(true);
            else if (obj is Component c) c.DestroyComponent();
            else obj.m_destroyed = true;
        }
        /// <summary>
        /// Does nothing in this stub. Unity moves the root object into a separate scene, so later
        /// scene loads do not destroy it.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        // ---- find ----
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (var go in Engine.s_objects.ToArray())
            {
                if (go.m_destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (var c in go.m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) list.Add(c);
            }
            return list.ToArray();
        }

        // ---- instantiate ----
        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Cloner.Clone(original, parent, worldPositionStays);

        // Plain objects (materials, textures...) are cloned member-wise.
        internal virtual Object CloneObject() { var o = (Object)MemberwiseClone(); return o; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        string m_tag = "Untagged";

        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            m_transform = (Transform)Component.Create(typeof(Transform), this);
            m_components.Add(m_transform);
            if (register) Engine.s_objects.Add(this);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is kept here. Unity accepts only layers 0 to 31 and reports an error for any
        /// other value.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted here, and null becomes "Untagged". Unity throws when the tag is
        /// not defined in the project's tag list. Unity's CompareTag also logs an error for an
        /// undefined tag, where this one just compares strings.
        /// </summary>
        public string tag { get => m_tag; set => m_tag = value ?? "Untagged"; }
        public bool CompareTag(string t) => m_tag == t;
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => !m_destroyed && m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.m_gameObject.activeInHierarchy);
        [Obsolete] public bool active => activeInHierarchy;

        public void SetActive(bool value)
        {
            if (m_destroyed || m_activeSelf == value) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            Lifecycle.Transition(this, was);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (m_destroyed) return null;
            if (type == typeof(Transform)) return m_transform;
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError($"AddComponent: cannot add '{type}' to '{name}'");
                return null;
            }
            var c = Component.Create(type, this);
            Cloner.InitSerializedDefaults(c);
            m_components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Engine.s_behaviours.Add(mb);
                if (activeInHierarchy) Lifecycle.Wake(mb);
            }
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (var c in m_components) if (!c.m_destroyed && c.GetType().Name == type) return c;
            return null;
        }
        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => m_components.Where(c => !c.m_destroyed && type.IsInstanceOfType(c)).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            CollectInChildren(this, type, includeInactive, list);
            return list.ToArray();
        }
        static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) list.Add(c);
            foreach (var ch in go.m_transform.m_children.ToArray()) CollectInChildren(ch.m_gameObject, type, includeInactive, list);
        }
        public T GetComponentInParent<T>() => GetComponentsInParent<T>().FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = m_transform; t != null; t = t.m_parent)
                if (includeInactive || t.m_gameObject.activeInHierarchy) list.AddRange(t.m_gameObject.GetComponents<T>());
            return list.ToArray();
        }

        // ---- messages ----
        public void SendMessage(string methodName) => Messages.Send(this, methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => Messages.Send(this, methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => Messages.Send(this, methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Messages.Send(this, methodName, value, options);

        // ---- find ----
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split('/', 2);
                foreach (var go in Engine.s_objects.ToArray())
                    if (!go.m_destroyed && go.m_transform.m_parent == null && go.name == parts[0] && go.activeInHierarchy)
                    {
                        var t = go.m_transform.Find(parts[1]);
                        if (t != null && t.m_gameObject.activeInHierarchy) return t.m_gameObject;
                    }
                return null;
            }
            foreach (var go in Engine.s_objects.ToArray())
                if (!go.m_destroyed && go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        // ---- destroy ----
        internal void DestroyHierarchy(bool detach)
        {
            if (m_destroyed) return;
            if (activeInHierarchy) Lifecycle.Deactivate(this);
            DestroyTree(this);
            if (detach && m_transform.m_parent != null) m_transform.m_parent.m_children.Remove(m_transform);
        }
        static void DestroyTree(GameObject go)
        {
            foreach (var ch in go.m_transform.m_children.ToArray()) DestroyTree(ch.m_gameObject);
            foreach (var c in go.m_components.ToArray())
                if (c is MonoBehaviour mb && mb.m_awake && !mb.m_destroyed) Lifecycle.Call(mb, "OnDestroy");
            foreach (var c in go.m_components) c.m_destroyed = true;
            go.m_destroyed = true;
            Engine.s_objects.Remove(go);
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
