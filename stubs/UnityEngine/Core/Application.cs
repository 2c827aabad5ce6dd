// Stand-in for the Unity engine: Application, Screen, PlayerPrefs, Debug, Cursor, SystemInfo, QualitySettings.
// PlayerPrefs and persistentDataPath live in the folder the setting STANDIN_DATA_PATH (or Engine.DataPath) names;
// OpenURL and Quit record what was asked and open nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { English = 10, Unknown = 43 }
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum CursorMode { Auto, ForceSoftware }
    public enum CursorLockMode { None, Locked, Confined }

    public static class Application
    {
        /// <summary>Every address OpenURL was asked for, in order.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested { get; private set; }
        public static event Action quitting;
        public static event Action<string, string, LogType> logMessageReceived;
        internal static void RaiseLog(string msg, string trace, LogType t) => logMessageReceived?.Invoke(msg, trace, t);

        public static void OpenURL(string url) { OpenedUrls.Add(url); Engine.Notify("url", url); }
        public static void Quit() { QuitRequested = true; quitting?.Invoke(); Engine.Notify("quit", ""); }
        /// <summary>
        /// The exit code is ignored in this stub; in Unity it becomes the process exit code.
        /// </summary>
        public static void Quit(int code) => Quit();
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => false;
        public static bool isFocused => true;
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
        public static string persistentDataPath => Engine.DataPath;
        public static string temporaryCachePath => Engine.DataPath;
        public static string dataPath => Path.GetDirectoryName(Engine.ResourcesRoot);
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string version { get; set; } = "1.0";
        public static string productName => "Game";
        public static string companyName => "Company";
        public static string identifier => "com.company.game";
        public static string unityVersion => "2019.4.0f1";
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        internal static void ResetState() { OpenedUrls.Clear(); QuitRequested = false; quitting = null; logMessageReceived = null; Screen.ResetState(); QualitySettings.SetQualityLevel(2); }
    }

    public struct Resolution { public int width, height, refreshRate; public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz"; }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static float dpi => 96f;
        public static bool fullScreen { get; set; }
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.Windowed;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; }
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static Resolution[] resolutions => new[] { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
        public static Rect safeArea => new Rect(0, 0, width, height);
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        public static void SetResolution(int w, int h, FullScreenMode mode) { width = w; height = h; fullScreenMode = mode; fullScreen = mode != FullScreenMode.Windowed; }
        /// <summary>
        /// The refresh rate is ignored in this stub; Unity applies it where the platform allows.
        /// </summary>
        public static void SetResolution(int w, int h, bool full, int rate) => SetResolution(w, h, full);
        internal static void ResetState() { width = 1920; height = 1080; fullScreen = false; fullScreenMode = FullScreenMode.Windowed; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath => Path.Combine(Engine.DataPath, "playerprefs.txt");
        static Dictionary<string, object> V
        {
            get
            {
                if (values == null) Load();
                return values;
            }
        }
        static void Load()
        {
            values = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath, Encoding.UTF8))
            {
                var p = line.Split(new[] { '\t' }, 3);
                if (p.Length < 3) continue;
                string key = Unescape(p[1]), val = Unescape(p[2]);
                if (p[0] == "i") values[key] = int.Parse(val, CultureInfo.InvariantCulture);
                else if (p[0] == "f") values[key] = float.Parse(val, CultureInfo.InvariantCulture);
                else values[key] = val;
            }
        }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length) { char c = s[++i]; sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c); }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }
        internal static void Reload() { values = null; }
        public static void Save()
        {
            Directory.CreateDirectory(Engine.DataPath);
            var sb = new StringBuilder();
            foreach (var kv in V)
            {
                string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(t).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
        }
        /// <summary>
        /// Every set writes the file at once in this stub; Unity writes only on Save or on quit.
        /// </summary>
        static void Set(string key, object v) { V[key] = v; Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => V.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => V.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => V.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => V.ContainsKey(key);
        public static void DeleteKey(string key) { if (V.Remove(key)) Save(); }
        public static void DeleteAll() { V.Clear(); Save(); }
    }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        static void Write(LogType t, object message)
        {
            string s = message?.ToString() ?? "Null";
            Engine.AddLog(t, s);
            // The stack trace given to listeners is always empty in this stub; Unity passes the
            // real trace.
            Application.RaiseLog(s, "", t);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception ex) => Write(LogType.Exception, ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace);
        public static void LogException(Exception ex, Object context) => LogException(ex);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        /// <summary>
        /// The line drawing methods draw nothing in this stub; Unity shows the lines in the Scene
        /// view.
        /// </summary>
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c, float d = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 a, Vector3 dir) { }
        public static void DrawRay(Vector3 a, Vector3 dir, Color c, float d = 0f, bool depthTest = true) { }
        /// <summary>
        /// Does nothing in this stub; in Unity it pauses the editor.
        /// </summary>
        public static void Break() { }
    }

    public static class Cursor
    {
        public static Texture2D CurrentTexture { get; private set; }
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) { CurrentTexture = texture; }
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }
    public static class SystemInfo
    {
        public static bool supportsAccelerometer => false;
        public static bool supportsGyroscope => false;
        public static string deviceUniqueIdentifier => "standin-device";
        public static string deviceModel => "Desktop";
        public static string deviceName => "standin";
        public static DeviceType deviceType => DeviceType.Desktop;
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static int systemMemorySize => 8192;
        public static int graphicsMemorySize => 1024;
        public static string graphicsDeviceName => "Stand-in";
        public static int processorCount => Environment.ProcessorCount;
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static string[] names => new[] { "Low", "Medium", "High" };
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => level = index;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
        public static int vSyncCount { get; set; }
        public static int antiAliasing { get; set; }
    }
}

namespace UnityEngine.StandIn
{
    public static partial class Engine
    {
        static string dataPath;
        /// <summary>Where PlayerPrefs and persistentDataPath live: STANDIN_DATA_PATH, else a folder under the temp folder.</summary>
        public static string DataPath
        {
            get => dataPath ?? (dataPath = Environment.GetEnvironmentVariable("STANDIN_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "standin-data"));
            set { dataPath = value; PlayerPrefs.Reload(); }
        }
        public static void SetScreenSize(int w, int h) { Screen.width = w; Screen.height = h; }

        /// <summary>The log, newest last (Debug.Log and its kin).</summary>
        public static readonly List<KeyValuePair<LogType, string>> Log = new List<KeyValuePair<LogType, string>>();
        internal static void AddLog(LogType t, string s)
        {
            Log.Add(new KeyValuePair<LogType, string>(t, s));
            if (Log.Count > 5000) Log.RemoveRange(0, 1000);
            if (EchoLog || t == LogType.Exception) Console.Error.WriteLine("[" + t + "] " + s);
        }
        /// <summary>Raised for what the host shows the player: ("url", address), ("quit", "").</summary>
        public static event Action<string, string> Notified;
        internal static void Notify(string what, string detail) => Notified?.Invoke(what, detail);
    }
}
