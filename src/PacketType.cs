/// <summary>
/// Each value is a wire code shared with the server, so never renumber a member. C# accepts two
/// members with the same value without error, and this list is not in numeric order, so check any
/// new code against the whole enum.
/// </summary>
public enum PacketType
{
	/// <summary>
	/// No other member uses 0, so an unset PacketType never matches a real message.
	/// </summary>
	NONE = 0,

	// 암호화 적용 제외
	CS_REQ_MASTERSERVER = 13, /*@@ TCS_CommonHeader */
	SC_ANS_MASTERSERVER = 14, /*@@ TSC_ANS_MastserServer */

	/// <summary>
	/// Most answers use the request code plus one, e.g. 307 to 308. CS_REQ_LATENCY is answered by
	/// SC_NOTIFY_LATENCY at 356, and CS_REQ_PING has no partner here.
	/// </summary>
	CS_REQ_LOGIN = 101, /*@@ TCS_REQ_Login */
	SC_ANS_LOGIN = 102, /*@@ TSC_ANS_Login */
	CS_REQ_SERVERLIST = 103, /*@@ TCS_REQ_ServerList */
	SC_ANS_SERVERLIST = 104, /*@@ TSC_ANS_ServerList */

	CS_REQ_DOWNLOADSERVER = 107, /*@@ TCS_REQ_DownloadServer */
	SC_ANS_DOWNLOADSERVER = 108, /*@@ TSC_ANS_DownloadServer */

	CS_REQ_UPDATEINFO = 109, /*@@ TCS_REQ_UpdateInfo */
	SC_ANS_UPDATEINFO = 110, /*@@ TSC_ANS_UpdateInfo */

	// Packet Header 
	SC_NOTIFY_NETWORKKEYERR = 201, /*@@ TSC_NOTIFY_NetworkKeyErr */
	SC_BROADCAST_NOTICE = 202, /*@@ TSC_BROADCAST_NOTICE */

	CS_REQ_NETWORKKEY = 301, /*@@ TCS_REQ_NetworkKey */
	SC_ANS_NETWORKKEY = 302, /*@@ TSC_ANS_NetworkKey */

	CS_REQ_CREATECHARACTER = 303, /*@@ TCS_REQ_CreateCharacter */
	SC_ANS_CREATECHARACTER = 304, /*@@ TSC_ANS_CreateCharacter */

	CS_REQ_USERINFO = 305, /*@@ TCS_REQ_UserInfo */
	SC_ANS_USERINFO = 306, /*@@ TSC_ANS_UserInfo */

	CS_REQ_CREATEROOM = 307, /*@@ TCS_REQ_CreateRoom */
	SC_ANS_CREATEROOM = 308, /*@@ TSC_ANS_CreateRoom */

	CS_REQ_LEAVEROOM = 309, /*@@ TCS_REQ_LeaveRoom */
	SC_ANS_LEAVEROOM = 310, /*@@ TSC_ANS_LeaveRoom */

	CS_REQ_ENTERROOM = 312, /*@@ TCS_REQ_EnterRoom */
	SC_ANS_ENTERROOM = 313, /*@@ TSC_ANS_EnterRoom */
	/// <summary>
	/// At 311 this broadcast is numbered below the enter-room pair. Enum.GetValues and similar
	/// listings order members by value, not in the order written here.
	/// </summary>
	SC_BROADCAST_LEAVEROOM = 311, /*@@ TSC_BROADCAST_LeaveRoom */
	SC_NOTIFY_USERINFO = 314, /*@@ TSC_NOTIFY_UserInfo */

	CS_REQ_ROOMLIST = 315, /*@@ TCS_REQ_RoomList */
	SC_ANS_ROOMLIST = 316, /*@@ TSC_ANS_RoomList */
	SC_NOTIFY_ROOMLIST = 317, /*@@ TSC_NOTIFY_RoomList */

	CS_REQ_ITEMBUY = 326, /*@@ TCS_TCS_REQ_ItemBuy */
	SC_ANS_ITEMBUY = 327, /*@@ TSC_ANS_ItemBuy */
	SC_NOTIFY_LEVELUP = 328, /*@@ TSC_NOTIFY_LevelUp */

