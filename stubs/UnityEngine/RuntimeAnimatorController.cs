// Stand-in for the Unity engine (UnityEngine): an animator's state machine asset. Written from the callers in src/, not from Unity.
// No state machine is read: a controller is a name, the clips it was given and the state it starts in (its default
// state), which src/Resources/PATH.controller names in its first line where the game needs it.

using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal readonly List<AnimationClip> m_Clips = new List<AnimationClip>();
        internal string m_DefaultState;

        public RuntimeAnimatorController() { }

        public virtual AnimationClip[] animationClips { get { return m_Clips.ToArray(); } }
    }
}
