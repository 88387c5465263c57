// Stand-in for the Unity engine (UnityEngine): WWW, a real HTTP GET run on a background task.
// LoadFromCacheOrDownload keeps each download in memory by URL (without its query) and version, and
// records it with Caching.MarkCached.
// Written from the callers in src/, not from Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>
        /// Requests give up after 30 seconds with "Request timed out"; Unity's WWW sets no such
        /// limit.
        /// </summary>
        static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        /// <summary>
        /// Cached downloads live only in this dictionary for the life of the process; Unity's cache
        /// keeps bundles on disk across runs.
        /// </summary>
        static readonly Dictionary<string, byte[]> s_cache = new Dictionary<string, byte[]>();

        readonly string m_url;
        readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        volatile bool m_done;
        long m_received, m_length;
        byte[] m_bytes;
        string m_error;
        AssetBundle m_bundle;
        bool m_bundleMade;

        public WWW(string url) : this(url, (string)null, 0) { }

        WWW(string url, string cacheUrl, int version)
        {
            m_url = url;
            Task.Run(() => Download(cacheUrl, version));
        }

        WWW(string url, byte[] cached)
        {
            m_url = url;
            m_bytes = cached;
            m_done = true;
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return LoadFromCacheOrDownload(url, version, 0u); }
        /// <summary>
        /// crc is ignored here and any bytes are accepted; Unity fails the load when a nonzero crc
        /// does not match the bundle.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {
            string key = StripQuery(url);
            byte[] cached;
            lock (s_cache)
                if (Caching.IsVersionCached(key, version) && s_cache.TryGetValue(version + "|" + key, out cached)) return new WWW(url, cached);
            return new WWW(url, key, version);
        }

        static string StripQuery(string url)
        {
            int q = (url ?? "").IndexOf('?');
            return q >= 0 ? url.Substring(0, q) : url ?? "";
        }

        async Task Download(string cacheUrl, int version)
        {
            try
            {
                using (HttpResponseMessage resp = await s_client.GetAsync(m_url, HttpCompletionOption.ResponseHeadersRead, m_cancel.Token))
                {
                    if (!resp.IsSuccessStatusCode)
                    {
                        m_error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                        return;
                    }
                    m_length = resp.Content.Headers.ContentLength ?? 0;
                    var ms = new MemoryStream();
                    using (Stream s = await resp.Content.ReadAsStreamAsync())
                    {
                        byte[] buf = new byte[16384];
                        int n;
                        while ((n = await s.ReadAsync(buf, 0, buf.Length, m_cancel.Token)) > 0)
                        {
                            ms.Write(buf, 0, n);
                            Interlocked.Add(ref m_received, n);
                        }
                    }
                    m_bytes = ms.ToArray();
                    if (cacheUrl != null)
                    {
                        lock (s_cache) s_cache[version + "|" + cacheUrl] = m_bytes;
                        Caching.MarkCached(cacheUrl, version);
                    }
                }
            }
            catch (TaskCanceledException) { m_error = m_cancel.IsCancellationRequested ? "Aborted" : "Request timed out"; }
            catch (Exception e) { m_error = e.InnerException != null ? e.InnerException.Message : e.Message; }
            finally { m_done = true; }
        }

        public string url { get { return m_url; } }
        public bool isDone { get { return m_done; } }
        public override bool keepWaiting { get { return !m_done; } }
        public float progress
        {
            get
            {
                if (m_done) return 1f;
                long len = Interlocked.Read(ref m_length);
                return len > 0 ? Math.Min(0.99f, (float)Interlocked.Read(ref m_received) / len) : 0f;
            }
        }
        public string error { get { return m_done ? m_error : null; } }
        public byte[] bytes { get { return m_done && m_bytes != null ? m_bytes : new byte[0]; } }
        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
        public AssetBundle assetBundle
        {
            get
            {
                if (!m_done || m_error != null) return null;
                if (!m_bundleMade)
                {
                    m_bundleMade = true;
                    m_bundle = AssetBundle.FromBytes(m_bytes, Path.GetFileName(StripQuery(m_url)));
                }
                return m_bundle;
            }
        }

        public void Dispose() { if (!m_done) m_cancel.Cancel(); }
    }
}
