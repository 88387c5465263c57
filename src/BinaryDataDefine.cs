/// <summary>
/// Binary data define. Table 및 그외 파일 이름을 적어둠
/// </summary>

using UnityEngine;

/// <summary>
/// Serialization covers instance state only, and this class holds nothing but statics. The
/// attribute therefore stores none of these names; the names live in code.
/// </summary>
[System.Serializable]	// 시리얼라이즈 시킴. 기타 클래스에서 사용가능.
[Beebyte.Obfuscator.SkipRename]
public class BinaryDataDefine
{
	/// <summary>
	/// This is a mutable static rather than a const, so it can be reassigned at run time. Anything
	/// read before that change sees "android".
	/// </summary>
	public static string os = "android";// 현재의 os
	/// <summary>
	/// Changing this value only affects paths built from it. The template on the next line matches
	/// it as literal text, so the two must keep the same spelling or the Replace finds nothing and
	/// the template keeps its original root segment.
	/// </summary>
	public static string defaultRootPath = "lovebeatm";		// 전체 시스템의 패스.
	/// <summary>
	/// The Replace runs on the literal template before any Format call. Every "lovebeatm" in it
	/// becomes Version.RootPath, so it relies on defaultRootPath being declared above. Static
	/// fields initialize in textual order, and moving this line above line 16 would make Replace
	/// get a null old value and throw. The {0}, {1} and {2} placeholders survive for a later
	/// string.Format.
	/// </summary>
	public static string resourcePath = "{0}/lovebeatm/{1}/packresource/{2}".Replace(defaultRootPath, Version.RootPath);// 리소스 파일들의 저장된 패스.
	public static string startLoadCRC = "startloadcrc.bytes";
	public static string fileCRC = "filecrc.bytes";
	public static string binaryTableFile = "binarytable.unity3d";// 테이블 파일들.
	public static string normalBundlePathFile = "normalbundlepath.bytes";	// 일반번들 bundlepath파일
	public static string animationBundlePathFile = "animationbundlepath.bytes";
	/// <summary>
	/// The trailing slash is part of the value, so callers append a file name directly without
	/// adding a separator.
	/// </summary>
	public static string animationPath = "animation/";	// 본 경로 안에 애니메이션 폴더까지
	public static string partsPath = "parts/";
	public static string fileTable = "fileinfoTable";
	public static string Abusivelang = "abusivelang";	// 비속어 정보
	public static string Abusivename = "abusivename";	// 비속어 이름 정보
	public static string Anitable = "anitable";		//Animation path, name pair
	public static string Anitable_normal = "anitable_normal";//노말이미지용 anitable
	public static string ItemAniamtionTable = "itemanimationtable";
	public static string ItemDualRideAniamtionTable = "itemdualrideanimationtable";
	/// <summary>
	/// Each member's name equals its table file name, and the values run 0 to 5 with no gaps so
	/// they can index DanceTables.
	/// </summary>
	public enum DanceType : int {
		dancetable_69 = 0,
		dancetable_87 = 1,
		dancetable_106 = 2,
		dancetable_128 = 3,
		dancetable_155 = 4,
		dancetable_192 = 5,
	}
	/// <summary>
	/// Element order must match the DanceType values, so that DanceTables[(int)type] gives the name
	/// of the same member. For example, dancetable_128 = 3 selects index 3, "dancetable_128".
	/// Adding a member means appending at the same position in both places.
	/// </summary>
	public static string[] DanceTables = {"dancetable_69","dancetable_87","dancetable_106","dancetable_128","dancetable_155","dancetable_192"};
	public static string Dance_ready = "dancetable_ready";
	public static string Dance_fail = "dancetable_fail";
	public static string Dance_rank = "dancetable_rank";
	public static string Dance_smtb = "dancetable_smtb";
	public static string Dance_bomb = "dancetable_bomb";
	public static string Dance_abtable = "danceabtable";
	public static string Attendancetable = "attendancetable";
	public static string TitleTable = "titletable";
	public static string CouplePoseTable = "coupleposetable";
	public static string LevelTable = "leveltable";
	public static string FamLevelTable = "famleveltable";
	public static string CoupleLevelTable = "tbl_couple_level";
	public static string CoupleLoveTextTable = "couple_lovetext";
	public static string Challenge_DJ_Table = "tbl_challenge_dj";
	public static string Challenge_Table = "tbl_challenge";
	public static string EmotionAnimation_Table = "emotionanimationtable";
	public static string FacialAniTable_Premium = "facialanitable_premium";
	public static string RideFacialAni = "ridefaceanitable";
	public static string FacialAniTable = "facialanitable";		// 감정표현에 쓰는 애니메이션 패스 정보.
	public static string EmotionTable = "emotiontable";			// 감정표현에 쓰는 테이블 매칭.
	/// <summary>
	/// This holds the same string as Abusivelang. Both names point to one file, so a rename must
	/// change both to keep them in agreement.
	/// </summary>
	public static string AbusiveLang = "abusivelang";	// 비속어 정보
	/// <summary>
	/// This holds the same string as Abusivename and is kept in step with it in the same way.
	/// </summary>
	public static string AbusiveName = "abusivename";	// 비속어 이름 정보
	public static string Keynotetable_classic = "keynotetable_classic";		//곡정보+기본패턴정보
	public static string MissionTable = "missiontable";		// 미션 목록 테이블
	public static string KeyPattern = "keypatterntable_4key";
	public static string CouponTable = "tbl_item_discountcoupon";
	// >> 디자인 아이템
	public static string Design_Item = "tbl_item_design_item";
	public static string Design_Attr = "tbl_item_design_attr";
	public static string Design_Reward = "tbl_item_design_reward";
	// << 디자인 아이템
	public static string BluePrintTable = "blueprinttable";
	public static string ItemMaterial = "tbl_item_material";
	public static string CoupleItemTable = "lbm_itemtable_couple";
	public static string FamItemTable = "lbm_itemtable_fam";
	// >> randombox
	public static string RandomBoxTable = "randomboxtable";
	public static string PackageBoxTable = "packageboxtable";
	// << randombox
	public static string TextTable_Option = "texttable_option";//셋팅을 위한 텍스트 테이블.
	public static string QuestTable = "questtable";//미션 테이블.
	public static string MusicInfo_Classic = "musiclisttable_classic";//곡정보+기본패턴정보
	public static string MusicListTable_Bubble = "musiclisttable_bubble";
	public static string DeviceLatency = "deviceaudiolatency";	// 단말별 사운드 딜레이
	public static string PartsItemTable = "lbm_itemtable";
	public static string PartsAccItemTable = "lbm_itemtable_acc";
	public static string PartsSetItemTable = "lbm_itemtable_set";	// 세트
	public static string PartsFaceItemTable = "lbm_itemtable_face";	// 얼굴
	public static string FaceModel = "facemodeltable";
	public static string PartsGeneralItemTable = "lbm_generalitemtable";	// 일반
	// >> 공지
	public static string NoticeTextureTable_Large = "notice_largetexturetable";
	public static string NoticeTextureTable_Small = "notice_smalltexturetable";
	// << 공지
	public static string UITable = "uitable";
	public static string ParticleTable = "particletable";
	public static string MusicListTable_Base = "musiclisttable_base";//기본곡정보
	public static string StageTable = "stagetable";			// 맵리스트 테이블.
	public static string TextTable = "texttable";
	public static string WaitingRoomTable = "waitingroomtable";		// 대기실 체형정보.
	public static string SharedTextureTable = "sharedtexture";		// Shared텍스쳐 레이아웃
	public static string BalloonTable = "balloontable";		// 말풍선 테이블
	public static string ModeTable = "modeinfo";
	public static string CashTable = "cashtable";
	/// <summary>
	/// The capital G is part of the name. It must match the stored file's casing exactly wherever
	/// lookups are case-sensitive.
	/// </summary>
	public static string CashTable_Genius = "cashtable_Genius";
	public static string InventorySlotData = "inventoryslottable";
	public static string LoadingToolTip = "loadingtooltip";
	public static string WaitingRoomName = "waitingroomname";
	public static string WaitingRoomName_Quiz = "waitingroomname_quiz";
	/// <summary>
	/// 그룹으로 묶은 애니 정보.
	/// </summary>
	public static string GroupAniInfoTable = "groupanitable";
	public static string TextureTable = "texturetable";		// 아이템 텍스쳐테이블.
	public static string CollectionTable = "collection_info";
	// >> 한정판 아이템
	public static string LimitedTable = "tbl_limiteditem";
	public static string MagicCloset_Rare = "tbl_magiccloset_rare";
	public static string MagicCloset_Grade = "tbl_magiccloset_grade";
	public static string SelectboxTable = "selectboxtable";
	public static string Dancetable_meeting = "dancetable_meeting";
	public static string Rotation_mode = "rotation_mode";
	public static string Rareanitalbe = "rareanitable";
	public static string Specialchar = "specialchar";
	/// <summary>
	/// 좀비댄스
	/// </summary>
	public static string Dancetable_zombie = "dancetable_zombie";
	/// <summary>
	/// 프로필 테이블
	/// </summary>
	public static string ProfileItemTable = "lbm_itemtable_profile";
	public static string FamProfileItemTable = "lbm_itemtable_famprofile";
	public static string BroochTable = "broochtable";
	/// <summary>
	/// 버블 IQ 타워 테이블
	/// </summary>
	public static string IQTowerTable = "iqtowertable";

