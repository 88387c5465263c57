using UnityEngine;

/// <summary>
/// Shared constants; Port, CoordinationPath, PrePacket and the string arrays are static fields that
/// can change at runtime, unlike the consts.
/// </summary>
public struct GameDefine
{
	public const int MAX_CHAT = 40;
	public const int MAX_SPCHAT = 100;
	public const int Maximum_ServerUser = 200;
	public const int InviteMaxIndex = 4;

	public const float ChangeWaitTime = 0.5f;	//! 캐릭터 바꾸기 딜레이
	
	//! 네트워크 async timer
	public const int Net_DelayTime = 10;	//! 네트워크 통신 딜레이
	public const int Classic_PreInput = 15;	//! 선입력
	public const int CreateFamItemID = 1;
	public const int NickNameChangeID = 8;
	public const int FamItem_HandoverID = 23;
	public const int FamItem_NameChangeID = 24;
	public const int TitleResetID = 49;
	public const int TitleKeepID = 50;
	public const int TitleDeleteID = 51;
	public const int FamItem_GoldenBellID = 61;

	/// <summary>연인 전용 도깨비상 아이템 ID</summary>
	public const int CoupleDoggebiItemID = 105;
	public const int OtherGenderDoggebiItemID = 106;
	public const int MacroExtendItemID = 111;//매크로확장권
	public const int ConnectionInitializeItemID = 112;//연결끊김 초기화 아이템
	public const int MagicClostItem = 140;//마법봉인 걸쇠 테이블 ID
	public const int InitializeLevelItem = 213;//레벨 초기화 아이템
	public const int AddSlotItem = 216;//코디아이템 추가슬롯 추가 아이템
	public const int BoastBroochBroadCast = 225;//자랑하기 브로치 광고상품
	public const int BoastBrooch = 226;//자랑하기 브로치
	public const int BoastCollection = 227;//자랑하기 수집품
	/// <summary>
	/// These share 50 and 51 with TitleKeepID and TitleDeleteID but are function switch IDs, a
	/// separate numbering.
	/// </summary>
	public const int FUNC_BROOCH_BOAST = 50;//자랑하기 브로치 ON/OFF
	public const int FUNC_COLLECTION_BOAST = 51;//자랑하기 수집품 ON/OFF

	public const int CoordinationSlot = 5;
	public const int CoordinationMaxAdd = 3;

	/// <summary>
	/// Port is a mutable static, not a const, so it can be reassigned at runtime.
	/// </summary>
	public static int Port = 11001;
	public const int Fever_Length = 2;
	public const int Fever_Count = 50;
	
	public const float EffectDelayTime = 0.2f;
	public const int RingSize = 320;					//! 원 사이즈
	public const int RingTargetSize = 135;				//! 타겟 원 사이즈
	public const float RingDistance = 0.578125f;		//! 노트 이동거리 (ret)
	public const float RingDeceaseTime = 0.7f;			//! 원 축소 시간 (sec)
	/// <summary>
	/// Timing windows widen from Crazy to Bad; a hit is judged by the narrowest window that
	/// contains it.
	/// </summary>
	public const float TimeRange_Crazy = 0.02f;			//!  CRAZY 타임	비트 범위
	public const float TimeRange_Wow = 0.1f;				//! WOW 타임		비트 범위
	public const float TimeRange_Cool = 0.2f;				//! COOL 타임		비트 범위	
	public const float TimeRange_Bad = 0.3f;				//! BAD 타임		비트 범위	

	/// <summary>
	/// Score per judgement doubles each step down from Wow: 800, 400, 200; Crazy is 1400.
	/// </summary>
	public const int Score_Crazy = 1400;
	public const int Score_Wow = 800;
	public const int Score_Cool = 400;
	public const int Score_Bad = 200;
	
	public const int Bonus_Crazy = 3000;
	public const int Bouns_Wow = 1500;
	public const int Bonus_All = 500;

	public const int Score_Legnth = 8;
	public const float Drag_Rate = 0.5f;
	public const float FixedTime = 0.02f;

	public const float DragJudgeArea = 300f;	//! Drag 시 300이상 차이나면 Judgement

	/// <summary>
	/// Built from Application.persistentDataPath when the type is initialised, so it differs per
	/// device.
	/// </summary>
	public static string CoordinationPath = Application.persistentDataPath + "/Coordination";

	public const float TimeScale = 1f;					//! 타임 스케일

    public const float KeyNotePathRadius = 30.0f;       //! 키노트 경로 반지름 팩터
	public const int PathVertexGroup = 4;				//! 경로 버텍스 그룹
	public const int PathTriangleGroup = 6;				//! 경로 폴리곤 그룹

	public const int ReduceSize = 50;