	CS_REQ_ITEMWEAR = 329, /*@@ TCS_REQ_Wear */
	SC_ANS_ITEMWEAR = 330, /*@@ TSC_ANS_Wear */

	// 기간제 아이템 시간 만료 알림 #20616
	SC_NOTIFY_ITEMEXPIRED = 331, /*@@ TSC_NOTIFY_ItemExpired */


	// 클라이언트 UI상황이 변경될 때, 서버로전송 #27976
	CS_NOTIFY_USERINFO = 332, /*@@ TCS_NOTIFY_UserInfo */


	// 채팅 메세지
	CS_REQ_CHATTING = 333, /*@@ TCS_REQ_Chatting */
	SC_BROADCAST_CHATTING = 334, /*@@ TSC_BROADCAST_Chatting */


	// 방에서 이동시 처리
	CS_REQ_MOVE = 335, /*@@ TCS_REQ_Move */
	SC_ANS_MOVE = 336, /*@@ TSC_ANS_Move */

	// 아이템 버리기 #19865
	CS_REQ_ITEMDELETE = 341, /*@@ TCS_REQ_ItemDelete */
	SC_ANS_ITEMDELETE = 342, /*@@ TSC_ANS_ItemDelete */

	// 표준시간 요청 #19864
	CS_REQ_STANDARDTIME = 343, /*@@ TCS_REQ_StandardTime */
	SC_ANS_STANDARDTIME = 344, /*@@ TSC_ANS_StandardTime */

	// Game
	CS_REQ_READY = 318, /*@@ TCS_REQ_Ready */
	SC_NOTIFY_READY = 319, /*@@ TSC_NOTIFY_Ready */
	CS_REQ_GO = 320, /*@@ TCS_REQ_Go */
	SC_ANS_GO = 321, /*@@ TSC_ANS_Go */
	SC_NOTIFY_START = 322, /*@@ TSC_NOTIFY_Start */
	CS_REQ_STOP = 323, /*@@ TCS_REQ_Stop */
	SC_NOTIFY_STOP = 324, /*@@ TSC_NOTIFY_Stop */
	SC_NOTIFY_QUIT = 325, /*@@ TSC_NOTIFY_Quit */

	// 게임룸안의 옵션 정보
	CS_REQ_GAMEROOMOPTION = 337, /*@@ TCS_REQ_GameRoomOption */
	SC_BROADCAST_GAMEROOMOPTION = 338, /*@@ TSC_BROADCAST_GameRoomOption */

	CS_REQ_SLOT = 339, /*@@ TCS_REQ_Slot */
	SC_BROADCAST_SLOT = 340, /*@@ TSC_BROADCAST_Slot */

	// 게임룸의 게임모드 #19889
	CS_REQ_GAMEMODE = 345, /*@@ TCS_REQ_GameMode */
	SC_ANS_GAMEMODE = 346, /*@@ TSC_ANS_GameMode */
	SC_NOTIFY_GAMERESULT = 347, /*@@ TSC_NOTIFY_GameResult */

	// MST
	CS_REQ_MSN = 348, /*@@ TCS_REQ_MSN */
	SC_ANS_MSN = 349, /*@@ TSC_ANS_MSN */

	// Mail
	CS_REQ_MAIL = 350, /*@@ TCS_REQ_Mail */
	SC_ANS_MAIL = 351, /*@@ TSC_ANS_Mail */

	// 캐릭정보 요청
	CS_REQ_CHARACTERINFORMATION = 352, /*@@ TCS_REQ_CharacterInformation */
	SC_ANS_CHARACTERINFORMATION = 353, /*@@ TSC_ANS_CharacterInformation */

	// 클라이언트->서버->클라이언트로 핑 날리기
	CS_REQ_PING = 354, /*@@ TCS_REQ_Ping */

	// 클라이언트 -> 서버 : 레이턴시 확인
	CS_REQ_LATENCY = 355,
	// #19190 레이턴시 가져와라 요청 #서버->클라 : 레이턴시 알려주기
	SC_NOTIFY_LATENCY = 356, /*@@ TSC_NOTIFY_Latency */

	// 게임중 시드롤 요청 #19279
	CS_REQ_DANCESEED = 357, /*@@ TCS_REQ_DanceSeed */
	SC_NOTIFY_DANCESEED = 358, /*@@ TSC_NOTIFY_DanceSeed */

