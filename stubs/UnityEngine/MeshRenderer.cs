// Stand-in for the Unity engine (UnityEngine): renderer of a MeshFilter's mesh; nothing is drawn. Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
