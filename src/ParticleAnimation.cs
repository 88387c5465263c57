/*
 * Plays looping sequences of child particle systems for named animations, read from parallel
 * inspector string arrays. Awake turns each comma-separated entry into particle indices and delays
 * in seconds. Start registers PlayAni with a CharAni on a parent so that object can drive it, then
 * starts "Stand2". NextAni reschedules itself with Invoke, so only the CancelInvoke in PlayAni
 * stops a running loop.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class ParticleAnimation : MonoBehaviour {
    public string[] m_AniName;
    public ParticleSystem[] m_Particle;
    public string[] m_Index;
    public string[] m_Frame;
    Dictionary<int, float[]> m_FrameDic = new Dictionary<int, float[]>();
    Dictionary<int, int[]> m_IndexDic = new Dictionary<int, int[]>();

    int[] m_PlayIndex;
    float[] m_PlaySecond;
    int m_NowIndex;
    bool m_isInit;

    void Awake() {
        if (m_Particle.Length == 0)
            return;

        // The name, index and frame arrays must all be the same length. If they are not, nothing
        // is parsed and m_isInit stays false, so PlayAni is never registered with CharAni.
        if (m_AniName.Length != m_Index.Length || m_AniName.Length != m_Frame.Length)
            return;

        string[] temp;
        // Frame counts are turned into seconds at 30 per second, so a frame value of 15 gives 15 ×
        // 0.0333 = 0.5 s.
        float Speed = 0.033333335f;

        for (int i = 0; i < m_AniName.Length; i++) {
            if (m_Index[i] != string.Empty) {
                temp = m_Index[i].Split(',');

                int[] tempInt = new int[temp.Length];
                for (int n = 0; n < tempInt.Length; n++) {
                    tempInt[n] = int.Parse(temp[n]);
                }
                m_IndexDic.Add(i, tempInt);
            }
            else {
                // An empty entry stores null, and PlayAni treats that as a clip that only stops
                // every particle.
                m_IndexDic.Add(i, null);
            }

            if (m_Frame[i] != string.Empty) {
                temp = m_Frame[i].Split(',');

                float[] tempFrame = new float[temp.Length];
                for (int n = 0; n < tempFrame.Length; n++) {
                    tempFrame[n] = float.Parse(temp[n]) * Speed;
                }
                m_FrameDic.Add(i, tempFrame);
            }
            else {
                m_FrameDic.Add(i, null);
            }
        }

        m_isInit = true;
    }

    void Start () {
        if (m_isInit) {
            CharAni TempCharAni = GetComponentInParent<CharAni>();
            if (TempCharAni != null) {
                TempCharAni.AddAniMehod(PlayAni);
            }
        }

        PlayAni("Stand2");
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
        // Cancelling first stops a previous clip's pending NextAni from running alongside the new
        // clip.
        CancelInvoke("NextAni");

        StopAllParticle();

        m_NowIndex = 0;
        int TempIndex = -1;
        for (int i = 0; i < m_AniName.Length; i++) {
            if (m_AniName[i] == _aniName) {
                TempIndex = i;
                break;
            }
        }

        if (TempIndex != -1) {
            m_PlayIndex = m_IndexDic[TempIndex];
            m_PlaySecond = m_FrameDic[TempIndex];

            if (m_PlayIndex != null && m_PlaySecond != null) {
                NextAni();
            }
        }
    }

    void StopAllParticle() {
        for (int i = 0; i < m_Particle.Length; i++) {
            if (m_Particle[i] != null) {
                m_Particle[i].Stop();
            }
        }
    }

    void NextAni() {
        // An index of -1 is a step that plays nothing but still waits. The wait after a step uses
        // the next step's frame value. For indices "0,-1,1" with frames "10,20,30", it plays
        // particle 0, waits 0.667 s, skips a step, waits 1 s, plays particle 1, waits 0.333 s,
        // then repeats.
        if (m_PlayIndex[m_NowIndex] != -1) {
            ParticleSystem TempParticle = m_Particle[m_PlayIndex[m_NowIndex]];
            if (TempParticle != null) {
                TempParticle.Play();
            }
        }
        m_NowIndex++;
        if (m_NowIndex >= m_PlayIndex.Length) {
            m_NowIndex = 0;
        }
        Invoke("NextAni", m_PlaySecond[m_NowIndex]);
    }
}