	// 동접 수 알리기
	CS_REQ_CCU = 359,/*@@ TCS_REQ_CCU */
	SC_ANS_CCU = 360,/*@@ TSC_ANS_CCU */

	// BBS 기능 
	CS_REQ_BBS = 361,/*@@ TCS_REQ_BBS */
	SC_ANS_BBS = 362,/*@@ TSC_ANS_BBS */

	// 팀 기능
	CS_REQ_TEAM = 363,
	SC_NOTIFY_TEAM = 364,

	// 인연 기능
	CS_REQ_FELLOWSHIP = 365,  /*@@ TCS_REQ_Fellowship */
	SC_ANS_FELLOWSHIP = 366,  /*@@ TSC_ANS_Fellowship */

	CS_REQ_EMOTION = 367,
	SC_ANS_EMOTION = 368,



	// 외침 기능
	CS_REQ_SHOUT = 369,
	SC_ANS_SHOUT = 370,  // 자신에게 돌아왔을 때 #19669
	SC_BROADCAST_SHOUT = 371,

	// 퀘스트 진행 중 #19332
	CS_REQ_QUEST = 372,   // {게임룸UID(uint), 진행퀘번호(byte), 퀘해결정도(int)}
	SC_ANS_QUEST = 373,   // {게임룸UID(uint), 진행퀘번호(byte), 클리어여부(bool)}

	// 이벤트 초대
	CS_REQ_EVENT_INVITE = 374,    // { 자신UID(uint), 피초대자UID(uint), 아이템UID(int) }
	SC_ANS_EVENT_INVITE = 375,    // { 초대자UID(uint), 피초대자UID(uint), 아이템UID(int) }

	// DIY 아이템
	CS_REQ_DIYITEM = 376,     // { 게임룸UID(uint), 교체할아이템UID(uint), 교체할지표자리(byte) }
	SC_ANS_DIYITEM = 377,     // { 게임룸UID(uint), 교체할지표(byte), 교체할아이템UID(uint) }
	SC_BROADCAST_ITEMTAKE = 378,

	// FAM시스템 에치비 등록을 위한 아이템판매(결제창 배경화면, 수신확인, 맞춤양복)
	CS_REQ_ITEMDEAL = 379,
	SC_ANS_ITEMDEAL = 380,

	// 구글 재화 동기화(EXP와 코인)
	CS_REQ_PLAYDATA = 381, /*@@ TCS_REQ_Playdata */
	SC_ANS_PLAYDATA = 382, /*@@ TSC_ANS_Playdata */

	// 이벤트 보상관련
	CS_REQ_EVENT_ATTENDANCE = 383, /*@@ TCS_REQ_Event_Attendance */
	SC_ANS_EVENT_ATTENDANCE = 384, /*@@ TSC_ANS_Event_Attendance */

	// 아이템 사용
	CS_REQ_ITEMUSE = 385, /*@@ TCS_REQ_ItemUse */
	SC_ANS_ITEMUSE = 386, /*@@ TSC_ANS_ItemUse */

	// 신 길드
	CS_REQ_GUILD = 387, /*@@ TCS_REQ_Guild */
	SC_ANS_GUILD = 388, /*@@ TSC_ANS_Guild */

	CS_REQ_GUILD2 = 389,
	SC_ANS_GUILD2 = 390,

	CS_REQ_GUILDCHATTING = 391, // { ..., msg:char[100] } 
	SC_ANS_GUILDCHATTING = 392, //  { ..., UID:uint, nickname:char[33], msg:char[100] } 

	CS_REQ_GUILDBBS = 393, //  { ..., UID:uint(자신UID), } 
	SC_ANS_GUILDBBS = 394, //  { ..., UID:uint(1로 보낸 UID), nickname:char[33], msg:char[100] }  * 반복 * 


	SC_NOTIFY_NICKNAME = 395, // 길드가입/탈퇴시 #22578


	/// <summary>
	/// numOfItems is a byte, so one gift carries at most 255 counts, each at most 65535 as a
	/// ushort.
	/// </summary>
	CS_GIVE_DATA = 396, //  //선물하기 { ..., targetUID:uint(타겟UID), item:uint(받은것), numOfItems:byte, count[numOfItems]:ushort, reward:char } 
	SC_GIVE_DATA = 397, // 	//선물받기				{  item:uint(뿌린것), } 

