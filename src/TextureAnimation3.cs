/*
 * Cycles one material slot through a playback order of texture indices, so a texture can repeat or
 * be skipped. Setup happens in Start rather than Awake. Frame counts pair with the playback order,
 * not with the textures.
 */
using UnityEngine;

public class TextureAnimation3 : MonoBehaviour {

    public Texture[] m_Texture;
    public int[] m_Frame;
    public int[] m_PlayTextureIndex;

    float[] m_Second;

    public int m_MatIndex;

    int m_NowIndex;
    Material m_Mat;

    void Start() {
        if (m_Texture == null)
            return;

        // Only the order and frame arrays must match in length. The texture array may have a
        // different length.
        if (m_PlayTextureIndex.Length != m_Frame.Length)
            return;

        // Only the texture count decides between looping and a single fixed texture, so with one
        // texture the playback order is ignored.
        if (m_Texture.Length > 1) {
            MeshRenderer tempRenderer = GetComponent<MeshRenderer>();
            if (tempRenderer != null) {
                m_Mat = tempRenderer.materials[m_MatIndex];

                m_Second = new float[m_Frame.Length];
                float Speed = 0.033333335f;
                for (int i = 0; i < m_Frame.Length; i++) {
                    m_Second[i] = m_Frame[i] * Speed;
                }

                NextAni();
                return;
            }

            SkinnedMeshRenderer tempSkinned = GetComponent<SkinnedMeshRenderer>();
            if (tempSkinned != null) {
                m_Mat = tempSkinned.materials[m_MatIndex];

                m_Second = new float[m_Frame.Length];
                float Speed = 0.033333335f;
                for (int i = 0; i < m_Frame.Length; i++) {
                    m_Second[i] = m_Frame[i] * Speed;
                }

                NextAni();
                return;
            }
        }
        else if (m_Texture.Length == 1) {
            MeshRenderer tempRenderer = GetComponent<MeshRenderer>();
            if (tempRenderer != null) {
                m_Mat = tempRenderer.materials[m_MatIndex];
                m_Mat.mainTexture = m_Texture[0];
                Destroy(this);
                return;
            }

            SkinnedMeshRenderer tempSkinned = GetComponent<SkinnedMeshRenderer>();
            if (tempSkinned != null) {
                m_Mat = tempSkinned.materials[m_MatIndex];
                m_Mat.mainTexture = m_Texture[0];
                Destroy(this);
                return;
            }
        }
    }

    void NextAni() {
        // Every order entry must be a valid texture index. Textures {A,B}, order {0,1,0} and
        // frames {2,2,4} show A for 0.067 s, B for 0.067 s and A for 0.133 s, then repeat.
        m_Mat.mainTexture = m_Texture[m_PlayTextureIndex[m_NowIndex]];
        Invoke("NextAni", m_Second[m_NowIndex]);
        m_NowIndex++;
        if (m_NowIndex >= m_PlayTextureIndex.Length) {
            m_NowIndex = 0;
        }
    }
}
