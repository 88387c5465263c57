/*
 * Moves the local player to another user's location, or to a given server and room, and enters it
 * there. It first looks up the target's server UID and room number, may ask whether to follow into
 * the lobby, and then runs the Goto coroutine. Goto runs network components one at a time: each
 * component's success callback calls Continue, which sets the shared m_Continue flag that the
 * coroutine polls before it disposes the component and moves on. A move to another server
 * disconnects, reconnects and reloads the user data through ChangeServer, while a move within the
 * same server only leaves the current room. A failed room entry falls back to observer entry, a
 * password prompt or the lobby, and End disposes any live component and destroys the host
 * GameObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Each instance handles one move only, because End destroys the GameObject it lives on.
/// </summary>
public class NetScenario_Together : MonoBehaviour
{
    // 같이하기로 방 접속시, 입장용 Scenario
    public delegate void DelegateResult(bool isSuccess);

    /// <summary>
    /// Each component is one network step: it is created in FindUser, Goto or Observer and disposed
    /// when that step finishes, and End disposes any that are still set.
    /// </summary>
    NetComponent_Together m_Together = null;
    NetComponent_ConnectGameServer m_Server = null;
    NetComponent_Disconnect m_Disconnect = null;
    NetComponent_LeaveRoom m_LeaveRoom = null;
    NetComponent_EnterRoom m_EnterRoom = null;

    /// <summary>
    /// Target location, set either by GotoMine or by GetInfoSuccess from the lookup reply. RoomNum
    /// 0 means the lobby, and ServerUID 0 means no usable location.
    /// </summary>
    int RoomNum = 0;
    uint ServerUID = 0;
    string Password;

    /// <summary>
    /// FailureEnterRoom reads this to decide whether a room that is at its player limit is tried
    /// again as an observer. Observer sets it false, so the retry happens only once.
    /// </summary>
    bool m_isEnterType_Player = true;
    /// <summary>
    /// Records that HandleOnYesOrNoSquence is subscribed, so OnDestroy can unsubscribe it if the
    /// object dies while the popup is still open.
    /// </summary>
    bool m_isEventhub = false;

    /// <summary>
    /// Only GotoMine sets this. Goto calls it at the end, passing true only when a room entry
    /// completed.
    /// </summary>
    DelegateResult callbackResult = null;


    void OnDestroy()
    {
        // Disposes any network components that are still held when the object is destroyed in the
        // middle of the scenario.
        End();

        if (m_isEventhub)
            EventHub.Inst.OnYesOrNoSquence -= HandleOnYesOrNoSquence;
    }

    /// <summary>
    /// Starts the lookup of the named user and keeps touch input off until a reply arrives.
    /// </summary>
    public void FindUser(string _tagetName)
    {
        TouchCtrl.setTouchUI(false);
        m_Together = new NetComponent_Together();

        m_Together.SuccessCallback += GetInfoSuccess;
        m_Together.FailureCallback += GetInfoFailure;

        m_Together.SetName(_tagetName);
        // OnEvent sends the lookup request, and GetInfoSuccess or GetInfoFailure runs when the
        // reply arrives.
        m_Together.OnEvent();

        // Timeout: if neither callback cancels it within 5 seconds, End tears the scenario down.
        Invoke("End", 5.0f);
    }

    /// <summary>
    /// Skips the user lookup and goes straight to a known server and room. The callback receives
    /// Goto's result.
    /// </summary>
    public void GotoMine(uint _ServerUID, int _RoomNum, string _Password, DelegateResult callback)
    {
        ServerUID = _ServerUID;
        RoomNum = _RoomNum;
        Password = _Password;
        callbackResult = callback;

        StartCoroutine(Goto());
    }

    void GetInfoSuccess()
    {
        // Cancels the 5 second timeout from FindUser, so End does not destroy the object while
        // Goto is running.
        CancelInvoke("End");

        ServerUID = m_Together.Server_UID;
        RoomNum = m_Together.RoomNum;
        // A room reached through a user lookup is entered with an empty password. A
        // password-protected room is then handled by FailureEnterRoom.
        Password = string.Empty;

        // Players above level 5 cannot follow into servers with a UID from 100 to 199. For
        // example, a level 6 player with ServerUID 150 gets the novice-server message and the
        // scenario ends.
        if (PlayerInfo.Inst.Level > 5 && ServerUID >= 100 && ServerUID < 200)
        {
            UIManager.Inst.Popup_Message(TextEnum.Server_Error_Novice);
            End();

            TouchCtrl.setTouchUI(true);
            return;
        }

        // 해당 유저가 로비에 있을때.
        if (RoomNum == 0)
        {
            // Both handlers are attached, so the scenario unsubscribes whether the player answers
            // or just closes the popup.
            EventHub.Inst.OnYesOrNoSquence += HandleOnYesOrNoSquence;
            EventHub.Inst.OnYesOrNoPopupClosed += Inst_OnYesOrNoPopupClosed;
            m_isEventhub = true;

            UIManager.Inst.Popup_YesOrNo(TextEnum.Together_AskGotoLobby, null, YesNoPopup_ButtonType.Normal);
        }
        else
        {
            // The target is in a room, so the move starts without asking.
            StartCoroutine(Goto());
        }

        // Touch input is restored in both branches; Goto shows its own loading wall once it starts
        // work.
        TouchCtrl.setTouchUI(true);
    }

    /// <summary>
    /// The popup was closed without an answer, so both handlers are removed and the scenario is
    /// dropped.
    /// </summary>
    void Inst_OnYesOrNoPopupClosed()
    {
        EventHub.Inst.OnYesOrNoSquence -= HandleOnYesOrNoSquence;
        EventHub.Inst.OnYesOrNoPopupClosed -= Inst_OnYesOrNoPopupClosed;

        Destroy(gameObject);
    }

    /// <summary>
    /// Removing both handlers first means a close event that arrives later can no longer reach
    /// Inst_OnYesOrNoPopupClosed, which would destroy the object while Goto runs.
    /// </summary>
    void HandleOnYesOrNoSquence(bool _isYes)
    {
        EventHub.Inst.OnYesOrNoPopupClosed -= Inst_OnYesOrNoPopupClosed;
        EventHub.Inst.OnYesOrNoSquence -= HandleOnYesOrNoSquence;
        m_isEventhub = false;

        if (_isYes)
        {
            StartCoroutine(Goto());
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Every network step follows the same pattern. Clear m_Continue, run the component's
    /// WaitComplete, then poll each frame until the success callback calls Continue. The failure
    /// handlers call End or StopAllCoroutines instead of Continue, which stops the coroutine.
    /// </summary>
    IEnumerator Goto()
    {
        // Stays false on the lobby path; only a completed room entry sets it to true.
        bool isSuccess = false;

        DEBUG.Log("Start");

        GotoLobby = true;

        // 위치 정보가 올바르지 않습니다.
        if (ServerUID == 0)
        {
            // ServerUID 0 means neither the lookup nor the caller supplied a server, so there is
            // nowhere to go.
            DEBUG.Log("서버정보 오류");
            UIManager.Inst.Popup_Message(TextEnum.Together_NotLoginUser);
            End();
            yield break;
        }

        // 캐릭터 변신 이벤트 서버 혹시 모르는 상태이므로 체크
        if (CustomFunction.GetServerType(ServerUID) != ServerType.Quiz)
        {
            // Only Quiz-type servers can be joined this way.
            UIManager.Inst.Popup_OK(TextEnum.Error_CannotAccessAnytime, 0, 150);
            yield break;
        }

        // 서버를 달리 함.
        if (Server.Inst.m_NowServer.UID != ServerUID)
        {
            // The target is on another server. The player is disconnected, connected to the target
            // server and has their data reloaded before any room entry.
            ServerInfo serverinfo = Server.Inst.GetServer(ServerUID);

            // 서버 정보가 없다면 강제종료
            if (serverinfo == null)
            {
                // The UID is not in the known server list, so the move cannot continue.
                DEBUG.Log("서버정보 오류");
                UIManager.Inst.Popup_Message(TextEnum.Together_NotLoginUser);
                End();
                yield break;
            }

            UIManager.Inst.LoadingWall();

            // 게임 서버 연결 해제
            m_Disconnect = new NetComponent_Disconnect();
            // Disconnect reports completion only through NextCallback and has no failure callback.
            m_Disconnect.NextCallback += Continue;

            // The flag is cleared before each step because every step shares it.
            m_Continue = false;

            yield return StartCoroutine(m_Disconnect.WaitComplete());

            while (!m_Continue)
                yield return Yielders.EndOfFrame;

            m_Disconnect.Dispose();
            m_Disconnect = null;

            // Fixed pauses follow the disconnect (2 s) and the connect (1 s) before the next
            // network step starts.
            yield return new WaitForSeconds(2f);

            DEBUG.Log("서버 접속 종료");

            // 해당 서버에 연결 접속
            m_Server = new NetComponent_ConnectGameServer();
            m_Server.SetServerInfo(serverinfo);

            m_Server.SuccessCallback += Continue;
            // If login fails, FailureServerLogin sends the player back to the logo screen.
            m_Server.FailureCallback += FailureServerLogin;

            m_Continue = false;

            yield return StartCoroutine(m_Server.WaitComplete());

            while (!m_Continue)
                yield return Yielders.EndOfFrame;

            m_Server.Dispose();
            m_Server = null;

            yield return new WaitForSeconds(1f);

            DEBUG.Log("해당 서버 접속 성공");

            // 정보 로드
            yield return StartCoroutine(ChangeServer());

            DEBUG.Log("기본정보 로드");
        }
        // 같은 서버다.
        else
        {
            // 같은방에 있다.
            if (Server.Inst.m_RoomNum == RoomNum)
            {
                // The target is in the player's current room on the same server, so there is
                // nothing to do.
                UIManager.Inst.Popup_Message(TextEnum.Together_SameRoom);
                End();
                yield break;
            }

            UIManager.Inst.LoadingWall();
            
            // 방을 떠난다.
            m_LeaveRoom = new NetComponent_LeaveRoom();
            // The current room is left before entering the target room; the lobby path also needs
            // this leave.
            m_LeaveRoom.SuccessCallback += Continue;
            m_LeaveRoom.FailureCallback += FailureLeaveRoom;

            m_Continue = false;

            yield return StartCoroutine(m_LeaveRoom.WaitComplete());

            while (!m_Continue)
                yield return Yielders.EndOfFrame;

            m_LeaveRoom.Dispose();
            m_LeaveRoom = null;

            DEBUG.Log("방 나가기 성공");
        }

        // 입장 및 관전 조건 기입
        if (RoomNum == 0)
        {
            // RoomNum 0 means the target is in the lobby, so only the lobby scene loads and
            // isSuccess stays false.
            DEBUG.Log("로비 입장 성공");

            SceneManager.Inst.LoadScene(SCENE.LOBBY, true, false);
        }
        else
        {
            // Reset so that a room at its player limit can fall back to observer entry in
            // FailureEnterRoom.
            m_isEnterType_Player = true;

            m_EnterRoom = new NetComponent_EnterRoom();
            // Enters as a player with the stored password, which is empty after a user lookup.
            m_EnterRoom.SetRoom(RoomNum, Password, ENTER_TYPE.PLAYER);

            m_EnterRoom.SuccessCallback += Continue;
            m_EnterRoom.FailureCallback += FailureEnterRoom;

            // 메시지를 띄우지 않는다.
            m_EnterRoom.MessageSkip(true);

            m_Continue = false;

            yield return StartCoroutine(m_EnterRoom.WaitComplete());

            while (!m_Continue)
                yield return Yielders.EndOfFrame;

            m_EnterRoom.Dispose();
            m_EnterRoom = null;

            DEBUG.Log("방 입장 성공");

            PlayerInfo.Inst.m_isEnterRoom = true;

            // 이벤트 방일경우 천천히 돌아가야한다..
            if (RoomNum == GameDefine.QuizEventRoomID)
            {
                // The quiz event room has its own scene; every other room opens the waiting room.
                SceneManager.Inst.LoadScene(SCENE.QUIZ_SURVIVAL, true, false);
            }
            else
            {
                SceneManager.Inst.LoadScene(SCENE.WAITINGROOM, true, false);
            }

            isSuccess = true;
        }

        // This runs only if Goto reaches its end, because a failed step stops the coroutine before
        // this point.
        if (callbackResult != null)
            callbackResult(isSuccess);

        End();
    }

    #region 서버 이동에 따른 1회성 업데이트 정보

    /// <summary>
    /// Reloads every per-user data category after a server switch, one at a time. Each
    /// UpdateUserInfo request is awaited by polling ItemManager.m_isNowUpdating, so the next
    /// request starts only after the previous one finishes. Family data follows, with details only
    /// for family members. Then CheckError runs and, if m_isRefresh is set, the outfit is sent
    /// again and the wearable inventories are reloaded.
    /// </summary>
    IEnumerator ChangeServer()
    {
        #region 기본정보
        PlayerInfo.Inst.ResetFigure();

        ItemManager.UpdateUserInfo(USERINFO_TYPE.BASE_INFO, true);
        while (ItemManager.m_isNowUpdating)
            yield return Yielders.EndOfFrame;
        #endregion

        #region 인벤토리
        // 보유 캐쉬
        ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO, true);
        while (ItemManager.m_isNowUpdating)
            yield return Yielders.EndOfFrame;

        // 조각인벤정보
        ItemManager.UpdateUserInfo(USERINFO_TYPE.GENERAL_INVEN, true);
        while (ItemManager.m_isNowUpdating)
            yield return Yielders.EndOfFrame;

        // 파츠인벤정보
        ItemManager.UpdateUserInfo(USERINFO_TYPE.PARTS_INVEN, true);
        while (ItemManager.m_isNowUpdating)
            yield return Yielders.EndOfFrame;

        // 악세사리 인벤정보
        ItemManager.UpdateUserInfo(USERINFO_TYPE.ACC_INVEN, true);
        while (ItemManager.m_isNowUpdating)
            yield return Yielders.EndOfFrame;

        // 세트아이템 인벤정보
        ItemManager.UpdateUserInfo(USERINFO_TYPE.SET_INVEN, true);
        while (ItemManager.m_isNowUpdating)
            yield return Yielders.EndOfFrame;

        // 재료아이템 인벤정보
        ItemManager.UpdateUserInfo(USERINFO_TYPE.MATERIAL_INVEN, true);
        while (ItemManager.m_isNowUpdating)
            yield return Yielders.EndOfFrame;

        // 설계도인벤정보
        ItemManager.UpdateUserInfo(USERINFO_TYPE.BLUEPRINT_INVEN, true);
        while (ItemManager.m_isNowUpdating)
            yield return Yielders.EndOfFrame;

        //퀘스트 아이템 인벤정보
        ItemManager.UpdateUserInfo(USERINFO_TYPE.QUEST_INVEN, true);
        while (ItemManager.m_isNowUpdating)
            yield return Yielders.EndOfFrame;

        // 싱글이벤트 아이템 인벤정보
        ItemManager.UpdateUserInfo(USERINFO_TYPE.SINGLE_INVEN, true);
        while (ItemManager.m_isNowUpdating)
            yield return Yielders.EndOfFrame;

        // 버블 아이템 인벤정보
        ItemManager.UpdateUserInfo(USERINFO_TYPE.BUBBLE_INVEN, true);
        while (ItemManager.m_isNowUpdating)
            yield return Yielders.EndOfFrame;

        // 오르락 ③도 인벤정보
        ItemManager.UpdateUserInfo(USERINFO_TYPE.LADDER_INVEN, true);
        while (ItemManager.m_isNowUpdating)
            yield return Yielders.EndOfFrame;

        // 출석정보
        ItemManager.UpdateUserInfo(USERINFO_TYPE.DAILY_INFO, true);
        while (ItemManager.m_isNowUpdating)
            yield return Yielders.EndOfFrame;

        // 할인쿠폰 정보
        ItemManager.UpdateUserInfo(USERINFO_TYPE.DISCOUNT_COUPON, true);
        while (ItemManager.m_isNowUpdating)
            yield return Yielders.EndOfFrame;
        #endregion

        #region 가족
        // 가족 기본정보
        FamManager.Inst.UpdatePlayerFam();
        while (FamManager.Inst.m_isNowUpdating)
            yield return Yielders.EndOfFrame;

        // Detailed family info is requested only when the player belongs to a family.
        if (PlayerInfo.Inst.IsFam)
        {
            // 가족 기본정보
            FamManager.Inst.UpdatePlayerFam_Detail();
            while (FamManager.Inst.m_isNowUpdating)
                yield return Yielders.EndOfFrame;
        }
        #endregion

        #region 아이템 점검
        // 아이템검증로직단계.


        PlayerInfo.Inst.CheckError();


        // Sends the current outfit through a temporary NetScenario_WearRefresh and waits on its
        // m_nowLoading flag. After that it reloads the parts, accessory and set inventories.
        if (PlayerInfo.Inst.m_isRefresh)
        {
            NetScenario_WearRefresh refresh = gameObject.AddComponent<NetScenario_WearRefresh>();
            refresh.SetWear(PlayerInfo.Inst.Figure, PlayerInfo.Inst.ID_Hair, PlayerInfo.Inst.ID_Face, 
                PlayerInfo.Inst.ID_Tunic, PlayerInfo.Inst.ID_Pants, PlayerInfo.Inst.ID_Shoes, 
                PlayerInfo.Inst.ID_Set, PlayerInfo.Inst.ID_Accesory_Array);

            while (refresh.m_nowLoading)
                yield return Yielders.EndOfFrame;

            // Only the helper component is destroyed; the scenario's GameObject remains.
            Destroy(refresh);

            // 파츠인벤정보
            ItemManager.UpdateUserInfo(USERINFO_TYPE.PARTS_INVEN, true);
            while (ItemManager.m_isNowUpdating)
                yield return Yielders.EndOfFrame;

            // 악세사리 인벤정보
            ItemManager.UpdateUserInfo(USERINFO_TYPE.ACC_INVEN, true);
            while (ItemManager.m_isNowUpdating)
                yield return Yielders.EndOfFrame;

            // 세트아이템 인벤정보
            ItemManager.UpdateUserInfo(USERINFO_TYPE.SET_INVEN, true);
            while (ItemManager.m_isNowUpdating)
                yield return Yielders.EndOfFrame;
        }

        // Any appearance ID still at -1 is replaced from the current figure's defaults. For
        // example, ID_Face -1 becomes defaultFigure.m_Face.
        FigureChar defaultFigure = ItemManager.Item.GetDefaultFigureInfo(PlayerInfo.Inst.Figure);

        if (PlayerInfo.Inst.ID_Face == -1)
            PlayerInfo.Inst.ID_Face = defaultFigure.m_Face;
        if (PlayerInfo.Inst.ID_Hair == -1)
            PlayerInfo.Inst.ID_Hair = defaultFigure.m_Hair;
        if (PlayerInfo.Inst.ID_Tunic == -1)
            PlayerInfo.Inst.ID_Tunic = defaultFigure.m_Tunic;
        if (PlayerInfo.Inst.ID_Shoes == -1)
            PlayerInfo.Inst.ID_Shoes = defaultFigure.m_Shoes;
        if (PlayerInfo.Inst.ID_Pants == -1)
            PlayerInfo.Inst.ID_Pants = defaultFigure.m_Pants;
        
        #endregion
    }

    #endregion

    /// <summary>
    /// Second entry attempt as an observer, started by FailureEnterRoom when a player entry hits
    /// the player limit. On success it loads the waiting room.
    /// </summary>
    IEnumerator Observer()
    {
        // Marks this as an observer attempt, so a second player-limit failure shows an error
        // instead of retrying.
        m_isEnterType_Player = false;

        m_EnterRoom = new NetComponent_EnterRoom();
        m_EnterRoom.SetRoom(RoomNum, Password, ENTER_TYPE.OBSERVER);

        m_EnterRoom.SuccessCallback += Continue;
        m_EnterRoom.FailureCallback += FailureEnterRoom;

        // 메시지를 띄우지 않는다.
        m_EnterRoom.MessageSkip(true);

        m_Continue = false;

        yield return StartCoroutine(m_EnterRoom.WaitComplete());

        while (!m_Continue)
            yield return Yielders.EndOfFrame;

        m_EnterRoom.Dispose();
        m_EnterRoom = null;

        DEBUG.Log("방 입장 성공");

        PlayerInfo.Inst.m_isEnterRoom = true;
        SceneManager.Inst.LoadScene(SCENE.WAITINGROOM, true, false);
    }

    /// <summary>
    /// Leaving the current room failed, so the loading indicator is hidden, the error is shown and
    /// the scenario ends.
    /// </summary>
    void FailureLeaveRoom()
    {
        DEBUG.Log("방나가기 실패");

        m_LeaveRoom.Dispose();
        m_Together = null;

        UIManager.Inst.Loading(false);
        UIManager.Inst.Popup_Message(TextEnum.Popup_Room_Error_ExitRoom);

        End();
    }

    /// <summary>
    /// Turns the server's entry result into a popup message. isFail decides whether to return to
    /// the lobby and end; the password and player-limit cases start a follow-up coroutine instead.
    /// </summary>
    void FailureEnterRoom()
    {
        DEBUG.Log("방입장 실패");

        // Stops the waiting Goto or Observer coroutine, whose poll loop would otherwise keep
        // waiting for a Continue that never comes.
        StopAllCoroutines();

        m_Together = null;

        bool isFail = true;

        switch (m_EnterRoom.Result)
        {
            case RESULT.ENTER_ROOM_FULL:
                SceneManager.Inst.SetPopup(POPUPTYPE.MESSAGE, TextEnum.EnterRoom_Error_1);
                break;

            case RESULT.ENTER_ROOM_HALT:
                SceneManager.Inst.SetPopup(POPUPTYPE.MESSAGE, TextEnum.EnterRoom_Error_2);
                break;

            case RESULT.ENTER_ROOM_PASSWORD:
                // The room needs a password, so the lobby is loaded and the follow-up is handled
                // there.
                StartCoroutine(InputPassword());
                isFail = false;
                break;

            case RESULT.ENTER_ROOM_MAX_PLAYER:
                // A room at its player limit is tried once more as an observer; if the observer
                // attempt also fails, the error message is shown.
                if (m_isEnterType_Player)
                {
                    // The player-entry component is disposed here because Observer replaces it
                    // with a new one.
                    if (m_EnterRoom != null)
                    {
                        m_EnterRoom.Dispose();
                        m_EnterRoom = null;
                    }

                    isFail = false;
                    StartCoroutine(Observer());
                }
                else
                {
                    SceneManager.Inst.SetPopup(POPUPTYPE.MESSAGE, TextEnum.EnterRoom_Error_4);
                }
                break;
            case RESULT.NOT_PROPER_ENTER_TYPE:
                SceneManager.Inst.SetPopup(POPUPTYPE.MESSAGE, TextEnum.EnterRoom_Error_5);
                break;

            case RESULT.SEEING_USER:
                SceneManager.Inst.SetPopup(POPUPTYPE.MESSAGE, TextEnum.EnterRoom_Error_6);
                break;
        }

        // Results not listed in the switch leave isFail true, so they also return to the lobby,
        // without a message.
        if (isFail)
        {
            SceneManager.Inst.LoadScene(SCENE.LOBBY, true, false);

            End();
        }
    }

    /// <summary>
    /// Loads the lobby, waits for it, then finds the target room in the lobby's RoomListUI to
    /// choose the next step. Challenge and ranking modes only show a message, room punching opens
    /// its guest UI, and any other mode opens the password popup for RoomNum.
    /// </summary>
    IEnumerator InputPassword()
    {
        TouchCtrl.setTouchUI(false);

        SceneManager.Inst.LoadScene(SCENE.LOBBY, true, false);
        while (SceneManager.Inst.Loading) yield return null;

        RoomListUI roomList = GameObject.FindObjectOfType(typeof(RoomListUI)) as RoomListUI;

        RoomInfo info = roomList.GetRoomInfo(RoomNum);

        if (info != null)
        {
            // Modes that cannot be entered show an error; the mode switch below runs either way.
            if (!CustomFunction.IsEnterableMode(info.m_Mode))
                UIManager.Inst.Popup_Message(TextEnum.Error_CannotEnterRoom);

            switch (info.m_Mode)
            {
                case GAMEMODE.CHALLENGE_CLASSIC:
                case GAMEMODE.CHALLENGE_BUBBLE:
                    UIManager.Inst.Popup_Message(TextEnum.TheUserIsPlayingChallengeMode);
                    break;
                case GAMEMODE.RANK_CLASSIC:
                case GAMEMODE.RANK_INDIVIDUAL_CLASSIC:
                case GAMEMODE.RANK_BUBBLE:
                case GAMEMODE.RANK_INDIVIDUAL_BUBBLE:
                    UIManager.Inst.Popup_Message(TextEnum.TheUserIsPlayingRankingMode);
                    break;
                case GAMEMODE.ROOM_PUNCHING:
                    // Stores the room ID before opening the room-punching guest UI.
                    PlayerPrefsManager.SetRoomNumber(info.m_RoomID);
                    UIManager.Inst.PopupUI(UITYPE.ROOM_PUNCHING_GUEST);
                    while (!UIManager.Inst.Loaded(UITYPE.ROOM_PUNCHING_GUEST))
                        yield return null;

                    break;
                default:
                    UIManager.Inst.PopupUI(UITYPE.POPUP_PASSWORD);
                    while (!UIManager.Inst.Loaded(UITYPE.POPUP_PASSWORD))
                        yield return null;

                    // 암호입력 창을 띄워 입력한다.
                    Popup_Password pass = UIManager.Inst.UIObj(UITYPE.POPUP_PASSWORD).GetComponent<Popup_Password>();
                    // Gives the password popup the target room number.
                    pass.SetRoomNum(RoomNum);
                    break;
            }
        }

        // Touch input is restored and the scenario ends whether or not the room was found.
        TouchCtrl.setTouchUI(true);
        End();
    }

    /// <summary>
    /// Connecting to the target server failed, so the stack trace is logged and the game returns to
    /// the logo screen.
    /// </summary>
    void FailureServerLogin()
    {
        m_Server.Dispose();
        m_Together = null;

        Debug.LogError(System.Environment.StackTrace);

        CustomFunction.GotoLogo();

        End();
    }

    /// <summary>
    /// The user lookup failed, so the timeout is cancelled, the lookup component is released and
    /// the not-logged-in message is shown.
    /// </summary>
    void GetInfoFailure()
    {
        TouchCtrl.setTouchUI(true);

        CancelInvoke("End");

        m_Together.Dispose();
        m_Together = null;

        UIManager.Inst.Popup_Message(TextEnum.Together_NotLoginUser);
        DEBUG.Log("상대방 정보 불려오기 실패");
        End();
    }

    /// <summary>
    /// Shared success callback for every step; it sets the flag that Goto and Observer poll.
    /// </summary>
    void Continue()
    {
        m_Continue = true;
    }

    /// <summary>
    /// Disposes each network component that is still held, then destroys the GameObject, which also
    /// stops this object's coroutines.
    /// </summary>
    void End()
    {
        if (m_Together != null)
        {
            m_Together.Dispose();
            m_Together = null;
        }

        if (m_Server != null)
        {
            m_Server.Dispose();
            m_Server = null;
        }

        if (m_Disconnect != null)
        {
            m_Disconnect.Dispose();
            m_Disconnect = null;
        }

        if (m_LeaveRoom != null)
        {
            m_LeaveRoom.Dispose();
            m_LeaveRoom = null;
        }

        if (m_EnterRoom != null)
        {
            m_EnterRoom.Dispose();
            m_EnterRoom = null;
        }

        DEBUG.Log("같이하기 네트워크 시나리오 삭제");
        Destroy(this.gameObject);
    }

    #region Continue 세팅용 정보들

    /// <summary>
    /// Cleared before each step and set by Continue; Goto and Observer poll it every frame.
    /// </summary>
    bool m_Continue = false;

    /// <summary>
    /// Goto sets this to true when it starts.
    /// </summary>
    public bool GotoLobby;

    #endregion
}
