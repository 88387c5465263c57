// Stand-in for the Unity engine (UnityEngine): a particle effect keeping its play state in game time (Time.time); nothing is drawn.
// Written from the callers in src/, not from Unity. A looping system plays from Play until Stop; one that
// does not loop plays for startDelay + duration + startLifetime. Play and Stop reach the child systems too
// unless told otherwise.

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool m_Playing;
        float m_StartTime;

        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public float startDelay { get; set; }
        public float startLifetime { get; set; } = 5f;
        public bool playOnAwake { get; set; } = true;

        public bool isPlaying
        {
            get
            {
                if (m_Playing && !loop && Time.time - m_StartTime >= startDelay + duration + startLifetime) m_Playing = false;
                return m_Playing;
            }
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                if (p.isPlaying) continue;
                p.m_Playing = true;
                p.m_StartTime = Time.time;
            }
        }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren)) p.m_Playing = false;
        }

        ParticleSystem[] Systems(bool withChildren)
        {
            if (!withChildren || gameObject == null) return new ParticleSystem[] { this };
            return gameObject.GetComponentsInChildren<ParticleSystem>(true);
        }
    }
}
