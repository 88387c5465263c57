// Stand-in for the Unity engine (UnityEngine): a 2D texture: its size and no picture. Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // A blank placeholder asset (see Texture).
        internal Texture2D() { }
    }
}
