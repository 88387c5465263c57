// Stand-in for the Unity engine (UnityEngine): Behaviour, a component that can be enabled and disabled.
// Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool m_enabled = true;
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null) EngineStandIn.EnabledChanged(mb);
            }
        }
    }
}
