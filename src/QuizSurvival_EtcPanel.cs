/*
 * Runs a side panel of the quiz event through waiting, ready and result views and a countdown bar.
 * SetWaiting shows the total reward and the waiting texts, SetReady hides the quit button and
 * shows loading, and SetResult shows per-question marks and the won prize. SetTime stores a target
 * time and a length, picks the label format by the ready flag, draws once, and starts Progress.
 * Progress re-reads the remaining seconds every 0.2 s and redraws through ChangeProgress until
 * they reach zero. When a countdown that was not the ready one ends, the player leaves the waiting
 * room.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class QuizSurvival_EtcPanel : MonoBehaviour 
{
    public QuizSurvival_PanelReward m_Reward;
    public QuizSurvival_ResultAnswer m_Result;
    public GameObject m_Loading;
    public GameObject m_QuitButton;
    public UIProgressBar m_ProgressBar;
    public UILabel m_ProgressLabel;
    public UILabel m_Text;
    public UILabel m_Text2;

    /// <summary>
    /// Format text with two slots, minutes then seconds; SetTime chooses it by the ready flag.
    /// </summary>
    private string           m_ProgressSample = string.Empty;
    private float            m_MaxSecond;
    private float            m_NowSecond;
    private bool             m_isReady;
    private DateTime         m_TagetTime;


    public void SetWaiting(QuizEventInfo _info)
    {
        m_Reward.gameObject.SetActive( true );
        m_Result.gameObject.SetActive( false );
        m_Loading.SetActive( false );
        m_Reward.SetTotal( true );
        m_Reward.SetType( _info.RewardType );
        m_Reward.SetValue( _info.TotalReward );

        m_Text.text = TextManager.Inst.GetText( TextEnum.QuizEvent_Panel1 );
        m_Text2.text = TextManager.Inst.GetText( TextEnum.QuizEvent_Panel6 );
    }

    public void UpdateReward(QuizEventInfo _info)
    {
        m_Reward.SetType( _info.RewardType );
        m_Reward.SetValue( _info.TotalReward );
    }



    public void SetReady()
    {
        m_Text.text = TextManager.Inst.GetText( TextEnum.QuizEvent_Panel2 );
        m_Text2.text = string.Empty;
        m_QuitButton.SetActive( false );
        m_Loading.SetActive( true );
    }

    public void SetResult(List<bool> result, uint _prize)
    {
        m_Result.gameObject.SetActive( true );
        m_Result.SetResult( result );
        m_QuitButton.SetActive( true );
        m_Loading.SetActive( false );
        m_Reward.SetTotal( false );
        m_Reward.SetValue( _prize );
  
        m_Text.gameObject.SetActive( false );
        m_Text2.gameObject.SetActive( false );
    }



    public void SetTime(DateTime _TagetTime, float _maxSecond, bool _isReady)
    {
        m_MaxSecond      = _maxSecond;
        m_isReady        = _isReady;

        if(_isReady)
        {
            m_ProgressSample = TextManager.Inst.GetText( TextEnum.QuizEvent_Progress1 );
        }
        else
        {
            m_ProgressSample = TextManager.Inst.GetText( TextEnum.QuizEvent_Progress2 ); 
        }

        m_TagetTime = _TagetTime;
        // The negated TimeManager value is used as seconds left; zero or less means the countdown
        // has already ended, so Progress exits on its first check.
        m_NowSecond      = -TimeManager.CorrectPlayTime( m_TagetTime, 0.0f );

        ChangeProgress();
        StartCoroutine( Progress() );
    }


    // ----------------------------------------------------------------
    private IEnumerator Progress()
    {
        while(m_NowSecond > 0)
        {
            m_NowSecond = -TimeManager.CorrectPlayTime( m_TagetTime, 0.0f );
            ChangeProgress();

            yield return Yielders.GetSecond( 0.2f );
        }

        // Forced to zero so the last draw takes the ended branch even if the final read went
        // negative.
        m_NowSecond = 0;
        ChangeProgress();
        if(m_isReady == false)
        {
            PlayerInfo.Inst.LeaveWaitingRoom();
        }
    }


    private void ChangeProgress()
    {
        if(m_NowSecond > 0.0f)
        {
            // E.g. 125 s left of a 300 s maximum gives a bar of 1 - 125/300 ≈ 0.58 and format
            // arguments 2 and 5.
            m_ProgressBar.value = 1.0f - (m_NowSecond / m_MaxSecond);
            m_ProgressLabel.text = string.Format( m_ProgressSample, (int)(m_NowSecond / 60.0f), (int)(m_NowSecond % 60.0f) ); 
        }
        else
        {
            m_ProgressBar.value = 1.0f;
            m_ProgressLabel.text = string.Empty;
        
            m_Text.text = TextManager.Inst.GetText( TextEnum.QuizEvent_Panel7 );
        }
    
    }
}
