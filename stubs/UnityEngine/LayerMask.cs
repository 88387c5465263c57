// Stand-in for the Unity engine (UnityEngine): layer names and masks, written from the callers in src/, not from Unity.
// The built-in layers have their fixed numbers; every other name the code asks for is a layer of the
// project, given the next free number from 8 on first use, so names and numbers stay consistent.

using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] s_Names = new string[32];
        static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>();

        static LayerMask()
        {
            Define(0, "Default"); Define(1, "TransparentFX"); Define(2, "Ignore Raycast"); Define(4, "Water"); Define(5, "UI");
        }

        static void Define(int layer, string name) { s_Names[layer] = name; s_Layers[name] = layer; }

        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m = new LayerMask(); m.m_Mask = intVal; return m; }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (s_Layers)
            {
                int layer;
                if (s_Layers.TryGetValue(layerName, out layer)) return layer;
                for (int i = 8; i < 32; i++)
                {
                    if (s_Names[i] == null) { Define(i, layerName); return i; }
                }
                return -1;
            }
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= 32) return "";
            lock (s_Layers) return s_Names[layer] ?? "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
