/*
 * Loads the waiting-room scene as one coroutine that waits for each step before starting the next.
 * It creates the network notify object and, for a meeting, rotation or ranking-match room, loads
 * the room-mode UI. It then waits for any player game result before loading the stage, camera,
 * state objects and UI panels. Progress advances along the way, and at the end mode-specific
 * panels are hidden, dual-ride info is requested and the waiting room starts. DestroyScene tears
 * down the stage, any game-result UI and the dual-ride IDs.
 */
using System.Collections;
using UnityEngine;

public class WaitingRoomSceneCtrl : SceneCtrl
{
    /// <summary>
    /// Seconds before TimeChecker logs the progress count; the call is cancelled at the end of
    /// loading, so the log appears only when loading takes longer.
    /// </summary>
    private const float CHECK_TIME = 180;

    private void TimeChecker()
    {
        Debug.LogError("WaitingRoomSceneCtrl.TimeChecker() : " + UIManager.Inst.GetProgressCount());
    }

    protected override IEnumerator SceneProgress()
    {
        Invoke("TimeChecker", CHECK_TIME);

        // Must match the IncreaseProgress calls below, which number 11, so adding or removing a
        // step means changing this count.
        m_loadingObjectCount = 11;
        UIManager.Inst.SetProgressCount(m_loadingObjectCount);

        GameObject temp = new GameObject("WaitingRoom_Notify");
        NetScenario_WaitingRoomNotify notify = temp.AddComponent<NetScenario_WaitingRoomNotify>();
        m_LoadObj.Add(temp);

        // All three room modes share the ROTATION_ROOM_UI prefab and differ only in the component
        // added once it has loaded.
        if (PlayerInfo.Inst.InMeetingRoom)
        {
            LoadUI(UITYPE.ROTATION_ROOM_UI);
            while (!UIManager.Inst.Loaded(UITYPE.ROTATION_ROOM_UI))
                yield return Yielders.EndOfFrame;
            UIManager.Inst.UIObj(UITYPE.ROTATION_ROOM_UI).AddComponent<MeetingRoomUI>();
        }
        else if (PlayerInfo.Inst.InRotationRoom)
        {
            LoadUI(UITYPE.ROTATION_ROOM_UI);
            while (!UIManager.Inst.Loaded(UITYPE.ROTATION_ROOM_UI))
                yield return Yielders.EndOfFrame;
            UIManager.Inst.UIObj(UITYPE.ROTATION_ROOM_UI).AddComponent<RotationRoomUI>();
        }
        else if (PlayerInfo.Inst.InRankingMatchRoom)
        {
            LoadUI(UITYPE.ROTATION_ROOM_UI);
            while (!UIManager.Inst.Loaded(UITYPE.ROTATION_ROOM_UI))
                yield return Yielders.EndOfFrame;

            UIManager.Inst.UIObj(UITYPE.ROTATION_ROOM_UI).AddComponent<RankingMatchRoomUI>();

            // With the CreateRoom preference at 1, the user list is read from notify and forwarded
            // only when it is non-empty; otherwise the room time is requested.
            if (PlayerPrefs.GetInt("CreateRoom") == 1)    //공개방 생성
            {
                // 초기화 포함해서 호출
                uint[] uidArray;
                notify.GetRequestRankingRoomTimeUserList(out uidArray);
                if (uidArray.Length != 0)
                {
                    EventHub.ReceiveRequestRankingRoomTime(uidArray);
                }
            }
            else
            {
                notify.RequestRankingRoomTime();
            }
        }

        GameResult Result = FindObjectOfType<GameResult>();
        if (Result != null)
        {
            // Only a player entry waits for the game result to finish before loading continues.
            if (PlayerInfo.Inst.EnterType == ENTER_TYPE.PLAYER)
            {
                while (Result.m_Wait) yield return null;
            }
        }

        UIManager.Inst.IncreaseProgress(string.Empty);

        // The jukebox stops unless the server is Quiz or the previous scene was in-game.
        if (Server.Inst.currentServer != ServerType.Quiz && false == SceneManager.IsPreScene_Ingame)
            SoundManager.JukeBox.TurnOff();

        StageLoader.Inst.LoadWaitingroom(0);
        while (!StageLoader.Inst.m_isDone)
            yield return Yielders.EndOfFrame;

        UIManager.Inst.IncreaseProgress(string.Empty);

        temp = Instantiate(Resources.Load("Dummy/WR_Dummy")) as GameObject;
        temp.name = "Dummy";
        m_LoadObj.Add(temp);

        temp = Instantiate(Resources.Load("Camera/WaitingRoom_Camera")) as GameObject;
        temp.name = "Main Camera";
        m_LoadObj.Add(temp);

        LoadUI(UITYPE.SLOT_SIDE);
        while (!UIManager.Inst.Loaded(UITYPE.SLOT_SIDE))
            yield return Yielders.EndOfFrame;

        UIManager.Inst.IncreaseProgress(string.Empty);

        temp = new GameObject("Waitingroom_State");
        Waitingroom_State waiting = temp.AddComponent<Waitingroom_State>();
        m_LoadObj.Add(temp);

        temp = new GameObject("RoomUserInfo");
        UserInfo_Room userRoom = temp.AddComponent<UserInfo_Room>();
        m_LoadObj.Add(temp);

        // The UserInfo_Room object already exists when waiting.Init runs, and loading pauses until
        // the state reports m_isLoad.
        waiting.Init();
        while (!waiting.m_isLoad)
            yield return Yielders.EndOfFrame;

        UIManager.Inst.IncreaseProgress(string.Empty);

        LoadUI(UITYPE.CHATWINDOW_WAITINGROOM);
        while (!UIManager.Inst.Loaded(UITYPE.CHATWINDOW_WAITINGROOM))
            yield return Yielders.EndOfFrame;

        UIManager.Inst.IncreaseProgress(string.Empty);

        LoadUI(UITYPE.MODE_SETTING);
        while (!UIManager.Inst.Loaded(UITYPE.MODE_SETTING))
            yield return Yielders.EndOfFrame;

        UIManager.Inst.IncreaseProgress(string.Empty);

        LoadUI(UITYPE.START_BUTTON);
        while (!UIManager.Inst.Loaded(UITYPE.START_BUTTON))
            yield return Yielders.EndOfFrame;

        // START_BUTTON, JOYSTICK and EMOTION share a single progress step.
        LoadUI(UITYPE.JOYSTICK);
        while (!UIManager.Inst.Loaded(UITYPE.JOYSTICK))
            yield return Yielders.EndOfFrame;

        LoadUI(UITYPE.EMOTION);
        while (!UIManager.Inst.Loaded(UITYPE.EMOTION))
            yield return Yielders.EndOfFrame;

        UIManager.Inst.IncreaseProgress(string.Empty);

        LoadUI(UITYPE.MENU_BAR_WAITINGROOM);
        while (!UIManager.Inst.Loaded(UITYPE.MENU_BAR_WAITINGROOM))
            yield return Yielders.EndOfFrame;

        UIManager.Inst.IncreaseProgress(string.Empty);

        temp = new GameObject("Net_WaitingRoom");
        temp.AddComponent<Net_WaitingRoom>();
        m_LoadObj.Add(temp);

        UIManager.Inst.IncreaseProgress(string.Empty);

        // Two half-second pauses finish the bar, and the last two steps are counted together.
        yield return new WaitForSeconds(0.5f);

        UIManager.Inst.IncreaseProgress(string.Empty);
        UIManager.Inst.IncreaseProgress(string.Empty);

        yield return new WaitForSeconds(0.5f);

        EventHub.EndSceneChange();

        TimeManager.Inst.Waitingroom();
        userRoom.CharInfoRefresh();

        // These panels are hidden, and the room UI is given the start button and menu bar first so
        // it can still reach them.
        if (PlayerInfo.Inst.IsAnonymousMode || PlayerInfo.Inst.InRankingMatchRoom)
        {
            RotationRoomUI rotationRoom = UIManager.Inst.UIObj(UITYPE.ROTATION_ROOM_UI).GetComponent<RotationRoomUI>();

            GameObject unActiveObj = UIManager.Inst.UIObj(UITYPE.SLOT_SIDE);
            unActiveObj.SetActive(false);

            unActiveObj = UIManager.Inst.UIObj(UITYPE.CHATWINDOW_WAITINGROOM);
            unActiveObj.GetComponentInChildren<GameInfoBar>().gameObject.SetActive(false);

            unActiveObj = UIManager.Inst.UIObj(UITYPE.MODE_SETTING);
            unActiveObj.SetActive(false);

            unActiveObj = UIManager.Inst.UIObj(UITYPE.START_BUTTON);
            rotationRoom.m_startButton = unActiveObj.GetComponent<StartButtonUI>();
            unActiveObj.SetActive(false);

            unActiveObj = UIManager.Inst.UIObj(UITYPE.MENU_BAR_WAITINGROOM);
            rotationRoom.m_menuBar = unActiveObj.GetComponent<MenuBar_Waitingroom>();
            unActiveObj.SetActive(false);
        }

        // 대기실 2인승라이딩 정보 요청
        Waitingroom_State.Inst.m_isReqDualRideInfo = true;
        EmotionManager.Inst.SendDualRideInfo();

        // Raised only after every object and UI above exists, just before loading is declared
        // complete.
        Waitingroom_State.Inst.m_isSceneLoadingComplete = true;

        LoadingComplete();
        Singleton<WaitingRoomState>.Inst.WaitingRoomStart();
        userRoom.ShowVvipEffect();

        CancelInvoke("TimeChecker");
    }

    public override void DestroyScene()
    {
        base.DestroyScene();

        SoundManager.Inst.RandomPlay_End();
        StageLoader.Inst.DestroyStage();

        // A leftover game-result UI triggers the mail alert and is removed from both the scene and
        // UIManager.
        if (UIManager.Inst.Loaded(UITYPE.GAMERESULT))
        {
            MailAlert.Inst.ShowAlert();
            SceneManager.Inst.RemoveUI_AddScene(UITYPE.GAMERESULT);
            UIManager.Inst.Remove(UITYPE.GAMERESULT);
        }

        // Dual-ride pairing is cleared when leaving the scene.
        PlayerInfo.Inst.m_DualRideMasterUID = 0;
        PlayerInfo.Inst.m_DualRideSlaveUID = 0;
    }
}
