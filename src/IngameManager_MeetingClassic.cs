/*
 * Runs the classic rhythm game in meeting mode, where players take turns proposing to partners and
 * then play couple missions. Awake loads the song pattern, derives camera speed and beat length
 * from the BPM, and pre-rolls animation numbers for each mission. SetNetScenario requests meeting
 * setup, and its completion event centres the camera and starts loading. KeyStart then walks a
 * beat-based timeline and decides per mission whether the player plays or only watches.
 * MissionJudge grades each mission, MissionStart advances the four-step turn cycle, dance time
 * pauses that cycle, and EndGame hands over to a vote before Quit shows results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

///  메인 클래스.
public class IngameManager_MeetingClassic : InGameManager_Classic
{
    public uint m_NowMissionIndex;
    private CameraCtrl_Meeting m_CameraCtrl_Meeting;
    /// <summary>
    /// Set by EndGame; EndDanceTime reads it to decide whether to keep spotlights and whether to
    /// reset the dancing characters.
    /// </summary>
    private bool isEndGame;
    /// <summary>
    /// Handle of CheckMove_DanceTime, kept so EndDanceTime can stop it if dance time ends while
    /// characters are still moving.
    /// </summary>
    private Coroutine m_coroutine;
    private bool m_isDanceTimePlaying;
    /// <summary>
    /// The player's slot type, resolved from the player's UID in StartGame. It stays None until
    /// then, and while it is None no case in the player-type switches matches.
    /// </summary>
    public MeetingGenderType m_PlayerType = MeetingGenderType.None;
#region Property
    /// <summary>
    /// The turn state lives on the MeetingMode_UI singleton, so the UI and scripts such as the
    /// heart effect read the same value; this property only forwards to it.
    /// </summary>
    private MeetingTurn m_NowTurn
    {
        get { return MeetingMode_UI.Inst.m_NowTurn; }
        set { MeetingMode_UI.Inst.m_NowTurn = value; }
    }
    #endregion
#region WoW! MonoBehaviour 상속
    protected override void Awake()
    {
        // 현재모드 저장
        m_Mode = SceneManager.GameMode;
        m_isInputEnd         = true;   // 입력을 받을수있는 상태
        // 마이키들 Find
        m_Keynote            = FindObjectOfType<KeynoteBar_Classic>();
        m_Ready              = FindObjectOfType<Ready_Classic>();

        // 패턴매니저 생성 
        m_patternManager     = new PatternManager_Classic(PlayerPrefs.GetInt("MusicID"));

        // 키 체인지 미션 리스트 받아오기
        m_LuckyCoinContainMissionList = m_patternManager.GetLuckyCoinContainMission();

        // 노트 사운드 설정
        m_NowPlayMusic  = SoundManager.MusicInfoTable.GetMusicInfo(m_patternManager.m_Keynote.ID, GAMEMODE.INDIVIDUAL_CLASSIC);
        SoundManager.Inst.SetBGM(m_NowPlayMusic);  // 배경사운드 설정

        m_BPM                        = m_patternManager.m_Keynote.BPM;
                                               
        // Camera speed scales linearly around a 140 BPM baseline and is clamped to 0.5..2.0. For
        // example, 180 BPM gives 1 + 40/200 = 1.2, 100 BPM gives 1 - 40/140 ≈ 0.71, 400 BPM gives
        // 2.0 and 50 BPM gives 0.5. The clamps meet the linear parts at 340 and 70 BPM.
        float temp = m_BPM - 140;
        if (temp > 0)
        {
            if (temp > 200)
            {
                m_CamSpeed = 2.0f;
            }
            else
            {
                m_CamSpeed = 1f + (temp / 200f);
            }
        }
        else if (temp < 0)
        {
            if (temp < -70)
            {
                m_CamSpeed = 0.5f;
            }
            else
            {
                m_CamSpeed = 1f + (temp / 140f);
            }
        }
        else
        {
            m_CamSpeed = 1f;
        }
        DEBUG.Log("CamSpeed" + m_CamSpeed);
        // 난이도별 피버쌓이는정도
        m_BPMLevel                   += (m_BPM / 120f);
        
        // bpm 에 따른 세팅 변경
        if (m_BPM < 2) { m_BPM = 2; } // 디비 값에 2이하가 들어가면 노트가 안올라갈수있음으로 2로 초기화 시켜줌
        // Seconds per beat, so 120 BPM gives 0.5 s. The floor of 2 BPM keeps this at most 30 s;
        // the camera speed and BPM level above use the value from before that floor.
        m_BeatTerm                   = 60f / m_BPM;     // 4비트간의 길이
        // m_BPMLevel grew by BPM/120 above, so 120 BPM adds 1.0 and 180 BPM adds 1.5 to the level
        // published here.
        EventHub.SetBPM(m_BPM,m_BPMLevel);

        // 노트 설정
        m_DanceNum                   = new int     [m_patternManager.m_Keynote.Count];
        m_SuccessNum                 = new int     [m_patternManager.m_Keynote.Count];
        m_FailNum                    = new int     [m_patternManager.m_Keynote.Count];

        // Random.Range with ints excludes the upper bound, so dance and success numbers fall in
        // 1..10 and fail numbers in 1..2. Index 0 is filled first so the loop can compare each
        // later mission with the one before it; this needs the song to have at least one mission.
        m_DanceNum[0]                = UnityEngine.Random.Range(1, 11); //  1와 10 사이.
        m_SuccessNum[0]              = UnityEngine.Random.Range(1, 11); //  1와 10 사이.
        m_FailNum[0]                 = UnityEngine.Random.Range(1, 3);  //  1와 2 사이.

        // m_Key maps a mission index to its key pattern. Each index is added exactly once, since
        // Dictionary.Add throws on a duplicate key.
        m_Key.Add(0, PatternUpdate(0));   // 패턴 업데이트

        for (uint i = 1; i < m_patternManager.m_Keynote.Count; i++)
        {
            m_Key.Add(i,PatternUpdate(i));  // 처음한번은 값 미리넣어주고 쐈다가 여기서 또 받아옴 - 여성 춤
            // Rerolls until the value differs from the previous mission's, so consecutive missions
            // never repeat a dance or success number; fail numbers have no such rule.
            do { m_DanceNum[i] = UnityEngine.Random.Range(1, 11); }   //  1와 10 사이.
            while (m_DanceNum[i] == m_DanceNum[i - 1]);               //  중복 값 방지

            do { m_SuccessNum[i] = UnityEngine.Random.Range(1, 11); } //  1와 10 사이.
            while (m_SuccessNum[i] == m_SuccessNum[i - 1]);           //  중복 값 방지
            m_FailNum[i] = UnityEngine.Random.Range(1, 3);      //  1와 2 사이.
        }
        // 캐릭터 가져오기 + 초기화
        m_CharManager                = FindObjectOfType<CharManager_Classic>();   
        m_CharManager.Init(PatternManager, m_FailNum);   

        // Score Set
        m_ScoreMgr                   = FindObjectOfType<ScoreManager_Classic>();
        
        EventHub.Inst.OnNotifyLatency    += NotifyLatency;
        EventHub.Inst.OnSetChallengeResult += ChallengeResult;

        // 매칭 씬에서 보내온 결과
        EventHub.Inst.OnRecvMeetingInitComplete += MeetingInitComplete;

        // 강종
        EventHub.Inst.OnForcedQuit += ForcedTermination;
    }
    private void Start()
    {
        // Enables dance time: KeyStart starts it once m_DanceTimeCount reaches 12 finished
        // missions outside dance time.
        m_isActiveDanceTime = true;
        m_SetDanceTimeCount = 12;
        m_SetDanceTimeSkipCount = 2;
        m_IsTotalScore = false;
    }
    public override void StartGame()
    {
        // Resolved ahead of base.StartGame. KeyStart, MissionJudge and EndDanceTime all branch on
        // this value and see None if it has not been set.
        m_PlayerType = MeetingMode_UI.Inst.GetType(PlayerInfo.Inst.m_UID);
        base.StartGame();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();

        // 매칭 씬에서 보내온 결과
        EventHub.Inst.OnRecvMeetingInitComplete -= MeetingInitComplete;

        // 강종
        EventHub.Inst.OnForcedQuit -= ForcedTermination;
    }
#endregion

    public override void SetNetScenario(NetScenario_Ingame _net)
    {
        m_Net = _net;
        // Completion is expected through OnRecvMeetingInitComplete, which Awake subscribes and
        // MeetingInitComplete handles.
        m_Net.ReqMeetingInit();
    }

private void MeetingInitComplete()
    {
        // 카메라 정중앙
        m_CameraCtrl_Meeting.SetPlayerSlot(MeetingGenderType.None);

        // 점수판 세팅
        ScoreManager_Meeting m_ScoreMgr = UIManager.Inst.UIObj(UITYPE.MEETING_SCORE).GetComponent<ScoreManager_Meeting>();
        ((SpotlightManager_Meeting)SpotlightManager.Inst).SetMeetingMode(m_ScoreMgr);
        StartCoroutine(LoadingCheck());
    }
    public void SetCameraCtrl(CameraCtrl_Meeting _ctrl)
    {
        m_CameraCtrl_Meeting = _ctrl;
    }

#region 게임진행
    // 게임스타트
    protected override IEnumerator KeyStart()
    {
        // keynoteSycn is the PlayLength point at which the next mission begins. It starts at
        // StartDelay minus 8 beats plus the sound delay, and the 2 beats added below leave it at
        // StartDelay minus 6 beats.
        float keynoteSycn           = m_patternManager.m_Keynote.StartDelay - m_BeatTerm * 8;
        keynoteSycn += SyncManager.SoundDelay;
        m_Keynote.EnableKeynoteBar(false);
        keynoteSycn += m_BeatTerm * 2; // 카운트 들어오는 시간 만큼 빼기

        bool IsSkipTurn = false;

        // 초기값은 남자지목
        MeetingMode_UI.Inst.SetTurnLabelState(MeetingModeLabelType.Propose_Male);
        while (m_NowMission < m_patternManager.m_Keynote.Count)
        {
            int Len                 = m_patternManager.m_Keynote.Length[m_NowMission];  // 곡의 길이
            m_KeyPattern = m_Key[m_NowMission];  // 현재 미션인덱스

            m_Keynote.SetKeynote(0, m_KeyPattern[0]);         // 키노트
            m_Keynote.SetKeynote(1, m_KeyPattern[1]);         // 키노트
            m_Keynote.SetKeynote(2, m_KeyPattern[2]);         // 키노트
            m_Keynote.SetKeynote(3, m_KeyPattern[3]);         // 키노트

            // Each mission advances the timeline by 2 beats here and by Len - 2 beats below, Len
            // beats in all; at 120 BPM an 8-beat mission lasts 4 s.
            keynoteSycn += m_BeatTerm * 2;

            while (PlayLength < keynoteSycn)
            {
                yield return null;
            }

            MeetingMode_UI.Inst.SetMissionCount(m_NowMission);

            // At the start of a men's proposal round, the camera frames the chosen partner for men
            // and the player's own slot for women.
            if(m_NowTurn == MeetingTurn.Propose_Male && !m_isDanceTime)
            {
                switch (m_PlayerType)
                {
                    case MeetingGenderType.Male1:
                    case MeetingGenderType.Male2:
                    case MeetingGenderType.Male3:
                        m_CameraCtrl_Meeting.SetPlayerSlot(MeetingMode_UI.Inst.PartnerType);
                        break;
                    case MeetingGenderType.Female1:
                    case MeetingGenderType.Female2:
                    case MeetingGenderType.Female3:
                        m_CameraCtrl_Meeting.SetPlayerSlot(m_PlayerType);
                        break;
                }
            }

            // The player sits out the other gender's proposal turn and plays both couple missions.
            // With type None, neither case matches and the previous value carries over.
            switch (m_PlayerType)
            {
                case MeetingGenderType.Male1:
                case MeetingGenderType.Male2:
                case MeetingGenderType.Male3:
                    IsSkipTurn = m_NowTurn == MeetingTurn.Propose_Female;
                    break;
                case MeetingGenderType.Female1:
                case MeetingGenderType.Female2:
                case MeetingGenderType.Female3:
                    IsSkipTurn = m_NowTurn == MeetingTurn.Propose_Male;
                    break;
            }
            
            m_NowMissionIndex = m_NowMission;
            // The pattern is set again right before Mission starts; m_TempSycn records the
            // mission's start time before either coroutine is launched.
            if (!m_isDanceTime && !IsSkipTurn)
            {
                m_KeyPattern = m_Key[m_NowMission];  // 현재 미션인덱스

                m_Keynote.SetKeynote(0, m_KeyPattern[0]);         // 키노트
                m_Keynote.SetKeynote(1, m_KeyPattern[1]);         // 키노트
                m_Keynote.SetKeynote(2, m_KeyPattern[2]);         // 키노트
                m_Keynote.SetKeynote(3, m_KeyPattern[3]);         // 키노트

                m_TempSycn = keynoteSycn;
                StartCoroutine(Mission());
                StartCoroutine(m_Ready.Ready_4(m_NowDouble));
            }
            else
            {
                m_TempSycn = keynoteSycn;
                StartCoroutine(DancePlay());
            }
            m_NowDanceMission = m_NowMission;

            keynoteSycn += (Len - 2) * m_BeatTerm;

            while (PlayLength < keynoteSycn)
            {
                yield return null;
            }            

            // MissionStart moves the turn only after the mission's time has fully elapsed, and it
            // does nothing during dance time.
            NextMission();
            MissionStart();

            // Dance-time counting runs only while missions remain. Outside dance time, each
            // finished mission adds 1, and the 12th starts DanceTime through an exact == check.
            // During dance time, m_DanceTiemSkipMission counts down and EndDanceTime fires when it
            // reaches 0.
            if (m_NowMission < m_patternManager.m_Keynote.Count && m_isActiveDanceTime)
            {
                if (m_isDanceTime)
                {
                    m_DanceTiemSkipMission--;
                    if (m_DanceTiemSkipMission == 0)
                    {
                        EndDanceTime();
                    }
                }
                else
                {
                    m_DanceTimeCount++;
                    if (m_DanceTimeCount == m_SetDanceTimeCount)
                    {
                        DanceTime();
                    }
                }
            }
        }
    }
    /// <summary>
    /// 분석.
    /// </summary>
    protected override void MissionJudge(bool _isDouble)
    {
        // Once the game has ended, judge calls send nothing and count nothing.
        if(m_EndGame)
        {
            return;
        }

        // Stays 0 except in the player's own gender's proposal turn outside dance time, when it
        // passes the proposed partner to SendScore.
        uint partnerUID = 0;
        
        if (!m_isDanceTime)
        {
            switch (m_PlayerType)
            {
                case MeetingGenderType.Male1:
                case MeetingGenderType.Male2:
                case MeetingGenderType.Male3:
                    if (m_NowTurn == MeetingTurn.Propose_Male)
                    {
                        partnerUID = MeetingMode_UI.Inst.PartnerUID();
                    }
                    break;
                case MeetingGenderType.Female1:
                case MeetingGenderType.Female2:
                case MeetingGenderType.Female3:
                    if (m_NowTurn == MeetingTurn.Propose_Female)
                    {
                        partnerUID = MeetingMode_UI.Inst.PartnerUID();
                    }
                    break;
            }
        }

        // Percentage of the best possible total: 4 keys, or 8 for a double mission, each worth
        // KeySuccessValue. A total of 3 × KeySuccessValue on a single mission gives 75. WOW needs
        // exactly 100; otherwise the first threshold reached, in the order Cool, Normal, Bad,
        // decides the grade.
        float  temp = (_isDouble) ? m_Beat_Total_Value / (8f * ClassicDefine.KeySuccessValue) * 100f : m_Beat_Total_Value / (4f * ClassicDefine.KeySuccessValue) * 100f;

        if (temp == 100)
        {
            m_Net.SendScore(m_NowMission, PlayerScore, MISSION_JUDGE.WOW , m_Combo, partnerUID);
            EventHub.MissionJudge(MISSION_JUDGE.WOW);
            LuckyCoin();
            m_Wow++;
            EventHub.Judge_Wow();
        }
        else if (temp >= ClassicDefine.Cool)
        {
            m_Net.SendScore(m_NowMission, PlayerScore, MISSION_JUDGE.COOL, m_Combo, partnerUID);
            EventHub.MissionJudge(MISSION_JUDGE.COOL);
            m_Cool++;
        }
        else if (temp >= ClassicDefine.Normal)
        {
            m_Net.SendScore(m_NowMission, PlayerScore , MISSION_JUDGE.NORMAL, m_Combo, partnerUID);
            EventHub.MissionJudge(MISSION_JUDGE.NORMAL);
            m_Normal++;
        }
        else if (temp >= ClassicDefine.Bad)
        {
            m_Net.SendScore(m_NowMission, PlayerScore, MISSION_JUDGE.BAD, m_Combo, partnerUID);
            EventHub.MissionJudge(MISSION_JUDGE.BAD);
            m_Bad++;
        }
        else
        {
            m_Net.SendScore(m_NowMission, PlayerScore, MISSION_JUDGE.MISS , m_Combo, partnerUID);
            EventHub.MissionJudge(MISSION_JUDGE.MISS);
            m_Miss++;
        }

        // The per-mission accumulators are reset so the next mission is graded from zero.
        PlayerScore               = 0;
        m_Beat_Total_Value        = 0;

        int Len = m_patternManager.m_Keynote.Length[m_NowMission];
        // Skipped when the inherited camera controller is absent. The last mission ends the long
        // camera, and missions over 16 beats start it.
        if (m_CameraCtrl != null)
        {
            if (m_patternManager.LastMission == m_NowMission)
            {
                m_CameraCtrl.LongCam_End();
            }
            else if (Len > 16)
            {
                m_CameraCtrl.LongCam_Start();
            }
            else
            {
                m_CameraCtrl.PlayIngameCam();
            }
        }

        HideKeynotePanel();

        // 재목(current turn)
        if (!m_isDanceTime)
        {
            // Shows the next turn's label ahead of MissionStart, which runs only after the
            // mission's time ends. After the second couple mission, the characters and UI move to
            // the next couple and the camera recentres.
            switch (m_NowTurn)
            {
                case MeetingTurn.Propose_Male:
                    MeetingMode_UI.Inst.SetTurnLabelState(MeetingModeLabelType.Propose_Female);
                    break;
                case MeetingTurn.Propose_Female:
                    MeetingMode_UI.Inst.SetTurnLabelState(MeetingModeLabelType.CoupleMissin);
                    break;
                case MeetingTurn.CoupleMissin1:
                    MeetingMode_UI.Inst.SetTurnLabelState(MeetingModeLabelType.CoupleMissin);
                    break;
                case MeetingTurn.CoupleMissin2:
                    ((CharManager_MeetingClassic)m_CharManager).MoveNext();
                    MeetingMode_UI.Inst.MoveNext();
                    m_CameraCtrl_Meeting.SetPlayerSlot(MeetingGenderType.None);
                    MeetingMode_UI.Inst.SetTurnLabelState(MeetingModeLabelType.CoupleChange);
                    break;
            }
        }
    }
    /// <summary>
    /// Cycles the turn Propose_Male → Propose_Female → CoupleMissin1 → CoupleMissin2 →
    /// Propose_Male, four missions per couple. During dance time the turn stays frozen, and
    /// EndDanceTime restores its label.
    /// </summary>
    private void MissionStart()
    {
        if (!m_isDanceTime)
        {
            switch (m_NowTurn)
            {
                case MeetingTurn.Propose_Male:
                    m_NowTurn = MeetingTurn.Propose_Female;
                    MeetingMode_UI.Inst.SetTurnLabelState(MeetingModeLabelType.Propose_Female);
                    break;
                case MeetingTurn.Propose_Female:
                    m_NowTurn = MeetingTurn.CoupleMissin1;
                    MeetingMode_UI.Inst.SetTurnLabelState(MeetingModeLabelType.CoupleMissin);
                    break;
                case MeetingTurn.CoupleMissin1:
                    m_NowTurn = MeetingTurn.CoupleMissin2;
                    MeetingMode_UI.Inst.SetTurnLabelState(MeetingModeLabelType.CoupleMissin);
                    break;
                case MeetingTurn.CoupleMissin2:
                    m_NowTurn = MeetingTurn.Propose_Male;
                    MeetingMode_UI.Inst.SetTurnLabelState(MeetingModeLabelType.Propose_Male);
                    break;
            }
        }
    }
#endregion WoW! 게임진행 
#region 종료
    /// <summary>
    /// isEndGame is still false when EndDanceTime runs here, so dance time ends with its full
    /// character reset before the flag is set.
    /// </summary>
    public override void EndGame()
    {
        if(m_isDanceTime)
        {
            EndDanceTime();
        }
        RemoveIngameUI();
        isEndGame = true;
        // Voting decides the end; EndResult is the callback and sends the end packet whatever
        // value it receives.
        MeetingMode_UI.Inst.StartVote(EndResult);
    }
    public void EndResult(bool _end)
    {
        SendEndPacket();
    }
    /// <summary>
    /// Each wait polls once per frame. The result UI must load and become active, and the meeting
    /// score board must report its result, before the stats are filled in and the scene changes.
    /// </summary>
    protected override IEnumerator Quit()
    {
        ScoreManager_Meeting Score = UIManager.Inst.UIObj(UITYPE.MEETING_SCORE).GetComponent<ScoreManager_Meeting>();

        EventHub.FeverTime(false);

        UIManager.Inst.CreateUI(UITYPE.GAMERESULT);

        while (!UIManager.Inst.Loaded(UITYPE.GAMERESULT))
        {
            yield return Yielders.EndOfFrame;
        }
        GameResult temp = UIManager.Inst.UIObj(UITYPE.GAMERESULT).GetComponent<GameResult>();
        GAMEMODE mode = GAMEMODE.INDIVIDUAL_CLASSIC;

        temp.SetMode(mode);

        while (!temp.IsActive)
        {
            yield return Yielders.EndOfFrame;
        }

        while (!Score.m_isRecvResult)
        {
            yield return Yielders.EndOfFrame;
        }

        temp.Setting(Score.m_Result, m_Wow, m_Cool, m_Normal, m_Bad, m_Miss, m_MaxCombo);
        GotoNextScene();
    }
#endregion
#region 피버타임
    protected override void DanceTime()
    {
        base.DanceTime();
        m_isDanceTimePlaying = true;
        m_coroutine = StartCoroutine(CheckMove_DanceTime());
    }
    private IEnumerator CheckMove_DanceTime()
    {
        // Waits for characters that are still moving, such as after a couple change, before
        // placing the winners under spotlights.
        while (((CharManager_MeetingClassic)m_CharManager).MovingChar)
        {
            yield return null;
        }
        ScoreManager_Meeting sm = UIManager.Inst.UIObj(UITYPE.MEETING_SCORE).GetComponent<ScoreManager_Meeting>();
        int[] m_winnerSlotList = sm.GetWinnerSlot();
        ((CharManager_MeetingClassic)m_CharManager).DanceTime(m_winnerSlotList);
        SpotlightManager.Inst.SetSpotlightUserSlot(m_winnerSlotList);
        SpotlightManager.Inst.ShowFeverEffect();
        SpotlightManager.Inst.OnSpotLight();
        MeetingMode_UI.Inst.SetTurnLabelState(MeetingModeLabelType.None);

        m_CameraCtrl_Meeting.StartDanceCamera();
    }
    protected override void EndDanceTime()
    {
        if(m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
        }
        base.EndDanceTime();

        m_CameraCtrl_Meeting.EndDanceCamera();  

        // The camera returns to the framing KeyStart uses for a proposal round: the partner for
        // men, the player's own slot for women.
        switch (m_PlayerType)
        {
            case MeetingGenderType.Male1:
            case MeetingGenderType.Male2:
            case MeetingGenderType.Male3:
                m_CameraCtrl_Meeting.SetPlayerSlot(MeetingMode_UI.Inst.PartnerType);
                break;
            case MeetingGenderType.Female1:
            case MeetingGenderType.Female2:
            case MeetingGenderType.Female3:
                m_CameraCtrl_Meeting.SetPlayerSlot(m_PlayerType);
                break;
        }

        // Spotlights are turned off with a true argument only outside game end. The turn label is
        // then restored for the turn that stayed frozen during dance time.
        SpotlightManager.Inst.OffSpotlight(!isEndGame);


        switch (m_NowTurn)
        {
            case MeetingTurn.Propose_Male:
                MeetingMode_UI.Inst.SetTurnLabelState(MeetingModeLabelType.Propose_Male);
                break;
            case MeetingTurn.Propose_Female:
                MeetingMode_UI.Inst.SetTurnLabelState(MeetingModeLabelType.Propose_Female);
                break;
            case MeetingTurn.CoupleMissin1:
            case MeetingTurn.CoupleMissin2:
                MeetingMode_UI.Inst.SetTurnLabelState(MeetingModeLabelType.CoupleMissin);
                break;
        }
        if (!isEndGame)
        {
            ((CharManager_MeetingClassic)m_CharManager).DanceTimeEnd();
        }
        m_isDanceTimePlaying = false;
    }
#endregion
}
