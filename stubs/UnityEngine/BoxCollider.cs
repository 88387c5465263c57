// Stand-in for the Unity engine (UnityEngine): box collider (keeps its box; there is no physics), written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        Vector3 m_Size = Vector3.one;

        public Vector3 center { get; set; }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
    }
}
