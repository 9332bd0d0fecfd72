// Stand-in for the Unity engine's player loop (not the real engine): scenes, the frame loop, the
// scripts' life cycle, coroutines, delayed calls and destruction, and the small host surface that
// the example and the tests drive it with. There is no renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Step drives each frame through shared static lists of objects, components, coroutines,
    /// delayed calls and timed destroys. LoadNow sets loading so that objects Instantiate creates
    /// while a scene is built wake only once the whole scene exists, and messages are found by
    /// reflection and cached by type, name and argument count.
    /// </summary>
    public static class Host
    {
        /// <summary>Seconds of one frame; at timeScale 1 each frame runs one fixed step.</summary>
        const float FrameTime = Physics.step;
        /// <summary>Every line the engine printed: logs, sounds, URLs, ads, errors.</summary>
        public static readonly List<string> Log = new List<string>();
        public static bool QuitRequested;

        internal sealed class Delayed
        {
            public MonoBehaviour owner; public string method; public double at;
            public Delayed(MonoBehaviour owner, string method, double at) { this.owner = owner; this.method = method; this.at = at; }
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Delayed> invokes = new List<Delayed>();
        static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static bool loading;
        internal static int frame, loadedLevel = -1;
        static int pending_load = -1;
        static double fixed_time;

        // ---------------- host surface ----------------

        public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

        /// <summary>Loads the first registered scene at once.</summary>
        public static void Start() { LoadNow(0); }

        /// <summary>Forgets every object, scene, timer, input and log line: a fresh engine.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) if (go.transform.parent is null) DestroyNow(go);
            objects.Clear(); components.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); scenes.Clear();
            Physics.contacts.Clear();
            Input.Clear(); Input.axes.Clear();
            Log.Clear();
            frame = 0; loadedLevel = -1; pending_load = -1; fixed_time = 0; QuitRequested = false;
            Time.now = Time.unscaled_now = 0; Time.timeScale = 1f;
        }

        /// <summary>The objects of the running scene and those kept across loads, in creation order.</summary>
        public static GameObject[] Objects { get { return objects.ToArray(); } }

        public static void SetAxis(string name, float value) { Input.axes[name] = value; }
        public static void PressKey(KeyCode key) { Input.keys_down.Add(key); }
        public static void Tap() { Input.mouse_up.Add(0); }
        public static void Seed(int seed) { Random.rng = new System.Random(seed); }
        public static void SetPrefsFile(string path) { PlayerPrefs.Open(path); }

        /// <summary>Takes an object out of the running scene, as a prefab asset is: it never runs,
        /// is not found, and its copies are made as it is.</summary>
        public static GameObject MakeAsset(GameObject go)
        {
            foreach (Transform t in Subtree(go.transform))
            {
                t.gameObject.asset = true;
                objects.Remove(t.gameObject);
                foreach (Component c in t.gameObject.components) components.Remove(c);
            }
            return go;
        }

        /// <summary>Clicks the button on the active object of that name; false when there is none
        /// that can be clicked.</summary>
        public static bool Click(string name)
        {
            GameObject go = GameObject.Find(name);
            var button = go == null ? null : go.GetComponent<UI.Button>();
            if (button == null || !button.enabled || !button.interactable) return false;
            Guard(button.onClick.Invoke);
            return true;
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        /// <summary>One frame: Start, fixed steps with physics, Update, coroutines and delayed
        /// calls, animators, then destruction and a requested scene load.</summary>
        public static void Step()
        {
            frame++;
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.now += Time.deltaTime;
            Time.unscaled_now += FrameTime;

            RunStarts();
            fixed_time += Time.deltaTime;
            float delta = Time.deltaTime;
            while (fixed_time >= Physics.step - 1e-6)
            {
                fixed_time -= Physics.step;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (MonoBehaviour mb in Running()) Call(mb, "FixedUpdate");
                Physics.Simulate();
            }
            Time.deltaTime = delta;

            RunStarts();
            // Unity follows Update with LateUpdate and calls OnEnable, OnDisable and OnDestroy as
            // objects change state; this loop and Wake call none of those, only Awake, Start,
            // FixedUpdate and Update.
            foreach (MonoBehaviour mb in Running()) Call(mb, "Update");

            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && frame >= c.frame && (c.at < 0 || Time.now >= c.at - 1e-6)) Advance(c);
            coroutines.RemoveAll(c => c.done);

            foreach (Delayed d in invokes.Where(d => Time.now >= d.at - 1e-6).ToArray())
            {
                invokes.Remove(d);
                if (d.owner.destroyed) continue;
                var m = FindMethod(d.owner.GetType(), d.method, 0);
                if (m == null) Debug.LogError("Invoke: " + d.owner.GetType().Name + " has no method " + d.method);
                else Invoke(d.owner, m);
            }

            foreach (Animator a in components.OfType<Animator>().ToArray())
                if (!a.destroyed && a.isActiveAndEnabled) a.Tick();

            foreach (var d in destroys.Where(d => Time.now >= d.Value - 1e-6).ToArray())
            {
                destroys.Remove(d);
                DestroyNow(d.Key);
            }
            Input.Clear();

            if (pending_load >= 0)
            {
                int level = pending_load;
                pending_load = -1;
                LoadNow(level);
            }
        }

        // ---------------- scenes ----------------

        internal static void RequestLoad(string name)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            if (index < 0) Debug.LogError("LoadLevel: no scene named " + name);
            else pending_load = index;
        }

        internal static void RequestLoad(int index)
        {
            if (index < 0 || index >= scenes.Count) Debug.LogError("LoadLevel: no scene at index " + index);
            else pending_load = index;
        }

        static void LoadNow(int index)
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent is null && !go.keep) DestroyNow(go);
            loadedLevel = index;
            loading = true;
            try { Guard(scenes[index].Value); }
            finally { loading = false; }
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb) Wake(mb);
                        else if (c is AudioSource source) source.Awake();
        }

        // ---------------- life cycle ----------------

        static IEnumerable<MonoBehaviour> Running()
        {
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) yield return mb;
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.destroyed || !mb.awoken || mb.started || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                var m = FindMethod(mb.GetType(), "Start", 0);
                if (m == null) continue;
                object result = Invoke(mb, m);
                if (result is IEnumerator routine) StartCoroutine(mb, routine, null);
            }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Call(mb, "Awake");
        }

        internal static void WakeTree(GameObject go)
        {
            foreach (Transform t in Subtree(go.transform))
                if (t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.components.ToArray())
                        if (c is MonoBehaviour mb) Wake(mb);
                        else if (c is AudioSource source) source.Awake();
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (Transform t in Subtree(go.transform))
                foreach (Component c in t.gameObject.components) c.Deactivated();
        }

        internal static List<Transform> Subtree(Transform root)
        {
            var list = new List<Transform> { root };
            for (int i = 0; i < list.Count; i++)
                for (int j = 0; j < list[i].childCount; j++) list.Add(list[i].GetChild(j));
            return list;
        }

        // ---------------- messages ----------------

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            string key = type.FullName + "." + name + "/" + args;
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        /// <summary>Calls the named message on the behaviour if it has one.</summary>
        internal static void Call(MonoBehaviour mb, string name, object arg = null)
        {
            var m = FindMethod(mb.GetType(), name, arg == null ? 0 : 1);
            if (m != null) Invoke(mb, m, arg);
        }

        internal static object Invoke(MonoBehaviour mb, MethodInfo m, object arg = null)
        {
            try { return m.Invoke(mb, arg == null ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Exception(e.InnerException); }
            return null;
        }

        internal static void SendMessage(GameObject go, string name)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                var m = FindMethod(mb.GetType(), name, 0);
                if (m == null) continue;
                received = true;
                Invoke(mb, m);
            }
            if (!received) Debug.LogError("SendMessage: no script on " + go.name + " has " + name);
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Exception(e); }
        }

        internal static void Exception(Exception e) { Print("Exception: " + e); }

        internal static void Print(string line)
        {
            Log.Add(line);
            Console.WriteLine(line);
        }

        // ---------------- coroutines ----------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("StartCoroutine: " + owner.name + " is inactive");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, name = name };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e)
            {
                Exception(e);
                c.done = true;
                return;
            }
            c.frame = frame + 1;
            // Only WaitForSeconds delays by time; any other yielded value, including a nested
            // IEnumerator or Coroutine that Unity would wait on, resumes the routine on the next
            // frame.
            c.at = c.routine.Current is WaitForSeconds w ? Time.now + w.seconds : -1;
        }

        // ---------------- destruction ----------------

        internal static void DestroyLater(Object obj, float t)
        {
            if (!(obj is null)) destroys.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
        }

        internal static void DestroyNow(Object obj)
        {
            // A Transform passed on its own is ignored without a message, while Unity logs an
            // error for it.
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.asset) return;
                foreach (Transform t in Subtree(go.transform)) foreach (Component c in t.gameObject.components) c.Deactivated();
                go.transform.Detach();
                foreach (Transform t in Subtree(go.transform))
                {
                    objects.Remove(t.owner);
                    foreach (Component c in t.owner.components) { components.Remove(c); c.destroyed = true; }
                    t.owner.destroyed = true;
                }
            }
            else if (obj is Component comp && !(comp is Transform))
            {
                comp.Deactivated();
                comp.owner.components.Remove(comp);
                components.Remove(comp);
                comp.destroyed = true;
            }
        }
    }
}
