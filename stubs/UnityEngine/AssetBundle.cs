// Stand-in for the Unity engine (UnityEngine): AssetBundle, read from downloaded bytes in the stand-in's
// own format: a zip archive whose entries are TextAssets named after the entry (no extension, any case); an entry
// NAME.png is the texture NAME (a blank one: no image is read).
// An asset the bundle lacks comes back as a blank placeholder of the asked type; an entry NAME.view gives the
// GameObject NAME as a placeholder with the objects and buttons of that view (see PrefabView.cs); an entry of a sound
// file (NAME.ogg, .wav, .mp3) gives an AudioClip as long as the seconds its text holds; an entry NAME.anim a blank
// AnimationClip.
// Written from the callers in src/, not from Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly Dictionary<string, KeyValuePair<string, byte[]>> m_entries = new Dictionary<string, KeyValuePair<string, byte[]>>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Object> m_loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        AssetBundle() { }

        // Null (with an error logged) when the bytes are not a zip archive.
        internal static AssetBundle FromBytes(byte[] data, string name)
        {
            AssetBundle b = new AssetBundle();
            b.name = name ?? "";
            try
            {
                using (ZipArchive zip = new ZipArchive(new MemoryStream(data ?? new byte[0]), ZipArchiveMode.Read))
                {
                    if (!string.IsNullOrEmpty(zip.Comment)) b.name = zip.Comment;
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue;
                        var ms = new MemoryStream();
                        using (Stream s = e.Open()) s.CopyTo(ms);
                        b.m_entries[Path.GetFileNameWithoutExtension(e.Name)] = new KeyValuePair<string, byte[]>(e.FullName, ms.ToArray());
                    }
                }
            }
            catch (InvalidDataException)
            {
                Debug.LogError("The AssetBundle '" + name + "' can't be loaded because it is not a valid asset bundle.");
                return null;
            }
            return b;
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            AssetBundleCreateRequest r = new AssetBundleCreateRequest { m_bundle = FromBytes(binary, "") };
            r.Finish();
            return r;
        }

        static string Key(string name) { return Path.GetFileNameWithoutExtension(name ?? ""); }

        public string[] GetAllAssetNames()
        {
            var l = new List<string>();
            foreach (var kv in m_entries.Values) l.Add(kv.Key.ToLowerInvariant());
            return l.ToArray();
        }
        public Object mainAsset { get { return m_entries.ContainsKey(Key(name)) ? LoadAsset(name, typeof(TextAsset)) : null; } }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public Object LoadAsset(string name, Type type)
        {
            if (type == null) type = typeof(Object);
            string key = Key(name);
            string cacheKey = key + "|" + type.FullName;
            Object o;
            if (m_loaded.TryGetValue(cacheKey, out o) && o != null) return o;
            KeyValuePair<string, byte[]> entry;
            bool found = m_entries.TryGetValue(key, out entry);
            bool view = found && entry.Key.EndsWith(".view", StringComparison.OrdinalIgnoreCase);
            bool image = found && entry.Key.EndsWith(".png", StringComparison.OrdinalIgnoreCase);
            string ext = found ? Path.GetExtension(entry.Key).ToLowerInvariant() : "";
            if (image && (type.IsAssignableFrom(typeof(Texture2D))))
                o = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(entry.Key) };
            else if (found && (ext == ".ogg" || ext == ".wav" || ext == ".mp3") && type.IsAssignableFrom(typeof(AudioClip)))
            {
                AudioClip clip = new AudioClip();
                clip.name = Path.GetFileNameWithoutExtension(entry.Key);
                clip.length = float.Parse(System.Text.Encoding.UTF8.GetString(entry.Value).Trim(), System.Globalization.CultureInfo.InvariantCulture);
                o = clip;
            }
            else if (found && ext == ".anim" && type.IsAssignableFrom(typeof(AnimationClip)))
                o = new AnimationClip { name = Path.GetFileNameWithoutExtension(entry.Key) };
            else if (found && !view && !image && type.IsAssignableFrom(typeof(TextAsset)))
                o = new TextAsset(Path.GetFileNameWithoutExtension(entry.Key), entry.Value);
            else
                o = Resources.Placeholder(type == typeof(Object) ? typeof(GameObject) : type, key);
            if (view && o is GameObject)
                ViewButton.Apply((GameObject)o, System.Text.Encoding.UTF8.GetString(entry.Value).Split('\n'));
            if (o != null) m_loaded[cacheKey] = o;
            return o;
        }

        public AssetBundleRequest LoadAssetAsync(string name)
        {
            AssetBundleRequest r = new AssetBundleRequest { m_asset = LoadAsset(name, typeof(Object)) };
            r.Finish();
            return r;
        }

        // The bundle is gone afterwards; with true the assets loaded from it are destroyed too.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object o in m_loaded.Values) if (o != null) DestroyImmediate(o);
            m_loaded.Clear();
            m_entries.Clear();
            m_destroyed = true;
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object m_asset;
        public Object asset { get { return m_asset; } }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_bundle;
        public AssetBundle assetBundle { get { return m_bundle; } }
    }
}
