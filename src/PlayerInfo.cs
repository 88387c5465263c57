#pragma warning disable 0109

using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerInfo : MonoBehaviour
{
	public GAMEMODE RankingMode = GAMEMODE.RANK_BUBBLE;

    //option
    //* 옵션관련 변수는 수정하지 마시오
    private const string	ON_BACKGROUND_KEY		= "ON_STAGE";
	public 	bool 			m_OnBackground;
	
    private const string	ON_EFFECT_KEY			= "ON_PARTICLE";
    public bool				m_OnEffect;

    private const string 	ON_CAMERA_KEY 			= "ON_CAMERA";
    public  bool 			m_OnCamera;

    private const string 	ON_SHADER_KEY 			= "ON_SHADING";
    public  bool 			m_OnShader;

	private const string 	ON_SHOUT_KEY 			= "ON_SHOUT";
	private bool m_isOnShout;
	public bool m_OnShout
	{
		get
		{
			return m_isOnShout;
		}
		set
		{
			m_isOnShout = value;
			PlayerPrefs.SetInt( ON_SHOUT_KEY, (m_isOnShout == true) ? 1 : 0 );
		}
	}

	private const string	ON_MALE_KEY				= "ON_MAIL";
	public bool				m_OnMail;				//9.19 로그인연결 활성여부

	private const string	ON_CAFE_KEY				= "ON_CAFE";
	public bool				m_OnCafe;

	private const string	ON_CHARACTERONOFF_KEY	= "ON_CHACTERONOFF";
	public bool				m_OnCharacterOnOff;

	private string _SpecialAnimationName = null;
	public string m_SpecialAnimationName
	{
		get
		{
			return _SpecialAnimationName;
		}
		set
		{
			_SpecialAnimationName = value;
		}
	}

	public void SaveOption()
	{
		PlayerPrefs.SetInt( ON_BACKGROUND_KEY,	( m_OnBackground == true ) ? 1 : 0 );
		PlayerPrefs.SetInt( ON_EFFECT_KEY,		( m_OnEffect == true ) ? 1 : 0 );
		PlayerPrefs.SetInt( ON_CAMERA_KEY,		( m_OnCamera == true ) ? 1 : 0 );
		PlayerPrefs.SetInt( ON_SHADER_KEY,		( m_OnShader == true ) ? 1 : 0 );
		PlayerPrefs.SetInt( ON_CHARACTERONOFF_KEY, (m_OnCharacterOnOff == true) ? 1 : 0);
		PlayerPrefs.SetInt( ON_MALE_KEY,		( m_OnMail == true ) ? 1 : 0 );
		PlayerPrefs.SetInt( ON_CAFE_KEY,		( m_OnCafe == true ) ? 1 : 0 );
	}

    private static PlayerInfo m_instance = null;
    public static PlayerInfo Inst { get { return m_instance; } }

    public uint m_UID = 0;
    public DailyChallenge_State NowDailyState = DailyChallenge_State.NONE;

	public bool IsAnonymousMode
	{
		get
		{ 
			if (InMeetingRoom == true || InRotationRoom == true)
				return true;
			return false;
		}
	}

    public int NowDailyStage = 1;

    public int SlotNumber = 0;
    public int WaitingRoomExit = 0;
    public uint ObserverScore = 0;
    public bool IsSendAlivePacket = true;
    public bool IsZombie = false;

    public TEAM NowTeam;
    public QuizEventInfo QuizEventInfo;

    public UITYPE BubbleTouchParticle = UITYPE.ICE_EFFECT1;
    public UITYPE WinParticle = UITYPE.WIN_EFFECT;
    public UITYPE WowParticle = UITYPE.WOW_EFFECT1;

    // 본서버에서 IngameChatting 정보는 서버에서 던져주지 않아서 클라 내에서 저장하고있음.
    // 다른 경로로 받은 값은 동기화를 시켜주긴 하지만 현재 추가적으로 연동되는 경로가 없음. 
    // (로비, 웨이팅룸) 현재 이 값은 누구에게도 보내지 않고 유저가 들고있음
    private bool m_IsIngameChatting = true;
    public bool IsIngameChatting
    {
        set
        {
            m_IsIngameChatting = value;

            if (value)
            {
                PlayerPrefs.SetInt("IngameChatting", 1);
            }
            else
            {
                PlayerPrefs.SetInt("IngameChatting", 0);
            }
        }
                
        get
        {
            if (SceneManager.IsIngame == false)
                return true;
            else
                return m_IsIngameChatting;
        }
    }


    public  bool 			m_isLive = false;

    public bool				ResourcesFullDownload = false;
    public bool				InMeetingRoom = false;
    public bool				InRotationRoom = false;
    public bool             InRankingMatchRoom = false;
    public string			m_OwnerDualRideAni			= string.Empty;
    public uint				m_DualRideSlaveUID			= 0;
    public uint				m_DualRideMasterUID			= 0;
    public bool             m_isEnterRoom               = true;

	public bool				m_isDualRideMaster			{ get { return m_OwnerDualRideAni != string.Empty; } }
	public bool				m_isDualRide				{ get { return m_DualRideMasterUID != 0 || m_DualRideSlaveUID != 0; } }

	// 유저의 상태 체크
	public ENTER_TYPE EnterType { get { return m_EnterType; } set { m_EnterType = value; } }
	public bool IsObserver { get { return m_EnterType == ENTER_TYPE.OBSERVER; } }

    private string					m_Nickname			= "오류";
    public int					Level				{ get { return m_Level; } set { m_Level = value; } }			//로그인할때 서버에 실려오는 레벨, m_Level을 통해 관리됨
    public int					Exp					{ get { return m_Exp; } set { m_Exp = value; } }			//로그인할때 서버에 실려오는 경험치, m_Exp을 통해 관리됨
    private int					m_Level;				//레벨
    private int					m_Exp				= 0;				//경험치
    private int                 m_Cash              = 0;                //현금
    private int                 m_GameMoney         = 0;

    public int Count;

    public string NickName
    {
        get
        {
            return m_Nickname;
        }
        set
        {
            m_Nickname = value;
        }
    }

    public FIGURE Figure
    {
        get
        {
            return m_Figure;
        }
        set
        {
            if (m_Figure == value)
                return;

            m_Figure = value;
        }
    }

    public GENDER Gender
    {
        get
        {
            return m_Gender;
        }
        set
        {
            m_Gender = value;
        }
    }

	
	public string m_TitleString
	{
		get
		{
			switch (m_TitleCount)
			{
				case 1:
					return m_Title1_Str;
				case 2:
					return string.Format("{0} {1}", m_Title1_Str, m_Title2_Str);
				case 3:
					return string.Format("{0} {1} {2}", m_Title1_Str, m_Title2_Str, m_Title3_Str);
				default:
					return string.Empty;
			}
		}
	}

	public string m_LastTitle
	{
		get
		{
			switch (m_TitleCount)
			{
				case 1:
					return m_Title1_Str;
				case 2:
					return m_Title2_Str;
				case 3:
					return m_Title3_Str;
				default:
					return string.Empty;
			}
		}
	}

	public int m_TitleCount = 0;
	public int TitleCount { get { return m_TitleCount; } }
	public string Title_1 { get { return m_Title1_Str; } }
	public string Title_2 { get { return m_Title2_Str; } }
	public string Title_3 { get { return m_Title3_Str; } }

    private int m_Title1_ID		= 0;										//칭호 ID
    private int m_Title2_ID		= 0;										//칭호 ID
	private int m_Title3_ID		= 0;										//칭호 ID
	public	bool m_TitlePinned	= false;									//캐릭터 위에 붙어다니는 넘... true이면 뿌려준다
	private string m_Title1_Str	= string.Empty;								//칭호 문자열
	private string m_Title2_Str	= string.Empty;								//칭호 문자열
    private string m_Title3_Str = string.Empty;                             //칭호 문자열
    

    public bool m_isInit = false;
    public bool m_isRefresh = false;

    private bool m_IsFam = false;

    private uint m_FamUID = 0;
    private int m_FamLevel = 0;

    private string m_FamName;
    private FamGrade m_FamGrade = FamGrade.NORMAL;
	public bool RefreshFamItemInfo = false;

    private ENTER_TYPE m_EnterType = ENTER_TYPE.PLAYER;
    private FIGURE m_Figure = FIGURE.NONE;
    public void SetTitleID(bool _titlePinned, int _titleID1, int _titleID2, int _titleID3)
    {
        m_TitlePinned = _titlePinned;

        m_Title1_ID = _titleID1;
        m_Title2_ID = _titleID2;
		m_Title3_ID = _titleID3;

		bool foundTitle = false;

		if (m_Title3_ID != 0)
		{
			foundTitle = true;
			m_TitleCount = 3;
			TitleInfo _info3 = TitleManager.Inst.GetTitleInfo(m_Title3_ID);
			if (_info3 != null)
			{
				if (_info3.Style == TitleStyle.BAD ||
					_info3.Style == TitleStyle.VERYBAD)
					m_Title3_Str = string.Format("[e52222]{0}[-]", _info3.BackStr);
				else
					m_Title3_Str = string.Format("[0d49ff]{0}[-]", _info3.BackStr);
			}
		}

		if (m_Title2_ID != 0)
		{
			if (foundTitle == false)
			{
				m_TitleCount = 2;
				m_Title3_Str = string.Empty;
			}

            TitleInfo _info2 = TitleManager.Inst.GetTitleInfo(m_Title2_ID);
			if (_info2 != null)
			{
				if (foundTitle == true)
				{
					if (_info2.Style == TitleStyle.BAD ||
						_info2.Style == TitleStyle.VERYBAD)
						m_Title2_Str = string.Format("[e52222]{0}[-]", _info2.FrontStr);
					else
						m_Title2_Str = string.Format("[0d49ff]{0}[-]", _info2.FrontStr);
				}
				else
				{
					foundTitle = true;

					if (_info2.Style == TitleStyle.BAD ||
						_info2.Style == TitleStyle.VERYBAD)
						m_Title2_Str = string.Format("[e52222]{0}[-]", _info2.BackStr);
					else
						m_Title2_Str = string.Format("[0d49ff]{0}[-]", _info2.BackStr);
				}
			}
		}

		if (m_Title1_ID != 0)
		{
			if (foundTitle == false)
			{
				m_TitleCount = 1;
				m_Title2_Str = string.Empty;
				m_Title3_Str = string.Empty;
			}

            TitleInfo _info1 = TitleManager.Inst.GetTitleInfo(m_Title1_ID);
			if (_info1 != null)
			{
				if (foundTitle == true)
				{
					if (_info1.Style == TitleStyle.BAD ||
						_info1.Style == TitleStyle.VERYBAD)
						m_Title1_Str = string.Format("[e52222]{0}[-]", _info1.FrontStr);
					else
						m_Title1_Str = string.Format("[0d49ff]{0}[-]", _info1.FrontStr);
				}
				else
				{
					foundTitle = true;

					if (_info1.Style == TitleStyle.BAD ||
						_info1.Style == TitleStyle.VERYBAD)
						m_Title1_Str = string.Format("[e52222]{0}[-]", _info1.BackStr);
					else
						m_Title1_Str = string.Format("[0d49ff]{0}[-]", _info1.BackStr);
				}
			}
		}
		else
		{
			m_TitleCount = 0;
			m_Title1_Str = string.Empty;
			m_Title2_Str = string.Empty;
			m_Title3_Str = string.Empty;
		}
	}

    private void ChangeFamName(uint _uid, string _name)
    {
        // 자신의 uid와 일치하는 대화명 변경 이벤트가 날아왔다면 변경시켜준다.
        if (FamUID == _uid)
        {
            FamName = _name;
        }
    }
	public			string		m_UDID			= string.Empty;					//수정 9.19
	public			string		m_Email			= string.Empty;					//수정 9.19
	public			string		m_UniqueStr		= string.Empty;					//수정 9.19
	public			string		m_LoginPlatform	= string.Empty;					//추가 9.19
	public			string		m_DeviceUDID	= string.Empty;	//Android Device Unique Key

    private uint				m_Mileage			= 0;				//마일리지
    private uint				m_Gold				= 0;                //골드
    private GENDER					m_Gender			= GENDER.MALE;
    private Dictionary<ACCESSORY_TYPE, AccessoryInfo>	m_Acc				= new Dictionary<ACCESSORY_TYPE, AccessoryInfo>();
    private PartsInfo				m_Face				= null;
    private PartsInfo				m_Hair				= null;
    private PartsInfo				m_Pants				= null;
    private PartsInfo				m_Shoes				= null;
    private PartsInfo				m_Tunic				= null;
    private SetInfo					m_Set				= null;
    private GeneralInfo				m_General			= null;
    private FigureChar_Slot			m_FigureSlot		= null;
    private int						m_inventoryLevel;
    private int                     m_LadderGrade       = 1;
    private int                     m_LadderPoint       = 0;
    private int                     m_LadderGroup       = 0;
    private int                     m_macroLevel        = 1;
    private uint                    m_coordiSlotLevel   = 1;
    private uint              		m_todayPlayTime     = 0;
    private uint              		m_seasonPlayTime    = 0;
    private uint              		m_Stamp             = 0;
    private uint              		m_InApp             = 0;

    private int m_maxIQ = 1;
    public int MaxIQ  { get { return m_maxIQ; } set { m_maxIQ = value; } }

    private int m_currntIQ = 1;
    public int CurrentIQ { get { return m_currntIQ; } set { m_currntIQ = value; } }

    public bool m_isBlockChatting = false;

    private uint m_couponGauge = 1;
    public uint CouponGauge { get { return m_couponGauge; } set { m_couponGauge = value; } }

    public int GetBroochSlotNumber
    {
        get
        {
            if (m_Acc.ContainsKey(ACCESSORY_TYPE.BROOCH))
            {
                Int32 value = ItemManager.Inventory.GetUsedBroochSlotNumber(m_Acc[ACCESSORY_TYPE.BROOCH].ID);
                return value;
            }

            return -1;
        }
    }

    private void Awake()
    {
        m_instance = this;

        m_NetToLobby = gameObject.AddComponent<NetScenario_WaitingroomToLobby>();

        if (PlayerPrefs.HasKey("IngameChatting") == false)
        {
            IsIngameChatting = true;
        }
        else
        {
            if (PlayerPrefs.GetInt("IngameChatting") == 1)
            {
                m_IsIngameChatting = true;
            }
            else
            {
                m_IsIngameChatting = false;
            }
        }


#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");

		AndroidJavaClass androidClass = new AndroidJavaClass("crazydiamond.com.uuid_finder.MainActivity");
		m_DeviceUDID = androidClass.CallStatic<string>("getUniqueID", activity);
#endif

        if (PlayerPrefs.HasKey(ON_BACKGROUND_KEY) == true)
        {
            m_OnBackground = (PlayerPrefs.GetInt(ON_BACKGROUND_KEY) == 1) ? true : false;
            m_OnEffect = (PlayerPrefs.GetInt(ON_EFFECT_KEY) == 1) ? true : false;
            m_OnCamera = (PlayerPrefs.GetInt(ON_CAMERA_KEY) == 1) ? true : false;
            m_OnShader = (PlayerPrefs.GetInt(ON_SHADER_KEY) == 1) ? true : false;
            m_OnCharacterOnOff = (PlayerPrefs.GetInt(ON_CHARACTERONOFF_KEY) == 1) ? true : false;
            //9.19
            m_OnMail = (PlayerPrefs.GetInt(ON_MALE_KEY) == 1) ? true : false;
            m_OnCafe = (PlayerPrefs.GetInt(ON_CAFE_KEY) == 1) ? true : false;

        }
        else
        {
            // 게임 기본 설정 값을 전부 true로 설정
            m_OnBackground = true;
            m_OnEffect = true;
            m_OnCamera = true;
            m_OnShader = true;
            m_OnCharacterOnOff = true;

            //9.19
            //기본값을 ON으로 바꿔달라는 요청이 있어서
            m_OnMail = true;
            m_OnCafe = true;

            PlayerPrefs.SetInt(ON_BACKGROUND_KEY, 1);
            PlayerPrefs.SetInt(ON_EFFECT_KEY, 1);
            PlayerPrefs.SetInt(ON_CAMERA_KEY, 1);
			PlayerPrefs.SetInt(ON_SHADER_KEY, 1);
			PlayerPrefs.SetInt(ON_MALE_KEY, 1);
			PlayerPrefs.SetInt(ON_CAFE_KEY, 1);
            PlayerPrefs.SetInt(ON_CHARACTERONOFF_KEY, 1);
        }

		if (PlayerPrefs.HasKey(ON_SHOUT_KEY) == true)
		{
			m_isOnShout = ( PlayerPrefs.GetInt(ON_SHOUT_KEY) == 1 ) ? true : false;
		}
		else
		{
			m_isOnShout = true;
			PlayerPrefs.SetInt( ON_SHOUT_KEY, 1 );
		}

		if( PlayerPrefs.HasKey( RANKING_MATCH_MODE ) )
		{
			RankingMode = (GAMEMODE)PlayerPrefs.GetInt( RANKING_MATCH_MODE );
		}

		EventHub.Inst.OnLevelUp += OnLevelUp;
    }

    public void InitNetComponents()
    {
        m_DataCollector = new NetComponent_DataCollector();
		m_RoomPunching = new NetComponent_RoomPunching();

        m_EventInfo = new NetComponent_RecvQuizEventInfo();
        m_Notice = new NetComponent_Notice();
        new NetComponent_LevelUp();

		m_RoomPunching.ResultCallback += new EventComponent_Result.CallbackResultPacket(RoomPunchingEventResult);
    }

    private void OnDestroy()
    {
		if (m_NetWear != null)
			m_NetWear.Dispose();

		if (m_NetSlot != null)
			m_NetSlot.Dispose();

		if (m_DataCollector != null)
			m_DataCollector.Dispose();

		if (m_RoomPunching != null)
			m_RoomPunching.Dispose();

		if (m_EventInfo != null)
			m_EventInfo.Dispose();

		if (m_Notice != null)
			m_Notice.Dispose();

		EventHub.Inst.OnLevelUp -= OnLevelUp;
    }

	//Badge: 튜토리얼 버블 완료
	public void SuccessTutorial_Bubble()
	{
		if (m_LoginType == LOGIN_TYPE.GOOGLE)
			m_GoogleAchievement.SuccessTutorial_Bubble();
	}
	
	//Badge: 튜토리얼 클래식 완료
	public void SuccessTutorial_Classic()
	{
		if (m_LoginType == LOGIN_TYPE.GOOGLE)
			m_GoogleAchievement.SuccessTutorial_Classic();
	}

	public void PlayMode(GAMEMODE _mode)
	{
		if (m_LoginType == LOGIN_TYPE.GOOGLE)
		{
			m_GoogleAchievement.PlayMode(_mode);
		}
	}

	private LOGIN_TYPE m_LoginType = LOGIN_TYPE.NONE;
	public LOGIN_TYPE LoginType
	{
		get { return m_LoginType; }
		set
		{
			m_LoginType = value;
			if (m_LoginType == LOGIN_TYPE.GOOGLE)
			{
				m_GoogleAchievement = NGUITools.AddMissingComponent<GooglePlayGameAchievement>(gameObject);
			}
			else
			{
				if (m_GoogleAchievement != null)
					GameObject.Destroy(m_GoogleAchievement);
			}
		}
	}

	private GooglePlayGameAchievement m_GoogleAchievement = null;

    private NetScenario_WaitingroomToLobby m_NetToLobby = null;
	private NetComponent_ItemWear m_NetWear = null;
	private NetComponent_WaitingRoomSlot m_NetSlot = null;
    private NetComponent_DataCollector m_DataCollector = null;
    private NetComponent_RecvQuizEventInfo m_EventInfo = null;
    private NetComponent_Notice m_Notice = null;
    public NetComponent_RoomPunching m_RoomPunching = null;

    public void InitWaitingRoomSlot()
    {
        if (m_NetSlot == null)
            m_NetSlot = new NetComponent_WaitingRoomSlot();
    }

    public void SetVIPSlot(bool isIn, byte slot)
    {
        if (isIn == true)
        {
            m_NetSlot.Req_VIP(1, slot);
        }
        else
        {
            m_NetSlot.Req_VIP(2, slot);
        }
    }
    public void OutMyVIPSlot()
    {
        if (Singleton<WaitingRoomState>.Inst.MyVIPSlot != -1)
        {
            m_NetSlot.Req_VIP(2, (byte)Singleton<WaitingRoomState>.Inst.MyVIPSlot);
        }
    }

    public void KickUser(int slotNumber)
    {
        m_NetSlot.Req(3, slotNumber, 1);
    }
    public void KickUser_Observer(int slotNumber)
    {
        m_NetSlot.Req(3, slotNumber, 2);
    }
    public void SlotLock(bool onLock, int slotNumber)
    {
        m_NetSlot.Req(onLock ? 1 : 2, slotNumber, 1);
    }
    public void SlotLock_Observer(bool onLock, int slotNumber)
    {
        m_NetSlot.Req(onLock ? 1 : 2, slotNumber, 2);
    }

    public void Banished(int slotNumber, ENTER_TYPE _enterType)
    {
        if (_enterType == ENTER_TYPE.PLAYER)
        {
            Singleton<WaitingRoomState>.Inst.SetSlot((byte)slotNumber, 0);	// 시각적으로 표시되고 있는 강퇴당한 유저의 슬롯을 비워준다.
        }

        if (_enterType == EnterType &&
            SlotNumber == slotNumber)	// 내가 강퇴당했다면
        {
            var goLobby = FindObjectOfType<NetScenario_Together>();
            if (goLobby != null && goLobby.GotoLobby)
                return;


            EventHub.ClearYesOrNoSquence();


            WaitingRoomExit = 1;

            if (SceneManager.Inst.Loading)
                SceneManager.Inst.StopScene();

            WaitForRecvLeaveRoom();
        }
    }

    public void LeaveWaitingRoom()
    {
        OutMyVIPSlot();
        Singleton<WaitingRoomState>.Inst.MyVipSlotOut();
        m_NetToLobby.Leave();
    }
    public void WaitForRecvLeaveRoom()
    {
        Singleton<WaitingRoomState>.Inst.MyVipSlotOut();
        m_NetToLobby.WaitForRecvLeaveRoom();
    }

    public bool NowBuying = false;
    public bool NowDeleting = false;

    Coroutine m_coroutine = null;
    private System.Collections.IEnumerator iExcuteGotoLobby()
    {
        while (NowBuying)
            yield return Yielders.EndOfFrame;

        while (MailManager.Inst.GetRunningSequence())
            yield return Yielders.EndOfFrame;

        while (SceneManager.Inst.Loading)
            yield return Yielders.EndOfFrame;

        if (SceneManager.Inst.IsDisconneted)
            yield break;

        OutMyVIPSlot();
        Singleton<WaitingRoomState>.Inst.MyVipSlotOut();
        m_NetToLobby.ExcuteGotoLobby();
    }
    public void CallExcuteGotoLobby()
    {
        m_coroutine = StartCoroutine(iExcuteGotoLobby());
    }
    public void CancalGotoLobby()
    {
        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
        }
    }

    public void SetWear(int _figureSlot, int _hairSlot, int _faceSlot, int _tunicSlot, int _pantsSlot, int _shoesSlot, int _setSlot, int[] _accSlot)
    {
        if (m_NetWear == null)
            m_NetWear = new NetComponent_ItemWear();

        m_NetWear.SetWear(_figureSlot, _hairSlot, _faceSlot, _tunicSlot, _pantsSlot, _shoesSlot, _setSlot, _accSlot);
        m_NetWear.OnEvent();
    }

    private void OnLevelUp(uint _uid, string _nickname, int _level)
    {
        if (m_UID == _uid)
        {
            Level = _level;
            if (SceneManager.IsIngame == false && UIManager.Inst.Loaded(UITYPE.GAMERESULT) == false)
                StartCoroutine(LevelUpAnimation());
        }
    }

    System.Collections.IEnumerator LevelUpAnimation()
    {
        TouchCtrl.setTouchUI(false);
        SceneManager.Inst.CreatePopup_AddScene(UITYPE.POPUP_LEVELUP);
        while (UIManager.Inst.Loaded(UITYPE.POPUP_LEVELUP) == false)
			yield return null;
        TouchCtrl.setTouchUI(true);
        UIManager.Inst.UIObj(UITYPE.POPUP_LEVELUP).GetComponent<LevelUp_Popup>().LevelUP(Level);
    }
    //				9.19
    public void SetFigureChar(FigureChar _figureChar)
    {
        Figure = _figureChar.m_Figure;
        ID_Face = _figureChar.m_Face;
        ID_Hair = _figureChar.m_Hair;
        ID_Pants = _figureChar.m_Pants;
        ID_Shoes = _figureChar.m_Shoes;
        ID_Tunic = _figureChar.m_Tunic;
        m_Acc.Clear();
        m_OwnerDualRideAni = string.Empty;
#pragma warning disable 0618
        foreach (var i in _figureChar.m_Acc.Values)
            AddAcc(i);
#pragma warning restore 0618

        ID_Set = _figureChar.m_Set;
    }

    public void SetFigureCharSlot(FigureChar_Slot _figureSlot)
    {
        m_FigureSlot = _figureSlot;
    }

    public FigureChar_Slot GetFigureCharSlot()
    {
        return m_FigureSlot;
    }

    public FigureChar GetFigureChar()
    {
        FigureChar _figureChar = new FigureChar();
        _figureChar.m_Figure = Figure;
        _figureChar.m_Set = ID_Set;
        _figureChar.m_Face = ID_Face;
        _figureChar.m_Hair = ID_Hair;
        _figureChar.m_Tunic = ID_Tunic;
        _figureChar.m_Pants = ID_Pants;
        _figureChar.m_Shoes = ID_Shoes;

        foreach (var pair in m_Acc)
            _figureChar.AddAcc = pair.Value.ID;

        return _figureChar;
    }

    public bool CheckEquipped(ItemInfo _info)
    {
        switch (_info.TableType)
        {
            case TABLE_TYPE.PARTS:
                {
                    return CheckEquipped(_info as PartsInfo);
                }
            case TABLE_TYPE.ACCESSORY:
                {
                    return CheckEquipped(_info as AccessoryInfo);
                }
            case TABLE_TYPE.GENERAL:
                {
                    return CheckEquipped(_info as GeneralInfo);
                }
            case TABLE_TYPE.SET:
                {
                    return CheckEquipped(_info as SetInfo);
                }
            default:
                {

                }
                break;
        }

        return false;

    }

    public bool CheckEquipped(ItemInfo _itemInfo, int _slot)
    {
        switch (_itemInfo.TableType)
        {
            case TABLE_TYPE.PARTS:
                {
                    return CheckEquipped(_itemInfo as PartsInfo, _slot);
                }
            case TABLE_TYPE.ACCESSORY:
                {
                    return CheckEquipped(_itemInfo as AccessoryInfo, _slot);
                }
            case TABLE_TYPE.GENERAL:
                {
                    return CheckEquipped(_itemInfo as GeneralInfo);
                }
            case TABLE_TYPE.SET:
                {
                    return CheckEquipped(_itemInfo as SetInfo, _slot);
                }
            default:
                {

                }
                break;
        }

        return false;
    }

    public bool CheckEquipped(PartsInfo _part)
    {
        bool includeSetParts = IsIncludeSetParts(_part.Type);

        if (includeSetParts == true)
            return false;

        switch (_part.Type)
        {
            case PARTS_TYPE.PART_FACE:
                {
                    if (_part.ID == ID_Face)
                        return true;
                    return false;
                }
            case PARTS_TYPE.PART_HAIR:
                {
                    if (_part.ID == ID_Hair)
                        return true;
                    return false;
                }
            case PARTS_TYPE.PART_TUNIC:
                {
                    if (_part.ID == ID_Tunic)
                        return true;
                    return false;
                }
            case PARTS_TYPE.PART_PANTS:
                {
                    if (_part.ID == ID_Pants)
                        return true;
                    return false;
                }
            case PARTS_TYPE.PART_SHOES:
                {
                    if (_part.ID == ID_Shoes)
                        return true;
                    return false;
                }
            default:
                {

                }
                break;

        }

        return false;

    }

    public bool CheckEquipped(PartsInfo _part, int _slot)
    {
        bool includeSetParts = IsIncludeSetParts(_part.Type);

        if (includeSetParts == true || m_FigureSlot == null)
            return false;

        switch (_part.Type)
        {
            case PARTS_TYPE.PART_FACE:
                {
                    if (_slot == m_FigureSlot.m_FaceSlot)
                        return true;
                    return false;
                }
            case PARTS_TYPE.PART_HAIR:
                {
                    if (_slot == m_FigureSlot.m_HairSlot)
                        return true;
                    return false;
                }
            case PARTS_TYPE.PART_TUNIC:
                {
                    if (_slot == m_FigureSlot.m_TunicSlot)
                        return true;
                    return false;
                }
            case PARTS_TYPE.PART_PANTS:
                {
                    if (_slot == m_FigureSlot.m_PantsSlot)
                        return true;
                    return false;
                }
            case PARTS_TYPE.PART_SHOES:
                {
                    if (_slot == m_FigureSlot.m_ShoesSlot)
                        return true;
                    return false;
                }
            default:
                {

                }
                break;

        }

        return false;

    }

    public bool CheckEquipped(AccessoryInfo _acc)
    {
        if (m_Acc.ContainsKey(_acc.Type) == true)
        {
            if (m_Acc[_acc.Type].ID == _acc.ID)
                return true;
            return false;
        }

        return false;

    }

    public bool CheckEquipped(AccessoryInfo _acc, int _slot)
    {
        if (m_FigureSlot == null)
            return false;

        if (m_FigureSlot.m_Acc.ContainsKey(_acc.Type) == true)
        {
            if (m_FigureSlot.m_Acc[_acc.Type] == _slot)
                return true;
            return false;
        }

        return false;

    }

    public bool CheckEquipped(SetInfo _set)
    {
        if (m_Set == null)
            return false;

        if (_set.Type == m_Set.Type && _set.ID == m_Set.ID)
            return true;

        return false;

    }

    public bool CheckEquipped(SetInfo _set, int _slot)
    {
        if (m_FigureSlot == null)
            return false;

        if (m_Set == null)
            return false;

        if (_set.Type == m_Set.Type && _slot == m_FigureSlot.m_SetSlot)
            return true;

        return false;

    }

    public bool CheckEquipped(GeneralInfo _general)
    {
        if (Figure == _general.Figure)
            return true;

        return false;

    }

    public bool IsFam
    {
        get
        {
            return m_IsFam;
        }
        set
        {
            m_IsFam = value;
        }
    }

    public string FamName
    {
        get
        {
            return m_FamName;
        }
        set
        {
            m_FamName = value;
        }
    }

    public uint FamUID
    {
        get
        {
            return m_FamUID;
        }
        set
        {
            m_FamUID = value;
        }
    }

    public int FamLevel
    {
        get
        {
            return m_FamLevel;
        }
        set
        {
            m_FamLevel = value;

            if (SceneManager.NowScene == SCENE.SHOP
                && MenuBar_Shop.GetShopState() == NOWSHOPSTATE.FAM)// 패밀리전용상점일때
            {
                var inst = GameObject.FindObjectOfType<ShopUI>();
                inst.SetItemInfo(inst.Filter());
            }
        }
    }

    public FamGrade FamGrade
    {
        get
        {
            return m_FamGrade;
        }
        set
        {
            m_FamGrade = value;
        }
    }

    public bool FamAdministrator
    {
        get
        {
            if (FamManager.Inst.m_FamInfo == null || //패밀리가 생성되어있지 않거나, FamUID값이 아닐때 예외처리
                FamManager.Inst.m_FamInfo.FamUID != m_FamUID)
            {
                return false;
            }

            if (FamGrade == FamGrade.MASTER || FamGrade == FamGrade.SUBMASTER)//마스터 또는 서브마스터일때
            {
                return true;
            }

            return false;
        }
    }

    public int InventoryLevel
    {
        get
        {
            return m_inventoryLevel;
        }
        set
        {
            m_inventoryLevel = value;
        }
    }

    public GENDER PreviewGender
    {
        get
        {
            Preview preview = GameObject.FindObjectOfType<Preview>();

            if (preview != null)
            {
                return preview.Gender;
            }

            return GENDER.NONE;
        }
    }

    public int LadderGrade { get { return m_LadderGrade; } set { m_LadderGrade = value; } }
    public int LadderGroup
    {
        get
        {
            return m_LadderGroup;
        }
        set
        {
            m_LadderGroup = value;
        }
    }
    public int LadderPoint { get { return m_LadderPoint; } set { m_LadderPoint = value; } }
    public int MacroLevel
    {
        get
        {
            return m_macroLevel;
        }
        set
        {
            m_macroLevel = value;
        }
    }   

    public uint CoordiSlotLevel
    {
        get
        {
            return m_coordiSlotLevel;
        }
        set
        {
            m_coordiSlotLevel = value;
        }
    }   

    public uint TodayPlayTime
    {
        get
        {
            return m_todayPlayTime;
        }
        set
        {
            m_todayPlayTime = value;
        }
    }   
        
    public uint SeasonPlayTime
    {
        get
        {
            return m_seasonPlayTime;
        }
        set
        {
            m_seasonPlayTime = value;
        }
    }

    public int GameMoney
    {
        get
        {
            return m_GameMoney;
        }
        set
        {
            m_GameMoney = value;

            EventHub.ChangeGameMoney(m_GameMoney);
        }
    }

    public int Cash
    {
        get
        {
            return m_Cash;
        }
        set
        {
            m_Cash = value;

            EventHub.ChangeCash(m_Cash);
        }
    }

    public uint Gold
    {
        get
        {
            return m_Gold;
        }
        set
        {
            m_Gold = value;

            EventHub.ChangeGold(m_Gold);
        }
    }

    public uint Mileage
    {
        get
        {
            return m_Mileage;
        }
        set
        {
            m_Mileage = value;

            EventHub.ChangeMileage(m_Mileage);
        }
    }

    public uint Stamp
    {
        get
        {
            return m_Stamp;
        }
        set
        {
            m_Stamp = value;

            EventHub.ChangeStamp(m_Stamp);
        }
    }

    public uint InApp
    {
        get
        {
            return m_InApp;
        }
        set
        {
            m_InApp = value;

            EventHub.ChangeInApp();
        }
    }

    public int					ID_Face				{ get { if (m_Face == null) return -1; return m_Face.ID; }		set { m_Face = ItemManager.Item.GetPartsItem(value); } }
    public int					ID_Hair				{ get { if (m_Hair == null) return -1; return m_Hair.ID; }		set { m_Hair = ItemManager.Item.GetPartsItem(value); } }
    public int					ID_Pants			{ get { if (m_Pants == null) return -1; return m_Pants.ID; }		set { m_Pants = ItemManager.Item.GetPartsItem(value); } }
    public int					ID_Shoes			{ get { if (m_Shoes == null) return -1; return m_Shoes.ID; }		set { m_Shoes = ItemManager.Item.GetPartsItem(value); } }
    public int					ID_Tunic			{ get { if (m_Tunic == null) return -1; return m_Tunic.ID; }		set { m_Tunic = ItemManager.Item.GetPartsItem(value); } }
    public int					ID_Set				{ get { if (m_Set == null) return -1; return m_Set.ID; }		set { m_Set = ItemManager.Item.GetSetItem(value); } }
    public int					ID_General			{ get { if (m_General == null) return -1; return m_General.ID; }  set { m_General = ItemManager.Item.GetGeneralItem(value); } }

    public SET_TYPE GetSetType
    {
        get
        {
            if (m_Set == null) return SET_TYPE.NONE;
            return m_Set.Type;
        }
    }

    public ItemTableClass ItemTable_Face	{ get { return new ItemTableClass(TABLE_TYPE.PARTS, m_Face.ID); } }
    public ItemTableClass ItemTable_Hair	{ get { return new ItemTableClass(TABLE_TYPE.PARTS, m_Hair.ID); } }
    public ItemTableClass ItemTable_Pants	{ get { return new ItemTableClass(TABLE_TYPE.PARTS, m_Pants.ID); } }
    public ItemTableClass ItemTable_Shoes	{ get { return new ItemTableClass(TABLE_TYPE.PARTS, m_Shoes.ID); } }
    public ItemTableClass ItemTable_Tunic	{ get { return new ItemTableClass(TABLE_TYPE.PARTS, m_Tunic.ID); } }

    public PartsInfo			Info_Face			{ get { return m_Face; } }
    public PartsInfo			Info_Hair			{ get { return m_Hair; } }
    public PartsInfo			Info_Pants			{ get { return m_Pants; } }
    public PartsInfo			Info_Shoes			{ get { return m_Shoes; } }
    public PartsInfo			Info_Tunic			{ get { return m_Tunic; } }

    public Dictionary<ACCESSORY_TYPE, AccessoryInfo> Info_Accesory	{ get { return m_Acc; } }

    public Dictionary<ACCESSORY_TYPE, int> ID_Accesory
    {
        get
        {
            Dictionary<ACCESSORY_TYPE, int> _dic = new Dictionary<ACCESSORY_TYPE, int>();
            foreach (var info in m_Acc.Values)
                _dic.Add(info.Type, info.ID);
            return _dic;
        }
    }
    public int[] ID_Accesory_Array
    {
        get
        {
            int[] _Arr = new int[m_Acc.Count];
            int i = 0;
            foreach (var info in m_Acc.Values)
            {
                _Arr[i] = info.ID;
                ++i;
            }

            return _Arr;
        }
    }

    public void AddAcc(AccessoryInfo _info)
    {
        if (_info == null) return;

        if (m_Acc.ContainsKey(_info.Type)) m_Acc[_info.Type] = _info;
        else m_Acc.Add(_info.Type, _info);

        if (_info.Type == ACCESSORY_TYPE.DUALRIDING)
        {
            m_OwnerDualRideAni = _info.AniFilename;
        }
    }

    public void ResetAcc()
    {
        m_Acc.Clear();
        m_OwnerDualRideAni = string.Empty;
    }

    public void RemoveAcc(ACCESSORY_TYPE _type)
    {
        if (m_Acc.ContainsKey(_type)) m_Acc.Remove(_type);

        if (_type == ACCESSORY_TYPE.DUALRIDING)
            m_OwnerDualRideAni = string.Empty;
    }

    public bool ContainsAcc(ACCESSORY_TYPE _type)
    {
        return m_Acc.ContainsKey(_type);
    }

    public AccessoryInfo GetAcc(ACCESSORY_TYPE _type)
    {
        if (m_Acc.ContainsKey(_type))
            return m_Acc[_type];
        else
            return null;
    }

    public void ResetFigure()
    {
        m_Face = null;
        m_Hair = null;
        m_Pants = null;
        m_Shoes = null;
        m_Tunic = null;
        m_Set = null;
        m_General = null;
        m_FigureSlot = null;
        m_Acc.Clear();
        m_OwnerDualRideAni = string.Empty;
    }

    public void CheckError()
    {
        if (m_Figure == FIGURE.F1 || m_Figure == FIGURE.M2 || m_Figure == FIGURE.NONE)
        {
            if (Gender == GENDER.MALE)
                m_Figure = FIGURE.M1;
            else
                m_Figure = FIGURE.F2;
        }

        bool[] _PARTsType = { true, true, true, true, true };

        if (m_Set != null)
        {
            if (m_Set.Figure != m_Figure)
                m_Set = null;
            else
            {

                switch (m_Set.Type)
                {
                    case SET_TYPE.ALL:
                        {
                            for (int i = 0; i < _PARTsType.Length; ++i)
                                _PARTsType[i] = false;
                            break;
                        }

                    case SET_TYPE.NONE_FACE:
                        {
                            for (int i = 1; i < _PARTsType.Length; ++i)
                                _PARTsType[i] = false;
                            break;
                        }

                    case SET_TYPE.BOTTOM_SHOES:
                        {
                            _PARTsType[2] = false;
                            _PARTsType[3] = false;
                            break;
                        }

                    case SET_TYPE.HAIR_TOP:
                        {
                            _PARTsType[1] = false;
                            _PARTsType[4] = false;
                            break;
                        }

                    case SET_TYPE.HAIR_TOP_BOTTOM:
                        {
                            _PARTsType[1] = false;
                            _PARTsType[4] = false;
                            _PARTsType[2] = false;
                            break;
                        }

                    case SET_TYPE.TOP_BOTTOM:
                        {
                            _PARTsType[2] = false;
                            _PARTsType[4] = false;
                            break;
                        }

                    case SET_TYPE.TOP_BOTTOM_SHOES:
                        {
                            _PARTsType[2] = false;
                            _PARTsType[3] = false;
                            _PARTsType[4] = false;
                            break;
                        }

                }

            }
        }

        FigureChar defualtInfo = ItemManager.Item.GetDefaultFigureInfo(m_Figure);
        if (_PARTsType[0] == true)
        {
            if (ID_Face == -1 || Info_Face.Figure != Figure)
            {
                ID_Face = defualtInfo.m_Face;
                m_isRefresh = true;
            }
        }

        if (_PARTsType[1] == true)
        {
            if (ID_Hair == -1 || Info_Hair.Figure != Figure)
            {
                ID_Hair = defualtInfo.m_Hair;
                m_isRefresh = true;
            }
        }

        if (_PARTsType[2] == true)
        {
            if (ID_Pants == -1 || Info_Pants.Figure != Figure)
            {
                ID_Pants = defualtInfo.m_Pants;
                m_isRefresh = true;
            }
        }

        if (_PARTsType[3] == true)
        {
            if (ID_Shoes == -1 || Info_Shoes.Figure != Figure)
            {
                ID_Shoes = defualtInfo.m_Shoes;
                m_isRefresh = true;
            }
        }

        if (_PARTsType[4] == true)
        {
            if (ID_Tunic == -1 || Info_Tunic.Figure != Figure)
            {
                ID_Tunic = defualtInfo.m_Tunic;
                m_isRefresh = true;
            }
        }

        var values = m_Acc.Values.GetEnumerator();

        List<ACCESSORY_TYPE> RemoveKey = new List<ACCESSORY_TYPE>();

        while (values.MoveNext())
        {
            if (values.Current.Figure == FIGURE.COMMON)
                continue;

            if (values.Current == null ||
                values.Current.Figure != Figure)
                RemoveKey.Add(values.Current.Type);
        }

        for (int i = 0; i < RemoveKey.Count; ++i)
        {
            if (m_Acc.ContainsKey(RemoveKey[i]))
            {
                m_Acc.Remove(RemoveKey[i]);
                m_isRefresh = true;
            }
        }

        if (m_Acc.ContainsKey(ACCESSORY_TYPE.RIDING) &&
            m_Acc.ContainsKey(ACCESSORY_TYPE.DUALRIDING))
        {
            m_Acc.Remove(ACCESSORY_TYPE.RIDING);
            m_Acc.Remove(ACCESSORY_TYPE.DUALRIDING);
            m_isRefresh = true;
        }
    }

    public UserInfo GetUserInfo()
    {
        UserInfo _userInfo = new UserInfo();
        _userInfo.Figure = Figure;
        _userInfo.NickName = m_Nickname;
        _userInfo.m_UID = m_UID;
        _userInfo.Level = Level;
        _userInfo.Set = ID_Set;
        _userInfo.Face = ID_Face;
        _userInfo.Hair = ID_Hair;
        _userInfo.Tunic = ID_Tunic;
        _userInfo.Pants = ID_Pants;
        _userInfo.Shoes = ID_Shoes;
        _userInfo.FamUID = m_FamUID;
        _userInfo.FamName = m_FamName;
        _userInfo.IQ = m_currntIQ;

        foreach (var pair in m_Acc)
            _userInfo.AccesoryID = pair.Value.ID;

        return _userInfo;
    }

    private bool IsIncludeSetParts(PARTS_TYPE _type)
    {
        if (m_Set == null)
            return false;

        SET_TYPE set_type = m_Set.Type;
        PARTS_TYPE parts_type = _type;

        switch (parts_type)
        {
            case PARTS_TYPE.PART_FACE:
                {
                    if (set_type == SET_TYPE.ALL)
                        return true;

                    return false;
                }
            case PARTS_TYPE.PART_HAIR:
                {
                    switch (set_type)
                    {
                        case SET_TYPE.ALL:
                        case SET_TYPE.NONE_FACE:
                        case SET_TYPE.HAIR_TOP:
                        case SET_TYPE.HAIR_TOP_BOTTOM:
                            return true;
                    }

                    return false;
                }

            case PARTS_TYPE.PART_TUNIC:
                {
                    switch (set_type)
                    {
                        case SET_TYPE.ALL:
                        case SET_TYPE.NONE_FACE:
                        case SET_TYPE.HAIR_TOP:
                        case SET_TYPE.HAIR_TOP_BOTTOM:
                        case SET_TYPE.TOP_BOTTOM:
                        case SET_TYPE.TOP_BOTTOM_SHOES:
                            return true;
                    }
                    return false;
                }

            case PARTS_TYPE.PART_PANTS:
                {
                    switch (set_type)
                    {
                        case SET_TYPE.ALL:
                        case SET_TYPE.NONE_FACE:
                        case SET_TYPE.HAIR_TOP_BOTTOM:
                        case SET_TYPE.TOP_BOTTOM:
                        case SET_TYPE.TOP_BOTTOM_SHOES:
                        case SET_TYPE.BOTTOM_SHOES:
                            return true;
                    }

                    return false;
                }

            case PARTS_TYPE.PART_SHOES:
                {
                    switch (set_type)
                    {
                        case SET_TYPE.ALL:
                        case SET_TYPE.NONE_FACE:
                        case SET_TYPE.TOP_BOTTOM_SHOES:
                        case SET_TYPE.BOTTOM_SHOES:
                            return true;
                    }

                    return false;
                }

        }
        return false;
    }

	public void SelectGameMode(GAMEMODE type)
	{
		RankingMode = type;

		PlayerPrefs.SetInt( RANKING_MATCH_MODE, ( int )type );

		EventHub.ChangeRankingMatchModeType( type );
	}

	public bool IsSelectedGameMode()
	{
		return PlayerPrefs.HasKey( RANKING_MATCH_MODE );
	}

    public void SendDeviceData(string _deviceData, Int32 _latency)
    {
        m_DataCollector.SendDeviceData(_deviceData, _latency);
    }

    public void SendSelectedGender(bool isMale)
    {
        m_DataCollector.SendSelectedGender(isMale);
    }

	private const string RANKING_MATCH_MODE = "RANKING_MATCH_MODE";

	private void RoomPunchingEventResult( byte type, Packet packet)
	{
		switch(type)
		{
		case 1:
			{
				UInt32 serverNumber = packet.ReadAsUInt32();	// 유저의 서버 번호
				UInt32 roomNumber = packet.ReadAsUInt32();	// 이벤트가 발생한 방 번호
				UInt32 objectUID = packet.ReadAsUInt32();	// 이벤트가 발생한 UID
				string name = packet.ReadAsString( 60 );

				string serverName = Server.Inst.GetServerName( serverNumber );
				if( serverName != string.Empty )
					UIManager.Inst.Notice(TextEnum.RoomPunching_Notice, NoticeType.Normal,name, serverName);

				SetRoomPunchingDelay( (int)roomNumber, 0 );
			}
			break;
		}
	}

	public float GetRoomPunchingDelay( int roomNumber )
	{
		if( g_roomPunchingDelay.ContainsKey( roomNumber ) == false )
			return 0.0f;

		return g_roomPunchingDelay[ roomNumber ];
	}

	public int GetRoomPunchingCount( int roomNumber )
	{
		if( g_roomPunchingCount.ContainsKey( roomNumber ) == false )
			return 0;

		return g_roomPunchingCount[ roomNumber ];
	}

	public void	SetRoomPunchingDelay( int roomNumber, int count )
	{
		if ( count > 11 )	
            count = 11;

        g_roomPunchingDelay[ roomNumber ]   = ( count - 1 );
		g_roomPunchingCount[ roomNumber ]   = count;
        
        StartCoroutine( WaitForRoomPunchingDelay( roomNumber ) );
	}

	public void InitRoomPunchingCount( int roomNumber )
	{
		g_roomPunchingDelay[ roomNumber ] = 0.0f;
		g_roomPunchingCount[ roomNumber ] = 0;
	}

	private Dictionary< int, float > g_roomPunchingDelay = new Dictionary< int, float >();
	private Dictionary< int, int > g_roomPunchingCount = new Dictionary< int, int >();

	public System.Collections.IEnumerator WaitForRoomPunchingDelay( int roomNumber )
	{
		while( g_roomPunchingDelay[ roomNumber ] > 0 )
		{
			yield return Yielders.GetSecond( 1.0f );
			--g_roomPunchingDelay[ roomNumber ];
		}

		g_roomPunchingDelay[ roomNumber ] = 0.0f;
	}

    public void SendGetLuckyCoin()
    {
        m_DataCollector.SendGetLuckyCoin();
    }
}
