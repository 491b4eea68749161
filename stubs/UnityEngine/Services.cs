// A stand-in of the Unity engine: Debug, Time, Application, Screen, SystemInfo, Input,
// PlayerPrefs, Resources, Handheld and the attributes the scripts use. Settings come from
// StandIn.Host (environment variables), never from the scripts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Host.Log(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Host.Log("Warning: " + message); }
        public static void LogError(object message) { Host.Log("Error: " + message); }
        public static void LogException(Exception e) { Host.Log("Exception: " + e); }
    }

    public static class Time
    {
        static float scaledTime, unscaled;
        public static float timeScale = 1f;
        public static float time { get { return scaledTime; } }
        public static float deltaTime { get; private set; }
        /// <summary>The clock that runs on while timeScale is 0 (waits in real seconds).</summary>
        internal static float unscaledTime { get { return unscaled; } }
        internal static void Advance(float step)
        {
            unscaled += step;
            deltaTime = step * timeScale;
            scaledTime += deltaTime;
        }
        internal static void Reset() { scaledTime = unscaled = deltaTime = 0; timeScale = 1f; }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum UserAuthorization { WebCam = 1, Microphone = 2 }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Application
    {
        /// <summary>The scripts run as the phone app.</summary>
        public static bool isMobilePlatform { get { return true; } }
        public static string version { get { return "1.0"; } }
        public static string productName { get { return "XiongGuo"; } }
        public static bool runInBackground { get; set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; }
        public static string persistentDataPath { get { return Host.DataFolder; } }
        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }
        public static NetworkReachability internetReachability
        {
            get { return Host.Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
        }
        static readonly HashSet<UserAuthorization> granted = new HashSet<UserAuthorization>();
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            Debug.Log("[device] asks the user for " + mode + ": granted");
            granted.Add(mode);
            return new AsyncOperation { done = true, progressValue = 1 };
        }
        public static bool HasUserAuthorization(UserAuthorization mode) { return granted.Contains(mode); }
        /// <summary>
        /// This only logs the address; nothing is opened.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("[device] OpenURL " + url); }
        public static void Quit()
        {
            Debug.Log("[device] Application.Quit");
            Host.Broadcast("OnApplicationQuit", null);
            Host.QuitRequested = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1080 by 1920 here, whatever the window or device.
        /// </summary>
        public static int width { get { return Allowed("get_width", 1080); } }
        public static int height { get { return Allowed("get_height", 1920); } }
        /// <summary>As Unity: not from a component's constructor or field initializer.</summary>
        static int Allowed(string name, int value)
        {
            if (Objects.Constructing) throw new InvalidOperationException(name + " is not allowed to be called from a MonoBehaviour constructor (or instance field initializer), call it in Awake or Start instead.");
            return value;
        }
        public static float dpi { get { return 480f; } }
        public static int sleepTimeout { get; set; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The identifier is built from the host machine's name rather than read from a device.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return "standin-" + Environment.MachineName.ToLowerInvariant(); } }
        public static string deviceName { get { return "StandInPhone"; } }
        public static string deviceModel { get { return "StandIn Phone"; } }
    }

    public enum KeyCode { None = 0, Space = 32, Escape = 27, L = 108, R = 114, S = 115, U = 117 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly List<Touch> touchList = new List<Touch>();
        /// <summary>What a person does, set by the player for the next frame.</summary>
        public static void PressKey(KeyCode key) { keys.Add(key); }
        public static void AddTouch(Touch t) { touchList.Add(t); }
        internal static void Clear() { keys.Clear(); touchList.Clear(); }
        /// <summary>
        /// This is true only for keys given by PressKey, never for a real keyboard as in Unity.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static int touchCount { get { return touchList.Count; } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        public static Touch[] touches { get { return touchList.ToArray(); } }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string File { get { return Path.Combine(Host.DataFolder, "PlayerPrefs.txt"); } }
        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (System.IO.File.Exists(File))
                    foreach (string line in System.IO.File.ReadAllLines(File))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = Uri.UnescapeDataString(line.Substring(tab + 1));
                    }
                return values;
            }
        }
        internal static void Reload() { values = null; }
        static void Save() { System.IO.File.WriteAllLines(File, Values.Select(p => p.Key + "\t" + Uri.EscapeDataString(p.Value))); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
        /// <summary>
        /// The whole file is written again on each change, unlike Unity, which writes on Save or on
        /// quit.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
    }

    public static class Resources
    {
        /// <summary>Reads src/Resources: NAME.prefab (a GameObject), NAME.txt (a TextAsset); art
        /// (textures, sprites, audio) is a blank placeholder.</summary>
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(Host.ResourcesFolder, path);
            if ((type == typeof(Object) || type == typeof(GameObject)) && System.IO.File.Exists(file + ".prefab"))
                return Assets.Build(System.IO.File.ReadAllText(file + ".prefab"), Path.GetFileName(path), true)[0];
            if ((type == typeof(Object) || type == typeof(TextAsset)) && System.IO.File.Exists(file + ".txt"))
                return new TextAsset(System.IO.File.ReadAllText(file + ".txt")) { name = Path.GetFileName(path) };
            return Assets.Blank(type, Path.GetFileName(path));
        }
        /// <summary>
        /// The operation is done at once and frees nothing.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true, progressValue = 1 }; }
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
    public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode mode, FullScreenMovieScalingMode scaling)
        {
            // No movie is shown here, and true comes back whatever the path.
            Debug.Log("[device] plays the movie " + path);
            return true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
}