	/// <summary>
	/// 1280 by 720 gives a 16:9 reference layout.
	/// </summary>
	public const int AspectRatio_Width  = 1280;
	public const int AspectRatio_Height = 720;

	public const int UserMaxCount = 6;
	public const int ObserverMaxCount = 8;
	public const int GhoseMaxCount = 1;

	//! Zombie
	public const int ZombieBoardID_Female = 771;			
	public const int ZombieBoardID_Male = 772;			

	public const int Min_WatingTime = 10;			
	public const int Max_Time = 1;
	public const int Alive_Time = 10;
	/// <summary>
	/// 3000000 is far above every other timing value here, so it is likely in a finer unit than
	/// seconds.
	/// </summary>
	public const float TimeCheck_Delay = 3000000f;

	public const int ServerTime_cycle = 300;

	//! 캐릭터 보간 속도
	public const float CharSpeed = 1.0f;
	public const float LabelSpeed = 60.0f;

	//! 카메라 줌인 줌아웃
	public const float MaxZoom = 20f;
	/// <summary>
	/// Zoom stays between MinZoom 11.5 and MaxZoom 20, and the camera starts at the maximum.
	/// </summary>
	public const float MinZoom = 11.5f;
	public const float InitCameraZoom = 20f;
	public const int MaxLongCam_Count = 3;
	public const float ZoomSensitivity = 0.005f;
	public const float ZoomSensitivity2 = 0.02f;	//! 캐릭터 선택화면 줌인
	public const float DragSensitivity = 0.002f;
	
	//! 하드코딩된 옵션들...
	public const bool IsRandomMusic = true;	// !랜덤 음악
	public const int RandomMusicID = 0;

	public const float InGameChar_Y = 0.0f;	// 인게임에서 캐릭터 좌표
	public const float InGameSpot_Y = 0.1f;	// 인게임에서 스팟라이트 좌표

	public const float Shop_Char_X = 0.0f;	// 상점 캐릭터 좌표
	public const float Shop_Char_Y = 0.05f;	// 상점 캐릭터 좌표
	public const float WR_Char_Y = 0.05f;	// 월드랭킹 배경에 있는 캐릭터 좌표

	//! 네트워크 싱크용 핑퐁 제어
	public const float ClassicModeSync = 0.1f;

	public static PacketType PrePacket = PacketType.NONE;

	public const int NoviceLevel = 5;
	public const int NoviceServerLimit = 400;

    //! 사진 슬롯 관련
    public const int MaxResultFlagCount = 32;

	//! 일일챌린지 초기화 아이템/이어하기 아이템
	public const int DailyChallenge_Reset = 17; 
	public const int DailyChallenge_Continue = 18; 

	//! 디폴트 말풍선 버블 아이디
	public const int Balloon_DefaultID = 1;
	public const int Brooch_DefaultID = 0;

	//! 퀴즈 개더링 아이템 내 기본 퀴즈 아이템 아이디
	public const int QuizTable_DefaultID = 2611;
	public const int QuizTeabTable_DefaultID = 2613;

	//! 채팅 히스토리 최대수
	public const int MaxChatHistory = 100;

	public const int DefaultFlower = 1;
	public const int DefaultBg = 2;
	public const int DefaultPose = 3;
	public const int DefaultSkin = 4;

	public const int ProfilePose = 1;
	public const int ProfileBg = 2;
	public const int ProfileSkin = 3;

	public const int FamProfileBg = 1;
	public const int FamProfileSkin = 2;

    /// <summary>
    /// Indexed by difficulty type, so the order must match that type's values, starting with "none"
    /// at 0.
    /// </summary>
    public static string[] LevelOfDifficultyString = { "none", "easy", "normal", "hard" };	// 해당 하는 DifficultyType 갯수

	/// <summary>
	/// The order is assumed to follow the judgement order, from miss up to all-crazy.
	/// </summary>
	public static string[] BubbleMissionJudgeString = 
	{
		"Mission_Judge_miss", "Mission_Judge_bad", "Mission_Judge_cool", "Mission_Judge_ALLCOMBO", "Mission_Judge_ALLWOW", "Mission_Judge_ALLCRAZY",
	};
	
	public const float ShadowVSPoint = 0.9f;

	public const float EventAccBig = 1.5f;
	public const float EventAccSmall = 0.5f;

    public const int QuizEventRoomID = 301;

	public const int CouponGaugeMax = 1000;

	public const float QuizTableKidHeight = 0.65f;

	/// <summary>
	/// The saved key name, with buffer sizes for the low-latency and the performance settings.
	/// </summary>
	public const string DSPBufferSize = "DSPBufferSize";
	public const int BestLatency_BufferSize = 256;	
	public const int BestPrefomence_BufferSize = 1024;

	public const int QuizEventCount = 12;

	
}
