// Stands in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode) and AsyncOperation.
// Scenes are registered by name with the host (UnityHost.RegisterScene); loading one creates its root
// object (a placeholder named after the scene) on the next frame. Single loads destroy the objects of
// the scenes loaded before (DontDestroyOnLoad objects stay); additive loads keep them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;
        public bool isDone { get { return m_done; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly int m_handle;
        internal Scene(int handle) { m_handle = handle; }
        public int handle { get { return m_handle; } }
        public string name { get { return SceneManager.s_loaded.TryGetValue(m_handle, out string n) ? n : null; } }
        public bool isLoaded { get { return SceneManager.s_loaded.ContainsKey(m_handle); } }
        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> l = new List<GameObject>();
            foreach (GameObject go in UnityHost.RootObjects()) if (go.m_scene == m_handle) l.Add(go);
            return l.ToArray();
        }
    }

    public static class SceneManager
    {
        internal const int DontDestroyHandle = -1;
        internal static readonly Dictionary<string, Action<GameObject>> s_registry = new Dictionary<string, Action<GameObject>>();
        internal static readonly Dictionary<int, string> s_loaded = new Dictionary<int, string> { { 1, "" } };
        static int s_nextHandle = 2;
        internal static int ActiveHandle { get; private set; } = 1;

        class Pending { public string name; public LoadSceneMode mode; public AsyncOperation op; }
        static readonly List<Pending> s_pending = new List<Pending>();

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(sceneName, mode); }

        static AsyncOperation Queue(string name, LoadSceneMode mode)
        {
            if (!s_registry.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            Pending p = new Pending { name = name, mode = mode, op = new AsyncOperation() };
            s_pending.Add(p);
            return p.op;
        }

        internal static void ProcessPending()
        {
            foreach (Pending p in s_pending.ToArray())
            {
                s_pending.Remove(p);
                if (p.mode == LoadSceneMode.Single)
                {
                    foreach (GameObject go in UnityHost.RootObjects())
                        if (go.m_scene != DontDestroyHandle) Engine.DestroyNow(go);
                    s_loaded.Clear();
                }
                int handle = s_nextHandle++;
                s_loaded[handle] = p.name;
                int before = ActiveHandle;
                ActiveHandle = handle;
                // A scene's content is one placeholder root, filled by the builder registered for
                // its name.
                GameObject root = Placeholders.Create(p.name, null, 0);
                try { s_registry[p.name](root); }
                catch (Exception e) { Engine.ReportException(e); }
                if (p.mode == LoadSceneMode.Additive && s_loaded.ContainsKey(before)) ActiveHandle = before;
                p.op.m_done = true;
            }
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (KeyValuePair<int, string> s in s_loaded) if (s.Value == name) return new Scene(s.Key);
            return new Scene(0);
        }

        [Obsolete] public static bool UnloadScene(string sceneName) { return Unload(GetSceneByName(sceneName)); }
        [Obsolete] public static bool UnloadScene(Scene scene) { return Unload(scene); }
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            // The scene is unloaded at once and the operation is already done, where Unity unloads
            // over later frames and refuses to unload the last loaded scene.
            op.m_done = Unload(GetSceneByName(sceneName));
            return op;
        }
        static bool Unload(Scene scene)
        {
            if (!scene.isLoaded) return false;
            foreach (GameObject go in scene.GetRootGameObjects()) Engine.DestroyNow(go);
            s_loaded.Remove(scene.handle);
            if (ActiveHandle == scene.handle)
                foreach (int h in s_loaded.Keys) { ActiveHandle = h; break; }
            return true;
        }

        internal static void ResetScenes()
        {
            s_pending.Clear();
            s_loaded.Clear();
            s_loaded[1] = "";
            ActiveHandle = 1;
        }
    }
}
