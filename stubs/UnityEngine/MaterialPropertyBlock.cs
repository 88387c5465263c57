// Stand-in for the Unity engine (UnityEngine): per-renderer property overrides, kept by name id. Written from the callers in src/, not from Unity.

using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();

        public void SetColor(int nameID, Color value) { m_Values[nameID] = value; }

        public void Clear() { m_Values.Clear(); }

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            m_Values.Clear();
            foreach (KeyValuePair<int, object> kv in other.m_Values) m_Values[kv.Key] = kv.Value;
        }
    }
}
