/*
 * Drives loading of a bubble-mode scene as a coroutine. It optionally reloads the stage, prepares
 * the song and keynote data, then requests the UI prefabs and waits for each one. It then
 * exchanges a seed over the network, builds the characters and camera, and hands them to the
 * bubble manager. Finally it fetches a title through the title match window and syncs on a ping
 * before starting play. Each finished step advances the shared loading bar by one tick, and the
 * seed loop reacts to master changes through m_isNextMaster.
 */
using System;
using UnityEngine;
using System.Collections;

public class InGame_TitleBubbleSceneCtrl : InGame_BubbleSceneCtrl
{
    protected override IEnumerator SceneProgress()
    {
        // Twenty equals the number of IncreaseProgress calls in this method, so adding or removing
        // a step means changing this count for the bar to fill exactly; the latency abort path
        // stops one tick short.
        m_loadingObjectCount = 20;
        UIManager.Inst.SetProgressCount(m_loadingObjectCount);

        // Subscribed before the seed exchange and removed right after the seed arrives, so master
        // changes are only handled during that wait.
        EventHub.Inst.OnNextMaster_Ingame += HandleOnNextMaster_Ingame;
        MailAlert.Inst.HideAlert();

        UIManager.Inst.IncreaseProgress("");

        yield return Yielders.EndOfFrame;

        // When m_OnBackground is set, the stage is loaded again from the saved StageID and the
        // coroutine waits on StageLoader's m_isDone flag before going on.
        if (PlayerInfo.Inst.m_OnBackground)
        {
            StageLoader.Inst.LoadStage(PlayerPrefs.GetInt("StageID"));
            while (!StageLoader.Inst.m_isDone)
            {
                yield return Yielders.EndOfFrame;
            }
        }

        UIManager.Inst.IncreaseProgress("");

        // 노트 파싱
        #region 곡 정보
        // UI로딩
        SoundManager.Inst.StopBGM();

        var currentMode = SceneManager.GameMode;
        // The song comes from the MusicID_Bubble preference together with the current game mode;
        // difficulty is set on KeyNoteInfo before that song's keynote file is loaded.
        var musicInfo = SoundManager.MusicInfoTable.GetMusicInfo(PlayerPrefs.GetInt("MusicID_Bubble"), currentMode);
        KeyNoteInfo.Inst.SetLevelOfDifficulty(musicInfo.Difficulty);
        KeyNoteInfo.Inst.LoadFile(musicInfo.Keynote);
        SoundManager.Inst.SetBGM(musicInfo);

        // Blocks frame by frame until SoundManager reports the BGM ready to play.
        while (!SoundManager.Inst.IsReadyToPlay())
            yield return Yielders.EndOfFrame;

        UIManager.Inst.IncreaseProgress("");

        // The wow particle is loaded and awaited on its own before any other UI is requested, and
        // it has no tick of its own.
        this.LoadUI(PlayerInfo.Inst.WowParticle);
        while (!UIManager.Inst.Loaded(PlayerInfo.Inst.WowParticle))
            yield return Yielders.EndOfFrame;

        // All remaining UI is requested at once and then awaited one type at a time below, so
        // ticks always come in this fixed order whichever load finishes first.
        this.LoadUI(UITYPE.BUBBLE_UI);
        this.LoadUI(PlayerInfo.Inst.BubbleTouchParticle);
        this.LoadUI(UITYPE.CLASSIC_SCORE);
        this.LoadUI(UITYPE.CLASSIC_MUSICINFO);
        this.LoadUI(UITYPE.FEVER_EFFECT);
        this.LoadUI(UITYPE.INGAME_SHORTCUT);
        this.LoadUI(UITYPE.SHORTCHAT_WINDOW);

        UIManager.Inst.CreateIndependentUI(UITYPE.SPOTLIGHT);
        UIManager.Inst.CreateIndependentUI(UITYPE.WIN_SPOT);
        while (!UIManager.Inst.Loaded(UITYPE.WIN_SPOT))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("");

        
        while (!UIManager.Inst.Loaded(UITYPE.BUBBLE_UI))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("");

        while (!UIManager.Inst.Loaded(PlayerInfo.Inst.BubbleTouchParticle))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("");

        // Needs both BUBBLE_UI and the touch particle loaded, which the two waits above ensure;
        // the prefabs must hold children named Bubble Manager, Single Effect and Drag Effect,
        // since the Find and GetComponent results are used unchecked.
        var bubbleUIRootTrans = UIManager.Inst.UIObj(UITYPE.BUBBLE_UI).transform;
        var bubbleMgrTrans = bubbleUIRootTrans.Find("Bubble Manager");
        BubbleManager bubbleMgr = bubbleMgrTrans.gameObject.AddComponent<BubbleManager>();

        var keynoteEffect = UIManager.Inst.UIObj(PlayerInfo.Inst.BubbleTouchParticle).transform;
        bubbleMgr.SingleParticle = keynoteEffect.Find("Single Effect").GetComponent<ParticleSystem>();
        bubbleMgr.DragParticle = keynoteEffect.Find("Drag Effect").GetComponent<ParticleSystem>();

        while (!UIManager.Inst.Loaded(UITYPE.CLASSIC_SCORE))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("");

        while (!UIManager.Inst.Loaded(UITYPE.CLASSIC_MUSICINFO))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("");

        while (!UIManager.Inst.Loaded(UITYPE.FEVER_EFFECT))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("");

        while (!UIManager.Inst.Loaded(UITYPE.INGAME_SHORTCUT))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("DanceScene::Loaded()게임 점수 UI 로딩 완료");

        while (!UIManager.Inst.Loaded(UITYPE.SPOTLIGHT))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("");

        while (!UIManager.Inst.Loaded(UITYPE.SHORTCHAT_WINDOW))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("");
        #endregion


        #region 조건 체크
        UIManager.Inst.IncreaseProgress("");

        // The seed is sent, then the loop checks RecvSeed each frame; if m_isNextMaster is raised
        // meanwhile, this client takes the master role, clears the flag so the switch happens
        // once, and sends its seed again.
        var netScenario = FindObjectOfType<NetScenario_Ingame>();
        netScenario.SendSeed();
        while (!netScenario.RecvSeed)
        {
            yield return Yielders.EndOfFrame;

            if (m_isNextMaster)
            {
                netScenario.Master(true);
                m_isNextMaster = false;
                netScenario.SendSeed();
            }
        }

        UIManager.Inst.IncreaseProgress("");

        // From here on, master changes no longer reach this handler.
        EventHub.Inst.OnNextMaster_Ingame -= HandleOnNextMaster_Ingame;

        #endregion


        // 동적 오브젝트들 생성
        #region 인게임 매니저
        m_charMgr = FindObjectOfType<CharManager_Bubble>();
        // Characters are set up for the same game mode; one tick follows when Loading clears and
        // one when Loading_Dance clears.
        m_charMgr.Init(currentMode);

        // 캐릭터 애니메이션 로딩
        while (m_charMgr.Loading)
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("");

        while (m_charMgr.Loading_Dance)
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("캐릭터 에니메이션 로딩 완료");


        // The camera prefab is instantiated from Resources and kept in m_LoadObj with the other
        // objects this controller loads.
        var CameraObj = Instantiate(Resources.Load("Camera/CameraAni_Bubble")) as GameObject;
        m_LoadObj.Add(CameraObj);
        UIManager.Inst.IncreaseProgress("");


        yield return Yielders.EndOfFrame;

        // The character manager, network scenario, camera controller and mode are packed in this
        // order into an untyped object array; nothing here checks the element types.
        var readyParams = new object[] { m_charMgr, netScenario, CameraObj.GetComponent<CameraCtrl_Base>(), currentMode };
        BubbleManager.Inst.ReadyBubbleMode(readyParams);
        UIManager.Inst.IncreaseProgress("");

        yield return Yielders.EndOfFrame;
        #endregion

        m_charMgr.ImplementRemoveUser();

        // The title match window is added through SceneManager and polled with yield return null;
        // GetTitleID is then called, and the coroutine waits for m_isGetTitle before ticking.
        SceneManager.Inst.CreateUI_AddScene(UITYPE.TITLEMATCH_WINDOW);
        while (!UIManager.Inst.Loaded(UITYPE.TITLEMATCH_WINDOW))
            yield return null;

        Ingame_TitleModeManager match = UIManager.Inst.UIObj(UITYPE.TITLEMATCH_WINDOW).GetComponent<Ingame_TitleModeManager>();
        match.GetTitleID();

        while (!match.m_isGetTitle)
            yield return null;

        UIManager.Inst.IncreaseProgress("");

        // After Ping, the coroutine waits for m_latency to be set. If CorrectPlayTime on it
        // exceeds 1, the connection is reported lost and the coroutine ends without
        // LoadingComplete; otherwise it waits while Compare returns true.
        netScenario.Ping();
        while (m_latency == null)
            yield return null;

        if (TimeManager.CorrectPlayTime(m_latency, 0) > 1)
        {
            EventHub.NetConnect(false);
            yield break;
        }

        while (TimeManager.Compare(m_latency))
            yield return null;

        UIManager.Inst.IncreaseProgress("");

        // Half a second after the sync, bubble play starts, and only then is LoadingComplete
        // signalled.
        yield return Yielders.GetSecond(0.5f);
        BubbleManager.Inst.StartBubbleMode();
        LoadingComplete();
    }
}
