/*
 * Shared enums and plain structs for the client's UI and game code: item table kinds, scenes,
 * teams, slots, judge grades, data tables and ranking kinds. Most enums leave their values
 * implicit, so a member's number depends on where it sits; the few with explicit numbers keep them
 * however members are added. The structs carry fields only and, being value types, are copied on
 * assignment. UnityEngine is imported for the Texture field of QuizImageData.
 */
using UnityEngine;




/// <summary>
/// Values are explicit and sparse (PARTS 1, ACCESSORY 7, QUEST 50, EXP 101), so only the listed
/// codes have names; casting any other int yields an unnamed value.
/// </summary>
public enum TABLE_TYPE
{
    NONE = 0,

    PARTS = 1,  // 파츠(6종류 - 아우터,상의,치마,신발,각종장식,헤어구분)

    ACCESSORY = 7,  // 장신구
    GENERAL = 8,    // 일반(기타-추전각)
    SET = 9,        // 세트

    QUEST = 50,     // 퀘스트

    MATERIAL = 51,
    BLUEPRINT = 52,
    FAM = 53,
    COUPLE = 54,

    FAMPROFILEITEM = 55,
    PROFILEITEM = 56,

	EXP = 101,
    CASH = 105,
    DISCOUNT_COUPON = 125,
    DISCOUNT_COUPON_ALL = 126,

}



public enum SCENE
{
	NONE = -1,
	LOGO = 0,
	LOGIN = 1,
	SELECTGENDER = 2,

    

	//마법/퀴즈 대기실
	LOBBY = 3,

    //게임 대기실
    WAITINGROOM = 4,

    //마켓
    SHOP = 5,

    //서버 선택 #59299
    SERVER_SELECT = 6,

    // 인게임
    INGAME_CLASSIC,
	/// <summary>
	/// INGAME_CLASSIC follows SERVER_SELECT = 6 and so is 7, and this is 8. Each later member adds
	/// one, ending with QUIZ_SURVIVAL at 25, so inserting a member in between renumbers every scene
	/// after it.
	/// </summary>
	INGAME_BUBBLE,

    INGAME_TS_CLASSIC,
    INGAME_TS_BUBBLE,

    INGAME_TITLE_CLASSIC,
    INGAME_TITLE_BUBBLE,

    INGAME_SMTB_CLASSIC,
    INGAME_SMTB_BUBBLE,

    INGAME_RANKINGMATCH_CLASSIC,

    INGAME_BOMB_CLASSIC,
    INGAME_BOMB_BUBBLE,

    INGAME_MEETING_CLASSIC,
    INGAME_MEETING_BUBBLE,

    INGAME_QUIZ_KING,
    INGAME_QUIZ_TEAM,
    QUIZ_IQTOWER,
    INGAME_ZOMBIE_CLASSIC,
    INGAME_ZOMBIE_BUBBLE,
    QUIZ_SURVIVAL,

}

public enum STATE_TYPE
{
    /// <summary>
    /// Numbering starts at 1, so default(STATE_TYPE) is 0 and matches no member; COIN is 5.
    /// </summary>
    BEAT = 1,
    EXP,
    FAM,
    COUPLE,
    COIN
}

public enum PlayAniType
{
    None,
    Play,
    Trigger,
    Bool
}

public enum QUEST_TYPE
{
    NONE,
    DEFAULT,
    INPUT,
    TUTORIAL
}

public enum GAME_EVENT_STATE
{
    CLOSED,
    HAS_EVENT,
};


/// <summary>
/// Value type: a TeamInfo taken from an array or list and then changed is a copy, so it must be
/// written back. It holds up to three member UIDs.
/// </summary>
public struct TeamInfo
{
    public TEAM Team;       // Team Code( A, B, C )

    public uint TeamLife;   // 팀라이프 (팀 생존 카운트)

    public uint FirstUserUID;
    public uint SecondUserUID;
    public uint ThirdUserUID;

    public uint Win;
    public uint Draw;
    public uint Lose;
};

