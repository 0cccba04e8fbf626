// Stands in for the Unity device and platform side: Application, Screen, SystemInfo, Input and Touch,
// PlayerPrefs (kept in a file in UnityHost.DataPath), QualitySettings, Handheld, Profiler, LayerMask.
// The device is a plain stand-in: values the host or the game set are kept and read back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
    public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Application
    {
        public static RuntimePlatform platform { get { return UnityHost.Platform; } }
        public static string persistentDataPath { get { return Folder(UnityHost.DataPath); } }
        public static string temporaryCachePath { get { return Folder(Path.Combine(UnityHost.DataPath, "Cache")); } }
        public static string dataPath { get { return Folder(Path.Combine(UnityHost.DataPath, "Data")); } }
        public static NetworkReachability internetReachability { get { return UnityHost.Reachability; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        static string Folder(string p) { Directory.CreateDirectory(p); return p.Replace('\\', '/'); }

        // The host sees the request (UnityHost.QuitRequested) and ends the run.
        public static void Quit()
        {
            UnityHost.QuitRequested = true;
            // OnApplicationQuit runs at once, inside this call, and nothing exits; Unity ignores
            // Quit in the editor and otherwise closes the player.
            foreach (GameObject go in Engine.LiveObjects())
                foreach (Component c in go.m_components.ToArray())
                    if (c is MonoBehaviour && c.m_awoken && !c.m_destroyed) Engine.CallMessage(c, "OnApplicationQuit");
        }
        /// <summary>
        /// The link is only recorded for the host, not opened.
        /// </summary>
        public static void OpenURL(string url) { UnityHost.OpenedUrls.Add(url); }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        static int s_width = 1280, s_height = 720;
        public static int width { get { return s_width; } }
        public static int height { get { return s_height; } }
        public static Rect safeArea { get { return new Rect(0f, 0f, s_width, s_height); } }
        public static Resolution currentResolution { get { return new Resolution { width = s_width, height = s_height, refreshRate = 60 }; } }
        public static bool fullScreen { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The new size applies at once, where Unity applies a resolution change after the
            // current frame.
            s_width = width; s_height = height; fullScreen = fullscreen;
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Fixed values, not read from any device.
        /// </summary>
        public static string deviceModel { get { return "Stand-in Device"; } }
        public static string deviceUniqueIdentifier { get { return UnityHost.DeviceId; } }
        public static string graphicsDeviceName { get { return "Stand-in GPU"; } }
        public static int graphicsMemorySize { get { return 2048; } }
        public static int systemMemorySize { get { return 4096; } }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, End = 279, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    // Input the host gives: keys and mouse buttons pressed for one frame (UnityHost.PressKey), touches.
    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_next = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();

        internal static void BeginFrame()
        {
            s_down.Clear();
            s_down.UnionWith(s_next);
            s_next.Clear();
        }

        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return s_down.Contains(KeyCode.Mouse0 + button); }
        public static int touchCount { get { return UnityHost.Touches.Count; } }
        public static Touch GetTouch(int index) { return UnityHost.Touches[index]; }
    }

    // Kept in <UnityHost.DataPath>/PlayerPrefs.txt, one "kind key value" line each (key and value
    // escaped), written on each change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;
        static string s_file;

        static Dictionary<string, object> Values
        {
            get
            {
                string file = Path.Combine(UnityHost.DataPath, "PlayerPrefs.txt");
                if (s_values != null && s_file == file) return s_values;
                s_file = file;
                s_values = new Dictionary<string, object>();
                if (File.Exists(file))
                {
                    foreach (string line in File.ReadAllLines(file))
                    {
                        string[] p = line.Split(' ');
                        if (p.Length != 3) continue;
                        string key = Uri.UnescapeDataString(p[1]), val = Uri.UnescapeDataString(p[2]);
                        if (p[0] == "i") s_values[key] = int.Parse(val);
                        else s_values[key] = val;
                    }
                }
                return s_values;
            }
        }

        internal static void Reload() { s_values = null; }

        /// <summary>
        /// Every change is written to the file at once, where Unity keeps changes in memory until
        /// Save or quit.
        /// </summary>
        static void Set(string key, object v) { Values[key] = v; Save(); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> p in Values)
            {
                string kind = p.Value is int ? "i" : "s";
                string val = p.Value.ToString();
                sb.Append(kind).Append(' ').Append(Uri.EscapeDataString(p.Key)).Append(' ').Append(Uri.EscapeDataString(val)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(s_file));
            File.WriteAllText(s_file, sb.ToString());
        }
    }

    public static class QualitySettings
    {
        static int s_level = 2;
        /// <summary>
        /// Three fixed level names, not the project's own quality levels.
        /// </summary>
        public static string[] names { get { return new[] { "Low", "Medium", "High" }; } }
        public static int vSyncCount { get; set; } = 1;
        public static int GetQualityLevel() { return s_level; }
        public static void SetQualityLevel(int index) { s_level = Mathf.Clamp(index, 0, names.Length - 1); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { SetQualityLevel(index); }
    }

    public static class Handheld
    {
        /// <summary>
        /// Only counts the calls for the host; nothing vibrates.
        /// </summary>
        public static void Vibrate() { UnityHost.VibrateCount++; }
    }

    public struct LayerMask
    {
        static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public int value { get; set; }
        /// <summary>
        /// Only the built-in layer names are known; any other name gives -1.
        /// </summary>
        public static int NameToLayer(string layerName) { return Array.IndexOf(s_names, layerName); }
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
    }
}

namespace UnityEngine.Profiling
{
    // Reports the managed heap of the run.
    public static class Profiler
    {
        /// <summary>
        /// These figures come from the .NET garbage collector, not from Unity's own memory.
        /// </summary>
        public static long GetTotalAllocatedMemoryLong() { return GC.GetTotalMemory(false); }
        public static long GetTotalReservedMemoryLong() { return GC.GetGCMemoryInfo().HeapSizeBytes; }
        public static long GetTotalUnusedReservedMemoryLong() { return Math.Max(0, GetTotalReservedMemoryLong() - GetTotalAllocatedMemoryLong()); }
        public static uint GetTotalAllocatedMemory() { return (uint)Math.Min(uint.MaxValue, GetTotalAllocatedMemoryLong()); }
        public static uint GetTotalReservedMemory() { return (uint)Math.Min(uint.MaxValue, GetTotalReservedMemoryLong()); }
        public static uint GetTotalUnusedReservedMemory() { return (uint)Math.Min(uint.MaxValue, GetTotalUnusedReservedMemoryLong()); }
    }
}
