// Stand-in for the Unity engine (UnityEngine): geometry kept as arrays; nothing is drawn. Written from the callers in src/, not from Unity.
// As in the engine, the array properties give and take copies.

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector2[] m_Uv = new Vector2[0];
        Color[] m_Colors = new Color[0];
        int[] m_Triangles = new int[0];
        internal object m_Owner;     // the MeshFilter whose own mesh this is, if any

        public Mesh() { }

        internal Mesh(Mesh source)
        {
            name = source.name;
            m_Vertices = source.m_Vertices; m_Uv = source.m_Uv; m_Colors = source.m_Colors; m_Triangles = source.m_Triangles;
            isDynamic = source.isDynamic;
        }

        internal bool isDynamic { get; private set; }

        public int vertexCount { get { return m_Vertices.Length; } }

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = Copy(value); } }
        public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = Copy(value); } }
        public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = Copy(value); } }

        // Every index must name an existing vertex.
        public int[] triangles
        {
            get { return (int[])m_Triangles.Clone(); }
            set
            {
                int[] t = Copy(value);
                foreach (int i in t)
                    if (i < 0 || i >= m_Vertices.Length)
                        throw new System.ArgumentException("Mesh.triangles: index " + i + " is out of bounds (" + m_Vertices.Length + " vertices)");
                m_Triangles = t;
            }
        }

        public void Clear() { m_Vertices = new Vector3[0]; m_Uv = new Vector2[0]; m_Colors = new Color[0]; m_Triangles = new int[0]; }
        public void MarkDynamic() { isDynamic = true; }

        static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
    }
}
