// Stand-in for the Unity engine (UnityEngine.Events): src/ only imports the namespace; the callback type it holds.
// Written from the callers in src/, not from Unity.

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
