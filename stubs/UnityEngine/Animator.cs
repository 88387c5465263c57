// Stand-in for the Unity engine (UnityEngine): keeps an animator's parameters and the state it plays, in game time (Time.time).
// Written from the callers in src/, not from Unity. The controller's state machine is not read, so there
// are no transitions: a state is entered by Play or CrossFade or, as the controller is set, is its default state; triggers stay set until reset.
// A state lasts as long as the controller's clip of the same name (AnimationClip.DefaultLength if none).

using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        class Param
        {
            public AnimatorControllerParameterType type;
            public float f;
            public bool b;
        }

        static readonly Dictionary<int, string> s_HashNames = new Dictionary<int, string>();

        readonly Dictionary<string, Param> m_Params = new Dictionary<string, Param>();
        readonly List<string> m_ParamOrder = new List<string>();
        RuntimeAnimatorController m_Controller;
        int m_StateHash;            // full path hash of the state played; 0 before any
        float m_StateTime;          // seconds into the state
        float m_LastTime;           // Time.time when m_StateTime was last brought up to date
        bool m_Stopped;
        float m_Speed = 1f;

        public Avatar avatar { get; set; }
        public bool applyRootMotion { get; set; }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; Rebind(); }
        }

        public float speed { get { return m_Speed; } set { Advance(); m_Speed = value; } }

        public bool isInitialized
        {
            get { return m_Controller != null && gameObject != null && gameObject.activeInHierarchy; }
        }

        // A number for a state or parameter name, the same for the whole run (CRC-32 of the UTF-8 text).
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            int h = (int)~crc;
            lock (s_HashNames) s_HashNames[h] = name;
            return h;
        }

        static string NameOf(int hash)
        {
            string n;
            lock (s_HashNames) return s_HashNames.TryGetValue(hash, out n) ? n : null;
        }

        static string ShortName(string path)
        {
            if (path == null) return null;
            return path.StartsWith("Base Layer.") ? path.Substring("Base Layer.".Length) : path;
        }

        void Advance()
        {
            float now = Time.time;
            if (!m_Stopped) m_StateTime += (now - m_LastTime) * m_Speed;
            m_LastTime = now;
        }

        AnimationClip ClipOf(string state)
        {
            if (m_Controller == null || state == null) return null;
            AnimatorOverrideController aoc = m_Controller as AnimatorOverrideController;
            if (aoc != null) return aoc[state];
            foreach (AnimationClip c in m_Controller.animationClips)
                if (c != null && c.name == state) return c;
            return null;
        }

        // ---- parameters ----
        Param Get(string name, AnimatorControllerParameterType type)
        {
            Param p;
            if (!m_Params.TryGetValue(name, out p))
            {
                p = new Param();
                p.type = type;
                m_Params[name] = p;
                m_ParamOrder.Add(name);
            }
            return p;
        }

        public void SetTrigger(string name) { Get(name, AnimatorControllerParameterType.Trigger).b = true; }
        public void ResetTrigger(string name) { Param p; if (m_Params.TryGetValue(name, out p)) p.b = false; }
        public void SetBool(string name, bool value) { Get(name, AnimatorControllerParameterType.Bool).b = value; }
        public bool GetBool(string name) { Param p; return m_Params.TryGetValue(name, out p) && p.b; }
        public void SetFloat(string name, float value) { Get(name, AnimatorControllerParameterType.Float).f = value; }
        public float GetFloat(string name) { Param p; return m_Params.TryGetValue(name, out p) ? p.f : 0f; }

        // The parameters known so far: those that were set.
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                List<AnimatorControllerParameter> l = new List<AnimatorControllerParameter>();
                foreach (string n in m_ParamOrder)
                {
                    Param p = m_Params[n];
                    AnimatorControllerParameter a = new AnimatorControllerParameter();
                    a.name = n; a.type = p.type;
                    l.Add(a);
                }
                return l.ToArray();
            }
        }

        // ---- states ----
        // A state is known when it is playing or the controller has a clip of its name.
        public bool HasState(int layerIndex, int stateID)
        {
            if (stateID != 0 && stateID == m_StateHash) return true;
            return ClipOf(ShortName(NameOf(stateID))) != null;
        }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            Play(StringToHash("Base Layer." + ShortName(stateName)), layer, normalizedTime);
        }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }

        // Hash 0 means the state already playing. Without a time, a state that is already playing
        // goes on and another one starts from its beginning.
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            Advance();
            int full = stateNameHash;
            string known = NameOf(stateNameHash);
            if (known != null && !known.StartsWith("Base Layer.")) full = StringToHash("Base Layer." + known);
            if (full == 0) full = m_StateHash;
            bool same = full == m_StateHash;
            m_StateHash = full;
            m_Stopped = false;
            if (!float.IsNegativeInfinity(normalizedTime)) m_StateTime = normalizedTime * StateLength();
            else if (!same) m_StateTime = 0f;
        }

        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }

        public void Stop() { Advance(); m_Stopped = true; }

        // Back to the start: the controller's default state (none if it names none), triggers cleared.
        public void Rebind()
        {
            AnimatorOverrideController aoc = m_Controller as AnimatorOverrideController;
            RuntimeAnimatorController rc = aoc != null ? aoc.runtimeAnimatorController : m_Controller;
            m_StateHash = rc != null && rc.m_DefaultState != null ? StringToHash("Base Layer." + rc.m_DefaultState) : 0;
            m_StateTime = 0f;
            m_LastTime = Time.time;
            m_Stopped = false;
            foreach (Param p in m_Params.Values) if (p.type == AnimatorControllerParameterType.Trigger) p.b = false;
        }

        string StateName() { return m_StateHash == 0 ? null : ShortName(NameOf(m_StateHash)); }

        float StateLength()
        {
            AnimationClip c = ClipOf(StateName());
            return c != null ? c.length : AnimationClip.DefaultLength;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Advance();
            string name = StateName();
            if (m_StateHash == 0) return new AnimatorStateInfo();
            AnimationClip c = ClipOf(name);
            float len = c != null ? c.length : AnimationClip.DefaultLength;
            return new AnimatorStateInfo(m_StateHash, name, len > 0f ? m_StateTime / len : 0f, len, m_Speed, c != null && c.wrapMode == WrapMode.Loop);
        }

        // There are no transitions, so there is never a next state.
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
    }
}
