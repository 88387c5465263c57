using UnityEngine;
using System.Collections;

/// <summary>
/// The team survival classic mode: the classic missions, judged and scored as in the classic
/// mode, with two teams on the team board (ScoreManager_Classic_TS) and the team characters of
/// CharManager_Classic_TS. A player knocked out of a round (EventHub.OutPlayer) watches until the
/// next round starts: the mission after a completed round announces EventHub.NewRound, which
/// brings everyone back in. The result screen shows both teams and the winner.
/// </summary>
public class InGameManager_Classic_TS : InGameManager_Classic
{
    protected CharManager_Classic_TS m_CharMgr_TS = null;
    protected ScoreManager_Classic_TS m_ScoreMgr_TS = null;

    bool m_isOut = false;
    bool m_isRoundComplete = false;

    protected override void Awake()
    {
        m_ScreenHalf = Screen.width / 2f;
        m_Mode = SceneManager.GameMode;
        m_isInputEnd = true;

        m_Keynote = FindObjectOfType<KeynoteBar_Classic>();
        m_Ready = FindObjectOfType<Ready_Classic>();

        m_patternManager = new PatternManager_Classic(PlayerPrefs.GetInt("MusicID"));
        m_LuckyCoinContainMissionList = m_patternManager.GetLuckyCoinContainMission();
        m_NowPlayMusic = SoundManager.MusicInfoTable.GetMusicInfo(m_patternManager.m_Keynote.ID, GAMEMODE.INDIVIDUAL_CLASSIC);
        SoundManager.Inst.SetBGM(m_NowPlayMusic);

        // The same tempo rules as the classic mode: camera speed around 140 BPM, clamped to 0.5
        // and 2, and the lead time in beats.
        m_BPM = m_patternManager.m_Keynote.BPM;
        m_CamSpeed = Mathf.Clamp(m_BPM >= 140 ? 1 + (m_BPM - 140) / 200 : 1 + (m_BPM - 140) / 140, 0.5f, 2f);
        m_BPMLevel += m_BPM / 120;
        if (m_BPM < 2)
        {
            m_BPM = 2;
        }
        m_BeatTerm = 60f / m_BPM;
        EventHub.SetBPM(m_BPM, m_BPMLevel);

        int count = m_patternManager.m_Keynote.Count;
        m_DanceNum = new int[count];
        m_SuccessNum = new int[count];
        m_FailNum = new int[count];
        if (count > 0)
        {
            m_DanceNum[0] = Random.Range(1, 11);
            m_SuccessNum[0] = Random.Range(1, 11);
            m_FailNum[0] = Random.Range(1, 3);
            m_Key.Add(0, PatternUpdate(0));
        }
        for (uint i = 1; i < count; i++)
        {
            m_Key.Add(i, PatternUpdate(i));
            // No dance or success move repeats the previous mission's.
            do
            {
                m_DanceNum[i] = Random.Range(1, 11);
            } while (m_DanceNum[i] == m_DanceNum[i - 1]);
            do
            {
                m_SuccessNum[i] = Random.Range(1, 11);
            } while (m_SuccessNum[i] == m_SuccessNum[i - 1]);
            m_FailNum[i] = Random.Range(1, 3);
        }

        m_CharMgr_TS = FindObjectOfType<CharManager_Classic_TS>();
        m_CharMgr_TS.Init(PatternManager, m_FailNum);

        m_ScoreMgr_TS = FindObjectOfType<ScoreManager_Classic_TS>();
        m_IsTotalScore = false;

        EventHub.Inst.OnNotifyLatency += NotifyLatency;
        EventHub.Inst.OnOutPlayer += OutPlayer;
        EventHub.Inst.OnRoundComplete += RoundComplete;

        StartCoroutine(LoadingCheck());
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventHub.Inst.OnOutPlayer -= OutPlayer;
        EventHub.Inst.OnRoundComplete -= RoundComplete;
        if (m_CharMgr_TS != null)
        {
            Destroy(m_CharMgr_TS.gameObject);
        }
    }

    void OutPlayer()
    {
        m_isOut = true;
    }

    void RoundComplete()
    {
        m_isRoundComplete = true;
    }

    protected override IEnumerator LoadingCheck()
    {
        while (SoundManager.Inst.isLoading)
        {
            yield return null;
        }
        while (m_CharMgr_TS.Loading)
        {
            yield return null;
        }
        while (m_Net == null)
        {
            yield return null;
        }
        while (m_CharMgr_TS.Loading_Dance)
        {
            yield return null;
        }
        if (!PlayerInfo.Inst.m_OnCharacterOnOff)
        {
            m_CharMgr_TS.InactiveCharacters();
        }
        while (!SoundManager.Inst.IsReadyToPlay())
        {
            yield return null;
        }

        m_Net.Ping();
        while (m_latency == null)
        {
            yield return null;
        }
        // Loading stops and reports no connection when the start time has been missed.
        if (TimeManager.CorrectPlayTime(m_latency, 0) > 1)
        {
            EventHub.NetConnect(false);
            yield break;
        }
        // Every client of the room starts together at the agreed time.
        while (TimeManager.Compare(m_latency))
        {
            yield return null;
        }

        m_CharMgr_TS.ImplementRemoveUser();
        Invoke("StartGame", 2f);
    }

