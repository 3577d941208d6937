// Engine stand-in: WWW, doing real HTTP (so the scripts reach the game server stand-in on this machine).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    // How many requests are on the wire; the frame loop lets real time pass while any is.
    public static class WebRequests
    {
        static int busy;
        public static int Busy { get { return busy; } }
        internal static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        internal static void Begin() { Interlocked.Increment(ref busy); }
        internal static void End() { Interlocked.Decrement(ref busy); }
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
        public byte[] data { get { return System.Text.Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); } }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        volatile bool done;
        byte[] body = new byte[0];
        string failure;
        public string url { get; }
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            WebRequests.Begin();
            Task.Run(() => Send(postData, headers));
        }

        async Task Send(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (url.StartsWith("file://") || System.IO.Path.IsPathRooted(url))
                {
                    var path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
                    if (System.IO.File.Exists(path)) body = System.IO.File.ReadAllBytes(path); else failure = "Couldn't open file " + path;
                    return;
                }
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null) request.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (var h in headers)
                        if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value)) request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                if (postData != null && request.Content.Headers.ContentType == null) request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                using (var response = await WebRequests.Client.SendAsync(request))
                {
                    body = await response.Content.ReadAsByteArrayAsync();
                    foreach (var h in response.Headers.Concat(response.Content.Headers)) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                    responseHeaders["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) { failure = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host (" + e.Message + ")"; }
            finally { done = true; WebRequests.End(); }
        }

        public bool isDone { get { return done; } }
        /// <summary>
        /// progress and uploadProgress jump from 0 straight to 1 when the request ends, unlike
        /// Unity, which reports fractions while data moves.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public float uploadProgress { get { return done ? 1f : 0f; } }
        public string error { get { return done ? failure : null; } }
        public byte[] bytes { get { return done ? body : new byte[0]; } }
        public string text { get { return done ? System.Text.Encoding.UTF8.GetString(body) : ""; } }
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        /// <summary>
        /// This hands back the same readable texture as texture. Unity gives a texture whose pixel
        /// data cannot be read back.
        /// </summary>
        public Texture2D textureNonReadable { get { return texture; } }
        public override bool keepWaiting { get { return !done; } }
        public void Dispose() { }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }
    }
}
