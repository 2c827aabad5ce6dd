// Stand-in for the Unity engine: scenes and SceneManager, run over the host's scene builders.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int handle;
        internal Scene(int handle) { this.handle = handle; }
        Engine.SceneData Data => Engine.GetScene(handle);
        public string name => Data?.name;
        /// <summary>
        /// This stub always puts the scene in one fixed folder, while Unity gives the scene's real
        /// asset path.
        /// </summary>
        public string path => Data == null ? null : "Assets/Scenes/" + Data.name + ".unity";
        public int buildIndex => Data?.buildIndex ?? -1;
        public bool isLoaded => Data != null;
        public int rootCount => GetRootGameObjects().Length;
        public bool IsValid() => Data != null;
        public GameObject[] GetRootGameObjects()
        {
            var l = new List<GameObject>();
            foreach (var g in Engine.RootObjects()) if (g.sceneHandle == handle) l.Add(g);
            return l.ToArray();
        }
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;
        internal static void RaiseLoaded(Scene s, LoadSceneMode m) => sceneLoaded?.Invoke(s, m);
        internal static void RaiseUnloaded(Scene s) => sceneUnloaded?.Invoke(s);
        internal static void RaiseActiveChanged(Scene a, Scene b) => activeSceneChanged?.Invoke(a, b);
        internal static void ClearEvents() { sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null; }

        public static int sceneCount => Engine.LoadedScenes().Count;
        public static int sceneCountInBuildSettings => Engine.SceneNames.Count;
        public static Scene GetActiveScene() => new Scene(Engine.activeScene);
        public static bool SetActiveScene(Scene s) { if (!s.isLoaded) return false; var old = GetActiveScene(); Engine.activeScene = s.handle; RaiseActiveChanged(old, s); return true; }
        public static Scene GetSceneAt(int i) => new Scene(Engine.LoadedScenes()[i].handle);
        public static Scene GetSceneByName(string n) { foreach (var d in Engine.LoadedScenes()) if (d.name == n) return new Scene(d.handle); return new Scene(0); }
        public static Scene GetSceneByBuildIndex(int i) { foreach (var d in Engine.LoadedScenes()) if (d.buildIndex == i) return new Scene(d.handle); return new Scene(0); }
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.QueueLoad(sceneName, mode);
        public static void LoadScene(int index, LoadSceneMode mode = LoadSceneMode.Single) => Engine.QueueLoad(Engine.SceneNameAt(index), mode);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.QueueLoad(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Engine.QueueLoad(sceneName, mode);
        public static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode = LoadSceneMode.Single) => Engine.QueueLoad(Engine.SceneNameAt(index), mode);
        public static AsyncOperation UnloadSceneAsync(string sceneName) => Engine.Unload(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(Scene scene) => Engine.Unload(scene);
        public static AsyncOperation UnloadSceneAsync(int index) => Engine.Unload(GetSceneByBuildIndex(index));
        /// <summary>
        /// A child object or an unloaded scene is ignored silently in this stub, while Unity
        /// reports it as an error.
        /// </summary>
        public static void MoveGameObjectToScene(GameObject go, Scene s) { if (go.transform.parent == null && s.isLoaded) go.sceneHandle = s.handle; }
    }
}

namespace UnityEngine.StandIn
{
    using UnityEngine.SceneManagement;

    public static partial class Engine
    {
        internal class SceneData { public int handle; public string name; public int buildIndex; }
        class PendingLoad { public string name; public LoadSceneMode mode; public AsyncOperation op; }

        const int DontDestroyHandle = -1;
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>(StringComparer.Ordinal);
        /// <summary>The scenes in build order (the order the host registered them).</summary>
        public static readonly List<string> SceneNames = new List<string>();
        static readonly List<SceneData> scenes = new List<SceneData>();
        static readonly List<PendingLoad> pendingLoads = new List<PendingLoad>();
        internal static int activeScene;
        static int nextHandle = 1;
        static SceneData loading;

