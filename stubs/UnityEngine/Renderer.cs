// Stand-in for the Unity engine (UnityEngine): base of the renderers: keeps its materials and state; nothing is drawn.
// Written from the callers in src/, not from Unity. sharedMaterials are the assets themselves;
// material/materials first replace them with this renderer's own copies ("NAME (Instance)").

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials;
        readonly object m_Self = new object();     // marks the materials this renderer made for itself
        bool m_Enabled = true;
        MaterialPropertyBlock m_Block;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        // A renderer whose materials were never set has one blank material.
        Material[] Slots()
        {
            if (m_Materials == null) m_Materials = new Material[] { new Material() };
            return m_Materials;
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])Slots().Clone(); }
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        public Material sharedMaterial
        {
            get { Material[] s = Slots(); return s.Length > 0 ? s[0] : null; }
            set
            {
                Material[] s = (Material[])Slots().Clone();
                if (s.Length == 0) s = new Material[1];
                s[0] = value;
                m_Materials = s;
            }
        }

        public Material material
        {
            get { return Slots().Length > 0 ? Instance(0) : null; }
            set { sharedMaterial = value; if (value != null) value.m_InstanceOwner = m_Self; }
        }

        public Material[] materials
        {
            get
            {
                Material[] s = Slots();
                Material[] result = new Material[s.Length];
                for (int i = 0; i < s.Length; i++) result[i] = Instance(i);
                return result;
            }
            set { sharedMaterials = value; foreach (Material m in m_Materials) if (m != null) m.m_InstanceOwner = m_Self; }
        }

        // The array is replaced, not written in place, so a copied renderer keeps its own slots; a copied
        // renderer makes its own instances too.
        Material Instance(int i)
        {
            Material[] s = Slots();
            if (s[i] == null || ReferenceEquals(s[i].m_InstanceOwner, m_Self)) return s[i];
            Material copy = new Material(s[i]);
            copy.name = s[i].name.EndsWith(" (Instance)") ? s[i].name : s[i].name + " (Instance)";
            copy.m_InstanceOwner = m_Self;
            Material[] ns = (Material[])s.Clone();
            ns[i] = copy;
            m_Materials = ns;
            return copy;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) { m_Block = null; return; }
            MaterialPropertyBlock b = new MaterialPropertyBlock();
            b.CopyFrom(properties);
            m_Block = b;
        }
    }
}
