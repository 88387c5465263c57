/*
 * Loads a zombie bubble scene as a coroutine whose progress bar length depends on the players. It
 * first counts loading items per user from the zombie character manager. It then steps through
 * stage, song, UI, seed exchange, character items and animations, camera, bubble manager setup and
 * a ping sync before play starts. Item completion is tracked by an event counter: Awake subscribes
 * a handler that lowers m_itemLoadingCount on each OnEndLoadingObject event, and OnDestroy removes
 * it. The coroutine compares that counter with a local count to give one tick per finished item,
 * and most ticks are followed by a one-frame yield.
 */
using UnityEngine;
using System.Collections;

public class InGame_Zombie_BubbleSceneCtrl : InGame_BubbleSceneCtrl
{
    protected override IEnumerator SceneProgress()
    {
        // The found manager is cast to CharManager_Zombie_Bubble; the explicit cast throws if the
        // scene holds a different CharManager_Bubble type.
        m_charMgr = FindObjectOfType<CharManager_Bubble>();
        CharManager_Zombie_Bubble ZombieManaber = (CharManager_Zombie_Bubble)m_charMgr;
        UserInfo[] userInfo = ZombieManaber.GetUserInfo();

        // Each user adds its loading item count plus one. For example, three users with 2, 0 and 4
        // items give 3 + 1 + 5 = 9, making the bar 32 + 9 = 41 ticks. An empty user array leaves
        // the count at 0 and skips the item loop.
        int itemLoadingCount = 0;
        for (int i = 0; i < userInfo.Length; ++i)
        {
            itemLoadingCount += CustomFunction.GetLoadingItemCount(userInfo[i]) + 1;
        }

        // The event counter and the local count start equal here; any decrements made by earlier
        // events are overwritten.
        m_itemLoadingCount = itemLoadingCount;
        m_loadingObjectCount = 32 + itemLoadingCount;
        UIManager.Inst.SetProgressCount(m_loadingObjectCount);
        // Subscribed only for the seed exchange; removed once RecvSeed turns true.
        EventHub.Inst.OnNextMaster_Ingame += HandleOnNextMaster_Ingame;
        MailAlert.Inst.HideAlert();
        if (PlayerInfo.Inst.m_OnBackground)
        {
            StageLoader.Inst.LoadStage(PlayerPrefs.GetInt("StageID"));
            while (!StageLoader.Inst.m_isDone)
            {
                yield return Yielders.EndOfFrame;
            }
        }
        UIManager.Inst.IncreaseProgress("스테이지 완료");

        yield return Yielders.EndOfFrame;
        // 노트 파싱
        #region 곡 정보
        // UI로딩
        SoundManager.Inst.StopBGM();
        var currentMode = SceneManager.GameMode;
        var musicInfo = SoundManager.MusicInfoTable.GetMusicInfo(PlayerPrefs.GetInt("MusicID_Bubble"), currentMode);
        KeyNoteInfo.Inst.SetLevelOfDifficulty(musicInfo.Difficulty);
        KeyNoteInfo.Inst.LoadFile(musicInfo.Keynote);
        SoundManager.Inst.SetBGM(musicInfo);

        while (!SoundManager.Inst.IsReadyToPlay())
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("음악 완료");

        yield return Yielders.EndOfFrame;

        this.LoadUI(PlayerInfo.Inst.WowParticle);
        while (!UIManager.Inst.Loaded(PlayerInfo.Inst.WowParticle))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("와우 파티클 완료");

        yield return Yielders.EndOfFrame;

        // These requests go out together, and the waits below take them one at a time, with a tick
        // and a frame yield after each.
        this.LoadUI(UITYPE.BUBBLE_UI);
        this.LoadUI(PlayerInfo.Inst.BubbleTouchParticle);
        this.LoadUI(UITYPE.CLASSIC_MUSICINFO);
        this.LoadUI(UITYPE.FEVER_EFFECT);
        this.LoadUI(UITYPE.INGAME_SHORTCUT);
        this.LoadUI(UITYPE.SHORTCHAT_WINDOW);
        this.LoadUI(UITYPE.ZOMBIE_INGAME_UI);
        UIManager.Inst.CreateIndependentUI(UITYPE.SPOTLIGHT);

        while (!UIManager.Inst.Loaded(UITYPE.BUBBLE_UI))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("키노트 UI 완료");

        yield return Yielders.EndOfFrame;

        while (!UIManager.Inst.Loaded(PlayerInfo.Inst.BubbleTouchParticle))
            yield return Yielders.EndOfFrame;

        // BubbleManager_Zombie is attached to the Bubble Manager child once BUBBLE_UI and the
        // touch particle are both loaded; its particles come from children named Single Effect and
        // Drag Effect, used unchecked.
        var bubbleUIRootTrans = UIManager.Inst.UIObj(UITYPE.BUBBLE_UI).transform;
        var bubbleMgrTrans = bubbleUIRootTrans.Find("Bubble Manager");
        BubbleManager_Zombie bubbleMgr = bubbleMgrTrans.gameObject.AddComponent<BubbleManager_Zombie>();

        var keynoteEffect = UIManager.Inst.UIObj(PlayerInfo.Inst.BubbleTouchParticle).transform;
        bubbleMgr.SingleParticle = keynoteEffect.Find("Single Effect").GetComponent<ParticleSystem>();
        bubbleMgr.DragParticle = keynoteEffect.Find("Drag Effect").GetComponent<ParticleSystem>();
        UIManager.Inst.IncreaseProgress("터치 파티클 완료");

        yield return Yielders.EndOfFrame;

        while (!UIManager.Inst.Loaded(UITYPE.CLASSIC_MUSICINFO))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("곡정보 UI 완료");

        yield return Yielders.EndOfFrame;
        
        while (!UIManager.Inst.Loaded(UITYPE.FEVER_EFFECT))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("피버 파티클 완료");
        
        yield return Yielders.EndOfFrame;
        
        while (!UIManager.Inst.Loaded(UITYPE.INGAME_SHORTCUT))
            yield return Yielders.EndOfFrame;
        // The exit entry of the in-game shortcut is turned off for this mode as soon as it is
        // loaded.
        UIManager.Inst.UIObj(UITYPE.INGAME_SHORTCUT).GetComponent<Ingame_Shortcut>().SetActive_Exit(false);
        UIManager.Inst.IncreaseProgress("인게임메뉴 UI 완료");

        yield return Yielders.EndOfFrame;

        while (!UIManager.Inst.Loaded(UITYPE.SHORTCHAT_WINDOW))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("인게임채팅 UI 완료");

        yield return Yielders.EndOfFrame;

        while (!UIManager.Inst.Loaded(UITYPE.ZOMBIE_INGAME_UI))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("좀비 UI 완료");

        yield return Yielders.EndOfFrame;

        while (!UIManager.Inst.Loaded(UITYPE.SPOTLIGHT))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("스포트라이트 완료");
        yield return Yielders.EndOfFrame;
        #endregion

        #region 조건 체크
        // The flag is cleared before the master switch, so one change is handled once per frame
        // check.
        var netScenario = FindObjectOfType<NetScenario_Ingame>();
        netScenario.SendSeed();
        while (!netScenario.RecvSeed)
        {
            yield return Yielders.EndOfFrame;
            if (m_isNextMaster)
            {
                m_isNextMaster = false;
                netScenario.Master(true);
                netScenario.SendSeed(); // 나와 방장의 시드가 다를수가 있다. 방장이 재선출이 됐으니 방장 시드를 다시 받아야함 
            }
        }
        EventHub.Inst.OnNextMaster_Ingame -= HandleOnNextMaster_Ingame;
        UIManager.Inst.IncreaseProgress("시드 전송 완료");

        yield return Yielders.EndOfFrame;
        #endregion

        // 동적 오브젝트들 생성
        #region 인게임 매니저

        ZombieManaber.Init(currentMode);

        // After Init, each pass waits until the event counter drops below the local count, then
        // lowers the local count and ticks once. With 3 items and two events in one frame,
        // m_itemLoadingCount is 1: the checks 1 >= 3 and 1 >= 2 both fail, giving two ticks at
        // once; 1 >= 1 then waits until a third event makes it 0. The loop ends only after as many
        // events as items were counted.
        while(itemLoadingCount > 0)
        {
            while(m_itemLoadingCount >= itemLoadingCount)
            {
                yield return Yielders.EndOfFrame;
            }

            --itemLoadingCount;
            UIManager.Inst.IncreaseProgress("아이템 로딩" + itemLoadingCount + " 남음");
        }

        yield return Yielders.EndOfFrame;

        #region UserinfoLoadding Check

        // Character loading ticks once when Loading clears, then once per HumanoidAnimationLoading
        // entry and once per GenericAnimationLoading entry, each awaited in index order, and
        // finally once for Loading_Dance.
        while (ZombieManaber.Loading)
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("캐릭터 모델링 완료");

        yield return Yielders.EndOfFrame;

        for (int i = 0; i < ZombieManaber.HumanoidAnimationLoading.Length; i++)
        {
            while (ZombieManaber.HumanoidAnimationLoading[i])
                yield return Yielders.EndOfFrame;
            UIManager.Inst.IncreaseProgress("휴먼 애니" + (i + 1) + " 완료");
        }


        for (int i = 0; i < ZombieManaber.GenericAnimationLoading.Length; i++)
        {
            while (ZombieManaber.GenericAnimationLoading[i])
                yield return Yielders.EndOfFrame;
            UIManager.Inst.IncreaseProgress("제네릭 애니" + (i + 1) + " 완료");
        }
        #endregion

        while (ZombieManaber.Loading_Dance)
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("캐릭터 애니메이션 완료");
        yield return Yielders.EndOfFrame;


        // The camera prefab is instantiated from Resources and kept in m_LoadObj with the other
        // objects this controller loads.
        var CameraObj = Instantiate(Resources.Load("Camera/CameraAni_Zombie_Bubble")) as GameObject;
        m_LoadObj.Add(CameraObj);
        UIManager.Inst.IncreaseProgress("카메라 완료");
        yield return Yielders.EndOfFrame;

        // The character manager, network scenario, camera controller and mode are packed in this
        // order into an untyped object array for ReadyBubbleMode.
        var readyParams = new object[] { m_charMgr, netScenario, CameraObj.GetComponent<CameraCtrl_Base>(), currentMode };
        BubbleManager.Inst.ReadyBubbleMode(readyParams);

        m_charMgr.ImplementRemoveUser();

        #endregion
        UIManager.Inst.IncreaseProgress("핑 시작");

        yield return Yielders.EndOfFrame;

        // After Ping, the coroutine waits for m_latency to be set. If CorrectPlayTime on it
        // exceeds 1, the connection is reported lost and the coroutine ends without
        // LoadingComplete; otherwise it waits while Compare returns true.
        netScenario.Ping();
        while (m_latency == null)
            yield return Yielders.EndOfFrame;

        if (TimeManager.CorrectPlayTime(m_latency, 0) > 1)
        {
            EventHub.NetConnect(false);
            yield break;
        }

        while (TimeManager.Compare(m_latency))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("핑 종료");

        yield return Yielders.EndOfFrame;

        // Play starts before the last tick, and LoadingComplete follows one frame later.
        BubbleManager.Inst.StartBubbleMode();
        UIManager.Inst.IncreaseProgress("게임 시작");

        yield return Yielders.EndOfFrame;

        LoadingComplete();
    }

    /// <summary>
    /// Lowered once per OnEndLoadingObject event; only the item loop in SceneProgress reads it.
    /// </summary>
    int m_itemLoadingCount;

    /// <summary>
    /// Subscribing here, after base Awake, means item completions that arrive between the reset in
    /// SceneProgress and the item loop are still counted.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        EventHub.Inst.OnEndLoadingObject += Inst_OnEndLoadingObject;
    }

    /// <summary>
    /// Removes the handler after base cleanup, so the event hub no longer calls into this destroyed
    /// controller.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventHub.Inst.OnEndLoadingObject -= Inst_OnEndLoadingObject;
    }

    void Inst_OnEndLoadingObject()
    {
        --m_itemLoadingCount;
    }
}
