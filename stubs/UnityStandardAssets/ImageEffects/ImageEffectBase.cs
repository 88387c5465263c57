// Stand-in for the Unity engine (UnityStandardAssets.ImageEffects, the standard assets' image effects): base of a camera
// effect; keeps its shader and makes its material from it. Nothing is drawn.
// Written from the callers in src/, not from Unity.

using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ImageEffectBase : MonoBehaviour
    {
        public Shader shader;

        Material m_Material;

        // A material for the shader, made on first use.
        protected Material material
        {
            get
            {
                if (m_Material == null || m_Material.shader != shader) m_Material = new Material(shader);
                return m_Material;
            }
        }
    }
}
