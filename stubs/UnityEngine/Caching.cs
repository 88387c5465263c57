// Stand-in for the Unity engine (UnityEngine): the cache of downloaded asset bundles, kept in memory. Written from the callers in src/, not from Unity.
// A download through the cache (WWW.LoadFromCacheOrDownload) records its url and version with MarkCached.

using System.Collections.Generic;

namespace UnityEngine
{
    public static class Caching
    {
        static readonly HashSet<string> s_Cached = new HashSet<string>();

        public static bool ready { get { return true; } }

        static string Key(string url, int version) { return version + "|" + url; }

        public static bool IsVersionCached(string url, int version)
        {
            lock (s_Cached) return s_Cached.Contains(Key(url, version));
        }

        internal static void MarkCached(string url, int version)
        {
            lock (s_Cached) s_Cached.Add(Key(url, version));
        }

        public static bool CleanCache()
        {
            lock (s_Cached) s_Cached.Clear();
            return true;
        }
    }
}