    /// <summary> The classic start without the spotlight, which the team scene does not make. </summary>
    public override void StartGame()
    {
        m_NowLoading = false;
        StartCamera();
        SoundManager.Inst.PlayMusic_Ingame();
        m_PlayStartTime = Time.realtimeSinceStartup;
        m_keystartCoroutine = StartCoroutine(KeyStart());
        m_timelineCoroutine = StartCoroutine(Timeline());
        Invoke("EndGame", m_NowPlayMusic.Time);
        m_isStartGame = true;
    }

    /// <summary>
    /// The classic mission, danced by the team characters. The first mission after a completed
    /// round starts the new round.
    /// </summary>
    protected override IEnumerator Mission()
    {
        if (m_isRoundComplete)
        {
            m_isRoundComplete = false;
            m_isOut = false;
            EventHub.NewRound(true);
        }

        m_TempSycn += m_BeatTerm;
        while (PlayLength < m_TempSycn)
        {
            yield return null;
        }
        if (!m_PauseSkip)
        {
            m_Keynote.EnableKeynoteBar(true);
        }
        if (!m_isStartMission)
        {
            FirstMissionStart();
        }

        m_TempSycn += m_BeatTerm * 2.7f;
        while (PlayLength < m_TempSycn)
        {
            yield return null;
        }
        m_CharMgr_TS.Dance(m_NowDouble, m_DanceNum[m_NowMission]);

        // Slots 0 to 3, then 4 to 7 in a double mission, each window one beat after the last.
        int slotCount = m_NowDouble ? 8 : 4;
        for (int i = 0; i < slotCount; i++)
        {
            m_isInputEnd = false;
            m_TempSycn += (i == 0) ? m_BeatTerm * 0.3f : m_BeatTerm * Pre_InputTime;
            while (PlayLength < m_TempSycn)
            {
                yield return null;
            }

            m_Keynote.StartBeat(m_NowSlot, m_KeyPattern[m_NowSlot].IsSpace);
            if (m_NowDouble && i < 4)
            {
                m_Keynote.NextKeynote(m_NowSlot, m_KeyPattern[m_NowSlot + 4]);
            }

            m_TempSycn += m_BeatTerm * Revision_InputTime;
            while (PlayLength < m_TempSycn)
            {
                yield return null;
            }
            EndBeat();
        }

        // Judging waits a further 0.15 beat so late input is locked out first.
        m_TempSycn += m_BeatTerm * Pre_InputTime;
        while (PlayLength < m_TempSycn)
        {
            yield return null;
        }
        m_isInputEnd = true;
        MissionJudge(m_NowDouble);
    }

    protected override IEnumerator DancePlay()
    {
        m_TempSycn += m_BeatTerm;
        while (PlayLength < m_TempSycn)
        {
            yield return null;
        }
        m_TempSycn += m_BeatTerm * 2.7f;
        while (PlayLength < m_TempSycn)
        {
            yield return null;
        }
        m_CharMgr_TS.Dance(m_NowDouble, m_DanceNum[m_NowMission]);
    }

    /// <summary>
    /// A player who is out of the round only hears the snap; nothing is judged.
    /// </summary>
    protected override void InputCtrl(INGAMECTRL_CLASSIC _ctrl)
    {
        if (m_isOut)
        {
            SoundManager.Inst.PlaySE(eSoundEffect.SE_Snap);
            return;
        }
        base.InputCtrl(_ctrl);
    }

    protected override IEnumerator Quit()
    {
        EventHub.FeverTime(false);

        UIManager.Inst.CreateUI(UITYPE.GAMERESULT);
        while (!UIManager.Inst.Loaded(UITYPE.GAMERESULT))
        {
            yield return Yielders.EndOfFrame;
        }

        GameResult temp = UIManager.Inst.UIObj(UITYPE.GAMERESULT).GetComponent<GameResult>();
        temp.SetMode(m_Mode);
        while (!temp.IsActive)
        {
            yield return Yielders.EndOfFrame;
        }

        // The result screen is filled only after the server result has arrived.
        while (!m_ScoreMgr_TS.m_isRecvResult)
        {
            yield return Yielders.EndOfFrame;
        }

        temp.Setting(m_ScoreMgr_TS.m_TeamAResult, m_ScoreMgr_TS.m_TeamBResult, m_Wow, m_Cool, m_Normal, m_Bad, m_Miss, m_MaxCombo, m_ScoreMgr_TS.m_WinnerTeam);

        GotoNextScene();
    }
}
