// Stand-in for the Unity engine (UnityEngine): shaders by name; nothing is drawn. Written from the callers in src/, not from Unity.
// Every shader the game names is part of the player, so Find answers one shader object per name.

using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();
        static readonly List<string> s_PropertyNames = new List<string>();

        Shader(string shaderName) { name = shaderName; }

        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (s_Shaders)
            {
                Shader s;
                if (!s_Shaders.TryGetValue(name, out s) || s == null) { s = new Shader(name); s_Shaders[name] = s; }
                return s;
            }
        }

        // One number per property name, the same for the whole run.
        public static int PropertyToID(string name)
        {
            lock (s_PropertyIds)
            {
                int id;
                if (!s_PropertyIds.TryGetValue(name, out id)) { id = s_PropertyNames.Count; s_PropertyNames.Add(name); s_PropertyIds[name] = id; }
                return id;
            }
        }

        internal static string IDToName(int id)
        {
            lock (s_PropertyIds) return id >= 0 && id < s_PropertyNames.Count ? s_PropertyNames[id] : null;
        }
    }
}
