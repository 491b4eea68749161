// A stand-in of the Unity engine: the frame loop and the settings. Not part of Unity's API: the
// player (the host's part) and the tests call it.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.StandIn
{
    public static class Host
    {
        /// <summary>Seconds of game time per frame; a run is repeatable.</summary>
        public const float FrameStep = 0.05f;
        public static int FrameCount { get; private set; }
        /// <summary>Scene name -> scene file text (the player's scene list).</summary>
        public static readonly Dictionary<string, string> Scenes = new Dictionary<string, string>();
        /// <summary>The folder Resources.Load reads.</summary>
        public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static bool QuitRequested { get; internal set; }
        /// <summary>Called for each Debug.Log line; prints to standard output by default.</summary>
        public static Action<string> Log = Console.WriteLine;

        /// <summary>Settings, read only by the stand-ins.</summary>
        /// <summary>Where all traffic goes (host:port): GAME_REDIRECT, else the stand-in servers'
        /// default address on this machine, so no address that the code names is ever contacted.</summary>
        public static string Redirect
        {
            get
            {
                string r = Environment.GetEnvironmentVariable("GAME_REDIRECT");
                return string.IsNullOrWhiteSpace(r) ? "127.0.0.1:8080" : r;
            }
        }
        public static string DataFolder
        {
            get
            {
                string d = Environment.GetEnvironmentVariable("GAME_DATA");
                d = string.IsNullOrEmpty(d) ? Path.Combine(Directory.GetCurrentDirectory(), "data") : Path.GetFullPath(d);
                Directory.CreateDirectory(d);
                return d;
            }
        }
        public static bool Offline { get { return Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1"; } }
        public static string CameraImage { get { return Environment.GetEnvironmentVariable("GAME_CAMERA"); } }

        /// <summary>Starts afresh: no objects, time 0, the first scene loaded.</summary>
        public static void Boot(string firstScene)
        {
            Shutdown();
            PlayerPrefs.Reload();
            Time.Reset();
            FrameCount = 0;
            QuitRequested = false;
            Input.Clear();
            SceneManagement.SceneManager.LoadNow(firstScene);
        }

        /// <summary>Ends the running app: every object is destroyed, as when the process ends.</summary>
        public static void Shutdown()
        {
            Objects.Clear();
            WaitForPending(1000);
            Pending = 0;
            Coroutines.Clear();
            Invokes.Clear();
            Lifecycle.startQueue.Clear();
        }

        /// <summary>One frame in Unity's order. Network downloads in flight are waited for first,
        /// so what a frame sees does not depend on the machine's speed.</summary>
        public static void Frame()
        {
            WWW.WaitForPending();
            WaitForPending(5000);
            FrameCount++;
            Time.Advance(FrameStep);
            Lifecycle.RunStarts();
            Lifecycle.RunUpdates("Update");
            Invokes.Run();
            Coroutines.Run(false);
            Lifecycle.RunUpdates("LateUpdate");
            Coroutines.Run(true);
            Objects.FlushDestroyed();
            SceneManagement.SceneManager.RunPending();
            Input.Clear();
        }

        public static void Frames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Frame(); }

        public static void Wait(float seconds)
        {
            float until = Time.unscaledTime + seconds;
            while (Time.unscaledTime < until - 1e-4f && !QuitRequested) Frame();
        }

        /// <summary>Runs frames until the condition holds or the game time runs out.</summary>
        public static bool RunUntil(Func<bool> condition, float seconds = 30f)
        {
            float until = Time.unscaledTime + seconds;
            while (!condition())
            {
                if (Time.unscaledTime >= until || QuitRequested) return false;
                Frame();
            }
            return true;
        }

        /// <summary>Network work on other threads (the Pomelo client) counts here while it waits for an
        /// answer; a frame waits for it (5 s at most), as for WWW downloads.</summary>
        public static int Pending;

        static void WaitForPending(int milliseconds)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (Pending > 0 && clock.ElapsedMilliseconds < milliseconds) System.Threading.Thread.Sleep(1);
        }

        /// <summary>Finds an object by path (any depth, inactive ones too): "LoginPanel/loginBtn".</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            foreach (GameObject g in Objects.Live())
            {
                if (g.name != parts[0]) continue;
                Transform t = parts.Length == 1 ? g.transform : g.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                if (t != null) return t.gameObject;
            }
            return null;
        }

        public static IEnumerable<GameObject> Roots() { return Objects.Roots(); }

        /// <summary>Sends an application message (OnApplicationFocus, OnApplicationPause...) to every
        /// active script, as the phone's system does.</summary>
        public static void Broadcast(string message, object arg) { Lifecycle.Broadcast(message, arg); }
    }
}
