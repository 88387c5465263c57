/*
 * Cycles the material of a MeshRenderer, or else a SkinnedMeshRenderer, through textures, showing
 * each one for its own frame count at 30 per second. With one texture it assigns that texture once
 * and removes itself. With a null texture array, mismatched lengths or no renderer, it does
 * nothing.
 */
using UnityEngine;

public class TextureAnimation : MonoBehaviour {

    public int[] m_Frame;
    float[] m_Second;

    public Texture[] m_Texture;

    int m_NowIndex;
    Material m_Mat;

    void Awake() {
        if (m_Texture == null)
            return;

        // m_Frame needs exactly one entry per texture.
        if (m_Texture.Length != m_Frame.Length)
            return;

        if (m_Texture.Length > 1) {
            MeshRenderer tempRenderer = GetComponent<MeshRenderer>();
            if (tempRenderer != null) {
                m_Mat = tempRenderer.material;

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
                m_Mat = tempSkinned.material;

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
                m_Mat = tempRenderer.material;
                m_Mat.mainTexture = m_Texture[0];
                Destroy(this);
                return;
            }

            SkinnedMeshRenderer tempSkinned = GetComponent<SkinnedMeshRenderer>();
            if (tempSkinned != null) {
                m_Mat = tempSkinned.material;
                m_Mat.mainTexture = m_Texture[0];
                Destroy(this);
                return;
            }
        }
    }

    void NextAni() {
        m_Mat.mainTexture = m_Texture[m_NowIndex];
        // The delay is the current texture's own duration. Frames {3,6} show texture 0 for 0.1 s
        // and texture 1 for 0.2 s, then the loop repeats.
        Invoke("NextAni", m_Second[m_NowIndex]);
        m_NowIndex++;
        if (m_NowIndex >= m_Texture.Length) {
            m_NowIndex = 0;
        }
    }
}
