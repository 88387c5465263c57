/*
 * Does the same texture cycling as TextureAnimation, but on one slot of a multi-material renderer
 * chosen by m_MatIndex, so the other materials keep their textures. MeshRenderer is tried before
 * SkinnedMeshRenderer. A single texture is assigned once and the component then removes itself.
 */
using UnityEngine;

public class TextureAnimation2 : MonoBehaviour {

    public int[] m_Frame;
    float[] m_Second;

    public Texture[] m_Texture;

    public int m_MatIndex;

    int m_NowIndex;
    Material m_Mat;

    void Awake() {
        if (m_Texture == null)
            return;

        if (m_Texture.Length != m_Frame.Length)
            return;

        if (m_Texture.Length > 1) {
            MeshRenderer tempRenderer = GetComponent<MeshRenderer>();
            if (tempRenderer != null) {
                // m_MatIndex must fall within the renderer's materials array, or the indexing
                // throws.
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
        m_Mat.mainTexture = m_Texture[m_NowIndex];
        // Each texture stays for its own frame count divided by 30. Frames {30,15} give 1 s and
        // then 0.5 s before the loop repeats.
        Invoke("NextAni", m_Second[m_NowIndex]);
        m_NowIndex++;
        if (m_NowIndex >= m_Texture.Length) {
            m_NowIndex = 0;
        }
    }
}
