/*
 * Runs one quiz match as a scene-wide singleton. Awake wires the network callbacks. IngameNetStart
 * then runs a startup coroutine that waits for a shared random seed, fetches quiz and chance IDs,
 * downloads each quiz image, measures ping, reports latency and waits on a server-given time
 * value. After that, StartOpening plays the intro, QuizStart requests each round, and the Recv
 * handlers drive the UI and characters from server messages. A shared timer (processTimer and
 * isNextTime) paces the opening and the result display, and OnApplicationPause rebuilds that timer
 * from the time spent paused.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class InGameManager_Quiz : MonoBehaviour
{
    /// <summary>
    /// Steps of StartProcess, in the order it sets them: RandomSeed, QuizInfo, ImageDownload,
    /// Latendcy, StartTime, End. None holds until IngameNetStart runs, and StartTime stays set if
    /// the start aborts.
    /// </summary>
    public enum QuizStartNetState
    {
        None,
        RandomSeed,
        Latendcy,
        StartTime,
        QuizInfo,
        ImageDownload,
        End,
    }

    /// <summary>
    /// Invoked by DownLoadImageProcess once its image is stored, or straight away when there is
    /// nothing to load.
    /// </summary>
    public delegate void delegateDownloadImageComplete();

    /// <summary>
    /// Number of regular quizzes per match; QuizStart stops the game once QuizCount reaches it, and
    /// it also sizes MyQuizResultData.
    /// </summary>
    public const int QuizLangth = 12;
    public const int QuizTypeLangth = 3;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null outside this object's lifetime.
    /// </summary>
    private static InGameManager_Quiz _instance;
    public static InGameManager_Quiz instance
    {
        get { return _instance; }
    }

    // Data
    #region Data

    public System.Random QuizRandom { get; private set; }
    public CharManager_Quiz charManager { get; set; }
    public CameraCtrl_Quiz cameraCtrl { get; set; }
    public IngameQuizUI ingameUI { get; set; }

    private NetComponent_Ping ping;
    private NetComponent_Latency latency;
    private NetComponent_NotifyUserList notifyUserList;
    private NetScenario_IngameQuiz quizNetwork;
    private NetComponent_IngameEnd m_End;
    private NetComponent_ReqDanceSeed randomSeed;

    public QuizStartNetState currentNetState { get; private set; }
    /// <summary>
    /// Filled by the Info reply; RecvQuizStart reads it with quizIndex - 1, so server quiz indices
    /// start at 1.
    /// </summary>
    private uint[] quizIDs;
    private uint[] chanceIDs;

    /// <summary>
    /// Keyed by quiz table ID; OnDestroy unloads every stored asset.
    /// </summary>
    public Dictionary<int, QuizImageData> quizImage { get; private set; }
    /// <summary>
    /// Stays null until EventHub reports it; StartProcess polls for a non-null value and then hands
    /// it to TimeManager.
    /// </summary>
    private string m_latency;

    /// <summary>
    /// True until StartOpening, which keeps OnApplicationPause from acting during loading.
    /// </summary>
    private bool isLoading = true;
    /// <summary>
    /// Blocks repeated QuizStart requests until RecvQuizResult clears it.
    /// </summary>
    private bool isQuizStart;

    public int QuizCount { get; private set; }
    public QUIZ_REWARD_DATA[] QuizRewardData { get; private set;}
    public QuizResultData MyQuizResultData { get; private set; }

    /// <summary>
    /// Set by NextMaster when the master role passes to the local player; RandomSeedProcess
    /// consumes it to resend a seed.
    /// </summary>
    private bool m_isNextMaster;

    /// <summary>
    /// Cleared when the opening camera finishes, when a quiz start arrives, or by
    /// ApplicationDisableOpening; while it is true, a resume restarts the opening timing.
    /// </summary>
    private bool isOpening = true;
    /// <summary>
    /// Makes the sound and camera reset on resume during the opening happen only once.
    /// </summary>
    private bool isAppDisableOpening;
    private uint currentChanceID;
    private ResultSlot[] resultSlots;
    /// <summary>
    /// The running BGM fade; it is stopped before a new one starts so two fades never pull the
    /// volume in opposite directions.
    /// </summary>
    private IEnumerator IOpnineVolume;
    /// <summary>
    /// True while ResultProcess waits for isNextTime, so a resume knows to rebuild the 1.5 s result
    /// timer.
    /// </summary>
    private bool isResultState;
    private bool isEndingState;

    /// <summary>
    /// isNextTime is set by IeTimeCheck once processTimer reaches its target; processTimer holds
    /// game time plus any pause time added on resume.
    /// </summary>
    private bool isNextTime;
    private IEnumerator ieResultTimeCheck;
    private float processTimer = 0f;
    private float appDisableTime = 0f;
    #endregion Data

    /// <summary>
    /// Time of the last quiz start or result message, or of a resume; a message arriving within
    /// nextNetworkDelayTime of it is treated as catch-up and triggers synchronization.
    /// </summary>
    private float nextNetworkCheckTime = 0f;
    private bool isSynchronization;
    private readonly float nextNetworkDelayTime = 0.2f;
    private readonly float networkDisconnectTime = 10f;
    #region MonoBehaviour function

    private void Awake()
    {
        _instance = this;

        quizImage = new Dictionary<int, QuizImageData>();
        QuizRandom = null;

        QuizCount = 0;
        MyQuizResultData = new QuizResultData(QuizLangth, QuizTypeLangth);

        ping = new NetComponent_Ping();
        latency = new NetComponent_Latency();
        notifyUserList = new NetComponent_NotifyUserList();
        quizNetwork = new NetScenario_IngameQuiz();
        m_End = new NetComponent_IngameEnd();
        randomSeed = new NetComponent_ReqDanceSeed();
        
        // Each subscription here is removed in OnDestroy; a new delegate removes the old one
        // because delegates compare equal by target and method.
        EventHub.Inst.OnNotifyLatency += new EventHub._OnNotifyLatency(NotifyLatency);

        // Hooked before any request is sent so no reply arrives without a handler.
        quizNetwork.delegateQuizStart           = RecvQuizStart;
        quizNetwork.delegateQuizResult          = RecvQuizResult;
        quizNetwork.delegateIngameResult        = RecvIngameResult;
        quizNetwork.delegateUseChance           = RecvChance;
        quizNetwork.delegateQuizOrderUser       = RecvQuizOrder;
        quizNetwork.delegateSpin                = RecvSpin;

        // The seed reply creates QuizRandom, which is what releases the first wait in
        // StartProcess.
        randomSeed.callback = SetQuizRandomSeed;
        
        EventHub.Inst.OnNextMaster_Ingame += NextMaster;
        EventHub.Inst.OnRecvIngameQuit += QuizQuit;
    }

    void OnDestroy()
    {
        _instance = null;
        QuizRandom = null;

        EventHub.Inst.OnNotifyLatency -= new EventHub._OnNotifyLatency(NotifyLatency);

        EventHub.Inst.OnNextMaster_Ingame -= NextMaster;
        EventHub.Inst.OnRecvIngameQuit -= QuizQuit;

        ping.Dispose();
        latency.Dispose();
        notifyUserList.Dispose();
        quizNetwork.Dispose();
        m_End.Dispose();
        randomSeed.Dispose();

        // Releases the asset behind each downloaded quiz image.
        foreach (var data in quizImage)
        {
            AssetBundleLoader.Inst.UnloadAsset(data.Value.info);
        }


        //여기서 종료해주어야함
        if (charManager != null)
        {
            Destroy(charManager.gameObject);
        }
        if (cameraCtrl != null)
        {
            Destroy(cameraCtrl.gameObject);
        }

        if (ingameUI != null)
        {
            Destroy(ingameUI.gameObject);
        }
    }
    private void NextMaster(uint _uid)
    {
        // Only the local player's UID sets the flag; other handoffs are ignored here.
        if (_uid == PlayerInfo.Inst.m_UID)
        {
            m_isNextMaster = true;
        }
    }

    #endregion MonoBehaviour function

    #region function

    public void SetQuizRandomSeed(int seed)
    {
        // Clients given the same seed get the same System.Random sequence.
        QuizRandom = new System.Random(seed);
    }

    public void IngameNetStart()
    {
        StartCoroutine(StartProcess());
    }

    /// <summary>
    /// Each wait polls per frame, so the steps run strictly in order and a missing reply leaves the
    /// coroutine waiting at that step.
    /// </summary>
    IEnumerator StartProcess()
    {
        currentNetState = QuizStartNetState.RandomSeed;
        SendRandomSeed();
        while (QuizRandom == null)
        {
            yield return null;
        }

        currentNetState = QuizStartNetState.QuizInfo;

        // The reply callback moves the state to ImageDownload, which ends the poll below.
        quizNetwork.Info(charManager.GameMode, (uint[] _quizIDs, uint[] _chanceIDs) =>
        {
            quizIDs = _quizIDs;
            chanceIDs = _chanceIDs;
            ingameUI.quizChancePanel.SettingChance(chanceIDs);

            currentNetState = QuizStartNetState.ImageDownload;
        });

        while (currentNetState == QuizStartNetState.QuizInfo)
        {
            yield return Yielders.EndOfFrame;
        }

        // Images are loaded one after another, and each must finish before the next starts.
        for (int i = 0; i < quizIDs.Length; ++i)
        {
            yield return StartCoroutine(DownLoadImageProcess((int)quizIDs[i]));
        }

        currentNetState = QuizStartNetState.Latendcy;

        // Observers skip the ping and the latency report but still wait for m_latency.
        if (!PlayerInfo.Inst.IsObserver)
        {
            ping.PingCheck();
            while (ping.m_CheckComplete != true)
            {
                yield return Yielders.EndOfFrame;
            }

            // Worked case: if CorrectPlayTime gives 3, Latendcy_Send is invoked after 7 s; a
            // negative value or one of 10 or more sends it at once.
            if (PlayerPrefs.GetInt("SingleGame") != 1 && PlayerPrefsManager.HasStartTime() == true)
            {
                float time = TimeManager.CorrectPlayTime(PlayerPrefsManager.GetStartTime(), 0);
                if (time < 0)
                {
                    Latendcy_Send();
                }
                else if (10 > time)
                {
                    Invoke("Latendcy_Send", (10 - time));
                }
                else
                {
                    Latendcy_Send();
                }
            }
            else
            {
                Latendcy_Send();
            }
        }
        while (m_latency == null)
        {
            yield return null;
        }

        currentNetState = QuizStartNetState.StartTime;

        // A value above 1 drops the connection and ends startup without reaching End.
        if (TimeManager.CorrectPlayTime(m_latency, 0) > 1)
        {
            EventHub.NetConnect(false);
            yield break;
        }

        while (TimeManager.Compare(m_latency))
        {
            yield return null;
        }

        currentNetState = QuizStartNetState.End;

    }

    IEnumerator RandomSeedProcess()
    {
        // Only the master picks the seed; Random.Range with int bounds yields 0 to 49999.
        if (charManager.isMaster)
        {
            randomSeed.SendSeed(UnityEngine.Random.Range(0, 50000));
        }

        while (randomSeed.m_isSeed == false)
        {
            yield return Yielders.EndOfFrame;

            // If mastership passes to this client before a seed arrives, it takes the master role
            // and sends its own seed.
            if (m_isNextMaster)
            {
                charManager.SetMaster(true);
                randomSeed.SendSeed(UnityEngine.Random.Range(0, 50000));
                m_isNextMaster = false;
            }
        }
    }

    /// <summary>
    /// Skips IDs missing from the quiz table, quizzes without an image and images already stored;
    /// the callback runs in every case, after the load when there is one.
    /// </summary>
    IEnumerator DownLoadImageProcess(int id, delegateDownloadImageComplete callback = null)
    {
        if (TableManager.Inst.m_QuizTable.ContainsKey(id))
        {
            bool isDownloadSuccess = false;
            QUIZDATA quizInfo = TableManager.Inst.m_QuizTable[id];

            if (quizInfo.Image != null && !quizImage.ContainsKey(quizInfo.ID))
            {
                AssetBundleLoader.Inst.LoadTexture(quizInfo.Image, "", id, (_tex, _name) =>
                {
                    quizImage.Add(id, new QuizImageData()
                    {
                        info = quizInfo.Image,
                        texture = _tex
                    });
                    isDownloadSuccess = true;
                });
                // Waits until the loader's callback stores the texture.
                while (isDownloadSuccess == false)
                {
                    yield return null;
                }
            }
        }

        if (callback != null)
        {
            callback();
        }
    }

    public void DownLoadImage(int id, delegateDownloadImageComplete callback)
    {
        StartCoroutine(DownLoadImageProcess(id, callback));
    }
    public void SendRandomSeed()
    {
        StartCoroutine(RandomSeedProcess());
    }

    /// <summary>
    /// Called by name through Invoke in StartProcess, so renaming it breaks the delayed send.
    /// </summary>
    void Latendcy_Send()
    {
        latency.Latency(ping.ping);
    }

    void NotifyLatency(string _latency)
    {
        m_latency = _latency;
    }

    // 보상 세팅
    public void SetQuizReward()
    {
        // Reward rows are looked up by the current user count.
        QuizRewardData = TableManager.Inst.FindQuizRewardData(charManager.UserCount);
    }

    public void StartOpening()
    {
        // Sets the baseline for the message-gap check and marks loading as done so pause handling
        // begins.
        nextNetworkCheckTime = Time.time;
        isLoading = false;
        if (isOpening)
        {
            // Times the opening with the shared timer so a resume can continue the opening from
            // the elapsed time.
            ieResultTimeCheck = IeTimeCheck(cameraCtrl.OpeningTime);
            StartCoroutine(ieResultTimeCheck);

            // Fades the BGM down during the intro and back up when the camera opening completes.
            OpeningControll(false);
            ingameUI.PlaySound("QZ_Intro", false, false);
            ingameUI.PlaySound("QZ_Clap", false, false, false);
            charManager.PlayerEmotion("QZ_Clap", 0);
            cameraCtrl.Opening(() =>
            {
                OpeningControll(true);
                isOpening = false;

                cameraCtrl.SetEmotionActive(true);
                ingameUI.StartMiniMap();
            });
        }
    }

    void OpeningControll(bool isUp)
    {
        if(IOpnineVolume != null)
        {
            StopCoroutine(IOpnineVolume);
        }
        IOpnineVolume = OpeningVolume(isUp);
        StartCoroutine(IOpnineVolume);
    }

    IEnumerator OpeningVolume(bool isUp)
    {
        // Fades to the option volume when raising and to 0.1 when lowering, moving 0.9 per second;
        // from 1.0 down to 0.1 takes about one second.
        float targetVolume = isUp ? SoundManager.Inst.OptionBGMVolume : 0.1f;
        while (Mathf.Abs(SoundManager.Inst.BGMVolume - targetVolume) > 0.01f)
        {
            SoundManager.Inst.BGMVolume = Mathf.MoveTowards(SoundManager.Inst.BGMVolume, targetVolume, Time.deltaTime * 0.9f);
            yield return null;
        }

        // Snaps to the exact target once within 0.01, so the fade always ends on that value.
        SoundManager.Inst.BGMVolume = targetVolume;
    }


    public void QuizStart(bool isChance)
    {
        if (isQuizStart)
        {
            return;
        }

        // Once QuizCount reaches QuizLangth, the game is stopped instead of starting another quiz.
        if (QuizLangth <= QuizCount)
        {
            m_End.Stop();
        }
        else
        {
            if (!PlayerInfo.Inst.IsObserver)
            {
                // Requests the next 1-based quiz; observers send nothing but are still marked as
                // started.
                quizNetwork.Start(charManager.GameMode, isChance, QuizCount + 1);
            }
            isQuizStart = true;
        }
    }

    void QuizQuit()
    {
        ingameUI.StopProcess();
        StartCoroutine(Quit());
    }

    IEnumerator Quit()
    {
        cameraCtrl.SetEmotionActive(false);
        // Ending effects finish before the result UI is built.
        yield return StartCoroutine(EndingProcess());


        UIManager.Inst.CreateUI(UITYPE.GAMERESULT);
        while (!UIManager.Inst.Loaded(UITYPE.GAMERESULT))
        {
            yield return Yielders.EndOfFrame;
        }

        GameResult gameResult = UIManager.Inst.UIObj(UITYPE.GAMERESULT).GetComponent<GameResult>();
        gameResult.SetMode(charManager.GameMode);


        while (!gameResult.IsActive)
        {
            yield return Yielders.EndOfFrame;
        }

        // resultSlots comes from RecvIngameResult; the scene change waits until it has arrived.
        while (resultSlots == null)
        {
            yield return Yielders.EndOfFrame;
        }

        gameResult.Setting(resultSlots, MyQuizResultData);

        SceneManager.Inst.LoadScene(SCENE.WAITINGROOM);
    }

    void ChangeDefaultAnimation(uint UID)
    {
        CharManager_Quiz.CharData data = charManager.GetCharacterData(UID);
        if (data == null)
        {
            // An unknown UID only logs and returns, leaving animations unchanged.
            Debug.LogError("ChangeDefaultAnimation Error Not UID : " + UID);
            return;
        }
        
        data.tableUI.StartBulb(UID);
        data.charCtrl.m_AniCtrl.PlayEmotion("Select", -1, 0.95f, false, false, false);
        data.charCtrl.m_AniCtrl.SetStandAnimation(EStandType.Default);

        if (PlayerInfo.Inst.m_UID == UID)
        {
            cameraCtrl.SetEmotionActive(true);
        }
        data.character.SetEmotionActive(true);
    }

    public void TargetFocusView(uint chanceUID)
    {
        // A UID of 0 means no chance user, so the camera is left alone.
        if (chanceUID == 0)
        {
            return;
        }

        Transform chanceTrans =  charManager.SetChanceFocusUser(chanceUID, true);
        cameraCtrl.SetChance(chanceTrans);
        cameraCtrl.SetEmotionActive(false);
    }

    public void EndFocusView(uint chanceUID)
    {
        if (chanceUID == 0)
        {
            return;
        }

        charManager.SetChanceFocusUser(chanceUID, false);
        cameraCtrl.SetDefault();
        cameraCtrl.SetEmotionActive(true);
    }

    /// <summary>
    /// With more than one user it lasts about 9 s: 1 s, then two 2.5 s particle replays, then 3 s.
    /// With one user it waits only 1 s.
    /// </summary>
    IEnumerator EndingProcess()
    {
        var delay = new WaitForSeconds(1.0f);
        yield return delay;
        if (charManager.UserCount > 1)
        {
            GameObject particle = UIManager.Inst.UIObj(UITYPE.BOMB_ENDING_EFFECT);
            NGUITools.SetLayer(particle, LayerMask.NameToLayer("TargetCamera"));
            CustomFunction.RefreshShader(particle);
            particle.SetActive(true);

            ingameUI.EndingUI();
            charManager.FirstUserCenterFocusUser(false);
            cameraCtrl.SetEnding();

            for (int i = 0; i < 2; ++i)
            {
                delay = new WaitForSeconds(2.5f);
                yield return delay;
                // Turning the particle off and on again replays it.
                particle.SetActive(false);
                particle.SetActive(true);
            }

            delay = new WaitForSeconds(3.0f);
            yield return delay;
        }
    }
    #endregion function

    #region Network

    public void QuizResult(string rightAnswer)
    {
        if( PlayerInfo.Inst.IsObserver )
        {
            return;
        }

        quizNetwork.Decision(charManager.GameMode, rightAnswer);
    }

    public void RouletteSpin()
    {
        if (PlayerInfo.Inst.IsObserver)
        {
            return;
        }
        quizNetwork.Spin(charManager.GameMode);
    }

    IEnumerator ResultProcess(string answer, uint chanceUID, bool isSuccess, QuizUserData[] userDatas)
    {
        isResultState = true;
        // A missing current quiz leaves the type as NONE, which suppresses the chance animation
        // and marks the result as not a success.
        EQuizType type = EQuizType.NONE;
        EQuizCategory category = EQuizCategory.None;
        if (ingameUI.currentQuizData != null)
        {
            type = ingameUI.currentQuizData.Type;
            category = ingameUI.currentQuizData.category;
        }

        if (chanceUID != 0 && type != EQuizType.NONE)
        {
            ingameUI.PlaySound("QZ_Choose", false, false);
            ChangeDefaultAnimation(chanceUID);
        }
        // Waits for the 1.5 s timer started in RecvQuizResult, or its rebuilt copy after a resume.
        while (!isNextTime)
        {
            yield return null;
        }

        isResultState = false;
        float time = 0f;
        // Passes on how far the timer went past 1.5 s; if a resume added 4 s, processTimer is 4
        // and the UI gets 2.5.
        if(processTimer - 1.5f > 0)
        {
            time = processTimer - 1.5f;
        }

        ingameUI.QuizResult(answer, chanceUID != 0, time);
        charManager.SettingResult(answer, userDatas, type, category, currentChanceID, chanceUID, isSuccess && type != EQuizType.NONE, ingameUI.quizRightAnswerPanel);
    }

    IEnumerator IeTimeCheck(float nextTime, float durationTime = 0)
    {
        // durationTime credits pause time up front, because Time.time does not advance while the
        // app is paused; with nextTime 1.5 and durationTime 2, the loop is skipped and isNextTime
        // is set at once.
        processTimer += durationTime;
        float time = Time.time;
        while (processTimer < nextTime)
        {
            processTimer += (Time.time - time);
            time = Time.time;
            yield return null;
        }
        isNextTime = true;
    }

    IEnumerator ApplicationDisableOpening()
    {
        
        while (!isNextTime)
        {
            yield return null;
        }
        
        // The minimap starts offset by however long the timer ran past the opening length.
        float miniMapTime = 0f;
        if (processTimer - cameraCtrl.OpeningTime > 0)
        {
            miniMapTime = processTimer - cameraCtrl.OpeningTime;
        }

        isOpening = false;

        cameraCtrl.SetEmotionActive(true);
        ingameUI.StartMiniMap(miniMapTime);
    }

    void RecvQuizStart(int quizIndex, bool isChance, uint chanceUID, uint chanceID, uint chanceQuizeID)
    {
        isOpening = false;
        currentChanceID = 0;
        if (!isChance)
        {
            // A regular quiz sets QuizCount to the server's 1-based index; chance quizzes leave it
            // unchanged.
            QuizCount = quizIndex;
            ingameUI.SettingQuizInfo(quizIDs[quizIndex - 1]);
        }
        else
        {
            currentChanceID = chanceID;
            ingameUI.SettingQuizInfo(chanceQuizeID, chanceID, chanceUID);
        }
        charManager.SetStandAnimation(0,EStandType.Default);

        // Outside the gap the quiz UI starts normally, unless the UI is still on the minimap or
        // the opening. Inside the gap the synchronization view is shown, and several handlers
        // ignore messages until a later message arrives outside the gap.
        if (Time.time - nextNetworkCheckTime > nextNetworkDelayTime)
        {
            if (ingameUI.currentState != IngameQuizUI.QuizState.MiniMap && ingameUI.currentState != IngameQuizUI.QuizState.Opening)
            {
                if (ingameUI.currentState == IngameQuizUI.QuizState.Chance)
                {
                    cameraCtrl.SetDefault();
                    charManager.SettingDefaultCharacterAll();
                }
                ingameUI.StartQuiz();
            }
            isSynchronization = false;
        }
        else
        {
            ingameUI.ShowSynchronization();
            isSynchronization = true;
        }
        nextNetworkCheckTime = Time.time;
    }

    void RecvQuizResult(string answer, bool isChance, uint chanceUID, QuizUserData[] userDatas)
    {
        if (Time.time - nextNetworkCheckTime > nextNetworkDelayTime)
        {
            ingameUI.quizQuestionPanel.StopCount();
            isQuizStart = false;

            bool isSuccess = false;
            // Checks the chance user's entry when there is one, otherwise the local player's; a
            // rank above 0 counts as success.
            uint currentUID = chanceUID == 0 ? PlayerInfo.Inst.m_UID : chanceUID;
            for (int i = 0; i < userDatas.Length; ++i)
            {
                QuizUserData data = userDatas[i];

                if (data.UID == currentUID && data.rank > 0)
                {
                    isSuccess = true;
                }
            }

            isSuccess = isSuccess && ingameUI.currentQuizData != null;
            ingameUI.SetQuizResult(answer, isSuccess, chanceUID != 0);
            // Restarts the shared timer at 0 so ResultProcess waits 1.5 s before showing the
            // result.
            isNextTime = false;
            processTimer = 0f;
            if (ieResultTimeCheck != null)
            {
                StopCoroutine(ieResultTimeCheck);
                ieResultTimeCheck = null;
            }
            ieResultTimeCheck = IeTimeCheck(1.5f);
            StartCoroutine(ieResultTimeCheck);
            StartCoroutine(ResultProcess(answer, chanceUID, isSuccess, userDatas));
            isSynchronization = false;
        }
        else
        {
            // A catch-up result only resets the camera and characters to their defaults and shows
            // the synchronization view.
            cameraCtrl.SetDefault();
            charManager.SettingDefaultCharacterAll();
            charManager.SetStandAnimation(0, EStandType.Default);
            ingameUI.ShowSynchronization();
            isSynchronization = true;
        }

        nextNetworkCheckTime = Time.time;
    }

    void RecvIngameResult(ResultSlot[] slot)
    {
        // Ignored while synchronizing; Quit waits until resultSlots is set.
        if (isSynchronization)
        {
            return;
        }

        resultSlots = slot;
        charManager.SettingSlotUserInfo(resultSlots);
    }

    void RecvChance(uint UID)
    {
        if (isSynchronization)
        {
            return;
        }

        ingameUI.ChanceState(UID);
        charManager.SettingChance(UID);
    }

    void RecvQuizOrder(uint UID, int order)
    {
        if (isSynchronization)
        {
            return;
        }


        ingameUI.PlaySound("QZ_Choose", false, false);
        charManager.SettingSetOrder(UID, order);

        ChangeDefaultAnimation(UID);

        ingameUI.SetPrizeMoney(order);
    }

    void RecvSpin()
    {
        // A spin inside the message gap is dropped and does not move nextNetworkCheckTime.
        if (Time.time - nextNetworkCheckTime > nextNetworkDelayTime)
        {
            ingameUI.StartChanceSpin();
        }

    }

    #endregion Network

    void OnApplicationPause(bool pauseStatus)
    {
        // Pauses are ignored while loading, synchronizing or ending, and for a non-observer who
        // plays alone.
        if (isLoading || isSynchronization || SceneManager.Inst.IsEndIngame)
        {
            return;
        }

        if (!PlayerInfo.Inst.IsObserver && charManager.UserCount == 1)
        {
            return;
        }

        if (pauseStatus)
        {
            appDisableTime = Time.realtimeSinceStartup;
        }
        else
        {
            // Real time measures the pause, because Time.time stood still meanwhile.
            float durationTime = Time.realtimeSinceStartup - appDisableTime;
            nextNetworkCheckTime = Time.time;

            if (!isOpening)
            {
                if (isResultState)
                {
                    // In the result wait, the 1.5 s timer is rebuilt with the pause time credited
                    // so the result appears as if no time was lost.
                    if (ieResultTimeCheck != null)
                    {
                        StopCoroutine(ieResultTimeCheck);
                        ieResultTimeCheck = null;
                    }
                    isNextTime = false;
                    ieResultTimeCheck = IeTimeCheck(1.5f, durationTime);
                    StartCoroutine(ieResultTimeCheck);
                }

                ingameUI.ApplicationPause(durationTime);
            }
            else
            {
                // During the opening, every coroutine on this object is stopped, fades and timers
                // included. The opening timer is then rebuilt with the pause time, and
                // ApplicationDisableOpening finishes the opening once it elapses.
                StopAllCoroutines();
                if (!isAppDisableOpening)
                {
                    ingameUI.StopSound(true);
                    ingameUI.StopSound(false);
                    SoundManager.Inst.BGMVolume = SoundManager.Inst.OptionBGMVolume;

                    cameraCtrl.SetDefault();
                    isAppDisableOpening = true;
                }

                isNextTime = false;
                ieResultTimeCheck = IeTimeCheck(cameraCtrl.OpeningTime, durationTime);
                StartCoroutine(ieResultTimeCheck);
                StartCoroutine(ApplicationDisableOpening());
                
                ingameUI.ShowSynchronization();
            }
        }
    }
}
