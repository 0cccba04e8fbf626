// Stands in for UnityEngine.WWW: a real HTTP request (GET, or POST when a body is given) run in the
// background; a coroutine that yields it waits until it is done. file:// URLs read the file.
// LoadFromCacheOrDownload keeps downloaded asset bundles in the run's folder, by URL and version.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        volatile bool m_done;
        byte[] m_bytes = new byte[0];
        string m_error;
        Texture2D m_texture;
        AssetBundle m_bundle;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) { this.url = url; Begin(postData, headers, null); }
        WWW(string url, string cacheFile) { this.url = url; Begin(null, null, cacheFile); }

        public string url { get; private set; }
        public bool isDone { get { return m_done; } }
        /// <summary>
        /// Progress jumps from 0 straight to 1 on completion. Unity reports partial values while a
        /// download runs.
        /// </summary>
        public float progress { get { return m_done ? 1f : 0f; } }
        public override bool keepWaiting { get { return !m_done; } }
        public string error { get { return m_done ? m_error : null; } }
        public byte[] bytes { get { return m_done ? m_bytes : new byte[0]; } }
        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
        public Texture2D texture
        {
            get
            {
                // The texture is made once and the same one is returned on later reads. Unity
                // allocates a new Texture2D on each read of this property.
                if (m_texture == null) { m_texture = new Texture2D(2, 2); m_texture.LoadImage(bytes); }
                return m_texture;
            }
        }
        public AssetBundle assetBundle { get { return m_bundle ?? (m_bundle = AssetBundle.LoadFromMemory(bytes)); } }
        public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return LoadFromCacheOrDownload(url, version, 0u); }
        /// <summary>
        /// The crc argument is never checked here. Unity rejects a bundle whose checksum doesn't
        /// match a non-zero crc.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {
            string hash = Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes(url)));
            string dir = Path.Combine(Application.temporaryCachePath, "Bundles");
            return new WWW(url, Path.Combine(dir, hash + "_" + version));
        }

        void Begin(byte[] postData, Dictionary<string, string> headers, string cacheFile)
        {
            if (cacheFile != null && File.Exists(cacheFile)) { Finish(File.ReadAllBytes(cacheFile), null); return; }
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = Uri.UnescapeDataString(url.Substring(7));
                if (File.Exists(path)) Finish(File.ReadAllBytes(path), null);
                else Finish(new byte[0], "Couldn't open file " + path);
                return;
            }
            Task.Run(async () =>
            {
                try
                {
                    HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                    if (postData != null)
                    {
                        req.Content = new ByteArrayContent(postData);
                        req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    }
                    if (headers != null)
                        foreach (KeyValuePair<string, string> h in headers)
                        {
                            if (req.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                            {
                                req.Content.Headers.Remove(h.Key);
                                req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            }
                            else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    using (HttpResponseMessage resp = await s_client.SendAsync(req))
                    {
                        byte[] body = await resp.Content.ReadAsByteArrayAsync();
                        string err = resp.IsSuccessStatusCode ? null : (int)resp.StatusCode + " " + resp.ReasonPhrase;
                        if (err == null && cacheFile != null)
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
                            File.WriteAllBytes(cacheFile, body);
                        }
                        Finish(body, err);
                    }
                }
                catch (Exception e)
                {
                    Finish(new byte[0], e is TaskCanceledException ? "Request timeout" : e.GetBaseException().Message);
                }
            });
        }

        void Finish(byte[] body, string err)
        {
            m_bytes = body;
            m_error = err;
            m_done = true;
        }
    }
}
