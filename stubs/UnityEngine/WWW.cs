// Stand-in for the Unity engine (UnityEngine): WWW, a real HTTP GET run on a background task, with
// LoadFromCacheOrDownload keeping downloads by URL and version (see Caching).
// Written from the callers in src/, not from Unity.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly string m_url;
        readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        volatile bool m_done;
        long m_received, m_length;
        byte[] m_bytes;
        string m_error;
        AssetBundle m_bundle;
        bool m_bundleMade;

        public WWW(string url) : this(url, (string)null) { }

        WWW(string url, string cacheFile)
        {
            m_url = url;
            Task.Run(() => Download(cacheFile));
        }

        WWW(string url, byte[] cached)
        {
            m_url = url;
            m_bytes = cached;
            m_done = true;
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return LoadFromCacheOrDownload(url, version, 0u); }
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {
            string file = Caching.FileFor(url, version);
            if (File.Exists(file)) return new WWW(url, File.ReadAllBytes(file));
            return new WWW(url, file);
        }

        async Task Download(string cacheFile)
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
                    if (cacheFile != null)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
                        File.WriteAllBytes(cacheFile, m_bytes);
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
        public int bytesDownloaded { get { return (int)Interlocked.Read(ref m_received); } }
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
                    string path = m_url;
                    int q = path.IndexOf('?');
                    if (q >= 0) path = path.Substring(0, q);
                    m_bundle = AssetBundle.FromBytes(m_bytes, Path.GetFileName(path));
                }
                return m_bundle;
            }
        }

        public void Dispose() { if (!m_done) m_cancel.Cancel(); }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s ?? ""); }
    }

    // Downloads kept by LoadFromCacheOrDownload, one file per URL (without its query) and version,
    // under Application.persistentDataPath.
    public static class Caching
    {
        public static bool ready { get { return true; } }

        internal static string FileFor(string url, int version)
        {
            string path = url ?? "";
            int q = path.IndexOf('?');
            if (q >= 0) path = path.Substring(0, q);
            var sb = new StringBuilder();
            foreach (char c in path.ToLowerInvariant()) sb.Append(char.IsLetterOrDigit(c) || c == '.' ? c : '_');
            return Path.Combine(Application.persistentDataPath, "Cache", sb + "_" + version);
        }

        public static bool IsVersionCached(string url, int version) { return File.Exists(FileFor(url, version)); }
        public static bool CleanCache()
        {
            string dir = Path.Combine(Application.persistentDataPath, "Cache");
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            return true;
        }
    }
}
