// Stand-in for the Unity engine (UnityEngine): the sound system. Written from the callers in src/, not from Unity.
// Reset takes the new settings and restarts the sound system, which stops every playing AudioSource.

namespace UnityEngine
{
    public static class AudioSettings
    {
        static AudioConfiguration s_Config = new AudioConfiguration { dspBufferSize = 1024 };

        public static AudioConfiguration GetConfiguration() { return s_Config; }

        public static bool Reset(AudioConfiguration config)
        {
            s_Config = config;
            foreach (Object o in Object.FindObjectsOfType(typeof(AudioSource))) ((AudioSource)o).Stop();
            return true;
        }
    }
}
