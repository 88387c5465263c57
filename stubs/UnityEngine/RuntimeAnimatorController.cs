// Stand-in for the Unity engine (UnityEngine): an animator's state machine asset. Written from the callers in src/, not from Unity.
// No state machine is read: a controller is a name and the clips it was given.

using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal readonly List<AnimationClip> m_Clips = new List<AnimationClip>();

        public RuntimeAnimatorController() { }

        public virtual AnimationClip[] animationClips { get { return m_Clips.ToArray(); } }
    }
}
