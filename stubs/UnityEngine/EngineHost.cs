// Stand-in for Unity's engine (UnityEngine): EngineHost, the part of the Unity player the console Host and the
// tests drive: scenes registered in code, the frame loop (player loop order, coroutines, Invoke, the one-thread
// SynchronizationContext), quit/pause, and the object registry the rest of the engine stand-in shares.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        internal const int PhaseFixed = 0, PhaseUpdate = 1, PhaseEndOfFrame = 2, DontDestroyScene = -1;

        internal sealed class Invocation
        {
            public MonoBehaviour Target;
            public string Method;
            public double Time;
            public float Repeat;
        }

        sealed class SceneOp : AsyncOperation
        {
            public int Index, Steps;
            public LoadSceneMode Mode;
            public bool Sync;
        }

        // Continuations of `await` are queued here and run by the frame loop on the loop thread.
        sealed class LoopContext : SynchronizationContext
        {
            readonly List<(SendOrPostCallback, object)> m_Queue = new List<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) { lock (m_Queue) m_Queue.Add((d, state)); }
            public override void Send(SendOrPostCallback d, object state) => d(state);
            public override SynchronizationContext CreateCopy() => this;
            public void Clear() { lock (m_Queue) m_Queue.Clear(); }

            public void Pump()
            {
                (SendOrPostCallback d, object s)[] work;
                lock (m_Queue) { work = m_Queue.ToArray(); m_Queue.Clear(); }
                foreach (var w in work)
                    try { w.d(w.s); } catch (Exception e) { ReportException(e); }
            }
        }

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> s_Invokes = new List<Invocation>();
        internal static readonly List<(Object obj, double time)> s_PendingDestroy = new List<(Object, double)>();
        internal static readonly List<AsyncOperation> s_Ops = new List<AsyncOperation>();
        internal static int s_AssetDepth, s_DeferDepth, s_ActiveScene;
        static int? s_BuildScene;
        static readonly Dictionary<int, (string name, Action build)> s_Scenes = new Dictionary<int, (string, Action)>();
        static readonly List<SceneOp> s_SceneOps = new List<SceneOp>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly LoopContext s_Context = new LoopContext();
        static string s_DataPath, s_SavePath;

        internal static int TargetScene => s_BuildScene ?? s_ActiveScene;

        /// <summary>Raised once per frame after Update, with the scaled deltaTime.</summary>
        public static event Action<float> OnFrame;

        /// <summary>Raised by Reset, for stand-ins that keep a launch's state outside the engine (a new process has none).</summary>
        public static event Action OnReset;

        /// <summary>Exceptions thrown by game callbacks that the player loop caught and reported (as Unity logs them).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static string DataPath
        {
            get => s_DataPath ??= FindDataPath();
            set => s_DataPath = value;
        }

        public static string SavePath
        {
            get
            {
                s_SavePath ??= Path.Combine(Path.GetTempPath(), "CalreVexSave");
                Directory.CreateDirectory(s_SavePath);
                return s_SavePath;
            }
            set { s_SavePath = value; PlayerPrefs.Unload(); }
        }

        static string FindDataPath()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    var p = Path.Combine(d.FullName, "002_CalreVex", "Data");
                    if (Directory.Exists(p)) return p;
                }
            return Path.Combine(Directory.GetCurrentDirectory(), "002_CalreVex", "Data");
        }

        public static void Log(string message)
        {
            if (Debug.unityLogger.logEnabled) Console.WriteLine(message);
        }

        internal static void ReportException(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Exceptions.Add(e);
            Console.Error.WriteLine("[Exception] " + e);
        }

        // ---- scenes ----

        public static void RegisterScene(int buildIndex, string name, Action build) => s_Scenes[buildIndex] = (name, build);

        internal static string SceneName(int index) => s_Scenes.TryGetValue(index, out var s) ? s.name : index == DontDestroyScene ? "DontDestroyOnLoad" : "";
        internal static int SceneIndex(string name)
        {
            foreach (var s in s_Scenes)
                if (s.Value.name == name || s.Value.name == Path.GetFileNameWithoutExtension(name)) return s.Key;
            return -1;
        }

        public static void Start()
        {
            EnsureContext();
            LoadSceneNow(0, LoadSceneMode.Single);
        }

        internal static AsyncOperation QueueScene(int index, LoadSceneMode mode, bool sync)
        {
            if (!s_Scenes.ContainsKey(index))
            {
                Debug.LogError($"Scene with build index {index} couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new SceneOp { Index = index, Mode = mode, Sync = sync };
            s_SceneOps.Add(op);
            return op;
        }

        static void ProcessSceneOps()
        {
            while (s_SceneOps.Count > 0)
            {
                var op = s_SceneOps[0];
                if (!op.Sync)
                {
                    // Progress here is simulated rather than measured: an async load rises to 0.3,
                    // 0.6 and 0.9 over three frames, then holds at 0.9 while allowSceneActivation
                    // is false, as in Unity. Any load queued behind it waits until it finishes.
                    if (op.Steps < 3) op.m_Progress = 0.3f * ++op.Steps;
                    if (op.Steps < 3 || !op.allowSceneActivation) return;
                    op.m_Progress = 0.9f;
                }
                s_SceneOps.RemoveAt(0);
                LoadSceneNow(op.Index, op.Mode);
                op.Complete();
            }
        }

        static void LoadSceneNow(int index, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in s_Objects.ToArray())
                    if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_Asset && go.m_Scene != DontDestroyScene)
                        DestroyNow(go);
                s_ActiveScene = index;
            }
            var prev = s_BuildScene;
            s_BuildScene = index;
            s_DeferDepth++;
            try { s_Scenes[index].build?.Invoke(); }
            catch (Exception e) { ReportException(e); }
            finally { s_DeferDepth--; s_BuildScene = prev; }
            if (s_DeferDepth > 0) return;
            foreach (var go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null) Refresh(go);
        }

        // ---- the frame loop ----

        static void EnsureContext()
        {
            if (SynchronizationContext.Current != s_Context) SynchronizationContext.SetSynchronizationContext(s_Context);
        }

        public static void Frame(float dt)
        {
            EnsureContext();
            Time.unscaledDeltaTime = dt;
            // deltaTime is the raw step times timeScale, with no upper limit. Unity clamps it by
            // Time.maximumDeltaTime; here a long step is caught up by the capped fixed-update loop
            // below instead.
            Time.deltaTime = dt * Time.timeScale;
            Time.s_Unscaled += dt;
            Time.s_Time += Time.deltaTime;
            Time.frameCount++;

            ProcessSceneOps();
            foreach (var op in s_Ops.ToArray()) { s_Ops.Remove(op); op.Complete(); }
            RunStarts();

            float delta = Time.deltaTime;
            int steps = 0;
            // Catch-up stops after a fixed count of 50 FixedUpdate steps per frame, not at a limit
            // set by Time.maximumDeltaTime as in Unity. When that count is hit, steps ends at 51
            // and the rest of the backlog is dropped by moving fixed time up to game time. For
            // example, with fixedDeltaTime 0.02 a 2-second frame runs 50 steps, which cover 1
            // second, and skips the other second.
            while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6 && steps++ < 50)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                RunCoroutines(PhaseFixed);
            }
            if (steps > 50) Time.s_FixedTime = Time.s_Time;
            Time.deltaTime = delta;

            Broadcast("Update");
            try { OnFrame?.Invoke(delta); } catch (Exception e) { ReportException(e); }
            RunCoroutines(PhaseUpdate);
            RunInvokes();
            Broadcast("LateUpdate");
            s_Context.Pump();
            RunCoroutines(PhaseEndOfFrame);
            ProcessDestroys();
        }

        public static void RunFor(float seconds, float step = 1f / 30f)
        {
            for (double t = 0; t < seconds - 1e-5; t += step) Frame(step);
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                bool any = false;
                foreach (var b in s_Behaviours.ToArray())
                {
                    if (b.m_Started || !b.m_Live) continue;
                    b.m_Started = any = true;
                    var m = FindMethod(b.GetType(), "Start", 0);
                    if (m != null && Call(m, b, null) is IEnumerator routine && b.m_Live) b.StartCoroutine(routine);
                }
                if (!any) break;
            }
        }

        static void Broadcast(string message)
        {
            foreach (var b in s_Behaviours.ToArray())
                if (b.m_Live && b.m_Started && !b.m_Destroyed) Send(b, message);
        }

        static void RunCoroutines(int phase)
        {
            foreach (var c in s_Coroutines.ToArray())
                if (!c.m_Done && c.Ready(phase)) c.Step();
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        static void RunInvokes()
        {
            foreach (var i in s_Invokes.ToArray())
            {
                if (i.Time > Time.s_Time + 1e-6 || !s_Invokes.Contains(i)) continue;
                if (i.Repeat > 0f && !i.Target.m_Destroyed) i.Time += i.Repeat; else s_Invokes.Remove(i);
                if (!i.Target.m_Destroyed) Send(i.Target, i.Method);
            }
        }

        static void ProcessDestroys()
        {
            for (int pass = 0; pass < 16; pass++)
            {
                var due = s_PendingDestroy.FindAll(p => p.time <= Time.s_Time + 1e-6);
                if (due.Count == 0) break;
                s_PendingDestroy.RemoveAll(p => p.time <= Time.s_Time + 1e-6);
                foreach (var p in due) DestroyNow(p.obj);
            }
        }

        // ---- application events ----

        public static void Quit()
        {
            SendAll("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        // Android order: focus is lost before pausing and regained after resuming.
        public static void Pause(bool paused)
        {
            if (paused) { SendAll("OnApplicationFocus", false); SendAll("OnApplicationPause", true); }
            else { SendAll("OnApplicationPause", false); SendAll("OnApplicationFocus", true); }
        }

        static void SendAll(string message, params object[] args)
        {
            EnsureContext();
            foreach (var b in s_Behaviours.ToArray())
                if (b.m_Awoken && !b.m_Destroyed && b.m_GameObject.activeInHierarchy) Send(b, message, args);
        }

        /// <summary>Destroys every object and forgets scenes, registered assets, time and loaded prefs, written out first (a fresh launch).</summary>
        public static void Reset()
        {
            // Objects an OnDestroy creates on the way out (a singleton found missing) go in a further pass.
            for (int pass = 0; pass < 3; pass++)
                foreach (var go in s_Objects.OrderBy(g => g.m_Scene == DontDestroyScene).ToArray()) // scenes' objects before the persistent ones, as on quit
                    if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyNow(go);
            s_Objects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Invokes.Clear();
            s_PendingDestroy.Clear(); s_Ops.Clear(); s_SceneOps.Clear(); s_Scenes.Clear();
            s_Registered.Clear(); s_Made.Clear(); s_Loaded.Clear(); s_Art.Clear();
            s_AssetDepth = s_DeferDepth = s_ActiveScene = 0;
            s_BuildScene = null;
            s_Context.Clear();
            Exceptions.Clear();
            Time.Reset();
            PlayerPrefs.Unload();
            Debug.unityLogger.logEnabled = true;
            OnReset?.Invoke();
        }

        // ---- object life cycle ----

        internal static MethodInfo FindMethod(Type type, string name, int argc = -1)
        {
            var key = (type, name, argc);
            if (s_Methods.TryGetValue(key, out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition && (argc < 0 || x.GetParameters().Length == argc));
            return s_Methods[key] = m;
        }

        static object Call(MethodInfo m, object target, object[] args)
        {
            EnsureContext();
            try { return m.Invoke(target, args); }
            catch (Exception e) { ReportException(e); return null; }
        }

        internal static void Send(Object target, string message, params object[] args)
        {
            var m = FindMethod(target.GetType(), message, args.Length);
            if (m != null) Call(m, target, args.Length == 0 ? null : args);
        }

        internal static void Refresh(GameObject go)
        {
            if (s_DeferDepth > 0) return;
            var list = new List<Component>();
            void Walk(Transform t)
            {
                list.AddRange(t.m_GameObject.m_Components);
                foreach (var c in t.m_Children) Walk(c);
            }
            Walk(go.m_Transform);
            foreach (var c in list) Refresh(c);
        }

        // Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object's activity.
        internal static void Refresh(Component c)
        {
            if (s_DeferDepth > 0 || !(c is MonoBehaviour b) || b.m_Destroyed) return;
            var go = b.m_GameObject;
            bool active = go.activeInHierarchy && !b.m_Dying;
            if (active && !b.m_Awoken)
            {
                b.m_Awoken = true;
                Send(b, "Awake");
                active = go.activeInHierarchy && !b.m_Dying && !b.m_Destroyed;
            }
            bool live = active && b.m_Enabled;
            if (live != b.m_Live)
            {
                b.m_Live = live;
                Send(b, live ? "OnEnable" : "OnDisable");
            }
            if (!active) StopCoroutinesOf(b);
        }

        static void StopCoroutinesOf(MonoBehaviour b)
        {
            foreach (var co in s_Coroutines)
                if (ReferenceEquals(co.m_Owner, b)) co.Stop();
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.m_Destroyed || o.m_Dying) return;
            if (o is GameObject go)
            {
                var all = new List<GameObject>();
                void Walk(Transform t) { all.Add(t.m_GameObject); foreach (var ch in t.m_Children) Walk(ch); }
                Walk(go.m_Transform);
                go.m_Dying = true;
                Refresh(go);
                foreach (var g in all)
                    foreach (var c in g.m_Components.ToArray())
                        if (c is MonoBehaviour b && b.m_Awoken) Send(b, "OnDestroy");
                go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
                foreach (var g in all)
                {
                    g.m_Destroyed = true;
                    foreach (var c in g.m_Components) { c.m_Destroyed = true; if (c is MonoBehaviour b) StopCoroutinesOf(b); }
                }
                s_Objects.RemoveAll(x => x.m_Destroyed);
            }
            else if (o is Transform)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c)
            {
                c.m_Dying = true;
                Refresh(c);
                if (c is MonoBehaviour b && b.m_Awoken) Send(b, "OnDestroy");
                c.m_Destroyed = true;
                c.m_GameObject.m_Components.Remove(c);
                if (c is MonoBehaviour mb) StopCoroutinesOf(mb);
            }
            else o.m_Destroyed = true;
            s_Behaviours.RemoveAll(x => x.m_Destroyed);
            s_Invokes.RemoveAll(x => x.Target.m_Destroyed);
        }
    }
}
