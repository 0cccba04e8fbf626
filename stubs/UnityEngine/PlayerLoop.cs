// Stands in for the Unity player loop: the world of live objects, Awake/OnEnable/Start/Update/
// LateUpdate/OnDisable/OnDestroy called by name, Invoke, deferred Destroy, and Time advancing a fixed
// step a frame. UnityHost is the small public API the start program and the tests drive it with.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Host side of the engine: runs frames, registers scenes, resets the world.</summary>
    public static class UnityHost
    {
        /// <summary>Seconds one frame advances Time (unscaled).</summary>
        public static float FrameTime { get; set; } = 1f / 30f;
        /// <summary>When set, a frame never runs ahead of the wall clock (sleeps the difference).</summary>
        public static bool RealTimePacing { get; set; }
        /// <summary>Where Debug output goes (null: nowhere).</summary>
        public static TextWriter LogWriter { get; set; } = Console.Error;
        /// <summary>Folder Resources.Load reads from.</summary>
        public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        /// <summary>Folder of the run: Application.persistentDataPath and the PlayerPrefs file live here.</summary>
        public static string DataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "UnityData");

        /// <summary>What Application.platform reports.</summary>
        public static RuntimePlatform Platform { get; set; } = RuntimePlatform.Android;
        /// <summary>What Application.internetReachability reports.</summary>
        public static NetworkReachability Reachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>What SystemInfo.deviceUniqueIdentifier reports.</summary>
        public static string DeviceId { get; set; } = Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; set; }
        /// <summary>URLs given to Application.OpenURL.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>Handheld.Vibrate calls.</summary>
        public static int VibrateCount { get; set; }
        /// <summary>The touches Input reports (the host fills and clears them).</summary>
        public static readonly List<Touch> Touches = new List<Touch>();
        /// <summary>The key (or KeyCode.Mouse0.. button) is down during the next frame.</summary>
        public static void PressKey(KeyCode key) { Input.s_next.Add(key); }

        public static void RunFrame() { Engine.RunFrame(); }
        /// <summary>Runs frames until the condition holds (checked before each frame); false if maxFrames ran out first.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 100000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Engine.RunFrame();
            }
            return condition();
        }

        /// <summary>Loading scene 'name' creates a root object of that name holding a component of rootComponent.</summary>
        public static void RegisterScene(string name, Type rootComponent)
        {
            SceneManagement.SceneManager.s_registry[name] = root => root.AddComponent(rootComponent);
        }
        /// <summary>Loading scene 'name' creates a root object of that name (a placeholder) and passes it to build.</summary>
        public static void RegisterScene(string name, Action<GameObject> build) { SceneManagement.SceneManager.s_registry[name] = build; }

        /// <summary>Loading the prefab at this Resources path or asset name (any letter case; a bare name matches
        /// any path ending in it) gives a placeholder holding a component of rootComponent.</summary>
        public static void RegisterPrefab(string path, Type rootComponent) { Placeholders.s_prefabs[path.ToLowerInvariant()] = go => go.AddComponent(rootComponent); }
        /// <summary>Loading the prefab at this path or name gives a placeholder that build fills in.</summary>
        public static void RegisterPrefab(string path, Action<GameObject> build) { Placeholders.s_prefabs[path.ToLowerInvariant()] = build; }

        /// <summary>Drops every object, scene, coroutine, invoke, cached asset and input (no messages are sent), sets Time
        /// back to 0 and rereads PlayerPrefs from its file. Scene and prefab registrations stay.</summary>
        public static void Reset() { Engine.Reset(); }

        /// <summary>A blank object standing for unwritten prefab/scene data (see Placeholders).</summary>
        public static GameObject CreatePlaceholder(string name) { return Placeholders.Create(name, null, 0); }
        public static bool IsPlaceholder(GameObject go) { return go != null && go.m_placeholder; }
        /// <summary>The live root objects, in creation order.</summary>
        public static List<GameObject> RootObjects()
        {
            List<GameObject> l = new List<GameObject>();
            foreach (GameObject go in Engine.LiveObjects()) if (go.m_transform.m_parent == null) l.Add(go);
            return l;
        }
    }

    internal static class Engine
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> s_destroy = new List<KeyValuePair<Object, float>>();
        static readonly Stopwatch s_wall = Stopwatch.StartNew();

        class InvokeEntry { public MonoBehaviour mb; public string name; public float due; public float rate; }
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();

        // ---- registry ----
        internal static void RegisterObject(GameObject go)
        {
            go.m_scene = SceneManagement.SceneManager.ActiveHandle;
            s_objects.Add(go);
        }
        internal static void RegisterComponent(Component c)
        {
            if (c is MonoBehaviour mb && !c.m_go.m_asset) s_behaviours.Add(mb);
        }
        internal static List<GameObject> LiveObjects()
        {
            s_objects.RemoveAll(g => g.m_destroyed);
            return new List<GameObject>(s_objects);
        }
        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (Component c in go.m_components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.m_destroyed) yield return c;
            }
        }

        // ---- activation ----
        // Objects under go (itself included) whose active-in-hierarchy state follows go's.
        static void Subtree(GameObject go, List<GameObject> l, bool all)
        {
            l.Add(go);
            foreach (Transform c in go.m_transform.m_children)
                if (all || c.m_go.m_activeSelf) Subtree(c.m_go, l, all);
        }
        internal static void ActivationChanged(GameObject go, bool active)
        {
            List<GameObject> l = new List<GameObject>();
            Subtree(go, l, false);
            foreach (GameObject g in l)
                foreach (Component c in g.m_components.ToArray())
                {
                    if (active) { if (g.IsLiveActive) Activate(c); }
                    else Deactivate(c, true);
                }
        }
        internal static void Activate(Component c)
        {
            if (c.m_destroyed) return;
            if (!c.m_awoken)
            {
                c.m_awoken = true;
                if (c is MonoBehaviour) CallMessage(c, "Awake");
                if (c.m_destroyed || !c.m_go.IsLiveActive) return;
            }
            if (c is Behaviour b && b.m_enabled && !b.m_enableCalled)
            {
                b.m_enableCalled = true;
                if (c is MonoBehaviour) CallMessage(c, "OnEnable");
            }
        }
        internal static void Deactivate(Component c, bool hierarchy)
        {
            if (c is Behaviour b && b.m_enableCalled)
            {
                b.m_enableCalled = false;
                if (c is MonoBehaviour) CallMessage(c, "OnDisable");
            }
            if (hierarchy && c is MonoBehaviour mb) Coroutines.Stop(mb, x => true);
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object o, float t)
        {
            o.m_destroyPending = true;
            s_destroy.Add(new KeyValuePair<Object, float>(o, Time.time + t));
        }
        static bool DestroyDue(Object o)
        {
            return o.m_destroyPending && s_destroy.Exists(d => ReferenceEquals(d.Key, o) && d.Value <= Time.time);
        }
        internal static void DestroyNow(Object o)
        {
            if (o.m_destroyed) return;
            if (o is GameObject go)
            {
                List<GameObject> l = new List<GameObject>();
                Subtree(go, l, true);
                if (go.IsLiveActive)
                    foreach (GameObject g in l)
                        if (g.IsLiveActive) foreach (Component c in g.m_components.ToArray()) Deactivate(c, true);
                foreach (GameObject g in l)
                    foreach (Component c in g.m_components.ToArray())
                        if (c.m_awoken && c is MonoBehaviour && !c.m_destroyed) CallMessage(c, "OnDestroy");
                if (go.m_transform.m_parent != null) go.m_transform.m_parent.m_children.Remove(go.m_transform);
                foreach (GameObject g in l)
                {
                    foreach (Component c in g.m_components) Forget(c);
                    g.m_destroyed = true;
                }
            }
            else if (o is Component comp)
            {
                if (comp is Transform) { Debug.LogError("Can't destroy Transform component of '" + comp.name + "'."); return; }
                Deactivate(comp, true);
                if (comp.m_awoken && comp is MonoBehaviour) CallMessage(comp, "OnDestroy");
                comp.m_go.m_components.Remove(comp);
                Forget(comp);
            }
            else o.m_destroyed = true;
        }
        static void Forget(Component c)
        {
            c.m_destroyed = true;
            if (c is MonoBehaviour mb)
            {
                Coroutines.Stop(mb, x => true);
                CancelInvoke(mb, null);
            }
        }

        // ---- invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
        {
            s_invokes.Add(new InvokeEntry { mb = mb, name = name, due = Time.time + time, rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            s_invokes.RemoveAll(e => ReferenceEquals(e.mb, mb) && (name == null || e.name == name));
        }

        // ---- messages, found by name whatever their access, cached per type ----
        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
        static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (s_methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc) { found = m; break; }
                if (found != null) break;
            }
            s_methods[key] = found;
            return found;
        }
        // Calls target's method of that name (with the argument if it takes one); false if there is none.
        internal static bool CallMessage(Object target, string name, object arg = null)
        {
            return InvokeMethod(target, name, arg, false) != s_none;
        }
        static readonly object s_none = new object();
        internal static object InvokeMethod(Object target, string name, object arg, bool wantResult)
        {
            MethodInfo m = FindMethod(target.GetType(), name, 1);
            object[] args;
            if (m != null && (arg != null || FindMethod(target.GetType(), name, 0) == null)) args = new[] { arg };
            else { m = FindMethod(target.GetType(), name, 0); args = null; }
            if (m == null) return wantResult ? null : s_none;
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ReportException(e.InnerException);
                return null;
            }
        }
        internal static void ReportException(Exception e)
        {
            Debug.LogException(e);
        }

        // ---- the frame ----
        internal static void RunFrame()
        {
            Time.Advance(UnityHost.FrameTime);
            Input.BeginFrame();
            SceneManagement.SceneManager.ProcessPending();

            s_behaviours.RemoveAll(b => b.m_destroyed);
            List<MonoBehaviour> list = new List<MonoBehaviour>(s_behaviours);
            foreach (MonoBehaviour mb in list)
            {
                if (mb.m_started || mb.m_destroyed || !mb.m_awoken || !mb.isActiveAndEnabled) continue;
                // One destroyed between frames (a tap's handler) goes this frame, before it would start.
                if (DestroyDue(mb) || DestroyDue(mb.m_go)) continue;
                mb.m_started = true;
                object r = InvokeMethod(mb, "Start", null, true);
                if (r is System.Collections.IEnumerator e && !mb.m_destroyed) Coroutines.Start(mb, e, "Start");
            }
            foreach (MonoBehaviour mb in list)
                if (mb.m_started && !mb.m_destroyed && mb.isActiveAndEnabled) CallMessage(mb, "Update");

            foreach (InvokeEntry e in s_invokes.ToArray())
            {
                if (e.due > Time.time || !s_invokes.Contains(e)) continue;
                if (e.rate >= 0f) e.due += Math.Max(e.rate, 1E-4f); else s_invokes.Remove(e);
                if (!e.mb.m_destroyed) CallMessage(e.mb, e.name);
            }
            Coroutines.RunPhase(false);

            foreach (MonoBehaviour mb in list)
                if (mb.m_started && !mb.m_destroyed && mb.isActiveAndEnabled) CallMessage(mb, "LateUpdate");

            Coroutines.RunPhase(true);

            foreach (KeyValuePair<Object, float> d in s_destroy.ToArray())
            {
                if (d.Value > Time.time) continue;
                s_destroy.Remove(d);
                if (!d.Key.m_destroyed) DestroyNow(d.Key);
            }

            if (UnityHost.RealTimePacing)
            {
                double ahead = Time.unscaledTime - s_wall.Elapsed.TotalSeconds;
                if (ahead > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(ahead));
            }
        }

        internal static void Reset()
        {
            foreach (GameObject go in s_objects)
            {
                foreach (Component c in go.m_components) c.m_destroyed = true;
                go.m_destroyed = true;
            }
            s_objects.Clear();
            s_behaviours.Clear();
            s_destroy.Clear();
            s_invokes.Clear();
            Coroutines.Clear();
            SceneManagement.SceneManager.ResetScenes();
            Resources.ClearCache();
            Time.Reset();
            Input.s_next.Clear();
            Input.BeginFrame();
            PlayerPrefs.Reload();
            UnityHost.QuitRequested = false;
            UnityHost.OpenedUrls.Clear();
            UnityHost.Touches.Clear();
            UnityHost.VibrateCount = 0;
            s_wall.Restart();
        }
    }

    public static class Time
    {
        static float s_timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        // Unscaled time of the run: it advances with the frames, like everything else here.
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = Math.Max(0f, value); }
        }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * s_timeScale;
            time += deltaTime;
        }
        internal static void Reset()
        {
            frameCount = 0; deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            s_timeScale = 1f;
        }
    }
}
