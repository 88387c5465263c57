// Stand-in for the Unity engine (UnityEngine): plays clips silently, keeping the play state in unscaled game time
// (Time.realtimeSinceStartup: sound goes on while timeScale is 0).
// Written from the callers in src/, not from Unity. A clip plays from time until its length has passed
// (or for ever when loop is set), unless Stop or Pause comes first; Stop rewinds to 0, Pause keeps the
// place and Play goes on from it. PlayOneShot clips count as playing until their lengths have passed.

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        AudioClip m_Clip;
        bool m_Playing;
        float m_StartTime;      // Time.realtimeSinceStartup when the clip would have been at 0
        float m_Offset;         // place in the clip while not playing
        float m_OneShotsEnd = float.NegativeInfinity;
        float m_Volume = 1f;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { if (m_Clip != value) { m_Playing = false; m_Offset = 0f; } m_Clip = value; }
        }

        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool loop { get; set; }
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }

        float ClipLength { get { return m_Clip != null ? m_Clip.length : 0f; } }

        // Ends a clip whose length has passed.
        void Refresh()
        {
            if (!m_Playing || loop) return;
            if ((Time.realtimeSinceStartup - m_StartTime) >= ClipLength) { m_Playing = false; m_Offset = 0f; }
        }

        void Seek(float t) { m_StartTime = Time.realtimeSinceStartup - t; }

        public bool isPlaying
        {
            get
            {
                Refresh();
                return m_Playing || Time.realtimeSinceStartup < m_OneShotsEnd;
            }
        }

        // Place in the current clip in seconds.
        public float time
        {
            get
            {
                Refresh();
                if (!m_Playing) return m_Offset;
                float t = (Time.realtimeSinceStartup - m_StartTime);
                float len = ClipLength;
                return loop && len > 0f ? t % len : Mathf.Min(t, len);
            }
            set
            {
                float t = Mathf.Clamp(value, 0f, ClipLength);
                if (m_Playing) Seek(t); else m_Offset = t;
            }
        }

        public void Play()
        {
            if (m_Clip == null) return;
            Refresh();
            float from = m_Playing ? 0f : m_Offset;
            if (from >= ClipLength) from = 0f;
            m_Playing = true;
            Seek(from);
        }

        public void Pause()
        {
            if (!isPlaying) return;
            m_Offset = time;
            m_Playing = false;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Offset = 0f;
            m_OneShotsEnd = float.NegativeInfinity;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null) return;
            float end = Time.realtimeSinceStartup + clip.length;
            if (end > m_OneShotsEnd) m_OneShotsEnd = end;
        }
    }
}
