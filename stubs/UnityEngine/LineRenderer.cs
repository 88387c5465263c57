// Stand-in for the Unity engine (UnityEngine): a line through points; keeps its points, nothing is drawn. Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[] { Vector3.zero, new Vector3(0f, 0f, 1f) };

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) throw new System.IndexOutOfRangeException("LineRenderer position " + index);
            Vector3[] p = (Vector3[])m_Positions.Clone();
            p[index] = position;
            m_Positions = p;
        }

        public Vector3 GetPosition(int index) { return m_Positions[index]; }
    }
}
