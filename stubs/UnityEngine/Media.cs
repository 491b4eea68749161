// A stand-in of the Unity engine: textures with real pixels (StbImageSharp, StbImageWriteSharp),
// audio clips with their real length (NLayer reads MP3) played on the stand-in clock, and
// animations, renderers, cameras and physics that only keep and report their state.
using System;
using System.IO;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    /// <summary>Pixels are kept bottom row first, as Unity keeps them.</summary>
    public class Texture2D : Texture
    {
        internal Color32[] pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        /// <summary>
        /// The format and mipChain arguments are ignored here: the pixels are always RGBA, unlike
        /// Unity, which creates the format asked for.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        public bool LoadImage(byte[] data)
        {
            try
            {
                var img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                width = img.Width; height = img.Height;
                pixels = new Color32[width * height];
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        int s = ((height - 1 - y) * width + x) * 4;
                        pixels[y * width + x] = new Color32(img.Data[s], img.Data[s + 1], img.Data[s + 2], img.Data[s + 3]);
                    }
                return true;
            }
            catch (Exception) { return false; }
        }

        byte[] TopFirst()
        {
            var data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[(height - 1 - y) * width + x];
                    int d = (y * width + x) * 4;
                    data[d] = c.r; data[d + 1] = c.g; data[d + 2] = c.b; data[d + 3] = c.a;
                }
            return data;
        }

        public byte[] EncodeToPNG()
        {
            var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(TopFirst(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }
        public byte[] EncodeToJPG()
        {
            var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WriteJpg(TopFirst(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, 75);
            return ms.ToArray();
        }

        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
        public void SetPixels(Color[] colors)
        {
            for (int i = 0; i < pixels.Length && i < colors.Length; i++) pixels[i] = colors[i];
        }
        /// <summary>
        /// This does nothing here, unlike Unity, which uploads the pixels to the graphics card.
        /// </summary>
        public void Apply() { }
        /// <summary>Reads the screen, which the stand-in never draws on: black pixels.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height && y + destY < height; y++)
                for (int x = 0; x < (int)source.width && x + destX < width; x++)
                    pixels[(y + destY) * width + x + destX] = new Color32(0, 0, 0, 255);
        }
    }

    public static class ImageConversion
    {
        public static byte[] EncodeToJPG(Texture2D tex) { return tex.EncodeToJPG(); }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture.name };
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        /// <summary>
        /// The depth argument is ignored here.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
        public bool isFrontFacing { get; internal set; }
    }

    /// <summary>The phone's camera: frames come from the image file that the GAME_CAMERA setting
    /// names, or are blank without it. As in Unity, the size is 16x16 until the first frame after
    /// Play.</summary>
    public sealed class WebCamTexture : Texture
    {
        Texture2D frame;
        int playedAt;
        public bool isPlaying { get; private set; }
        public static WebCamDevice[] devices
        {
            // Two fixed cameras are returned here, the back-facing one first and then the
            // front-facing one, unlike Unity, which lists the device's real cameras.
            get { return new[] { new WebCamDevice { name = "Camera 0", isFrontFacing = false }, new WebCamDevice { name = "Camera 1", isFrontFacing = true } }; }
        }
        public WebCamTexture(string deviceName) : this(deviceName, 640, 480, 30) { }
        /// <summary>
        /// deviceName and requestedFPS are ignored here.
        /// </summary>
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            frame = new Texture2D(requestedWidth, requestedHeight);
            string file = Host.CameraImage;
            if (!string.IsNullOrEmpty(file) && File.Exists(file)) frame.LoadImage(File.ReadAllBytes(file));
            else for (int i = 0; i < frame.pixels.Length; i++) frame.pixels[i] = new Color32(0, 0, 0, 255);
        }
        public override int width { get { return isPlaying && Host.FrameCount > playedAt ? frame.width : 16; } }
        public override int height { get { return isPlaying && Host.FrameCount > playedAt ? frame.height : 16; } }
        public void Play() { if (!isPlaying) playedAt = Host.FrameCount; isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                {
                    int fx = x + i, fy = y + j;
                    result[j * blockWidth + i] = fx >= 0 && fy >= 0 && fx < frame.width && fy < frame.height
                        ? (Color)frame.pixels[fy * frame.width + fx] : Color.black;
                }
            return result;
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        internal AudioClip(string name, float length) { this.name = name; this.length = length; }

        /// <summary>A clip from the bytes of an audio file: the length is read from the file.</summary>
        internal static AudioClip FromBytes(string name, byte[] data)
        {
            float seconds = 0;
            try
            {
                using (var mp3 = new NLayer.MpegFile(new MemoryStream(data)))
                    seconds = (float)mp3.Duration.TotalSeconds;
            }
            catch (Exception) { }
            return new AudioClip(name, seconds);
        }
    }

    public sealed class AudioSource : Behaviour
    {
        float startedAt, pausedAt = -1, cue;   // cue: the position set before Play, as Unity keeps it
        bool playing;
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public bool isPlaying
        {
            get { return playing && pausedAt < 0 && clip != null && (loop || Time.time - startedAt < clip.length); }
        }
        public float time
        {
            get
            {
                if (!playing || clip == null) return 0;
                float t = (pausedAt >= 0 ? pausedAt : Time.time) - startedAt;
                return loop && clip.length > 0 ? t % clip.length : Math.Min(t, clip.length);
            }
            set { startedAt = (pausedAt >= 0 ? pausedAt : Time.time) - value; cue = playing ? 0 : value; }
        }
        public void Play()
        {
            if (pausedAt >= 0 && playing) { startedAt += Time.time - pausedAt; pausedAt = -1; return; }
            playing = true; pausedAt = -1; startedAt = Time.time - cue; cue = 0;
        }
        public void Pause() { if (playing && pausedAt < 0) pausedAt = Time.time; }
        public void Stop() { playing = false; pausedAt = -1; cue = 0; }
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; internal set; }
    }

    public sealed class Animation : Behaviour
    {
        public AnimationClip clip;
        /// <summary>The clip last played: kept and reported, nothing moves.</summary>
        public string playing { get; private set; }
        /// <summary>
        /// This always returns true here, even for a name with no clip, where Unity returns false
        /// when the animation can't be played.
        /// </summary>
        public bool Play(string animation) { playing = animation; return true; }
        public void CrossFade(string animation) { playing = animation; }
        public void CrossFade(string animation, float fadeLength) { playing = animation; }
    }

    public sealed class Animator : Behaviour
    {
        public string playing { get; private set; }
        public void Play(string stateName) { playing = stateName; }
        public void Play(int stateNameHash) { playing = stateNameHash.ToString(); }
    }

    public sealed class Font : Object { }
    public sealed class Shader : Object { }

    public sealed class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public sealed class AssetBundle : Object
    {
        public Object mainAsset { get; internal set; }
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
    }

    public class Renderer : Component
    {
        Material materialValue;
        /// <summary>
        /// With no material set, this makes an empty Material named after the object, unlike Unity,
        /// which gives a copy of the shared material.
        /// </summary>
        public Material material { get { return materialValue ?? (materialValue = new Material { name = name }); } set { materialValue = value; } }
    }
    public sealed class MeshRenderer : Renderer { }
    public sealed class SkinnedMeshRenderer : Renderer { }

    public sealed class Camera : Behaviour
    {
        public RenderTexture targetTexture;
        /// <summary>
        /// This gives the first active Camera, whatever its tag, unlike Unity, which looks for the
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
        public void Render() { }
        /// <summary>
        /// The screen point itself becomes the origin and the ray always points along +z, unlike
        /// Unity, which projects the point through the camera.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(position, new Vector3(0, 0, 1)); }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public class Collider : Component { }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider?.transform; } }
    }

    public static class Physics
    {
        /// <summary>The object a tap points at, set by the player for the next frame.</summary>
        public static GameObject Target;
        /// <summary>
        /// The ray is ignored here: the cast hits Physics.Target whenever one is set, and adds a
        /// Collider to it if it has none.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            Collider c = Target == null ? null : Target.GetComponent<Collider>() ?? Target.AddComponent<Collider>();
            hit = new RaycastHit { collider = c };
            return c != null;
        }
    }

    /// <summary>The phone's native side: each call is printed, as a device stand-in.</summary>
    public class AndroidJavaObject
    {
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public void Call(string methodName, params object[] args)
        {
            Debug.Log("[native] " + className + "." + methodName + "(" + string.Join(", ", args.Select(a => a is string s ? "\"" + s + "\"" : Convert.ToString(a))) + ")");
        }
        public T GetStatic<T>(string fieldName)
        {
            // This returns a new object named after the field, unlike Unity, which reads the Java
            // field; any T other than AndroidJavaObject throws InvalidCastException.
            return (T)(object)new AndroidJavaObject(fieldName);
        }
    }

    public sealed class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