public enum TEAM
{
    NONE = 0,
    TEAM_A,     // blue
    TEAM_B,     // red
    TEAM_C,     // green
    /// <summary>
    /// TEAM_NONE and NONE2 are aliases of NONE with value 0. They compare equal, a switch may use
    /// only one of them as a case label, and ToString on 0 may return any of the three names.
    /// </summary>
    TEAM_NONE = NONE,   // no team; a two-team draw
    NONE2 = NONE,   // a round no team won (a draw): the score packet's winner 0, as SMTB_Audience reads it
}

public enum ScaleType
{
    Custom,
    EaseIn,
    EaseOut,
    EaseInOut,
    BounceIn,
    BounceOut
};

public enum SPACE_JUDGE
{
    /// <summary>
    /// Grades rise with value, from BEAT_MISS at 0 to BEAT_100 at 8, so a higher value means a
    /// better judgement.
    /// </summary>
    BEAT_MISS,  // miss
    BEAT_20,
    BEAT_40,
    BEAT_50,
    BEAT_60,
    BEAT_70,
    BEAT_80,
    BEAT_90,
    BEAT_100,
};

public enum RotationGameMode
{
    NONE = 0,
    NORMAL,
    TEAM,
    SMTB,
    BOMB,
    MEETING,
    ZOMBIE
}

public enum COUPLE_PROFORESULT
{
    BUSY,
    BLOCK,
    INVITED,

    SUCCESS
};


public enum RideType
{
    SCOOTER1,
};


public enum ServerType
{
    Normal,
    Novice,
    /// <summary>
    /// Quiz is set to 101, apart from Normal at 0 and Novice at 1.
    /// </summary>
    Quiz = 101,
}

public enum TAPTYPE
{
    Music,
    Mode,
    Stage,
    Premium,
};

/// <summary>
/// Here Male is 2 and Female is 3, while in SlotGender they are 1 and 2, so casting between the two
/// enums gives the wrong member.
/// </summary>
public enum SlotState
{
    Common = 1,
    Male,
    Female,

    Open,    // 슬롯 열기 #39058
    Close,   // 회원 1 슬롯 닫기 #39058
};

public enum SlotGender
{
    None = 0,
    Male,
    Female,
    /// <summary>
    /// ENUM_END is 3, one past Female, and equals the count of members before it.
    /// </summary>
    ENUM_END,
};

/// <summary>
/// No explicit values: each table's number is its position, starting with UpdateTable at 0, so
/// inserting a member renumbers all later ones.
/// </summary>
public enum TableType
{
	UpdateTable,
	AbusiveLang,
	AbusiveName,
	AniTable,
	AniTable_Normal,
	AttendanceTable,
	BalloonTable,
	CashTable,
	Classic_Tutorial,
	DanceABTable,
	DanceTable_69,
	DanceTable_87,
	DanceTable_106,
	DanceTable_128,
	DanceTable_155,
	DanceTable_192,
	DanceTable_Gender,
	DanceTable_Rank,
	DeviceAudioLatency,
	EmotionAnimationTable,
	EmotionTable,
	FacialAniTable,
	FamLevelTable,
	FilteringStr,
	KeynoteTable_Classic,
	KeyPatternTable_4Key,
	LBM_GeneralItemTable,
	LBM_ItemTable,
	LBM_ItemTable_Acc,
	LBM_ItemTable_Fam,
	LBM_ItemTable_Set,
    LBM_ItemTable_Face,
    LevelTable,
	LoadingToolTip,
	MissionTable,
	MusicListTable_Base,
	MusicListTable_Bubble,
	MusicListTable_Classic,
	Notice_LargeTextureTable,
	Notice_SmallTextureTable,
	packageboxTable,
	QuestTable,
	RandomboxTable,
	StageTable,
	tbl_challenge,
	tbl_challenge_DJ,
	tbl_item_design_item,
	tbl_item_design_attr,
	tbl_item_design_reward,
	tbl_item_discountcoupon,
	tbl_item_material,
	TextTable,
	TutorialBubble,
	TutorialClassic,
	TutorialSync,
	TutorialTable,
	UITable,
	WaitingRoomName,
	WaitingroomTable,
	DanceTable_Fail,
	DanceTable_Ready,
	ItemAnimationTable,
	SharedTexture,
	TextTable_Option,
	TitleTable,
	CoupleTable,
	CoupleLevelTable,
	CouplePoseTable,
	ParticleTable,
	CoupleLoveText,
	DanceTable_SMTB,
	inventoryslottable,
	DanceTable_Bomb,
	groupanitable,
	FaceModelTable,
	TextureTable,
	RideFacialAniTable,
	FacialAniTable_Premium,
	CollectionTable,
	LimitedTable,
    SelectBoxTable,
    ModeInfo,
    IQTowerTable,
    QuizTable,
    IQTowerRewardTable,
    QuizChanceTable,
    QuizRewardTable,
    Dancetable_Meeting,
    RareAniTable,
    MagicCloset_Rare,
    MagicCloset_Grade,
    SpecialChar,
    Dancetable_Zombie,
    Rotation_Mode,
    Test_Item_List,
    BroochTable,
    JewelTable,
    ProfileItemTable,
    FamProfileItemTable,
};

