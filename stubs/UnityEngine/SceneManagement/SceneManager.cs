// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager (Unity is not on these machines): the scenes are those the
// host registers with StandIn.Player.RegisterScene (build index = registration order); loading one runs its build callback,
// then Awake/OnEnable of its objects. LoadScene happens at the start of the next frame, LoadSceneAsync over frames.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal class Data
        {
            public string name, path;
            public bool isLoaded;
        }

        internal const int DontDestroyOnLoadHandle = 1;
        internal static readonly List<KeyValuePair<string, Action<Scene>>> registered = new List<KeyValuePair<string, Action<Scene>>>();
        static readonly Dictionary<int, Data> _scenes = new Dictionary<int, Data>();
        static readonly List<int> _loaded = new List<int>();
        static readonly List<Action> _pending = new List<Action>();
        static int _active, _building, _nextHandle;

        static SceneManager() { Reset(); }

        internal static void Reset()
        {
            _scenes.Clear(); _loaded.Clear(); _pending.Clear();
            _active = _building = 0;
            _nextHandle = DontDestroyOnLoadHandle + 1;
            _scenes[DontDestroyOnLoadHandle] = new Data { name = "DontDestroyOnLoad", path = "", isLoaded = true };
        }

        internal static Data Get(int handle) { Data d; return _scenes.TryGetValue(handle, out d) ? d : null; }

        internal static int IndexOf(string name) { return registered.FindIndex(r => r.Key == name || "Assets/" + r.Key + ".unity" == name); }

        internal static int NewObjectHandle()
        {
            if (_building != 0) return _building;
            if (_active == 0) _active = CreateScene("Untitled").handle;
            return _active;
        }

        static Scene NewScene(string name, int buildIndex)
        {
            var h = _nextHandle++;
            _scenes[h] = new Data { name = name, path = buildIndex < 0 ? "" : "Assets/" + name + ".unity" };
            return new Scene(h);
        }

        public static int sceneCount { get { return _loaded.Count; } }
        public static int sceneCountInBuildSettings { get { return registered.Count; } }
        public static Scene GetActiveScene() { return new Scene(_active); }
        public static Scene GetSceneAt(int index) { return new Scene(_loaded[index]); }
        public static Scene GetSceneByName(string name) { return new Scene(_loaded.FirstOrDefault(h => _scenes[h].name == name)); }
        public static Scene GetSceneByPath(string scenePath) { return new Scene(_loaded.FirstOrDefault(h => _scenes[h].path == scenePath)); }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded || scene.handle == DontDestroyOnLoadHandle) return false;
            _active = scene.handle;
            return true;
        }

        public static Scene CreateScene(string sceneName)
        {
            var s = NewScene(sceneName, -1);
            _scenes[s.handle].isLoaded = true;
            _loaded.Add(s.handle);
            return s;
        }

        public static void LoadScene(string sceneName) { LoadScene(IndexOf(sceneName), LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadScene(IndexOf(sceneName), mode); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (Check(sceneBuildIndex)) _pending.Add(() => Load(sceneBuildIndex, mode));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(IndexOf(sceneName), LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return LoadSceneAsync(IndexOf(sceneName), mode); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            return Check(sceneBuildIndex) ? new AsyncOperation(() => Load(sceneBuildIndex, mode)) : null;
        }

        public static bool UnloadScene(Scene scene)
        {
            if (!CanUnload(scene)) return false;
            Unload(scene.handle);
            return true;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            return CanUnload(scene) ? new AsyncOperation(() => { if (scene.isLoaded) Unload(scene.handle); }) : null;
        }

        /// <summary>
        /// A child object or an unloaded scene is silently ignored here; Unity reports an error,
        /// since only root objects can be moved, and only into a loaded scene.
        /// </summary>
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go.transform.parent == null && scene.isLoaded) go.sceneHandle = scene.handle;
        }

        /// <summary>
        /// Neither scene is checked in this stub: a source that is not loaded, or a destination
        /// that is invalid, unloaded or the same as the source, still goes through. Unity refuses
        /// scenes that are not valid and loaded.
        /// </summary>
        public static void MergeScenes(Scene sourceScene, Scene destinationScene)
        {
            foreach (var root in sourceScene.GetRootGameObjects()) root.sceneHandle = destinationScene.handle;
            Unload(sourceScene.handle);
        }

        static bool Check(int buildIndex)
        {
            if (buildIndex >= 0 && buildIndex < registered.Count) return true;
            Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded because it has not been added to the build settings.");
            return false;
        }

        static bool CanUnload(Scene scene)
        {
            if (!scene.isLoaded || scene.handle == DontDestroyOnLoadHandle) return false;
            if (_loaded.Count > 1) return true;
            Debug.LogWarning("Unloading the last loaded scene (" + scene.name + ") is not supported.");
            return false;
        }

        internal static void RunPendingLoads()
        {
            var pending = _pending.ToArray();
            _pending.Clear();
            foreach (var load in pending) load();
        }

        static void Load(int buildIndex, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single) foreach (var h in _loaded.ToArray()) Unload(h);
            var scene = NewScene(registered[buildIndex].Key, buildIndex);
            _loaded.Add(scene.handle);
            if (mode == LoadSceneMode.Single || _active == 0) _active = scene.handle;
            _building = scene.handle;
            Player.Suspended++;
            try { registered[buildIndex].Value(scene); }
            catch (Exception e) { Debug.LogException(e); }
            finally { _building = 0; Player.Suspended--; }
            if (mode == LoadSceneMode.Single) Time._levelLoadTime = Time._time;
            Player.AwakenScene(scene.handle);
            _scenes[scene.handle].isLoaded = true;
        }

        static void Unload(int handle)
        {
            foreach (var root in new Scene(handle).GetRootGameObjects()) Player.DestroyNow(root);
            _scenes[handle].isLoaded = false;
            _loaded.Remove(handle);
            if (_active == handle) _active = _loaded.Count > 0 ? _loaded[0] : 0;
        }
    }
}
