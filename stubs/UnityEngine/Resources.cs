// Stand-in for the Unity engine (UnityEngine): Resources, loading assets by path from the folder
// EngineStandIn.ResourcesRoot. Text files come back as TextAssets; anything else asked for is a blank
// placeholder of the asked type (a GameObject placeholder stands in for a prefab's contents).
// Written from the callers in src/, not from Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        static readonly string[] s_textExtensions = { ".txt", ".xml", ".bytes", ".json", ".csv", ".htm", ".html", ".yaml" };

        // Untyped Load of a path with no file: the kind of asset the path's first folder holds
        // (a cast from the untyped result needs the right kind); anything else is a prefab.
        static readonly Dictionary<string, string> s_folderKinds = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "AniCtrl", "RuntimeAnimatorController" }, { "Sound", "AudioClip" }, { "SpeechBalloon", "Texture" },
            { "MatCap", "Texture" }, { "Font", "Font" },
        };

        static readonly Dictionary<string, string[]> s_dirs = new Dictionary<string, string[]>();

        internal static void ClearCache() { s_cache.Clear(); s_dirs.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            if (path == null) return null;
            if (type == null) type = typeof(Object);
            path = path.Replace('\\', '/').Trim('/');
            string file = FindFile(path);
            bool text = file != null && Array.IndexOf(s_textExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0;
            bool view = file != null && Path.GetExtension(file) == ".view";
            if (text && type.IsAssignableFrom(typeof(TextAsset))) type = typeof(TextAsset);
            else if (view && type == typeof(Object)) type = typeof(GameObject);
            else if (type == typeof(Object))
            {
                int slash = path.IndexOf('/');
                string kind;
                Type t = null;
                if (s_folderKinds.TryGetValue(slash < 0 ? path : path.Substring(0, slash), out kind))
                    t = typeof(Object).Assembly.GetType("UnityEngine." + kind);
                type = t ?? typeof(GameObject);
            }
            string key = path + "|" + type.FullName;
            Object cached;
            if (s_cache.TryGetValue(key, out cached) && cached != null) return cached;
            string name = Path.GetFileName(path);
            Object result = type == typeof(TextAsset) && text ? new TextAsset(name, File.ReadAllBytes(file)) : Placeholder(type, name);
            if (view && result is GameObject) ViewButton.Apply((GameObject)result, file);
            if (result is RuntimeAnimatorController && Path.GetExtension(file ?? "") == ".controller")
                ((RuntimeAnimatorController)result).m_DefaultState = File.ReadAllLines(file)[0].Trim();
            if (result != null) s_cache[key] = result;
            return result;
        }

        static string FindFile(string path)
        {
            string dir = Path.Combine(EngineStandIn.ResourcesRoot, Path.GetDirectoryName(path) ?? "");
            string[] files;
            if (!s_dirs.TryGetValue(dir, out files)) s_dirs[dir] = files = Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0];
            string name = Path.GetFileName(path);
            string match = null;
            foreach (string f in files)
            {
                string n = Path.GetFileNameWithoutExtension(f);
                if (n == name) return f;
                if (match == null && string.Equals(n, name, StringComparison.OrdinalIgnoreCase)) match = f;
            }
            return match;
        }

        // A blank asset of the asked type, named after the path's last part.
        internal static Object Placeholder(Type type, string name)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(true, name);
                go.m_placeholder = true;
                return type == typeof(GameObject) ? (Object)go : go.GetComponent(type);
            }
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            Object o;
            try { o = (Object)Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { o = (Object)RuntimeHelpers.GetUninitializedObject(type); }
            o.name = name;
            return o;
        }

        // Forgets loaded assets that nothing in the scene holds; the next Load reads them again.
        public static AsyncOperation UnloadUnusedAssets()
        {
            s_cache.Clear();
            AsyncOperation op = new AsyncOperation();
            op.Finish();
            return op;
        }
    }
}
