// Stand-in for the Unity engine (UnityEngine): what an Animator layer is playing. Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        int m_FullPathHash;
        int m_ShortNameHash;
        float m_NormalizedTime;
        float m_Length;
        float m_Speed;
        bool m_Loop;

        internal AnimatorStateInfo(int fullPathHash, string name, float normalizedTime, float length, float speed, bool loop)
        {
            m_FullPathHash = fullPathHash;
            m_ShortNameHash = name != null ? Animator.StringToHash(name) : 0;
            m_NormalizedTime = normalizedTime;
            m_Length = length;
            m_Speed = speed;
            m_Loop = loop;
        }

        public int fullPathHash { get { return m_FullPathHash; } }
        public int shortNameHash { get { return m_ShortNameHash; } }
        // Whole part: loops done; fraction: place in the current loop.
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
        public bool loop { get { return m_Loop; } }

        // True for the state's name or its full path ("Base Layer.NAME").
        public bool IsName(string name)
        {
            if (m_FullPathHash == 0) return false;
            int h = Animator.StringToHash(name);
            return h == m_FullPathHash || h == m_ShortNameHash;
        }
    }
}
