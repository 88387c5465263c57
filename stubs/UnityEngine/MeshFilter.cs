// Stand-in for the Unity engine (UnityEngine): holds the mesh a MeshRenderer shows. Written from the callers in src/, not from Unity.
// mesh answers this filter's own copy of sharedMesh (made on first use, also by a copied filter),
// or a new empty mesh.

namespace UnityEngine
{
    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        readonly object m_Self = new object();     // marks the mesh this filter made or was given as its own

        bool Own { get { return m_Mesh != null && ReferenceEquals(m_Mesh.m_Owner, m_Self); } }

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null) { m_Mesh = new Mesh(); m_Mesh.m_Owner = m_Self; }
                else if (!Own) { Mesh copy = new Mesh(m_Mesh); copy.name = m_Mesh.name + " Instance"; copy.m_Owner = m_Self; m_Mesh = copy; }
                return m_Mesh;
            }
            set { m_Mesh = value; if (value != null) value.m_Owner = m_Self; }
        }
    }
}
