/*
 * Runs one round of the bubble rhythm game. It builds a pool of reusable key-note objects and path
 * meshes, waits out a start delay, plays the music, and then draws each chart note against a clock
 * based on real time since startup. ReadyBubbleMode and StartBubbleMode do mode-specific setup:
 * ranked, challenge and title modes go through their matching windows before the shared
 * iStartBubbleMode coroutine starts play. CheckPlayTime advances the play clock every frame and
 * ends the round when the song length is reached. Ending sets m_EndGame, which most later calls
 * check, and sends the stop packet. Quit then shows the mode's result screen once the quit event
 * arrives.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BubbleManager : MonoBehaviour
{
    /// <summary>
    /// Seconds without a scored mission after which CheckPlayTime sends a periodic score update;
    /// InitUpdateTime also subtracts it from a mission's interval.
    /// </summary>
    private const float FixedMissionMinInterval = 5f;
    /// <summary>
    /// Singleton reference assigned in Awake; only the most recently awakened instance is kept.
    /// </summary>
    public static BubbleManager Inst = null;
    public bool IsDanceTime = false;
    public bool IsAutoMode = false;
    public ParticleSystem SingleParticle;
    public ParticleSystem DragParticle;
    /// <summary>
    /// Chart notes still to be drawn, in time order; DrawKeynote consumes the head entry and peeks
    /// at the one after it.
    /// </summary>
    protected List<KeyNoteBaseInfo> m_BaseInfoList = new List<KeyNoteBaseInfo>();
    protected List<uint> m_DanceTimeList = new List<uint>();
    protected GameObject m_KeyNoteOriginal = null;
    /// <summary>
    /// Fixed-size ring of key-note objects reused in turn; m_KeyNoteIndex is the next slot to hand
    /// out and wraps back to zero.
    /// </summary>
    protected InGame_KeyNote[] m_KeyNoteArray = null;
    protected int m_KeyNoteIndex = 0;
    /// <summary>
    /// Count of notes left to draw; taken from the chart in Awake, reset by SetKeyNoteList and
    /// decremented once per drawn note.
    /// </summary>
    protected int m_BaseInfoCount = 0;
    /// <summary>
    /// Mission number in effect; a note whose order is 0 carries no mission and leaves this
    /// unchanged.
    /// </summary>
    protected uint m_CurrentMission = 0;
    protected Transform m_SingleParticleTrans = null;
    protected Transform m_DragParticleTrans = null;
    /// <summary>
    /// Seconds since the last score was sent, counted only while m_IsTouchTime is set.
    /// </summary>
    protected float m_UpdatedTime = 0;
    protected bool m_IsTouchTime = false;
    /// <summary>
    /// Per-mission intervals indexed by mission number minus one; InitUpdateTime shrinks entries in
    /// place.
    /// </summary>
    protected float[] m_MissionIntervalList;
    protected int[] m_MissionComboList;
    protected float m_PauseTime = 0f;
    /// <summary>
    /// Seconds of play counted so far; reaching m_EndPlayTime ends the round.
    /// </summary>
    protected float m_PlayTime = 0f;
    protected float m_EndPlayTime = 0f;
    /// <summary>
    /// Real-time moment the round clock starts; CurrentTime is measured from here and is negative
    /// before it.
    /// </summary>
    protected float m_StartedTime = 0f;
    protected bool m_IsStarted = false;
    protected bool m_IsPlayed = false;
    private bool m_IsFirstMission = true;
    /// <summary>
    /// Set by EndBubble; once true, ending, clearing, scoring and resume handling all return early.
    /// </summary>
    protected bool m_EndGame = false;
    protected bool m_IsSingleMode = false;
    protected bool m_StopWhilePlayGame = false;
    protected GAMEMODE m_GameMode = GAMEMODE.NONE;

    /** The bubble define. */
    protected BubbleDefine m_BubbleDefine = null;

    /** The net scenario. */
    protected NetScenario_Ingame m_NetScenario = null;

    /** The char manager. */
    protected CharManager_Bubble m_CharManager = null;
    protected CameraCtrl_Base m_CameraCtrl = null;
    protected UIPanel m_ParentPanel = null;
    protected Dictionary<int, InGame_KeyNotePath> m_pathList = new Dictionary<int, InGame_KeyNotePath>();
    protected ScoreManager_Classic m_ScoreManager = null;

    private RankingMatchResult m_RankingMatchResult = null;
    /// <summary>
    /// True once the ranked match has begun; ReserveQuitGame uses it to choose between ending at
    /// once and deferring the quit.
    /// </summary>
    private bool m_InitedRankingMatch = false;
    /// <summary>
    /// Deferred quit: a quit requested before the ranked match began makes StartBubbleMode end the
    /// round instead of starting it.
    /// </summary>
    private bool m_EndedRankingMatch = false;
    /// <summary>
    /// Set when the ranking result event arrives; Quit waits on it in ranked mode.
    /// </summary>
    private bool m_InitedMatchingResult = false;
    private bool m_TouchedKeynote = false;
    private bool m_PlayingKeynote = false;
    private int m_CurrentKeynote = 0;

    private Coroutine m_coroutine;
    /// <summary>
    /// Challenge outcome from the event; 0 means not yet received, and Quit polls until it changes.
    /// </summary>
    private int m_isChallengeResult = 0;

    [HideInInspector]
    public float CurrentTime
    {
        get
        {
            // Uses unscaled real time, so it keeps counting while time scale changes; before the
            // start delay ends the value is negative.
            return Time.realtimeSinceStartup - m_StartedTime;
        }
    }

    public Vector3 SingleParticlePos
    {
        set
        {
            // Setter only; the transform is cached in Start, so setting this earlier throws.
            m_SingleParticleTrans.localPosition = value;
        }
    }

    public Vector3 DragParticlePos
    {
        set
        {
            m_DragParticleTrans.localPosition = value;
        }
    }

    public BubbleDefine GetBubbleDefine
    {
        get
        {
            return m_BubbleDefine;
        }
    }

    // Use this for initialization
    protected virtual void Awake()
    {
        Inst = this;

        m_BubbleDefine = gameObject.AddComponent<BubbleDefine>();

        // These lists come from the shared chart data; m_MissionIntervalList is later modified in
        // place by InitUpdateTime.
        m_MissionIntervalList = KeyNoteInfo.Inst.GetMissionIntervalList();
        m_MissionComboList = KeyNoteInfo.Inst.GetMissionComboList();
        m_DanceTimeList = KeyNoteInfo.Inst.GetDanceTimeList();

        m_BaseInfoCount = KeyNoteInfo.Inst.GetKeyNoteBaseInfoCount();

        // A stored value of 1 under this key turns on single mode, which changes what EndShowTime
        // does.
        if (PlayerPrefs.GetInt("ShadowPlayer") == 1)
        {
            m_IsSingleMode = true;
        }

        m_KeyNoteOriginal = transform.Find("Key Note").gameObject;

        // These handlers are removed again in OnDestroy; without that the hub would keep calling
        // into a destroyed object.
        EventHub.Inst.OnRecvIngameQuit += QuitResultScene;
        EventHub.Inst.OnSetRankingMatchResult += SetRankingMatchResult;
        EventHub.Inst.OnSetChallengeResult += ChallengeResult;

        m_ParentPanel = transform.parent.GetComponent<UIPanel>();

        // For these three modes the parent panel is drawn at depth 4; other modes keep the panel's
        // existing depth.
        switch (Helper.CurrentGameMode)
        {
            case GAMEMODE.SHOWMETHEBEAT_BUBBLE:
            case GAMEMODE.ZOMBIE_BUBBLE:
            case GAMEMODE.ROTATION_SMTB_BUBBLE:
                m_ParentPanel.depth = 4;
                break;
        }
    }

    // Use this for initialization
    void Start()
    {
        // The pool covers the notes that can be alive within 1.1 seconds: a beat time of 0.25 s
        // gives ceil(4.4) = 5 objects. A result of 0 is raised to 1 so slot 0 always exists.
        int maxKeyNote = Mathf.CeilToInt(1.1f / KeyNoteInfo.Inst.GetBeatTime());
        if (maxKeyNote == 0)
        {
            maxKeyNote = 1;
        }

        m_KeyNoteArray = new InGame_KeyNote[maxKeyNote];

        // The template object itself fills slot 0; clones fill the remaining slots.
        m_KeyNoteArray[0] = m_KeyNoteOriginal.GetComponent<InGame_KeyNote>();

        Transform trans = transform;
        GameObject gameObj = gameObject;

        Dictionary<int, PathObject> pathObjectList = KeyNoteInfo.Inst.GetPathObjectList();

        // The template note's path is reparented and used as the prototype for one path object per
        // chart path entry, keyed by that entry's id, which DrawKeynote later looks up by beat
        // type.
        InGame_KeyNotePath keypath = m_KeyNoteOriginal.GetComponent<InGame_KeyNote>().Path;
        keypath.transform.parent = trans;
        GameObject path = keypath.gameObject;

        foreach (KeyValuePair<int, PathObject> pair in pathObjectList)
        {
            GameObject instObj = Instantiate(path);
            InGame_KeyNotePath keyPath = instObj.GetComponent<InGame_KeyNotePath>();
            Transform instTrans = instObj.transform;
            instTrans.parent = trans;
            instObj.layer = gameObj.layer;
            // Clones start at BubbleDefine's zero position and original scale, as the note clones
            // below do.
            instTrans.localPosition = m_BubbleDefine.ZeroScale;
            instTrans.localScale = m_BubbleDefine.OriginalScale;
            m_pathList.Add(pair.Key, keyPath);
            keyPath.CreateMesh(pair.Value);
        }

        for (int i = 1; i < maxKeyNote; ++i)
        {
            GameObject instObj = Instantiate(m_KeyNoteOriginal);
            Transform instTrans = instObj.transform;
            instTrans.parent = trans;
            instObj.layer = gameObj.layer;
            instTrans.localPosition = m_BubbleDefine.ZeroScale;
            instTrans.localScale = m_BubbleDefine.OriginalScale;
            m_KeyNoteArray[i] = instObj.GetComponent<InGame_KeyNote>();
        }

        // Every pooled note, the template included, starts disabled until DrawKeynote assigns it.
        for (int i = 0; i < maxKeyNote; ++i)
        {
            m_KeyNoteArray[i].DisableKeyNote();
        }

        m_SingleParticleTrans = SingleParticle.transform;
        m_DragParticleTrans = DragParticle.transform;

        CustomFunction.RefreshShader(m_SingleParticleTrans.parent.gameObject);

        // Six per chart note plus one; because of the pre-increment, MissionManager gets one more
        // than ComboManager. With 10 notes, ComboManager gets 61 and MissionManager gets 62 along
        // with a quarter of the block time.
        int typeCount = KeyNoteInfo.Inst.GetKeyNoteBaseInfoCount() * 6 + 1;

        ComboManager.Inst.Init(typeCount);
        MissionManager.Inst.Init(KeyNoteInfo.Inst.GetBlockTime() * 0.25f, ++typeCount);
    }

    void OnDisable()
    {
        if (SoundManager.Inst != null)
        {
            SoundManager.Inst.StopSE();
        }
    }

    /**
	 * @brief Raises the destroy event.
	 */
    protected virtual void OnDestroy()
    {
        // Clears the shared chart singleton along with this manager's event handlers.
        KeyNoteInfo.Inst = null;
        EventHub.Inst.OnRecvIngameQuit -= QuitResultScene;
        EventHub.Inst.OnSetRankingMatchResult -= SetRankingMatchResult;
        EventHub.Inst.OnSetChallengeResult -= ChallengeResult;

        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
        }

        if (SoundManager.Inst != null)
        {
            // Resets the sound play position so it does not carry over from this round.
            SoundManager.Inst.PlayTime = 0f;
        }
    }

    private void QuitResultScene()
    {
        StartCoroutine(Quit());
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (m_EndGame)
        {
            return;
        }

        // On pause only the timestamp is recorded; all correction happens on resume.
        if (pauseStatus)
        {
            m_PauseTime = Time.realtimeSinceStartup;
        }
        else
        {
            // Nothing to correct if play was never scheduled by iStartBubbleMode.
            if (!m_IsStarted)
            {
                return;
            }

            // Resuming before the start time does nothing here; the wait loop in iStartBubbleMode
            // is still pending.
            if (Time.realtimeSinceStartup > m_StartedTime)
            {
                float time = 0f;
                // The pause spanned the planned music start, so music starts now. The added time
                // works out to now minus the start time: start 100, paused at 99, resumed at 103
                // gives 4 plus -1, which is 3.
                if (!m_IsPlayed)
                {
                    time = Time.realtimeSinceStartup - m_PauseTime;
                    float deltatime = m_PauseTime - m_StartedTime;
                    time += deltatime;
                    m_IsPlayed = true;
                    SoundManager.Inst.PlayMusic_Ingame();
                    StartCoroutine(CheckPlayTime());
                }
                else
                {
                    // Music was already playing, so play time moves forward by the full pause
                    // length.
                    time = Time.realtimeSinceStartup - m_PauseTime;
                }
                m_PlayTime += time;

                // Clearing stops all coroutines, including the clock and the draw chain, and fades
                // out every visible note, so the schedule can be rebuilt from the new time.
                ClearKeyNoteList();

                if (m_PlayTime >= m_EndPlayTime)
                {
                    EndBubbleMode();
                }
                else
                {
                    // The sound position moves by the same amount, so the music and the notes stay
                    // aligned.
                    SoundManager.Inst.PlayTime += time;
                    SetKeyNoteList();
                    StartCoroutine(CheckPlayTime());
                }
            }
        }
    }

    public void ClearKeyNoteList()
    {
        if (m_EndGame)
        {
            return;
        }

        MissionManager.Inst.CancelMission();

        // Stops every coroutine on this component, including CheckPlayTime and DrawSequence;
        // callers that continue play must restart them.
        StopAllCoroutines();

        for (int i = 0; i < m_KeyNoteArray.Length; ++i)
        {
            m_KeyNoteArray[i].FadeOutAll();
        }

        DragParticle.Stop(true);
        SoundManager.Inst.StopSE();
    }

    /**
	 * @brief Readies the bubble mode.
	 * @param objs The objs.
	 */
    public virtual void ReadyBubbleMode(object[] objs)
    {
        // 1
        m_CharManager = (CharManager_Bubble)objs[0];

        // 2
        m_NetScenario = (NetScenario_Ingame)objs[1];

        // 3
        m_CameraCtrl = (CameraCtrl_Base)objs[2];

        // 4
        m_GameMode = (GAMEMODE)objs[3];

        // Setting
        SetLuckyCoin();

        // The casts above require objs to hold, in order, the character manager, the net scenario,
        // the camera control and the game mode. Lucky coins are picked before the score UI is
        // fetched.
        m_ScoreManager = UIManager.Inst.UIObj(UITYPE.CLASSIC_SCORE).GetComponent<ScoreManager_Classic>();

        // Only ranked mode binds the ranking result window here; challenge mode binds its own
        // window in ChallengeMode.
        if (m_GameMode == GAMEMODE.RANK_BUBBLE)
        {
            this.m_RankingMatchResult = UIManager.Inst.UIObj(UITYPE.RANKING_MATCH_RESULT).GetComponent<RankingMatchResult>();
            m_RankingMatchResult.Init(m_CharManager, m_ScoreManager, m_CameraCtrl);
        }

        TestBackgroundTouchArea.Inst.SetTouchable(true);
    }

    /**
	 * @brief Starts the bubble mode.
	 */
    public virtual void StartBubbleMode()
    {
        // Title, ranked and challenge modes wait for their window's match callback before
        // iStartBubbleMode runs. The listed show and bomb modes go to PreRunningMethod, which is
        // empty here. All other modes start the camera and play directly.
        switch (m_GameMode)
        {
            case GAMEMODE.TITLE_BUBBLE:
                TitleMode();
                break;
            case GAMEMODE.RANK_BUBBLE:
                {
                    // A quit reserved before the match began ends the round with a failed versus
                    // instead of starting it.
                    if (m_EndedRankingMatch)
                    {
                        m_RankingMatchResult.EndVersus(false);
                        EndBubbleMode();
                        return;
                    }
                    m_InitedRankingMatch = true;
                    m_NetScenario.SendReadyToPlay();
                    m_RankingMatchResult.SetDisplayTime(6.7f);
                    m_RankingMatchResult.Match(new EventDelegate(StartRankMatchMode));
                }
                break;
            case GAMEMODE.CHALLENGE_BUBBLE:
                ChallengeMode();
                break;
            case GAMEMODE.SHOWMETHEBEAT_BUBBLE:
            case GAMEMODE.BOMB_BUBBLE:
            case GAMEMODE.FAMBOMB_BUBBLE:
            case GAMEMODE.ROTATION_SMTB_BUBBLE:
            case GAMEMODE.ROTATION_BOMB_BUBBLE:
                if (m_EndGame)
                {
                    return;
                }
                PreRunningMethod();
                break;
            case GAMEMODE.ROTATION_BOMB_CLASSIC:
            default:
                {
                    m_CameraCtrl.StartCamera();
                    StartCoroutine(iStartBubbleMode());
                }
                break;
        }
    }

    /// <summary>
    /// Creates the challenge result UI, the player's win particle UI and the win spot UI in order,
    /// waiting for each to load before the next; ChallengeMode looks up the first of these.
    /// </summary>
    public IEnumerator iChallengeMode_Init()
    {
        SceneManager.Inst.CreateUI_AddScene(UITYPE.DAILY_CHALLENGE_RESULT);
        while (!UIManager.Inst.Loaded(UITYPE.DAILY_CHALLENGE_RESULT))
        {
            yield return null;
        }
        SceneManager.Inst.CreateUI_AddScene(PlayerInfo.Inst.WinParticle);
        while (!UIManager.Inst.Loaded(PlayerInfo.Inst.WinParticle))
        {
            yield return null;
        }
        UIManager.Inst.CreateIndependentUI(UITYPE.WIN_SPOT, true);
        while (!UIManager.Inst.Loaded(UITYPE.WIN_SPOT))
        {
            yield return null;
        }
    }

    private void ChallengeMode()
    {
        // The challenge window is stored in the ranking result field, so Quit reaches it through
        // the same field with a cast.
        m_RankingMatchResult = UIManager.Inst.UIObj(UITYPE.DAILY_CHALLENGE_RESULT).GetComponent<DailyChallengeResult>();
        (m_RankingMatchResult as DailyChallengeResult).Init_Challenge(m_CharManager, m_ScoreManager, m_CameraCtrl);
        m_RankingMatchResult.Match(new EventDelegate(StartRankMatchMode));
    }

    private void TitleMode()
    {
        Ingame_TitleModeManager winobj = UIManager.Inst.UIObj(UITYPE.TITLEMATCH_WINDOW).GetComponent<Ingame_TitleModeManager>();
        winobj.Match(new EventDelegate(StartTitleMode));
        winobj.SpinStart();
    }

    /// <summary>
    /// Empty hook for the show and bomb modes; an override must start play itself.
    /// </summary>
    protected virtual void PreRunningMethod()
    {

    }

    /// <summary>
    /// Empty hook, called once just before the first mission that DrawSequence starts.
    /// </summary>
    protected virtual void EndIntro() 
    {

    }

    public virtual void WaitForRecvScore()
    {
        m_ScoreManager.StartRecvScore();
    }

    // 상단의 플레이어 점수정보 갱신
    public virtual void UpdateTopSlot()
    {
        m_ScoreManager.UpdateTopSlot();
    }

    public void SetTouchedKeynote(bool flag)
    {
        m_TouchedKeynote = flag;
    }

    public bool GetTouchedKeynote()
    {
        return m_TouchedKeynote;
    }

    private void StartRankMatchMode()
    {
        StartCoroutine(iStartBubbleMode());
    }

    private void StartTitleMode()
    {
        m_CameraCtrl.StartCamera();
        StartCoroutine(iStartBubbleMode());
    }

    /// <summary>
    /// Shared start path: applies mode-specific UI, sets the round length, waits until the start
    /// time, then starts the music, the note schedule and the clock.
    /// </summary>
    protected IEnumerator iStartBubbleMode()
    {
        SpotlightManager.Inst.StartPosCorrection();
        switch (m_GameMode)
        {
            case GAMEMODE.RANK_BUBBLE:
                m_RankingMatchResult.EndVersus(true);
                break;
            case GAMEMODE.CHALLENGE_BUBBLE:
                DailyChallengeManager.Inst.Ment(MentType.Intro, 5f);
                {
                    GameObject shortcut = UIManager.Inst.UIObj(UITYPE.INGAME_SHORTCUT);
                    if ((bool)shortcut)
                    {
                        shortcut.GetComponent<Ingame_Shortcut>().SetActive_Exit(true);
                    }
                }
                break;
        }

        m_PlayTime = 0f;
        // The round length is the music length plus the sound delay; CheckPlayTime ends the round
        // when play time reaches it.
        m_EndPlayTime = SoundManager.Inst.GetBGMLength() + SyncManager.SoundDelay;

        // The start time is set only on the first call, so a repeated call keeps the original
        // two-second target.
        if (!m_IsStarted)
        {
            m_StartedTime = Time.realtimeSinceStartup + 2.0f;
        }
        m_IsStarted = true;

        while (Time.realtimeSinceStartup < m_StartedTime)
        {
            yield return null;
        }

        // These checks stop a round that ended during the delay, or one whose music was already
        // started by resuming from pause.
        if (m_EndGame)
        {
            yield break;
        }

        if (m_IsPlayed)
        {
            yield break;
        }

        m_IsPlayed = true;

        SoundManager.Inst.PlayMusic_Ingame();

        SetKeyNoteList();

        StartCoroutine(CheckPlayTime());
    }

    /// <summary>
    /// Rebuilds the note list from the first chart note not earlier than the clock, then starts
    /// DrawSequence. The scan also leaves m_CurrentMission at the last nonzero order seen up to
    /// that note. With notes at 1, 2 and 3 s and a clock of 1.5, n is 1 and two notes remain. If
    /// every note is past, nothing is rebuilt.
    /// </summary>
    private void SetKeyNoteList()
    {
        double curTime = CurrentTime;
        int n = -1;
        int totalCount = KeyNoteInfo.Inst.GetKeyNoteBaseInfoCount();
        for (int i = 0; i < totalCount; ++i)
        {
            KeyNoteBaseInfo info = KeyNoteInfo.Inst.GetTotalkeyNoteBaseInfo(i);
            if (info.GetOrder() != 0)
            {
                m_CurrentMission = info.GetOrder();
            }

            if (info.GetTime() >= curTime)
            {
                n = i;
                break;
            }
        }

        if (n == -1)
        {
            return;
        }
        // Keeps a single DrawSequence chain running at a time.
        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
        }

        m_BaseInfoList.Clear();
        m_BaseInfoCount = totalCount - n;
        for (int i = 0; i < m_BaseInfoCount; ++i)
        {
            KeyNoteBaseInfo info = KeyNoteInfo.Inst.GetTotalkeyNoteBaseInfo(i + n);
            // Each entry's index is renumbered from zero within the new list.
            info.index = i;
            m_BaseInfoList.Add(info);
        }

        if (m_BaseInfoCount <= 0)
        {
            return;
        }

        m_coroutine = StartCoroutine(DrawSequence());
    }

    /// <summary>
    /// Waits for the head note and draws it, and each draw starts the next DrawSequence, so the
    /// notes form a chain. A note appears 0.7 s before its chart time. A mission note first waits
    /// for the mission countdown, which begins one block time before that.
    /// </summary>
    protected IEnumerator DrawSequence()
    {
        float keynoteTime = m_BaseInfoList[0].GetTime();
        double keynoteDisplayTime = keynoteTime - 0.7f;
        double waitTime = keynoteTime - CurrentTime;

        // A head note already past its time makes the list rebuild from the clock, which skips the
        // missed notes.
        if (waitTime < 0)
        {
            SetKeyNoteList();
            yield break;
        }

        uint mission = m_BaseInfoList[0].GetOrder();
        if (mission != 0)
        {
            // Example: a note at 20 s with a block time of 2 s shows at 19.3 s, and its countdown
            // begins at 17.3 s. With more than a second to wait, the spotlight goes off at 16.3 s;
            // otherwise it goes off when the countdown time arrives.
            double missionCountDisplayTime = keynoteDisplayTime - KeyNoteInfo.Inst.GetBlockTime();
            waitTime = missionCountDisplayTime - CurrentTime;

            // If the countdown time has already passed, the mission is not started here, but the
            // note is still drawn below.
            if (waitTime > 0)
            {
                if (waitTime > 1d)
                {
                    double targetTime = missionCountDisplayTime - 1d;
                    while (targetTime > CurrentTime)
                    {
                        yield return null;
                    }

                    OffSpotlight();

                    while (missionCountDisplayTime > CurrentTime)
                    {
                        yield return null;
                    }
                }
                else
                {
                    while (missionCountDisplayTime > CurrentTime)
                    {
                        yield return null;
                    }

                    OffSpotlight();
                }

                // EndIntro runs only for the first mission started in the round.
                if (m_IsFirstMission)
                {
                    m_IsFirstMission = false;

                    EndIntro();
                }

                IsDanceTime = false;
                StartMission(mission);
            }
        }

        while (keynoteDisplayTime > CurrentTime)
        {
            yield return null;
        }

        if (mission != 0)
        {
            m_CurrentMission = mission;
        }

        ++m_CurrentKeynote;
        DrawKeynote(mission);
    }

    /**
	 * @brief Offs the spotlight.
	 */
    protected virtual void OffSpotlight()
    {
        SpotlightManager.Inst.OffSpotlight();
    }

    /// <summary>
    /// Gives the next pooled object the head note, the following note if there is one, the path
    /// registered for the head's beat type if any, and the count of notes left including this one.
    /// It then removes the head and chains the next DrawSequence.
    /// </summary>
    protected virtual void DrawKeynote(uint mission)
    {
        // Decremented first, so the count passed below adds one back to include this note.
        --m_BaseInfoCount;
        InGame_KeyNote obj = m_KeyNoteArray[m_KeyNoteIndex++];
        if (mission != 0)
        {
            // A mission note resets the crazy count and marks the key note as touched.
            EventHub.InitCrazyCount();
            SetTouchedKeynote(true);
        }

        int type = m_BaseInfoList[0].GetBeat();
        if (m_BaseInfoCount > 0)
        {
            if (m_pathList.ContainsKey(type))
            {
                obj.SetKeyNote(m_BaseInfoCount + 1, m_BaseInfoList[0], m_BaseInfoList[1], m_pathList[type]);
            }
            else
            {
                obj.SetKeyNote(m_BaseInfoCount + 1, m_BaseInfoList[0], m_BaseInfoList[1], null);
            }
        }
        else
        {
            if (m_pathList.ContainsKey(type))
            {
                obj.SetKeyNote(m_BaseInfoCount + 1, m_BaseInfoList[0], null, m_pathList[type]);
            }
            else
            {
                obj.SetKeyNote(m_BaseInfoCount + 1, m_BaseInfoList[0], null, null);
            }
        }
        m_BaseInfoList.RemoveAt(0);

        // Wraps around so the oldest pooled object is reused next.
        if (m_KeyNoteIndex >= m_KeyNoteArray.Length)
        {
            m_KeyNoteIndex = 0;
        }

        if (m_BaseInfoCount > 0)
        {
            m_coroutine = StartCoroutine(DrawSequence());
        }
    }

    /// <summary>
    /// Mission numbers start at 1, so the combo list is indexed by mission minus one.
    /// </summary>
    protected virtual void StartMission(uint mission)
    {
        MissionManager.Inst.StartMission(mission, m_MissionComboList[mission - 1], true);
    }

    /**
	 * @brief Checks the play time.
	 * @return The play time.
	 */
    protected virtual IEnumerator CheckPlayTime()
    {
        // Runs once per frame; play time follows scaled deltaTime, while CurrentTime follows real
        // time.
        while (true)
        {
            yield return null;
            m_PlayTime += Time.deltaTime;

            if (m_PlayTime >= m_EndPlayTime)
            {
                EndBubbleMode();
                yield break;
            }

            // While touch time is on, a score update goes out once more than
            // FixedMissionMinInterval seconds pass. UpdateScore calls InitUpdateTime, which either
            // restarts the counter or turns touch time off.
            if (m_IsTouchTime)
            {
                m_UpdatedTime += Time.deltaTime;

                if (m_UpdatedTime > FixedMissionMinInterval)
                {
                    UpdateScore();
                }
            }
        }
    }

    /// <summary>
    /// Only the arrival of the event matters; its contents are not read here.
    /// </summary>
    private void SetRankingMatchResult(RankingMatchResultInfo[] infoList)
    {
        m_InitedMatchingResult = true;
    }

    private void ChallengeResult(int _result)
    {
        m_isChallengeResult = _result;
    }

    /// <summary>
    /// Opens the result window and waits until it shows and the server's result has arrived, as the
    /// default Quit does; the team and couple modes then fill it with their own results.
    /// </summary>
    protected IEnumerator OpenGameResult(System.Func<bool> _isRecvResult, System.Action<GameResult> _opened)
    {
        // Waits with end-of-frame yields; _opened runs only after all three waits pass, and never
        // if _isRecvResult stays false.
        UIManager.Inst.CreateUI(UITYPE.GAMERESULT);
        while (!UIManager.Inst.Loaded(UITYPE.GAMERESULT))
        {
            yield return Yielders.EndOfFrame;
        }

        GameResult gameResult = UIManager.Inst.UIObj(UITYPE.GAMERESULT).GetComponent<GameResult>();
        gameResult.SetMode(m_GameMode);
        while (!gameResult.IsActive)
        {
            yield return Yielders.EndOfFrame;
        }
        while (!_isRecvResult())
        {
            yield return Yielders.EndOfFrame;
        }
        _opened(gameResult);
    }

    /// <summary>
    /// Runs when the quit event arrives. Ranked mode waits for the ranking result, plays it and
    /// hides the solo rank UI. Challenge mode waits for its result, then either invalidates a zero
    /// score or plays the result and adds an end object. Other modes fill the game result window
    /// and move to the next scene.
    /// </summary>
    protected virtual IEnumerator Quit()
    {
        switch (m_GameMode)
        {
            case GAMEMODE.RANK_BUBBLE:
                {
                    SpotlightManager.Inst.OffSpotlightImmediate();
                    while (!m_InitedMatchingResult)
                    {
                        yield return Yielders.EndOfFrame;
                    }

                    yield return m_RankingMatchResult.StartCoroutine(m_RankingMatchResult.Result());
                    NGUITools.SetActive(UIManager.Inst.UIObj(UITYPE.SOLO_RANK), false);
                }
                break;
            case GAMEMODE.CHALLENGE_BUBBLE:
                {
                    GameObject shortcut = UIManager.Inst.UIObj(UITYPE.INGAME_SHORTCUT);
                    if ((bool)shortcut)
                    {
                        shortcut.GetComponent<Ingame_Shortcut>().SetActive_Exit(false);
                    }

                    DailyChallengeManager.Inst.CancelMent();

                    while (m_isChallengeResult == 0)
                    {
                        yield return Yielders.EndOfFrame;
                    }

                    // A zero score shows the invalid state and leaves the coroutine before the net
                    // scenario is destroyed.
                    if (m_ScoreManager.GetScore(0) == 0)
                    {
                        (m_RankingMatchResult as DailyChallengeResult).Invalidity();
                        yield break;
                    }

                    yield return m_RankingMatchResult.StartCoroutine(m_RankingMatchResult.Result_Challenge(m_isChallengeResult));

                    // A new scene object carries the challenge end handling, set up with the
                    // received result after the stage layer is changed.
                    GameObject obj = new GameObject("DC_End");
                    SceneManager.Inst.GameObject_AddScene(obj);
                    DailyChallenge_End de = obj.AddComponent<DailyChallenge_End>();
                    StageLoader.Inst.SetLayer(LayerMask.NameToLayer("Default"));
                    de.Init(m_isChallengeResult);
                }
                break;
            case GAMEMODE.CHALLENGE_CLASSIC:
            default:
                {
                    UIManager.Inst.CreateUI(UITYPE.GAMERESULT);
                    while (!UIManager.Inst.Loaded(UITYPE.GAMERESULT))
                    {
                        yield return Yielders.EndOfFrame;
                    }

                    GameResult gameResult = UIManager.Inst.UIObj(UITYPE.GAMERESULT).GetComponent<GameResult>();
                    gameResult.SetMode(m_GameMode);
                    while (!gameResult.IsActive)
                    {
                        yield return Yielders.EndOfFrame;
                    }

                    while (!m_ScoreManager.m_isRecvResult)
                    {
                        yield return Yielders.EndOfFrame;
                    }

                    uint[] result = ComboManager.Inst.GetNoteResult();
                    // Entries 1 through 6 of the note result are passed to the window; entry 0 is
                    // not used here.
                    gameResult.Setting(m_ScoreManager.m_Result, result[1], result[2], result[3], result[4], result[5], result[6]);

                    GotoNextScene();
                }
                break;
        }
        Destroy(m_NetScenario);
        m_NetScenario = null;
    }

    /**
	 * @brief Gotoes the next scene.
	 */
    protected void GotoNextScene()
    {
        if (CustomFunction.IsGotoLobbyGameMode(m_GameMode))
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
        // Adds a room-entry scenario to this object; its success callback loads the lobby.
        NetScenario_EnterRoom netScenario = gameObject.AddComponent<NetScenario_EnterRoom>();
        netScenario.SetRoom(0, string.Empty, ENTER_TYPE.PLAYER, false, true, GAMEMODE.NONE);
        // Appends GoToLobby to any existing success callbacks rather than replacing them.
        netScenario.SuccessCallback = (NetScenario.Callback)System.Delegate.Combine(netScenario.SuccessCallback, new NetScenario.Callback(this.GoToLobby));
    }

    protected void GoToLobby()
    {
        SceneManager.Inst.LoadScene(SCENE.LOBBY, false, false);
        StageLoader.Inst.DestroyStage();
    }

    /**
	 * @brief Reserves the quit game.
	 */
    public void ReserveQuitGame()
    {
        // Before the ranked match begins, the quit is only recorded and StartBubbleMode ends the
        // round when it runs; afterwards, play is cleared and ended at once.
        if (m_EndGame)
        {
            return;
        }
        if (m_InitedRankingMatch)
        {
            ClearKeyNoteList();
            EndBubbleMode();
        }
        else
        {
            m_EndedRankingMatch = true;
        }
    }

    /**
	 * @brief Stops the play game.
	 */
    public void StopWhilePlayGame()
    {
        m_StopWhilePlayGame = true;
    }

    /**
	 * @brief Alls the stop bubble mode.
	 */
    public void AllStopBubbleMode()
    {
        // ClearKeyNoteList must run before EndBubbleMode, because it returns early once m_EndGame
        // is set.
        UIManager.Inst.UIObj(UITYPE.CLASSIC_MUSICINFO).SetActive(false);
        SoundManager.Inst.StopBGM();
        ClearKeyNoteList();
        EndBubbleMode();
    }

    /**
	 * @brief Ends the bubble mode.
	 */
    public virtual void EndBubbleMode()
    {
        // Repeat calls are ignored, so this path sends the end packet once.
        if (m_EndGame)
        {
            return;
        }

        EndBubble();

        // Title mode sends the end packet only after the vote window's callback; other modes send
        // it at once.
        if (m_GameMode == GAMEMODE.TITLE_BUBBLE)
        {
            GameObject shortcut = UIManager.Inst.UIObj(UITYPE.INGAME_SHORTCUT);
            if ((bool)shortcut)
            {
                shortcut.GetComponent<Ingame_Shortcut>().SetActive_Exit(false);
            }

            Ingame_TitleModeManager winobj = UIManager.Inst.UIObj(UITYPE.TITLEMATCH_WINDOW).GetComponent<Ingame_TitleModeManager>();
            winobj.StartVote(new EventDelegate(SendEndPacket));
        }
        else
        {
            SendEndPacket();
        }
    }

    /**
	 * @brief Forceds the end.
	 * @param sendEndPacket If set to <c>true</c> send end packet.
	 */
    public void ForcedEnd(bool sendEndPacket = true)
    {
        // Unlike EndBubbleMode, this does not check m_EndGame and lets the caller skip the end
        // packet.
        SoundManager.Inst.StopBGM();
        ClearKeyNoteList();
        EndBubble();

        if (sendEndPacket)
        {
            SendEndPacket();
        }
    }

    /**
	 * @brief Ends the bubble.
	 */
    protected void EndBubble()
    {
        // The flag is set first, so later ClearKeyNoteList, SendScore and UpdateScore calls return
        // early.
        m_EndGame = true;
        SpotlightManager.Inst.OffSpotlightImmediate();
        DragParticle.Stop(true);
        SoundManager.Inst.StopSE();
    }

    /**
	 * @brief Sends the end packet.
	 */
    protected void SendEndPacket()
    {
        // Reseeds Unity's random generator from the player id times the tick before sending the
        // stop.
        UnityEngine.Random.seed = (int)(PlayerInfo.Inst.m_UID * TimeManager.GetTick());
        m_NetScenario.IngameStop();
    }

    /**
	 * @brief Starts the show time.
	 */
    public virtual void StartShowTime()
    {
        m_CameraCtrl.StartDanceCamera();
        MissionManager.Inst.StartDanceTime();
    }

    /**
	 * @brief Ends the show time.
	 */
    public virtual void EndShowTime()
    {
        // In single mode and ranked mode, the top display is moved to 0 before the dance camera
        // ends.
        if (m_IsSingleMode || GAMEMODE.RANK_BUBBLE == m_GameMode)
        {
            EventHub.MoveTop(0, true);
        }

        m_CameraCtrl.EndDanceCamera();
        MissionManager.Inst.EndDanceTime();
    }

    /**
	 * @brief Determines whether this instance is playing keynote.
	 * @return <c>true</c> if this instance is playing keynote; otherwise, <c>false</c>.
	 */
    public bool IsPlayingKeynote()
    {
        return m_PlayingKeynote;
    }

    /**
	 * @brief Raises the fixed camera event.
	 * @param missionNumber The mission number.
	 * @param missionComboCount The mission combo count.
	 */
    public virtual void OnFixedCamera(uint missionNumber, int missionComboCount)
    {
        // Marks a key note as playing, records the mission, fixes the camera, and tells the
        // character manager whether this mission is in the dance time list.
        this.m_PlayingKeynote = true;
        this.m_CurrentMission = missionNumber;
        this.m_CameraCtrl.OnFixedCamera(true);
        this.m_CharManager.SetCurrentMission(m_CurrentMission, m_DanceTimeList.Contains(m_CurrentMission));

        ComboManager.Inst.SetMissionComboCount(missionComboCount);
    }

    /**
	 * @brief Raises the off fixed camera event.
	 */
    public virtual void OffFixedCamera()
    {
        this.m_PlayingKeynote = false;
        m_CameraCtrl.OnFixedCamera(false);
    }

    /**
	 * @brief Gets the current mission.
	 * @return The current mission.
	 */
    public uint GetCurrentMission()
    {
        return m_CurrentMission;
    }

    public virtual void SendCrazy()
    {

    }

    public virtual void SendScore(uint score, MISSION_JUDGE judge, uint combo)
    {
        if (m_EndGame)
        {
            return;
        }

        // A scored mission restarts the idle counter and stops periodic updates until
        // InitUpdateTime turns them on again.
        m_UpdatedTime = 0;
        m_IsTouchTime = false;

        m_NetScenario.SendScore(m_CurrentMission, score, judge, combo);

        if (judge == MISSION_JUDGE.ALL_CRAZY || judge == MISSION_JUDGE.ALL_WOW)
        {
            EventHub.Judge_Wow();
        }
    }

    /**
	 * Initialize the time for updating without response according to every mission.
	 * There is an error in the update cycle due to the interval of the mission, and this error is corrected here.
	 * Adjustment is made only when the mission interval exceeds the minimum interval by more than 3 seconds.
	 */
    public void InitUpdateTime()
    {
        // Example: an interval of 10 s exceeds the 5 s minimum by 5, so the counter restarts,
        // updates turn on and the stored interval becomes 5. The next call for that mission finds
        // no excess of more than 3 s and turns updates off.
        uint index = MissionManager.Inst.GetMission() - 1;
        float interval = m_MissionIntervalList[index];

        if (interval - FixedMissionMinInterval > 3f)
        {
            m_UpdatedTime = 0f;
            m_IsTouchTime = true;

            m_MissionIntervalList[index] = interval - FixedMissionMinInterval;
        }
        else
        {
            m_IsTouchTime = false;
        }
    }

    /**
	 * @brief Updates the score.
	 */
    public virtual void UpdateScore()
    {
        if (m_EndGame)
        {
            return;
        }

        // Sent with mission 0 and a miss judge, as a progress update rather than a mission result.
        uint score = ComboManager.Inst.GetScore();
        uint combo = ComboManager.Inst.GetCombo();

        m_NetScenario.SendScore(0, score, MISSION_JUDGE.MISS, combo);
        InitUpdateTime();
    }

    /**
	 * @brief Sets the lucky coin.
	 */
    protected void SetLuckyCoin()
    {
        // Marks up to the stored lucky coin count of normal notes as lucky, picked with a seed
        // built from the player id and the tick; the previous seed is restored afterwards.
        int luckyCoinCount = PlayerPrefsManager.GetLuckyCoinCount();

        // 코인은 UID를 기반으로 결정된다.
        int backup = UnityEngine.Random.seed;
        UnityEngine.Random.seed = (int)(PlayerInfo.Inst.m_UID * TimeManager.GetTick());

        // With no coins, the seed is restored and no notes are marked.
        if (luckyCoinCount <= 0)
        {
            UnityEngine.Random.seed = backup;
            return;
        }

        KeyNoteBaseInfo[] noteInfoList = KeyNoteInfo.Inst.GetKeyNoteBaseInfoList();
        int kinds = noteInfoList.Length;
        int bubbleCount = 0;

        for (int i = 0; i < kinds; ++i)
        {
            if ((int)noteInfoList[i].GetKeyNoteKind() == (int)KEYNOTE_KIND.NORMAL)
            {
                ++bubbleCount;
            }
        }

        // Capping the count at the number of normal notes means the picking loop below can always
        // find an unused normal note.
        if (luckyCoinCount > bubbleCount)
        {
            luckyCoinCount = bubbleCount;
        }

        List<int> luckyCoinList = new List<int>();

        for (int i = 0; i < luckyCoinCount; ++i)
        {
            bool safeLoopCheck = true;
            while (safeLoopCheck)
            {
                // Indices are drawn repeatedly until an unused normal note comes up.
                int randomIndex = UnityEngine.Random.Range(0, kinds);
                if (!luckyCoinList.Contains(randomIndex))
                {
                    if ((int)noteInfoList[randomIndex].GetKeyNoteKind() == (int)KEYNOTE_KIND.NORMAL)
                    {
                        noteInfoList[randomIndex].isLucky = true;
                        luckyCoinList.Add(randomIndex);
                        safeLoopCheck = false;
                    }
                }
            }
        }

        // Restoring the seed keeps this pick from changing the random sequence that other code
        // sees.
        UnityEngine.Random.seed = backup;
    }
}
