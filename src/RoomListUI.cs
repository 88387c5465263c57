/*
 * Lists lobby rooms and starts the requests to create, enter or leave them. Server add and delete
 * notifications update a dictionary keyed by room ID. That dictionary also holds placeholder menu
 * entries with negative IDs. Setting sorts the dictionary and filters it into the game-room or
 * talk-room view for the RoomListWrap widget. Create and enter requests go through NetScenario
 * components. m_Click blocks overlapping requests, and each request attaches a pair of result
 * handlers that detach themselves once either fires. The class also reskins widgets for the quiz
 * server, sets up today's rotation or meeting menu, finds meeting rooms by gender balance, and
 * refreshes user data step by step before a ladder entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RoomListUI : MonoBehaviour
{
    /// <summary>
    /// Rooms by ID. Real server rooms always have IDs of 1 or more, because AddRoom drops anything
    /// lower. IDs -3, -2 and -1 are menu placeholders inserted locally. Setting rebuilds this
    /// dictionary in SortValue order, and the lookups and quick-entry scans read it in that order.
    /// </summary>
    private Dictionary<int, RoomInfo> m_RoomInfoDic = new Dictionary<int, RoomInfo>();
    /// <summary>
    /// Sent as the room password both when creating and when entering a meeting room, so the two
    /// paths must use the same constant.
    /// </summary>
    private const string m_meetingRoomPassword = "MEETING";
    /// <summary>
    /// Password used on both the create and enter paths of rotation rooms and ranking match rooms.
    /// </summary>
    private const string m_rotationRoomPassword = "ROTATION";
    public GameObject QuickMenuList, MeetingRoomMenu, RotationMenu, AnytimeMenu, QuizMenu;
    private RoomListWrap m_Wrap;
    private GameObject m_GameRoomButton, m_TalkRoomButton;
    private NetScenario_RoomList m_NetRoom;
    private NetScenario_CreateRoom m_Create;
    private NetScenario_EnterRoom m_Enter;
    /// <summary>
    /// m_Click is set just before a create or enter request and cleared in each result handler, so
    /// a second tap while a request is pending is ignored. m_FromRank makes Success and Failure
    /// report to m_NetLadder instead of loading a scene or showing only a popup.
    /// </summary>
    private bool m_Click, m_FromRank;
    /// <summary>
    /// Ladder that receives results from CreateRoom_FromLadder, SetRoom, EnterRoom and LeaveRoom.
    /// It must be set before those results arrive, because the handlers dereference it.
    /// </summary>
    private NetComponent_Ladder m_NetLadder;
    /// <summary>
    /// True shows normal game rooms and false shows talk and punching rooms. GameRoom and TalkRoom
    /// switch it, and Setting reads it.
    /// </summary>
    private bool m_isPlayRoom = true;
    private NetComponent_RecvQuizEventInfo m_QuizEvent;
    private UIScrollView m_view;

    #region Inspector Object
    private UILabel m_IQTowerGold;
    private UILabel m_QuizEventLabel;
    private GameObject m_QuizEvent_Lock;
    private UISprite m_QuizEventPrizeType;
    #endregion

    // 오늘의 모드
    private RotationGameMode m_todaysGameMode;
    // 오늘의 모드 정보
    private List<RotationGameMode> m_rotationGameModeList = new List<RotationGameMode>();
    // 오늘의 모드 이미지
    private RotationModeSprite m_modeSprite;

    // 성공/실패 콜백
    private Action m_roomSuccess;
    /// <summary>
    /// EnterRotationMode and EnterRankingMatchRoom fill both actions before sending a request. The
    /// shared rotation result handlers invoke whichever action matches the outcome, and that action
    /// then nulls both fields.
    /// </summary>
    private Action m_roomFailure;

    /// <summary>
    /// Latest quiz event state from EventHub. It stays null until the first event arrives, and
    /// UpdateQuizEventLable and EnterQuizEvent both handle that null.
    /// </summary>
    private QuizEventInfo m_Info;

    /// <summary>
    /// Runs before Start. SetHoldingMenu in Start depends on m_Wrap and the room-list subscription
    /// being set up here. m_Enter is not created here; each entry path adds it on first use.
    /// </summary>
    private void Awake()
    {
        m_Wrap = GetComponentInChildren<RoomListWrap>();
        m_NetRoom = gameObject.AddComponent<NetScenario_RoomList>();
        m_NetRoom.OnAdd += AddRoom;
        m_NetRoom.OnDelete += DeleteRoom;
        // Starts room notifications, which arrive through AddRoom and DeleteRoom. OnDisable stops
        // them, and after that only ReqRoomList turns them back on.
        m_NetRoom.Subscription(true);

        // Looks children up by fixed hierarchy names. A renamed child would make FindChild return
        // null, and the chained call would then throw.
        Transform button = transform.FindChild ("Button").FindChild ("RoomViewButton");
        m_GameRoomButton = button.FindChild ("GameRoom").gameObject;
        m_TalkRoomButton = button.FindChild ("TalkRoom").gameObject;

        m_Create = gameObject.AddComponent<NetScenario_CreateRoom>();
        m_view = GetComponentInChildren<UIScrollView>();

        // Per-day rotation table. SetRotationMode(), the public overload, indexes it by day of
        // week.
        m_rotationGameModeList = GetTodayMode();

        // The background and the buttons below are reskinned once per Awake. Running these checks
        // a second time would append another "_quiz" suffix.
        UISprite sprite = transform.FindChild ("BG").GetComponent<UISprite> ();
        CheckUISprite (sprite);

        button = transform.FindChild ("Button");
        UIButton ui_button = button.FindChild ("RoomCreateButton").GetComponent<UIButton> ();
        CheckUIButton (ui_button);
        ui_button = button.FindChild ("EnterQuickButton").GetComponent<UIButton> ();
        CheckUIButton (ui_button);
        ui_button = button.FindChild ("EnterNumButton").GetComponent<UIButton> ();
        CheckUIButton (ui_button);

        button = button.FindChild ("RoomViewButton");
        sprite = button.FindChild ("GameRoom").GetComponent<UISprite> ();
        CheckUISprite (sprite);
        sprite = button.FindChild ("TalkRoom").GetComponent<UISprite> ();
        CheckUISprite (sprite);

        m_QuizEvent = new NetComponent_RecvQuizEventInfo ();
        EventHub.Inst.OnQuizEventInfo += QuizEventInfo;
    }

    /// <summary>
    /// On the quiz server, switches the sprite to its "_quiz" variant by suffixing the current
    /// name. The atlas must contain that suffixed sprite, otherwise the widget has no image.
    /// </summary>
    private void CheckUISprite (UISprite sprite)
    {
        if (Server.Inst.currentServer == ServerType.Quiz) {
            sprite.spriteName = sprite.spriteName + "_quiz";
        }
    }

    /// <summary>
    /// Same quiz-server suffixing as CheckUISprite, applied to both the normal and the pressed
    /// state of a button.
    /// </summary>
    private void CheckUIButton (UIButton button)
    {
        if (Server.Inst.currentServer == ServerType.Quiz) {
            button.normalSprite = button.normalSprite + "_quiz";
            button.pressedSprite = button.pressedSprite + "_quiz";
        }
    }

    private void Start()
    {
        SetHoldingMenu();
    }

    /// <summary>
    /// Picks today's entry by casting the day of week to an int index. The rotation list needs an
    /// entry at that index, or the indexer throws.
    /// </summary>
    public void SetRotationMode()
    {
        SetRotationMode(m_rotationGameModeList[(int)TimeManager.GetDayOfWeek()]);
    }

    private void OnDisable()
    {
        m_NetRoom.Subscription(false);
    }

    /// <summary>
    /// Unhooks from the EventHub singleton so it stops calling into a destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        m_QuizEvent.Dispose();
        EventHub.Inst.OnQuizEventInfo -= QuizEventInfo;
    }

    /// <summary>
    /// Resets the list and inserts the quick-join (-3) and number-join (-2) placeholder rows. It
    /// then shows either the anytime menu or the quiz menu. On the quiz server it also fills in the
    /// IQ tower gold and the quiz event widgets.
    /// </summary>
    private void SetHoldingMenu()
    {
        // Empties the widget's data, so nothing shows until the next Setting call supplies the
        // filtered array.
        m_Wrap.SetRoomInfo(new RoomInfo[0]);

        // no Number, not full room, etc quick menu
        RoomInfo _quick = new RoomInfo();
        _quick.DummyRoom(0);
        // Negative IDs cannot clash with server rooms, since AddRoom rejects IDs below 1.
        // m_IsQuickMenu keeps the row out of IsQuickEnterableRoom results.
        _quick.m_RoomID = -3;
        _quick.m_isWait = true;
        _quick.m_IsQuickMenu = true;

        // 번호, no full room, etc quick menu
        RoomInfo _number = new RoomInfo();
        _number.DummyRoom(0);
        _number.m_RoomID = -2;
        _number.m_isWait = true;
        _number.m_IsQuickMenu = true;

        if (m_RoomInfoDic.ContainsKey(_quick.m_RoomID))
            m_RoomInfoDic[_quick.m_RoomID] = _quick;
        else
            m_RoomInfoDic.Add(_quick.m_RoomID, _quick);

        if (m_RoomInfoDic.ContainsKey(_number.m_RoomID))
            m_RoomInfoDic[_quick.m_RoomID] = _number;
        else
            m_RoomInfoDic.Add(_number.m_RoomID, _number);

        if (Server.Inst.currentServer != ServerType.Quiz) {
            // quick menu
            AnytimeMenu.SetActive(true);
            QuizMenu.SetActive(false);
        } else {
            AnytimeMenu.SetActive(false);
            QuizMenu.SetActive(true);

            m_IQTowerGold = QuizMenu.transform.FindChild("IQTower").GetComponentInChildren<UILabel>();
            {
                // IQ 타워의 골드 획득수량을 계산하는 로직.
                bool isFull = TableManager.Inst.m_IQTowerRewardTable.Count <= PlayerInfo.Inst.CurrentIQ;
                // Gold comes from the next IQ level, capped at the table count. For example, with
                // Count 10 and CurrentIQ 4, isFull is false and level is 5. With CurrentIQ 12,
                // isFull is true and level is 10.
                int level = isFull ? TableManager.Inst.m_IQTowerRewardTable.Count : PlayerInfo.Inst.CurrentIQ + 1;
                int gold = TableManager.Inst.m_IQTowerRewardTable[level].Gold;
                // Below the cap, and while CurrentIQ is under MaxIQ, the shown gold is halved and
                // rounded up. For example, 125 becomes CeilToInt(62.5), which is 63.
                if (!isFull && PlayerInfo.Inst.CurrentIQ < PlayerInfo.Inst.MaxIQ) {
                    gold = Mathf.CeilToInt(gold * 0.5f);
                }

                // "N0" gives group separators and no decimals. Under an en-US culture, for
                // example, 12500 shows as "12,500".
                m_IQTowerGold.text = gold.ToString("N0");
            }

            // These quiz event widgets are only looked up on the quiz server. On other servers
            // m_QuizEventLabel stays null, and UpdateQuizEventLable then does nothing.
            m_QuizEventLabel = QuizMenu.transform.FindChild("QuizEvent").GetComponentInChildren<UILabel>();
            m_QuizEvent_Lock = QuizMenu.transform.FindChild("QuizEvent").FindChild("QuizEvent_Lock").gameObject;
            m_QuizEventPrizeType = QuizMenu.transform.FindChild("QuizEvent").FindChild("QuizEvent_PrizeType").GetComponent<UISprite>();
            UpdateQuizEventLable();
        }
    }

    // 서버에 방 리스트를 다시 요청함.
    // 해당 거리(pixel) 이하로 스크롤하면 새로운 방 리스트 요청 로직에
    // 사용된다.
    public void ReqRoomList()
    {
        // Re-subscribes, which is also how the list resumes after OnDisable has stopped it.
        m_NetRoom.Subscription(true);
    }

    // 미 존재하는 방은 신규 등록
    private void AddRoom(RoomInfo _info)
    {
        // Drops null input and any ID below 1. This protects the negative placeholder rows from
        // being overwritten by server data.
        if (_info == null || _info.m_RoomID < 1) return;

        switch (_info.m_Mode)
        {
            // Ranking-mode rooms are never listed. A listed room whose mode changes to a ranking
            // mode is removed under its existing ID.
            case GAMEMODE.RANK_BUBBLE:
            case GAMEMODE.CHALLENGE_CLASSIC:
            case GAMEMODE.CHALLENGE_BUBBLE:
            case GAMEMODE.RANK_CLASSIC:
                if (m_RoomInfoDic.ContainsKey(_info.m_RoomID))
                    m_RoomInfoDic.Remove(_info.m_RoomID);
                break;

            default:
                // Upserts, so a repeated notification for the same ID replaces the older info.
                if (m_RoomInfoDic.ContainsKey(_info.m_RoomID))
                    m_RoomInfoDic[_info.m_RoomID] = _info;
                else
                    m_RoomInfoDic.Add(_info.m_RoomID, _info);
                break;
        }

        // Every add re-sorts and re-filters the whole dictionary, so the cost grows with the room
        // count on each notification.
        Setting();
    }

    /// <summary>
    /// Removes a room and keeps the scroll position valid. The count includes placeholder rows.
    /// With 4 or fewer entries left, the list scrolls to the top. Otherwise, when the new count is
    /// even and not past the wrap's bottom, it scrolls up one step. For example, going from 7
    /// entries to 6, with GetBottom at 8 or more, calls ScrollUp.
    /// </summary>
    private void DeleteRoom(int _id)
    {
        if (m_RoomInfoDic.ContainsKey(_id)) {
            m_RoomInfoDic.Remove(_id);

            if (m_RoomInfoDic.Count <= 4)
                m_Wrap.ScrollTop();
            else if (m_RoomInfoDic.Count % 2 == 0 &&
                     m_RoomInfoDic.Count <= m_Wrap.GetBottom())
                m_Wrap.ScrollUp();
        }

        // Runs even when the ID was unknown, so the view is refreshed either way.
        Setting();
    }

    public bool CheckExistRoom(int _roomNum)
    {
        return m_RoomInfoDic.ContainsKey(_roomNum);
    }

    public bool CheckWaitingRoom(int _roomNum)
    {
        // The indexer throws KeyNotFoundException for an unknown number, so callers check
        // CheckExistRoom first.
        return m_RoomInfoDic[_roomNum].m_isWait;
    }

    // 패밀리 게임모드는 비정상적으로 접속이 불가능 하므로
    // 체크함수를 넣어서 선작업으로 막는다.
    public bool CheckFamMode(int _roomNum)
    {
        // Same precondition as CheckWaitingRoom: the room must already be in the dictionary.
        return CustomFunction.CheckFamMode(m_RoomInfoDic[_roomNum].m_Mode);
    }

    //해당방이 방리스트에 존재하면 해당 방 정보를 리턴한다.
    //서버를 통해 리스트 조회로는 개인맞춤 외에 상세 정보를 받을 수 없어서의 예외처리.
    public RoomInfo GetRoomInfo(int _roomNum)
    {
        // Returns null instead of throwing when the room is not listed.
        if(m_RoomInfoDic.ContainsKey(_roomNum))
            return m_RoomInfoDic[_roomNum];
        
        return null;
    }

    public void Setting()
    {
        // OrderBy is a stable sort, so entries with equal SortValue keep their previous relative
        // order. The rebuilt dictionary is then read in that order.
        m_RoomInfoDic = m_RoomInfoDic.OrderBy(x => x.Value.SortValue)
                                     .ToDictionary(x => x.Key, x => x.Value);

        if (m_isPlayRoom) {
            // Two passes: the first counts matching rooms, the second copies them into an array of
            // exactly that size. An empty result gives a zero-length array rather than null.
            int _count = 0;
            RoomInfo[] _array = new RoomInfo[m_RoomInfoDic.Count];
            m_RoomInfoDic.Values.CopyTo(_array, 0);
            for (int i = 0; i < _array.Length; ++i)
                if (CustomFunction.IsNormalRoom(_array[i].m_Mode))
                    _count++;

            RoomInfo[] _arrNew = new RoomInfo[_count];
            _count = 0;
            for (int i = 0; i < _array.Length; ++i)
                if (CustomFunction.IsNormalRoom(_array[i].m_Mode))
                    _arrNew[_count++] = _array[i];

            // SetRoomInfo must come before DataUpdate, so that the widget redraws from the new
            // array.
            m_Wrap.SetRoomInfo(_arrNew);
            m_Wrap.DataUpdate();
        } else {
            // Talk view keeps only TALKROOM and ROOM_PUNCHING entries, using the same
            // count-then-copy approach as the game view.
            int _count = 0;
            RoomInfo[] _array = new RoomInfo[m_RoomInfoDic.Count];
            m_RoomInfoDic.Values.CopyTo(_array, 0);
            for (int i = 0; i < _array.Length; ++i) {
                if (_array[i].m_Mode == GAMEMODE.TALKROOM ||
                    _array[i].m_Mode == GAMEMODE.ROOM_PUNCHING) {
                    _count++;
                }
            }

            RoomInfo[] _arrNew = new RoomInfo[_count];
            _count = 0;

            for (int i = 0; i < _array.Length; ++i) {
                if (_array[i].m_Mode == GAMEMODE.TALKROOM ||
                    _array[i].m_Mode == GAMEMODE.ROOM_PUNCHING) {
                    _arrNew[_count++] = _array[i];
                }
            }
            m_Wrap.SetRoomInfo(_arrNew);
            m_Wrap.DataUpdate();
        }
    }

    public void CreateRoom()
    {
        // CreateRoom, CreateRoom_Mode and CreateRoom_FromLadder all use one path. Guard on
        // m_Click, attach Success and Failure, store a random room name, then send the request.
        if (m_Click) return;
        m_Click = true;
        m_FromRank = false;

        // Handlers are attached on every call. Both Success and Failure remove them, and the
        // m_Click guard prevents a second attachment while a request is pending.
        m_Create.SuccessCallback += Success;
        m_Create.FailureCallbackResult += Failure;

        string _roomName = GetRandomRoomName();
        PlayerPrefsManager.SetRoomName(_roomName);

        GAMEMODE _mode = PlayerPrefsManager.GetSettingGameMode();

        //셋팅한 모드가 없으면 개인 버블로..
        if (_mode == GAMEMODE.NONE) _mode = GAMEMODE.INDIVIDUAL_BUBBLE;

        m_Create.CreateRoom(_roomName, string.Empty, _mode, true);
    }

    public void CreateRoom_Mode(GAMEMODE _mode)
    {
        if (m_Click) return;
        // The chosen mode is stored as the default that a later CreateRoom call reads.
        PlayerPrefsManager.SetSettingGameMode(_mode);
        m_Click = true;
        m_FromRank = false;

        m_Create.SuccessCallback += Success;
        m_Create.FailureCallbackResult += Failure;

        string _roomName = GetRandomRoomName();
        PlayerPrefsManager.SetRoomName(_roomName);
        m_Create.CreateRoom(_roomName, string.Empty, _mode, true);
    }

    public void CreateRoom_FromLadder(NetComponent_Ladder netLadder
        , string password)
    {
        // Unlike the other create paths, this one takes the caller's password and PlayerInfo's
        // RankingMode. It sets m_FromRank, so the outcome goes to the ladder instead of loading
        // the waiting room.
        if (m_Click) return;
        m_NetLadder = netLadder;

        m_Click = true;
        m_FromRank = true;

        m_Create.SuccessCallback += Success;
        m_Create.FailureCallbackResult += Failure;
        string _roomName = GetRandomRoomName();
        PlayerPrefsManager.SetRoomName(_roomName);
        m_Create.CreateRoom(_roomName, password
            ,PlayerInfo.Inst.RankingMode
            , false);
    }

    /// <summary>
    /// Clears the busy flag and detaches both handlers before acting. The ladder path tells the
    /// ladder; any other path loads the waiting room scene.
    /// </summary>
    private void Success()
    {
        m_Click = false;
        m_Create.SuccessCallback -= Success;
        m_Create.FailureCallbackResult -= Failure;

        if (m_FromRank) 
            m_NetLadder.ResultCreateRoom(true);
        else 
            SceneManager.Inst.LoadScene(SCENE.WAITINGROOM, true);

    }

    /// <summary>
    /// The ladder is told about the failure before any popup shows. Result -1 and any code other
    /// than 0 or 1 show no popup.
    /// </summary>
    private void Failure(int _result)
    {
        m_Click = false;
        m_Create.SuccessCallback -= Success;
        m_Create.FailureCallbackResult -= Failure;

        if (m_FromRank) m_NetLadder.ResultCreateRoom(false);

        switch (_result)
        {
            case -1:
                break;
            case 0: //너무 빠른 방 조회
                UIManager.Inst.Popup_OK(TextEnum.Popup_Room_Error_ExitRoom);
                break;
            case 1: //방만들기 에러
                UIManager.Inst.Popup_OK(TextEnum.Popup_Room_Error_CreateRoom);
                break;
        }
    }

    public void EnterRoomNumber()
    {
        UIManager.Inst.PopupUI(UITYPE.POPUP_NUMBERJOIN);
    }

    public void EnterQuick()
    {
        UIManager.Inst.PopupUI(UITYPE.POPUP_QUICKJOIN);
    }

    // 일반 룸에만 해당됨, 각 게임모드별로 조건에 맞는 방을 먼저 찾음.
    // 존재하지 않으면 해당 게임모드로 생성
    public void EnterQuick_Mode(GAMEMODE _mode)
    {
        // Picks the first matching room in the dictionary's current order, which is SortValue
        // order after the last Setting call. When no room matches, it creates one in that mode
        // instead.
        foreach (RoomInfo info in m_RoomInfoDic.Values)
        {
            if (IsQuickEnterableRoom(info, _mode))
            {
                if (m_Enter == null)
                    m_Enter = gameObject.AddComponent<NetScenario_EnterRoom>();
                m_Enter.SetRoom(info.m_RoomID, string.Empty, ENTER_TYPE.PLAYER, true, true);
                return;
            }
        }

        CreateRoom_Mode(_mode);
    }

    public void SetRoom(int roomNumber, string password, ENTER_TYPE type, NetComponent_Ladder ladder)
    {
        // Attaches the ladder-reporting handlers and calls the scenario's SetRoom. EnterRoom below
        // does the same through the scenario's EnterRoom.
        m_NetLadder = ladder;
        
        // 아직 Scenario 객체를 생성하지 않았다면 생성해 준다
        if (m_Enter == null)
            m_Enter = gameObject.AddComponent<NetScenario_EnterRoom>();

        m_Enter.SuccessCallback += SuccessEnterRoom;
        m_Enter.FailureCallbackResult += FailureEnterRoom;
        m_Enter.SetRoom(roomNumber, password, type, false, false);

    }

    // 방에 진입을 시도한다. 결과가 오면 콜백함수를 호출해 준다.
    public void EnterRoom(int roomNumber, string password, ENTER_TYPE type, NetComponent_Ladder ladder)
    {
        // Also called at the end of UpdateAndEnterRoom, after the user data is refreshed. Success
        // calls EnterMatchingRoom on the ladder; failure breaks matching.
        m_NetLadder = ladder;

        // 아직 Scenario 객체를 생성하지 않았다면 생성해 준다
        if (m_Enter == null)
            m_Enter = gameObject.AddComponent<NetScenario_EnterRoom>();

        m_Enter.SuccessCallback += SuccessEnterRoom;
        m_Enter.FailureCallbackResult += FailureEnterRoom;
        m_Enter.EnterRoom(roomNumber, password, type, false, false);
    }

    public void LeaveRoom(NetComponent_Ladder ladder)
    {
        // Requests room 0 through SetRoom. On success the ladder gets SuccessLeaveRoom; on failure
        // the handlers only detach.
        m_NetLadder = ladder;

        // 아직 Scenario 객체를 생성하지 않았다면 생성해 준다
        if (m_Enter == null)
            m_Enter = gameObject.AddComponent<NetScenario_EnterRoom>();

        m_Enter.SuccessCallback += SuccessLeaveRoom;
        m_Enter.FailureCallbackResult += FailureLeaveRoom;
        m_Enter.SetRoom(0, string.Empty, ENTER_TYPE.PLAYER, false, false);
    }

    /// <summary>방 입장 처리를 위한 코루틴. 유저정보가 제대로 갱신되지 않으면
    /// 게임진행에 문제를 유발할 수 있어 체크하여 실행 요청.
    /// </summary>
    /// <param name="roomInfo">Room info.</param>
    public IEnumerator UpdateAndEnterRoom(object[] roomInfo)
    {
        ((NetComponent_Ladder)roomInfo[3]).PrintChannelShift();
        // roomInfo must hold a room number (int), a password (string), an enter type boxed as an
        // int, and the ladder, at indexes 0 to 3. A different shape makes the casts throw.
        PlayerInfo.Inst.ResetFigure();

		// Each update is started and then polled once per frame end until ItemManager clears
		// m_isNowUpdating. Because one flag is shared by all of them, the updates must run one
		// after another. If the flag never clears, the coroutine waits forever.
		ItemManager.UpdateUserInfo(USERINFO_TYPE.BASE_INFO);
		while(ItemManager.m_isNowUpdating)
			yield return Yielders.EndOfFrame;

        ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO);
        while (ItemManager.m_isNowUpdating)
            yield return Yielders.EndOfFrame;

		ItemManager.UpdateUserInfo(USERINFO_TYPE.GENERAL_INVEN);
		while(ItemManager.m_isNowUpdating)
			yield return Yielders.EndOfFrame;

		ItemManager.UpdateUserInfo(USERINFO_TYPE.PARTS_INVEN);
		while(ItemManager.m_isNowUpdating)
			yield return Yielders.EndOfFrame;

		ItemManager.UpdateUserInfo(USERINFO_TYPE.ACC_INVEN);
		while(ItemManager.m_isNowUpdating)
			yield return Yielders.EndOfFrame;

		ItemManager.UpdateUserInfo(USERINFO_TYPE.SET_INVEN);
		while(ItemManager.m_isNowUpdating)
			yield return Yielders.EndOfFrame;

		ItemManager.UpdateUserInfo(USERINFO_TYPE.MATERIAL_INVEN);
		while(ItemManager.m_isNowUpdating)
			yield return Yielders.EndOfFrame;

		ItemManager.UpdateUserInfo(USERINFO_TYPE.BLUEPRINT_INVEN);
		while(ItemManager.m_isNowUpdating)
			yield return Yielders.EndOfFrame;

        ItemManager.UpdateUserInfo(USERINFO_TYPE.QUEST_INVEN);
        while (ItemManager.m_isNowUpdating)
            yield return Yielders.EndOfFrame;

		ItemManager.UpdateUserInfo(USERINFO_TYPE.SINGLE_INVEN);
		while(ItemManager.m_isNowUpdating)
			yield return Yielders.EndOfFrame;

		ItemManager.UpdateUserInfo(USERINFO_TYPE.BUBBLE_INVEN);
		while(ItemManager.m_isNowUpdating)
			yield return Yielders.EndOfFrame;

		ItemManager.UpdateUserInfo(USERINFO_TYPE.LADDER_INVEN);
		while(ItemManager.m_isNowUpdating)
			yield return Yielders.EndOfFrame;


		ItemManager.UpdateUserInfo(USERINFO_TYPE.DAILY_INFO);
		while(ItemManager.m_isNowUpdating)
			yield return Yielders.EndOfFrame;

        ItemManager.UpdateUserInfo(USERINFO_TYPE.DISCOUNT_COUPON);
        while (ItemManager.m_isNowUpdating)
            yield return Yielders.EndOfFrame;

		ItemManager.UpdateUserInfo(USERINFO_TYPE.TITLE_INVEN);
		while(ItemManager.m_isNowUpdating)
			yield return Yielders.EndOfFrame;

        ItemManager.UpdateUserInfo(USERINFO_TYPE.LIMITED_SALE);
        while (ItemManager.m_isNowUpdating)
            yield return Yielders.EndOfFrame;

        /*
         * 패밀리 진척도가 인게임에서 초기화 되어서 제대로 보이지 않는 문제.
         * 아예 여기에서 호출하도록 패밀리 정보 갱신도 넣어둔다.
         */
        FamManager.Inst.UpdatePlayerFam();
        // Family data is refreshed here as well. The detail request follows only for players who
        // are in a family.
        while(FamManager.Inst.m_isNowUpdating)
            yield return Yielders.EndOfFrame;

        if (PlayerInfo.Inst.IsFam) {
            FamManager.Inst.UpdatePlayerFam_Detail();
            while(FamManager.Inst.m_isNowUpdating)
                yield return Yielders.EndOfFrame;
        }

        // 대표착용 정보에 문제가 생긴 경우 보정처리
        PlayerInfo.Inst.CheckError();
        
        // 서버조합으로 인한 대표, 실제 착용정보의 불일치 처리
        if (PlayerInfo.Inst.m_isRefresh) {
            NetScenario_WearRefresh which = gameObject.AddComponent<NetScenario_WearRefresh>();
            which.SetWear(PlayerInfo.Inst.Figure, PlayerInfo.Inst.ID_Hair,
                          PlayerInfo.Inst.ID_Face, PlayerInfo.Inst.ID_Tunic,
                          PlayerInfo.Inst.ID_Pants, PlayerInfo.Inst.ID_Shoes,
                          PlayerInfo.Inst.ID_Set, PlayerInfo.Inst.ID_Accesory_Array);
            while (which.m_nowLoading) {
                yield return Yielders.EndOfFrame;
            }
            Destroy(which);

            ItemManager.UpdateUserInfo(USERINFO_TYPE.PARTS_INVEN);
            while(ItemManager.m_isNowUpdating)
                yield return Yielders.EndOfFrame;

            ItemManager.UpdateUserInfo(USERINFO_TYPE.LIMITED_SALE);
            while (ItemManager.m_isNowUpdating)
                yield return Yielders.EndOfFrame;
        }

        // Any slot still at -1 after the refresh is filled from the figure's default outfit,
        // before the entry request is sent.
        FigureChar defaultFigure = ItemManager.Item.GetDefaultFigureInfo(PlayerInfo.Inst.Figure);
        if (PlayerInfo.Inst.ID_Face == -1) {
            PlayerInfo.Inst.ID_Face = defaultFigure.m_Face;
        }
        if (PlayerInfo.Inst.ID_Hair == -1) {
            PlayerInfo.Inst.ID_Hair = defaultFigure.m_Hair;
        }
        if (PlayerInfo.Inst.ID_Tunic == -1) {
            PlayerInfo.Inst.ID_Tunic = defaultFigure.m_Tunic;
        }
        if (PlayerInfo.Inst.ID_Shoes == -1) {
            PlayerInfo.Inst.ID_Shoes = defaultFigure.m_Shoes;
        }
        if (PlayerInfo.Inst.ID_Pants == -1) {
            PlayerInfo.Inst.ID_Pants = defaultFigure.m_Pants;
        }

        // The object[] layout is cast back into EnterRoom's arguments, and the enter type is
        // unboxed as an int first.
        EnterRoom((int)roomInfo[0], (string)roomInfo[1]
            , (ENTER_TYPE)(int)roomInfo[2], (NetComponent_Ladder)roomInfo[3]);
    }

    /// <summary>
    /// Detaches both entry handlers before telling the ladder, so a later EnterRoom call starts
    /// with one handler pair attached.
    /// </summary>
    private void SuccessEnterRoom()
    {
        m_Enter.SuccessCallback -= SuccessEnterRoom;
        m_Enter.FailureCallbackResult -= FailureEnterRoom;
        m_NetLadder.EnterMatchingRoom();
    }

    private void FailureEnterRoom(int result)
    {
        m_Enter.SuccessCallback -= SuccessEnterRoom;
        m_Enter.FailureCallbackResult -= FailureEnterRoom;
        // Any failure code ends matching with the same message; the code itself is not inspected.
        m_NetLadder.BreakMatching(TextEnum.RankingMatch_FailMatching);
    }

    private void SuccessLeaveRoom()
    {
        m_Enter.SuccessCallback -= SuccessLeaveRoom;
        m_Enter.FailureCallbackResult -= FailureLeaveRoom;

        m_NetLadder.SuccessLeaveRoom();
    }

    /// <summary>
    /// Only detaches; the ladder is not told that leaving failed.
    /// </summary>
    private void FailureLeaveRoom(int result)
    {
        m_Enter.SuccessCallback -= SuccessLeaveRoom;
        m_Enter.FailureCallbackResult -= FailureLeaveRoom;
    }

    public void GameRoom()
    {
        // Switches the view and then refilters the list. Reset runs after Setting, so the wrap
        // restarts from the new data.
        m_isPlayRoom = true;
        Setting();
        m_Wrap.Reset();

        NGUITools.SetActive(m_GameRoomButton, true);
        NGUITools.SetActive(m_TalkRoomButton, false);
    }

    public void TalkRoom()
    {
        m_isPlayRoom = false;
		// Only the talk view stops the scroll view's spring before refiltering.
		m_view.DisableSpring();
        Setting();
        m_Wrap.Reset();

        NGUITools.SetActive(m_GameRoomButton, false);
        NGUITools.SetActive(m_TalkRoomButton, true);
    }

    public void SetMale()
    {
        CheckMeetingRoom(true);
    }

    public void SetFemale()
    {
        CheckMeetingRoom(false);
    }

    /// <summary>
    /// Looks for a waiting, enterable room where m_WRType is 0 and the mode matches the ranking
    /// mode, and counts genders over its slots. Rooms with more than 3 of either gender, or any
    /// ENUM_END slot, are skipped. The first room where the player's own gender has fewer than 3 is
    /// chosen. For example, with slots M,M,F,F,F a male player joins (2 &lt; 3), while a female
    /// player skips the room (3). If no room is chosen, a new meeting room is created.
    /// </summary>
    private void CheckMeetingRoom(bool isMale)
    {
        bool isExistedRoom = false;
        RoomInfo info = new RoomInfo();

        foreach (RoomInfo _info
            in m_RoomInfoDic.Values)
        {
            // 대기중이 아니거나 방조건을 충족하지 못하는 방은 걍 넘어간다.
            if (_info.m_WRType != 0 || _info.m_isWait == false ||
                _info.Entryable == false)
                continue;

            // 랭킹 모드에 맞지 않는 돌고돌아 방은 넘어간다.
            GAMEMODE mode = _info.m_Mode;
            // For ranking modes other than RANK_BUBBLE or RANK_CLASSIC this filter passes every
            // mode.
            if ((PlayerInfo.Inst.RankingMode == GAMEMODE.RANK_BUBBLE &&
                 mode != GAMEMODE.MEETING_BUBBLE) ||
                 (PlayerInfo.Inst.RankingMode == GAMEMODE.RANK_CLASSIC &&
                  mode != GAMEMODE.MEETING_CLASSIC))
                continue;

            // 현재 방의 남녀 성비 확인.
            List<SlotGender> males = _info.m_SlotGender;

            int male = 0,
                female = 0,
                empty = 0;
            for (int i = 0; i < males.Count; ++i)
            {
                if (males[i] == SlotGender.Male)
                    male++;
                else if (males[i] == SlotGender.Female)
                    female++;
                else if (males[i] == SlotGender.ENUM_END)
                    empty++;
            }

            if (male > 3 || female > 3 || empty > 0)
                continue;

            // 성별체크하여 들어갈만한 방으로 판단되면 이후 처리.
            if (isMale && male < 3 || isMale == false && female < 3)
            {
                info = _info;
                isExistedRoom = true;

                break;
            }
        }

        // The gender and the rotation room mode are stored whether a room was found or not, before
        // entering or creating.
        PlayerInfo.Inst.SendSelectedGender(isMale);
        if (PlayerInfo.Inst.RankingMode == GAMEMODE.RANK_BUBBLE) {
            PlayerPrefsManager.SetRotationRoomGameMode(GAMEMODE.MEETING_BUBBLE);
        } else if (PlayerInfo.Inst.RankingMode == GAMEMODE.RANK_CLASSIC) {
            PlayerPrefsManager.SetRotationRoomGameMode(GAMEMODE.MEETING_CLASSIC);
        }

        if (isExistedRoom) {
            EnterMeetingRoom(info, m_meetingRoomPassword, ENTER_TYPE.PLAYER);
        } else {
            CreateMeetingRoom();
        }
    }

    private void EnterMeetingRoom(RoomInfo roomInfo, string password, ENTER_TYPE type)
    {
        // Stores the room name for the waiting room, then enters using the shared meeting
        // password.
        if (m_Click) return;
        m_Click = true;

        PlayerPrefsManager.SetRoomName(roomInfo.m_RoomName);

        if (m_Enter == null)
            m_Enter = gameObject.AddComponent<NetScenario_EnterRoom>();

        m_Enter.SuccessCallback += SuccessEnterMeetingRoom;
        m_Enter.FailureCallbackResult += FailEnterMeetingRoom;
        m_Enter.SetRoom(roomInfo.m_RoomID, password, type, false, true);
    }

    /// <summary>
    /// Any ranking mode other than RANK_CLASSIC produces a bubble meeting room. The room name comes
    /// from the text table, not from the random name list.
    /// </summary>
    private void CreateMeetingRoom()
    {
        if (m_Click) return;
        m_Click = true;
        m_FromRank = false;

        string roomName = string.Empty;
        GAMEMODE mode = GAMEMODE.NONE;

        if (PlayerInfo.Inst.RankingMode == GAMEMODE.RANK_CLASSIC) {
            mode = GAMEMODE.MEETING_CLASSIC;
            roomName = TextManager.Inst.GetText(TextEnum.Meeting_Classic);
        } else {
            mode = GAMEMODE.MEETING_BUBBLE;
            roomName = TextManager.Inst.GetText(TextEnum.Meeting_Bubble);
        }

        PlayerPrefsManager.SetRoomName(roomName);

        m_Create.SuccessCallback += SuccessCreateMeetingRoom;
        m_Create.FailureCallbackResult += FailCreateMeetingRoom;

        m_Create.CreateRoom(roomName, m_meetingRoomPassword, mode, true);
    }

    /// <summary>
    /// Both the create and the enter outcomes end in ChangeMeetingRoomScene on success. The failure
    /// handlers only clear the flag and detach, with no popup.
    /// </summary>
    private void SuccessCreateMeetingRoom()
    {
        m_Click = false;
        m_Create.SuccessCallback -= SuccessCreateMeetingRoom;
        m_Create.FailureCallbackResult -= FailCreateMeetingRoom;

        ChangeMeetingRoomScene();
    }

    private void FailCreateMeetingRoom(int result)
    {
        m_Click = false;
        m_Create.SuccessCallback -= SuccessCreateMeetingRoom;
        m_Create.FailureCallbackResult -= FailCreateMeetingRoom;
    }

    private void SuccessEnterMeetingRoom()
    {
        m_Click = false;
        m_Enter.SuccessCallback -= SuccessEnterMeetingRoom;
        m_Enter.FailureCallbackResult -= FailEnterMeetingRoom;

        ChangeMeetingRoomScene();
    }

    private void FailEnterMeetingRoom(int result)
    {
        m_Click = false;
        m_Enter.SuccessCallback -= SuccessEnterMeetingRoom;
        m_Enter.FailureCallbackResult -= FailEnterMeetingRoom;
    }

    private void ChangeMeetingRoomScene()
    {
        // Set before the scene load, so the waiting room can see that it was reached from the
        // meeting menu.
        PlayerInfo.Inst.InMeetingRoom = true;
        SceneManager.Inst.LoadScene(SCENE.WAITINGROOM, true);
    }

    /// <summary>
    /// Excludes family modes, meeting modes, placeholder menu rows, rooms that are not waiting or
    /// not enterable, and rooms with 6 or more users. For example, a waiting room with 5 users
    /// passes.
    /// </summary>
    private bool IsQuickEnterableRoom(RoomInfo info)
    {
        if (CustomFunction.CheckFamMode(info.m_Mode))
            return false;

        // 돌고돌아는 패스
        if (info.m_Mode == GAMEMODE.MEETING_BUBBLE ||
            info.m_Mode == GAMEMODE.MEETING_CLASSIC)
            return false;

        // 빠른 입장, 번호로 입장, 돌고돌아
        if (info.m_IsQuickMenu || info.m_isMeetingRoomMenu)
            return false;

        // 대기중이 아니거나 입장 불가, 6명 이상이면 제외
        if (!info.m_isWait || !info.Entryable || info.m_UserCount >= 6)
            return false;

        return true;
    }

    private bool IsQuickEnterableRoom(RoomInfo info, GAMEMODE mode)
    {
        // The cheap mode check runs first and then the general filter, so both quick entry and the
        // rotation and ranking searches share one rule set.
        if (info.m_Mode != mode)
            return false;

        if (!IsQuickEnterableRoom(info))
            return false;

        return true;
    }

	private string GetRandomRoomName(){
		
		// Random.Range(int, int) excludes its upper bound, so the index runs from 0 to 10. The
		// quiz server uses its own name list.
		if(Server.Inst.currentServer == ServerType.Quiz)
			return BinaryDataReader.GetWaitingRoomName_Quiz(UnityEngine.Random.Range(0, 11));

		return BinaryDataReader.GetWaitingRoomName(UnityEngine.Random.Range(0, 11));
	}

    private List<RotationGameMode> GetTodayMode()
    {
        return BinaryDataReader.RotationMode;
    }

    /// <summary>
    /// On the quiz server both menus are hidden and nothing else changes. Otherwise the matching
    /// menu is shown and placeholder -1 is written with either the meeting flag or the rotation
    /// flag. Because both cases use ID -1, only one of these placeholders ever exists.
    /// </summary>
    private void SetRotationMode(RotationGameMode mode)
    {
        if (Server.Inst.currentServer == ServerType.Quiz) {
            MeetingRoomMenu.SetActive(false);
            RotationMenu.SetActive(false);
            return;
        }

        // 모드 넘겨주기
        m_todaysGameMode = mode;

        switch (m_todaysGameMode)
        {
            case RotationGameMode.MEETING: // 돌고 돌아
                // 메뉴 설정
                MeetingRoomMenu.SetActive(true);
                RotationMenu.SetActive(false);

                // 빠른 메뉴를 위한 RoomInfo 등록
                RoomInfo _mmode = new RoomInfo();
                _mmode.DummyRoom(0);
                _mmode.m_RoomID = -1;
                _mmode.m_isWait = true;
                _mmode.m_isMeetingRoomMenu = true;

                if (m_RoomInfoDic.ContainsKey(_mmode.m_RoomID))
                    m_RoomInfoDic[_mmode.m_RoomID] = _mmode;
                else
                    m_RoomInfoDic.Add(_mmode.m_RoomID, _mmode);
                break;

            default: // 그외 모드
                // 메뉴 설정
                MeetingRoomMenu.SetActive(false);
                RotationMenu.SetActive(true);

                // 빠른 메뉴를 위한 RoomInfo 등록
                RoomInfo _qmode = new RoomInfo();
                _qmode.DummyRoom(0);
                _qmode.m_RoomID = -1;
                _qmode.m_isWait = true;
                _qmode.m_isRotationModeMenu = true;

                if (m_RoomInfoDic.ContainsKey(_qmode.m_RoomID))
                    m_RoomInfoDic[_qmode.m_RoomID] = _qmode;
                else
                    m_RoomInfoDic.Add(_qmode.m_RoomID, _qmode);

                m_modeSprite = GetComponentInChildren<RotationModeSprite>();
                m_modeSprite.SetMode(m_todaysGameMode);
                break;
        }

        // 셋팅
        RoomInfo info = new RoomInfo();
        info.DummyRoom(0);
        info.m_RoomID = int.MaxValue;

        AddRoom(info);
        DeleteRoom(int.MaxValue);
    }

    // Rolling Zone 입장
    public void EnterRotationMode()
    {
        // The mode comes from today's rotation and the player's ranking mode. It is stored before
        // the request so that the later loading can read it.
        if (m_Click) return;
        GAMEMODE _rollingModeName = GetRotationMode(PlayerInfo.Inst.RankingMode == GAMEMODE.RANK_CLASSIC);

        // 나중에 로딩해야 하므로
        PlayerPrefsManager.SetRotationRoomGameMode(_rollingModeName);

        // 입장가능한 방기반으로 요청한다.
        Dictionary<int, RoomInfo>.Enumerator
           _enumerator = m_RoomInfoDic.GetEnumerator();

        RoomInfo
            _sRoom = null;
        
        while (_enumerator.MoveNext())
        {
            RoomInfo
                _room = _enumerator.Current.Value;

            //일반 모드에서만 입장 가능하다.
            if (!IsQuickEnterableRoom(_room, _rollingModeName))
                continue;

            _sRoom = _room;
            break;
        }

        // 함수 성공/실패 콜백처리
        m_roomSuccess = ChangeRotationRoomScene;
        m_roomFailure = FailRotationRoomScene;

        // With no matching room, one is created with the rotation password. Otherwise the first
        // match is entered with the same password.
        if (_sRoom == null)
        {
            // 방을 새로 생성한다.
            string _roomName = GetRandomRoomName();
            m_Click = true;
            m_FromRank = false;

            m_Create.SuccessCallback += SuccessCreateRotationRoom;
            m_Create.FailureCallbackResult += FailCreateRotationRoom;
            m_Create.CreateRoom(_roomName, m_rotationRoomPassword, _rollingModeName, true);
        }
        else
        {
            // 방입장 시도한다.
            if (m_Enter == null)
                m_Enter = gameObject.AddComponent<NetScenario_EnterRoom>();

            m_Click = true;
            m_FromRank = false;

            m_Enter.SuccessCallback += SuccessEnterRotationRoom;
            m_Enter.FailureCallbackResult += FailEnterRotationRoom;
            m_Enter.SetRoom(_sRoom.m_RoomID, m_rotationRoomPassword, ENTER_TYPE.PLAYER, false, true);
        }
    }

    /// <summary>
    /// Shared by the rotation and ranking match paths. Which scene change follows depends on the
    /// action stored in m_roomSuccess.
    /// </summary>
    private void SuccessCreateRotationRoom()
    {
        m_Click = false;
        m_Create.SuccessCallback -= SuccessCreateRotationRoom;
        m_Create.FailureCallbackResult -= FailCreateRotationRoom;

        m_roomSuccess();
    }

    private void FailCreateRotationRoom(int _result)
    {
        m_Click = false;
        m_Create.SuccessCallback -= SuccessCreateRotationRoom;
        m_Create.FailureCallbackResult -= FailCreateRotationRoom;

        m_roomFailure();
    }

    private void SuccessEnterRotationRoom()
    {
        m_Click = false;
        m_Enter.SuccessCallback -= SuccessEnterRotationRoom;
        m_Enter.FailureCallbackResult -= FailEnterRotationRoom;

        m_roomSuccess();
    }

    private void FailEnterRotationRoom(int result)
    {
        m_Click = false;
        m_Enter.SuccessCallback -= SuccessEnterRotationRoom;
        m_Enter.FailureCallbackResult -= FailEnterRotationRoom;

        m_roomFailure();
    }

    /// <summary>
    /// Both actions are cleared first so they cannot fire again, and then the rotation flag is set
    /// before the scene load.
    /// </summary>
    private void ChangeRotationRoomScene()
    {
        m_roomSuccess = null;
        m_roomFailure = null;

        PlayerInfo.Inst.InRotationRoom = true;
        SceneManager.Inst.LoadScene(SCENE.WAITINGROOM, true);
    }

    private void FailRotationRoomScene()
    {
        m_roomSuccess = null;
        m_roomFailure = null;
    }

    /// <summary>
    /// Maps today's rotation to the classic or bubble mode. MEETING and any unlisted value give
    /// NONE.
    /// </summary>
    private GAMEMODE GetRotationMode(bool isClassic)
    {
        switch (m_todaysGameMode)
        {
            case RotationGameMode.NORMAL:
                if (isClassic)
                    return GAMEMODE.ROTATION_INDIVIDUAL_CLASSIC;
                return GAMEMODE.ROTATION_INDIVIDUAL_BUBBLE;
            case RotationGameMode.TEAM:
                if (isClassic)
                    return GAMEMODE.ROTATION_TEAM_CLASSIC;
                return GAMEMODE.ROTATION_TEAM_BUBBLE;
            case RotationGameMode.SMTB:
                if (isClassic)
                    return GAMEMODE.ROTATION_SMTB_CLASSIC;
                return GAMEMODE.ROTATION_SMTB_BUBBLE;
            case RotationGameMode.BOMB:
                if (isClassic)
                    return GAMEMODE.ROTATION_BOMB_CLASSIC;
                return GAMEMODE.ROTATION_BOMB_BUBBLE;
            case RotationGameMode.ZOMBIE:
                if (isClassic)
                    return GAMEMODE.ZOMBIE_CLASSIC;
                return GAMEMODE.ZOMBIE_BUBBLE;
            default:
                break;
        }
        return GAMEMODE.NONE;
    }

    /// <summary>
    /// Called by EventHub each time quiz event info changes; keeps the latest copy and redraws the
    /// label.
    /// </summary>
    private void QuizEventInfo(QuizEventInfo _info)
    {
        m_Info = _info;
        UpdateQuizEventLable();
    }

    /// <summary>
    /// Does nothing when the quiz widgets were never looked up. With no info yet, it shows the
    /// default state text. Each state sets the lock icon, the label position and size, the text,
    /// and the prize sprite; only the Enter state hides the lock and widens the label.
    /// </summary>
    private void UpdateQuizEventLable()
    {
        if (m_QuizEventLabel == null)
            return;

        if (m_Info == null) {
            m_QuizEventLabel.text = TextManager.Inst.GetText(TextEnum.QuizEvent_State00);
            return;
        }

        switch (m_Info.State)
        {
            case EventRoomState.Maintenance:
                {
                    m_QuizEvent_Lock.SetActive(true);
                    m_QuizEventLabel.transform.localPosition = new Vector3(17f, -39f);
                    m_QuizEventLabel.localSize.Set(128f, 38f);
                    m_QuizEventLabel.text = TextManager.Inst.GetText(TextEnum.QuizEvent_State00);
                    m_QuizEventPrizeType.spriteName = string.Empty;
                    break;
                }
            case EventRoomState.Ready:
                {
                    m_QuizEvent_Lock.SetActive(true);
                    m_QuizEventLabel.transform.localPosition = new Vector3(17f, -39f);
                    m_QuizEventLabel.localSize.Set(128f, 38f);
                    // Day greater than 1 shows the default text. Otherwise the time is formatted
                    // on a 12-hour clock: 12 becomes PM 12, 15:30 becomes PM 3 and 30, and 0:05
                    // becomes AM 0 and 5.
                    if (m_Info.Day > 1)
                    {
                        m_QuizEventLabel.text = TextManager.Inst.GetText(TextEnum.QuizEvent_State00);
                    }
                    else
                    {
                        if (m_Info.EventTime.Hour == 12)
                            m_QuizEventLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.QuizEvent_State01), TextManager.Inst.GetText(TextEnum.Time_PM), 12, m_Info.EventTime.Minute);
                        else if (m_Info.EventTime.Hour > 12)
                            m_QuizEventLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.QuizEvent_State01), TextManager.Inst.GetText(TextEnum.Time_PM), m_Info.EventTime.Hour - 12, m_Info.EventTime.Minute);
                        else
                            m_QuizEventLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.QuizEvent_State01), TextManager.Inst.GetText(TextEnum.Time_AM), m_Info.EventTime.Hour, m_Info.EventTime.Minute);
                        m_QuizEventPrizeType.spriteName = string.Empty;
                    }
                    break;
                }
            case EventRoomState.Enter:
                {
                    m_QuizEvent_Lock.SetActive(false);
                    m_QuizEventLabel.transform.localPosition = new Vector3(-2f, -39f);
                    m_QuizEventLabel.localSize.Set(166f, 38f);
                    // Open for entry: shows minutes and the current user count.
                    m_QuizEventLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.QuizEvent_State02), m_Info.Minutes, m_Info.NowUser);
                    m_QuizEventPrizeType.spriteName = string.Empty;
                    break;
                }
            case EventRoomState.Playing:
                {
                    m_QuizEvent_Lock.SetActive(true);
                    m_QuizEventLabel.transform.localPosition = new Vector3(17f, -39f);
                    m_QuizEventLabel.localSize.Set(128f, 38f);
                    // The reward label is chosen from m_Info.RewardType, with cash, none and gold
                    // each using their own text entry. Any other type leaves the text as it was.
                    if (m_Info.RewardType == eItemType.Item_Cash)
                    {
                        m_QuizEventLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.QuizEvent_State03), m_Info.TotalReward, TextManager.Inst.GetText(TextEnum.QuizEventReward1), m_Info.NowUser);
                    }
                    else if (m_Info.RewardType == eItemType.None)
                    {
                        m_QuizEventLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.QuizEvent_State03), m_Info.TotalReward, TextManager.Inst.GetText(TextEnum.QuizEventReward2), m_Info.NowUser);
                    }
                    else if (m_Info.RewardType == eItemType.Item_Gold)
                    {
                        m_QuizEventLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.QuizEvent_State03), m_Info.TotalReward, TextManager.Inst.GetText(TextEnum.QuizEventReward3), m_Info.NowUser);
                    }
                    // The prize icon is chosen from PlayerInfo's quiz event reward type; any
                    // unlisted type clears the sprite.
                    switch (PlayerInfo.Inst.QuizEventInfo.RewardType)
                    {
                        case eItemType.Item_Beat:
                            m_QuizEventPrizeType.spriteName = "lobby_slot_sale_beat";
                            break;
                        case eItemType.Item_Cash:
                            m_QuizEventPrizeType.spriteName = "lobby_slot_sale_cash";
                            break;
                        case eItemType.Item_Gold:
                            m_QuizEventPrizeType.spriteName = "lobby_slot_sale_gold";
                            break;
                        default:
                            m_QuizEventPrizeType.spriteName = string.Empty;
                            break;
                    }
                    break;
                }
            case EventRoomState.End:
                {
                    m_QuizEvent_Lock.SetActive(true);
                    m_QuizEventLabel.transform.localPosition = new Vector3(17f, -39f);
                    m_QuizEventLabel.localSize.Set(128f, 38f);
                    m_QuizEventLabel.text = TextManager.Inst.GetText(TextEnum.QuizEvent_State00);
                    m_QuizEventPrizeType.spriteName = string.Empty;
                    break;
                }
        }
    }

    public void EnterQuizEvent()
    {
        // No info yet gives an error popup. Only the Enter state joins, through a fixed room
        // number in QUIZ_SURVIVAL mode; every other state shows a message.
        if (m_Info == null) {
            UIManager.Inst.Popup_OK(TextEnum.Popup_Room_Error_EnterRoom);
            return;
        }

        switch (m_Info.State)
        {
            case EventRoomState.Maintenance:
            case EventRoomState.Ready:
            case EventRoomState.Playing:
            case EventRoomState.End:
                {
                    UIManager.Inst.Popup_Message(TextEnum.QuizEvent_StatePopup01);
                    break;
                }
            case EventRoomState.Enter:
                {
                    if (m_Enter == null)
                        m_Enter = gameObject.AddComponent<NetScenario_EnterRoom>();

                    m_Enter.SetRoom(301, string.Empty, ENTER_TYPE.PLAYER, true, true, GAMEMODE.QUIZ_SURVIVAL);
                    break;
                }
        }
    }

    // 랭킹 매치 방 입장
    public void EnterRankingMatchRoom()
    {
        // Follows the same steps as EnterRotationMode, with RANK_INDIVIDUAL_* modes. It reuses the
        // rotation password and the rotation result handlers. m_roomSuccess and m_roomFailure
        // route the outcome to the ranking match scene change.
        if (m_Click) return;
        GAMEMODE _rollingModeName = GAMEMODE.RANK_INDIVIDUAL_BUBBLE;
        if (PlayerInfo.Inst.RankingMode == GAMEMODE.RANK_CLASSIC)
            _rollingModeName = GAMEMODE.RANK_INDIVIDUAL_CLASSIC;

        // 입장가능한 방기반으로 요청한다.
        Dictionary<int, RoomInfo>.Enumerator enumerator = m_RoomInfoDic.GetEnumerator();

        RoomInfo sRoom = null;
        
        while (enumerator.MoveNext()) {
            RoomInfo room = enumerator.Current.Value;

            // 기존 입장처리와 모드정보가 다른 방은 제외.
            if (!IsQuickEnterableRoom(room, _rollingModeName))
                continue;

            sRoom = room;
            break;
        }

        // 함수 성공/실패 콜백처리
        m_roomSuccess = ChangeRankingMatchRoom;
        m_roomFailure = FailRankingMatchRoom;

        if (sRoom == null) {
            // 방을 새로 생성한다.
            string roomName = GetRandomRoomName();
            m_Click = true;
            m_FromRank = false;

            m_Create.SuccessCallback += SuccessCreateRotationRoom;
            m_Create.FailureCallbackResult += FailCreateRotationRoom;
            m_Create.CreateRoom(roomName, m_rotationRoomPassword, _rollingModeName, true);
        } else {
            // 방입장 시도한다.
            if (m_Enter == null)
                m_Enter = gameObject.AddComponent<NetScenario_EnterRoom>();

            m_Click = true;
            m_FromRank = false;

            m_Enter.SuccessCallback += SuccessEnterRotationRoom;
            m_Enter.FailureCallbackResult += FailEnterRotationRoom;
            m_Enter.SetRoom(sRoom.m_RoomID, m_rotationRoomPassword
                            , ENTER_TYPE.PLAYER, false, true);
        }
    }

    private void ChangeRankingMatchRoom()
    {
        // Closes the network loading overlay and clears both actions. It sets the ranking match
        // flag and loading background before loading the waiting room.
        NetLoading.Inst.EndLoadingImmediately();
        m_roomSuccess = null;
        m_roomFailure = null;

        PlayerInfo.Inst.InRankingMatchRoom = true;
        UIManager.Inst.SetLoadingBg(BGType.RankingMatch_Room);
        SceneManager.Inst.LoadScene(SCENE.WAITINGROOM, true);
    }

    private void FailRankingMatchRoom()
    {
        // Failure also closes the loading overlay so the lobby can take input again.
        NetLoading.Inst.EndLoadingImmediately();
        m_roomSuccess = null;
        m_roomFailure = null;
    }
}
