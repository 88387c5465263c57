/*
 * Drives a quiz survival match over the network. Awake creates one component each for quiz, ping,
 * latency, ready, game end and quiz event info, and OnDestroy disposes all of them. The public
 * methods forward player actions such as the current index, the answer and the lucky number to the
 * quiz component, which is handed this scenario through SetScript. The public delegate fields
 * carry quiz events to listeners. Ping measures round-trip time and then sends it as latency, held
 * back until ten seconds after game start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetScenario_QuizSurvival : NetScenario
{
    NetComponent_QuizSurvival           m_Quiz;
    NetComponent_Ping                   m_Ping;
    NetComponent_Latency                m_Latency;
    NetComponent_Ready                  m_Ready;
    NetComponent_IngameEnd              m_End;
    NetComponent_RecvQuizEventInfo      m_EventInfo;

    public DelegateQuizInit             delegateQuizInit;
    public DelegateNowQuizIndex         delegateNowQuizIndex;
    public DelegateDecision             delegateDecision;
    public DelegateTurnResult           delegateTurnResult;
    public DelegateResult               delegateResult;
    public DelegateQuizLuckyNumResult   delegateQuizLuckyNumResult;
    public DelegateResultStatistics     delegateResultStatistics;
    public DelegateQuizStart            delegateQuizStart;

    #region 초기화 및 해제
    void Awake()
    {
        //Quiz Script 사용
        m_Quiz      = new NetComponent_QuizSurvival();
        // The quiz component receives this scenario, which gives it access to the public delegate
        // fields below.
        m_Quiz.SetScript(this);
                
        m_Ping      = new NetComponent_Ping();
        m_Latency   = new NetComponent_Latency();
        m_Ready     = new NetComponent_Ready();
        m_End       = new NetComponent_IngameEnd();
        m_EventInfo = new NetComponent_RecvQuizEventInfo();
    }

    void OnDestroy()
    {
        m_Quiz.Dispose();
        m_Ping.Dispose();
        m_Latency.Dispose();
        m_Ready.Dispose();
        m_End.Dispose();
        m_EventInfo.Dispose();
    }
    #endregion


    #region 인게임 시작
    
    public void Init()
    {
        m_Quiz.Init();
    }
    #endregion 


    #region 현재 문제번호
    public void NowQuizIndex(byte _index)
    {
        m_Quiz.NowQuizIndex(_index);
    }
    #endregion


    #region 정답 제출
    public void Decision(string rightAnswer)
    {
        m_Quiz.Decision(rightAnswer);
    }
    #endregion


    #region 핑
    public void Ping()
    {
        StartCoroutine(CheckPing());
    }
    #endregion


    #region 행운의 숫자 요청
    public void SelectLuckNum(int _num)
    {
        m_Quiz.SelectLuckNum(_num);
    }
    #endregion


    #region 핑 체크 후 지연시간 쏘기
    IEnumerator CheckPing()
    {
        m_Ping.PingCheck();
        // Polls at each frame end until the ping component flags its measurement as done;
        // m_Ping.ping is read only after that.
        while (!m_Ping.m_CheckComplete)
        {
            yield return Yielders.EndOfFrame;
        }

        //싱글 게임이거나 게임을 시작하지 않았다면 바로 보냄
        if (PlayerPrefs.GetInt("SingleGame") == 1 || !PlayerPrefsManager.HasStartTime())
        {
            Latendcy_Send();
        }
        else
        {
            // A negative sec, or a value of 10 or more, sends at once, while anything below 10
            // delays the send. Example: sec 3.5 calls Latendcy_Send after 6.5 seconds.
            float sec = TimeManager.CorrectPlayTime(PlayerPrefsManager.GetStartTime(), 0f);

            if( 0 > sec)
            {
                Latendcy_Send();
            }
            else
            {
                if( 10.0f> sec)
                {
                    // Invoke finds the method by its name string, so renaming Latendcy_Send stops
                    // the delayed send without any compile error.
                    Invoke("Latendcy_Send", 10.0f - sec);
                }
                else
                {
                    Latendcy_Send();//바로 보냄.
                }
            }
        }
    }
    #endregion 


    #region 인게임 종료
    //유저가 게임을 끝낸다. ex)하트 0

    public void EndGame()
    {
        m_End.Stop();
    }
    #endregion


    #region 지연시간 보내기
    void Latendcy_Send()
    {
        // Sends the round-trip value that CheckPing last measured.
        m_Latency.Latency(m_Ping.ping);
    }
    #endregion

    public delegate void DelegateQuizInit       (byte quizCount, uint[] quizUID);
    public delegate void DelegateNowQuizIndex   (byte _nowIndex);
    public delegate void DelegateDecision       (bool _isSurvival, bool _isSuccess, uint Coupon);
    public delegate void DelegateTurnResult     (string answer, byte _quizIndex, uint _totalReward, uint _prize, uint _totalUser, uint _survivor, string _user1, string _user2, string _user3);
    public delegate void DelegateResult         (uint _totalReward, uint _prize, uint _totalUser, uint _survivor);
    public delegate void DelegateQuizLuckyNumResult(bool _isResult, uint _num);
    public delegate void DelegateResultStatistics( byte _quizIndex, uint _totalAnswer,Dictionary<string, uint> _answerCount);
    public delegate void DelegateQuizStart();
}
