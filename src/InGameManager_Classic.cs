/*
 * Runs one classic-mode rhythm round. Awake builds every mission's eight key slots into m_Key,
 * draws random dance and reaction numbers, and sets the beat length from the track BPM.
 * LoadingCheck waits for sound, characters, the network and a latency reply. StartGame then fixes
 * m_PlayStartTime, the zero point for every schedule. KeyStart and Timeline walk the missions in
 * step, each advancing by the mission's Length in beats, while Mission opens each slot for input.
 * InputCtrl, EndBeat and MissionJudge share m_NowSlot, m_NowKey and the score fields to grade
 * beats and missions, and EndGame or ForcedTermination closes the round and sends the result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InGameManager_Classic : MonoBehaviour
{
    /// <summary>
    /// Mission splits each input slot into a Pre_InputTime lead and a Revision_InputTime open
    /// window. The two sum to one beat, so every slot after the first falls exactly one beat after
    /// the previous one.
    /// </summary>
    protected const float Pre_InputTime = 0.14999998f;
    protected const float Revision_InputTime = 0.85f;

    /// <summary>
    /// When set, MissionJudge sends scores under m_DanceMissionIndex instead of the mission number,
    /// as it does while dance time is active.
    /// </summary>
    protected bool m_isSendMissionOn = false;
    /// <summary>
    /// Absolute play time, in seconds after m_PlayStartTime, that Mission and DancePlay wait for
    /// next. Each step adds a multiple of m_BeatTerm to it.
    /// </summary>
    protected float m_TempSycn = 0.0f;

    public float SpaceTime = 0.0f;

    protected CameraCtrl_Classic m_CameraCtrl = null;
    public NetScenario_Ingame m_Net = null;
    protected PatternManager_Classic m_patternManager = null;
    protected KeynoteBar_Classic m_Keynote = null;
    protected Ready_Classic m_Ready = null;

    /// <summary>
    /// Length of one beat in seconds, 60 / BPM; at 120 BPM this is 0.5.
    /// </summary>
    protected float m_BeatTerm = 0;
    protected float TempTime = 0;
    
    /// <summary>
    /// Each mission's eight KeyPattern_Classic slots, keyed by mission index and filled once in
    /// Awake. Slots 4 to 7 only take part when slot 4 has keys.
    /// </summary>
    protected Dictionary<uint, KeyPattern_Classic[]> m_Key = new Dictionary<uint, KeyPattern_Classic[]>();
    
    protected CharManager_Classic m_CharMgr = null;
    protected ScoreManager_Classic m_ScoreMgr = null;

    /// <summary>
    /// Seconds elapsed since the check point that SetSpaceCheck placed for slot 0. The value is
    /// negative until that point passes. The next seven properties do the same for slots 1 to 7.
    /// </summary>
    protected float m_SpaceTime1 { get { return Time.realtimeSinceStartup - m_SpaceTime1_Check; } }
    protected float m_SpaceTime2 { get { return Time.realtimeSinceStartup - m_SpaceTime2_Check; } }
    protected float m_SpaceTime3 { get { return Time.realtimeSinceStartup - m_SpaceTime3_Check; } }
    protected float m_SpaceTime4 { get { return Time.realtimeSinceStartup - m_SpaceTime4_Check; } }
    protected float m_SpaceTime5 { get { return Time.realtimeSinceStartup - m_SpaceTime5_Check; } }
    protected float m_SpaceTime6 { get { return Time.realtimeSinceStartup - m_SpaceTime6_Check; } }
    protected float m_SpaceTime7 { get { return Time.realtimeSinceStartup - m_SpaceTime7_Check; } }
    protected float m_SpaceTime8 { get { return Time.realtimeSinceStartup - m_SpaceTime8_Check; } }

    protected float m_SpaceTime1_Check = 0;
    protected float m_SpaceTime2_Check = 0;
    protected float m_SpaceTime3_Check = 0;
    protected float m_SpaceTime4_Check = 0;
    protected float m_SpaceTime5_Check = 0;
    protected float m_SpaceTime6_Check = 0;
    protected float m_SpaceTime7_Check = 0;
    protected float m_SpaceTime8_Check = 0;

    /// <summary>
    /// Half the screen width in pixels. Check treats touches at or left of it as left-side touches.
    /// </summary>
    protected float m_ScreenHalf = 0;
    protected uint m_NowMission = 0;
    protected uint m_NowDanceMission = 0;
    /// <summary>
    /// Current slot within the mission, 0 to 7. EndBeat advances it and NextMission resets it to 0.
    /// </summary>
    protected int m_NowSlot = 0;
    /// <summary>
    /// Index of the next key expected in the current slot; EndBeat resets it to 0.
    /// </summary>
    protected uint m_NowKey = 0;
    protected bool m_isStartGame = false;
    /// <summary>
    /// While true, InputCtrl ignores input. Mission clears it as each slot opens, and a success,
    /// failure or judge sets it again.
    /// </summary>
    protected bool m_isInputEnd = true;

    /// <summary>
    /// Per-mission random numbers drawn in Awake. m_DanceNum is passed to m_CharMgr.Dance,
    /// m_SuccessNum is drawn the same way, and m_FailNum holds 1 or 2 and is handed to
    /// m_CharMgr.Init.
    /// </summary>
    protected int[] m_DanceNum;
    protected int[] m_SuccessNum;
    protected int[] m_FailNum;

    /// <summary>
    /// Set once the current slot has been graded, so the BeatJudge call in EndBeat does not grade
    /// it a second time.
    /// </summary>
    protected bool m_isJudgeComplete = false;

    protected bool m_isVibrate = false;

    /// <summary>
    /// Latency string from the network. It stays null until NotifyLatency fires, and LoadingCheck
    /// waits for that.
    /// </summary>
    protected string m_latency = null;

    protected float m_PauseTime = 0;

    /// <summary>
    /// Mission grade counts shown on the result screen. ForcedTermination adds every unplayed
    /// mission to m_Miss.
    /// </summary>
    protected uint m_Wow = 0;
    protected uint m_Cool = 0;
    protected uint m_Normal = 0;
    protected uint m_Bad = 0;
    protected uint m_Miss = 0;
    protected uint m_MaxCombo = 0;

    /// <summary>
    /// m_FeverCount counts successful inputs made outside fever; at 50 or more, MissionJudge starts
    /// fever. m_FeverTime is the number of MissionJudge calls left in fever, and while it is
    /// nonzero both CulAS overloads double points.
    /// </summary>
    protected int m_FeverCount = 0;
    protected int m_FeverTime = 0;

    /// <summary>
    /// Stays true only while no input fails. SendEndPacket stores it as AllCombo_Classic.
    /// </summary>
    protected bool m_isAll = true;

    protected float m_BPM = 120;
    /// <summary>
    /// Awake adds BPM / 120 to this base of 1.5, so 120 BPM gives 2.5. Timeline and SetSpaceCheck
    /// scale beat offsets by it.
    /// </summary>
    protected float m_BPMLevel = 1.5f;

    /// <summary>
    /// When false, MissionJudge resets PlayerScore after each send, so each report carries only one
    /// mission's points.
    /// </summary>
    protected bool m_IsTotalScore = true;

    /// <summary>
    /// Mission indexes that award a lucky coin on a WOW judgement.
    /// </summary>
    protected List<int> m_LuckyCoinContainMissionList = new List<int>();

    protected MusicInfo m_NowPlayMusic;

    /// <summary>
    /// realtimeSinceStartup at StartGame. PlayLength measures every schedule from here.
    /// </summary>
    protected float m_PlayStartTime = 0.0f;
    protected float PlayLength { get { return Time.realtimeSinceStartup - m_PlayStartTime; } }

    /// <summary>
    /// Sum of the slot values earned in the current mission. MissionJudge turns it into a
    /// percentage and then clears it.
    /// </summary>
    protected int m_Beat_Total_Value = 0;

    /// <summary>
    /// The combo is stored as (value + 50) * 2 and decoded on read. For example, a combo of 3 is
    /// held as 106, and the initial 100 reads as 0.
    /// </summary>
    private uint m_ComboValue = 100; // +50, *2
    protected uint m_Combo
    {
        get { return m_ComboValue / 2 - 50; }
        set { m_ComboValue = (value + 50) * 2; }
    }

    /// <summary>
    /// The score uses the same encoding: a score of 500 is held as 1100, and the initial 100 reads
    /// as 0.
    /// </summary>
    private uint m_PlayerScore = 100; // +50, *2
    protected uint PlayerScore
    {
        get { return m_PlayerScore / 2 - 50; }
        set { m_PlayerScore = (value + 50) * 2; }
    }

    protected bool m_EndGame = false;

    /// <summary>
    /// True from creation until StartGame runs or the challenge match animation begins. It is
    /// public so other objects can poll it.
    /// </summary>
    public bool m_NowLoading = true;

    protected GAMEMODE m_Mode;
    
    DailyChallengeResult m_MatchAnimation = null;

    protected bool m_isStartMission = false;

    protected bool m_isGotoLobby = false;

    /// <summary>
    /// The current mission's slot array. KeyStart replaces it with the m_Key entry for each
    /// mission.
    /// </summary>
    protected KeyPattern_Classic[] m_KeyPattern = new KeyPattern_Classic[8];

    /// <summary>
    /// Camera speed scale derived from BPM in Awake and applied in SetCameraCtrl.
    /// </summary>
    protected float m_CamSpeed = 1f;

    /// <summary>
    /// Score index sent while dance time is active or m_isSendMissionOn is set. It starts at 1 and
    /// grows by one per judged mission.
    /// </summary>
    protected uint m_DanceMissionIndex = 1;

    // Other names the mode managers use for the character manager and the judged-mission count.
    protected CharManager_Classic bcy { get { return m_CharMgr; } }
    protected CharManager_Classic m_CharManager { get { return m_CharMgr; } set { m_CharMgr = value; } }
    protected uint bda { get { return m_DanceMissionIndex; } set { m_DanceMissionIndex = value; } }

    /// <summary>
    /// True when the current mission uses the second row of four slots, which is shown by slot 4
    /// having at least one key.
    /// </summary>
    protected bool m_NowDouble
    {
        get
        {
            if (m_KeyPattern == null || m_KeyPattern[4].Count == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }

    public PatternManager_Classic PatternManager
    {
        get
        {
            return m_patternManager;
        }
    }

    /// <summary>
    /// Handles kept so RemoveIngameUI can stop the running schedules.
    /// </summary>
    protected Coroutine m_keystartCoroutine = null;
    protected Coroutine m_timelineCoroutine = null;
    protected Coroutine m_missionCoroutine = null;

    /// <summary>
    /// Set by SkipMission after a long pause. It blocks input and keeps Mission from showing the
    /// keynote bar until NextMission clears it at a mission boundary.
    /// </summary>
    protected bool m_PauseSkip = false;

    /// <summary>
    /// Held true for one beat after SkipMission. NextMission clears m_PauseSkip only once this has
    /// dropped back to false.
    /// </summary>
    private bool m_SkipMission = false;
    
    /// <summary>
    /// Last touch position and repeat count for each screen half, used by Check.
    /// </summary>
    Vector2 VL = new Vector2();
    Vector2 VR = new Vector2();
    byte LCount = 0;
    byte RCount = 0;

    /// <summary>
    /// Tallies kept by Check. count1 counts successful inputs with no current touch. count2 counts
    /// a touch position seen a third time in a row on one side. count3 counts touches on the side
    /// that does not match the expected key.
    /// </summary>
    int count1 = 0;
    int count2 = 0;
    int count3 = 0;

    /// <summary>
    /// Guards SendEndPacket so the stop message goes out only once per round.
    /// </summary>
    bool m_SendPacket = false;

    /// <summary>
    /// Challenge result delivered by the event hub. 0 means none has arrived yet, and Quit waits
    /// for a nonzero value.
    /// </summary>
    int m_isChallengeResult = 0;

    /// <summary>
    /// Reads the music ID from PlayerPrefs, loads the pattern and track, and derives timing from
    /// BPM. It then prebuilds every mission's slots and random numbers, finds the character and
    /// score managers, and starts LoadingCheck. The keynote bar, ready display and character
    /// manager must already be in the scene when this runs.
    /// </summary>
    protected virtual void Awake()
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

        m_BPM = m_patternManager.m_Keynote.BPM;
        // Camera speed: above 140 BPM it rises by 1/200 per BPM, up to 2 (180 BPM gives 1.2).
        // Below 140 it falls by 1/140 per BPM, down to 0.5 (100 BPM gives about 0.71, and 60 BPM
        // clamps to 0.5).
        float temp = m_BPM - 140;
        if (temp > 0)
        {
            if (temp > 200)
            {
                m_CamSpeed = 2;
            }
            else
            {
                m_CamSpeed = 1 + temp / 200;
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
                m_CamSpeed = 1 + temp / 140;
            }
        }
        else
        {
            m_CamSpeed = 1;
        }
        DEBUG.Log("CamSpeed" + m_CamSpeed);
        // m_BPMLevel uses the BPM before the floor below. The floor of 2 BPM keeps m_BeatTerm at
        // or under 30 seconds.
        m_BPMLevel += m_BPM / 120;
        if (m_BPM < 2)
        {
            m_BPM = 2;
        }
        m_BeatTerm = 60f / m_BPM;
        EventHub.SetBPM(m_BPM, m_BPMLevel);

        // The arrays hold one entry per mission and entry 0 is written directly, so the keynote
        // must hold at least one mission.
        m_DanceNum = new int[m_patternManager.m_Keynote.Count];
        m_SuccessNum = new int[m_patternManager.m_Keynote.Count];
        m_FailNum = new int[m_patternManager.m_Keynote.Count];
        
        // Random.Range on ints excludes the upper bound: dance and success numbers run from 1 to
        // 10, and fail numbers are 1 or 2.
        m_DanceNum[0] = Random.Range(1, 11);
        m_SuccessNum[0] = Random.Range(1, 11);
        m_FailNum[0] = Random.Range(1, 3);

        m_Key.Add(0, PatternUpdate(0));
        for (uint i = 1; i < m_patternManager.m_Keynote.Count; i++)
        {
            m_Key.Add(i, PatternUpdate(i));

            // Redraws until the number differs from the previous mission's, so no two consecutive
            // missions share a dance or success number.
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
        
        m_CharMgr = FindObjectOfType<CharManager_Classic>();
        m_CharMgr.Init(PatternManager, m_FailNum);

        m_ScoreMgr = FindObjectOfType<ScoreManager_Classic>();

        // These two handlers stay for the object's whole life and are removed in OnDestroy. The
        // quit and input handlers follow OnEnable and OnDisable instead.
        EventHub.Inst.OnNotifyLatency += NotifyLatency;
        EventHub.Inst.OnSetChallengeResult += ChallengeResult;

        StartCoroutine(LoadingCheck());
    }

    public void RemoveNetwork()
    {
        // Destroys the network scenario component at once rather than at the end of the frame.
        DestroyImmediate(m_Net);
    }

    protected virtual void OnEnable()
    {
        EventHub.Inst.OnRecvIngameQuit += IngameQuit;
        EventHub.Inst.OnInputCtrl += InputCtrl;
    }

    protected virtual void OnDisable()
    {
        EventHub.Inst.OnRecvIngameQuit -= IngameQuit;
        EventHub.Inst.OnInputCtrl -= InputCtrl;
    }

    /// <summary>
    /// Clears the sound play time, stops all coroutines and destroys the character manager's
    /// GameObject along with this one. The Check tallies are logged as an error when count1 or
    /// count3 is nonzero; count2 alone does not trigger the log.
    /// </summary>
    protected virtual void OnDestroy()
    {
        EventHub.Inst.OnSetChallengeResult -= ChallengeResult;
        EventHub.Inst.OnNotifyLatency -= NotifyLatency;

        if (SoundManager.Inst != null)
        {
            SoundManager.Inst.PlayTime = 0.0f;
        }
        StopAllCoroutines();

        if (m_CharMgr != null)
        {
            Destroy(m_CharMgr.gameObject);
        }
        
        if (count1 != 0 || count3 != 0)
        {
            Debug.LogError(string.Format("클래식 카운트 : {0},{1},{2}", count1, count2, count3));
        }
    }

    /// <summary>
    /// Ignored before StartGame. On pause it records the time. On resume it ends the round if the
    /// track's length has already passed. After a pause longer than half a second it moves the
    /// sound play time forward by the gap (a 3 s pause adds 3), reschedules EndGame for the time
    /// left and skips the current mission.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (!m_isStartGame)
        {
            return;
        }

        if (pauseStatus)
        {
            m_PauseTime = Time.realtimeSinceStartup;
        }
        else
        {
            float buf = Time.realtimeSinceStartup - m_PauseTime;
            if (SoundManager.Inst.BGMLenth <= PlayLength)
            {
                ForcedTermination();
            }
            else if (buf > 0.5f)
            {
                SoundManager.Inst.PlayTime += buf;
                CancelInvoke("EndGame");
                Invoke("EndGame", m_NowPlayMusic.Time - PlayLength);
                SkipMission();
            }
        }
    }
    
    /// <summary>
    /// Hides the keynote bar and flags the skip. m_SkipMission drops one beat later through
    /// SkipMissionEnd; after that, the next NextMission clears m_PauseSkip and reports the skip as
    /// over.
    /// </summary>
    void SkipMission()
    {
        m_PauseSkip = true;
        m_SkipMission = true;
        EventHub.SkipMission(true);
        m_Keynote.EnableKeynoteBar(false);
        Invoke("SkipMissionEnd", m_BeatTerm);
    }

    void SkipMissionEnd()
    {
        m_SkipMission = false;
    }

    public virtual void SetNetScenario(NetScenario_Ingame _net)
    {
        m_Net = _net;
    }

    protected void NotifyLatency(string _latency)
    {
        // LoadingCheck polls this field for a non-null value before it moves on.
        m_latency = _latency;

        DEBUG.Log("현재 : " + TimeManager.GetDateTime());
    }

    /// <summary>
    /// Polls once per frame through each loading stage in order. m_Net must be set through
    /// SetNetScenario before it can pass the network wait. After pinging, it waits for the latency,
    /// stops with NetConnect(false) when CorrectPlayTime returns more than 1, and waits while
    /// TimeManager.Compare holds before starting.
    /// </summary>
    protected virtual IEnumerator LoadingCheck()
    {
        while (SoundManager.Inst.isLoading)
        {
            yield return null;
        }
        while (m_CharMgr.Loading)
        {
            yield return null;
        }
        while (m_Net == null)
        {
            yield return null;
        }
        while (m_CharMgr.Loading_Dance)
        {
            yield return null;
        }

        if (!PlayerInfo.Inst.m_OnCharacterOnOff)
        {
            m_CharMgr.InactiveCharacters();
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

        float temp = TimeManager.CorrectPlayTime(m_latency, 0);
        if (temp > 1)
        {
            EventHub.NetConnect(false);
            yield break;
        }

        while (TimeManager.Compare(m_latency))
        {
            yield return null;
        }

        m_CharMgr.ImplementRemoveUser();

        // In challenge mode the match animation calls StartGame when it finishes; in other modes
        // StartGame runs two seconds later through Invoke.
        if (m_Mode == GAMEMODE.CHALLENGE_CLASSIC)
        {
            SceneManager.Inst.CreateUI_AddScene(UITYPE.DAILY_CHALLENGE_RESULT);
            while (!UIManager.Inst.Loaded(UITYPE.DAILY_CHALLENGE_RESULT))
            {
                yield return null;
            }
            
            SoundManager.Inst.PlayChallengeIntroBGM();

            yield return Yielders.GetSecond(0.5f);
            m_MatchAnimation = UIManager.Inst.UIObj(UITYPE.DAILY_CHALLENGE_RESULT).GetComponent<DailyChallengeResult>();
            m_MatchAnimation.Init_Challenge(m_CharMgr, m_ScoreMgr, m_CameraCtrl);

            m_NowLoading = false;

            m_MatchAnimation.Match(new EventDelegate(StartGame));
        }
        else
        {
            Invoke("StartGame", 2f);
        }
        yield break;
    }

    /// <summary>
    /// Starts the camera and music and sets m_PlayStartTime as the zero of PlayLength. It then
    /// launches KeyStart and Timeline, which both time themselves from that point. EndGame is
    /// scheduled for the track length in seconds.
    /// </summary>
    public virtual void StartGame()
    {
        m_NowLoading = false;

        SpotlightManager.Inst.StartPosCorrection();

        if (m_Mode == GAMEMODE.CHALLENGE_CLASSIC)
        {
            DailyChallengeManager.Inst.Ment(MentType.Intro, 5.0f);
            GameObject obj = UIManager.Inst.UIObj(UITYPE.INGAME_SHORTCUT);
            if (obj)
            {
                obj.GetComponent<Ingame_Shortcut>().SetActive_Exit(true);
            }
        }

        StartCamera();

        SoundManager.Inst.PlayMusic_Ingame();

        m_PlayStartTime = Time.realtimeSinceStartup;

        m_keystartCoroutine = StartCoroutine(KeyStart());
        m_timelineCoroutine = StartCoroutine(Timeline());
        
        Invoke("EndGame", m_NowPlayMusic.Time);
        m_isStartGame = true;
    }

    /// <summary>
    /// Drives the missions in order. The first target is StartDelay minus six beats plus
    /// SoundDelay. Each mission waits two more beats, starts Mission (or DancePlay during dance
    /// time) with m_TempSycn at that point, then waits Len - 2 beats before NextMission. Every
    /// mission therefore spans its Length in beats; at 0.5 s per beat and Length 16, missions begin
    /// 8 seconds apart.
    /// </summary>
    protected virtual IEnumerator KeyStart()
    {
        float keynoteSycn = m_patternManager.m_Keynote.StartDelay - m_BeatTerm * 8f;
        keynoteSycn += SyncManager.SoundDelay;

        m_Keynote.EnableKeynoteBar(false);
        keynoteSycn += m_BeatTerm * 2;

        while (m_NowMission < m_patternManager.m_Keynote.Count)
        {
            int Len = m_patternManager.m_Keynote.Length[m_NowMission];
            
            m_KeyPattern = m_Key[m_NowMission];
            m_Keynote.SetKeynote(0, m_KeyPattern[0]);
            m_Keynote.SetKeynote(1, m_KeyPattern[1]);
            m_Keynote.SetKeynote(2, m_KeyPattern[2]);
            m_Keynote.SetKeynote(3, m_KeyPattern[3]);

            keynoteSycn += m_BeatTerm * 2;

            while (PlayLength < keynoteSycn)
            {
                yield return null;
            }

            // Normal missions open input through Mission and show the ready countdown. During
            // dance time only DancePlay runs, so no slot opens.
            if (!m_isDanceTime)
            {
                m_KeyPattern = m_Key[m_NowMission];
                m_Keynote.SetKeynote(0, m_KeyPattern[0]);
                m_Keynote.SetKeynote(1, m_KeyPattern[1]);
                m_Keynote.SetKeynote(2, m_KeyPattern[2]);
                m_Keynote.SetKeynote(3, m_KeyPattern[3]);

                m_TempSycn = keynoteSycn;

                m_missionCoroutine = StartCoroutine(Mission());

                StartCoroutine(m_Ready.Ready_4(m_NowDouble));
            }
            else
            {
                m_TempSycn = keynoteSycn;
                StartCoroutine(DancePlay());
            }

            m_NowDanceMission = m_NowMission;

            keynoteSycn += ((Len - 2) * m_BeatTerm);

            while (PlayLength < keynoteSycn)
            {
                yield return null;
            }

            NextMission();

            // Dance-time counting: after m_SetDanceTimeCount normal missions (10), DanceTime
            // starts. It ends once m_SetDanceTimeSkipCount missions (2) have passed. This only
            // runs while m_isActiveDanceTime is set.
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

    protected virtual void FirstMissionStart()
    {
        m_isStartMission = true;
    }

    /// <summary>
    /// Runs one mission's input schedule from m_TempSycn: one beat to show the bar, then 2.7 beats
    /// to the dance, then each slot. The first slot waits 0.3 beats and later ones 0.15 beats
    /// before StartBeat, and each stays open 0.85 beats before EndBeat grades it. With four slots,
    /// MissionJudge comes 1 + 2.7 + 1.15 + 3 + 0.15 = 8 beats in; double missions add four beats,
    /// giving 12.
    /// </summary>
    protected virtual IEnumerator Mission()
    {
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

        m_CharMgr.Dance(m_NowDouble, m_DanceNum[m_NowMission]);

        // Slots 0 to 3. In a double mission, the bar also gets slot m_NowSlot + 4 queued behind
        // each slot as it opens.
        for (int i = 0; i < 4; i++)
        {
            m_isInputEnd = false;
            if (i == 0)
            {
                m_TempSycn += m_BeatTerm * 0.3f;
            }
            else
            {
                m_TempSycn += m_BeatTerm * Pre_InputTime;
            }

            while (PlayLength < m_TempSycn)
            {
                yield return null;
            }
            
            m_Keynote.StartBeat(m_NowSlot, m_KeyPattern[m_NowSlot].IsSpace);
            if (m_NowDouble)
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

        // Double missions continue with slots 4 to 7, each a plain 0.15 + 0.85 beat slot.
        if (m_NowDouble)
        {
            for (int i = 0; i < 4; i++)
            {
                m_isInputEnd = false;
                m_TempSycn += m_BeatTerm * Pre_InputTime;

                while (PlayLength < m_TempSycn)
                {
                    yield return null;
                }
                
                m_Keynote.StartBeat(m_NowSlot, m_KeyPattern[m_NowSlot].IsSpace);
                m_TempSycn += m_BeatTerm * Revision_InputTime;
                while (PlayLength < m_TempSycn)
                {
                    yield return null;
                }
                EndBeat();
            }

            m_TempSycn += m_BeatTerm * Pre_InputTime;
            while (PlayLength < m_TempSycn)
            {
                yield return null;
            }
            m_isInputEnd = true;
            // Mission Judge Call
            MissionJudge(m_NowDouble);
        }
        else
        {
            m_TempSycn += m_BeatTerm * Pre_InputTime;
            while (PlayLength < m_TempSycn)
            {
                yield return null;
            }
            m_isInputEnd = true;
            // Mission Judge Call
            MissionJudge(m_NowDouble);
        }
        yield break;
    }

    /// <summary>
    /// Starts the keynote line of each slot one beat apart, beginning at StartDelay minus
    /// m_BPMLevel beats plus SoundDelay. Space slots are marked with SetSpaceCheck as their line
    /// starts. After the slots it adds the rest of Length, so each mission takes Length beats here
    /// as in KeyStart. The one-second wait at the start only delays the loop; the targets stay
    /// measured from m_PlayStartTime.
    /// </summary>
    protected virtual IEnumerator Timeline()
    {
        yield return Yielders.GetSecond(1);

        float timelineSycn = m_patternManager.m_Keynote.StartDelay - m_BeatTerm * m_BPMLevel;
        timelineSycn += SyncManager.SoundDelay;

        uint missionNum = 0;


        while (missionNum < m_patternManager.m_Keynote.Count)
        {
            KeyPattern_Classic[] m_pattern = m_Key[missionNum];
            int Len = m_patternManager.m_Keynote.Length[missionNum];

            while (PlayLength < timelineSycn)
            {
                yield return null;
            }

            for (int i = 0; i < 4; i++)
            {
                while (PlayLength < timelineSycn)
                {
                    yield return null;
                }
                if (m_pattern[i].IsSpace)
                {
                    SetSpaceCheck(i);
                }
                m_Keynote.LineStart(i, m_pattern[i].IsSpace);
                timelineSycn += m_BeatTerm;

                Len--;
            }

            // m_NowDouble reads m_KeyPattern, the array KeyStart last assigned, to decide whether
            // slots 4 to 7 run here.
            if (m_NowDouble)
            {
                for (int i = 4; i < 8; i++)
                {
                    while (PlayLength < timelineSycn)
                    {
                        yield return null;
                    }
                    if (m_pattern[i].IsSpace)
                    {
                        SetSpaceCheck(i);
                    }
                    m_Keynote.LineStart(i, m_pattern[i].IsSpace);
                    timelineSycn += m_BeatTerm;

                    Len--;
                }
            }

            // Len has already lost one per slot played, so this adds the remaining beats: 16 - 4 =
            // 12 for a single-row 16-beat mission.
            timelineSycn += Len * m_BeatTerm;
            missionNum++;
        }
    }

    /// <summary>
    /// Closes the current slot on the bar and grades it if nothing graded it yet. It then moves to
    /// the next slot with the key index and graded flag reset. It does nothing once the round has
    /// ended.
    /// </summary>
    protected void EndBeat()
    {
        if (m_EndGame)
        {
            return;
        }

        m_Keynote.EndBeat(m_NowSlot, m_KeyPattern[m_NowSlot].IsSpace);

        BeatJudge();

        // The slot index stops at 8, one past the last slot.
        if (m_NowSlot < 8)
        {
            ++m_NowSlot;
        }

        m_NowKey = 0;
        m_isJudgeComplete = false;
    }

    /// <summary>
    /// Called by KeyStart at the end of each mission's Length.
    /// </summary>
    protected void NextMission()
    {
        m_NowSlot = 0;
        m_NowMission++;

        if (!m_SkipMission && m_PauseSkip)
        {
            EventHub.SkipMission(false);
            m_PauseSkip = false;
        }
    }

    /// <summary>
    /// Ends the round early. Each mission not yet reached by NextMission counts as a miss (20
    /// missions with m_NowMission at 12 adds 8) and clears the all-combo flag. UI removal, the end
    /// packet, cancelling every invoke, stopping the music and hiding the keynote panel follow. It
    /// does nothing if the round already ended.
    /// </summary>
    public virtual void ForcedTermination()
    {
        if (m_EndGame)
        {
            return;
        }

        CancelInvoke("EndGame");

        uint missionCnt = (uint)m_Key.Count;

        if (missionCnt != m_NowMission)
        {
            uint temp = missionCnt - m_NowMission;
            m_Miss += temp;
            m_isAll = false;
        }

        RemoveIngameUI();
        SendEndPacket();
        CancelInvoke();
        SoundManager.Inst.StopBGM();
        m_isJudgeComplete = true;
        EventHub.IngameEnd();
        HideKeynotePanel();
    }

    public void UpdateTopSlot()
    {
        if (m_ScoreMgr != null)
        {
            m_ScoreMgr.UpdateTopSlot();
        }
    }

    /// <summary>
    /// Normal end, run by Invoke once the track time has elapsed. Unlike ForcedTermination, it adds
    /// no misses.
    /// </summary>
    public virtual void EndGame()
    {
        RemoveIngameUI();
        SendEndPacket();
    }

    /// <summary>
    /// Called on each successful input to classify the current UI touch. No touch bumps count1. An
    /// unchanged position on a side counts toward count2. A touch on the half that does not fit the
    /// expected key bumps count3; the left half fits UP, LEFT and SPACE, and the right half fits
    /// DOWN, RIGHT and SPACE.
    /// </summary>
    protected void Check()
    {
        if (UICamera.currentTouch != null)
        {
            Vector2 touchPos = UICamera.currentTouch.pos;
            if (touchPos.x <= m_ScreenHalf)
            {
                if (VL == touchPos)
                {
                    LCount++;
                    if (LCount == 2)
                    {
                        count2++;
                    }
                }
                else
                {
                    LCount = 0;
                    VL = touchPos;
                }

                if (m_KeyPattern[m_NowSlot].Key[m_NowKey] == KEYNOTETYPE_CLASSIC.UP ||
                    m_KeyPattern[m_NowSlot].Key[m_NowKey] == KEYNOTETYPE_CLASSIC.LEFT ||
                    m_KeyPattern[m_NowSlot].Key[m_NowKey] == KEYNOTETYPE_CLASSIC.SPACE)
                {
                }
                else
                {
                    count3++;
                }
            }
            else
            {
                if (VR == touchPos)
                {
                    RCount++;
                    if (RCount == 2)
                    {
                        count2++;
                    }
                }
                else
                {
                    RCount = 0;
                    VR = touchPos;
                }

                if (m_KeyPattern[m_NowSlot].Key[m_NowKey] == KEYNOTETYPE_CLASSIC.DOWN ||
                    m_KeyPattern[m_NowSlot].Key[m_NowKey] == KEYNOTETYPE_CLASSIC.RIGHT ||
                    m_KeyPattern[m_NowSlot].Key[m_NowKey] == KEYNOTETYPE_CLASSIC.SPACE)
                {
                }
                else
                {
                    count3++;
                }
            }
        }
        else
        {
            count1++;
        }
    }
    /// <summary>
    /// Stops the three schedules, hides the exit button and ends any spotlight or fever. Setting
    /// m_EndGame makes EndBeat, MissionJudge, InputCtrl and ForcedTermination return early from
    /// here on. Random is reseeded from the player UID multiplied by the current tick.
    /// </summary>
    protected virtual void RemoveIngameUI()
    {
        if (m_keystartCoroutine != null)
        {
            StopCoroutine(m_keystartCoroutine);
        }

        if (m_timelineCoroutine != null)
        {
            StopCoroutine(m_timelineCoroutine);
        }

        if (m_missionCoroutine != null)
        {
            StopCoroutine(m_missionCoroutine);
        }

        GameObject temp = UIManager.Inst.UIObj(UITYPE.INGAME_SHORTCUT);
        if (temp)
        {
            temp.GetComponent<Ingame_Shortcut>().SetActive_Exit(false);
        }

        if (SpotlightManager.Inst != null)
        {
            if (m_FeverTime > 0 || SpotlightManager.Inst.IsTurnOn())
            {
                SpotlightManager.Inst.OffSpotlightImmediate();
                FeverMode(false);
            }
        }
        m_EndGame = true;
        Random.seed = (int)(PlayerInfo.Inst.m_UID * TimeManager.GetTick());
        m_isInputEnd = true;
    }

    /// <summary>
    /// Sends IngameStop once per round and records whether every input succeeded.
    /// </summary>
    protected void SendEndPacket()
    {
        if (m_SendPacket)
        {
            return;
        }

        m_SendPacket = true;

        m_Net.IngameStop();
        if (m_isAll)
        {
            PlayerPrefs.SetInt("AllCombo_Classic", 1);
        }
        else
        {
            PlayerPrefs.SetInt("AllCombo_Classic", 0);
        }
    }

    protected virtual void IngameQuit()
    {
        StartCoroutine(Quit());
    }

    protected void ChallengeResult(int _result)
    {
        m_isChallengeResult = _result;
    }

    /// <summary>
    /// Challenge mode: hides the exit button, stops the ment and spotlight, and waits for a nonzero
    /// challenge result. If score slot 0 is 0, it marks the match invalid and stops. Otherwise it
    /// plays the result animation, then adds a DC_End object carrying the result. Other modes: ends
    /// fever, opens the result screen in ranking or individual mode, waits for it and for the
    /// server result, fills in the counts and moves on.
    /// </summary>
    protected virtual IEnumerator Quit()
    {
        if (m_Mode == GAMEMODE.CHALLENGE_CLASSIC)
        {
            GameObject shortcut = UIManager.Inst.UIObj(UITYPE.INGAME_SHORTCUT);
            if (shortcut)
            {
                shortcut.GetComponent<Ingame_Shortcut>().SetActive_Exit(false);
            }

            DailyChallengeManager.Inst.CancelMent();
            SpotlightManager.Inst.OffSpotlightImmediate();
            while (m_isChallengeResult == 0)
            {
                yield return null;
            }

            if (m_ScoreMgr.GetScore(0) == 0)
            {
                m_MatchAnimation.Invalidity();
                yield break;
            }

            yield return m_MatchAnimation.StartCoroutine(m_MatchAnimation.Result_Challenge(m_isChallengeResult));

            GameObject End = new GameObject("DC_End");
            SceneManager.Inst.GameObject_AddScene(End);
            DailyChallenge_End de = End.AddComponent<DailyChallenge_End>();
            de.Init(m_isChallengeResult);
        }
        else
        {

            EventHub.FeverTime(false);

            UIManager.Inst.CreateUI(UITYPE.GAMERESULT);

            while (!UIManager.Inst.Loaded(UITYPE.GAMERESULT))
            {
                yield return Yielders.EndOfFrame;
            }

            GameResult temp = UIManager.Inst.UIObj(UITYPE.GAMERESULT).GetComponent<GameResult>();

            if (PlayerInfo.Inst.InRankingMatchRoom)
            {
                temp.SetMode(GAMEMODE.RANK_INDIVIDUAL_CLASSIC);
            }
            else
            {
                temp.SetMode(GAMEMODE.INDIVIDUAL_CLASSIC);
            }

            while (!temp.IsActive)
            {
                yield return Yielders.EndOfFrame;
            }

            while (!m_ScoreMgr.m_isRecvResult)
            {
                yield return Yielders.EndOfFrame;
            }

            temp.Setting(m_ScoreMgr.m_Result, m_Wow, m_Cool, m_Normal, m_Bad, m_Miss, m_MaxCombo);

            GotoNextScene();
        }
        yield break;
    }

    /// <summary>
    /// Modes that CustomFunction.IsGotoLobbyGameMode accepts return to the lobby through a
    /// room-enter request; all other modes load the waiting room.
    /// </summary>
    protected void GotoNextScene()
    {
        if (CustomFunction.IsGotoLobbyGameMode(m_Mode))
        {
            EnterLobby();
        }
        else
        {
            SceneManager.Inst.LoadScene(SCENE.WAITINGROOM, false, false);
        }
    }

    protected void EnterLobby()
    {
        // The lobby scene loads only when the enter-room request reports success.
        NetScenario_EnterRoom temp = gameObject.AddComponent<NetScenario_EnterRoom>();
        temp.SetRoom(0, string.Empty, ENTER_TYPE.PLAYER, false, true, GAMEMODE.NONE);
        temp.SuccessCallback += GoToLobby;
    }

    protected void GoToLobby()
    {
        SceneManager.Inst.LoadScene(SCENE.LOBBY, false, false);
        StageLoader.Inst.DestroyStage();
    }

    protected void PatternUpdate()
    {
        // Fills m_KeyPattern with slots 0 to 7 of m_NowMission, writing into the existing array.
        m_KeyPattern[0] = m_patternManager.GetKeyPattern(m_NowMission, 0);
        m_KeyPattern[1] = m_patternManager.GetKeyPattern(m_NowMission, 1);
        m_KeyPattern[2] = m_patternManager.GetKeyPattern(m_NowMission, 2);
        m_KeyPattern[3] = m_patternManager.GetKeyPattern(m_NowMission, 3);
        m_KeyPattern[4] = m_patternManager.GetKeyPattern(m_NowMission, 4);
        m_KeyPattern[5] = m_patternManager.GetKeyPattern(m_NowMission, 5);
        m_KeyPattern[6] = m_patternManager.GetKeyPattern(m_NowMission, 6);
        m_KeyPattern[7] = m_patternManager.GetKeyPattern(m_NowMission, 7);
    }

    /// <summary>
    /// Builds a fresh eight-slot array for one mission; Awake uses it to fill m_Key.
    /// </summary>
    protected KeyPattern_Classic[] PatternUpdate(uint _mission)
    {
        KeyPattern_Classic[] temp = new KeyPattern_Classic[8];
        temp[0] = m_patternManager.GetKeyPattern(_mission, 0);
        temp[1] = m_patternManager.GetKeyPattern(_mission, 1);
        temp[2] = m_patternManager.GetKeyPattern(_mission, 2);
        temp[3] = m_patternManager.GetKeyPattern(_mission, 3);
        temp[4] = m_patternManager.GetKeyPattern(_mission, 4);
        temp[5] = m_patternManager.GetKeyPattern(_mission, 5);
        temp[6] = m_patternManager.GetKeyPattern(_mission, 6);
        temp[7] = m_patternManager.GetKeyPattern(_mission, 7);

        return temp;
    }

    /// <summary>
    /// Reports how much of an unfinished key slot was hit. A one-key slot is a miss. A two-key slot
    /// is a miss with no keys and BEAT_40 with one. A three-key slot adds BEAT_60 for two. Other
    /// slot sizes or key indexes send nothing. The double flag is false for slots 4 to 7 and
    /// m_NowDouble otherwise.
    /// </summary>
    protected void BeatPersent()
    {
        switch (m_KeyPattern[m_NowSlot].Count)
        {
            case 1:
                if (m_NowSlot >= 4)
                {
                    EventHub.BeatJudge(m_NowSlot, SPACE_JUDGE.BEAT_MISS, false);
                }
                else
                {
                    EventHub.BeatJudge(m_NowSlot, SPACE_JUDGE.BEAT_MISS, m_NowDouble);
                }
                break;

            case 2:
                if (m_NowKey == 0)
                {
                    if (m_NowSlot >= 4)
                    {
                        EventHub.BeatJudge(m_NowSlot, SPACE_JUDGE.BEAT_MISS, false);
                    }
                    else
                    {
                        EventHub.BeatJudge(m_NowSlot, SPACE_JUDGE.BEAT_MISS, m_NowDouble);
                    }
                }
                else if (m_NowKey == 1)
                {
                    if (m_NowSlot >= 4)
                    {
                        EventHub.BeatJudge(m_NowSlot, SPACE_JUDGE.BEAT_40, false);
                    }
                    else
                    {
                        EventHub.BeatJudge(m_NowSlot, SPACE_JUDGE.BEAT_40, m_NowDouble);
                    }
                }
                else
                {
                    return;
                }
                break;

            case 3:
                if (m_NowKey == 0)
                {
                    if (m_NowSlot >= 4)
                    {
                        EventHub.BeatJudge(m_NowSlot, SPACE_JUDGE.BEAT_MISS, false);
                    }
                    else
                    {
                        EventHub.BeatJudge(m_NowSlot, SPACE_JUDGE.BEAT_MISS, m_NowDouble);
                    }
                }
                else if (m_NowKey == 1)
                {
                    if (m_NowSlot >= 4)
                    {
                        EventHub.BeatJudge(m_NowSlot, SPACE_JUDGE.BEAT_40, false);
                    }
                    else
                    {
                        EventHub.BeatJudge(m_NowSlot, SPACE_JUDGE.BEAT_40, m_NowDouble);
                    }
                }
                else if (m_NowKey == 2)
                {
                    if (m_NowSlot >= 4)
                    {
                        EventHub.BeatJudge(m_NowSlot, SPACE_JUDGE.BEAT_60, false);
                    }
                    else
                    {
                        EventHub.BeatJudge(m_NowSlot, SPACE_JUDGE.BEAT_60, m_NowDouble);
                    }
                }
                else
                {
                    return;
                }
                break;
        }
    }

    /// <summary>
    /// Grades a slot left unfinished when its window closed. A key slot reports its partial
    /// progress, then goes through InputFailure, which reports through BeatPersent again, and SF
    /// scores the keys hit. A space slot fails as a miss.
    /// </summary>
    protected virtual void BeatJudge()
    {
        if (m_isJudgeComplete)
        {
            return;
        }
        
        if (!m_KeyPattern[m_NowSlot].IsSpace)
        {
            BeatPersent();
            InputFailure();
            SF();
        }
        else
        {
            InputFailureSpace();
        }
    }

    protected virtual void HideKeynotePanel()
    {
        m_Keynote.EnableKeynoteBar(false);
        m_Ready.Hide();
        EventHub.EndMission();
    }

    /// <summary>
    /// First advances fever: an active fever counts down one mission and ends at zero; otherwise 50
    /// or more successes start one. The grade is the beat total as a percent of four or eight full
    /// slots; for example, 3 of 4 full key slots gives 75, which is compared with the Cool, Normal
    /// and Bad thresholds. Only exactly 100 is WOW, which also checks for a lucky coin.
    /// </summary>
    protected virtual void MissionJudge(bool _isDouble)
    {
        if (m_EndGame)
        {
            return;
        }

        if (m_FeverTime != 0)
        {
            m_FeverTime--;
            if (m_FeverTime == 0)
            {
                FeverMode(false);
            }
        }
        else if (m_FeverTime == 0 && m_FeverCount >= 50)
        {
            FeverMode(true);
        }

        float TempValue;

        if (_isDouble)
        {
            TempValue = m_Beat_Total_Value / (8f * ClassicDefine.KeySuccessValue) * 100f;
        }
        else
        {
            TempValue = m_Beat_Total_Value / (4f * ClassicDefine.KeySuccessValue) * 100f;
        }

        if (TempValue == 100.0f)
        {
            if (m_isActiveDanceTime || m_isSendMissionOn)
            {
                m_Net.SendScore(m_DanceMissionIndex, PlayerScore, MISSION_JUDGE.WOW, m_FeverCount, m_Combo);
                m_DanceMissionIndex++;
            }
            else
            {
                m_Net.SendScore(m_NowMission, PlayerScore, MISSION_JUDGE.WOW, m_FeverCount, m_Combo);
            }
            EventHub.MissionJudge(MISSION_JUDGE.WOW);
            LuckyCoin();
            ++m_Wow;
            EventHub.Judge_Wow();
        }
        else if (TempValue >= ClassicDefine.Cool)
        {
            if (m_isActiveDanceTime || m_isSendMissionOn)
            {
                m_Net.SendScore(m_DanceMissionIndex, PlayerScore, MISSION_JUDGE.COOL, m_FeverCount, m_Combo);
                m_DanceMissionIndex++;
            }
            else
            {
                m_Net.SendScore(m_NowMission, PlayerScore, MISSION_JUDGE.COOL, m_FeverCount, m_Combo);
            }
            EventHub.MissionJudge(MISSION_JUDGE.COOL);
            ++m_Cool;
        }
        else if (TempValue >= ClassicDefine.Normal)
        {
            if (m_isActiveDanceTime || m_isSendMissionOn)
            {
                m_Net.SendScore(m_DanceMissionIndex, PlayerScore, MISSION_JUDGE.NORMAL, m_FeverCount, m_Combo);
                m_DanceMissionIndex++;
            }
            else
            {
                m_Net.SendScore(m_NowMission, PlayerScore, MISSION_JUDGE.NORMAL, m_FeverCount, m_Combo);
            }
            EventHub.MissionJudge(MISSION_JUDGE.NORMAL);
            ++m_Normal;
        }
        else if (TempValue >= ClassicDefine.Bad)
        {
            if (m_isActiveDanceTime || m_isSendMissionOn)
            {
                m_Net.SendScore(m_DanceMissionIndex, PlayerScore, MISSION_JUDGE.BAD, m_FeverCount, m_Combo);
                m_DanceMissionIndex++;
            }
            else
            {
                m_Net.SendScore(m_NowMission, PlayerScore, MISSION_JUDGE.BAD, m_FeverCount, m_Combo);
            }
            EventHub.MissionJudge(MISSION_JUDGE.BAD);
            ++m_Bad;
        }
        else
        {
            if (m_isActiveDanceTime || m_isSendMissionOn)
            {
                m_Net.SendScore(m_DanceMissionIndex, PlayerScore, MISSION_JUDGE.MISS, m_FeverCount, m_Combo);
                m_DanceMissionIndex++;
            }
            else
            {
                m_Net.SendScore(m_NowMission, PlayerScore, MISSION_JUDGE.MISS, m_FeverCount, m_Combo);
            }
            EventHub.MissionJudge(MISSION_JUDGE.MISS);
            ++m_Miss;
        }

        if (!m_IsTotalScore)
        {
            PlayerScore = 0;
        }

        m_Beat_Total_Value = 0;

        // Camera choice after the judge: the last mission ends the long camera, missions longer
        // than 16 beats start it, and others play the normal in-game camera.
        int keynotetime = m_patternManager.m_Keynote.Length[m_NowMission];

        if (m_CameraCtrl != null)
        {
            if (m_patternManager.LastMission == m_NowMission)
            {
                m_CameraCtrl.LongCam_End();
            }
            else if (keynotetime > 16)
            {
                m_CameraCtrl.LongCam_Start();
            }
            else
            {
                m_CameraCtrl.PlayIngameCam();
            }
        }

        HideKeynotePanel();
    }

    /// <summary>
    /// Handles one left or right control. Nothing happens past the slot or key bounds. UP and LEFT
    /// keys need the LEFT control, and DOWN and RIGHT keys need the RIGHT one; a match is a success
    /// and anything else a failure. Any other key is treated as a space and graded by how far its
    /// slot's timer is from one beat.
    /// </summary>
    protected virtual void InputCtrl(INGAMECTRL_CLASSIC _ctrl)
    {
        if (m_isInputEnd || m_PauseSkip || m_EndGame)
        {
            SoundManager.Inst.PlaySE(eSoundEffect.SE_Snap);
            return;
        }

        if (m_KeyPattern.Length <= m_NowSlot)
        {
            return;
        }
        if (m_KeyPattern[m_NowSlot].Key.Length <= m_NowKey)
        {
            return;
        }

        if (m_KeyPattern[m_NowSlot].Key[m_NowKey] == KEYNOTETYPE_CLASSIC.UP
            || m_KeyPattern[m_NowSlot].Key[m_NowKey] == KEYNOTETYPE_CLASSIC.LEFT)
        {
            SoundManager.Inst.PlaySE(eSoundEffect.SE_Snap);
            if (_ctrl == INGAMECTRL_CLASSIC.LEFT)
            {
                InputSuccess();
                SS();
            }
            else
            {
                InputFailure();
                SF();
            }
        }
        else if (m_KeyPattern[m_NowSlot].Key[m_NowKey] == KEYNOTETYPE_CLASSIC.DOWN
            || m_KeyPattern[m_NowSlot].Key[m_NowKey] == KEYNOTETYPE_CLASSIC.RIGHT)
        {
            SoundManager.Inst.PlaySE(eSoundEffect.SE_Snap);
            if (_ctrl == INGAMECTRL_CLASSIC.RIGHT)
            {
                InputSuccess();
                SS();
            }
            else
            {
                InputFailure();
                SF();
            }
        }
        else
        {
            // Picks the timer that SetSpaceCheck started when this slot's line began. Slots
            // outside 0 to 7 keep the previous TempTime.
            switch (m_NowSlot)
            {
                case 0:
                    TempTime = m_SpaceTime1;
                    break;
                case 1:
                    TempTime = m_SpaceTime2;
                    break;
                case 2:
                    TempTime = m_SpaceTime3;
                    break;
                case 3:
                    TempTime = m_SpaceTime4;
                    break;
                case 4:
                    TempTime = m_SpaceTime5;
                    break;
                case 5:
                    TempTime = m_SpaceTime6;
                    break;
                case 6:
                    TempTime = m_SpaceTime7;
                    break;
                case 7:
                    TempTime = m_SpaceTime8;
                    break;
                default:
                    break;
            }

            // Windows are checked from tightest to widest around m_BeatTerm, so a press inside
            // several windows gets the best grade. A press outside BEAT_70 fails.
            if (m_BeatTerm - ClassicDefine.Space_Pre100 <= TempTime && m_BeatTerm + ClassicDefine.Space_Over100 >= TempTime)
            {
                SoundManager.Inst.PlaySE(eSoundEffect.SE_Clap2);
                InputSuccessSpace(SPACE_JUDGE.BEAT_100);
                SSS(SPACE_JUDGE.BEAT_100);
            }
            else if (m_BeatTerm - ClassicDefine.Space_Pre90 <= TempTime && m_BeatTerm + ClassicDefine.Space_Over90 >= TempTime)
            {
                SoundManager.Inst.PlaySE(eSoundEffect.SE_Clap1);
                InputSuccessSpace(SPACE_JUDGE.BEAT_90);
                SSS(SPACE_JUDGE.BEAT_90);
            }
            else if (m_BeatTerm - ClassicDefine.Space_Pre80 <= TempTime && m_BeatTerm + ClassicDefine.Space_Over80 >= TempTime)
            {
                SoundManager.Inst.PlaySE(eSoundEffect.SE_Clap1);
                InputSuccessSpace(SPACE_JUDGE.BEAT_80);
                SSS(SPACE_JUDGE.BEAT_80);
            }
            else if (m_BeatTerm - ClassicDefine.Space_Pre70 <= TempTime && m_BeatTerm + ClassicDefine.Space_Over70 >= TempTime)
            {
                SoundManager.Inst.PlaySE(eSoundEffect.SE_Clap1);
                InputSuccessSpace(SPACE_JUDGE.BEAT_70);
                SSS(SPACE_JUDGE.BEAT_70);
            }
            else
            {
                SoundManager.Inst.PlaySE(eSoundEffect.SE_Clap1);
                // Failure -> UI Change Call
                InputFailureSpace();
            }
        }
    }

    /// <summary>
    /// Breaks the combo and clears the all-combo flag, closes the slot and marks it graded. It
    /// shows the failure on the key where input stopped, then reports partial progress through
    /// BeatPersent.
    /// </summary>
    protected virtual void InputFailure()
    {
        m_Combo = 0;
        m_isAll = false;

        m_isInputEnd = true;
        m_isJudgeComplete = true;
        EventHub.InputFailure();
        m_Keynote.FailureBeat(m_NowSlot, m_NowKey);
        BeatPersent();
    }

    /// <summary>
    /// Scores the keys already hit in the current slot as a partial result.
    /// </summary>
    protected void SF()
    {
        CulAS(m_NowKey, m_KeyPattern[m_NowSlot].Count);
    }

    /// <summary>
    /// Checks the touch, raises the combo and moves to the next key. After the slot's last key,
    /// input closes and the slot is reported as BEAT_100. The double flag is true only for slots 0
    /// to 3 in a double mission.
    /// </summary>
    protected virtual void InputSuccess()
    {
        Check();

        AddCombo();
        // CALL - UI
        m_Keynote.SuccessBeat(m_NowSlot, m_NowKey);
        ++m_NowKey;

        if (m_NowKey == m_KeyPattern[m_NowSlot].Count)
        {
            m_isInputEnd = true;
            m_isJudgeComplete = true;
            if (m_NowSlot >= 4 || !m_NowDouble)
            {
                EventHub.BeatJudge(m_NowSlot, SPACE_JUDGE.BEAT_100, false);
            }
            else
            {
                EventHub.BeatJudge(m_NowSlot, SPACE_JUDGE.BEAT_100, true);
            }
        }
    }

    /// <summary>
    /// Scores the slot only once all its keys are hit, so earlier keys of a multi-key slot earn
    /// nothing yet.
    /// </summary>
    protected void SS()
    {
        if (m_NowKey == m_KeyPattern[m_NowSlot].Count)
        {
            CulAS(m_NowKey, m_KeyPattern[m_NowSlot].Count);
        }
    }

    /// <summary>
    /// A single timely press finishes a space slot.
    /// </summary>
    protected virtual void InputSuccessSpace(SPACE_JUDGE _judge)
    {
        Check();

        AddCombo();
        // CALL - UI
        m_Keynote.SuccessSpace(m_NowSlot);
        ++m_NowKey;
        m_isInputEnd = true;
        m_isJudgeComplete = true;
        if (m_NowSlot >= 4 || !m_NowDouble)
        {
            EventHub.BeatJudge(m_NowSlot, _judge, false);
        }
        else
        {
            EventHub.BeatJudge(m_NowSlot, _judge, true);
        }
    }

    protected void SSS(SPACE_JUDGE _judge)
    {
        CulAS(_judge);
    }

    /// <summary>
    /// Ends a space slot as a miss, vibrating first when m_isVibrate is set.
    /// </summary>
    protected virtual void InputFailureSpace()
    {
        if (m_isVibrate)
        {
            Handheld.Vibrate();
        }

        m_Combo = 0;
        m_isAll = false;

        m_isInputEnd = true;
        EventHub.InputFailure();
        m_Keynote.FailureSpace(m_NowSlot);
        m_isJudgeComplete = true;
        if (m_NowSlot >= 4 || !m_NowDouble)
        {
            EventHub.BeatJudge(m_NowSlot, SPACE_JUDGE.BEAT_MISS, false);
        }
        else
        {
            EventHub.BeatJudge(m_NowSlot, SPACE_JUDGE.BEAT_MISS, true);
        }
    }

    /// <summary>
    /// Key score is DefaultScore per key hit. Only a completed slot adds KeySuccessValue to the
    /// beat total and, for two- or three-key slots, multiplies by KeyWeight_2 or KeyWeight_3,
    /// dropping the fraction. Fever doubles the result before it is added to PlayerScore. For
    /// example, 2 of 3 keys gives 2 × DefaultScore and no beat value.
    /// </summary>
    protected virtual void CulAS(uint _successCount, int _total)
    {
        uint defaultScore = 0;
        defaultScore = ClassicDefine.DefaultScore * _successCount;

        if (_successCount == _total)
        {
            m_Beat_Total_Value += ClassicDefine.KeySuccessValue;
            switch (_total)
            {
                case 2:
                    defaultScore = (uint)(defaultScore * ClassicDefine.KeyWeight_2);
                    break;
                case 3:
                    defaultScore = (uint)(defaultScore * ClassicDefine.KeyWeight_3);
                    break;
            }
        }

        if (m_FeverTime != 0)
        {
            defaultScore *= 2;
        }

        PlayerScore += defaultScore;
    }

    /// <summary>
    /// Space score and beat value come from the grade's constants. A grade outside BEAT_70 to
    /// BEAT_100 adds nothing.
    /// </summary>
    protected virtual void CulAS(SPACE_JUDGE _judge)
    {
        uint defaultScore = 0;
        switch (_judge)
        {
            case SPACE_JUDGE.BEAT_100:
                defaultScore += ClassicDefine.SpaceScore_100;
                m_Beat_Total_Value += ClassicDefine.KeySpaceValue_100;
                break;

            case SPACE_JUDGE.BEAT_90:
                defaultScore += ClassicDefine.SpaceScore_90;
                m_Beat_Total_Value += ClassicDefine.KeySpaceValue_90;
                break;

            case SPACE_JUDGE.BEAT_80:
                defaultScore += ClassicDefine.SpaceScore_80;
                m_Beat_Total_Value += ClassicDefine.KeySpaceValue_80;
                break;

            case SPACE_JUDGE.BEAT_70:
                defaultScore += ClassicDefine.SpaceScore_70;
                m_Beat_Total_Value += ClassicDefine.KeySpaceValue_70;
                break;
        }

        if (m_FeverTime != 0)
        {
            defaultScore *= 2;
        }

        PlayerScore += defaultScore;
    }

    /// <summary>
    /// Raises the combo and max combo, feeds the fever counter outside fever, and adds a combo
    /// bonus of (combo - 1) × 2000 / (combo + 50) in integer math. Combo 1 adds 0, combo 11 adds
    /// 327 and combo 51 adds 990, with the bonus approaching 2000.
    /// </summary>
    protected virtual void AddCombo()
    {
        m_Combo++;
        if (m_Combo > m_MaxCombo)
        {
            m_MaxCombo = m_Combo;
        }

        if (m_FeverTime == 0)
        {
            m_FeverCount++;
        }

        PlayerScore += ((m_Combo - 1) * 2000) / (m_Combo + 50);
        EventHub.InputSuccess(m_Combo);
    }

    /// <summary>
    /// Starting fever gives it two MissionJudge calls. Ending it clears the success counter, so
    /// another 50 successes are needed.
    /// </summary>
    protected void FeverMode(bool _isFever)
    {
        EventHub.FeverTime(_isFever);

        if (_isFever)
        {
            m_FeverTime = 2;
            DEBUG.Log("피버시작");
        }
        else
        {
            m_FeverCount = 0;
            DEBUG.Log("피버종료");
        }
    }

    /// <summary>
    /// Passes the BPM-based speed from Awake to the camera as soon as it is assigned.
    /// </summary>
    public virtual void SetCameraCtrl(CameraCtrl_Classic _ctrl)
    {
        m_CameraCtrl = _ctrl;
        if (m_CameraCtrl != null)
        {
            m_CameraCtrl.SetCamSpeed(m_CamSpeed);
        }
    }

    protected virtual void StartCamera()
    {
        if (m_CameraCtrl != null)
        {
            m_CameraCtrl.StartCamera();
        }
    }

    public bool NowDanceTime { get { return m_isDanceTime; } }

    /// <summary>
    /// Follows Mission's dance timing (one beat, then 2.7 beats) but opens no slot and calls no
    /// MissionJudge.
    /// </summary>
    protected virtual IEnumerator DancePlay()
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

        m_CharMgr.Dance(m_NowDouble, m_DanceNum[m_NowMission]);
    }

    /// <summary>
    /// Dance-time fields: normal missions needed before dance time, missions counted so far,
    /// missions dance time lasts, and missions left in the current dance time.
    /// </summary>
    protected int m_SetDanceTimeCount = 10;
    protected int m_DanceTimeCount = 0;
    protected int m_SetDanceTimeSkipCount = 2;
    protected int m_DanceTiemSkipMission = 0;

    protected bool m_isDanceTime = false;
    protected bool m_isActiveDanceTime = false;

    protected virtual void DanceTime()
    {
        m_DanceTiemSkipMission = m_SetDanceTimeSkipCount;
        m_isDanceTime = true;
        EventHub.DanceTime(true);
    }

    protected virtual void EndDanceTime()
    {
        m_DanceTiemSkipMission = 0;
        m_DanceTimeCount = 0;
        m_isDanceTime = false;
        EventHub.DanceTime(false);
    }

    protected void LuckyCoin()
    {
        // Awards a lucky coin when the mission being judged is in the list.
        if (m_LuckyCoinContainMissionList.Contains((int)m_NowMission))
        {
            EventHub.LuckyCoin(PlayerInfo.Inst.m_UID);
            PlayerInfo.Inst.SendGetLuckyCoin();
        }
    }

    /// <summary>
    /// Sets the slot's check point 0.01 s plus (m_BPMLevel - 1) beats after its line starts. At 120
    /// BPM (0.5 s beat, level 2.5) it lies 0.76 s ahead, so the ideal space press in InputCtrl, one
    /// beat past it, comes 1.26 s after the line starts.
    /// </summary>
    void SetSpaceCheck(int _slot)
    {
        switch (_slot)
        {
            case 0:
                m_SpaceTime1_Check = Time.realtimeSinceStartup + (0.01f + m_BeatTerm * (m_BPMLevel - 1));
                break;
            case 1:
                m_SpaceTime2_Check = Time.realtimeSinceStartup + (0.01f + m_BeatTerm * (m_BPMLevel - 1));
                break;
            case 2:
                m_SpaceTime3_Check = Time.realtimeSinceStartup + (0.01f + m_BeatTerm * (m_BPMLevel - 1));
                break;
            case 3:
                m_SpaceTime4_Check = Time.realtimeSinceStartup + (0.01f + m_BeatTerm * (m_BPMLevel - 1));
                break;
            case 4:
                m_SpaceTime5_Check = Time.realtimeSinceStartup + (0.01f + m_BeatTerm * (m_BPMLevel - 1));
                break;
            case 5:
                m_SpaceTime6_Check = Time.realtimeSinceStartup + (0.01f + m_BeatTerm * (m_BPMLevel - 1));
                break;
            case 6:
                m_SpaceTime7_Check = Time.realtimeSinceStartup + (0.01f + m_BeatTerm * (m_BPMLevel - 1));
                break;
            case 7:
                m_SpaceTime8_Check = Time.realtimeSinceStartup + (0.01f + m_BeatTerm * (m_BPMLevel - 1));
                break;
        }
    }
}
