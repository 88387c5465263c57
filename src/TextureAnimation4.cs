/*
 * Plays named texture sequences on one material slot, switched by a CharAni on a parent that calls
 * the registered PlayAni. Awake parses each clip's comma-separated texture indices and frame
 * counts, then picks the material. Start registers only if Awake set m_isInit, which needs more
 * than one texture and a renderer, and OnDestroy unregisters the same delegate. Nothing plays
 * until PlayAni is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextureAnimation4 : MonoBehaviour {

    public int m_MatIndex;
    public string[] m_AniName;
    public Texture[] m_Texture;
    public string[] m_AniFrame;
    public string[] m_AniTextureIndex;

    Dictionary<int, float[]> m_FrameDic = new Dictionary<int, float[]>();
    Dictionary<int, int[]> m_IndexDic = new Dictionary<int, int[]>();

    int[] m_PlayIndex;
    float[] m_PlaySecond;

    int m_NowIndex;
    Material m_Mat;
    bool m_isInit;

    void Awake() {
        if (m_Texture == null)
            return;

        if (m_AniName.Length != m_AniFrame.Length || m_AniName.Length != m_AniTextureIndex.Length)
            return;

        string[] temp;
        float Speed = 0.033333335f;

        for (int i = 0; i < m_AniName.Length; i++) {
            // Every clip needs non-empty lists, because each piece goes through int.Parse or
            // float.Parse. Unlike ParticleAnimation, there is no separate case for an empty entry.
            temp = m_AniTextureIndex[i].Split(',');

            int[] TempInt = new int[temp.Length];
            for (int n = 0; n < TempInt.Length; n++) {
                TempInt[n] = int.Parse(temp[n]);
            }
            m_IndexDic.Add(i, TempInt);

            temp = m_AniFrame[i].Split(',');

            float[] tempFrame = new float[temp.Length];
            for (int n = 0; n < tempFrame.Length; n++) {
                tempFrame[n] = float.Parse(temp[n])* Speed;
            }
            m_FrameDic.Add(i, tempFrame);
        }
        
        if (m_Texture.Length > 1) {
            MeshRenderer tempRenderer = GetComponent<MeshRenderer>();
            if (tempRenderer != null) {
                m_Mat = tempRenderer.materials[m_MatIndex];

                m_isInit = true;
                return;
            }

            SkinnedMeshRenderer tempSkinned = GetComponent<SkinnedMeshRenderer>();
            if (tempSkinned != null) {
                m_Mat = tempSkinned.materials[m_MatIndex];

                m_isInit = true;
                return;
            }
        }
        else if (m_Texture.Length == 1) {
            MeshRenderer tempRenderer = GetComponent<MeshRenderer>();
            if (tempRenderer != null) {
                m_Mat = tempRenderer.materials[m_MatIndex];
                m_Mat.mainTexture = m_Texture[0];
                return;
            }

            SkinnedMeshRenderer tempSkinned = GetComponent<SkinnedMeshRenderer>();
            if (tempSkinned != null) {
                m_Mat = tempSkinned.materials[m_MatIndex];
                m_Mat.mainTexture = m_Texture[0];
                return;
            }
        }
    }

    void Start() {
        if(m_isInit) {
            CharAni TempCharAni = GetComponentInParent<CharAni>();
            if(TempCharAni != null) {
                TempCharAni.AddAniMehod(PlayAni);
            }
        }
    }

    void OnDestroy() {
        if (m_isInit) {
            CharAni TempCharAni = GetComponentInParent<CharAni>();
            if (TempCharAni != null) {
                TempCharAni.RemoveAniMethod(PlayAni);
            }
        }
    }
   
    void PlayAni(string _aniName) {
        // An unknown name still cancels the pending step, so the current texture stays on screen.
        CancelInvoke("NextAni");

        int TempIndex = -1;
        for (int i = 0; i < m_AniName.Length; i++) {
            if (m_AniName[i] == _aniName) {
                TempIndex = i;
                break;
            }
        }

        if (TempIndex != -1) {
            m_NowIndex = 0;
            m_PlayIndex = m_IndexDic[TempIndex];
            m_PlaySecond = m_FrameDic[TempIndex];

            NextAni();
        }
    }

    void NextAni() {
        m_Mat.mainTexture = m_Texture[m_PlayIndex[m_NowIndex]];
        // A clip's frame list must be at least as long as its index list. Indices "0,1,2,1" with
        // frames "3,3,3,3" show textures 0, 1, 2 and 1 for 0.1 s each, looping.
        Invoke("NextAni", m_PlaySecond[m_NowIndex]);
        m_NowIndex++;
        if (m_NowIndex >= m_PlayIndex.Length) {
            m_NowIndex = 0;
        }
    }
}
