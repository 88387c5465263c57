// Stand-in for the Unity engine (UnityStandardAssets.ImageEffects, the standard assets' image effects): the grayscale camera
// effect; keeps its ramp texture and offset. Nothing is drawn.
// Written from the callers in src/, not from Unity.

using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Grayscale : ImageEffectBase
    {
        public Texture textureRamp;

        public float rampOffset;
    }
}
