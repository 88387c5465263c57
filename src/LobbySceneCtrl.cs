/*
 * Drives the lobby's load as one coroutine. It leaves the waiting room state, tears down what a
 * kick or a disconnect left behind, and on the run's first lobby creates the shared manager
 * objects and fetches the player's data from the server through ChangeServer. It then opens the
 * lobby windows and waits on each one until it has loaded. After that it shows the attendance
 * reward popup, starts the tutorial if one is due, and tells the network layer that the player is
 * in the lobby. PlayerInfo.Inst.m_isInit marks that the one-time setup is done, and
 * Server.Inst.m_isChangeServer makes a later entry fetch the server data again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//------- 게임 로비 씬 제어 ------
public class LobbySceneCtrl : SceneCtrl
{
    /// <summary>
    /// The room-entry request made when the server still holds a room number; it is kept in a field
    /// so that both callbacks can dispose of it.
    /// </summary>
    private NetComponent_EnterRoom m_Enter;
    
    /// <summary>
    /// Each wait loop in this method polls its flag once per end of frame until the flag flips;
    /// only the character window's wait logs anything if it runs long.
    /// </summary>
    protected override IEnumerator SceneProgress()
    {
        // Sets the progress bar's step total before any step is counted.
        m_loadingObjectCount = 30;
        UIManager.Inst.SetProgressCount(m_loadingObjectCount);

        Singleton<WaitingRoomState>.Inst.WaitringRoomOut();

        // The player is in none of the special rooms while in the lobby, so these flags are
        // cleared on every entry.
        PlayerInfo.Inst.InMeetingRoom = false;
        PlayerInfo.Inst.InRotationRoom = false;
        PlayerInfo.Inst.InRankingMatchRoom = false;

        bool isKicked = false;
        int waitingRoomExit = 0;
        // Read before the m_isInit branch below sets the flag, so it still tells whether this is
        // the run's first lobby.
        bool isFirstEntry = PlayerInfo.Inst.m_isInit == false;

        // A nonzero WaitingRoomExit means the player was sent out of a waiting room. The value is
        // kept for the popup at the end and then reset to 0, so that popup shows only once.
        if (PlayerInfo.Inst.WaitingRoomExit != 0)
        {
            isKicked = true;
            waitingRoomExit = PlayerInfo.Inst.WaitingRoomExit;

            PlayerInfo.Inst.WaitingRoomExit = 0;

            // Tears down what the previous scene left: the prearranged UI, the network loading
            // state and any loaded stage. Touch input is then turned back on.
            UIManager.Inst.RemovePrearrangedUI();

            NetLoading.Inst.InitLoading();

            if (StageLoader.Inst != null)
                StageLoader.Inst.DestroyStage();

            TouchCtrl.setTouchUI(true);
        }


        bool wasDisconnected = SceneManager.Inst.IsDisconneted;


        // A disconnect sets isKicked for the music check and calls DestroyAllTempList rather than
        // ClearAllTempList. The flag is cleared so that the next load does not repeat this
        // cleanup.
        if (SceneManager.Inst.IsDisconneted == true)
        {
            isKicked = true;

            SceneManager.Inst.DestroyAllTempList();
            SceneManager.Inst.IsDisconneted = false;

            UIManager.Inst.RemovePrearrangedUI();

            NetLoading.Inst.InitLoading();

            if (StageLoader.Inst != null)
                StageLoader.Inst.DestroyStage();

            TouchCtrl.setTouchUI(true);
        }
        else
        {
            // Without a disconnect, the temporary list is only cleared.
            SceneManager.Inst.ClearAllTempList();
        }

        // One-time setup for the run. Each manager object is created only when none of that name
        // is found, so a manager that is already in the scene is reused.
        if (PlayerInfo.Inst.m_isInit == false)
        {
            PlayerInfo.Inst.InitWaitingRoomSlot();
            PlayerInfo.Inst.InitNetComponents();

            // The first entry counts more steps than a later one, so the total is raised from 30
            // to 31.
            m_loadingObjectCount = 31;
            UIManager.Inst.SetProgressCount(m_loadingObjectCount);


            if(GameObject.Find("TitleManager") == null)
            {
                GameObject TitleMgr = new GameObject("TitleManager");
                TitleMgr.AddComponent<TitleManager>();
            }
            // Each IncreaseProgress call is followed by a frame yield, which lets the bar redraw
            // between steps.
            UIManager.Inst.IncreaseProgress();
            yield return Yielders.EndOfFrame;

            if (GameObject.Find("ItemManager") == null)
            {
                GameObject item = new GameObject("ItemManager");
                item.AddComponent<ItemManager>().Init();
            }
            UIManager.Inst.IncreaseProgress();
            yield return Yielders.EndOfFrame;

            if (GameObject.Find("QuestManager") == null)
            {
                GameObject quest = new GameObject("QuestManager");
                quest.AddComponent<QuestManager>().Init();
            }
            UIManager.Inst.IncreaseProgress();
            yield return Yielders.EndOfFrame;

            // The options the option window and the waiting room read (nothing else makes it).
            if (GameObject.Find("OptionManager") == null)
                new GameObject("OptionManager").AddComponent<OptionManager>();

            if (GameObject.Find("FamManager") == null)
            {
                GameObject fam = new GameObject("FamManager");
                fam.AddComponent<FamManager>();
            }
            UIManager.Inst.IncreaseProgress();
            yield return Yielders.EndOfFrame;

            if (GameObject.Find("DailyChallengeManager") == null)
            {
                GameObject dc = new GameObject("DailyChallengeManager");
                dc.AddComponent<DailyChallengeManager>();
            }
            UIManager.Inst.IncreaseProgress();
            yield return Yielders.EndOfFrame;

            if (GameObject.Find("CoordinationManager") == null)
            {
                GameObject dc = new GameObject("CoordinationManager");
                dc.AddComponent<CoordinationManager>();
            }
            UIManager.Inst.IncreaseProgress();
            yield return Yielders.EndOfFrame;
            if (GameObject.Find("CoupleManager") == null)
            {
                GameObject cp = new GameObject("CoupleManager");
                cp.AddComponent<CoupleManager>();
            }
            // The couple poses' table, which a couple's figures ask for their pose.
            if (GameObject.Find("CoupleAniManager") == null)
                new GameObject("CoupleAniManager").AddComponent<CoupleAniManager>();
            // The emotions' tables and the emotion packets, which every character's animation controller asks.
            if (GameObject.Find("EmotionManager") == null)
                new GameObject("EmotionManager").AddComponent<EmotionManager>();

            // The ping display is created only on the DEV1, DEV2 and RC server types; any other
            // type leaves the switch without doing anything.
            switch (UpdateInfoDefine.TYPE)
            {
                case UpdateInfoDefine.ServerType.DEV1:
                case UpdateInfoDefine.ServerType.DEV2:
                case UpdateInfoDefine.ServerType.RC:
                    if (!UIManager.Inst.Loaded(UITYPE.PING))
                    {
                        UIManager.Inst.CreateUI(UITYPE.PING);
                        while (!UIManager.Inst.Loaded(UITYPE.PING))
                        {
                            yield return Yielders.EndOfFrame;
                        }
                    }
                    break;
            }
            UIManager.Inst.IncreaseProgress();
            yield return Yielders.EndOfFrame;

            if (GameObject.Find("AssetBundleManager") == null)
            {
                GameObject AssetMgr = new GameObject("AssetBundleManager");
                AssetMgr.AddComponent<MyAssetBundleManager>();
            }

            UIManager.Inst.IncreaseProgress();
            yield return Yielders.EndOfFrame;

            // The couple mail popup is not created here. This loop only waits for it to be loaded,
            // because MailManager.Init below reads its component.
            while(!UIManager.Inst.Loaded(UITYPE.COUPLE_MAIL_POPUP))
                yield return Yielders.EndOfFrame;


            UIManager.Inst.IncreaseProgress();
            yield return Yielders.EndOfFrame;
            // Fetches the player's server data, and the setup does not continue until the whole
            // coroutine has finished.
            yield return StartCoroutine(ChangeServer());


            UIManager.Inst.IncreaseProgress();
            yield return Yielders.EndOfFrame;
            //CharacterWindowLoading
            if (!UIManager.Inst.Loaded(UITYPE.CHARACTER_WINDOW_LOADING))
            {
                // Created and awaited here because
                // CharacterWindowLoading.Inst.EndLoadingImmediately is called later on every
                // entry.
                UIManager.Inst.CreateUI(UITYPE.CHARACTER_WINDOW_LOADING);
                while (!UIManager.Inst.Loaded(UITYPE.CHARACTER_WINDOW_LOADING))
                {
                    yield return Yielders.EndOfFrame;
                }
            }

            UIManager.Inst.IncreaseProgress();
            yield return Yielders.EndOfFrame;
        
            // The MSN step is skipped when there is no instance. Otherwise Init is called and the
            // loop waits for IsInit.
            if (MSNManager.Inst != null)
            {
                MSNManager.Inst.Init();            
                while (!MSNManager.Inst.IsInit)
                    yield return Yielders.EndOfFrame;
            }

            UIManager.Inst.IncreaseProgress();
            yield return Yielders.EndOfFrame;

            // Passes the mail manager the components of the mail system, mail popup and couple
            // mail popup windows. Each UIObj result is used directly, so these windows must be
            // loaded by this point.
            MailManager.Inst.Init(UIManager.Inst.UIObj(UITYPE.MAIL_SYSTEM).GetComponent<MailSystem>(), UIManager.Inst.UIObj(UITYPE.MAIL_POPUP).GetComponent<MailPopup>(), UIManager.Inst.UIObj(UITYPE.COUPLE_MAIL_POPUP).GetComponent<CoupleMailPopup>());

            UIManager.Inst.IncreaseProgress();
            yield return Yielders.EndOfFrame;

            // The alert is set up here and is shown later through ShowAlert, which runs on every
            // entry.
            MailAlert.Inst.InitAlert();


            UIManager.Inst.IncreaseProgress();
            yield return Yielders.EndOfFrame;

            if (GameObject.Find("ChattingManager") == null)
            {
                GameObject ChatM = new GameObject("ChattingManager");
                ChatM.AddComponent<ChattingManager>();
            }

            UIManager.Inst.IncreaseProgress();
            yield return Yielders.EndOfFrame;

            if (!UIManager.Inst.Loaded(UITYPE.FULLCHAT_WINDOW))
            {
                UIManager.Inst.CreateUI(UITYPE.FULLCHAT_WINDOW);
                while (!UIManager.Inst.Loaded(UITYPE.FULLCHAT_WINDOW))
                {
                    yield return Yielders.EndOfFrame;
                }
            }

            UIManager.Inst.IncreaseProgress();
            yield return Yielders.EndOfFrame;
            // 외침 팝업
            if (!UIManager.Inst.Loaded(UITYPE.SHOUT_POPUP))
            {
                UIManager.Inst.CreateUI(UITYPE.SHOUT_POPUP);
                while (!UIManager.Inst.Loaded(UITYPE.SHOUT_POPUP))
                {
                    yield return Yielders.EndOfFrame;
                }
            }
            // 뽐내기 팝업
            if (!UIManager.Inst.Loaded(UITYPE.BOAST_POPUP))
            {
                UIManager.Inst.CreateUI(UITYPE.BOAST_POPUP);
                while(!UIManager.Inst.Loaded(UITYPE.BOAST_POPUP))
                {
                    yield return Yielders.EndOfFrame;
                }
            }

            UIManager.Inst.IncreaseProgress();
            yield return Yielders.EndOfFrame;
            // 스마일 팝업
            if (!UIManager.Inst.Loaded(UITYPE.MEDIA_POPUP))
            {
                UIManager.Inst.CreateUI(UITYPE.MEDIA_POPUP);
                while (!UIManager.Inst.Loaded(UITYPE.MEDIA_POPUP))
                {
                    yield return Yielders.EndOfFrame;
                }
            }

            UIManager.Inst.IncreaseProgress();
            // Set only at the very end of the setup, so a load that stops partway runs the setup
            // again on the next entry.
            PlayerInfo.Inst.m_isInit = true;
        }
        else
        {
            // On a later entry, the server data is fetched again only when a server change was
            // flagged. Either way, IncreaseProgress is called once with 18, where the first entry
            // made many single calls.
            if (Server.Inst.m_isChangeServer)
            {
                yield return StartCoroutine(ChangeServer());
                // Cleared only after ChangeServer has finished.
                Server.Inst.m_isChangeServer = false;
                UIManager.Inst.IncreaseProgress(18, string.Empty);
            }
            else
            {
                UIManager.Inst.IncreaseProgress(18, string.Empty);
            }            
        }
        yield return Yielders.EndOfFrame;

        // On the Quiz server, the step total grows by 2 and one extra step is counted.
        if (Server.Inst.currentServer == ServerType.Quiz)
        {
            m_loadingObjectCount += 2;
            UIManager.Inst.IncreaseProgress();
        }

        // Runs on every entry: it ends the character window's loading screen and shows the mail
        // alert and the shout popup.
        CharacterWindowLoading.Inst.EndLoadingImmediately();
        MailAlert.Inst.ShowAlert();
        EventHub.ShowShoutPopup();

        UIManager.Inst.IncreaseProgress();
        yield return Yielders.EndOfFrame;

        // A nonzero room number left on the server object starts a room-entry request with room 0,
        // an empty string and ENTER_TYPE.PLAYER. The request is not awaited, and both outcomes
        // only dispose of it.
        if(Server.Inst.m_RoomNum != 0)
        {
            m_Enter = new NetComponent_EnterRoom();
            m_Enter.SuccessCallback     += SuccessEnter;
            m_Enter.FailureCallback     += FailureEnter;
            m_Enter.SetRoom(0, "", ENTER_TYPE.PLAYER);
            m_Enter.OnEvent();
        }

        UIManager.Inst.IncreaseProgress();
        yield return Yielders.EndOfFrame;

        // All five windows are requested together and then awaited one by one below, so they can
        // load side by side.
        LoadUI(UITYPE.CHAT_WINDOW);

        LoadUI(UITYPE.MENU_BAR_LOBBY);

        LoadUI(UITYPE.ROOM_LIST);
        LoadUI(UITYPE.LOBBY_TAG);
        LoadUI(UITYPE.CHARACTER_WINDOW);

        while (!UIManager.Inst.Loaded(UITYPE.CHARACTER_WINDOW))
        {
            yield return Yielders.EndOfFrame;
        }
        // The character window is drawn as soon as it has loaded, before the other windows are
        // awaited.
        UIManager.Inst.UIObj(UITYPE.CHARACTER_WINDOW).GetComponentInChildren<CharacterWindowUI>().Rendering();

        UIManager.Inst.IncreaseProgress();
        yield return Yielders.EndOfFrame;

        while (!UIManager.Inst.Loaded(UITYPE.CHAT_WINDOW))
        {
            yield return Yielders.EndOfFrame;
        }

        UIManager.Inst.IncreaseProgress();
        yield return Yielders.EndOfFrame;

        while (!UIManager.Inst.Loaded(UITYPE.MENU_BAR_LOBBY))
        {
            yield return Yielders.EndOfFrame;
        }

        UIManager.Inst.IncreaseProgress();
        yield return Yielders.EndOfFrame;

        while (!UIManager.Inst.Loaded(UITYPE.ROOM_LIST))
        {
            yield return Yielders.EndOfFrame;
        }

        UIManager.Inst.IncreaseProgress();
        yield return Yielders.EndOfFrame;
         
        // temp is the room list window's object; both the room list and the new item list are
        // looked up among its children.
        GameObject temp = UIManager.Inst.UIObj(UITYPE.ROOM_LIST);
        RoomListUI roomlist = temp.GetComponentInChildren<RoomListUI>();

        // SetRotationMode runs only after the time reload has finished, which is why
        // TimeManager.NowLoading is polled until it turns false first.
        TimeManager.ReloadTime();

        while (TimeManager.NowLoading)
            yield return Yielders.EndOfFrame;

        roomlist.SetRotationMode();

        UIManager.Inst.IncreaseProgress();
        yield return Yielders.EndOfFrame;

        NewItemListUI newItemList = temp.GetComponentInChildren<NewItemListUI>();

        // The new item list may be absent; when it is found, the load waits until all of its icons
        // have loaded.
        if(newItemList)
        {
            while (!newItemList.AllIconLoaded())
                yield return Yielders.EndOfFrame;
        }

        UIManager.Inst.IncreaseProgress();
        yield return Yielders.EndOfFrame;

        while (!UIManager.Inst.Loaded(UITYPE.LOBBY_TAG))
        {
            yield return Yielders.EndOfFrame;
        }

        UIManager.Inst.IncreaseProgress();
        yield return Yielders.EndOfFrame;


        // Found by type across the scene. It relies on the character window awaited above being
        // present.
        CharacterWindowUI charwin = UnityEngine.Object.FindObjectOfType<CharacterWindowUI>();

        // If the character window is still loading after 60 seconds, its loading check text is
        // logged as an error once, and the wait continues. For example, at 60 frames per second
        // the timer loses about 0.0167 per frame and drops below zero after roughly 3600 frames.
        bool bSendLog = false;
        float fSendLogTimer = 60f;
        while (charwin.NowLoading)
        {
            fSendLogTimer -= Time.deltaTime;
            if (false == bSendLog && 0 > fSendLogTimer)
            {
                bSendLog = true;
                string errorString = string.Empty;
                errorString = charwin.GetLoadingCheck();
                Debug.LogError(errorString);
            }
            yield return Yielders.EndOfFrame;
        }

        if (CharacterInfo_UI.Inst != null)
        {
            CharacterInfo_UI.Inst.SceneLoadInit();
        }

        UIManager.Inst.IncreaseProgress();
        yield return Yielders.EndOfFrame;

        // A character whose bubble mode tutorial is not done is offered the tutorial on its first
        // lobby of the run, once the lobby has loaded.
        QuestInfo tutorial = QuestManager.Inst.GetQuest(eEventQuest.QUEST_Tutorial_Bubblemode);
        // isFirstEntry was taken before m_isInit was set, so this is true only on the run's first
        // lobby. A missing quest counts as no tutorial.
        bool isRunToturial = isFirstEntry && tutorial != null && !tutorial.IsComplete;

        UpdateMusic(isKicked);


        UIManager.Inst.IncreaseProgress();
        yield return Yielders.EndOfFrame;

        // The attendance key is per user: the UID followed by AttendanceDay. The reward popup
        // opens when the key is missing, or when its stored day differs from TimeManager.GetDay();
        // for example, a stored 14 with today being 15 opens it. Touch is off while the popup
        // loads, and this code only reads the key.
        if (PlayerPrefs.HasKey(PlayerInfo.Inst.m_UID + "AttendanceDay"))
        {
            if (TimeManager.GetDay() != PlayerPrefs.GetInt(PlayerInfo.Inst.m_UID + "AttendanceDay"))
            {
                TouchCtrl.setTouchUI(false);
                UIManager.Inst.CreateUI(UITYPE.ATTENDANCE_REWORD);
                while (!UIManager.Inst.Loaded(UITYPE.ATTENDANCE_REWORD))
                {
                    yield return Yielders.EndOfFrame;
                }
                TouchCtrl.setTouchUI(true);
            }
        }
        else
        {
            TouchCtrl.setTouchUI(false);
            UIManager.Inst.CreateUI(UITYPE.ATTENDANCE_REWORD);
            while (!UIManager.Inst.Loaded(UITYPE.ATTENDANCE_REWORD))
            {
                yield return Yielders.EndOfFrame;
            }
            TouchCtrl.setTouchUI(true);
        }


        // Both branches count the step and call LoadingComplete. The tutorial branch then starts
        // the checker afterwards, so the tutorial runs over the loaded lobby.
        if (isRunToturial == false)
        {
            UIManager.Inst.IncreaseProgress();
            yield return Yielders.EndOfFrame;

            LoadingComplete();
        }
        else
        {
            UIManager.Inst.IncreaseProgress();
            yield return Yielders.EndOfFrame;

            LoadingComplete();
            // The checker asks, plays the tutorial over the lobby and destroys itself at its end.
            TutorialChecker checker = new GameObject("TutorialChecker").AddComponent<TutorialChecker>();
            checker.StartCoroutine(checker.CheckStart());
        }
        
        // Called only after loading has completed and any tutorial checker has been started.
        NetworkManager.Inst.EnterLobby(true);

        // Random.Range with int arguments excludes its upper bound, so Count is 13, 14 or 15.
        PlayerInfo.Inst.Count = UnityEngine.Random.Range(13, 16);

        // waitingRoomExit holds the value read at the start: 0 shows nothing, 1 shows the kicked
        // message, and any other value shows the unknown error message.
        switch (waitingRoomExit)
        {
            case 0:
                {
                }
                break;

            case 1:
                {
                    UIManager.Inst.Popup_Message(TextEnum.WaitingRoom_Msg_Kicked);
                }
                break;

            default:
                {
                    UIManager.Inst.Popup_Message(TextEnum.UnKnown_Error);
                }
                break;
        }


        // The final step, reached only after every wait above has passed.
        EventHub.EndSceneChange();
    }

    /// <summary>
    /// A result panel still loaded from a game that came back to the lobby (a ranking, rotation or
    /// meeting room's) is removed with the lobby, as the waiting room removes its own.
    /// </summary>
    public override void DestroyScene()
    {
        base.DestroyScene();

        // Runs after the base teardown. When the result panel is loaded, the mail alert is shown,
        // and the panel is taken out of the scene's added UI before being removed from the UI
        // manager.
        if (UIManager.Inst.Loaded(UITYPE.GAMERESULT))
        {
            MailAlert.Inst.ShowAlert();
            SceneManager.Inst.RemoveUI_AddScene(UITYPE.GAMERESULT);
            UIManager.Inst.Remove(UITYPE.GAMERESULT);
        }
    }

    /// <summary>
    /// Does nothing if the jukebox is already on. Otherwise it turns the jukebox on unless the
    /// previous scene was the shop and the player was neither kicked nor disconnected; for example,
    /// after a normal return from the shop the music stays off.
    /// </summary>
    void UpdateMusic(bool isKicked)
    {
        if(SoundManager.JukeBox.IsTurnOn == false)
        {
            if(SceneManager.PreScene != SCENE.SHOP || isKicked)
            {
                SoundManager.JukeBox.TurnOn();
            }
        }
    }

    /// <summary>
    /// Fetches the player's data in a fixed order. Each ItemManager.UpdateUserInfo call is followed
    /// by a wait on the shared m_isNowUpdating flag, so the next request starts only after the
    /// previous one has cleared that flag.
    /// </summary>
    IEnumerator ChangeServer()
    {
        PlayerInfo.Inst.ResetFigure();

        // The NetConnect prefab is instantiated under UI Root and reset to unit scale and zero
        // local position. It is named NetConnect so that the Find check skips it next time.
        if (GameObject.Find("NetConnect") == null)
        {
            GameObject netconnect = GameObject.Instantiate(Resources.Load("Prefab/NetConnect")) as GameObject;
            netconnect.name = "NetConnect";
            netconnect.transform.parent = GameObject.Find("UI Root").transform;
            netconnect.transform.localScale = Vector3.one;
            netconnect.transform.localPosition = Vector3.zero;
        }

        ItemManager.UpdateUserInfo(USERINFO_TYPE.BASE_INFO, true);
        while (ItemManager.m_isNowUpdating)
        {
            yield return Yielders.EndOfFrame;
        }

        ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO, true);
        while (ItemManager.m_isNowUpdating)
        {
            yield return Yielders.EndOfFrame;
        }

        // The collection manager is created and loaded only when none exists; an existing one is
        // not waited on.
        if (GameObject.Find("CollectionManager") == null)
        {
            GameObject co = new GameObject("CollectionManager");
            CollectionManager s = co.AddComponent<CollectionManager>();
            s.Init();

            while (s.m_isLoading)
            {
                yield return Yielders.EndOfFrame;
            }
        }


        ItemManager.UpdateUserInfo(USERINFO_TYPE.GENERAL_INVEN, true);
        while (ItemManager.m_isNowUpdating)
        {
            yield return Yielders.EndOfFrame;
        }

        ItemManager.UpdateUserInfo(USERINFO_TYPE.PARTS_INVEN, true);
        while (ItemManager.m_isNowUpdating)
        {
            yield return Yielders.EndOfFrame;
        }

        ItemManager.UpdateUserInfo(USERINFO_TYPE.ACC_INVEN, true);
        while (ItemManager.m_isNowUpdating)
        {
            yield return Yielders.EndOfFrame;
        }

        ItemManager.UpdateUserInfo(USERINFO_TYPE.SET_INVEN, true);
        while (ItemManager.m_isNowUpdating)
        {
            yield return Yielders.EndOfFrame;
        }

        ItemManager.UpdateUserInfo(USERINFO_TYPE.MATERIAL_INVEN, true);
        while (ItemManager.m_isNowUpdating)
        {
            yield return Yielders.EndOfFrame;
        }

        ItemManager.UpdateUserInfo(USERINFO_TYPE.BLUEPRINT_INVEN, true);
        while (ItemManager.m_isNowUpdating)
        {
            yield return Yielders.EndOfFrame;
        }

        ItemManager.UpdateUserInfo(USERINFO_TYPE.QUEST_INVEN, true);
        while (ItemManager.m_isNowUpdating)
        {
            yield return Yielders.EndOfFrame;
        }

        ItemManager.UpdateUserInfo(USERINFO_TYPE.SINGLE_INVEN, true);
        while (ItemManager.m_isNowUpdating)
        {
            yield return Yielders.EndOfFrame;
        }

        ItemManager.UpdateUserInfo(USERINFO_TYPE.BUBBLE_INVEN, true);
        while (ItemManager.m_isNowUpdating)
        {
            yield return Yielders.EndOfFrame;
        }

        ItemManager.UpdateUserInfo(USERINFO_TYPE.LADDER_INVEN, true);
        while (ItemManager.m_isNowUpdating)
        {
            yield return Yielders.EndOfFrame;
        }

        ItemManager.UpdateUserInfo(USERINFO_TYPE.DAILY_INFO, true);
        while (ItemManager.m_isNowUpdating)
        {
            yield return Yielders.EndOfFrame;
        }

        ItemManager.UpdateUserInfo(USERINFO_TYPE.DISCOUNT_COUPON, true);
        while (ItemManager.m_isNowUpdating)
        {
            yield return Yielders.EndOfFrame;
        }

        ItemManager.UpdateUserInfo(USERINFO_TYPE.TITLE_INVEN, true);
        while (ItemManager.m_isNowUpdating)
        {
            yield return Yielders.EndOfFrame;
        }

        ItemManager.UpdateUserInfo(USERINFO_TYPE.LIMITED_SALE, true);
        while (ItemManager.m_isNowUpdating)
        {
            yield return Yielders.EndOfFrame;
        }

        ItemManager.UpdateUserInfo(USERINFO_TYPE.PROFILEITEM, true);
        while (ItemManager.m_isNowUpdating)
        {
            yield return Yielders.EndOfFrame;
        }

        // ReqCoupleData is not awaited; only the couple inventory request is waited on, through
        // GetWaitForInventory.
        CoupleManager.Inst.ReqCoupleData(PlayerInfo.Inst.m_UID);

        CoupleManager.Inst.Net.ReqCoupleInventory();
        while (CoupleManager.Inst.GetWaitForInventory())
            yield return Yielders.EndOfFrame;

        // Fam inventory and details are loaded only for a player in a fam, after the base fam
        // update has finished.
        FamManager.Inst.UpdatePlayerFam();
        while (FamManager.Inst.m_isNowUpdating)
        {
            yield return Yielders.EndOfFrame;
        }
        if (PlayerInfo.Inst.IsFam)
        {
            yield return StartCoroutine(FamManager.Inst.RefreshFamInventory());
            FamManager.Inst.UpdatePlayerFam_Detail();
            while (FamManager.Inst.m_isNowUpdating)
            {
                yield return Yielders.EndOfFrame;
            }
        }
        // The profile refresh uses the skin and background IDs from the fam info that was just
        // loaded, and the flag is cleared afterwards.
        if (PlayerInfo.Inst.RefreshFamItemInfo)
        {
            yield return StartCoroutine(FamManager.Inst.RefreshFamProfile(FamManager.Inst.m_FamInfo.SkinID, FamManager.Inst.m_FamInfo.BackgroundID));
            PlayerInfo.Inst.RefreshFamItemInfo = false;

        }
        PlayerInfo.Inst.CheckError();

        // When m_isRefresh is set, the worn items are sent through a temporary
        // NetScenario_WearRefresh component, which is destroyed once it is done. The parts
        // inventory and limited sale data are then fetched again.
        if (PlayerInfo.Inst.m_isRefresh)
        {
            NetScenario_WearRefresh refresh = gameObject.AddComponent<NetScenario_WearRefresh>();
            refresh.SetWear(PlayerInfo.Inst.Figure, PlayerInfo.Inst.ID_Hair, PlayerInfo.Inst.ID_Face, PlayerInfo.Inst.ID_Tunic, PlayerInfo.Inst.ID_Pants, PlayerInfo.Inst.ID_Shoes, PlayerInfo.Inst.ID_Set, PlayerInfo.Inst.ID_Accesory_Array);
            while (refresh.m_nowLoading)
            {
                yield return Yielders.EndOfFrame;
            }
            Destroy(refresh);
            ItemManager.UpdateUserInfo(USERINFO_TYPE.PARTS_INVEN, true);
            while (ItemManager.m_isNowUpdating)
            {
                yield return Yielders.EndOfFrame;
            }
            ItemManager.UpdateUserInfo(USERINFO_TYPE.LIMITED_SALE, true);
            while (ItemManager.m_isNowUpdating)
            {
                yield return Yielders.EndOfFrame;
            }
        }

        // Any worn slot still at -1 after the data load is filled from the default figure for the
        // player's Figure; for example, an ID_Face of -1 becomes defaultFigure.m_Face. Only hair,
        // face, tunic, shoes and pants are checked.
        FigureChar defaultFigure = ItemManager.Item.GetDefaultFigureInfo(PlayerInfo.Inst.Figure);

        if (PlayerInfo.Inst.ID_Face == -1)
        {
            PlayerInfo.Inst.ID_Face = defaultFigure.m_Face;
        }

        if (PlayerInfo.Inst.ID_Hair == -1)
        {
            PlayerInfo.Inst.ID_Hair = defaultFigure.m_Hair;
        }

        if (PlayerInfo.Inst.ID_Tunic == -1)
        {
            PlayerInfo.Inst.ID_Tunic = defaultFigure.m_Tunic;
        }

        if (PlayerInfo.Inst.ID_Shoes == -1)
        {
            PlayerInfo.Inst.ID_Shoes = defaultFigure.m_Shoes;
        }

        if (PlayerInfo.Inst.ID_Pants == -1)
        {
            PlayerInfo.Inst.ID_Pants = defaultFigure.m_Pants;
        }
    }

    /// <summary>
    /// Both callbacks only log and dispose of the request; m_Enter keeps referring to the disposed
    /// object afterwards.
    /// </summary>
    private void SuccessEnter()
    {
        DEBUG.Log("방입장 성공");
        m_Enter.Dispose();
    }

    private void FailureEnter()
    {
        DEBUG.Log("방입장 실패");
        m_Enter.Dispose();
    }
}
