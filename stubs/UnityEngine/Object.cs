// Stand-in for Unity's core object model (UnityEngine.Object, GameObject, Component, Behaviour, Transform,
// ScriptableObject and the inspector attributes): plain C# objects kept in the world list of Engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int instanceId = ++nextId;
        internal bool destroyed;
        string objName = "";

        public virtual string name { get { return objName; } set { objName = value; } }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return instanceId; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            return xn || yn ? xn && yn : ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        internal Object CloneRaw()
        {
            // MemberwiseClone copies fields shallowly, so a clone shares lists, arrays and other
            // referenced objects with its original, unlike Unity, which copies serialized fields
            // into new instances.
            var o = (Object)MemberwiseClone();
            o.instanceId = ++nextId;
            o.destroyed = false;
            return o;
        }
        internal virtual void OnCloned() { }
        internal virtual void DestroyNow() { destroyed = true; }

        /// <summary>
        /// The object, and for a GameObject its children and components, is destroyed at once,
        /// unlike Unity, which defers Destroy to the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj) { if (!IsNull(obj)) obj.DestroyNow(); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (ReferenceEquals(go, null) && target is Component c) go = c.gameObject;
            // The root of the hierarchy is kept even when the target is a child, unlike Unity,
            // which only honours DontDestroyOnLoad for root objects and logs a warning otherwise.
            if (!ReferenceEquals(go, null)) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in Engine.world)
                if (go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public static Object Instantiate(Object original) { return Clone(original); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var o = Clone(original);
            Transform t = o is GameObject g ? g.transform : (o as Component)?.transform;
            if (!ReferenceEquals(t, null)) { t.position = position; t.rotation = rotation; }
            return o;
        }

        static Object Clone(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject g) return g.CloneTree();
            if (original is Component c && !ReferenceEquals(c.gameObject, null))
                return c.gameObject.CloneTree().components[c.gameObject.components.IndexOf(c)];
            var copy = original.CloneRaw();
            copy.name = original.name + "(Clone)";
            copy.OnCloned();
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true, inWorld, keepOnLoad;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool inWorld)
        {
            this.name = name;
            this.inWorld = inWorld;
            components.Add(new Transform { go = this });
            if (inWorld) Engine.world.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return selfActive; } }
        public bool activeInHierarchy
        {
            get
            {
                if (!selfActive || !inWorld || destroyed) return false;
                var p = transform.parentT;
                return ReferenceEquals(p, null) || p.gameObject.activeInHierarchy;
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb && inWorld)
            {
                Engine.behaviours.Add(mb);
                if (activeInHierarchy) mb.Activate();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (!c.destroyed && c is T t) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponentInChildren<T>()
        {
            var l = GetComponentsInChildren<T>();
            return l.Length > 0 ? l[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(list, true, includeInactive);
            return list.ToArray();
        }
        void Collect<T>(List<T> list, bool first, bool inactive)
        {
            if (!first && !inactive && !selfActive) return;
            foreach (var c in components) if (!c.destroyed && c is T t) list.Add(t);
            foreach (var ch in transform.children) ch.gameObject.Collect(list, false, inactive);
        }

        internal void Behaviours(List<MonoBehaviour> list)
        {
            foreach (var c in components) if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
            foreach (var ch in transform.children) ch.gameObject.Behaviours(list);
        }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            var list = new List<MonoBehaviour>();
            Behaviours(list);
            var was = new bool[list.Count];
            for (int i = 0; i < list.Count; i++) was[i] = list[i].gameObject.activeInHierarchy;
            selfActive = value;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].destroyed) continue;
                bool now = list[i].gameObject.activeInHierarchy;
                if (now && !was[i]) list[i].Activate();
                else if (!now && was[i]) list[i].Deactivate();
            }
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }
        public void SendMessage(string methodName, object value)
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                    Engine.Call(mb, methodName, value == null ? new object[0] : new[] { value });
        }

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            bool rootOnly = name.StartsWith("/");
            string first = name.TrimStart('/'), rest = null;
            int s = first.IndexOf('/');
            if (s >= 0) { rest = first.Substring(s + 1); first = first.Substring(0, s); }
            foreach (var go in Engine.world)
            {
                if (go.name != first || !go.activeInHierarchy) continue;
                if (rootOnly && !ReferenceEquals(go.transform.parent, null)) continue;
                if (rest == null) return go;
                var t = go.transform.Find(rest);
                if (!ReferenceEquals(t, null) && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        internal GameObject CloneTree()
        {
            var made = new List<MonoBehaviour>();
            var go = CopyInto(null, name + "(Clone)", made);
            foreach (var b in made) if (!b.destroyed && b.gameObject.activeInHierarchy) b.Activate();
            return go;
        }

        GameObject CopyInto(Transform parent, string newName, List<MonoBehaviour> made)
        {
            var go = new GameObject(newName);
            go.selfActive = selfActive;
            Transform src = transform, t = go.transform;
            t.localPosition = src.localPosition; t.rotation = src.rotation; t.localScale = src.localScale;
            if (!ReferenceEquals(parent, null)) t.SetParent(parent, false);
            for (int i = 1; i < components.Count; i++)
            {
                if (components[i].destroyed) continue;
                var c = (Component)components[i].CloneRaw();
                c.go = go;
                c.OnCloned();
                go.components.Add(c);
                if (c is MonoBehaviour mb) { mb.awoken = mb.started = false; Engine.behaviours.Add(mb); made.Add(mb); }
            }
            foreach (var ch in src.children) ch.gameObject.CopyInto(t, ch.gameObject.name, made);
            return go;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (var ch in transform.children.ToArray()) ch.gameObject.DestroyNow();
            for (int i = components.Count - 1; i >= 0; i--) components[i].DestroyNow();
            destroyed = true;
            var p = transform.parentT;
            if (!ReferenceEquals(p, null)) p.children.Remove(transform);
            Engine.world.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return ReferenceEquals(go, null) ? null : go.transform; } }
        public override string name
        {
            get { return ReferenceEquals(go, null) ? base.name : go.name; }
            set { if (ReferenceEquals(go, null)) base.name = value; else go.name = value; }
        }

        public T GetComponent<T>() { return ReferenceEquals(go, null) ? default(T) : go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return ReferenceEquals(go, null) ? null : go.GetComponent(type); }
        public T GetComponentInChildren<T>() { return ReferenceEquals(go, null) ? default(T) : go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return ReferenceEquals(go, null) ? new T[0] : go.GetComponentsInChildren<T>(); }
        public void SendMessage(string methodName) { if (!ReferenceEquals(go, null)) go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { if (!ReferenceEquals(go, null)) go.SendMessage(methodName, value); }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (this is MonoBehaviour mb) mb.Destroying();
            destroyed = true;
            if (!ReferenceEquals(go, null) && !go.destroyed && !(this is Transform)) go.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb) mb.EnabledChanged(value);
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        /// <summary>
        /// Rotation is stored per transform and never combined with the parent's, unlike Unity,
        /// where a parent's rotation turns its children.
        /// </summary>
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 position
        {
            // Only the parent's position is added, ignoring its rotation and scale, unlike Unity's
            // transform hierarchy.
            get { return ReferenceEquals(parentT, null) ? localPosition : parentT.position + localPosition; }
            set { localPosition = ReferenceEquals(parentT, null) ? value : value - parentT.position; }
        }
        public Transform parent { get { return parentT; } set { SetParent(value); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            var wp = position;
            if (!ReferenceEquals(parentT, null)) parentT.children.Remove(this);
            parentT = p;
            if (!ReferenceEquals(p, null)) p.children.Add(this);
            if (worldPositionStays) position = wp;
        }
        public Transform root
        {
            get { var t = this; while (!ReferenceEquals(t.parentT, null)) t = t.parentT; return t; }
        }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public Transform FindChild(string name) { return Find(name); }
        public Transform Find(string name)
        {
            var t = this;
            foreach (var part in name.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children) if (c.name == part) { next = c; break; }
                if (ReferenceEquals(next, null)) return null;
                t = next;
            }
            return t;
        }
        /// <summary>
        /// The translation is added to the local position without applying this transform's
        /// rotation, unlike Unity, whose Translate defaults to the object's own space.
        /// </summary>
        public void Translate(Vector3 translation) { localPosition += translation; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// The instance is created without Awake or OnEnable being called, unlike Unity's
        /// ScriptableObject.CreateInstance.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}
