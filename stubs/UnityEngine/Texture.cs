// Stand-in for the Unity engine (UnityEngine): base of the textures: a size and no picture. Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public class Texture : Object
    {
        // A blank placeholder asset, 2 x 2 pixels.
        public Texture() { width = 2; height = 2; }

        public int width { get; set; }
        public int height { get; set; }
    }
}
