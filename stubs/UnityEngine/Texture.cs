// Stand-in for the Unity engine (UnityEngine): base of the textures: a size and no picture. Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public class Texture : Object
    {
        // A blank placeholder asset.
        public Texture() { }

        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
}
