// Stand-in for the Unity engine (UnityEngine): a texture a camera could draw into; keeps its size. Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public int depth { get; set; }
        public bool IsCreated() { return m_Created; }
        public bool Create() { m_Created = true; return true; }
        public void Release() { m_Created = false; }

        bool m_Created;
    }
}
