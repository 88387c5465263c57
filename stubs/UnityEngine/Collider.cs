// Stand-in for the Unity engine (UnityEngine): base of the colliders, written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public class Collider : Component
    {
        bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get; set; }
    }
}
