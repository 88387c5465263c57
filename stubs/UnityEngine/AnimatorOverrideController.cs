// Stand-in for the Unity engine (UnityEngine): a controller that plays other clips in place of its base controller's clips.
// Written from the callers in src/, not from Unity. The indexer keys are the base clips' names.

using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> m_Overrides = new Dictionary<string, AnimationClip>();

        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        // The clip played for that name: the override if one is set, else the base clip.
        public AnimationClip this[string name]
        {
            get
            {
                AnimationClip c;
                if (m_Overrides.TryGetValue(name, out c)) return c;
                if (runtimeAnimatorController != null)
                    foreach (AnimationClip b in runtimeAnimatorController.animationClips)
                        if (b != null && b.name == name) return b;
                return null;
            }
            set
            {
                if (value == null) m_Overrides.Remove(name); else m_Overrides[name] = value;
            }
        }

        // The base clips with the overrides put in their places, then overrides of names the base lacks.
        public override AnimationClip[] animationClips
        {
            get
            {
                List<AnimationClip> result = new List<AnimationClip>();
                HashSet<string> used = new HashSet<string>();
                if (runtimeAnimatorController != null)
                    foreach (AnimationClip b in runtimeAnimatorController.animationClips)
                    {
                        if (b == null) continue;
                        AnimationClip o;
                        result.Add(m_Overrides.TryGetValue(b.name, out o) ? o : b);
                        used.Add(b.name);
                    }
                foreach (KeyValuePair<string, AnimationClip> kv in m_Overrides)
                    if (!used.Contains(kv.Key)) result.Add(kv.Value);
                return result.ToArray();
            }
        }
    }
}