	CS_REQ_DOWNLOAD = 398, //  { ..., bizID:char[32]}
	SC_ANS_DOWNLOAD = 399, //  { ..., result:byte, 주소:uint, host:char[129]}

	CS_REQ_RANK = 400, // 랭킹 5페이지 청구 #19469
	SC_ANS_RANK = 401, //

	CS_REQ_LADDER = 402, // 사다리 #19864
	SC_ANS_LADDER = 403, // 사다리 #19864

	// 도전
	CS_REQ_CHALLENGE = 404, // 도전정보
	SC_ANS_CHALLENGE = 405, // 도전정보

	CS_REQ_CODY = 406, // { ..., lastUID:uint() }
	SC_ANS_CODY = 407, // 필드적용됨 #19358

	// 방장변경
	CS_REQ_ALTERROOM = 408, // { ..., RoomUID:uint } 게임방 UID
	SC_ANS_ALTERROOM = 409, //

	SC_NOTIFY_ALTERROOM = 410, //  { ..., GameRoomUID:uint, uid_1st:uint, job_1st:char,....} 

	// 닉네임변경
	CS_REQ_PENALTYNICKNAME = 411, // { ..., Nickname:char[33] } 개인정보+닉네임 매개변수화
	SC_ANS_PENALTYNICKNAME = 412, // #19494

	CS_REQ_FREEBBS = 413, // { ..., TargetUID:uint(0), } 사장님 게시판,귓속말 검색 매개변수화
	SC_ANS_FREEBBS = 414, // 

	// 인앱결제
	CS_REQ_INAPP = 415, // { ..., orderno:uint, productId:char[50], purchaseTime:ulong, purchaseState:ulong, purchaseToken:char[256], currency[12], price[12], itemName[60], }
	SC_ANS_INAPP = 416, // - 응  #20626

	/// <summary>
	/// Each count is a byte, so at most 255 master UIDs and 255 admin UIDs fit in one request.
	/// </summary>
	CS_REQ_NOTIFYROOM = 417, //{ , numOfMaster:byte, 마스터들_UID[numOfMaster]:uint numOfAdmin:byte, 관리자들_UID[numOfAdmin]:uint } 
	SC_BROADCAST_NOTIFYROOM = 418, //{ ..., type:byte, UID:uint } 

	CS_REQ_COUPON = 419, // #20840 -> 프로필페이지로 이전 #21835
	SC_ANS_COUPON = 420,

    CS_REQ_SECESSION = 422, // #21072
    SC_ANS_SECESSION =  423, //

    // Couple Request #18568
    CS_REQ_COUPLE                   = 424,
    SC_ANS_COUPLE                   = 425,

    // Secret Option Update Request #17255
    CS_REQ_SECRETUPDATE             = 426,
    SC_ANS_SECRETUPDATE             = 427,

    CS_REQ_WHISPER                  = 428,
    SC_ANS_WHISPER                  = 429,

    //Collection
    CS_REQ_COLLECTION               = 430,
    SC_ANS_COLLECTION               = 431,

    //VIP Slot
    CS_REQ_VIPSLOT                  = 432,
    SC_ANS_VIPSLOT                  = 433,
    
    // #39116 IQ C

    CS_REQ_IQTOWER                  = 434,
    SC_ANS_IQTOWER                  = 435,

    CS_REQ_ROOMPUNCHING               = 436,
    SC_ANS_ROOMPUNCHING               = 437,

	CS_REQ_EVENT					        = 438,
	SC_ANS_EVENT						    = 439,

	CS_REQ_COMPOSE					        = 440,
	SC_ANS_COMPOSE						    = 441,

	// 암호화 추가
	//로비에서 서버로 요청
	CS_REQ_KEY = 903,				/*@@ TCS_REQ_Key */
	SC_ANS_INTERIMKEY = 904,		/*@@ TSC_ANS_InterimKey */

	//게임에서 서버로 요청
	CS_REQ_INTERIMKEY = 905,		/*@@ TCS_REQ_InterimKey */
	SC_ANS_KEY = 906,				/*@@ TSC_ANS_Key */

};
