// Stand-in for the Unity engine (UnityEngine): holds the mesh a MeshRenderer shows. Written from the callers in src/, not from Unity.
// mesh answers this filter's own copy of sharedMesh (made on first use), or a new empty mesh.

namespace UnityEngine
{
    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        bool m_Own;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Own = false; } }

        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null) { m_Mesh = new Mesh(); m_Own = true; }
                else if (!m_Own) { Mesh copy = new Mesh(m_Mesh); copy.name = m_Mesh.name + " Instance"; m_Mesh = copy; m_Own = true; }
                return m_Mesh;
            }
            set { m_Mesh = value; m_Own = true; }
        }
    }
}
