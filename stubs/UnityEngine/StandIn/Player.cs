// Not a Unity API: the host-facing side of the stand-in engine (Unity is not on these machines). The start program and the
// tests set the paths, register the scenes, call RunFrame once per frame (Unity's player loop order) and Reset between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Player
    {
        static string _resourcesRoot;
        static Thread _mainThread = Thread.CurrentThread;
        static readonly Stopwatch _clock = Stopwatch.StartNew();
        static double _lastFrame;
        static bool _sortDirty;
        static MonoBehaviour[] _sorted = new MonoBehaviour[0];
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<Object> _destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<float, Object>> _delayedDestroys = new List<KeyValuePair<float, Object>>();
        static readonly Dictionary<Type, Hooks> _hooks = new Dictionary<Type, Hooks>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        internal static int pass, Suspended;

        /// <summary>The folder Resources paths are resolved in; by default the nearest Assets/Resources above the program.</summary>
        public static string ResourcesRoot
        {
            get { return _resourcesRoot ?? (_resourcesRoot = FindResourcesRoot()); }
            set { _resourcesRoot = value; }
        }
        public static string PersistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "StandInPlayer");
        /// <summary>When above 0, each frame advances Time by this many seconds instead of the real elapsed time.</summary>
        public static float FixedStep { get; set; }
        public static NetworkReachability InternetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage SystemLanguage { get; set; } = SystemLanguage.English;
        public static bool LogToConsole { get; set; } = true;
        /// <summary>Set by Application.Quit; the host stops its loop.</summary>
        public static bool HasQuit { get; private set; }
        /// <summary>Script execution order by full type name (Unity's project setting), lowest first; others are 0.</summary>
        public static readonly Dictionary<string, int> ExecutionOrder = new Dictionary<string, int>
        {
            { "UniRx.MainThreadDispatcher", -16000 }, { "Zenject.SceneContext", -9999 }, { "Zenject.ProjectKernel", -9998 },
            { "Zenject.SceneKernel", -9997 }, { "Zenject.DefaultGameObjectKernel", -9996 }, { "Zenject.GuiRenderer", -9995 },
            { "Zenject.ZenjectStateMachineBehaviourAutoInjecter", -9991 },
        };

        /// <summary>Adds a scene to the build settings; loading it calls build, which creates its root objects.</summary>
        public static void RegisterScene(string name, Action<Scene> build)
        {
            SceneManager.registered.Add(new KeyValuePair<string, Action<Scene>>(name, build));
        }

        /// <summary>Creates a GameObject tree from the prefab file form (see PrefabFile) in the scene being built or the active scene.</summary>
        public static GameObject Build(string json) { return PrefabFile.Instantiate(json); }

        public static void RunFrame()
        {
            _mainThread = Thread.CurrentThread;
            var now = _clock.Elapsed.TotalSeconds;
            var dt = FixedStep > 0 ? FixedStep : Time.captureFramerate > 0 ? 1f / Time.captureFramerate : (float)(now - _lastFrame);
            _lastFrame = now;
            Time._frameCount++;
            Time._unscaledDeltaTime = dt;
            Time._unscaledTime += dt;
            Time._deltaTime = Math.Min(dt, Time.maximumDeltaTime) * Time.timeScale;
            Time._time += Time._deltaTime;
            Time._smoothDeltaTime = Time._frameCount == 1 ? Time._deltaTime : Time._smoothDeltaTime * 0.8f + Time._deltaTime * 0.2f;

            Application.FlushMainThreadLogs();
            SceneManager.RunPendingLoads();
            foreach (var mb in Sorted())
                if (!mb.started && Runs(mb)) { mb.started = true; var r = Call(mb, HooksOf(mb).Start, null) as IEnumerator; if (r != null) mb.StartCoroutine(r); }
            while (Time.fixedDeltaTime > 0 && Time._fixedTime + Time.fixedDeltaTime <= Time._time)
            {
                Time._inFixedStep = true;
                Time._fixedTime += Time.fixedDeltaTime;
                Time._fixedUnscaledTime += Time.fixedDeltaTime;
                Each(h => h.FixedUpdate);
                Resume(1);
                Time._inFixedStep = false;
            }
            Each(h => h.Update);
            foreach (var op in operations.ToArray())
            {
                try { if (op.Tick()) operations.Remove(op); }
                catch (Exception e) { operations.Remove(op); Debug.LogException(e); }
            }
            Resume(0);
            Each(h => h.LateUpdate);
            Resume(2);
            foreach (var d in _delayedDestroys.Where(d => d.Key <= Time._time).ToList()) { _delayedDestroys.Remove(d); _destroyQueue.Add(d.Value); }
            while (_destroyQueue.Count > 0)
            {
                var batch = _destroyQueue.ToArray();
                _destroyQueue.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
        }

        /// <summary>For tests: destroys every object and forgets scenes, loaded resources, PlayerPrefs' cache and Time.</summary>
        public static void Reset()
        {
            // Until none is left: a disposal can create an object (UniRx's dispatcher, on a post) while the others go.
            while (objects.Any(go => go.transform.parent == null))
                foreach (var go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            objects.Clear(); _behaviours.Clear(); _sorted = new MonoBehaviour[0];
            coroutines.Clear(); operations.Clear(); _destroyQueue.Clear(); _delayedDestroys.Clear();
            SceneManager.registered.Clear();
            SceneManager.Reset();
            Resources.cache.Clear();
            PlayerPrefs.Forget();
            Time.Reset();
            Input._key = null; Input._tap = false; Input._mouse = Vector3.zero;
            if (HasQuit)
            {
                // UniRx's dispatcher refuses to come back once OnApplicationQuit has reached it.
                var dispatcher = Type.GetType("UniRx.MainThreadDispatcher, UniRx");
                var quitting = dispatcher == null ? null : dispatcher.GetField("isQuitting", BindingFlags.Static | BindingFlags.NonPublic);
                if (quitting != null) quitting.SetValue(null, false);
            }
            HasQuit = false;
            _lastFrame = _clock.Elapsed.TotalSeconds;
        }

        /// <summary>For tests: the key is down during the next frame.</summary>
        public static void Press(KeyCode key) { Input._key = key; Input._tap = false; Input._downFrame = Time.frameCount + 1; }
        /// <summary>For tests: a finger touches this screen point (and the left mouse button goes down there) during the next frame;
        /// when it touched during this frame too, it stays down and moves there (a drag or swipe is a tap on each frame).</summary>
        public static void Tap(Vector2 position)
        {
            Input._from = Input._tap && Input._downFrame == Time.frameCount ? (Vector2?)Input._mouse : null;
            Input._key = null; Input._tap = true; Input._mouse = position; Input._downFrame = Time.frameCount + 1;
        }

        internal static float RealtimeSinceStartup() { return FixedStep > 0 ? Time._unscaledTime : (float)_clock.Elapsed.TotalSeconds; }
        internal static bool IsMainThread { get { return Thread.CurrentThread == _mainThread; } }
        internal static void CheckMainThread()
        {
            // Unity reports such a call with a UnityException, not an InvalidOperationException,
            // so a catch written for one type does not see the other.
            if (!IsMainThread) throw new InvalidOperationException("This can only be called from the main thread.");
        }

        internal static void Quit()
        {
            if (HasQuit) return;
            HasQuit = true;
            Each(h => h.OnApplicationQuit, true);
        }

        // ---- lifecycle

        internal class Hooks
        {
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationQuit;
            public int order;
        }

        static Hooks HooksOf(Object o)
        {
            var t = o.GetType();
            Hooks h;
            if (_hooks.TryGetValue(t, out h)) return h;
            int order;
            ExecutionOrder.TryGetValue(t.FullName, out order);
            return _hooks[t] = new Hooks
            {
                Awake = Method(t, "Awake"), OnEnable = Method(t, "OnEnable"), Start = Method(t, "Start"), Update = Method(t, "Update"),
                LateUpdate = Method(t, "LateUpdate"), FixedUpdate = Method(t, "FixedUpdate"), OnDisable = Method(t, "OnDisable"),
                OnDestroy = Method(t, "OnDestroy"), OnApplicationQuit = Method(t, "OnApplicationQuit"), order = order,
            };
        }

        static MethodInfo Method(Type t, string name)
        {
            for (; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                var m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) return m;
            }
            return null;
        }

        static object Call(Object target, MethodInfo m, object[] args)
        {
            if (m == null) return null;
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }

        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy; }

        static MonoBehaviour[] Sorted()
        {
            if (_sortDirty)
            {
                _behaviours.RemoveAll(b => b.destroyed);
                _sorted = _behaviours.OrderBy(b => HooksOf(b).order).ToArray();
                _sortDirty = false;
            }
            return _sorted;
        }

        static void Each(Func<Hooks, MethodInfo> hook, bool evenIfNotStarted = false)
        {
            foreach (var mb in Sorted())
            {
                var m = hook(HooksOf(mb));
                if (m != null && Runs(mb) && (mb.started || evenIfNotStarted)) Call(mb, m, null);
            }
        }

        static void Resume(int phase)
        {
            pass++;
            foreach (var co in coroutines.ToArray()) if (co.Ready(phase)) co.Step();
            coroutines.RemoveAll(co => co.done);
        }

        internal static void Register(MonoBehaviour mb) { _behaviours.Add(mb); _sortDirty = true; }

        internal static void Created(ScriptableObject so)
        {
            var h = HooksOf(so);
            Call(so, h.Awake, null);
            Call(so, h.OnEnable, null);
        }

        internal static void Activate(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            var h = HooksOf(mb);
            if (!mb.awoken) { mb.awoken = true; Call(mb, h.Awake, null); }
            if (mb.enabled && !mb.onEnabled && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.onEnabled = true; Call(mb, h.OnEnable, null); }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            mb.StopAllCoroutines();
            if (!mb.onEnabled) return;
            mb.onEnabled = false;
            Call(mb, HooksOf(mb).OnDisable, null);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.awoken || Suspended > 0) return;
            if (mb.enabled) Activate(mb);
            else if (mb.onEnabled) { mb.onEnabled = false; Call(mb, HooksOf(mb).OnDisable, null); }
        }

        internal static void ActivateTree(GameObject go)
        {
            if (Suspended > 0 || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray()) { var mb = c as MonoBehaviour; if (mb != null) Activate(mb); }
            foreach (var child in go.transform.children.ToArray()) ActivateTree(child.gameObject);
        }

        internal static void DeactivateTree(GameObject go)
        {
            if (Suspended > 0) return;
            foreach (var c in go.components.ToArray()) { var mb = c as MonoBehaviour; if (mb != null) Deactivate(mb); }
            foreach (var child in go.transform.children.ToArray()) if (child.gameObject.activeSelf) DeactivateTree(child.gameObject);
        }

        internal static void AwakenScene(int handle)
        {
            var all = new List<MonoBehaviour>();
            foreach (var root in new Scene(handle).GetRootGameObjects()) Collect(root, all);
            foreach (var mb in all.OrderBy(b => HooksOf(b).order)) Activate(mb);
        }

        static void Collect(GameObject go, List<MonoBehaviour> into)
        {
            if (!go.activeSelf) return;
            into.AddRange(go.components.OfType<MonoBehaviour>());
            foreach (var child in go.transform.children) Collect(child.gameObject, into);
        }

        // ---- destroying

        internal static void QueueDestroy(Object o, float t)
        {
            if (t > 0) _delayedDestroys.Add(new KeyValuePair<float, Object>(Time._time + t, o));
            else _destroyQueue.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            var go = o as GameObject;
            if (go != null)
            {
                if (go.destroying) return;
                MarkDestroying(go);
                DestroyTree(go);
                var t = go.transform;
                if (t.parent != null) t.parent.children.Remove(t);
                return;
            }
            if (o is Transform) { Debug.LogError("Can't destroy Transform component of '" + o.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead."); return; }
            var c = o as Component;
            if (c != null) { DestroyComponent(c); c.gameObject.components.Remove(c); return; }
            var so = o as ScriptableObject;
            if (so != null) { var h = HooksOf(so); Call(so, h.OnDisable, null); Call(so, h.OnDestroy, null); }
            o.destroyed = true;
        }

        static void MarkDestroying(GameObject go)
        {
            go.destroying = true;
            foreach (var child in go.transform.children) MarkDestroying(child.gameObject);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.components.ToArray()) DestroyComponent(c);
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null && !mb.destroyed && !c.gameObject.isAsset)
            {
                Deactivate(mb);
                if (mb.awoken) Call(mb, HooksOf(mb).OnDestroy, null);
                _sortDirty = true;
            }
            c.destroyed = true;
        }

        // ---- finding

        internal static List<Object> FindObjects(Type type, bool includeInactive)
        {
            var found = new List<Object>();
            foreach (var go in objects)
            {
                if (go.destroying || (!includeInactive && !go.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found;
        }

        static string FindResourcesRoot()
        {
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var candidate = Path.Combine(Path.Combine(dir.FullName, "Assets"), "Resources");
                if (Directory.Exists(candidate)) return candidate;
            }
            return Path.Combine(Path.Combine(Directory.GetCurrentDirectory(), "Assets"), "Resources");
        }
    }
}
