// Stand-in for the Unity player loop, for the example and the tests: keeps the live objects,
// loads the scenes that the host registers, sends the messages (Awake, OnEnable, Start,
// FixedUpdate, Update, OnMouseOver), runs the coroutines and passes the host's input on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 0.02f;

        internal static readonly List<GameObject> live = new List<GameObject>();
        internal static int quiet;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;
        static double fixedTime;
        static GameObject hover;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public string name;
            public double wakeAt;
            public int frame;
        }

        public static string Scene { get; private set; }
        public static int FrameCount { get; private set; }
        public static bool QuitRequested { get; internal set; }

        // ---- scenes ----
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        internal static void RequestScene(string name) { pendingScene = name; }

        public static void LoadScene(string name)
        {
            pendingScene = null;
            foreach (GameObject go in live.Where(g => g.transform.parent == null && !g.kept).ToList()) Destroy(go);
            quiet++;
            try { scenes[name](); }
            finally { quiet--; }
            Scene = name;
            foreach (GameObject go in live.Where(g => g.transform.parent == null).ToList()) Enable(go);
        }

        /// <summary>Makes a tree that the host built into a prefab: not live, sent no messages.</summary>
        public static T Prefab<T>(T obj) where T : Object
        {
            GameObject go = obj as GameObject ?? ((Component)(Object)obj).gameObject;
            foreach (GameObject g in Tree(go)) { g.prefab = true; live.Remove(g); }
            return obj;
        }

        /// <summary>Destroys every object, kept ones too, and resets time, input, the sign-in and the leaderboard.</summary>
        public static void Wipe()
        {
            foreach (GameObject go in live.ToList()) Destroy(go);
            routines.Clear();
            pendingScene = null;
            Scene = null;
            QuitRequested = false;
            hover = null;
            Time.timeScale = 1f;
            Time.now = 0;
            Time.deltaTime = 0f;
            FrameCount = 0;
            fixedTime = 0;
            Input.Clear();
            Input.mouseHeld = false;
            Social.Reset();
        }

        // ---- input ----
        public static void Press() { Input.mouseHeld = true; }
        public static void Release() { Input.mouseHeld = false; Input.mouseUp = true; hover = null; }
        public static void KeyDown(KeyCode key) { Input.keysDown.Add(key); }
        public static void MouseOver(GameObject go) { hover = go; }

        // ---- frames ----
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int n = 0; n < frames && !QuitRequested; n++) Frame();
        }

        public static void Frame()
        {
            FrameCount++;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.now += Time.deltaTime;

            List<Component> all = Behaviours().ToList();
            foreach (Component c in all.Where(b => !b.started))
            {
                if (!Runs(c)) continue;
                c.started = true;
                Send(c, "Start");
            }
            List<Component> running = all.Where(b => b.started).ToList();
            fixedTime += Time.deltaTime;
            while (fixedTime >= FrameTime - 1e-6)
            {
                fixedTime -= FrameTime;
                foreach (Component c in running) if (Runs(c)) Send(c, "FixedUpdate");
            }
            // OnMouseOver goes to every component of the object set by MouseOver, with no collider
            // or raycast, unlike Unity, which sends it only to objects with a collider under the
            // pointer.
            if (hover && hover.activeInHierarchy)
                foreach (Component c in hover.components.ToList()) if (Runs(c)) Send(c, "OnMouseOver");
            foreach (Component c in running) if (Runs(c)) Send(c, "Update");

            foreach (Routine r in routines.ToList())
            {
                if (!routines.Contains(r)) continue;
                if (!Runs(r.owner)) { routines.Remove(r); continue; }
                if (r.frame == FrameCount || Time.now < r.wakeAt - 1e-4) continue;
                Step(r);
            }

            Input.Clear();
            if (pendingScene != null) LoadScene(pendingScene);
        }

        // ---- objects ----
        public static IEnumerable<GameObject> Roots()
        {
            return live.Where(g => g.transform.parent == null).ToList();
        }

        public static IEnumerable<T> FindAll<T>()
        {
            return Behaviours().Where(c => c.gameObject.activeInHierarchy).OfType<T>().ToList();
        }

        internal static Object Find(Type type)
        {
            return Behaviours().FirstOrDefault(c => c.gameObject.activeInHierarchy && type.IsInstanceOfType(c));
        }

        static IEnumerable<Component> Behaviours()
        {
            // Destroy takes objects out of the live list and components out of their object.
            return live.ToList().SelectMany(g => g.components.ToList()).Where(c => !(c is Transform));
        }

        static bool Runs(Component c) { return c && c.gameObject && c.gameObject.activeInHierarchy && !c.gameObject.prefab; }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
                foreach (GameObject g in Tree(child.gameObject)) yield return g;
        }

        internal static Component Attach(GameObject go, Component c)
        {
            c.gameObject = go;
            go.components.Add(c);
            return c;
        }

        /// <summary>Awake (once) and OnEnable for every component of the tree that is active.</summary>
        internal static void Enable(GameObject go)
        {
            if (go.prefab || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList()) if (!(c is Transform)) Wake(c);
            foreach (Transform child in go.transform.children.ToList()) Enable(child.gameObject);
        }

        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c) Send(c, "OnEnable");
        }

        internal static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone;
            quiet++;
            try
            {
                clone = CloneTree(source, null, map);
                foreach (var pair in map) if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            finally { quiet--; }
            clone.name = source.name + "(Clone)";
            Enable(clone);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name) { active = source.active };
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.position = source.transform.position;
            clone.transform.localScale = source.transform.localScale;
            clone.transform.parent = parent;
            foreach (Component c in source.components)
                if (!(c is Transform) && !c.destroyed) map[c] = Attach(clone, (Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, clone.transform, map);
            return clone;
        }

        // Copies the fields that the component's own classes declare; references into the cloned
        // tree point to the clone's parts, other references are kept; events are not copied.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                // Every instance field, private and non-serialized ones included, is copied to the
                // clone here, unlike Unity's Instantiate, which copies only serialized fields.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    object value = f.GetValue(from);
                    Object mapped;
                    if (value is Object && map.TryGetValue((Object)value, out mapped)) value = mapped;
                    f.SetValue(to, value);
                }
            }
        }

        /// <summary>
        /// Destroy takes effect at once here, taking the object out of the live list and its
        /// components off their object, whereas Unity's Object.Destroy waits until after the
        /// current frame's update loop.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            go.transform.parent = null;
            foreach (GameObject g in Tree(go).ToList())
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
                live.Remove(g);
            }
        }

        // ---- messages and coroutines ----
        internal static MethodInfo Method(Type type, string name)
        {
            MethodInfo m;
            if (methods.TryGetValue((type, name), out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        static void Send(Component c, string message)
        {
            MethodInfo m = Method(c.GetType(), message);
            if (m == null) return;
            try
            {
                object result = m.Invoke(c, null);
                if (result is IEnumerator) StartRoutine((MonoBehaviour)c, (IEnumerator)result, null);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        static void Report(Exception e) { Console.WriteLine("Exception: " + e); }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body, string name)
        {
            var r = new Routine { owner = owner, body = body, name = name };
            routines.Add(r);
            Step(r);
        }

        internal static void StopRoutine(MonoBehaviour owner, string name)
        {
            routines.RemoveAll(r => r.owner == owner && r.name == name);
        }

        static void Step(Routine r)
        {
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more || !Runs(r.owner)) { routines.Remove(r); return; }
            r.frame = FrameCount;
            WaitForSeconds wait = r.body.Current as WaitForSeconds;
            r.wakeAt = wait != null ? Time.now + wait.seconds : 0;
        }
    }
}
