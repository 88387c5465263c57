// Stand-in for the Unity engine (UnityEngine): legacy animation player: keeps its clips and their play states; nothing moves.
// Written from the callers in src/, not from Unity. A state plays from Play until its clip's length has
// passed (for ever when it loops) or until Stop.

using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        List<AnimationState> m_List = new List<AnimationState>();
        object m_ListOwner;
        readonly object m_Self = new object();

        // The states of this animation; a copied Animation first makes its own copies of the states.
        List<AnimationState> States
        {
            get
            {
                if (!ReferenceEquals(m_ListOwner, m_Self))
                {
                    List<AnimationState> own = new List<AnimationState>();
                    foreach (AnimationState s in m_List) own.Add(s.Copy());
                    m_List = own;
                    m_ListOwner = m_Self;
                }
                return m_List;
            }
        }
        WrapMode m_WrapMode;

        public AnimationClip clip { get; set; }

        public WrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; foreach (AnimationState s in States) s.ownerWrapMode = value; }
        }

        public AnimationState this[string name] { get { return Find(name); } }

        AnimationState Find(string name)
        {
            foreach (AnimationState s in States) if (s.name == name) return s;
            return null;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            AnimationState old = Find(newName);
            if (old != null) States.Remove(old);
            AnimationState s = new AnimationState(newName, clip);
            s.ownerWrapMode = m_WrapMode;
            States.Add(s);
            if (this.clip == null) this.clip = clip;
        }

        public AnimationClip GetClip(string name) { AnimationState s = Find(name); return s != null ? s.clip : null; }

        // The default clip's state, made on first use.
        AnimationState DefaultState()
        {
            if (clip == null) return null;
            foreach (AnimationState s in States) if (s.clip == clip) return s;
            AddClip(clip, clip.name);
            return Find(clip.name);
        }

        public bool isPlaying
        {
            get { foreach (AnimationState s in States) if (s.enabled) return true; return false; }
        }

        public bool Play() { AnimationState s = DefaultState(); return s != null && Play(s.name); }

        // Stops the other states and plays this one from its start (or goes on if it is playing).
        public bool Play(string animation)
        {
            AnimationState s = Find(animation);
            if (s == null) return false;
            foreach (AnimationState o in States) if (o != s) o.Halt();
            if (!s.enabled) s.Start(0f);
            return true;
        }

        public void Stop() { foreach (AnimationState s in States) s.Halt(); }
        public void Stop(string name) { AnimationState s = Find(name); if (s != null) s.Halt(); }

        // Back to the start of every state, playing or not.
        public void Rewind() { foreach (AnimationState s in States) s.time = 0f; }
        public void Rewind(string name) { AnimationState s = Find(name); if (s != null) s.time = 0f; }
    }
}
