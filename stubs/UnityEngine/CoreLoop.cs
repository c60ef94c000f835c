// Stand-in for UnityEngine (Unity 4.6 engine API): the frame loop, lifecycle messages, coroutines, Invoke, Time, scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>
    /// Runs a Unity-style frame loop on simulated time, with no renderer or wall clock. EngineHost
    /// keeps static lists of objects, behaviours, coroutines, pending Invokes and pending destroys.
    /// Each Step advances time by frameDeltaTime and runs as many fixed steps as the scaled time
    /// allows. It then calls Start, Update, the due Invokes, the ready coroutines, LateUpdate,
    /// OnGUI, the end-of-frame coroutines and the due destroys, and last any requested level load.
    /// Lifecycle methods are found by reflection and cached per type. Loading a level destroys root
    /// objects that are neither kept nor prefabs, then runs the registered builder with Awake and
    /// OnEnable held back until the builder returns.
    /// </summary>
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal string m_method;
        internal IEnumerator m_root;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal int m_waitFrame;
        internal double m_waitUntil;
        internal bool m_done;

        internal Coroutine() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;
        internal float m_progress;
        internal int m_level = -1;

        public bool isDone { get { return m_done; } }
        public float progress { get { return m_progress; } }
        /// <summary>
        /// This stub stores the priority but never reads it, so it does not change the order in
        /// which async loads advance, unlike Unity, where it does.
        /// </summary>
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Time
    {
        /// <summary>
        /// In this stub Time.time always returns the frame's scaled time, even when called from
        /// FixedUpdate, unlike Unity, which returns fixedTime there.
        /// </summary>
        public static float time { get { return (float)EngineHost.s_time; } }
        public static float deltaTime { get { return EngineHost.s_inFixed ? fixedDeltaTime : EngineHost.s_deltaTime; } }
        public static float unscaledTime { get { return (float)EngineHost.s_realTime; } }
        public static float unscaledDeltaTime { get { return EngineHost.s_unscaledDeltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get { return (float)EngineHost.s_fixedTime; } }
        /// <summary>
        /// In this stub the value advances only by frameDeltaTime on each simulated Step and stands
        /// still between calls, unlike Unity, where it follows the real clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)EngineHost.s_realTime; } }
        public static float timeSinceLevelLoad { get { return (float)(EngineHost.s_time - EngineHost.s_levelLoadTime); } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get { return EngineHost.s_frame; } }
    }

    /// <summary>The engine's side of the start: scene builders, the frame loop with simulated time, and host-facing helpers.</summary>
    public static class EngineHost
    {
        sealed class Messages
        {
            public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy, OnGUI, OnApplicationQuit, OnApplicationPause;
        }

        sealed class InvokeEntry
        {
            public MonoBehaviour mb;
            public string method;
            public double due, rate;
            public bool dead;
        }

        enum Phase { Normal, Fixed, EndOfFrame }

        const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, double>> s_pendingDestroy = new List<KeyValuePair<Object, double>>();
        static readonly List<AsyncOperation> s_levelOps = new List<AsyncOperation>();
        static readonly Dictionary<int, Action> s_scenes = new Dictionary<int, Action>();
        static readonly Dictionary<string, int> s_sceneNames = new Dictionary<string, int>();
        static readonly Dictionary<Type, Messages> s_messages = new Dictionary<Type, Messages>();
        static readonly Dictionary<string, MethodInfo> s_methodCache = new Dictionary<string, MethodInfo>();
        static readonly Dictionary<string, Type> s_typeCache = new Dictionary<string, Type>();
        static readonly List<GameObject> s_deferred = new List<GameObject>();
        static readonly HashSet<KeyCode> s_pendingKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
        internal static readonly List<GUIRecord> s_gui = new List<GUIRecord>();
        static int s_defer;
        static bool s_dirty;
        static int? s_pendingLevel;
        static AsyncOperation s_pendingLevelOp;
        internal static string s_click;
        internal static MonoBehaviour s_guiOwner;
        internal static double s_time, s_realTime, s_fixedTime, s_levelLoadTime;
        internal static float s_deltaTime, s_unscaledDeltaTime;
        internal static int s_frame;
        internal static bool s_inFixed, s_inFrame;
        internal static int s_loadedLevel;

        /// <summary>Length of one simulated frame in seconds (unscaled).</summary>
        public static float frameDeltaTime = 1f / 30f;
        /// <summary>Exceptions thrown by scripts (logged and collected, as Unity logs and goes on).</summary>
        public static readonly List<Exception> errors = new List<Exception>();
        /// <summary>When true, a script exception is rethrown instead of only logged.</summary>
        public static bool throwExceptions;
        /// <summary>Set by Application.Quit.</summary>
        public static bool quitRequested;
        /// <summary>Where Input.mousePosition points.</summary>
        public static Vector3 mousePosition;
        /// <summary>When false, Debug.Log (not warnings or errors) prints nothing.</summary>
        public static bool logEnabled = true;
        static readonly HashSet<Object> s_destroying = new HashSet<Object>();

        // ---- host-facing API ----

        public static void RegisterScene(int level, Action build) { s_scenes[level] = build; }

        public static void RegisterScene(int level, string name, Action build)
        {
            s_scenes[level] = build;
            s_sceneNames[name] = level;
        }

        /// <summary>Runs build with Awake/OnEnable held back until it returns, as a scene load does.</summary>
        public static void Build(Action build)
        {
            BeginDefer();
            try { build(); }
            finally { EndDefer(); }
        }

        /// <summary>Keeps a template object inactive and out of scene unloads; its clones come out active.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.SetActive(false);
            go.m_isPrefab = true;
            return go;
        }

        public static List<GameObject> AllObjects()
        {
            Compact();
            return new List<GameObject>(s_objects);
        }

        public static string GetPath(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.gameObject.name + "/" + path;
            return path;
        }

        public static IList<GUIRecord> guiRecords { get { return s_gui.AsReadOnly(); } }

        /// <summary>Makes GUI.Button with this label return true during the next frame's OnGUI; false if no such button was drawn.</summary>
        public static bool ClickGUI(string label)
        {
            s_click = label;
            return s_gui.Exists(r => r.kind == "Button" && r.text == label);
        }

        public static void PressKey(KeyCode key) { s_pendingKeys.Add(key); }

        public static void Pause(bool paused) { SendToAll(m => m.OnApplicationPause, new object[] { paused }); }

        public static void Quit()
        {
            SendToAll(m => m.OnApplicationQuit, null);
            PlayerPrefs.Save();
        }

        public static void Reset()
        {
            s_defer = 0;
            s_deferred.Clear();
            bool rethrow = throwExceptions;
            throwExceptions = false;
            try
            {
                foreach (GameObject go in AllObjects())
                    if (go.transform.parent == null) DestroyNow(go);
            }
            finally { throwExceptions = rethrow; }
            s_objects.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_pendingDestroy.Clear();
            s_levelOps.Clear();
            s_scenes.Clear();
            s_sceneNames.Clear();
            s_pendingKeys.Clear();
            s_keys.Clear();
            s_gui.Clear();
            s_click = null;
            s_pendingLevel = null;
            s_pendingLevelOp = null;
            s_time = s_realTime = s_fixedTime = s_levelLoadTime = 0;
            s_deltaTime = s_unscaledDeltaTime = 0f;
            s_frame = 0;
            s_loadedLevel = 0;
            s_inFixed = s_inFrame = false;
            frameDeltaTime = 1f / 30f;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            quitRequested = false;
            mousePosition = Vector3.zero;
            PlayerPrefs.Unload();
            errors.Clear();
        }

        public static void RunFrames(int frames)
        {
            for (int i = 0; i < frames; i++) Step();
        }

        public static void Run(float seconds)
        {
            double end = s_realTime + seconds - 1e-6;
            while (s_realTime < end && frameDeltaTime > 0f) Step();
        }

        /// <summary>One frame: FixedUpdate as time requires, Start, Update, Invoke, coroutines, LateUpdate, OnGUI, end of frame, destroys.</summary>
        public static void Step()
        {
            s_inFrame = true;
            try
            {
                s_keys.Clear();
                s_keys.UnionWith(s_pendingKeys);
                s_pendingKeys.Clear();
                s_frame++;
                s_unscaledDeltaTime = frameDeltaTime;
                s_deltaTime = frameDeltaTime * Time.timeScale;
                s_realTime += frameDeltaTime;
                s_time += s_deltaTime;

                while (Time.fixedDeltaTime > 0f && s_fixedTime + Time.fixedDeltaTime <= s_time + 1e-6)
                {
                    s_fixedTime += Time.fixedDeltaTime;
                    StartPending();
                    s_inFixed = true;
                    try { CallAll(m => m.FixedUpdate); }
                    finally { s_inFixed = false; }
                    Resume(Phase.Fixed);
                }
                StartPending();
                CallAll(m => m.Update);
                RunInvokes();
                Resume(Phase.Normal);
                AdvanceLevelOps();
                CallAll(m => m.LateUpdate);

                s_gui.Clear();
                // In this stub each behaviour's OnGUI runs once per frame, unlike Unity, which
                // calls it several times per frame, once for layout, once for repaint and once for
                // each input event.
                CallAll(m => m.OnGUI, true);
                s_guiOwner = null;
                s_click = null;

                Resume(Phase.EndOfFrame);
                ProcessDestroys();
                if (s_pendingLevelOp != null)
                {
                    AsyncOperation op = s_pendingLevelOp;
                    s_pendingLevelOp = null;
                    LoadLevelNow(op.m_level);
                    op.m_progress = 1f;
                    op.m_done = true;
                }
                if (s_pendingLevel.HasValue)
                {
                    int level = s_pendingLevel.Value;
                    s_pendingLevel = null;
                    LoadLevelNow(level);
                }
                s_keys.Clear();
            }
            finally
            {
                s_inFrame = false;
            }
        }

        // ---- registry ----

        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
            Refresh(go);
        }

        internal static void RegisterBehaviour(MonoBehaviour mb)
        {
            s_behaviours.Add(mb);
            Sync(mb);
        }

        static void Compact()
        {
            if (!s_dirty) return;
            s_dirty = false;
            s_objects.RemoveAll(g => g.m_destroyed);
            s_behaviours.RemoveAll(b => b.m_destroyed);
        }

        internal static Type FindComponentType(string name)
        {
            Type found;
            if (s_typeCache.TryGetValue(name, out found)) return found;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                    if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
                    {
                        found = t;
                        break;
                    }
                if (found != null) break;
            }
            if (found != null) s_typeCache[name] = found;
            return found;
        }

        // ---- activation ----

        internal static void BeginDefer() { s_defer++; }

        internal static void EndDefer()
        {
            if (--s_defer > 0) return;
            GameObject[] list = s_deferred.ToArray();
            s_deferred.Clear();
            foreach (GameObject go in list) RefreshTree(go);
        }

        internal static void Refresh(GameObject go)
        {
            if (s_defer > 0) s_deferred.Add(go);
            else RefreshTree(go);
        }

        static void RefreshTree(GameObject go)
        {
            if (go.m_destroyed) return;
            bool active = go.activeInHierarchy;
            if (go.m_activeState && !active)
                foreach (Component c in go.m_components)
                    if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, co => true);
            go.m_activeState = active;
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_destroyed) SyncNow(mb);
            }
            foreach (Transform child in go.transform.m_children.ToArray()) RefreshTree(child.gameObject);
        }

        internal static void Sync(MonoBehaviour mb)
        {
            if (s_defer > 0) s_deferred.Add(mb.gameObject);
            else SyncNow(mb);
        }

        static void SyncNow(MonoBehaviour mb)
        {
            GameObject go = mb.gameObject;
            if (go.m_activeState && !mb.m_awoken)
            {
                mb.m_awoken = true;
                Call(mb, Msgs(mb).Awake, null);
            }
            bool on = go.m_activeState && mb.m_enabled && !mb.m_destroyed;
            if (on && !mb.m_enableCalled)
            {
                mb.m_enableCalled = true;
                Call(mb, Msgs(mb).OnEnable, null);
            }
            else if (!on && mb.m_enableCalled)
            {
                mb.m_enableCalled = false;
                Call(mb, Msgs(mb).OnDisable, null);
            }
        }

        // ---- messages ----

        static Messages Msgs(MonoBehaviour mb)
        {
            Type type = mb.GetType();
            Messages m;
            if (s_messages.TryGetValue(type, out m)) return m;
            m = new Messages
            {
                Awake = FindMethod(type, "Awake", 0), OnEnable = FindMethod(type, "OnEnable", 0), Start = FindMethod(type, "Start", 0),
                Update = FindMethod(type, "Update", 0), FixedUpdate = FindMethod(type, "FixedUpdate", 0),
                LateUpdate = FindMethod(type, "LateUpdate", 0), OnDisable = FindMethod(type, "OnDisable", 0),
                OnDestroy = FindMethod(type, "OnDestroy", 0), OnGUI = FindMethod(type, "OnGUI", 0),
                OnApplicationQuit = FindMethod(type, "OnApplicationQuit", 0), OnApplicationPause = FindMethod(type, "OnApplicationPause", 1),
            };
            s_messages[type] = m;
            return m;
        }

        static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Methods))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameters) return m;
            return null;
        }

        /// <summary>The method a message with this value calls: one parameter that accepts the value, else none.</summary>
        internal static MethodInfo FindMessage(Type type, string name, object value)
        {
            string key = type.FullName + ":" + name + ":" + (value == null ? "" : value.GetType().FullName);
            MethodInfo found;
            if (s_methodCache.TryGetValue(key, out found)) return found;
            MethodInfo none = null, any = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Methods))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && none == null) none = m;
                    else if (ps.Length == 1)
                    {
                        Type pt = ps[0].ParameterType;
                        bool fits = value == null ? !pt.IsValueType : pt.IsInstanceOfType(value);
                        if (fits && value != null) { found = m; break; }
                        if (fits && any == null) any = m;
                    }
                }
            found = found ?? (value == null ? none ?? any : any ?? none);
            s_methodCache[key] = found;
            return found;
        }

        /// <summary>Sends a message to the MonoBehaviours of an active object; true when one had the method.</summary>
        internal static bool Deliver(GameObject go, string name, object value)
        {
            if (!go.activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_destroyed) continue;
                MethodInfo m = FindMessage(mb.GetType(), name, value);
                if (m == null) continue;
                received = true;
                Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            return received;
        }

        internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            if (m == null) return null;
            try
            {
                object result = m.Invoke(mb, args);
                IEnumerator routine = result as IEnumerator;
                if (routine != null && m.ReturnType == typeof(IEnumerator)) StartCoroutine(mb, routine, m.Name);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
                return null;
            }
        }

        static void Report(Exception e)
        {
            errors.Add(e);
            Debug.LogException(e);
            if (throwExceptions) ExceptionDispatchInfo.Capture(e).Throw();
        }

        static void SendToAll(Func<Messages, MethodInfo> pick, object[] args)
        {
            Compact();
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (!mb.m_destroyed && mb.gameObject.m_activeState) Call(mb, pick(Msgs(mb)), args);
        }

        static void CallAll(Func<Messages, MethodInfo> pick, bool gui = false)
        {
            Compact();
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.m_destroyed || !mb.m_started || !mb.m_enableCalled) continue;
                MethodInfo m = pick(Msgs(mb));
                if (m == null) continue;
                if (gui) s_guiOwner = mb;
                Call(mb, m, null);
            }
        }

        static void StartPending()
        {
            for (int pass = 0; pass < 16; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in s_behaviours.ToArray())
                {
                    if (mb.m_destroyed || mb.m_started || !mb.m_enableCalled) continue;
                    mb.m_started = true;
                    any = true;
                    Call(mb, Msgs(mb).Start, null);
                }
                if (!any) break;
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
        {
            if (routine == null)
            {
                Debug.LogError("Coroutine routine is null");
                return null;
            }
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_owner = mb, m_method = method, m_root = routine };
            co.m_stack.Push(routine);
            s_coroutines.Add(co);
            Advance(co);
            // As in Unity, a routine that ends before its first yield gives no Coroutine.
            return co.m_done ? null : co;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_coroutines)
                if (co.m_owner == mb && !co.m_done && match(co)) co.m_done = true;
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_done)
            {
                if (co.m_stack.Count == 0)
                {
                    co.m_done = true;
                    foreach (Coroutine waiter in s_coroutines.ToArray())
                        if (!waiter.m_done && waiter.m_wait == co) Advance(waiter);
                    return;
                }
                IEnumerator e = co.m_stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex)
                {
                    co.m_done = true;
                    Report(ex);
                    return;
                }
                if (co.m_done) return;
                if (!more) { co.m_stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator) { co.m_stack.Push((IEnumerator)y); continue; }
                if (y is Coroutine && ((Coroutine)y).m_done) continue;
                co.m_wait = y;
                co.m_waitFrame = s_frame;
                if (y is WaitForSeconds) co.m_waitUntil = s_time + ((WaitForSeconds)y).m_Seconds;
                return;
            }
        }

        static bool Ready(Coroutine co, Phase phase)
        {
            object w = co.m_wait;
            if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
            if (w is WaitForFixedUpdate) return phase == Phase.Fixed;
            if (phase != Phase.Normal || s_frame <= co.m_waitFrame) return false;
            if (w is WaitForSeconds) return s_time >= co.m_waitUntil - 1e-6;
            if (w is Coroutine) return ((Coroutine)w).m_done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is WWW) return ((WWW)w).isDone;
            return true;
        }

        static void Resume(Phase phase)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
                if (!co.m_done && Ready(co, phase)) Advance(co);
            s_coroutines.RemoveAll(c => c.m_done);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
        {
            s_invokes.Add(new InvokeEntry { mb = mb, method = method, due = s_time + time, rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour mb, string method)
        {
            foreach (InvokeEntry e in s_invokes)
                if (e.mb == mb && (method == null || e.method == method)) e.dead = true;
        }

        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return s_invokes.Exists(e => !e.dead && e.mb == mb && (method == null || e.method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_invokes.ToArray())
            {
                for (int n = 0; n < 100 && !e.dead && s_time >= e.due - 1e-6; n++)
                {
                    if (e.mb.m_destroyed) { e.dead = true; break; }
                    if (e.rate > 0) e.due += e.rate;
                    else e.dead = true;
                    MethodInfo m = FindMethod(e.mb.GetType(), e.method, 0);
                    if (m == null) Debug.LogError("Trying to Invoke method: " + e.mb.GetType().Name + "." + e.method + " couldn't be called.");
                    else Call(e.mb, m, null);
                }
            }
            s_invokes.RemoveAll(x => x.dead);
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_pendingDestroy.Add(new KeyValuePair<Object, double>(obj, s_time + delay));
        }

        static void ProcessDestroys()
        {
            for (int pass = 0; pass < 16; pass++)
            {
                var due = s_pendingDestroy.FindAll(p => p.Value <= s_time + 1e-6);
                if (due.Count == 0) break;
                s_pendingDestroy.RemoveAll(p => p.Value <= s_time + 1e-6);
                foreach (var p in due) DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed || !s_destroying.Add(obj)) return;
            try { DestroyCore(obj); }
            finally { s_destroying.Remove(obj); }
        }

        static void DestroyCore(Object obj)
        {
            s_dirty = true;
            if (obj is GameObject)
            {
                GameObject go = (GameObject)obj;
                var tree = new List<GameObject>();
                CollectTree(go, tree);
                var scripts = new List<MonoBehaviour>();
                foreach (GameObject g in tree)
                    foreach (Component c in g.m_components)
                        if (c is MonoBehaviour) scripts.Add((MonoBehaviour)c);
                foreach (MonoBehaviour mb in scripts) BeforeDestroy(mb, true, false);
                foreach (MonoBehaviour mb in scripts) BeforeDestroy(mb, false, true);
                foreach (GameObject g in tree)
                {
                    g.m_destroyed = true;
                    foreach (Component c in g.m_components) c.m_destroyed = true;
                }
                Transform p = go.transform.m_parent;
                if (p != null) p.m_children.Remove(go.transform);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component)
            {
                Component c = (Component)obj;
                if (c is MonoBehaviour)
                {
                    BeforeDestroy((MonoBehaviour)c, true, false);
                    BeforeDestroy((MonoBehaviour)c, false, true);
                }
                c.m_destroyed = true;
                if (c.gameObject != null) c.gameObject.m_components.Remove(c);
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.m_children) CollectTree(child.gameObject, tree);
        }

        static void BeforeDestroy(MonoBehaviour mb, bool disable, bool destroy)
        {
            if (disable)
            {
                StopCoroutines(mb, c => true);
                CancelInvokes(mb, null);
                if (mb.m_enableCalled)
                {
                    mb.m_enableCalled = false;
                    Call(mb, Msgs(mb).OnDisable, null);
                }
            }
            if (destroy && mb.m_awoken) Call(mb, Msgs(mb).OnDestroy, null);
        }

        // ---- scenes ----

        internal static int LevelIndex(string name)
        {
            int level;
            return s_sceneNames.TryGetValue(name, out level) ? level : -1;
        }

        internal static string LevelName(int level)
        {
            foreach (var p in s_sceneNames)
                if (p.Value == level) return p.Key;
            return "";
        }

        internal static void LoadLevel(int level)
        {
            if (s_inFrame) s_pendingLevel = level;
            else LoadLevelNow(level);
        }

        internal static AsyncOperation LoadLevelAsync(int level)
        {
            var op = new AsyncOperation { m_level = level };
            s_levelOps.Add(op);
            return op;
        }

        static void AdvanceLevelOps()
        {
            foreach (AsyncOperation op in s_levelOps.ToArray())
            {
                if (op.m_progress < 0.9f) op.m_progress = Math.Min(0.9f, op.m_progress + 0.3f);
                else if (op.allowSceneActivation && s_pendingLevelOp == null)
                {
                    s_pendingLevelOp = op;
                    s_levelOps.Remove(op);
                }
            }
        }

        static void LoadLevelNow(int level)
        {
            Action build;
            if (!s_scenes.TryGetValue(level, out build))
            {
                Debug.LogError("Level " + level + " couldn't be loaded because no builder was registered for it.");
                return;
            }
            foreach (GameObject go in AllObjects())
                if (go.transform.parent == null && !go.m_dontDestroy && !go.m_isPrefab) DestroyNow(go);
            s_loadedLevel = level;
            s_levelLoadTime = s_time;
            Build(build);
        }
    }
}