	// >> 퀴즈 테이블
	public static string QuizTable = "quizTable";
	// <<
	/// <summary>
	/// IQ타워 보상 테이블
	/// </summary>
	public static string IQTowerRewardTable = "tbl_reward_iq";
	/// <summary>
	///  퀴즈 찬스 테이블
	/// </summary>
	public static string QuizChanceTable = "tbl_quiz_chance";
	/// <summary>
	///  퀴즈 보상 테이블
	/// </summary>
	public static string QuizRewardTable = "tbl_quiz_gameresult_gold";
	
	// >> 쥬얼 노드
	public static string JewelTable = "jeweltable";
	// << 쥬얼 노드

    // << 일시적 아이템 추가 
    public static string temp_testitemlist = "temp_testitemlist";

	// 싱크 튜토리얼
	public static string TutorialSync = "tutorialsync";
	// 버블 튜토리얼
	public static string TutorialBubble = "tutorialbubble";

	public static string TutorialClassic = "tutorialclassic";

	// >> 개편된 클래식 튜토리얼 관련 테이블
	public static string Classic_Tutorial = "classic_tutorial";
	// << 개편된 클래식 튜토리얼 관련 테이블


	// >> 태국, 베트남어 추가에 따른 테이블
	public static string TextTable_th = "texttable_th";
	public static string TextTable_vi = "texttable_vi";
	
	public static string UITable_th = "uitable_th";
	public static string UITable_vi = "uitable_vi";	
	
	public static string TutorialBubble_th = "tutorialbubble_th";
	public static string TutorialBubble_vi = "tutorialbubble_vi";

	public static string TutorialClassic_th = "tutorialclassic_th";
	public static string TutorialClassic_vi = "tutorialclassic_vi";
	//  << 태국, 베트남어 추가에 따른 테이블
}