        /// <summary>Registers the builder that makes a scene's objects (the scene file's part).</summary>
        public static void RegisterScene(string name, Action build)
        {
            if (!builders.ContainsKey(name)) SceneNames.Add(name);
            builders[name] = build;
        }
        public static bool HasScene(string name) => builders.ContainsKey(name);

        internal static SceneData GetScene(int handle)
        {
            if (handle == DontDestroyHandle) return dontDestroy;
            foreach (var s in scenes) if (s.handle == handle) return s;
            return null;
        }
        static readonly SceneData dontDestroy = new SceneData { handle = DontDestroyHandle, name = "DontDestroyOnLoad", buildIndex = -1 };
        internal static List<SceneData> LoadedScenes() => new List<SceneData>(scenes);
        internal static string SceneNameAt(int i) => i >= 0 && i < SceneNames.Count ? SceneNames[i] : null;

        static int TargetSceneHandle()
        {
            if (loading != null) return loading.handle;
            if (GetScene(activeScene) == null)
            {
                var s = new SceneData { handle = nextHandle++, name = "Untitled", buildIndex = -1 };
                scenes.Add(s);
                activeScene = s.handle;
            }
            return activeScene;
        }

        internal static void MoveToDontDestroy(GameObject root)
        {
            foreach (var g in Subtree(root, true)) g.sceneHandle = DontDestroyHandle;
        }

        internal static AsyncOperation QueueLoad(string name, LoadSceneMode mode)
        {
            var op = new AsyncOperation { m_progress = 0f };
            if (name == null || !builders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            pendingLoads.Add(new PendingLoad { name = name, mode = mode, op = op });
            return op;
        }

        static void ProcessSceneLoads()
        {
            foreach (var p in pendingLoads.ToArray())
            {
                if (!p.op.allowSceneActivation) { p.op.m_progress = 0.9f; continue; }
                pendingLoads.Remove(p);
                LoadNow(p.name, p.mode);
                p.op.Finish();
            }
        }

        /// <summary>Loads a scene at once (the host's start; the game's own loads wait for the next frame).</summary>
        public static void LoadNow(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!builders.TryGetValue(name, out var build)) throw new ArgumentException("No scene named " + name);
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in LoadedScenes()) UnloadNow(s);
            }
            var data = new SceneData { handle = nextHandle++, name = name, buildIndex = SceneNames.IndexOf(name) };
            scenes.Add(data);
            var old = new Scene(activeScene);
            loading = data;
            deferDepth++;
            try { build(); }
            catch (Exception ex) { LogException(ex); }
            finally { deferDepth--; loading = null; }
            if (mode == LoadSceneMode.Single || GetScene(activeScene) == null) { activeScene = data.handle; SceneManager.RaiseActiveChanged(old, new Scene(data.handle)); }
            if (!Deferring)
                foreach (var r in roots.ToArray()) if (!r.destroyed && r.gameObject.sceneHandle == data.handle) Activate(r.gameObject);
            SceneManager.RaiseLoaded(new Scene(data.handle), mode);
        }

        static void UnloadNow(SceneData s)
        {
            foreach (var r in roots.ToArray()) if (!r.destroyed && r.gameObject.sceneHandle == s.handle) DestroyNow(r.gameObject);
            scenes.Remove(s);
            SceneManager.RaiseUnloaded(new Scene(s.handle));
            if (activeScene == s.handle) { var next = LoadedScenes(); activeScene = next.Count > 0 ? next[0].handle : 0; }
        }

        internal static AsyncOperation Unload(Scene scene)
        {
            var op = new AsyncOperation();
            var d = GetScene(scene.handle);
            if (d == null || d.handle == DontDestroyHandle) { Debug.LogError("Scene to unload is invalid"); return null; }
            // Unloads at once and allows unloading the last loaded scene, while Unity unloads over
            // later frames and refuses to unload the last loaded scene.
            UnloadNow(d);
            op.Finish();
            return op;
        }

        static void ResetScenes()
        {
            scenes.Clear(); pendingLoads.Clear(); activeScene = 0; loading = null;
            SceneManager.ClearEvents();
        }
    }
}
