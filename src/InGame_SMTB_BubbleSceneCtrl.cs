/*
 * Runs the SMTB bubble-mode loading screen as one coroutine that does each step in order, waiting
 * frame by frame until it finishes. The steps are an optional stage reload, music and keynote
 * setup, loading the UI prefabs, attaching BubbleManager_SMTB, a seed exchange with the network
 * scenario, camera and character setup, and a latency check. Each finished step calls
 * IncreaseProgress to advance the loading bar. The master-change handler is subscribed only around
 * the seed exchange. The bubble mode starts, followed by LoadingComplete, only after the latency
 * wait ends.
 */
using System.Collections;
using UnityEngine;

public class InGame_SMTB_BubbleSceneCtrl : InGame_BubbleSceneCtrl
{
    protected override IEnumerator SceneProgress()
    {
        // The 16 IncreaseProgress calls below match this count, so adding or removing a step means
        // changing this number as well.
        m_loadingObjectCount = 16;
        UIManager.Inst.SetProgressCount(m_loadingObjectCount);
        // Subscribed before the seed exchange so that a master handover reported during it sets
        // m_isNextMaster for the seed loop to act on.
        EventHub.Inst.OnNextMaster_Ingame += HandleOnNextMaster_Ingame;
        MailAlert.Inst.HideAlert();

        UIManager.Inst.IncreaseProgress("초기화");
        yield return Yielders.EndOfFrame;

        //--------------------------------------------------------------------------------------------
        // ※ 올 클리어 판단은 백그라운드에서 인게임 넘어감에 체크해줘야한다
        //    (Finish 함수로 넘어가면 클라이언트 게임 종료도 함께 처리되기 때문)

        if (PlayerInfo.Inst.m_OnBackground)
        {
            // The stage is reloaded from the StageID saved in PlayerPrefs only when the client
            // came back from the background. The progress step after this block is counted either
            // way, which keeps the total fixed.
            StageLoader.Inst.LoadStage(PlayerPrefs.GetInt("StageID"));
            while (!StageLoader.Inst.m_isDone)
            {
                yield return Yielders.EndOfFrame;
            }
        }
        UIManager.Inst.IncreaseProgress("스테이지 완료");
        //---------------------------------------------------------------------------------------------

        SoundManager.Inst.StopBGM();

        var currentMode = SceneManager.GameMode;
        // The music is looked up by the bubble-mode ID in PlayerPrefs together with the current
        // game mode. The difficulty is set before the keynote file is loaded, and the BGM is set
        // after it.
        var musicInfo = SoundManager.MusicInfoTable.GetMusicInfo(PlayerPrefs.GetInt("MusicID_Bubble"), currentMode);
        KeyNoteInfo.Inst.SetLevelOfDifficulty(musicInfo.Difficulty);
        KeyNoteInfo.Inst.LoadFile(musicInfo.Keynote);
        SoundManager.Inst.SetBGM(musicInfo);

        while (!SoundManager.Inst.IsReadyToPlay())
        {
            yield return Yielders.EndOfFrame;
        }
        UIManager.Inst.IncreaseProgress("음원 완료");

        LoadUI(PlayerInfo.Inst.WowParticle);
        while (!UIManager.Inst.Loaded(PlayerInfo.Inst.WowParticle))
        {
            yield return Yielders.EndOfFrame;
        }

        // Both are requested before either is waited on, so their loads can overlap, and the
        // bubble manager below needs both.
        LoadUI(PlayerInfo.Inst.BubbleTouchParticle);
        LoadUI(UITYPE.BUBBLE_UI);

        while (!UIManager.Inst.Loaded(PlayerInfo.Inst.BubbleTouchParticle))
        {
            yield return Yielders.EndOfFrame;
        }

        while (!UIManager.Inst.Loaded(UITYPE.BUBBLE_UI))
        {
            yield return Yielders.EndOfFrame;
        }

        // BubbleManager 부착
        var bubbleUIRootTrans = UIManager.Inst.UIObj(UITYPE.BUBBLE_UI).transform;
        var bubbleMgrTrans = bubbleUIRootTrans.Find("Bubble Manager");
        // Find returns null if the prefab has no child named "Bubble Manager", and this line would
        // then throw.
        var bubbleMgr = bubbleMgrTrans.gameObject.AddComponent<BubbleManager_SMTB>();

        var keynoteEffect = UIManager.Inst.UIObj(PlayerInfo.Inst.BubbleTouchParticle).transform;
        bubbleMgr.SingleParticle = keynoteEffect.Find("Single Effect").GetComponent<ParticleSystem>();
        bubbleMgr.DragParticle = keynoteEffect.Find("Drag Effect").GetComponent<ParticleSystem>();

        UIManager.Inst.IncreaseProgress("버블 UI 완료");

        // The remaining UI is requested all at once and then awaited one by one, so the waits only
        // decide when each progress step is counted.
        LoadUI(UITYPE.SMTB_UI);
        LoadUI(UITYPE.CLASSIC_MUSICINFO);
        LoadUI(UITYPE.FEVER_EFFECT);
        LoadUI(UITYPE.INGAME_SHORTCUT);
        LoadUI(UITYPE.SHORTCHAT_WINDOW);
        LoadUI(UITYPE.JUDGEEFFECT_SMTB);
        UIManager.Inst.CreateIndependentUI(UITYPE.SPOTLIGHT_TS);

        while (!UIManager.Inst.Loaded(UITYPE.SMTB_UI))
        {
            yield return Yielders.EndOfFrame;
        }

        UIManager.Inst.IncreaseProgress("SMTB UI 완료");

        while (!UIManager.Inst.Loaded(UITYPE.CLASSIC_MUSICINFO))
        {
            yield return Yielders.EndOfFrame;
        }

        UIManager.Inst.IncreaseProgress("음악 정보 UI 완료");

        while (!UIManager.Inst.Loaded(UITYPE.FEVER_EFFECT))
        {
            yield return Yielders.EndOfFrame;
        }

        UIManager.Inst.IncreaseProgress("피버 이펙트 완료");

        while (!UIManager.Inst.Loaded(UITYPE.INGAME_SHORTCUT))
        {
            yield return Yielders.EndOfFrame;
        }

        UIManager.Inst.IncreaseProgress("인게임 숏컷 UI 완료");

        while (!UIManager.Inst.Loaded(UITYPE.SHORTCHAT_WINDOW))
        {
            yield return Yielders.EndOfFrame;
        }

        UIManager.Inst.IncreaseProgress("인게임 채팅 UI 완료");


        while (!UIManager.Inst.Loaded(UITYPE.SPOTLIGHT_TS))
        {
            yield return Yielders.EndOfFrame;
        }

        while (!UIManager.Inst.Loaded(UITYPE.JUDGEEFFECT_SMTB))
        {
            yield return Yielders.EndOfFrame;
        }

        UIManager.Inst.IncreaseProgress("스포트 라이트 완료");

        var netScenario = FindObjectOfType<NetScenario_Ingame>();
        netScenario.SendSeed();

        // If this client is made master while waiting, it takes the master role, clears the flag
        // so each notice is handled once, and sends its seed again.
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
        UIManager.Inst.IncreaseProgress("댄스 시드 초기화 완료");

        var cameraObj = Instantiate(Resources.Load("Camera/CameraAni_SMTB")) as GameObject;
        m_LoadObj.Add(cameraObj);

        yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("카메라 로드 완료");

        EventHub.Inst.OnNextMaster_Ingame -= HandleOnNextMaster_Ingame;

        m_charMgr = FindObjectOfType<CharManager_Bubble_SMTB>();
        m_charMgr.Init(currentMode);

        while (m_charMgr.Loading)
        {
            yield return Yielders.EndOfFrame;
        }
        UIManager.Inst.IncreaseProgress("캐릭터 매니져 초기화 완료");

        while (m_charMgr.Loading_Dance)
        {
            yield return Yielders.EndOfFrame;
        }

        UIManager.Inst.IncreaseProgress("댄스 로드 완료");

        // These travel as an untyped array, so ReadyBubbleMode receives them in exactly this
        // order: character manager, network scenario, camera control, game mode.
        object[] readyParams = new object[] { m_charMgr, netScenario, cameraObj.GetComponent<CameraCtrl_SMTB>(), currentMode };
        bubbleMgr.ReadyBubbleMode(readyParams);

        m_charMgr.ImplementRemoveUser();

        yield return Yielders.EndOfFrame;

        UIManager.Inst.IncreaseProgress("사전 준비 완료");

        netScenario.Ping();

        while (m_latency == null)
        {
            yield return Yielders.EndOfFrame;
        }

        // If the play time corrected by the measured latency is above 1, the connection is
        // reported as lost and loading stops without LoadingComplete.
        if (TimeManager.CorrectPlayTime(m_latency, 0) > 1)
        {
            EventHub.NetConnect(false);
            yield break;
        }

        while (TimeManager.Compare(m_latency))
        {
            yield return Yielders.EndOfFrame;
        }

        UIManager.Inst.IncreaseProgress("레이턴시 완료");
        bubbleMgr.StartBubbleMode();
        LoadingComplete();
    }
}
