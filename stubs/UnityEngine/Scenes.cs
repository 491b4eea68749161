// A stand-in of the Unity engine: SceneManager builds the scenes of the player's list
// (StandIn.Host.Scenes), destroying what DontDestroyOnLoad did not keep; VideoPlayer keeps its state.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static string active = "";
        static string pendingName;
        static AsyncOperation pendingOp;

        public static Scene GetActiveScene() { return new Scene { name = active }; }

        /// <summary>Loads at the end of the frame, as Unity does.</summary>
        public static void LoadScene(string sceneName)
        {
            pendingName = sceneName;
            pendingOp = null;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            pendingName = sceneName;
            pendingOp = new AsyncOperation();
            return pendingOp;
        }

        internal static void RunPending()
        {
            if (pendingName == null) return;
            if (pendingOp != null)
            {
                // Progress climbs by 0.3 a call up to 0.9, so with activation allowed the scene
                // loads on the third call, unlike Unity, where progress follows the real loading.
                pendingOp.progressValue = System.Math.Min(0.9f, pendingOp.progressValue + 0.3f);
                if (pendingOp.progressValue < 0.9f || !pendingOp.allowSceneActivation) return;
            }
            string name = pendingName;
            AsyncOperation op = pendingOp;
            pendingName = null;
            pendingOp = null;
            LoadNow(name);
            if (op != null) { op.progressValue = 1f; op.done = true; }
        }

        internal static void LoadNow(string sceneName)
        {
            if (!Host.Scenes.TryGetValue(sceneName, out string text))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            Objects.UnloadScene();
            active = sceneName;
            Debug.Log("[scene] " + sceneName);
            List<GameObject> roots = Assets.Build(text, null, false);
            foreach (GameObject root in roots)
                if (root.activeInHierarchy) Lifecycle.ActiveChanged(root, true);
        }
    }
}

namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// This only sets the flag, unlike Unity, which prepares and shows the video.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }
}
