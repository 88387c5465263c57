// Stand-in for the Unity engine (UnityEngine): the play state of one clip in an Animation, kept in game time (Time.time).
// Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public sealed class AnimationState
    {
        bool m_Enabled;
        float m_StartTime;      // Time.time when the state would have been at 0
        float m_Time;           // place while not enabled
        float m_Speed = 1f;

        internal AnimationState(string name, AnimationClip clip)
        {
            this.name = name;
            this.clip = clip;
            wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
        }

        internal WrapMode ownerWrapMode;

        public string name { get; set; }
        public AnimationClip clip { get; private set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }

        WrapMode Effective { get { return wrapMode != WrapMode.Default ? wrapMode : ownerWrapMode; } }
        bool Endless { get { WrapMode w = Effective; return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever; } }

        // Ends a state whose clip has run out.
        void Refresh()
        {
            if (m_Enabled && !Endless && (Time.time - m_StartTime) * m_Speed >= length)
            {
                m_Enabled = false;
                m_Time = 0f;
            }
        }

        public bool enabled
        {
            get { Refresh(); return m_Enabled; }
            set
            {
                Refresh();
                if (value == m_Enabled) return;
                if (value) { m_Enabled = true; Seek(m_Time); }
                else { m_Time = time; m_Enabled = false; }
            }
        }

        public float speed
        {
            get { return m_Speed; }
            set { float t = time; m_Speed = value; if (m_Enabled) Seek(t); }
        }

        void Seek(float t) { m_StartTime = m_Speed != 0f ? Time.time - t / m_Speed : Time.time; }

        public float time
        {
            get { Refresh(); return m_Enabled ? (Time.time - m_StartTime) * m_Speed : m_Time; }
            set { if (m_Enabled) Seek(value); else m_Time = value; }
        }

        public float normalizedTime
        {
            get { float l = length; return l > 0f ? time / l : 0f; }
            set { time = value * length; }
        }

        internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }

        internal void Start(float from) { m_Enabled = true; Seek(from); }
        internal void Halt() { m_Enabled = false; m_Time = 0f; }
    }
}
