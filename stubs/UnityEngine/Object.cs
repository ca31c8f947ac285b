// A stand-in for the Unity engine: objects, game objects, components and behaviours, with Unity's lifetime rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    public class Object
    {
        static int nextId = 1;
        internal int id = nextId++;
        internal bool destroyed;
        string objName = "";

        public virtual string name { get { return objName; } set { objName = value; } }
        public int GetInstanceID() { return id; }
        internal virtual Object CopyAsset() { Object o = (Object)MemberwiseClone(); o.id = Engine.NewId(); return o; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { bool na = IsNull(a), nb = IsNull(b); return na || nb ? na && nb : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
        public override int GetHashCode() { return id; }

        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            // Marks whatever root the object sits under, so a child keeps its whole hierarchy;
            // Unity only accepts root objects, and for a child it warns and keeps nothing.
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static Object Instantiate(Object original) { return Engine.Clone(original, null); }
        public static Object Instantiate(Object original, Transform parent) { return Engine.Clone(original, parent); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object o = Engine.Clone(original, null);
            Transform t = o is GameObject ? ((GameObject)o).transform : (o as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return o;
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

        public static T FindObjectOfType<T>() where T : Object { T[] all = FindObjectsOfType<T>(); return all.Length > 0 ? all[0] : null; }
        /// <summary>
        /// Only components are gathered, so asking for GameObject gives an empty array here,
        /// whereas Unity returns the active game objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.Live())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T && !(c is Behaviour && !((Behaviour)c).enabled)) found.Add((T)(object)c);
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true, asset, keep;
        internal Transform tf;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            tf = types != null && Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            tf.go = this;
            components.Add(tf);
            Engine.Register(this);
            foreach (Type t in types ?? new Type[0])
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public Transform transform { get { return tf; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (tf.parent == null || tf.parent.gameObject.activeInHierarchy); } }
        internal bool InScene { get { return !destroyed && !tf.root.gameObject.asset; } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type t)
        {
            if (t == typeof(RectTransform) || t == typeof(Transform))
            {
                if (!(tf is RectTransform) && t == typeof(RectTransform)) tf.SwapTo(new RectTransform());
                return tf;
            }
            Component c = (Component)Activator.CreateInstance(t);
            c.go = this;
            components.Add(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>() { foreach (Component c in components) if (c is T) return (T)(object)c; return default(T); }
        public Component GetComponent(Type t) { foreach (Component c in components) if (t.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() { List<T> l = new List<T>(); foreach (Component c in components) if (c is T) l.Add((T)(object)c); return l.ToArray(); }
        public T GetComponentInChildren<T>() { T[] a = GetComponentsInChildren<T>(); return a.Length > 0 ? a[0] : default(T); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> l = new List<T>();
            Collect(l, includeInactive);
            return l.ToArray();
        }
        void Collect<T>(List<T> l, bool inactive)
        {
            if (!inactive && !activeInHierarchy) return;
            foreach (Component c in components) if (c is T) l.Add((T)(object)c);
            foreach (Transform ch in tf.children) ch.gameObject.Collect(l, inactive);
        }

        /// <summary>
        /// The name is matched whole, so a slash is an ordinary character here; Unity reads slashes
        /// in the name as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.Live()) if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
        /// <summary>
        /// An unknown tag simply finds nothing here, while Unity throws a UnityException for a tag
        /// that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> l = new List<GameObject>();
            foreach (GameObject go in Engine.Live()) if (go.tag == tag && go.activeInHierarchy) l.Add(go);
            return l.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.tf; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type t) { return go.GetComponent(t); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }

        /// <summary>Copies this component's state into a fresh one for Instantiate; the engine remaps references after.</summary>
        internal virtual Component CloneFor(GameObject owner)
        {
            Component c = (Component)MemberwiseClone();
            c.id = Engine.NewId(); c.destroyed = false; c.go = owner;
            return c;
        }
        internal virtual void AfterClone(Dictionary<Object, Object> map) { }
    }

    public class Behaviour : Component
    {
        bool on = true;
        internal bool awoken, enabledSent, started;
        public bool enabled
        {
            get { return on; }
            set { if (on == value) return; on = value; if (go != null && go.activeInHierarchy && awoken) Engine.EnabledChanged(this, value); }
        }
        public bool isActiveAndEnabled { get { return on && go.activeInHierarchy; } }
        internal override Component CloneFor(GameObject owner)
        {
            Behaviour b = (Behaviour)base.CloneFor(owner);
            b.awoken = b.enabledSent = b.started = false;
            return b;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Debug.Log(message); }

        /// <summary>Unity copies only serialized fields (public or [SerializeField]); the rest take their initial values.</summary>
        internal override Component CloneFor(GameObject owner)
        {
            MonoBehaviour m = (MonoBehaviour)Activator.CreateInstance(GetType());
            m.go = owner;
            m.enabled = enabled;
            for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField), false))
                        f.SetValue(m, Engine.CopyValue(f.GetValue(this)));
            return m;
        }
    }
}

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SelectionBaseAttribute : Attribute { }
}
