// A stand-in for the Unity engine: the frame loop, object lifetime, scenes and prefabs, and the small
// host-facing class (Engine) that example/ and the tests use to run frames, give input and build scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static List<KeyValuePair<string, GameObject>> prefabs = new List<KeyValuePair<string, GameObject>>();
        static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        static HashSet<long> touching = new HashSet<long>();
        static int building;
        static string pendingScene;
        static int ids = 1 << 30;
        internal static string activeScene = "";
        internal static HashSet<KeyCode> heldKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
        internal static bool[] heldMouse = new bool[3], mouse = new bool[3], lastMouse = new bool[3];
        internal static Vector3 mousePos, heldMousePos;

        /// <summary>What the game's messages threw, as Unity would print them; the frame goes on.</summary>
        public static List<string> Errors = new List<string>();
        public static List<Touch> Touches = new List<Touch>();
        public static string PersistentDataPath = "saves";
        public static bool IsMobile;
        public static bool QuitRequested;
        public static int FrameCount;
        public static int ScreenWidth = 1280, ScreenHeight = 720;
        public static Vector3 MousePosition { get { return heldMousePos; } set { heldMousePos = value; } }

        public static void Reset()
        {
            foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
            objects.Clear(); clicks.Clear(); scenes.Clear(); prefabs.Clear(); doomed.Clear(); touching.Clear(); Errors.Clear(); Touches.Clear();
            heldKeys.Clear(); keys.Clear(); lastKeys.Clear();
            heldMouse = new bool[3]; mouse = new bool[3]; lastMouse = new bool[3];
            building = 0; pendingScene = null; activeScene = ""; QuitRequested = false; IsMobile = false; FrameCount = 0;
            Time.time = 0; Time.timeScale = 1; Time.deltaTime = 1f / 60;
            Random.gen = new System.Random(1);
        }

        public static void Seed(int seed) { Random.gen = new System.Random(seed); }
        public static void SetKey(KeyCode key, bool held) { if (held) heldKeys.Add(key); else heldKeys.Remove(key); }
        public static void SetMouseButton(int button, bool held) { heldMouse[button] = held; }
        public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

        public static GameObject Prefab(string name) { GameObject g = new GameObject(name); g.asset = true; return g; }
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            prefab.transform.SetParent(null, false);
            prefab.asset = true;
            prefabs.Add(new KeyValuePair<string, GameObject>(path.ToLowerInvariant(), prefab));
        }

        /// <summary>Runs host code with Awake and OnEnable held back until it returns, as a scene file would load.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building == 0) foreach (GameObject g in Live()) if (g.transform.parent == null) Awaken(g);
        }

        public static void LoadScene(string name)
        {
            foreach (GameObject g in Live())
                if (g.transform.parent == null && !g.keep) DestroyNow(g);
            objects.RemoveAll(g => g.destroyed);
            activeScene = name;
            Action b;
            if (scenes.TryGetValue(name, out b)) Build(b);
            else Debug.LogError("Scene '" + name + "' couldn't be loaded");
        }
        internal static void AskLoad(string name) { pendingScene = name; }

        static List<Action> clicks = new List<Action>();
        /// <summary>Runs host input (a UI click) in the next frame's Update, as Unity's event system delivers it.</summary>
        public static void Queue(Action a) { clicks.Add(a); }

        public static void Step(int frames = 1) { for (int i = 0; i < frames && !QuitRequested; i++) Frame(); }

        static void Frame()
        {
            FrameCount++;
            lastKeys = keys; keys = new HashSet<KeyCode>(heldKeys);
            lastMouse = mouse; mouse = (bool[])heldMouse.Clone(); mousePos = new Vector3(heldMousePos.x, heldMousePos.y, 0);
            Time.deltaTime = Time.step * Time.timeScale;
            Time.time += Time.deltaTime;
            RunStarts();
            SendAll("Update");
            foreach (Action a in clicks.ToArray()) { clicks.Remove(a); a(); }
            RunStarts();
            // FixedUpdate runs exactly once per frame here, and physics steps by the same scaled
            // deltaTime. Unity instead runs FixedUpdate on its own fixed timestep, so a frame can
            // have zero, one or several calls.
            SendAll("FixedUpdate");
            Physics.Step(Time.deltaTime);
            Collisions();
            Physics.Separate();
            RunStarts();
            SendAll("LateUpdate");
            foreach (Component c in Components<Component>())
            {
                if (c is Animation) ((Animation)c).Advance(Time.deltaTime);
                else if (c is AudioSource) ((AudioSource)c).Advance(Time.deltaTime);
            }
            Visibility();
            foreach (KeyValuePair<Object, float> d in doomed.ToArray())
                if (d.Value <= Time.time) { doomed.Remove(d); if (d.Key) DestroyNow(d.Key); }
            objects.RemoveAll(g => g.destroyed);
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadScene(s); }
        }

        internal static IEnumerable<GameObject> Live()
        {
            for (int i = 0; i < objects.Count; i++)
                if (objects[i].InScene) yield return objects[i];
        }

        internal static List<T> Components<T>() where T : Component
        {
            List<T> l = new List<T>();
            foreach (GameObject g in Live())
                if (g.activeInHierarchy)
                    foreach (Component c in g.components)
                        if (c is T && !(c is Behaviour && !((Behaviour)c).enabled)) l.Add((T)c);
            return l;
        }

        static void RunStarts()
        {
            // Start is retried for at most ten passes per call, so behaviours created by Start
            // calls nested deeper than that wait for the next RunStarts. Unity has no such cap:
            // every new script gets Start before its first Update.
            for (int pass = 0; pass < 10; pass++)
            {
                List<MonoBehaviour> l = Components<MonoBehaviour>().FindAll(b => b.awoken && !b.started);
                if (l.Count == 0) return;
                foreach (MonoBehaviour b in l) if (!b.started && b.isActiveAndEnabled && !b.destroyed) { b.started = true; Send(b, "Start"); }
            }
        }

        static void SendAll(string msg)
        {
            foreach (MonoBehaviour b in Components<MonoBehaviour>())
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Send(b, msg);
        }

        internal static void Send(Component c, string msg, object arg = null)
        {
            string key = c.GetType().FullName + "." + msg;
            MethodInfo m;
            if (!messages.TryGetValue(key, out m))
            {
                for (Type t = c.GetType(); t != null && m == null; t = t.BaseType)
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == msg && mi.GetParameters().Length <= 1) { m = mi; break; }
                messages[key] = m;
            }
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == 1 ? new object[] { arg } : null); }
            catch (TargetInvocationException e)
            {
                string text = e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (" + c.GetType().Name + "." + msg + ")\n" + e.InnerException.StackTrace;
                Errors.Add(text);
                Console.Error.WriteLine(text);
            }
        }

        internal static int NewId() { return ids++; }
        internal static void Register(GameObject g) { objects.Add(g); }

        internal static void Added(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || building > 0 || !c.gameObject.InScene || !c.gameObject.activeInHierarchy) return;
            b.awoken = true;
            Send(b, "Awake");
            if (b.enabled && !b.destroyed) { b.enabledSent = true; Send(b, "OnEnable"); }
        }

        /// <summary>Awake and OnEnable for what has just become active in the hierarchy.</summary>
        internal static void Awaken(GameObject g)
        {
            if (building > 0 || !g.InScene || !g.activeInHierarchy) return;
            foreach (Component c in g.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null || b.destroyed || !g.activeInHierarchy) continue;
                if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
                if (b.enabled && !b.enabledSent && g.activeInHierarchy) { b.enabledSent = true; Send(b, "OnEnable"); }
            }
            foreach (Transform t in g.transform.children.ToArray()) Awaken(t.gameObject);
        }

        static void Disable(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.enabledSent) { b.enabledSent = false; Send(b, "OnDisable"); }
            }
            foreach (Transform t in g.transform.children.ToArray()) Disable(t.gameObject);
        }

        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            if (nowActive) Awaken(g);
            else if (g.InScene) Disable(g);
        }

        internal static void EnabledChanged(Behaviour b, bool on)
        {
            if (!b.gameObject.InScene) return;
            if (on && !b.enabledSent) { b.enabledSent = true; Send(b, "OnEnable"); }
            else if (!on && b.enabledSent) { b.enabledSent = false; Send(b, "OnDisable"); }
        }

        internal static void ScheduleDestroy(Object o, float t) { doomed.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }

        internal static void DestroyNow(Object o)
        {
            GameObject g = o as GameObject;
            if (g != null)
            {
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
                g.transform.par = null;
                Kill(g);
                return;
            }
            Component c = o as Component;
            if (c == null) { o.destroyed = true; return; }
            Behaviour b = c as Behaviour;
            if (b != null && b.enabledSent) { b.enabledSent = false; Send(b, "OnDisable"); }
            if (b != null && b.awoken) Send(b, "OnDestroy");
            c.gameObject.components.Remove(c);
            c.destroyed = true;
        }

        static void Kill(GameObject g)
        {
            bool inScene = !g.asset;
            foreach (Component c in g.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.enabledSent) { b.enabledSent = false; Send(b, "OnDisable"); }
                if (b != null && b.awoken && inScene) Send(b, "OnDestroy");
                c.destroyed = true;
            }
            g.destroyed = true;
            foreach (Transform t in g.transform.children.ToArray()) Kill(t.gameObject);
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent)
        {
            if (!(original is GameObject) && !(original is Component)) return original.CopyAsset();
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(src, map);
            copy.name = src.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> p in new List<KeyValuePair<Object, Object>>(map))
                if (p.Value is Component) { Remap((Component)p.Value, map); ((Component)p.Value).AfterClone(map); }
            if (parent != null) copy.transform.SetParent(parent, false);
            Awaken(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(src.name);
            map[src] = g;
            g.tag = src.tag; g.layer = src.layer; g.active = src.active;
            g.components.Clear();
            foreach (Component c in src.components)
            {
                Component k = c.CloneFor(g);
                g.components.Add(k);
                if (c is Transform) g.tf = (Transform)k;
                map[c] = k;
            }
            foreach (Transform ch in src.transform.children)
            {
                GameObject cg = CloneTree(ch.gameObject, map);
                cg.tf.par = g.tf;
                g.tf.children.Add(cg.tf);
            }
            return g;
        }

        internal static object CopyValue(object v)
        {
            if (v is Array) return ((Array)v).Clone();
            if (v is IList && v.GetType().IsGenericType) return Activator.CreateInstance(v.GetType(), v);
            return v;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.DeclaringType == typeof(Transform)) continue;
                    object v = f.GetValue(c);
                    Object o = v as Object, n;
                    if (o != null && map.TryGetValue(o, out n)) f.SetValue(c, n);
                    else if (v is Object[] || (v is IList && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0])))
                    {
                        IList l = (IList)(v is Array ? ((Array)v).Clone() : Activator.CreateInstance(v.GetType(), v));
                        for (int i = 0; i < l.Count; i++)
                            if (l[i] is Object && map.TryGetValue((Object)l[i], out n)) l[i] = n;
                        f.SetValue(c, l);
                    }
                }
        }

        // ---- physics contacts and visibility ----

        static void Collisions()
        {
            List<Collider> all = Components<Collider>().FindAll(c => c.enabled);
            HashSet<long> now = new HashSet<long>();
            foreach (Collider a in all)
            {
                if (a.attachedRigidbody == null) continue;
                Bounds ba = a.bounds;
                foreach (Collider b in all)
                {
                    if (a == b || a.gameObject == b.gameObject || (b.attachedRigidbody != null && b.GetInstanceID() < a.GetInstanceID())) continue;
                    if (!Physics.Overlap(ba, b.bounds) || Physics.Ignored(a, b)) continue;
                    long key = ((long)Math.Min(a.GetInstanceID(), b.GetInstanceID()) << 32) | (uint)Math.Max(a.GetInstanceID(), b.GetInstanceID());
                    now.Add(key);
                    if (touching.Contains(key)) continue;
                    // Only OnCollisionEnter is sent, once when a pair first overlaps, using bounds
                    // overlap. Unity also sends OnCollisionStay and OnCollisionExit, and its
                    // trigger colliders send OnTrigger messages instead.
                    foreach (Component k in a.gameObject.components.ToArray()) if (k is MonoBehaviour && ((MonoBehaviour)k).isActiveAndEnabled) Send(k, "OnCollisionEnter", new Collision(b, a));
                    foreach (Component k in b.gameObject.components.ToArray()) if (k is MonoBehaviour && ((MonoBehaviour)k).isActiveAndEnabled) Send(k, "OnCollisionEnter", new Collision(a, b));
                }
            }
            touching = now;
        }

        static void Visibility()
        {
            Camera cam = Camera.main;
            foreach (GameObject g in new List<GameObject>(Live()))
                foreach (Component c in g.components.ToArray())
                {
                    Renderer r = c as Renderer;
                    if (r == null) continue;
                    // Visibility is judged only against Camera.main and the object's position.
                    // Unity tests the renderer's bounds against every camera that renders it.
                    bool seen = cam != null && r.enabled && g.activeInHierarchy && cam.Sees(g.transform.position);
                    if (seen == r.isVisible) continue;
                    r.isVisible = seen;
                    if (g.activeInHierarchy)
                        foreach (Component k in g.components.ToArray())
                            if (k is MonoBehaviour && ((MonoBehaviour)k).isActiveAndEnabled) Send(k, seen ? "OnBecameVisible" : "OnBecameInvisible");
                }
        }
    }
}
