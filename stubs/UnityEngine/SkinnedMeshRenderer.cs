// Stand-in for the Unity engine (UnityEngine): renderer of a mesh bent by bones; keeps its mesh and bones. Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }
}
