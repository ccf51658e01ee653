// Stand-in for the Unity engine's player loop (no counterpart in the engine's API; nothing in src/ calls it):
// the scene registry, the messages, coroutines, Invoke, Destroy, Instantiate and level loading.
// The start example and the tests drive it: Engine.Reset(), build objects, Engine.Tick(n), Pause, Quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        /// <summary>Unscaled seconds per frame.</summary>
        public static float FrameTime = 1f / 30f;
        /// <summary>Frames played since Reset.</summary>
        public static int Frame { get; private set; }
        /// <summary>Unscaled seconds played since Reset.</summary>
        public static float RealTime { get; private set; }
        /// <summary>True while the OnGUI messages of a frame are sent; GUIBegin/GUIEnd are raised around them.</summary>
        public static bool InGUI { get; private set; }
        public static event Action GUIBegin, GUIEnd;
        /// <summary>Every log line (kind: Log, Warning, Error, Exception) and whether it is echoed to the console.</summary>
        public static event Action<string, string> LogWritten;
        public static bool EchoLog = true;
        /// <summary>Exceptions thrown by scripts' messages and coroutines (logged and swallowed, as the engine does).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Builds a level's objects after LoadLevel has cleared the scene (set by the host).</summary>
        public static Action<int> LevelBuilder;
        public static int LoadedLevel { get; private set; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Inv> invokes = new List<Inv>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<(int level, Action done)> levels = new List<(int, Action)>();
        static int phase = 1; // 0 fixed, 1 update, 2 end of frame
        class Inv { public MonoBehaviour m; public string name; public float at, repeat; public int frame; }

        // ---- host API -------------------------------------------------------------------------------
        /// <summary>Empties the scene (no messages), stops everything and sets the clock to 0.</summary>
        public static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; g.live = false; foreach (var c in g.components) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear(); levels.Clear(); Errors.Clear();
            Frame = 0; RealTime = 0f; Time.time = 0f; Time.deltaTime = 0f; Time.timeScale = 1f; LoadedLevel = 0; phase = 1;
        }

        public static GameObject[] Objects => objects.Where(g => !g.destroyed && !g.InAsset).ToArray();
        public static GameObject[] Roots => objects.Where(g => !g.destroyed && !g.InAsset && g.transform.parent == null).ToArray();

        /// <summary>Plays n frames: Start, Update, coroutines and Invoke, LateUpdate, OnGUI, end of frame, Destroy, level load.</summary>
        public static void Tick(int n = 1)
        {
            for (int i = 0; i < n; i++)
            {
                Frame++;
                RealTime += FrameTime;
                // Every frame lasts exactly FrameTime, so at timeScale 1 and the default 1/30 s,
                // Time.time reaches 1 after 30 ticks; Unity instead takes deltaTime from the
                // measured length of the last frame.
                Time.deltaTime = FrameTime * Time.timeScale;
                Time.time += Time.deltaTime;
                // No FixedUpdate message is ever sent, unlike Unity, which calls it zero or more
                // times a frame on a fixed step; here only coroutines waiting on
                // WaitForFixedUpdate resume, once per tick.
                phase = 0; RunRoutines(0);
                phase = 1;
                foreach (var m in behaviours.ToArray()) if (Ready(m) && !m.started) { m.started = true; Send(m, "Start"); }
                Each("Update");
                RunRoutines(1);
                RunInvokes();
                Each("LateUpdate");
                InGUI = true; GUIBegin?.Invoke();
                // OnGUI is sent once per tick, unlike Unity, which calls it once for each GUI
                // event, so at least a layout call and a repaint call per frame.
                Each("OnGUI");
                GUIEnd?.Invoke(); InGUI = false;
                phase = 2; RunRoutines(2);
                phase = 1;
                while (doomed.Count > 0) { var ds = doomed.ToArray(); doomed.Clear(); foreach (var d in ds) DestroyNow(d); }
                foreach (var l in levels.ToArray()) { levels.Remove(l); LoadLevelNow(l.level, l.done); }
                objects.RemoveAll(g => g.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
                routines.RemoveAll(c => c.done);
            }
        }

        /// <summary>Sends OnApplicationPause(paused) to the active scripts.</summary>
        public static void Pause(bool paused) { foreach (var m in behaviours.ToArray()) if (Ready(m)) Send(m, "OnApplicationPause", paused); }

        /// <summary>Sends OnApplicationQuit, then destroys the scene (OnDisable, OnDestroy), the roots
        /// made last first, so that scene 0's UI root outlives the scripts whose OnDestroy still reach it.</summary>
        public static void Quit()
        {
            foreach (var m in behaviours.ToArray()) if (Ready(m)) Send(m, "OnApplicationQuit");
            foreach (var g in Enumerable.Reverse(Roots)) DestroyNow(g);
            routines.Clear(); invokes.Clear(); doomed.Clear();
        }

        /// <summary>Application.LoadLevel's hook: at the end of the frame, destroys the scene (except
        /// DontDestroyOnLoad roots), calls LevelBuilder(level), then done.</summary>
        public static void LoadLevel(int level, Action done = null) => levels.Add((level, done));
        static void LoadLevelNow(int level, Action done)
        {
            foreach (var g in Roots) if (!g.keepOnLoad) DestroyNow(g);
            LoadedLevel = level;
            LevelBuilder?.Invoke(level);
            done?.Invoke();
        }

        public static void WriteLog(string kind, object message)
        {
            string s = message?.ToString() ?? "Null";
            if (EchoLog) Console.WriteLine(kind == "Log" ? s : "[" + kind + "] " + s);
            LogWritten?.Invoke(kind, s);
        }

        // ---- objects and messages -------------------------------------------------------------------
        internal static void Register(GameObject g) { g.live = !g.isAsset; if (!g.isAsset) objects.Add(g); }
        internal static void Register(MonoBehaviour m) => behaviours.Add(m);
        static bool Ready(MonoBehaviour m) => !m.destroyed && m.enabled && m.gameObject.live;
        static void Each(string msg)
        {
            foreach (var m in behaviours.ToArray()) if (m.started && Ready(m) && Method(m.GetType(), msg, false) != null) Send(m, msg);
        }

        /// <summary>Brings the messages of g's subtree up to date with its active-in-scene state.</summary>
        internal static void Refresh(GameObject g)
        {
            var p = g.transform.parent;
            bool now = !g.destroyed && !g.isAsset && g.activeSelf && (p == null || p.gameObject.live);
            if (now == g.live) return;
            g.live = now;
            foreach (var c in g.components.ToArray())
            {
                if (!(c is MonoBehaviour m) || m.destroyed) continue;
                if (now) Wake(m);
                else { if (m.enabled) Send(m, "OnDisable"); StopCoroutines(m); }
            }
            foreach (var ch in g.transform.children.ToArray()) Refresh(ch.gameObject);
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour m)) return;
            if (!m.awoken) { m.awoken = true; Send(m, "Awake"); }
            if (m.enabled && m.gameObject.live && !m.destroyed) Send(m, "OnEnable");
        }

        internal static void Send(MonoBehaviour m, string msg, object arg = null) => Call(m, msg, arg, arg != null);

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static MethodInfo Method(Type t, string name, bool withArg)
        {
            var key = (t, withArg ? name + "(1)" : name);
            if (methods.TryGetValue(key, out var mi)) return mi;
            for (var k = t; k != null && mi == null && k != typeof(MonoBehaviour); k = k.BaseType)
            {
                var all = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name && !x.IsGenericMethod).ToArray();
                mi = (withArg ? all.FirstOrDefault(x => x.GetParameters().Length == 1) : null) ?? all.FirstOrDefault(x => x.GetParameters().Length == 0);
            }
            return methods[key] = mi;
        }

        /// <summary>Calls m's method by name (public or not, inherited too), logging what it throws.</summary>
        internal static void Call(MonoBehaviour m, string name, object arg, bool withArg)
        {
            var mi = Method(m.GetType(), name, withArg);
            if (mi == null) return;
            object r;
            try { r = mi.Invoke(m, mi.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Fail(e.InnerException ?? e); return; }
            catch (ArgumentException e) { Fail(e); return; }
            if (r is IEnumerator e2 && name == "Start") StartCoroutine(m, e2);
        }

        static void Fail(Exception e) { Errors.Add(e); WriteLog("Exception", e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }

        internal static GameObject Find(string path)
        {
            bool rootOnly = path.StartsWith("/");
            var parts = path.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var g in objects.ToArray())
            {
                if (!g.live || g.destroyed || g.name != parts[0] || (rootOnly && g.transform.parent != null)) continue;
                var t = parts.Length == 1 ? g.transform : g.transform.Find(parts[1]);
                if (t != null && t.gameObject.live) return t.gameObject;
            }
            return null;
        }

        internal static Object FindObjectOfType(Type type)
        {
            foreach (var g in objects) if (g.live && !g.destroyed) { var c = g.GetComponent(type); if (c != null) return c; }
            return null;
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            try { Assembly.Load("Game"); } catch (Exception) { } // the game's assembly, if not loaded yet
            var asms = AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a.GetName().Name == "Game" ? 0 : 1);
            foreach (var a in asms)
            {
                Type[] ts;
                try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(x => x != null).ToArray(); }
                t = ts.FirstOrDefault(x => (x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract);
                if (t != null) return types[name] = t;
            }
            return null;
        }

        // ---- Destroy ------------------------------------------------------------------------------------
        internal static void Destroy(Object obj) { if (obj && !(obj is Transform)) doomed.Add(obj); }

        internal static void DestroyNow(Object obj)
        {
            // A Transform is ignored here without a message, unlike Unity, which refuses to
            // destroy a Transform and logs an error.
            if (!obj || obj is Transform) return;
            if (obj is GameObject g)
            {
                var tree = g.GetComponentsInChildren<Transform>(true).Select(x => x.gameObject).ToArray();
                foreach (var n in tree)
                    if (n.live) { n.live = false; foreach (var c in n.components.ToArray()) if (c is MonoBehaviour m && !m.destroyed) { if (m.enabled) Send(m, "OnDisable"); StopCoroutines(m); } }
                foreach (var n in tree) foreach (var c in n.components.ToArray()) if (c is MonoBehaviour m && !m.destroyed && m.awoken) Send(m, "OnDestroy");
                foreach (var n in tree) { n.destroyed = true; foreach (var c in n.components) c.destroyed = true; }
                g.transform.Link(null);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour m)
                {
                    if (m.gameObject.live && m.enabled) Send(m, "OnDisable");
                    StopCoroutines(m);
                    if (m.awoken) Send(m, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        // ---- Instantiate ------------------------------------------------------------------------------
        internal static Object Instantiate(Object original, Vector3? pos, Quaternion? rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) { var o = original.CloneAsset(); CopyFields(original, o, new Dictionary<Object, Object>()); o.name = original.name + "(Clone)"; return o; }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            var root = CopyNode(src, null, map, pairs);
            foreach (var (a, b) in pairs) CopyFields(a, b, map);
            root.name = src.name + "(Clone)";
            root.transform.position = pos ?? (src.InAsset ? src.transform.localPosition : src.transform.position);
            root.transform.rotation = rot ?? (src.InAsset ? src.transform.localRotation : src.transform.rotation);
            Refresh(root);
            return map[original];
        }

        static GameObject CopyNode(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(src.name, false) { layer = src.layer };
            g.live = false;
            g.activeSelf = src.activeSelf;
            g.keepOnLoad = false;
            g.transform.Link(parent);
            g.transform.CopyLocal(src.transform);
            map[src] = g;
            foreach (var c in src.components)
            {
                if (c is Transform) { map[c] = g.transform; continue; }
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                g.Attach(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var ch in src.transform.children.ToArray()) if (!ch.destroyed) CopyNode(ch.gameObject, g.transform, map, pairs);
            return g;
        }

        static readonly object Skip = new object();
        static readonly Assembly stubs = typeof(Object).Assembly;

        // Fields declared by the stand-ins (this assembly) are all copied; the game's fields follow the
        // engine's serialization: public or [SerializeField], not readonly or [NonSerialized], of a type
        // the engine serializes (else the copy keeps the value its constructor gave).
        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                bool stub = t.Assembly == stubs;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!stub && !Serialized(f)) continue;
                    var v = CloneValue(f.GetValue(from), map, stub, 0) ?? (stub ? null : EmptyList(f.FieldType));
                    if (v != Skip) f.SetValue(to, v);
                }
            }
        }

        // Unity's deserialization never leaves a serialized array or list of a script null: it is empty.
        static object EmptyList(Type t) => t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? Activator.CreateInstance(t) : null;
        /// <summary>A script built from a view: its serialized arrays and lists left null become empty.</summary>
        internal static void FillLists(Component c)
        {
            for (var t = c.GetType(); t.Assembly != stubs; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f) && f.GetValue(c) == null) f.SetValue(c, EmptyList(f.FieldType));
        }

        static bool Serialized(FieldInfo f) => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType);

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.Assembly == stubs || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.Assembly == typeof(object).Assembly || (t.Namespace ?? "").StartsWith("System") || typeof(Delegate).IsAssignableFrom(t)) return false;
            return !t.IsAbstract && !t.IsInterface && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, bool stub, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (v is Delegate) return Skip;
            if (depth > 8) return v;
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var e = CloneValue(a.GetValue(i), map, stub, depth + 1); if (e != Skip) n.SetValue(e, i); }
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) { var e = CloneValue(x, map, stub, depth + 1); n.Add(e == Skip ? null : e); }
                return n;
            }
            if (stub && v is IDictionary d && t.IsGenericType)
            {
                var n = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry x in d) { var e = CloneValue(x.Value, map, stub, depth + 1); n[x.Key] = e == Skip ? null : e; }
                return n;
            }
            if (stub && (!t.IsValueType || t.Assembly == typeof(object).Assembly)) return v;
            // a struct, or a [Serializable] class of the game: a copy whose fields are copied in turn
            var copy = t.IsValueType ? v : t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            for (var k = t; k != null && k != typeof(object) && k != typeof(ValueType); k = k.BaseType)
                foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool fs = stub || k.Assembly == stubs;
                    if (!fs && !Serialized(f)) continue;
                    if (t.IsValueType && (f.FieldType.IsPrimitive || f.FieldType.IsEnum)) continue;
                    var e = CloneValue(f.GetValue(v), map, fs, depth + 1);
                    if (e != Skip) f.SetValue(copy, e);
                }
            return copy;
        }

        // ---- coroutines -------------------------------------------------------------------------------
        internal static Coroutine StartCoroutine(MonoBehaviour m, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m.destroyed || !m.gameObject.live)
            {
                WriteLog("Error", "Coroutine couldn't be started because the the game object '" + m.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(m, routine);
            routines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour m)
        {
            foreach (var co in routines) if (co.owner == m) co.done = true;
            invokes.RemoveAll(x => x.m == m && !m.gameObject.live);
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Fail(e); co.done = true; return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count > 0) continue;
                    co.done = true;
                    foreach (var w in co.waiters.ToArray()) if (!w.done && w.wait == co) { w.wait = null; Step(w); }
                    return;
                }
                var y = top.Current;
                if (y is IEnumerator inner) { co.stack.Push(inner); continue; }
                if (y is Coroutine c2) { if (c2.done) continue; c2.waiters.Add(co); co.wait = c2; return; }
                co.wait = y;
                co.waitFrame = Frame * 4 + phase;
                if (y is WaitForSeconds s) co.waitUntil = Time.time + s.seconds;
                return;
            }
        }

        static readonly Dictionary<Type, PropertyInfo> doneProps = new Dictionary<Type, PropertyInfo>();
        // Anything with a bool property isDone (WWW, AsyncOperation, ...) is waited for until it is true.
        static bool IsDone(object y, out bool done)
        {
            var t = y.GetType();
            if (!doneProps.TryGetValue(t, out var p))
                doneProps[t] = p = t.GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public) is PropertyInfo q && q.PropertyType == typeof(bool) ? q : null;
            // Any object with a bool isDone keeps the coroutine waiting until it turns true,
            // unlike Unity, which resumes one frame later after a yielded object it does not
            // recognize.
            done = p != null && (bool)p.GetValue(y);
            return p != null;
        }

        static void RunRoutines(int kind)
        {
            int now = Frame * 4;
            foreach (var co in routines.ToArray())
            {
                if (co.done || co.wait is Coroutine) continue;
                var w = co.wait;
                bool ready;
                if (w is WaitForFixedUpdate) ready = kind == 0 && co.waitFrame < now;
                else if (w is WaitForEndOfFrame) ready = kind == 2 && co.waitFrame < now + 2;
                else if (kind != 1 || co.waitFrame >= now) ready = false;
                else if (w is WaitForSeconds) ready = Time.time >= co.waitUntil;
                else ready = w == null || !IsDone(w, out var d) || d;
                if (ready) Step(co);
            }
        }

        // ---- Invoke -----------------------------------------------------------------------------------
        internal static void AddInvoke(MonoBehaviour m, string name, float time, float repeat) =>
            invokes.Add(new Inv { m = m, name = name, at = Time.time + time, repeat = repeat, frame = Frame });
        internal static void CancelInvoke(MonoBehaviour m, string name) => invokes.RemoveAll(x => x.m == m && x.name == name);
        static void RunInvokes()
        {
            foreach (var x in invokes.ToArray())
            {
                if (x.m.destroyed) { invokes.Remove(x); continue; }
                if (x.frame >= Frame || Time.time < x.at || !x.m.gameObject.live || !invokes.Contains(x)) continue;
                if (x.repeat > 0f) x.at += x.repeat; else invokes.Remove(x);
                Call(x.m, x.name, null, false);
            }
        }
    }
}
