/*
 * Runs the player's side of a twelve-question quiz survival round. It reacts to server callbacks
 * from NetScenario_QuizSurvival, drives QuizSurvival_UI, and animates the player's character and
 * camera. GameStart launches GameReady, which waits for QuizInit's question list, downloads
 * question images, pings, waits on the latency check and then asks for the current quiz; QuizStart
 * can arrive first and show the first countdown instead. Each turn, Decision stores a verdict that
 * TurnResult later records and shows, then QuizIndex advances and NextQuiz repeats until the index
 * passes 12 and EndGame runs. Camera zoom and drag are clamped against per-figure limits that
 * CharacterPos sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IngameManager_QuizSurvival : MonoBehaviour
{
    private const float CamPosY_Nomal = 1.0f;
    /// <summary>
    /// Upper bound, and base of the lower bound, for the camera's y position when the character is
    /// a kid figure; see CheckLimit.
    /// </summary>
    private const float CamPosY_Kid = 0.65f;

    /// <summary>
    /// Awake sets this to the latest instance; the countdown reaches this manager through it to
    /// call EndTimer.
    /// </summary>
    public static IngameManager_QuizSurvival instance { get { return _instance; } }
    private static IngameManager_QuizSurvival _instance;

    /// <summary>
    /// True from GameReady's Net.Init call until QuizInit answers; GameReady spins while it is set.
    /// </summary>
    private bool m_isLoading = false;

    private NetScenario_QuizSurvival m_Net;

    private CharInfo m_CharInfo;
    private Transform m_Char;

    private QuizSurvival_UI m_UI;

    /// <summary>
    /// Quiz table ids in play order, filled by QuizInit; indexed with QuizIndex - 1 because
    /// QuizIndex counts from 1.
    /// </summary>
    private uint[] QuizUID;
    /// <summary>
    /// Latency string from EventHub.OnNotifyLatency; GameReady waits while it is still empty.
    /// </summary>
    private string m_latency = string.Empty;

    private CharCtrl m_CharCtrl;

    private Transform m_Cam;
    private Camera m_CamScript;

    /// <summary>
    /// 1-based number of the current quiz; NextQuiz asks the server for it while it is 12 or less.
    /// </summary>
    public byte QuizIndex = 1;
    /// <summary>
    /// Once false, the stand, select and result animations are skipped and the final result shows
    /// no prize.
    /// </summary>
    private bool m_isSurvival = true;

    /// <summary>
    /// One entry per quiz, true for a correct answer, handed to the UI's final result.
    /// </summary>
    private List<bool> m_Result = new List<bool>();

    /// <summary>
    /// Latest verdict from Decision; TurnResult reads these, so Decision must arrive before the
    /// matching TurnResult.
    /// </summary>
    private bool m_NowSurvival = false;
    private bool m_NowSuccess = false;
    private uint m_NowCoupon = 0;

    public Dictionary<int, QuizImageData> quizImage { get; private set; }
    /// <summary>
    /// Seeded in Start from the event time, so clients with the same event time get the same number
    /// sequence.
    /// </summary>
    public System.Random QuizRandom { get; private set; }

    /// <summary>
    /// Field-of-view bounds for CamZoom: m_MaxZoom is the lower field of view (closest view) and is
    /// reset per figure in CharacterPos; m_MinZoom is the upper one.
    /// </summary>
    protected float m_MaxZoom = 13;
    protected float m_MinZoom = 26;

    /// <summary>
    /// True while there is no character yet or it is still loading.
    /// </summary>
    public bool CharRndering
    {
        get
        {
            if (m_CharInfo == null || m_CharInfo.NowLoading)
                return true;
            else
                return false;
        }
    }

    private float m_PauseTime = 0f;
    /// <summary>
    /// Resuming more than three seconds of real time after the pause tells the UI to show its pause
    /// state.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause == true)
            m_PauseTime = Time.realtimeSinceStartup;
        else
        {
            float time = Time.realtimeSinceStartup - m_PauseTime;
            if (time > 3f)
                m_UI.SetPause();
        }
    }


    private void Awake()
    {
        _instance = this;

        quizImage = new Dictionary<int, QuizImageData>();
    }

    /// <summary>
    /// Subscribes to the network and EventHub callbacks; the round itself starts only when EventHub
    /// raises OnGameStart, which calls GameStart.
    /// </summary>
    void Start()
    {
        EventHub.HideShoutPopup();

        QuizRandom = new System.Random(PlayerInfo.Inst.QuizEventInfo.EventTime.DayOfYear + PlayerInfo.Inst.QuizEventInfo.EventTime.Minute);
        m_Net = gameObject.AddComponent<NetScenario_QuizSurvival>(); 
        m_UI = UIManager.Inst.UIObj(UITYPE.INGAMEQUIZSURVIVAL_UI).GetComponent<QuizSurvival_UI>();

        m_Net.delegateDecision += Decision;
        m_Net.delegateNowQuizIndex += NowQuizIndex;
        m_Net.delegateQuizInit += QuizInit;
        m_Net.delegateResultStatistics += StatisticsResult;
        m_Net.delegateQuizLuckyNumResult += LuckyNumResult;

        m_Net.delegateResult += FinalResult;
        m_Net.delegateTurnResult += TurnResult;
        m_Net.delegateQuizStart += QuizStart;

        EventHub.Inst.OnGameStart += GameStart;
        EventHub.Inst.OnNotifyLatency += NotifyLatency;

        // Starting value for the coupon gauge until the first Decision replaces it.
        m_NowCoupon = PlayerInfo.Inst.CouponGauge;
    }
    /// <summary>
    /// Releases every downloaded quiz image asset, unhooks the EventHub handlers and tears down the
    /// character and the stage.
    /// </summary>
    void OnDestroy()
    {
        foreach (var item in quizImage)
        {
            AssetBundleLoader.Inst.UnloadAsset(item.Value.info);
        }

        EventHub.Inst.OnGameStart -= GameStart;
        EventHub.Inst.OnNotifyLatency -= NotifyLatency;
        if (m_CharInfo != null)
            Destroy(m_CharInfo.gameObject);

        StageLoader.Inst.DestroyStage();
    }

    private Coroutine m_GameReadyCoroutine = null;

    /// <summary>
    /// Set once GameReady has finished the downloads and the ping; QuizStart stops GameReady only
    /// after this point, so an image download in progress is not cut off.
    /// </summary>
    private bool m_finishedLatency = false;
    /// <summary>
    /// Set by QuizStart; if it arrives first, GameReady ends after the ping instead of waiting for
    /// latency and calling NextQuiz.
    /// </summary>
    private bool m_startedQuizSurvival = false;

    /// <summary>
    /// Prize shown in the final result, or 0 when the player did not survive.
    /// </summary>
    public uint m_isPrize;

    void GameStart()
    {
        m_GameReadyCoroutine = StartCoroutine(GameReady());
    }

    IEnumerator GameReady()
    {
        m_UI.Ready();

        m_isLoading = true;
        m_Net.Init();

        // Waits for QuizInit, which supplies the QuizUID list that the image download below reads.
        while (m_isLoading)
        {
            yield return null;
        }

        yield return StartCoroutine(DownLoadImageProcess());

        m_Net.Ping();
        m_finishedLatency = true;

        if (m_startedQuizSurvival)
            yield break;

        while (m_latency == string.Empty)
        {
            yield return null;
        }

        // Keeps waiting while TimeManager.Compare reports true for the received latency value,
        // then requests the current quiz.
        while (TimeManager.Compare(m_latency))
        {
            yield return null;
        }

        NextQuiz();
    }

    /// <summary>
    /// Loads images one at a time: each known quiz whose image is not yet cached starts a texture
    /// load, and the loop waits for its callback before moving on. Ids missing from the quiz table
    /// and quizzes without an image are skipped.
    /// </summary>
    IEnumerator DownLoadImageProcess()
    {
        for (int i = 0; i < QuizUID.Length; i++)
        {
            int id = (int)QuizUID[i];
            if (TableManager.Inst.m_QuizTable.ContainsKey(id))
            {
                bool isDownloadSuccess = false;
                QUIZDATA quizInfo = TableManager.Inst.m_QuizTable[id];
                if (quizInfo.Image != null
                    && !quizImage.ContainsKey(quizInfo.ID))
                {
                    AssetBundleLoader.Inst.LoadTexture(quizInfo.Image, string.Empty, id, (_tex, _name) =>
                    {
                        quizImage.Add(id, new QuizImageData { info = quizInfo.Image, texture = _tex });
                        isDownloadSuccess = true;
                    });
                    while (!isDownloadSuccess)
                        yield return null;
                }
            }
        }
    }

    private void NotifyLatency(string _latency)
    {
        m_latency = _latency;
    }

    /// <summary>
    /// Builds the player's character with CharInfo and CharCtrl from the player's user info;
    /// m_CharInfo, m_CharCtrl and m_Char are all set here, and Reposition, the emotions and the
    /// camera code need them.
    /// </summary>
    public GameObject AddChar()
    {
        GameObject _GameObject = new GameObject(PlayerInfo.Inst.NickName);

        SceneManager.Inst.AddObject = _GameObject;

        CharInfo _CharInfo = _GameObject.AddComponent<CharInfo>();
        m_CharCtrl = _GameObject.AddComponent<CharCtrl>();

        m_CharInfo = _CharInfo;

        CustomFunction.InputCharInfo(_CharInfo, PlayerInfo.Inst.GetUserInfo(), false, false);

        m_Char = _GameObject.transform;

        return _GameObject;
    }

    /// <summary>
    /// Reached through EndTimer when a countdown ends: shows the question and puts the character in
    /// the worried stand.
    /// </summary>
    void SettingQuizInfo(uint id)
    {
        m_UI.SettingQuizInfo(id);
        PlayWorryStand();
    }

    /// <summary>
    /// Invoke looks EndGame up by name, so renaming that method stops the game from ending.
    /// Example: after quiz 12's TurnResult raises QuizIndex to 13, EndGame runs two seconds later.
    /// </summary>
    void NextQuiz()
    {
        if (QuizIndex <= 12)
            m_Net.NowQuizIndex(QuizIndex);
        else
            Invoke("EndGame", 2f);
    }

    void QuizInit(byte quizCount, uint[] quizUID)
    {
        QuizUID = quizUID;
        QuizIndex = 1;
        m_isLoading = false;
    }

    /// <summary>
    /// The server reports which quiz is current. When the result list is behind, it is padded with
    /// false: with 2 entries and index 5, entries for i = 2, 3 and 4 are added.
    /// </summary>
    void NowQuizIndex(byte _nowIndex)
    {
        if (m_Result.Count + 1 < _nowIndex)
        {
            for (int i = m_Result.Count; i < _nowIndex; i++)
            {
                m_Result.Add(false);
            }
        }
        QuizIndex = _nowIndex;

        // Quiz 1 gets its countdown from QuizStart instead of the five-second timer below.
        if (_nowIndex == 1)
            return;

        if (TableManager.Inst.m_QuizTable.ContainsKey((int)QuizUID[QuizIndex - 1]))
        {
            QUIZDATA data = TableManager.Inst.m_QuizTable[(int)QuizUID[QuizIndex - 1]];

            m_UI.Timer(5, data, _nowIndex);
        }
    }

    /// <summary>
    /// Shows the countdown for the first quiz; whether GameReady is stopped depends on
    /// m_finishedLatency.
    /// </summary>
    void QuizStart()
    {
        m_startedQuizSurvival = true;

        if (m_GameReadyCoroutine != null && m_finishedLatency)
        {
            StopCoroutine(m_GameReadyCoroutine);
        }

        if (TableManager.Inst.m_QuizTable.ContainsKey((int)QuizUID[0]))
        {
            QUIZDATA data = TableManager.Inst.m_QuizTable[(int)QuizUID[0]];

            m_UI.ChoiceEnd();
            m_UI.Countdown(data, 1);
        }
    }

    /// <summary>
    /// Called by QuizSurvival_Countdown when its count ends; shows the quiz at the current index.
    /// </summary>
    public void EndTimer()
    {
        SettingQuizInfo(QuizUID[QuizIndex - 1]);
    }

    void Decision(bool _isSurvival, bool _isSuccess, uint Coupon)
    {
        m_NowSurvival = _isSurvival;
        m_NowSuccess = _isSuccess;
        m_NowCoupon = Coupon;
    }

    /// <summary>
    /// Polls at the end of each frame until the statistics view closes, then retries TurnResult
    /// with the same arguments.
    /// </summary>
    IEnumerator WitingStatistics(string answer, byte _quizIndex, uint _totalReward, uint _prize, uint _totalUser, uint _survivor, string _user1, string _user2, string _user3)
    {
        while (m_UI.StatisticsShow)
        {
            yield return Yielders.EndOfFrame;
        }

        TurnResult(answer, _quizIndex, _totalReward, _prize, _totalUser, _survivor, _user1, _user2, _user3);
    }

    /// <summary>
    /// Applies the verdict stored by Decision to the turn the server reports.
    /// </summary>
    void TurnResult(string answer, byte _quizIndex, uint _totalReward, uint _prize, uint _totalUser, uint _survivor, string _user1, string _user2, string _user3)
    {
        if (m_UI.StatisticsShow)
        {
            StartCoroutine(WitingStatistics(answer, _quizIndex, _totalReward, _prize, _totalUser, _survivor, _user1, _user2, _user3));
        }
        else
        {
            // Only the change from surviving to out plays the trap animation and fail popup, so
            // they show once.
            if (m_isSurvival != m_NowSurvival)
            {
                m_isSurvival = m_NowSurvival;
                if (m_isSurvival == false)
                {
                    TrapEmotion();
                    UIManager.Inst.Popup_OK(TextEnum.QuizEvent_Fail, 0, 150);
                }
            }

            // When the server's index matches ours, the stored verdict is recorded and shown;
            // otherwise the result list is padded with false and the local index jumps to the
            // server's.
            if (QuizIndex == _quizIndex)
            {
                m_Result.Add(m_NowSuccess);
                m_UI.PlaySound(!m_NowSuccess ? "QZ_Result_Wrong" : "QZ_Result_Correct", false ,false, true);
                ResultEmotion(m_NowSuccess);
                m_UI.RightanswerQuestion(answer, m_NowSuccess);
                m_UI.SetCouponGauge(m_NowCoupon);
            }
            else
            {
                for (int i = m_Result.Count; i <= QuizIndex; i++)
                {
                    m_Result.Add(false);
                }
                QuizIndex = _quizIndex;
            }

            m_UI.TurnResult(  _quizIndex,
                              _totalReward,
                              _prize,
                              _totalUser,
                              _survivor,

                              _user1,
                              _user2,
                              _user3);
            // Moves past the reported quiz and requests the next one, or ends the game after 12.
            QuizIndex++;

            NextQuiz();
        }
    }

    /// <summary>
    /// Pads unanswered quizzes with false so the list handed to the UI has at least twelve entries,
    /// then shows the prize only if the player survived.
    /// </summary>
    void FinalResult(uint _totalReward, uint _prize, uint _totalUser, uint _survivor)
    {
        if (m_Result.Count < 12)
        {
            for (int i = m_Result.Count - 1; i < 12; i++)
            {
                m_Result.Add(false);
            }
        }

        if (m_isSurvival)
        {
            m_UI.SetFinalResult(_totalReward, _prize, _totalUser, _survivor, m_Result);
            m_isPrize = _prize;

            PrizeEmotion();
        }
        else
        {
            m_UI.SetFinalResult(_totalReward, 0, _totalUser, _survivor, m_Result);
            m_isPrize = 0;
        }

        // The prize and the coupon gauge: the money shown comes up to date, as after a dance's result.
        ItemManager.UpdateUserInfo(USERINFO_TYPE.BASE_INFO);
        ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO);

    }

    /// <summary>
    /// Sends the player's chosen answer to the server; the verdict comes back through Decision.
    /// </summary>
    public void QuizResult(string rightAnswer)
    {
        m_Net.Decision(rightAnswer);
    }

    void EndGame()
    {
        m_Net.EndGame();
    }

    void PrizeEmotion()
    {
        string strEmotion = "QS_Prize";
        m_CharCtrl.m_AniCtrl.PlayEmotion(strEmotion, -1, 0.95f, false, false, false);
    }

    /// <summary>
    /// Plays the trap animation and pulls the camera to a fixed field of view of 25, lower for kid
    /// characters as reported by CharInfo.IsKid.
    /// </summary>
    void TrapEmotion()
    {
        string strEmotion = "QS_Trap";
        m_CharCtrl.m_AniCtrl.PlayEmotion(strEmotion, -1, 0.95f, false, false, false);
        if (m_CharInfo.IsKid)
        {
            m_CamScript.fieldOfView = 25;
            m_Cam.position = new Vector3(0, 0.7f , -7.57f );
        }
        else
        {
            m_CamScript.fieldOfView = 25;
            m_Cam.position = new Vector3(0, 1.25f , -7.57f );
        }
    }

    public void PlayWorryStand()
    {
        if (m_isSurvival == false)
            return;
        m_CharCtrl.m_AniCtrl.SetImmediatelyStandAnimation(EStandType.Wonder);
    }

    public void Select()
    {
        if (m_isSurvival == false)
            return;
        m_CharCtrl.m_AniCtrl.PlayEmotion("Select", -1, 0.95f, false, false, false);
        m_CharCtrl.m_AniCtrl.SetStandAnimation(EStandType.Default);
    }

    void ResultEmotion(bool isSuccess)
    {
        if (m_isSurvival == false)
            return;

        // Random.Range with int arguments excludes the upper bound, so this picks
        // "Success2"/"Success3" or "Fail2"/"Fail3".
        string strEmotion = (isSuccess ? "Success" : "Fail") + UnityEngine.Random.Range(2, 4);
        m_CharCtrl.m_AniCtrl.PlayEmotion(strEmotion, -1, 0.95f, false, false, false);
    }

    /// <summary>
    /// Must be called before any zoom, drag, Reposition or trap animation, which all use the camera
    /// stored here.
    /// </summary>
    public void SetCamera(GameObject _camera)
    {
        m_Cam = _camera.transform;
        m_CamScript = _camera.GetComponent<Camera>();
    }

    /// <summary>
    /// Face height plus 0.15, or 0 without a character; CamZoom steers the camera toward this
    /// height when zooming in.
    /// </summary>
    private float m_FaceY {
        get{
            if (m_CharInfo != null)
                return m_CharInfo.FaceHeight + 0.15f;
            else
                return 0;
        }
    }

    /// <summary>
    /// Current top height minus 0.2, used by CheckLimit as the base of the adult camera's upper
    /// limit.
    /// </summary>
    private float m_MaxY
    {
        get
        {
            if (m_CharInfo != null)
                return m_CharInfo.MaxHeight_Now - 0.2f;
            else
                return 0;
        }
    }

    /// <summary>
    /// Needs AddChar and SetCamera first; lays out the character, then clamps the camera to its new
    /// limits.
    /// </summary>
    public void Reposition()
    {
        if (m_CharCtrl != null)
        {
            CharacterPos();
            CheckLimit();
        }
    }

    private float m_AddMaxY = 0;
    private bool m_isKid = false;

    /// <summary>
    /// Per figure, sets the offset, the scale (smaller with riding accessories) and the zoom limit;
    /// F3 and M3 count as kids, with zoom limit 25 and a base scale of 1.1.
    /// </summary>
    void CharacterPos()
    {
        m_isKid = false;
        switch (m_CharInfo.Figure)
        {
            case FIGURE.F1:
                {
                    m_Char.localPosition = new Vector3(0, 0.05f, 0);
                    if (m_CharInfo.IsEquipItem(ACCESSORY_TYPE.DUALRIDING))
                    {
                        m_Char.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                        m_CharInfo.ChangeScale(0.6f);
                    }
                    else
                    {
                        m_Char.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                        m_CharInfo.ChangeScale(0.75f);
                    }
                    m_AddMaxY = 1.88f;

                    m_MaxZoom = 19;
                }
                break;
            case FIGURE.F2:
                {
                    m_Char.localPosition = new Vector3(0, 0.05f, 0);
                    if (m_CharInfo.IsEquipItem(ACCESSORY_TYPE.DUALRIDING))
                    {
                        m_Char.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                        m_CharInfo.ChangeScale(0.6f);
                    }
                    else
                    {
                        m_Char.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                        m_CharInfo.ChangeScale(0.75f);
                    }
                    m_AddMaxY = 1.64f;

                    m_MaxZoom = 19;
                }
                break;
            case FIGURE.F3:
                {
                    m_Char.localPosition = new Vector3(0, -0.24f, 0);
                    if (m_CharInfo.IsEquipItem(ACCESSORY_TYPE.RIDING))
                    {
                        m_Char.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                        m_CharInfo.ChangeScale(0.75f);
                    }
                    else if (m_CharInfo.IsEquipItem(ACCESSORY_TYPE.DUALRIDING))
                    {
                        m_Char.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                        m_CharInfo.ChangeScale(0.6f);
                    }
                    else 
                    {
                        m_Char.localScale = new Vector3(1.1f, 1.1f, 1.1f);
                        m_CharInfo.ChangeScale(1.1f);
                    }

                    m_AddMaxY = 0.37f;
                    m_MaxZoom = 25;
                    m_isKid = true;
                }
                break;
            case FIGURE.F4:
                {
                    m_Char.localPosition = new Vector3(0, 0.05f, 0);
                    if (m_CharInfo.IsEquipItem(ACCESSORY_TYPE.DUALRIDING))
                    {
                        m_Char.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                        m_CharInfo.ChangeScale(0.6f);
                    }
                    else
                    {
                        m_Char.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                        m_CharInfo.ChangeScale(0.75f);
                    }
                    m_AddMaxY = 1.78f;

                    m_MaxZoom = 19;
                }
                break;
            case FIGURE.M1:
                {
                    m_Char.localPosition = new Vector3(0, 0.05f, 0);
                    if (m_CharInfo.IsEquipItem(ACCESSORY_TYPE.DUALRIDING))
                    {
                        m_Char.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                        m_CharInfo.ChangeScale(0.6f);
                    }
                    else
                    {
                        m_Char.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                        m_CharInfo.ChangeScale(0.75f);
                    }
                    m_AddMaxY = 1.96f;

                    m_MaxZoom = 19;

                }
                break;
            case FIGURE.M2:
                {
                    m_Char.localPosition = new Vector3(0, 0.05f, 0);
                    if (m_CharInfo.IsEquipItem(ACCESSORY_TYPE.DUALRIDING))
                    {
                        m_Char.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                        m_CharInfo.ChangeScale(0.6f);
                    }
                    else
                    {
                        m_Char.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                        m_CharInfo.ChangeScale(0.75f);
                    }
                    m_AddMaxY = 2.14f;

                    m_MaxZoom = 19;
                }
                break;
            case FIGURE.M3:
                {
                    m_Char.localPosition = new Vector3(0, -0.24f, 0);
                    if (m_CharInfo.IsEquipItem(ACCESSORY_TYPE.RIDING))
                    {
                        m_Char.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                        m_CharInfo.ChangeScale(0.75f);
                    }
                    else if (m_CharInfo.IsEquipItem(ACCESSORY_TYPE.DUALRIDING))
                    {
                        m_Char.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                        m_CharInfo.ChangeScale(0.6f);
                    }
                    else 
                    {
                        m_Char.localScale = new Vector3(1.1f, 1.1f, 1.1f);
                        m_CharInfo.ChangeScale(1.1f);
                    }

                    m_AddMaxY = 2.08f;
                    m_MaxZoom = 25;
                    m_isKid = true;
                }
                break;
            case FIGURE.M4:
                {
                    m_Char.localPosition = new Vector3(0, 0.05f, 0);
                    if (m_CharInfo.IsEquipItem(ACCESSORY_TYPE.DUALRIDING))
                    {
                        m_Char.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                        m_CharInfo.ChangeScale(0.6f);
                    }
                    else
                    {
                        m_Char.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                        m_CharInfo.ChangeScale(0.75f);
                    }
                    m_AddMaxY = 2.08f;

                    m_MaxZoom = 19;
                }
                break;
        }

        // Oversized characters get a scale of 1.5 divided by MaxHeight: MaxHeight 2.5 gives 0.6.
        // Only the transform scale is replaced here.
        if (m_isKid && m_CharInfo.MaxHeight > 1.3636f
           || m_isKid == false && m_CharInfo.MaxHeight > 2f)
        {
            float ratio = 1.5f / m_CharInfo.MaxHeight;
            m_Char.localScale = new Vector3(ratio, ratio, ratio);
        }
    }

    /// <summary>
    /// Clamps the camera height for the current field of view.
    /// </summary>
    void CheckLimit()
    {
        if(m_isKid == false)
        {
            // Adult upper limit is m_MaxY + 0.1 - 0.0125 × fov, capped at 2 - 0.0285 × fov; the
            // lower limit is 0.2 + 0.02 × fov. At fov 19 the cap is 1.4585 and the floor 0.58.
            float Limit = m_MaxY + 0.1f;

            Limit = Limit - 0.0125f * m_CamScript.fieldOfView;
            if (Limit > 2 - 0.0285f * m_CamScript.fieldOfView)
                Limit = 2 - 0.0285f * m_CamScript.fieldOfView;

            if (m_Cam.position.y > Limit)
                m_Cam.position = new Vector3(m_Cam.position.x, Limit, m_Cam.position.z);

            Limit = 0.2f + 0.02f * m_CamScript.fieldOfView;

            if (m_Cam.position.y < Limit)
                m_Cam.position = new Vector3(m_Cam.position.x, Limit, m_Cam.position.z);
        }
        else
        {
            // Kid range runs from 0.65 - (m_MinZoom - fov) × 0.02 up to 0.65: at fov 25 that is
            // 0.63 to 0.65, and at fov 26 the height is fixed at 0.65.
            float Limit = (m_MinZoom - m_CamScript.fieldOfView) * 0.02f;

            if (m_Cam.position.y > CamPosY_Kid)
                m_Cam.position = new Vector3(m_Cam.position.x, CamPosY_Kid, m_Cam.position.z);

            if (m_Cam.position.y < CamPosY_Kid - Limit)
                m_Cam.position = new Vector3(m_Cam.position.x, CamPosY_Kid - Limit, m_Cam.position.z);
        }
    }

    /// <summary>
    /// Negative delta zooms in. The field of view changes by delta × 0.05 and is clamped to
    /// [m_MaxZoom, m_MinZoom]; for example, delta -40 from 26 gives 24.
    /// </summary>
    public void CamZoom(float delta)
    {
        if (delta < 0 && m_CamScript.fieldOfView == m_MaxZoom)
            return;
        if (delta > 0 && m_CamScript.fieldOfView == m_MinZoom)
            return;

        m_CamScript.fieldOfView += delta * .005f * 10;
        if (m_CamScript.fieldOfView < m_MaxZoom)
            m_CamScript.fieldOfView = m_MaxZoom;
        else if (m_CamScript.fieldOfView > m_MinZoom)
            m_CamScript.fieldOfView = m_MinZoom;

        // Camera x follows the field of view: 0 at 25, 0.42 at 19, -0.07 at 26.
        m_Cam.position = new Vector3(-0.07f * (m_CamScript.fieldOfView - 25), m_Cam.position.y, m_Cam.position.z);

        // While zooming in, the camera height steps by |delta| × 0.005 toward m_FaceY - 0.005 ×
        // fov without passing it.
        if (delta < 0)
        {
            float position = m_FaceY - 0.005f * m_CamScript.fieldOfView;
            if (m_Cam.position.y <= position)
            {
                m_Cam.position = new Vector3(m_Cam.position.x, m_Cam.position.y - delta * 0.005f, m_Cam.position.z);
                if (m_Cam.position.y > position)
                    m_Cam.position = new Vector3(m_Cam.position.x, position, m_Cam.position.z);
            }
            else
            {
                m_Cam.position = new Vector3(m_Cam.position.x, m_Cam.position.y + delta * 0.005f, m_Cam.position.z);
                if (m_Cam.position.y < position)
                    m_Cam.position = new Vector3(m_Cam.position.x, position, m_Cam.position.z);
            }
        }
        
        CheckLimit();
    }

    /// <summary>
    /// Drag input: a mostly horizontal drag turns the character about y by _pos.x degrees, and a
    /// mostly vertical one moves the camera by _pos.y × 0.002 and clamps it again. Ties count as
    /// horizontal.
    /// </summary>
    public void MoveChar(Vector2 _pos)
    {
        if (Mathf.Abs(_pos.x) >= Mathf.Abs(_pos.y))
        {
            if (m_Char != null)
                m_Char.Rotate(new Vector3(0, _pos.x, 0));
        }
        else
        {
            m_Cam.position = new Vector3(m_Cam.position.x, m_Cam.position.y + _pos.y * 0.002f, m_Cam.position.z);
            CheckLimit();
        }
    }

    /// <summary>
    /// Answer statistics are ignored unless they belong to the current quiz.
    /// </summary>
    void StatisticsResult(byte _quizIndex, uint _totalAnswer ,Dictionary<string, uint> _answerCount)
    {
        if (QuizIndex == _quizIndex)
        {
            m_UI.StatisticsResult(_totalAnswer, _answerCount);
        }
    }

    public void SelectLuckyNum(int _num)
    {
        m_Net.SelectLuckNum(_num);
    }

    /// <summary>
    /// A failed lucky number pick changes nothing on screen.
    /// </summary>
    void LuckyNumResult(bool _isSuccess , uint _num)
    {
        if (_isSuccess)
            m_UI.SetLuckyNum(_num);
    }


    /// <summary>
    /// Adds the shoe height to the world y each time it is called, so repeated calls stack.
    /// </summary>
    public void ShoesHeight()
    {
        if (m_Char != null && m_CharInfo != null)
            m_Char.position = m_Char.position + new Vector3(0, m_CharInfo.ShoesHeight, 0);
    }
}