// 인게임 Flag 정보 #58247
[System.Flags]
public enum GS_Flag
{
    /// <summary>
    /// Each member is one bit, so flags combine with |. For example, GameRoom | InGame is 17, and
    /// (value &amp; GS_Flag.Highlight) != 0 tests a single bit. None is 0, so HasFlag(None) is true
    /// for any value.
    /// </summary>
    None = 0,
    GameRoom = 1 << 0,
    UserGen = 1 << 1,
    Highlight = 1 << 2,
    Reserved = 1 << 3,
    InGame = 1 << 4
}


public enum StageType
{
    NORMAL,
    ZOMBIE,
    INGAME = NORMAL, // a playable stage of the game rooms (not a zombie one)
}


public enum SET_TYPE
{
    NONE = 0,

    /// <summary>
    /// NONE takes 0, so ALL is 1 and BOTTOM_SHOES is 7; each numbered note is one less than its
    /// member's value.
    /// </summary>
    ALL,        // 0. 전신
    NONE_FACE,  // 1. 상의 + 하의 + 아우터 + 가방 + 신발
    HAIR_TOP,   // 2. 얼굴장식 + 어깨장식 + 머리 + 상의
    HAIR_TOP_BOTTOM, // 3. 얼굴장식 + 어깨장식 + 악세사리 + 머리 + 상의 + 하의
    TOP_BOTTOM, // 4. 어깨장식 + 상의 + 하의
    TOP_BOTTOM_SHOES,  // 5. 상 + 하 + 신발 + 아우터
    BOTTOM_SHOES // 6. 하 + 신발
};



public enum SET_CATEGORY
{
	NONE = 0,

	F_SET_CUTE = 1,  // MagicCloset

};

public enum RareAniType
{
    PARTICLE,
    ADD_OBJ,
    CHAR_ANIMATION
}

public struct QuizUserData
{
    public uint UID;
    public uint amountGold;
    /// <summary>
    /// increaseGold is signed while amountGold is unsigned, so a change can be negative but the
    /// total cannot.
    /// </summary>
    public int increaseGold;
    public string rightAnswer;
    public int rank;
}

public struct QuizImageData
{
    public ABInfo info;
    public Texture texture;
}

public enum RATING_TYPE
{
    NONE = 0,
    NORMAL,
    MAGIC,
    SECRET,
    EVENT,
    JEWEL
}

public enum RANKING_TYPE
{
    NONE = 0,
    SINGLE,
    CLASSIC,
    BUBBLE,
    TOP_LADDER,
    GROUP_LADDER,
    LEVEL_RANKING,
    FAM_RANKING,
    COUPLE_RANKING,
    IQ_RANKING
};

public enum TALK_TYPE  //#30213
{
    GUEST_BOOK,
    COUPLE_TALK,
    COUPLE_GUEST_BOOK
};
