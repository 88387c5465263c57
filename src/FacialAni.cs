/*
 * Drives a character's facial expression by stepping through timed frame lists from EmotionManager
 * and sending each frame's facial name to a FaceTexture. Normal mode plays one of three random
 * Stand lists, or clips chosen by PlayAni with ride and dual-ride name prefixes. Fixed mode stops
 * Update from advancing, and Premium mode runs a separate looping list. Both lists advance in
 * Update, but only the one matching the current mode changes the face. SetFaceTexture and
 * SetFaceTexture_Premium set the figure and the FaceTexture that the other methods use.
 */
using UnityEngine;
using System.Collections.Generic;


public class FacialAni : MonoBehaviour {
    List<FacialAnimation> m_PlayList;
    string m_NowFacial = "normal";
    FaceTexture m_FaceTex;
    FIGURE m_Figure;
    string m_PremiumFixed = string.Empty;
    bool m_Loop;
    enum FacialAniType
    {
        None,
        Normal,
        Fixed,
        Premium
    }
    FacialAniType m_AniType = FacialAniType.None;
    float m_UpdateTime = 0f;
    int m_AniIndex = 0;

    string m_RideName = string.Empty;
    float m_AniSpeed = 1f;
    void Update()
    {
        if (m_AniType == FacialAniType.Fixed)
            return;

        if (m_PlayList != null && m_PlayList.Count != 0)
        {
            m_UpdateTime -= Time.deltaTime;
            // When the current frame's time runs out the index advances. Past the end, a looping
            // list restarts at zero, while a one-shot list falls back to Normal, which may swap in
            // a Stand list before index zero is read.
            if (m_UpdateTime <= 0f)
            {            
                m_AniIndex++;
                if (m_PlayList.Count <= m_AniIndex)
                {
                    if (m_Loop == true)
                    {
                        m_AniIndex = 0;
                    }
                    else
                    {
                        Normal();
                        m_AniIndex = 0;
                    }
                }
                // Frame durations are divided by the speed, so a 0.5 second frame at speed 2 lasts
                // 0.25 seconds; PlayAni sets the first frame's time without this scaling.
                m_UpdateTime = m_PlayList[m_AniIndex].Time / m_AniSpeed;
                if (m_AniType == FacialAniType.Normal)
                {
                    m_NowFacial = m_PlayList[m_AniIndex].FacialType;
                    m_FaceTex.PlayAni(m_NowFacial);
                }
            }
        }
        // The premium list always loops and keeps its own timer and index, so it runs alongside
        // the normal list.
        if (m_PlayList_Premium != null && m_PlayList_Premium.Count != 0)
        {
            m_UpdateTime_Premium -= Time.deltaTime;
            if (m_UpdateTime_Premium <= 0f)
            {
                m_AniIndex_Premium++;
                if (m_PlayList_Premium.Count <= m_AniIndex_Premium)
                {
                    m_AniIndex_Premium = 0;
                }
                m_UpdateTime_Premium = m_PlayList_Premium[m_AniIndex_Premium].Time / m_AniSpeed;
                if (m_AniType == FacialAniType.Premium)
                {
                    m_NowFacial = m_PlayList_Premium[m_AniIndex_Premium].FacialType;
                    m_FaceTex.PlayAni(m_NowFacial);
                }
            }
        }
    }

