// Stand-in for the Unity engine's object model (not the real engine): objects, game objects,
// components and behaviours, written from what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the engine's object model: a GameObject owns its Transform and components, each
    /// component reaches its object through it, and a destroyed object compares equal to null.
    /// Waking, destroying, messages and coroutines are handed on to Host.
    /// </summary>
    public class Object
    {
        static int next_id;
        internal readonly int id = ++next_id;
        internal bool destroyed;
        string object_name;

        public virtual string name { get { return object_name; } set { object_name = value; } }

        // As in the engine, a destroyed object compares equal to null and is false as a bool.
        public static bool operator ==(Object a, Object b)
        {
            bool a_null = a is null || a.destroyed, b_null = b is null || b.destroyed;
            if (a_null || b_null) return a_null && b_null;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return Cloner.Instantiate(original); }
        public static void Destroy(Object obj, float t = 0f) { Host.DestroyLater(obj, t); }
        public static void DestroyObject(Object obj, float t = 0f) { Host.DestroyLater(obj, t); }
        public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }

        /// <summary>
        /// Unlike Unity, which honours this only for a root object and warns otherwise, this stub
        /// walks up from any object or component and marks its root to be kept.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            Transform root = go.transform;
            while (!(root.parent is null)) root = root.parent;
            root.gameObject.keep = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active_self = true, keep, asset;
        Transform trans;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            trans = rect ? new RectTransform() : new Transform();
            Attach(trans);
            Host.objects.Add(this);
            if (components != null)
                foreach (Type t in components)
                    if (t != typeof(RectTransform)) AddComponent(t);
        }

        public Transform transform { get { return trans; } }
        public bool activeSelf { get { return active_self; } }
        public bool activeInHierarchy
        {
            get { return active_self && (trans.parent is null || trans.parent.gameObject.activeInHierarchy); }
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            if (!asset) Host.components.Add(c);
        }

        public void SetActive(bool value)
        {
            if (active_self == value) return;
            bool was = activeInHierarchy;
            active_self = value;
            ActivationChanged(was);
        }

        internal void ActivationChanged(bool was)
        {
            bool now = activeInHierarchy;
            if (was && !now) Host.Deactivated(this);
            if (!was && now && !Host.loading && !asset) Host.WakeTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (!Host.loading && !asset && activeInHierarchy && c is MonoBehaviour mb) Host.Wake(mb);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(trans, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, List<T> found)
        {
            if (!t.gameObject.activeInHierarchy) return;
            foreach (Component c in t.gameObject.components)
                if (c is T item) found.Add(item);
            for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), found);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SendMessage(string methodName) { Host.SendMessage(this, methodName); }

        /// <summary>
        /// This stub matches only the whole name, while Unity also accepts a path with slashes
        /// through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Host.objects)
                if (go.name == name && go.activeInHierarchy && !go.destroyed) return go;
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject { get { return Alive().owner; } }
        public Transform transform { get { return Alive().owner.transform; } }

        /// <summary>As in the engine, a destroyed component can't be used.</summary>
        Component Alive()
        {
            if (destroyed) throw new MissingReferenceException(GetType().Name + " used after it was destroyed");
            return this;
        }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
        public bool CompareTag(string tag) { return owner.CompareTag(tag); }
        public void SendMessage(string methodName) { owner.SendMessage(methodName); }

        /// <summary>Called when the object stops being active in the hierarchy, or is destroyed.</summary>
        internal virtual void Deactivated() { }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field in the stub, so setting it calls no OnEnable or OnDisable, unlike
        /// Unity's enabled property.
        /// </summary>
        public bool enabled = true;
        internal bool isActiveAndEnabled { get { return enabled && owner.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(string methodName)
        {
            var m = Host.FindMethod(GetType(), methodName, 0);
            if (m == null)
            {
                Debug.LogError("StartCoroutine: " + GetType().Name + " has no method " + methodName);
                return null;
            }
            return Host.StartCoroutine(this, (IEnumerator)Host.Invoke(this, m), methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Host.coroutines)
                if (ReferenceEquals(c.owner, this) && c.name == methodName) c.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Host.coroutines)
                if (ReferenceEquals(c.owner, this)) c.done = true;
        }

        public void Invoke(string methodName, float time) { Host.invokes.Add(new Host.Delayed(this, methodName, Time.now + time)); }

        public static void print(object message) { Debug.Log(message); }

        internal override void Deactivated() { StopAllCoroutines(); }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal double at;
        internal int frame;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
