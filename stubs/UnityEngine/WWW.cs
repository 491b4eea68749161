// A stand-in of the Unity engine: WWW and WWWForm over real HTTP (HttpClient) and file:// reads.
// The GAME_REDIRECT setting points all traffic at this machine: every http(s) URL is sent over
// plain HTTP to that address, with the URL's own host in the Host header (and an https URL's scheme
// in X-Forwarded-Proto, as a proxy that ends TLS would tell the server).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        internal readonly List<Tuple<string, byte[], string, string>> files = new List<Tuple<string, byte[], string, string>>();
        public Dictionary<string, string> headers { get; } = new Dictionary<string, string>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            files.Add(Tuple.Create(fieldName, contents, fileName, mimeType));
        }

        internal HttpContent Content()
        {
            if (files.Count == 0) return new FormUrlEncodedContent(fields);
            var multipart = new MultipartFormDataContent();
            foreach (var f in fields) multipart.Add(new StringContent(f.Value), f.Key);
            foreach (var f in files)
            {
                var part = new ByteArrayContent(f.Item2);
                part.Headers.ContentType = new MediaTypeHeaderValue(f.Item4);
                multipart.Add(part, f.Item1, f.Item3);
            }
            return multipart;
        }
    }

    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        static readonly List<Task> pending = new List<Task>();
        readonly string url;
        byte[] data;
        volatile bool done;
        Texture2D textureValue;

        public string error { get; private set; }
        public bool isDone { get { return done; } }
        /// <summary>
        /// Progress jumps from 0 to 1 when the request ends, whereas Unity's WWW reports the
        /// fraction downloaded so far.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public int bytesDownloaded { get { return done && data != null ? data.Length : 0; } }
        public ThreadPriority threadPriority { get; set; }
        public override bool keepWaiting { get { return !done; } }
        public byte[] bytes { get { return data ?? new byte[0]; } }
        public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }
        public Texture2D texture
        {
            get
            {
                if (textureValue != null) return textureValue;
                textureValue = new Texture2D(8, 8) { name = Path.GetFileName(url) };
                textureValue.LoadImage(bytes);
                return textureValue;
            }
        }
        /// <summary>
        /// Always null in this stub; Unity's WWW builds an AssetBundle from the downloaded bytes.
        /// </summary>
        public AssetBundle assetBundle { get { return null; } }
        public AudioClip GetAudioClip(bool threeD, bool stream) { return AudioClip.FromBytes(Path.GetFileNameWithoutExtension(url), bytes); }

        public WWW(string url) { this.url = url; Begin(HttpMethod.Get, null); }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            HttpContent content = form.Content();
            Begin(HttpMethod.Post, content, form.headers);
        }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var content = new ByteArrayContent(postData);
            Begin(HttpMethod.Post, content, headers);
        }

        void Begin(HttpMethod method, HttpContent content, Dictionary<string, string> headers = null)
        {
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                string path = "/" + url.Substring(5).TrimStart('/');
                if (File.Exists(path)) data = File.ReadAllBytes(path);
                else error = "Couldn't open file " + path;
                done = true;
                return;
            }
            if (Host.Offline)
            {
                error = "Cannot resolve destination host";
                done = true;
                return;
            }
            var uri = new Uri(url);
            var request = new HttpRequestMessage(method, uri);
            request.RequestUri = new Uri("http://" + Host.Redirect + uri.PathAndQuery);
            request.Headers.Host = uri.IsDefaultPort ? uri.Host : uri.Authority;
            if (uri.Scheme == "https") request.Headers.Add("X-Forwarded-Proto", "https");
            if (headers != null)
                foreach (var h in headers)
                {
                    if (h.Key.Equals("content-type", StringComparison.OrdinalIgnoreCase)) content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
                    else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            request.Content = content;
            Task task = Run(request);
            lock (pending) pending.Add(task);
        }

        async Task Run(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    data = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) { error = "Cannot connect to destination host (" + e.GetBaseException().Message + ")"; }
            finally { done = true; }
        }

        /// <summary>The engine loop waits for downloads in flight before each frame.</summary>
        internal static void WaitForPending()
        {
            Task[] tasks;
            lock (pending) { tasks = pending.ToArray(); pending.Clear(); }
            if (tasks.Length > 0) Task.WaitAll(tasks.Select(t => t.ContinueWith(_ => { })).ToArray(), TimeSpan.FromSeconds(30));
        }

        /// <summary>
        /// Does nothing here, whereas Unity's Dispose aborts a download still running and frees its
        /// data.
        /// </summary>
        public void Dispose() { }
    }
}
