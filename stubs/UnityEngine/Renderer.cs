// Stand-in for the Unity engine (UnityEngine): base of the renderers: keeps its materials and state; nothing is drawn.
// Written from the callers in src/, not from Unity. sharedMaterials are the assets themselves;
// material/materials first replace them with this renderer's own copies ("NAME (Instance)").

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials;
        bool[] m_Instanced;
        bool m_Enabled = true;
        MaterialPropertyBlock m_Block;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        // A renderer whose materials were never set has one blank material.
        Material[] Slots()
        {
            if (m_Materials == null) { m_Materials = new Material[] { new Material() }; m_Instanced = new bool[1]; }
            return m_Materials;
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])Slots().Clone(); }
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; m_Instanced = new bool[m_Materials.Length]; }
        }

        public Material sharedMaterial
        {
            get { Material[] s = Slots(); return s.Length > 0 ? s[0] : null; }
            set
            {
                Material[] s = (Material[])Slots().Clone();
                bool[] inst = (bool[])m_Instanced.Clone();
                if (s.Length == 0) { s = new Material[1]; inst = new bool[1]; }
                s[0] = value; inst[0] = false;
                m_Materials = s; m_Instanced = inst;
            }
        }

        public Material material
        {
            get { return Slots().Length > 0 ? Instance(0) : null; }
            set { sharedMaterial = value; m_Instanced[0] = true; }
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
            set { sharedMaterials = value; for (int i = 0; i < m_Instanced.Length; i++) m_Instanced[i] = true; }
        }

        // The arrays are replaced, not written in place, so a copied renderer keeps its own slots.
        Material Instance(int i)
        {
            Material[] s = Slots();
            if (m_Instanced[i] || s[i] == null) return s[i];
            Material copy = new Material(s[i]);
            copy.name = s[i].name + " (Instance)";
            Material[] ns = (Material[])s.Clone();
            bool[] ni = (bool[])m_Instanced.Clone();
            ns[i] = copy; ni[i] = true;
            m_Materials = ns; m_Instanced = ni;
            return copy;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) { m_Block = null; return; }
            MaterialPropertyBlock b = new MaterialPropertyBlock();
            b.CopyFrom(properties);
            m_Block = b;
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            if (m_Block != null) dest.CopyFrom(m_Block); else dest.Clear();
        }
    }
}