    List<FacialAnimation> m_PlayList_Premium;
    float m_UpdateTime_Premium = 0f;
    int m_AniIndex_Premium = 0;
    // ====================== 프리미엄용
    public void SetFaceTexture_Premium(FIGURE _figure, FaceTexture _ft, string _premium)
    {
        m_Figure = _figure;
        m_FaceTex = _ft;
        m_PremiumFixed = _premium;
        m_AniType = FacialAniType.Premium;
        m_PlayList_Premium = EmotionManager.Inst.GetFacialAni_Premium(m_Figure, m_PremiumFixed);
        m_AniSpeed = 1;
        // With no premium list for this name, the face falls back to Normal, which returns at once
        // because the mode is now Premium.
        if (m_PlayList_Premium != null)
        {
            m_NowFacial = m_PlayList_Premium[0].FacialType;
            m_FaceTex.PlayAni(m_NowFacial);
            m_Loop = true;
            m_UpdateTime_Premium = m_PlayList_Premium[0].Time;
            m_AniIndex_Premium = 0;
        }
        else
        {
            Normal();
        }
    }
    // ======================
    public void SetFaceTexture(FIGURE _figure, FaceTexture _ft)
    {
        m_AniType = FacialAniType.Normal;
        m_Figure = _figure;
        m_FaceTex = _ft;
        Normal();
    }
    public void SetFixedAni(FIGURE _figure, FaceTexture _ft)
    {
        m_AniType = FacialAniType.Fixed;
        m_AniSpeed = 1;
    }
    public void PlayAni(string _AniType, string _dualRide, float _aniSpeed = 1, bool _isLoop = false, bool _isRideAni = false)
    {
        if (m_Figure == FIGURE.NONE)
            return;

        m_AniSpeed = _aniSpeed;
        // Ride clips look up the ride name plus the clip name first, and fall back to the plain
        // clip name.
        if (_isRideAni == true)
        {
            m_PlayList = EmotionManager.Inst.GetFacialAni(m_Figure, m_RideName + _AniType);
            if (m_PlayList == null)
                m_PlayList = EmotionManager.Inst.GetFacialAni(m_Figure, _AniType);
        }
        else if (_dualRide != string.Empty)
        {
            // For a dual ride, Normal maps to the dual-ride name plus Stand1. A dual-ride list
            // that is found always loops, while the plain-name fallback keeps the caller's loop
            // flag.
            if (_AniType == "Normal")
            {
                m_PlayList = EmotionManager.Inst.GetFacialAni(m_Figure, _dualRide + "Stand1");
            }
            else
            {
                m_PlayList = EmotionManager.Inst.GetFacialAni(m_Figure, _dualRide + _AniType);
            }
            if (m_PlayList == null)
                m_PlayList = EmotionManager.Inst.GetFacialAni(m_Figure, _AniType);
            else
                _isLoop = true;
        }
        else
        {
            m_PlayList = EmotionManager.Inst.GetFacialAni(m_Figure, _AniType);
        }

        // In Normal mode the first frame is shown at once. In other modes the list only starts its
        // timer, and Update changes the face from it only in Normal mode.
        if (m_AniType == FacialAniType.Normal)
        {
            if (m_PlayList == null)
            {
                Normal();
            }
            else
            {
                m_Loop = _isLoop;
                m_UpdateTime = m_PlayList[0].Time;
                m_AniIndex = 0;
                m_NowFacial = m_PlayList[0].FacialType;
                m_FaceTex.PlayAni(m_NowFacial);
            }
        }
        else
        {
            if (m_PlayList != null)
            {
                m_Loop = _isLoop;
                m_UpdateTime = m_PlayList[0].Time;
                m_AniIndex = 0;
            }
        }
    }
    public void Normal()
    {
        if (m_AniType != FacialAniType.Normal)
            return;
        // While a ride name is set, Normal does nothing, so the ride's list keeps playing until
        // UnsetRideName clears it.
        if (m_RideName != string.Empty)
            return;

        m_AniSpeed = 1f;
        if (m_Figure == FIGURE.NONE)
        {
            m_FaceTex.PlayAni("normal");
            return;
        }
        // Random.Range with ints excludes the upper bound, so this picks Stand1, Stand2 or Stand3.
        m_PlayList = EmotionManager.Inst.GetFacialAni(m_Figure, "Stand" + Random.Range(1, 4));
        if (m_PlayList != null)
        {
            m_Loop = true;
            m_AniIndex = 0;
            m_NowFacial = m_PlayList[0].FacialType;
            m_FaceTex.PlayAni(m_NowFacial);
        }
        else
            m_FaceTex.PlayAni("normal");
    }

    public void SetRideName(string _rideName)
    {
        m_RideName = _rideName;
    }
    public void UnsetRideName()
    {
        m_RideName = string.Empty;
        Normal();
    }
}
