// Stand-in for the Unity engine (UnityEngine): per-renderer property overrides, kept by name id. Written from the callers in src/, not from Unity.

using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();

        public bool isEmpty { get { return m_Values.Count == 0; } }

        public void SetColor(int nameID, Color value) { m_Values[nameID] = value; }
        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public Color GetColor(int nameID) { object v; return m_Values.TryGetValue(nameID, out v) && v is Color ? (Color)v : new Color(0f, 0f, 0f, 0f); }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }

        public void Clear() { m_Values.Clear(); }

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            m_Values.Clear();
            foreach (KeyValuePair<int, object> kv in other.m_Values) m_Values[kv.Key] = kv.Value;
        }
    }
}
