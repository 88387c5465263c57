/*
 * Downloads one asset bundle of serialized game data tables and turns each table into a static
 * dictionary, list or array. The rest of the game reads these through static properties and lookup
 * helpers. BinaryDataRead runs as a coroutine: it fetches the bundle by version and CRC, keeps it
 * in assetBundleBinary, then starts each BinaryLoad_ coroutine one after another. Each loader
 * pulls a TextAsset out of the bundle, deserializes its bytes with BinaryFormatter, assigns the
 * result to its field and calls TableCount, which advances the login screen's progress label.
 * Every table is null until its loader has run, so the accessors and Get helpers may only be used
 * after BinaryDataRead finishes; the bundle is unloaded at the end, leaving only the deserialized
 * objects.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// The instance is needed because BinaryDataRead starts the loaders through StartCoroutine. Every
/// table lives in a static field, so loaded data is shared by all code and survives independently
/// of the instance that ran the load.
/// </summary>
public class BinaryDataReader : Singleton<BinaryDataReader>
{
	private static string binPath = "file:///" + Application.dataPath + "/AssetData/BIN/";
	private static string bin_ext = ".bytes";

	#region public declares

	#region IQTowerInfo

	/// <summary>
	/// Each table field stays null until its BinaryLoad_ coroutine assigns it. The paired public
	/// property hands out this same object rather than a copy, so a caller that adds or removes
	/// entries changes the table every other reader sees.
	/// </summary>
	private static Dictionary<int, IQTOERINFO> dicIQTowerInfo;
	public static Dictionary<int, IQTOERINFO> IQTowerInfo { get { return dicIQTowerInfo; } }

	/// <summary>
	/// Quiz, IQ tower reward, quiz chance and quiz reward tables all use int keys taken as they are
	/// stored in their assets; they are filled by five consecutive loaders near the end of
	/// BinaryDataRead.
	/// </summary>
	private static Dictionary<int, QUIZDATA> dicQuizInfo;
	public static Dictionary<int, QUIZDATA> QuizInfo { get { return dicQuizInfo; } }

	private static Dictionary<int, IQTOWER_REWARD_DATA> dicIQTowerRewardInfo;
	public static Dictionary<int, IQTOWER_REWARD_DATA> IQTowerRewardInfo { get { return dicIQTowerRewardInfo; } }

	private static Dictionary<int, QUIZ_CHANCE_DATA> dicQuizChanceInfo;
	public static Dictionary<int, QUIZ_CHANCE_DATA> QuizChanceInfo { get { return dicQuizChanceInfo; } }

	private static Dictionary<int, QUIZ_REWARD_DATA> dicQuizRewardInfo;
	public static Dictionary<int, QUIZ_REWARD_DATA> QuizRewardInfo { get { return dicQuizRewardInfo; } }
	#endregion

	#region dicJewelTable

	/// <summary>
	/// Int-keyed jewel rows, assigned by BinaryLoad_JewelTable.
	/// </summary>
	private static Dictionary<int, JewelInfo> dicJewelTable;
	public static Dictionary<int, JewelInfo> JewelTable { get { return dicJewelTable; } }
	#endregion

	#region Normal charater animation table

	/// <summary>
	/// Keyed first by FIGURE, then by an animation name string. The cast in
	/// BinaryLoad_Anitable_Normal requires exactly this nested type in the serialized asset.
	/// </summary>
	private static Dictionary<FIGURE, Dictionary<string, CharacterAniInfo>> dicAnitable_normal;
	public static Dictionary<FIGURE, Dictionary<string, CharacterAniInfo>> Anitable_normal { get { return dicAnitable_normal; } }
	#endregion

	#region item animation

	/// <summary>
	/// Outer key is a string, middle key a FIGURE, inner key an animation name; the dual-ride table
	/// below inserts a DualRideAniType level between figure and name.
	/// </summary>
	private static Dictionary<string, Dictionary<FIGURE, Dictionary<string, CharacterAniInfo>>> dicItemAniTable;
	public static Dictionary<string, Dictionary<FIGURE, Dictionary<string, CharacterAniInfo>>> ItemAniTable { get { return dicItemAniTable; } }

	private static Dictionary<string, Dictionary<FIGURE, Dictionary<DualRideAniType, Dictionary<string, CharacterAniInfo>>>> dicDualRideItemAniTable;
	public static Dictionary<string, Dictionary<FIGURE, Dictionary<DualRideAniType, Dictionary<string, CharacterAniInfo>>>> ItemDualRideAniTable { get { return dicDualRideItemAniTable; } }
	#endregion

	#region Dance tables

	/// <summary>
	/// Fixed at six slots that BinaryLoad_DanceTable fills in index order from
	/// BinaryDataDefine.DanceTables. The slots are null until then, and the array object itself is
	/// never replaced, so a reference taken through DanceTables before loading still sees the
	/// loaded entries afterwards.
	/// </summary>
	private static Dictionary<DANCETYPE, List<DanceInfo>>[] dicDanceTables = new Dictionary<DANCETYPE, List<DanceInfo>>[6];
	public static Dictionary<DANCETYPE, List<DanceInfo>>[] DanceTables { get { return dicDanceTables; } }
	
	/// <summary>
	/// Male and female ready dances come from a single asset holding two serialized dictionaries
	/// back to back; BinaryLoad_Dance_GenderTable reads the male one first.
	/// </summary>
	private static Dictionary<DANCETYPE, List<DanceInfo>>	dicMaleDance;
	public static Dictionary<DANCETYPE, List<DanceInfo>> MaleDance { get { return dicMaleDance; } }

	private static Dictionary<DANCETYPE, List<DanceInfo>>	dicFemaleDance;
	public static Dictionary<DANCETYPE, List<DanceInfo>> FemaleDance { get { return dicFemaleDance; } }
	/// <summary>
	/// The fail, rank, SMTB, bomb, meeting and zombie tables map a DANCETYPE to exactly one
	/// DanceInfo per FIGURE, unlike the list-valued tables above that can hold several dances per
	/// type.
	/// </summary>
	private static Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>> dicFaildance;
	public static Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>> Faildance { get { return dicFaildance; } }
	private static Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>> dicRankdance;
	public static Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>> Rankdance { get { return dicRankdance; } }
	private static Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>> dicSMTBdance;
	public static Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>> SMTBdance { get { return dicSMTBdance; } }

	private static Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>> dicBombDance;
	public static Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>> BombDance { get { return dicBombDance; } }

	private static Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>> dicMeetingDance;
	public static Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>> MeetingDance { get { return dicMeetingDance; } }
	#endregion

	#region Dance length
	/// <summary>
	/// Maps a string key to a float length; filled from the Dance_abtable asset.
	/// </summary>
	private static Dictionary<string, float> dicDanceLengthList;
	public static Dictionary<string, float> DanceLengthList { get { return dicDanceLengthList; } }
	#endregion

	#region AttandanceList

	/// <summary>
	/// Keyed by System.DayOfWeek, so the serialized table must store its keys as that enum for the
	/// cast in BinaryLoad_AttandenceTable to succeed.
	/// </summary>
	private static Dictionary<DayOfWeek, AttendanceInfo> dicAttandanceList;
	public static Dictionary<DayOfWeek, AttendanceInfo> AttandanceList { get { return dicAttandanceList; } }
	#endregion

	#region TitleInfo
	private static Dictionary<int, TitleInfo>	dicTitleList;
	public static Dictionary<int, TitleInfo> TitleList	{ get { return dicTitleList; } }
	#endregion

	#region coupleposelist
	/// <summary>
	/// Each string key leads to a list of pose entries, so one key can carry several poses.
	/// </summary>
	private static Dictionary<string, List<CouplePoseAniInfo>> dicCoupleposeList;
	public static Dictionary<string, List<CouplePoseAniInfo>> CoupleposeList { get { return dicCoupleposeList; } }
	#endregion

	#region rare
	/// <summary>
	/// One RareInfo per FIGURE, read from the MagicCloset_Rare asset.
	/// </summary>
	private static Dictionary<FIGURE, RareInfo> dicRareID;
	public static Dictionary<FIGURE, RareInfo> RareID { get { return dicRareID; } }
	#endregion

	#region zombie
	private static Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>> dicZombieDance;
	public static Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>> ZombieDance { get { return dicZombieDance; } }
	#endregion

	#region GameMode

	/// <summary>
	/// A plain list whose order is the order stored in the Rotation_mode asset.
	/// </summary>
	private static List<RotationGameMode> listRotationMode;
	public static List<RotationGameMode> RotationMode { get { return listRotationMode; } }
	#endregion

	#region DJ


	/// <summary>
	/// Holds UserInfo objects built from the serialized SpecialChar entries, not the entries
	/// themselves; the int keys are kept as they appear in the asset.
	/// </summary>
	private static Dictionary<int, UserInfo> dicSpecialChar;
	public static Dictionary<int, UserInfo> SpecialChar { get { return dicSpecialChar; } }
	#endregion

	#region TestItemList

	private static List<ItemTableClass> listTestItemList;
	public static List<ItemTableClass> TestItemList { get { return listTestItemList; } }
	#endregion

	#region RareAniInfo
	/// <summary>
	/// Keyed by a string, then FIGURE, ending in a list of RareAniInfo; assigned by
	/// BinaryLoad_Rareanitalbe.
	/// </summary>
	private static Dictionary<string, Dictionary<FIGURE, List<RareAniInfo>>> dicRareAniTable;
	public static Dictionary<string, Dictionary<FIGURE, List<RareAniInfo>>> RareAniTable { get { return dicRareAniTable; } }
	#endregion

	#region Rare
	/// <summary>
	/// Deserialized as a List&lt;int&gt; and copied into this array once at load time.
	/// </summary>
	private static int[] arrRareGrade;
	public static int[] RareGrade { get { return arrRareGrade; } }

	#endregion

	#region LevelTable

	/// <summary>
	/// Maps a level number to an experience value. Only GetExp and GetMaxExp read it, so there is
	/// no property exposing the dictionary itself.
	/// </summary>
	private static Dictionary<int, int> dicLevelTable;

	/// <summary>
	/// Returns -1 instead of throwing when the level has no row, so callers must treat -1 as
	/// absent: if the table holds levels 1 to 50, GetExp(51) returns -1 while GetExp(10) returns
	/// the stored value for 10. The table must already be loaded, or ContainsKey runs on a null
	/// reference.
	/// </summary>
	public static int GetExp( int level )
	{
		if ( dicLevelTable.ContainsKey( level ) == false )
		{
			return -1;
		}

		return dicLevelTable[level];
	}

	/// <summary>
	/// Looks up the key equal to Count - 1, so it yields the last level's value when the keys run
	/// from 0 to Count - 1: with 100 rows keyed 0..99 it reads key 99. If no row has that key, the
	/// indexer throws KeyNotFoundException rather than returning -1 as GetExp does.
	/// </summary>
	public static int GetMaxExp()
	{
		return dicLevelTable[dicLevelTable.Count-1];
	}
	#endregion

	#region FamLevelTable

	private static Dictionary<int, int> dicFamLevelTable;

	/// <summary>
	/// Same contract as GetExp over the fam level table: -1 for a missing level, the stored value
	/// otherwise.
	/// </summary>
	public static int GetFamExp(int level)
	{
		if (dicFamLevelTable.ContainsKey(level) == false)
		{
			return -1;
		}

		return dicFamLevelTable[level];
	}

	/// <summary>
	/// Same Count - 1 lookup as GetMaxExp; with 30 rows keyed 0..29 it reads key 29.
	/// </summary>
	public static int GetFamMaxExp()
	{
		return dicFamLevelTable[dicFamLevelTable.Count - 1];
	}
	#endregion

	#region CoupleLevelTable

	/// <summary>
	/// Built from a List&lt;int&gt; at load time, so an index here is the position in the
	/// serialized list.
	/// </summary>
	private static int[] vecCoupleLevelTable;
	public static int[] CoupleLevelTable { get {return vecCoupleLevelTable;} }

	/// <summary>
	/// Reads the last element; an empty table makes Length - 1 equal -1 and the access throws
	/// IndexOutOfRangeException.
	/// </summary>
	public static int GetCoupleMaxExp()
	{
		return vecCoupleLevelTable[vecCoupleLevelTable.Length-1];
	}
	#endregion

	#region CoupleLoveTextTable

	/// <summary>
	/// Two int keys lead to a TextFormatType; both levels come straight from the serialized asset.
	/// </summary>
	private static Dictionary<int, Dictionary<int, TextFormatType>> dicCoupleLoveTextTable;
	public static Dictionary<int, Dictionary<int, TextFormatType>> CoupleLoveTextTable { get { return dicCoupleLoveTextTable; } }
	#endregion

	#region DJTable

	/// <summary>
	/// Keyed by DJ id and filled from the Challenge_DJ_Table asset; read only through GetDJInfo and
	/// ReadDJInfo.
	/// </summary>
	private static Dictionary<int, DJInfo> dicDJInfoTable;

	/// <summary>
	/// For an unknown id this shows an error popup with the id appended and returns a newly
	/// constructed DJInfo, so callers always receive an object but must not assume it carries table
	/// data.
	/// </summary>
	public static DJInfo GetDJInfo( int id )
	{
		if ( dicDJInfoTable.ContainsKey( id ) == false )
		{
			ErrorPopup.Popup( "요청하신 DJ의 정보를 찾을 수 없습니다." + id );
			return new DJInfo();
		}

		return dicDJInfoTable[id];
	}

	/// <summary>
	/// Projects every DJ entry into a UserInfo, copying figure, nickname, gender and the costume
	/// part ids. The result has exactly dicDJInfoTable.Count slots, filled in the dictionary's
	/// enumeration order, so index i is not tied to any particular DJ id.
	/// </summary>
	public static UserInfo[] ReadDJInfo()
	{
		UserInfo[] arrUserInfo = new UserInfo[dicDJInfoTable.Count];

		int i = 0;
		foreach ( var data in dicDJInfoTable )
		{
			// A new UserInfo per DJ keeps the entries independent; any UserInfo field not copied
			// below keeps its default.
			UserInfo temp = new UserInfo();

			temp.Figure = data.Value.Costume.m_Figure;
			temp.NickName = data.Value.DJ_Name;
			temp.Face = data.Value.Costume.m_Face;
			temp.Hair = data.Value.Costume.m_Hair;
			temp.Tunic = data.Value.Costume.m_Tunic;
			temp.Shoes = data.Value.Costume.m_Shoes;
			temp.Pants = data.Value.Costume.m_Pants;
			temp.Set = data.Value.Costume.m_Set;
			temp.Gender = data.Value.Gender;

			arrUserInfo[i] = temp;

			++i;
		}

		return arrUserInfo;
	}
	#endregion

	#region ChallengeTable
	/// <summary>
	/// Each entry carries a male and a female ChallengeReward, chosen between by
	/// GetChallengeReward.
	/// </summary>
	private static Dictionary<int, ChallengeReward_Couple> dicChallengeRewardTable;

	/// <summary>
	/// Returns null in two cases: an unknown type, which also raises an error popup, and a gender
	/// other than MALE or FEMALE, which returns without any popup. For a known type with
	/// GENDER.FEMALE the entry's femaleinfo is returned.
	/// </summary>
	public static ChallengeReward GetChallengeReward( GENDER gender ,int type )
	{
		if ( dicChallengeRewardTable.ContainsKey( type ) == false )
		{
			ErrorPopup.Popup( "도전 정보를 찾을 수 없습니다." + type );
			return null;
		}

		if ( gender == GENDER.MALE ) 
		{
			return dicChallengeRewardTable[type].maleinfo;
		}
		else if ( gender == GENDER.FEMALE )
		{
			return dicChallengeRewardTable[type].femaleinfo;
		}

		return null;
	}
	#endregion

	#region EmotionAnimationTable

	private static Dictionary<FIGURE, Dictionary<string, EmotionAniInfo>> dicEmotionAnimationTable;
	public static Dictionary<FIGURE, Dictionary<string, EmotionAniInfo>> EmotionAnimationTable { get { return dicEmotionAnimationTable; } }
	#endregion

	#region EmotionAnimationTable

	/// <summary>
	/// The plain and premium facial tables share one shape: animation key string, then FIGURE, then
	/// a list of FacialAnimation entries.
	/// </summary>
	private static Dictionary<string, Dictionary<FIGURE, List<FacialAnimation>>> dicFacialAniTable;
	public static Dictionary<string, Dictionary<FIGURE, List<FacialAnimation>>> FacialAniTable { get { return dicFacialAniTable; } }

	private static Dictionary<string, Dictionary<FIGURE, List<FacialAnimation>>> dicFacialAniTable_Premium;
	public static Dictionary<string, Dictionary<FIGURE, List<FacialAnimation>>> FacialAniTable_Premium { get { return dicFacialAniTable_Premium; } }

	/// <summary>
	/// The ride facial table uses a second string key where the other facial tables use FIGURE.
	/// </summary>
	private static Dictionary<string, Dictionary<string, List<FacialAnimation>>> dicRideFacialAni;
	public static Dictionary<string, Dictionary<string, List<FacialAnimation>>> RideFacialAni { get { return dicRideFacialAni; } }
	#endregion

	#region EmotionTable

	private static Dictionary<int, EmotionInfo> dicEmotionTable;
	public static Dictionary<int, EmotionInfo> EmotionTable { get { return dicEmotionTable; } }
	#endregion

	#region GroupEmotionTable

	private static Dictionary<int, GroupAniInfo> dicGroupEmotionTable;
	public static Dictionary<int, GroupAniInfo> GroupEmotionTable { get { return dicGroupEmotionTable; } }
	#endregion

	#region Abusivelang

	private static List<string> listAbusiveLang;
	public static List<string> AbusiveLang { get { return listAbusiveLang; } }
	#endregion

	#region AbusiveName

	private static List<string> listAbusiveName;
	public static List<string> AbusiveName { get { return listAbusiveName; } }
	#endregion

	#region Keynote

	private static Dictionary<int, Keynote_Classic> dicKeynote_Classic;
	/// <summary>
	/// Returns the classic keynote for a music id; when the id is absent it shows an error popup
	/// containing the id and returns null, so callers must check the result.
	/// </summary>
	public static Keynote_Classic GetKeynoteClassic( int musicid )
	{
		if ( dicKeynote_Classic.ContainsKey( musicid ) )
		{
			return dicKeynote_Classic[musicid];
		}

		ErrorPopup.Popup( "요청하신 키노트 정보를 찾을 수 없습니다. ("+ musicid + ")" );

		return null;
	}
	#endregion

	#region MissionTable

	/// <summary>
	/// Each int key maps to an int array read as is from the MissionTable asset.
	/// </summary>
	private static Dictionary<int, int[]> dicMissionTable;
	public static Dictionary<int, int[]> MissionTable { get { return dicMissionTable; } }
	#endregion

	#region KeyPattern

	/// <summary>
	/// Outer key is the pattern id; GetKeyPattern returns the inner dictionary as stored.
	/// </summary>
	private static Dictionary<int, Dictionary<int, List<KeyPattern_Classic>>> dicKeyPattern;
	/// <summary>
	/// Indexes directly with no presence check, so an unknown patternID throws KeyNotFoundException
	/// rather than returning null.
	/// </summary>
	public static Dictionary<int, List<KeyPattern_Classic>> GetKeyPattern( int patternID )
	{
		return dicKeyPattern[patternID];
	}
	#endregion

	#region Classic_Tutorial

	private static Dictionary<int, Keynote_Classic> dicClassic_Tutorial;
	/// <summary>
	/// Same lookup as GetKeynoteClassic over the tutorial keynotes: error popup and null for a
	/// missing id.
	/// </summary>
	public static Keynote_Classic GetClassic_Tutorial( int tutorialID )
	{
		if ( dicClassic_Tutorial.ContainsKey( tutorialID ) )
		{
			return dicClassic_Tutorial[tutorialID];
		}

		ErrorPopup.Popup( "요청하신 튜토리얼 정보를 찾을 수 없습니다. ("+ tutorialID + ")" );

		return null;
	}
	#endregion
	#region CountTable

	private static Dictionary<int, CouponTableInfo> dicCouponTable;
	public static Dictionary<int, CouponTableInfo> CouponTable { get { return dicCouponTable; } }
	#endregion

	#region 설계서 테이블

	private static Dictionary<int, BlueprintInfo> dicBluePrintTable;
	public static Dictionary<int, BlueprintInfo> BluePrintTable { get { return dicBluePrintTable; } }

	#endregion

	#region 생성재료 테이블

	private static Dictionary<int, MaterialInfo> dicMaterialTable;
	public static Dictionary<int, MaterialInfo> MaterialTable { get { return dicMaterialTable; } }

	#endregion

	#region 커플 아이템 테이블

	private static Dictionary<int, CoupleInfo> dicCoupleItemTable;
	public static Dictionary<int, CoupleInfo> CoupleItemTable { get { return dicCoupleItemTable; } }

	#endregion

	#region 가족 아이템 테이블

	private static Dictionary<int, FamItemInfo> dicFamItemTable;
	public static Dictionary<int, FamItemInfo> FamItemTable { get { return dicFamItemTable; } }

	#endregion

	#region Randombox
	/// <summary>
	/// Raw box rows as deserialized; GetRandombox never returns these directly but converts them
	/// through BinaryDataXmlLoadCustom.BoxItemInfo_SetGender.
	/// </summary>
	private static Dictionary<int, List<BoxItemInfo_Couple>> dicRandomboxTable;
	/// <summary>
	/// Cache for the converted table, built on first use and reused afterwards.
	/// </summary>
	private static Dictionary<int, List<BoxItemInfo>>		dicRandomboxTable_Gender = null;
	/// <summary>
	/// The first call converts the whole raw table and stores the result; every later call reads
	/// only the cache, which therefore reflects dicRandomboxTable as it stood at that first call.
	/// An id missing from the converted table throws KeyNotFoundException, and calling before
	/// BinaryLoad_RandomboxTable has run hands a null table to the converter.
	/// </summary>
	public static List<BoxItemInfo> GetRandombox( int id )
	{
		if ( dicRandomboxTable_Gender == null )
		{
			dicRandomboxTable_Gender = BinaryDataXmlLoadCustom.BoxItemInfo_SetGender( dicRandomboxTable );
		}
		return dicRandomboxTable_Gender[id];
	}
	#endregion

	#region Packagebox
	private static Dictionary<int, List<BoxItemInfo_Couple>> dicPackageboxTable;
	private static Dictionary<int, List<BoxItemInfo>> dicPackageboxTable_Gender = null;

	/// <summary>
	/// Same lazy convert-and-cache scheme as GetRandombox, over the package box rows.
	/// </summary>
	public static List<BoxItemInfo> GetPackageboxTable( int id )
	{
		if ( dicPackageboxTable_Gender == null )
		{
			dicPackageboxTable_Gender = BinaryDataXmlLoadCustom.BoxItemInfo_SetGender( dicPackageboxTable );
		}
		return dicPackageboxTable_Gender[id];
	}
	#endregion

	#region Selectbox
	private static Dictionary<int, List<BoxItemInfo_Couple>> dicSelectBoxTable;
	private static Dictionary<int, List<BoxItemInfo>>	dicSelectBoxTable_Gender = null;

	/// <summary>
	/// Same lazy convert-and-cache scheme, over the select box rows.
	/// </summary>
	public static List<BoxItemInfo> GetSelectBoxTable( int id )
	{
		if ( dicSelectBoxTable_Gender == null )
		{
			dicSelectBoxTable_Gender = BinaryDataXmlLoadCustom.BoxItemInfo_SetGender( dicSelectBoxTable );
		}
		return dicSelectBoxTable_Gender[id];
	}
	#endregion

	#region TextTable_Option
	/// <summary>
	/// Titles and texts come from one asset holding two string arrays in sequence, read title array
	/// first and text array second.
	/// </summary>
	private static string[] listTitleTable_Option;
	public static string[] TitleTable_Option { get { return listTitleTable_Option; } }

	private static string[] listTextTable_Option;
	public static string[] TextTable_Option { get { return listTextTable_Option; } }
	#endregion

	#region dicQuestInfo

	private static Dictionary<int, QuestInfo> dicQuestInfo;
	public static Dictionary<int, QuestInfo> QuestInfo { get { return dicQuestInfo; } }

	#endregion

	#region MusicInfo

	/// <summary>
	/// Two separate music tables, one per asset, both keyed by int.
	/// </summary>
	private static Dictionary<int, MusicInfo> dicMusicInfo_TableClassic;
	public static Dictionary<int, MusicInfo> MusicInfo_TableClassic { get { return dicMusicInfo_TableClassic; } }

	private static Dictionary<int, MusicInfo> dicMusicInfo_TableBubble;
	public static Dictionary<int, MusicInfo> MusicInfo_TableBubble { get { return dicMusicInfo_TableBubble; } }
	#endregion

	#region DeviceLatency

	/// <summary>
	/// Outer key is the device model, inner key the OS version string, value the latency.
	/// </summary>
	private static Dictionary<string, Dictionary<string, int>> dicDeviceLatency;

	/// <summary>
	/// Both keys must match exactly for a hit. A model stored only with OS version "9" returns 0
	/// with exist false when asked for "10". Because exist is cleared before the lookup, it is
	/// false on every miss, which lets callers tell a stored 0 from a missing row.
	/// </summary>
	public static int GetDeviceLatency( string deviceModel, string osVersion, out bool exist )
	{
		exist = false;
		if ( dicDeviceLatency.ContainsKey( deviceModel ) && dicDeviceLatency[deviceModel].ContainsKey( osVersion ) )
		{
			exist = true;
			return dicDeviceLatency[deviceModel][osVersion];
		}

		return 0;
	}
	#endregion

	#region PartsItem

	private static Dictionary<int, PartsInfo> dicPartsInfo;
	public static Dictionary<int, PartsInfo> PartsInfo { get { return dicPartsInfo; } }

	private static Dictionary<int, AccessoryInfo> dicAccInfos;
	public static Dictionary<int, AccessoryInfo> AccInfos { get { return dicAccInfos; } }

	private static Dictionary<int, SetInfo> dicSetInfos;
	public static Dictionary<int, SetInfo> SetInfos { get { return dicSetInfos; } }

	/// <summary>
	/// Each string key maps to an array of ABInfo_Face entries rather than a single one.
	/// </summary>
	private static Dictionary<string, ABInfo_Face[]> dicFaceInfos;
	public static Dictionary<string, ABInfo_Face[]> FaceInfos { get { return dicFaceInfos; } }

	private static Dictionary<string, ABInfo> dicFaceModel;
	public static Dictionary<string, ABInfo> FaceModel { get { return dicFaceModel; } }

	private static Dictionary<int, GeneralInfo> dicGeneralInfos;
	public static Dictionary<int, GeneralInfo> GeneralInfos { get { return dicGeneralInfos; } }

	/// <summary>
	/// Filled from the same CoupleItemTable asset as dicCoupleItemTable, but by its own
	/// deserialization.
	/// </summary>
	private static Dictionary<int, CoupleInfo> dicCoupleInfos;
	public static Dictionary<int, CoupleInfo> CoupleInfos { get { return dicCoupleInfos; } }
	#endregion

	#region NoticeTexture

	/// <summary>
	/// Deserialized as a List&lt;ABInfo&gt; and copied into an array, like the small notice table
	/// below.
	/// </summary>
	private static ABInfo[] listNoticeLarge;
	public static ABInfo[] NoticeLarge { get { return listNoticeLarge; } }

	private static ABInfo[] listNoticeSmall;
	public static ABInfo[] NoticeSmall { get { return listNoticeSmall; } }
	#endregion

	#region UITable

	private static Dictionary<string, ABInfo> dicUITable;
	public static Dictionary<string, ABInfo> UITable { get { return dicUITable; } }
	#endregion

	#region ParticleTable

	private static Dictionary<string, ABInfo> dicParticleTable;
	public static Dictionary<string, ABInfo> ParticleTable { get { return dicParticleTable; } }
	#endregion

	#region SongList

	/// <summary>
	/// Holds only songs whose Mode is Default or Genius; BinaryLoad_MusicListTable_Base filters the
	/// asset before storing it.
	/// </summary>
	private static Dictionary<string, MusicBaseInfo> dicMusicListTable_Base;
	public static Dictionary<string, MusicBaseInfo> MusicListTable_Base { get { return dicMusicListTable_Base; } }
	#endregion

	#region StageTable

	private static Dictionary<int, STAGEINFO> dicStageinfoTable;
	public static Dictionary<int, STAGEINFO> StageinfoTable { get { return dicStageinfoTable; } }
	#endregion

	#region TextTable

	private static Dictionary<int, string> dicTextTable;
	public static Dictionary<int, string> TextTable { get { return dicTextTable; } }
	#endregion

	#region WaitingRoomTable

	private static Dictionary<int, WR_INFO> dicWaitingRoomInfo;
	public static Dictionary<int, WR_INFO> WaitingRoomInfo { get { return dicWaitingRoomInfo; } }
	#endregion

	#region SharedTextureTable

	private static Dictionary<string, ABInfo> dicSharedTextureInfo;
	public static Dictionary<string, ABInfo> SharedTextureInfo { get { return dicSharedTextureInfo; } }
	#endregion

	#region BalloonTable

	private static Dictionary<int, BalloonInfo> dicBalloonTable;
	public static Dictionary<int, BalloonInfo> BalloonTable { get { return dicBalloonTable; } }
	#endregion

	#region ModeTable

	/// <summary>
	/// Keyed by the GAMEMODE enum, so the serialized keys must be of that enum type.
	/// </summary>
	private static Dictionary<GAMEMODE, MODEINFO> dicModeTable;
	public static Dictionary<GAMEMODE, MODEINFO> ModeTable { get { return dicModeTable; } }
	#endregion

	#region CashData

	/// <summary>
	/// Deserialized as a List&lt;CashData&gt; from the CashTable_Genius asset and copied into an
	/// array at load time.
	/// </summary>
	private static CashData[] listCashData;
	public static CashData[] CashData { get { return listCashData; } }
	#endregion

	#region InveotorySlot

	private static Dictionary<int, InveotorySlotTable> dicInvectorySlotTable;
	public static Dictionary<int, InveotorySlotTable> InvectorySlotTable { get { return dicInvectorySlotTable; } }
	#endregion

	#region LoadingToolTip

	/// <summary>
	/// Keyed by the int value of eLoadingSceneType, each entry an array of tooltip strings.
	/// </summary>
	private static Dictionary<int, string[]> dicLoadingToolTip;

	/// <summary>
	/// Casts the enum to int to form the key, so the serialized keys must match the enum's
	/// underlying values; a scene type without a row throws KeyNotFoundException.
	/// </summary>
	public static string[] GetLoadingToolTip( eLoadingSceneType id )
	{
		return dicLoadingToolTip[(int) id];
	}
	#endregion

	#region WaitingRoomName

	/// <summary>
	/// A general name table and a quiz name table, both assigned by BinaryLoad_WaitingRoomName.
	/// </summary>
	private static Dictionary<int, string> dicWaitingRoomName;
	private static Dictionary<int, string> dicWaitingRoomName_Quiz;

	/// <summary>
	/// Direct indexer lookup; an id without a name throws KeyNotFoundException.
	/// </summary>
	public static string GetWaitingRoomName( int id )
	{
		return dicWaitingRoomName[id];
	}

	public static string GetWaitingRoomName_Quiz( int id )
	{
		return dicWaitingRoomName_Quiz[id];
	}
	#endregion

	#region TutorialClassic

	private static List<TutorialManager.TutorialCommmentInfo> listTutorialClassic;
	public static List<TutorialManager.TutorialCommmentInfo> TutorialClassic { get { return listTutorialClassic; } }
	#endregion

	#region TutorialBubble

	private static List<TutorialManager.TutorialCommmentInfo> listTutorialBubble;
	public static List<TutorialManager.TutorialCommmentInfo> TutorialBubble { get { return listTutorialBubble; } }
	#endregion

	#region TutorialSync

	private static List<TutorialManager.TutorialCommmentInfo> listTutorialSync;
	public static List<TutorialManager.TutorialCommmentInfo> TutorialSync { get { return listTutorialSync; } }
	#endregion

	#region TextureTable

	private static Dictionary<int, ABInfo> listTextureTable;
	public static Dictionary<int, ABInfo> TextureTable { get { return listTextureTable; } }
	#endregion

	#region Collection
	/// <summary>
	/// Keys are uint, so lookups with an int id need a conversion first.
	/// </summary>
	private static Dictionary<uint, CollectionData> dicCollection;
	public static Dictionary<uint, CollectionData> Collection { get { return dicCollection; } }
	#endregion

	#region Limited
	private static List<LimitedSaleItemInfo> listLimitedItemInfo;
	public static List<LimitedSaleItemInfo> LimitedItemInfo { get { return listLimitedItemInfo; } }
	#endregion

	#region Brooch
	private static Dictionary<int, ABInfo> dicBroochTable;
	public static Dictionary<int, ABInfo> BroochTable { get { return dicBroochTable; } }
	#endregion

	#region Profile
	private static Dictionary<int, ProfileItemInfo> dicProfileItemInfo;
	public static Dictionary<int, ProfileItemInfo> ProfileItemInfo { get { return dicProfileItemInfo; } }
	#endregion

	private static Dictionary<int, FamProfileItemInfo> dicFamProfileItemInfo;
	public static Dictionary<int, FamProfileItemInfo> FamProfileItemInfo { get { return dicFamProfileItemInfo; } }


	#endregion

	#region Table Reader

	/// <summary>
	/// Number of progress steps counted so far; reset to 0 at the start of every BinaryDataRead,
	/// including the restart after a timeout.
	/// </summary>
	private static int loadingcount = 0;
	/// <summary>
	/// Divisor for the progress fraction; being float, loadingcount / maxcount is a float division,
	/// e.g. 41 / 83.0f ≈ 0.49 instead of integer 0.
	/// </summary>
	private static float maxcount = 83.0f;

	/// <summary>
	/// The bundle downloaded by BinaryDataRead. Every loader reads from it, so loaders may only run
	/// between its assignment and the Unload at the end of BinaryDataRead.
	/// </summary>
	private static AssetBundle assetBundleBinary = null;


	/// <summary>
	/// Advances the login screen's progress by one step. The LoginUI is searched for only while the
	/// cached reference is null; Unity's null comparison also treats a destroyed object as null, so
	/// a replaced login screen is found again. When no LoginUI exists the method returns before
	/// incrementing, so steps taken while the screen is absent are not counted.
	/// </summary>
	static private void TableCount()
	{
		if (m_LoginUI == null)
		{
			m_LoginUI = FindObjectOfType<LoginUI>();
			if (!m_LoginUI) return;

			// The label text is fetched only on the first successful lookup and reused for every
			// later step.
			m_LoadingText = LoginText.Inst.GetText(LoginTextEnum.Login_Str04);
		}
			
		++loadingcount;
		// Passes the fraction of counted steps; after 10 steps the value is 10 / 83 ≈ 0.12.
		m_LoginUI.SetLabel( m_LoadingText, loadingcount / maxcount );
	}

	public static void SetServerIP( string ip )
	{
		binPath = "http://" + ip + "/LoveBeatem/table_bin/";
	}


	/// <summary>
	/// Cached with m_LoginUI by TableCount so FindObjectOfType runs only when no login screen is
	/// held.
	/// </summary>
	private static string m_LoadingText = null;
	private static LoginUI m_LoginUI = null;

	/// <summary>
	/// Must be started with StartCoroutine on the instance, since it starts the loaders through
	/// StartCoroutine itself. Each loader is awaited, so they run strictly one after another. On a
	/// timeout the whole method restarts from the top; on any other download error it shows a
	/// popup, waits five seconds, disconnects and returns to the logo scene without loading any
	/// table.
	/// </summary>
	public IEnumerator BinaryDataRead()
	{
		loadingcount = 0;

		// The URL is built from BinaryDataDefine.resourcePath with the server's asset URL, the
		// platform folder and the bundle file name, then lower-cased as a whole, including the
		// host.
		string binarytablePath =
				string.Format( BinaryDataDefine.resourcePath, Server.Inst.AssetURL, BinaryDataDefine.os, BinaryDataDefine.binaryTableFile ).ToLower();

		// Version and CRC come from the server's bundle info, so the cached copy is reused only
		// while the version matches, and Unity rejects a download whose CRC differs.
		WWW www = WWW.LoadFromCacheOrDownload( binarytablePath, Singleton<BundleLoader>.Inst.GetServerBundleInfo( BinaryDataDefine.binaryTableFile ).version, Singleton<BundleLoader>.Inst.GetServerBundleInfo( BinaryDataDefine.binaryTableFile ).crc );
		yield return www;
		if ( www.error != null )
		{
			// Timeouts are recognised by a case-insensitive substring test on the error text; only
			// they lead to a retry.
			if ( www.error.ToLower().Contains( "timed out" ) )
			{
				// The retry runs a fresh copy of this coroutine and waits for it, then yield break
				// stops this copy from continuing with the failed request; each further timeout
				// nests one more coroutine.
				yield return StartCoroutine( BinaryDataRead() );
				yield break;
			}
			else
			{
				ErrorPopup.Popup( www.error + "\n startloadcrc 를 받는데 실패 하였습니다." );
				// The five-second wait keeps the popup on screen before the disconnect and scene
				// change.
				yield return new WaitForSeconds( 5f );

				NetworkManager.Inst.Disconnect();
				CustomFunction.GotoLogo();
				yield break;
			}
		}

		// Stored in the static field so the static loaders can reach the bundle without a
		// parameter.
		assetBundleBinary = www.assetBundle;


		// No loader reads another loader's table, so this order only decides the sequence in which
		// progress advances and frames pass; the order matters for the two loaders that read two
		// graphs from one stream only within each loader.
		yield return StartCoroutine( BinaryLoad_Anitable_Normal() );

		// BinaryLoad_DanceTable reports six progress steps, one per dance asset, while the others
		// report one each.
		yield return StartCoroutine( BinaryLoad_DanceTable() );
		yield return StartCoroutine( BinaryLoad_Dance_GenderTable() );
		yield return StartCoroutine( BinaryLoad_FailDanceTable() );
		yield return StartCoroutine( BinaryLoad_DanceTable_SMTB() );
		yield return StartCoroutine( BinaryLoad_DanceTable_Rank() );
		yield return StartCoroutine( BinaryLoad_DanceTable_Bobm() );
		yield return StartCoroutine( BinaryLoad_Dance_Length() );

		yield return StartCoroutine( BinaryLoad_AttandenceTable() );
		yield return StartCoroutine( BinaryLoad_TitleTable() );
		yield return StartCoroutine( BinaryLoad_CoupleposeTable() );
		yield return StartCoroutine( BinaryLoad_LevelTable() );
		yield return StartCoroutine( BinaryLoad_FamLevelTable() );
		yield return StartCoroutine( BinaryLoad_CoupleLevelTable() );

		yield return StartCoroutine( BinaryLoad_CoupleLoveTextTable() );

		yield return StartCoroutine( BinaryLoad_DJInfoTable() );

		yield return StartCoroutine( BinaryLoad_ChallengeTable() );

		yield return StartCoroutine( BinaryLoad_EmotionAnimationTable() );
		yield return StartCoroutine( BinaryLoad_FacialAniTable() );
		yield return StartCoroutine( BinaryLoad_FacialAniTable_Premium() );
		yield return StartCoroutine( BinaryLoad_RideFacialAni() );
		yield return StartCoroutine( BinaryLoad_EmotionTable() );
		yield return StartCoroutine( BinaryLoad_AbusiveLang() );
		yield return StartCoroutine( BinaryLoad_AbusiveName() );
		yield return StartCoroutine( BinaryLoad_Keynotetable_classic() );
		yield return StartCoroutine( BinaryLoad_MissionTable() );
		yield return StartCoroutine( BinaryLoad_KeyPattern() );

		yield return StartCoroutine( BinaryLoad_CouponTable() );

		yield return StartCoroutine( BinaryLoad_BluePrintTable() );
		yield return StartCoroutine( BinaryLoad_MaterialTable() );

		yield return StartCoroutine( BinaryLoad_CoupleItemTable() );
		yield return StartCoroutine( BinaryLoad_FamItemTable() );

		// Only raw box rows are loaded here; the converted versions are built later, on first use,
		// by the Get helpers.
		yield return StartCoroutine( BinaryLoad_RandomboxTable() );
		yield return StartCoroutine( BinaryLoad_PackageboxTable() );

		yield return StartCoroutine( BinaryLoad_TextOptionTable() );
		yield return StartCoroutine( BinaryLoad_QuestTable() );
		yield return StartCoroutine( BinaryLoad_MusicInfoTable_Classic() );
		yield return StartCoroutine( BinaryLoad_MusicInfoTable_Bubble() );

		yield return StartCoroutine( BinaryLoad_DeviceLatency() );

		yield return StartCoroutine( BinaryLoad_PartsItemInfo() );
		yield return StartCoroutine( BinaryLoad_AccItemInfo() );
		yield return StartCoroutine( BinaryLoad_SetItemInfo() );
		yield return StartCoroutine( BinaryLoad_FaceItemInfo() );
		yield return StartCoroutine( BinaryLoad_GeneralItemInfo() );
		yield return StartCoroutine( BinaryLoad_CoupleItemInfo() );
		yield return StartCoroutine( BinaryLoad_NoticeTextureLargeTable() );
		yield return StartCoroutine( BinaryLoad_NoticeTextureSmallTable() );

		yield return StartCoroutine(BinaryLoad_Classic_Tutorial());

		yield return StartCoroutine( BinaryLoad_TextTable() );

		yield return StartCoroutine( BinaryLoad_UITable() );

		yield return StartCoroutine( BinaryLoad_TutorialClassic() );
		yield return StartCoroutine( BinaryLoad_TutorialBubble() );

		yield return StartCoroutine( BinaryLoad_ParticleTable() );

		yield return StartCoroutine( BinaryLoad_MusicListTable_Base() );

		yield return StartCoroutine( BinaryLoad_StageInfo() );


		yield return StartCoroutine( BinaryLoad_WaitingRoomTable() );

		yield return StartCoroutine( BinaryLoad_SharedTextureInfo() );

		yield return StartCoroutine( BinaryLoad_BalloonTable() );
		yield return StartCoroutine( BinaryLoad_CashTable() );

		yield return StartCoroutine( BinaryLoad_InvectorySlotTable() );

		yield return StartCoroutine( BinaryLoad_LoadingToolTip() );

		// Loads two name assets but reports a single progress step.
		yield return StartCoroutine( BinaryLoad_WaitingRoomName() );

		yield return StartCoroutine( BinaryLoad_GroupAniInfoTable() );

		yield return StartCoroutine( BinaryLoad_FaceModel() );

		yield return StartCoroutine( BinaryLoad_TutorialSync() );

		yield return StartCoroutine( BinaryLoad_TextureTable() );

		yield return StartCoroutine( BinaryLoad_CollectionTable() );
		yield return StartCoroutine( BinaryLoad_LimitedTable() );

		yield return StartCoroutine( BinaryLoad_ModeTable() );

		yield return StartCoroutine( BinaryLoad_ItemAnimationTable() );
		yield return StartCoroutine( BinaryLoad_ItemDualRideAnimationTable() );

		yield return StartCoroutine( BinaryLoad_SelectBoxTable() );


		// Magic closet rare ids and grades are loaded back to back from two separate assets.
		yield return StartCoroutine( BinaryLoad_MagicCloset_Rare() );
		yield return StartCoroutine( BinaryLoad_MagicCloset_Grade() );

		yield return StartCoroutine( BinaryLoad_Dancetable_meeting() );

		yield return StartCoroutine( BinaryLoad_Rotation_mode() );
		yield return StartCoroutine( BinaryLoad_Rareanitalbe() );

		yield return StartCoroutine( BinaryLoad_Specialchar() );
		yield return StartCoroutine( BinaryLoad_Dancetable_zombie() );

		yield return StartCoroutine( BinaryLoad_temp_testitemlist() );
 
		yield return StartCoroutine( BinaryLoad_SelectBoxTable() );

		yield return StartCoroutine( BinaryLoad_BroochTable() );

		yield return StartCoroutine( BinaryLoad_JewelTable() );

		// The IQ tower and quiz tables are loaded as a consecutive group of five.
		yield return StartCoroutine( BinaryLoad_IQTowerTable() );
        yield return StartCoroutine( BinaryLoad_QuizTable() );
        yield return StartCoroutine( BinaryLoad_IQTowerRewardTable() );
        yield return StartCoroutine( BinaryLoad_QuizChanceTable() );
        yield return StartCoroutine( BinaryLoad_QuizRewardTable() );

		yield return StartCoroutine( BinaryLoad_ProfileItemInfo() );

        yield return StartCoroutine( BinaryLoad_FamProfileItemInfo() );

       

        // Unload(false) frees the bundle but keeps objects already loaded from it, so the
        // deserialized tables stay valid; assetBundleBinary still holds its reference, so no
        // loader may run after this point.
        www.assetBundle.Unload( false );
		// Releases the request's resources once the bundle is no longer needed.
		www.Dispose( );

	}

	/// <summary>
	/// Every loader follows the same steps: load the named TextAsset from the bundle, wrap its
	/// bytes in a MemoryStream, deserialize with BinaryFormatter, cast to the field's exact type
	/// and close the stream. A missing asset leaves data null and the bytes access throws, and a
	/// serialized type that differs from the cast throws InvalidCastException, so the asset and the
	/// field type must change together.
	/// </summary>
	private static IEnumerator BinaryLoad_IQTowerTable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.IQTowerTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		// Waits one frame between reading the bytes and deserializing, spreading the loading work
		// across frames.
		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicIQTowerInfo = (Dictionary<int, IQTOERINFO>)bin.Deserialize( stream );
		stream.Close();

		// Counted only after the field is assigned, so the progress label never runs ahead of the
		// loaded data.
		TableCount();

        // Adds one more frame before BinaryDataRead moves on to the next loader.
        yield return null;
	}

    private static IEnumerator BinaryLoad_QuizTable()
    {
        var data = assetBundleBinary.LoadAsset(BinaryDataDefine.QuizTable) as TextAsset;
        var stream = new MemoryStream(data.bytes);

        yield return null;

        BinaryFormatter bin = new BinaryFormatter();
        dicQuizInfo = (Dictionary<int, QUIZDATA>)bin.Deserialize(stream);
        stream.Close();

        TableCount();

        yield return null;
    }
    private static IEnumerator BinaryLoad_IQTowerRewardTable()
    {
        var data = assetBundleBinary.LoadAsset(BinaryDataDefine.IQTowerRewardTable) as TextAsset;
        var stream = new MemoryStream(data.bytes);

        yield return null;

        BinaryFormatter bin = new BinaryFormatter();
        dicIQTowerRewardInfo = (Dictionary<int, IQTOWER_REWARD_DATA>)bin.Deserialize(stream);
        stream.Close();

        TableCount();

        yield return null;
    }
    private static IEnumerator BinaryLoad_QuizChanceTable()
    {
        var data = assetBundleBinary.LoadAsset(BinaryDataDefine.QuizChanceTable) as TextAsset;
        var stream = new MemoryStream(data.bytes);

        yield return null;

        BinaryFormatter bin = new BinaryFormatter();
        dicQuizChanceInfo = (Dictionary<int, QUIZ_CHANCE_DATA>)bin.Deserialize(stream);
        stream.Close();

        TableCount();

        yield return null;
    }
    private static IEnumerator BinaryLoad_QuizRewardTable()
    {
        var data = assetBundleBinary.LoadAsset(BinaryDataDefine.QuizRewardTable) as TextAsset;
        var stream = new MemoryStream(data.bytes);

        yield return null;

        BinaryFormatter bin = new BinaryFormatter();
        dicQuizRewardInfo = (Dictionary<int, QUIZ_REWARD_DATA>)bin.Deserialize(stream);
        stream.Close();

        TableCount();

        yield return null;
    }
	private static IEnumerator BinaryLoad_JewelTable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.JewelTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		// Yielding the integer 0 in a Unity coroutine also waits one frame, the same as yielding
		// null.
		yield return 0;

		BinaryFormatter bin = new BinaryFormatter();
		dicJewelTable = (Dictionary<int, JewelInfo>)bin.Deserialize( stream );
		stream.Close();

		TableCount();

		yield return 0;
	}

	private static IEnumerator BinaryLoad_CollectionTable()
    {
        var data = assetBundleBinary.LoadAsset( BinaryDataDefine.CollectionTable ) as TextAsset;
        var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		// The uint key type must match the serialized dictionary exactly; an int-keyed asset would
		// fail this cast.
		dicCollection = (Dictionary<uint, CollectionData>)bin.Deserialize( stream );
		stream.Close();

		TableCount();


		yield return null;
	}

	private static IEnumerator BinaryLoad_LimitedTable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.LimitedTable) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		listLimitedItemInfo = (List<LimitedSaleItemInfo>)bin.Deserialize( stream );
		stream.Close();

		TableCount();

		yield return null;
	}

	private static IEnumerator BinaryLoad_TextureTable()
    {
        var data = assetBundleBinary.LoadAsset( BinaryDataDefine.TextureTable ) as TextAsset;
        var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		listTextureTable = (Dictionary<int, ABInfo>)bin.Deserialize( stream );
		stream.Close();

		// There is no yield after counting, so this coroutine ends in the same frame as the
		// deserialization and BinaryDataRead continues at once.
		TableCount();
	}

	private static IEnumerator BinaryLoad_GroupAniInfoTable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.GroupAniInfoTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicGroupEmotionTable = (Dictionary<int, GroupAniInfo>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	/// <summary>
	/// Deserializes before any yield, so the whole table is read in the frame the coroutine starts;
	/// the single yield only delays the return to BinaryDataRead.
	/// </summary>
	private static IEnumerator BinaryLoad_TutorialClassic()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.TutorialClassic ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		BinaryFormatter bin = new BinaryFormatter();
		listTutorialClassic = (List<TutorialManager.TutorialCommmentInfo>)bin.Deserialize( stream );
		stream.Close();

		TableCount();

		yield return null;
	}

	private static IEnumerator BinaryLoad_TutorialBubble()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.TutorialBubble ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		BinaryFormatter bin = new BinaryFormatter();
		listTutorialBubble = (List<TutorialManager.TutorialCommmentInfo>)bin.Deserialize( stream );
		stream.Close();

		TableCount();

		yield return null;
	}

	private static IEnumerator BinaryLoad_TutorialSync()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.TutorialSync ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		BinaryFormatter bin = new BinaryFormatter();
		listTutorialSync = (List<TutorialManager.TutorialCommmentInfo>)bin.Deserialize( stream );
		stream.Close();

		TableCount();

		yield return null;
	}

	/// <summary>
	/// Reads two assets in turn with a frame between them, and calls TableCount only once after
	/// both are assigned.
	/// </summary>
	private static IEnumerator BinaryLoad_WaitingRoomName()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.WaitingRoomName ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicWaitingRoomName = (Dictionary<int, string>)bin.Deserialize( stream );
		stream.Close();


		// The data and stream variables are reused for the quiz asset; the first stream is already
		// closed at this point.
		data = assetBundleBinary.LoadAsset( BinaryDataDefine.WaitingRoomName_Quiz ) as TextAsset;
		stream = new MemoryStream( data.bytes );

		yield return null;

		bin = new BinaryFormatter();
		dicWaitingRoomName_Quiz = (Dictionary<int, string>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_LoadingToolTip()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.LoadingToolTip ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicLoadingToolTip = (Dictionary<int, string[]>)bin.Deserialize( stream );

		stream.Close();
		TableCount();
	}

	private static IEnumerator BinaryLoad_InvectorySlotTable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.InventorySlotData ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicInvectorySlotTable = (Dictionary<int, InveotorySlotTable>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_CashTable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.CashTable_Genius ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		// The asset holds a List<CashData>; ToArray copies it, fixing the field's length from here
		// on.
		listCashData = ( (List<CashData>)bin.Deserialize( stream ) ).ToArray();
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_BalloonTable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.BalloonTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		// The deserialized dictionary on the next line is what the field ends up holding.
		dicBalloonTable = new Dictionary<int, BalloonInfo>();
		dicBalloonTable = (Dictionary<int, BalloonInfo>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_ModeTable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.ModeTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicModeTable = (Dictionary<GAMEMODE, MODEINFO>)bin.Deserialize( stream );
		stream.Close();

		TableCount();

	}

	private static IEnumerator BinaryLoad_SharedTextureInfo()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.SharedTextureTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicSharedTextureInfo = (Dictionary<string, ABInfo>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_WaitingRoomTable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.WaitingRoomTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicWaitingRoomInfo = (Dictionary<int, WR_INFO>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_StageInfo()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.StageTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicStageinfoTable = (Dictionary<int, STAGEINFO>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_MusicListTable_Base()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.MusicListTable_Base ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		// The full table is deserialized first and then replaced by a filtered copy, so only the
		// filtered dictionary remains reachable through MusicListTable_Base.
		dicMusicListTable_Base = (Dictionary<string, MusicBaseInfo>)bin.Deserialize( stream );

		Dictionary<string, MusicBaseInfo> list = new Dictionary<string, MusicBaseInfo>();
		foreach ( var v in dicMusicListTable_Base )
		{
			var temp = v.Value.Mode;
			// The comparison is exact and case-sensitive: a Mode of Default or Genius is kept,
			// while default or any other mode is dropped. Three songs with modes Default, Genius
			// and Event leave two entries.
			if ( temp == "Default" || temp == "Genius" )
			{
				// Keeps the original keys; the source is itself a dictionary, so Add cannot meet a
				// duplicate key here.
				list.Add( v.Key, v.Value );
			}
		}
		dicMusicListTable_Base = list;

		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_ParticleTable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.ParticleTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicParticleTable = (Dictionary<string, ABInfo>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_UITable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.UITable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicUITable = (Dictionary<string, ABInfo>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_TextTable()
    {
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.TextTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return 0;

		BinaryFormatter bin = new BinaryFormatter();
		dicTextTable = (Dictionary<int, string>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_NoticeTextureLargeTable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.NoticeTextureTable_Large ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		// Deserialized as a List<ABInfo> and copied into an array, so NoticeLarge has a fixed
		// length.
		listNoticeLarge = ( (List<ABInfo>)bin.Deserialize( stream ) ).ToArray();
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_NoticeTextureSmallTable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.NoticeTextureTable_Small ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		listNoticeSmall = ( (List<ABInfo>)bin.Deserialize( stream ) ).ToArray();
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_CoupleItemInfo()
	{
		// Reads the same CoupleItemTable asset as BinaryLoad_CoupleItemTable but deserializes it
		// separately, so dicCoupleInfos and dicCoupleItemTable are distinct object graphs and
		// changes to one are not seen through the other.
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.CoupleItemTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicCoupleInfos = (Dictionary<int, CoupleInfo>)bin.Deserialize( stream );
		stream.Close();


		TableCount();
	}

	private static IEnumerator BinaryLoad_GeneralItemInfo()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.PartsGeneralItemTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicGeneralInfos = (Dictionary<int, GeneralInfo>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_FaceModel()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.FaceModel ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicFaceModel = (Dictionary<string, ABInfo>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}
	private static IEnumerator BinaryLoad_FaceItemInfo()
	{
        var data = assetBundleBinary.LoadAsset( BinaryDataDefine.PartsFaceItemTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		// Each key maps to an array, so the asset must have been serialized with ABInfo_Face[]
		// values.
		dicFaceInfos = (Dictionary<string, ABInfo_Face[]>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_SetItemInfo()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.PartsSetItemTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicSetInfos = (Dictionary<int, SetInfo>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}
	private static IEnumerator BinaryLoad_AccItemInfo()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.PartsAccItemTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicAccInfos = (Dictionary<int, AccessoryInfo>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}
	private static IEnumerator BinaryLoad_PartsItemInfo()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.PartsItemTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicPartsInfo = (Dictionary<int, PartsInfo>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_DeviceLatency()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.DeviceLatency ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		// The whole nested dictionary is read in one pass; GetDeviceLatency then walks it by model
		// and OS version.
		dicDeviceLatency = (Dictionary<string, Dictionary<string, int>>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_MusicInfoTable_Bubble()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.MusicListTable_Bubble ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicMusicInfo_TableBubble = (Dictionary<int, MusicInfo>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_MusicInfoTable_Classic()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.MusicInfo_Classic ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicMusicInfo_TableClassic = (Dictionary<int, MusicInfo>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_QuestTable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.QuestTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicQuestInfo = (Dictionary<int, QuestInfo>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_TextOptionTable()
    {
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.TextTable_Option ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		// Each Deserialize call reads one object graph and leaves the stream just after it, so the
		// second call picks up the text array that follows the title array; swapping the two lines
		// swaps their contents.
		listTitleTable_Option = (string[])bin.Deserialize( stream );
		listTextTable_Option = (string[])bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_RandomboxTable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.RandomBoxTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		// Stores only the raw rows; GetRandombox builds its converted copy lazily from this field.
		dicRandomboxTable = (Dictionary<int, List<BoxItemInfo_Couple>>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_SelectBoxTable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.SelectboxTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicSelectBoxTable = (Dictionary<int, List<BoxItemInfo_Couple>>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_BroochTable()
    {
        var data = assetBundleBinary.LoadAsset( BinaryDataDefine.BroochTable ) as TextAsset;
        var stream = new MemoryStream( data.bytes );

        // Deserializes before yielding, so the brooch table is ready in the frame the coroutine
        // starts.
        BinaryFormatter bin = new BinaryFormatter();
        dicBroochTable = (Dictionary<int, ABInfo>)bin.Deserialize( stream );
        stream.Close();

        TableCount();
        yield return null;
    }

	private static IEnumerator BinaryLoad_PackageboxTable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.PackageBoxTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicPackageboxTable = (Dictionary<int, List<BoxItemInfo_Couple>>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_FamItemTable()
	{
		var data = assetBundleBinary.LoadAsset(BinaryDataDefine.FamItemTable) as TextAsset;
        var stream = new MemoryStream(data.bytes);

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicFamItemTable = (Dictionary<int, FamItemInfo>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_CoupleItemTable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.CoupleItemTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		// Separate graph from dicCoupleInfos even though both come from the CoupleItemTable asset.
		dicCoupleItemTable = (Dictionary<int, CoupleInfo>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_MaterialTable()
	{
		var data = assetBundleBinary.LoadAsset(BinaryDataDefine.ItemMaterial) as TextAsset;
		var stream = new MemoryStream(data.bytes);

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicMaterialTable = (Dictionary<int, MaterialInfo>)bin.Deserialize(stream);
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_BluePrintTable()
	{
		var data = assetBundleBinary.LoadAsset(BinaryDataDefine.BluePrintTable) as TextAsset;
		var stream = new MemoryStream(data.bytes);

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicBluePrintTable = (Dictionary<int, BlueprintInfo>)bin.Deserialize(stream);
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_CouponTable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.CouponTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicCouponTable = (Dictionary<int, CouponTableInfo>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_Classic_Tutorial()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.Classic_Tutorial ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicClassic_Tutorial = (Dictionary<int, Keynote_Classic>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_KeyPattern()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.KeyPattern ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		// Outer key is the pattern id and inner key an int, each ending in a list of
		// KeyPattern_Classic entries.
		dicKeyPattern = (Dictionary<int, Dictionary<int, List<KeyPattern_Classic>>>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_MissionTable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.MissionTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicMissionTable = (Dictionary<int, int[]>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_Keynotetable_classic()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.Keynotetable_classic ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicKeynote_Classic = (Dictionary<int, Keynote_Classic>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_AbusiveLang()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.AbusiveLang ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		listAbusiveLang = (List<string>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_AbusiveName()
	{
		var data = assetBundleBinary.LoadAsset(BinaryDataDefine.AbusiveName) as TextAsset;
		var stream = new MemoryStream(data.bytes);

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		listAbusiveName = (List<string>)bin.Deserialize(stream);
		stream.Close();

		TableCount();
	}



	private static IEnumerator BinaryLoad_EmotionTable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.EmotionTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicEmotionTable = (Dictionary<int, EmotionInfo>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_FacialAniTable_Premium()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.FacialAniTable_Premium ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicFacialAniTable_Premium = (Dictionary<string, Dictionary<FIGURE, List<FacialAnimation>>>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_RideFacialAni()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.RideFacialAni ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicRideFacialAni = (Dictionary<string, Dictionary<string, List<FacialAnimation>>>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_FacialAniTable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.FacialAniTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicFacialAniTable = (Dictionary<string, Dictionary<FIGURE, List<FacialAnimation>>>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_EmotionAnimationTable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.EmotionAnimation_Table ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicEmotionAnimationTable = (Dictionary<FIGURE, Dictionary<string, EmotionAniInfo>>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_ChallengeTable()
	{
		var data = assetBundleBinary.LoadAsset(BinaryDataDefine.Challenge_Table) as TextAsset;
		var stream = new MemoryStream(data.bytes);

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		// Each ChallengeReward_Couple holds both gender variants that GetChallengeReward picks
		// between.
		dicChallengeRewardTable = (Dictionary<int, ChallengeReward_Couple>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}


	private static IEnumerator BinaryLoad_DJInfoTable()
	{
		// The DJ table is read from the Challenge_DJ_Table asset, not from a DJ-named one.
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.Challenge_DJ_Table ) as TextAsset;
		var stream = new MemoryStream(data.bytes);

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicDJInfoTable = (Dictionary<int, DJInfo>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_CoupleLoveTextTable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.CoupleLoveTextTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicCoupleLoveTextTable = ( Dictionary<int, Dictionary<int, TextFormatType>> )bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_CoupleLevelTable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.CoupleLevelTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();

		// Read as a List<int> and turned into an array, so CoupleLevelTable gives index access and
		// GetCoupleMaxExp can use Length.
		var list = (List<int>)bin.Deserialize( stream );
		vecCoupleLevelTable = list.ToArray();

		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_LevelTable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.LevelTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		// These keys are the levels GetExp and GetMaxExp look up.
		dicLevelTable = (Dictionary<int, int>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_FamLevelTable()
	{
		var data = assetBundleBinary.LoadAsset(BinaryDataDefine.FamLevelTable) as TextAsset;
		var stream = new MemoryStream(data.bytes);

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicFamLevelTable = (Dictionary<int, int>)bin.Deserialize(stream);
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_CoupleposeTable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.CouplePoseTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		yield return null;

		BinaryFormatter bin = new BinaryFormatter();
		dicCoupleposeList = (Dictionary<string, List<CouplePoseAniInfo>>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_TitleTable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.TitleTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		// Deserializes before yielding, so the title table is ready in the frame the coroutine
		// starts.
		BinaryFormatter bin = new BinaryFormatter();
		dicTitleList = (Dictionary<int, TitleInfo>)bin.Deserialize( stream );
		stream.Close();

		TableCount();

		yield return null;
	}

	private static IEnumerator BinaryLoad_AttandenceTable()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.Attendancetable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		BinaryFormatter bin = new BinaryFormatter();
		// The cast requires DayOfWeek keys in the serialized data.
		dicAttandanceList = (Dictionary<DayOfWeek, AttendanceInfo>)bin.Deserialize( stream );
		stream.Close();

		TableCount();

		yield return null;
	}


	private static IEnumerator BinaryLoad_Dance_Length()
	{
		TextAsset data = assetBundleBinary.LoadAsset( BinaryDataDefine.Dance_abtable ) as TextAsset;

		var stream = new MemoryStream( data.bytes );
		BinaryFormatter bin = new BinaryFormatter();
		// Read from the Dance_abtable asset; the whole map is deserialized in the frame the
		// coroutine starts.
		dicDanceLengthList = (Dictionary<string, float>)bin.Deserialize( stream );
		stream.Close( );

		TableCount();

		yield return null;
	}


	private static IEnumerator BinaryLoad_DanceTable_Bobm()
	{
		TextAsset data = assetBundleBinary.LoadAsset( BinaryDataDefine.Dance_bomb ) as TextAsset;

		var stream = new MemoryStream( data.bytes );
		BinaryFormatter bin = new BinaryFormatter();
		dicBombDance = (Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>>)bin.Deserialize( stream );
		stream.Close();

		TableCount();

		yield return null;
	}

	private static IEnumerator BinaryLoad_DanceTable_Meeting()
	{
		TextAsset data = assetBundleBinary.LoadAsset( BinaryDataDefine.Dancetable_meeting ) as TextAsset;

		var stream = new MemoryStream( data.bytes );
		BinaryFormatter bin = new BinaryFormatter();
		dicMeetingDance = (Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>>)bin.Deserialize( stream );
		stream.Close();

		TableCount();

		yield return null;
	}

	private static IEnumerator BinaryLoad_DanceTable_SMTB()
	{
		TextAsset data = assetBundleBinary.LoadAsset( BinaryDataDefine.Dance_smtb ) as TextAsset;

		var stream = new MemoryStream( data.bytes );
		BinaryFormatter bin = new BinaryFormatter();
		dicSMTBdance = (Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>>)bin.Deserialize( stream );
		stream.Close();

		TableCount();

		yield return null;
	}

	private static IEnumerator BinaryLoad_DanceTable_Rank()
	{
		TextAsset data = assetBundleBinary.LoadAsset( BinaryDataDefine.Dance_rank ) as TextAsset;

		var stream = new MemoryStream( data.bytes );
		BinaryFormatter bin = new BinaryFormatter();
		dicRankdance = (Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>>)bin.Deserialize( stream );
		stream.Close();

		TableCount();

		yield return null;
	}

	private static IEnumerator BinaryLoad_FailDanceTable()
	{
		TextAsset data = assetBundleBinary.LoadAsset( BinaryDataDefine.Dance_fail ) as TextAsset;

		var stream = new MemoryStream( data.bytes );
		BinaryFormatter bin = new BinaryFormatter();
		dicFaildance = (Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>>)bin.Deserialize( stream );
		stream.Close();

		TableCount();

		yield return null;
	}

	private static IEnumerator BinaryLoad_Dance_GenderTable()
	{
		TextAsset data = assetBundleBinary.LoadAsset( BinaryDataDefine.Dance_ready ) as TextAsset;

		var stream = new MemoryStream( data.bytes );
		BinaryFormatter bin = new BinaryFormatter();
		// Two Deserialize calls on one stream read two consecutive graphs: the first becomes the
		// male table and the second the female table, so swapping these lines swaps the genders.
		dicMaleDance = (Dictionary<DANCETYPE, List<DanceInfo>>)bin.Deserialize( stream );
		dicFemaleDance = (Dictionary<DANCETYPE, List<DanceInfo>>)bin.Deserialize( stream );
		stream.Close();

		TableCount();

		yield return null;
	}

	private static IEnumerator BinaryLoad_DanceTable()
	{
		// count always equals i, so slot i of dicDanceTables receives asset i of
		// BinaryDataDefine.DanceTables.
		int count = 0;
		// All six assets are read within one frame; the loop contains no yield.
		for ( int i=0; i<6; ++i )
		{
			TextAsset data = assetBundleBinary.LoadAsset( BinaryDataDefine.DanceTables[i] ) as TextAsset;
			var stream = new MemoryStream( data.bytes );

			BinaryFormatter bin = new BinaryFormatter();
			dicDanceTables[count] = (Dictionary<DANCETYPE, List<DanceInfo>>)bin.Deserialize( stream );
			stream.Close();

			// Called once per asset, so this loader adds six to loadingcount.
			TableCount();
			++count;
		}

		yield return null;
	}

	private static IEnumerator BinaryLoad_Anitable_Normal()
	{
		TextAsset data = assetBundleBinary.LoadAsset( BinaryDataDefine.Anitable_normal ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		BinaryFormatter bin = new BinaryFormatter();
		// Deserialized in the frame the coroutine starts; this is the first table BinaryDataRead
		// loads.
		dicAnitable_normal = (Dictionary < FIGURE, Dictionary<string, CharacterAniInfo>> )bin.Deserialize( stream );
		stream.Close();

		TableCount();

		yield return null;
	}

	private static IEnumerator BinaryLoad_ItemAnimationTable()
	{
		TextAsset data = assetBundleBinary.LoadAsset( BinaryDataDefine.ItemAniamtionTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		BinaryFormatter bin = new BinaryFormatter();
		dicItemAniTable = (Dictionary<string, Dictionary<FIGURE, Dictionary<string, CharacterAniInfo>>>)bin.Deserialize( stream );
		stream.Close();

		TableCount();

		yield return null;
	}

	private static IEnumerator BinaryLoad_ItemDualRideAnimationTable()
	{
		TextAsset data = assetBundleBinary.LoadAsset( BinaryDataDefine.ItemDualRideAniamtionTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		BinaryFormatter bin = new BinaryFormatter();
		// The dual-ride table has four levels: item string, FIGURE, DualRideAniType, then
		// animation name.
		dicDualRideItemAniTable = (Dictionary<string, Dictionary < FIGURE, Dictionary<DualRideAniType, Dictionary<string, CharacterAniInfo>>>>)bin.Deserialize( stream );
		stream.Close();

		TableCount();

		yield return null;
	}

	private static IEnumerator BinaryLoad_MagicCloset_Rare()
	{
		TextAsset data = assetBundleBinary.LoadAsset( BinaryDataDefine.MagicCloset_Rare ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		BinaryFormatter bin = new BinaryFormatter();
		dicRareID = (Dictionary<FIGURE, RareInfo>)bin.Deserialize( stream );
		stream.Close();

		TableCount();

		yield return null;
	}

	private static IEnumerator BinaryLoad_MagicCloset_Grade()
	{
		TextAsset data = assetBundleBinary.LoadAsset( BinaryDataDefine.MagicCloset_Grade ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		BinaryFormatter bin = new BinaryFormatter();

		// Read as a List<int> and copied into arrRareGrade.
		var list = (List<int>)bin.Deserialize( stream );
		arrRareGrade = list.ToArray();
		stream.Close();

		TableCount();

		yield return null;
	}

	private static IEnumerator BinaryLoad_Dancetable_meeting()
	{
		TextAsset data = assetBundleBinary.LoadAsset( BinaryDataDefine.Dancetable_meeting ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		BinaryFormatter bin = new BinaryFormatter();
		// Assigns dicMeetingDance from the Dancetable_meeting asset; this is the meeting loader
		// that BinaryDataRead starts.
		dicMeetingDance = (Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>>)bin.Deserialize( stream );
		stream.Close();

		TableCount();

		yield return null;
	}

	private static IEnumerator BinaryLoad_Rotation_mode()
	{
		TextAsset data = assetBundleBinary.LoadAsset( BinaryDataDefine.Rotation_mode ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		BinaryFormatter bin = new BinaryFormatter();
		// The rotation mode list keeps the order stored in the asset.
		listRotationMode = (List<RotationGameMode>)bin.Deserialize( stream );
		stream.Close();

		TableCount();

		yield return null;
	}

	private static IEnumerator BinaryLoad_Rareanitalbe()
	{
		TextAsset data = assetBundleBinary.LoadAsset( BinaryDataDefine.Rareanitalbe ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		BinaryFormatter bin = new BinaryFormatter();
		dicRareAniTable = new Dictionary<string, Dictionary<FIGURE, List<RareAniInfo>>>();
		dicRareAniTable = (Dictionary<string, Dictionary<FIGURE, List<RareAniInfo>>>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
		yield return null;
	}

	private static IEnumerator BinaryLoad_Specialchar()
	{
		TextAsset data = assetBundleBinary.LoadAsset( BinaryDataDefine.Specialchar ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		BinaryFormatter bin = new BinaryFormatter();
		// The asset holds SpecialChar entries; they are converted into UserInfo objects below, and
		// this intermediate dictionary is not kept after the method.
		var dicSpecialChar_noUseUserinfo = (Dictionary<int, SpecialChar>)bin.Deserialize( stream );
		// A fresh dictionary is created on every load, so a second load replaces rather than
		// merges the earlier entries.
		dicSpecialChar = new Dictionary<int, UserInfo>();
		foreach ( var v in dicSpecialChar_noUseUserinfo )
		{
			// Copies level, speech balloon, figure, costume parts and nickname from each
			// SpecialChar into its own new UserInfo.
			UserInfo info = new UserInfo();
			info.Level = v.Value.Level;
			info.SpeechBalloonID = v.Value.SpeechBalloonID;
			info.Figure = v.Value.Figure;
			info.Hair = v.Value.Hair;
			info.Pants = v.Value.Pants;
			info.Shoes = v.Value.Shoes;
			info.Tunic = v.Value.Tunic;
			info.Face = v.Value.Face;
			info.Set = v.Value.Set;
			info.NickName = v.Value.NickName;
			for ( int i = 0 ; i < v.Value.AccesoryID.Length ; i++ )
			{
				info.AccesoryID = Convert.ToInt32( v.Value.AccesoryID[i] );
			}

			// The indexer assignment keeps the original key; the source is a dictionary, so no key
			// repeats.
			dicSpecialChar[v.Key] = info;
		}

		stream.Close();

		TableCount();

		yield return null;
	}

	private static IEnumerator BinaryLoad_Dancetable_zombie()
	{
		TextAsset data = assetBundleBinary.LoadAsset( BinaryDataDefine.Dancetable_zombie ) as TextAsset;

		var stream = new MemoryStream( data.bytes );
		BinaryFormatter bin = new BinaryFormatter();
		dicZombieDance = (Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
		yield return null;
	}

	private static IEnumerator BinaryLoad_temp_testitemlist()
	{
		TextAsset data = assetBundleBinary.LoadAsset( BinaryDataDefine.temp_testitemlist ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		BinaryFormatter bin = new BinaryFormatter();
		// Stores the list as deserialized, exposed through TestItemList.
		listTestItemList = (List<ItemTableClass>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
		yield return null;
	}

	private static IEnumerator BinaryLoad_ProfileItemInfo()
	{
		var data = assetBundleBinary.LoadAsset( BinaryDataDefine.ProfileItemTable ) as TextAsset;
		var stream = new MemoryStream( data.bytes );

		// Yields 0 before deserializing, the same one-frame wait as yielding null.
		yield return 0;

		BinaryFormatter bin = new BinaryFormatter();
		dicProfileItemInfo = (Dictionary<int, ProfileItemInfo>)bin.Deserialize( stream );
		stream.Close();

		TableCount();
	}

	private static IEnumerator BinaryLoad_FamProfileItemInfo()
	{
		var data = assetBundleBinary.LoadAsset(BinaryDataDefine.FamProfileItemTable) as TextAsset;
		var stream = new MemoryStream(data.bytes);

		yield return 0;

		BinaryFormatter bin = new BinaryFormatter();
		// The last table BinaryDataRead loads before it unloads the bundle.
		dicFamProfileItemInfo = (Dictionary<int, FamProfileItemInfo>)bin.Deserialize(stream);
		stream.Close();

		TableCount();
	}
	#endregion

	private IEnumerator TestOutput()
	{
		testcount = 0;
		total_testcount = dicAnitable_normal.Count;
		filename = BinaryDataDefine.Abusivelang;

		foreach ( var v in dicAnitable_normal )
		{
			foreach (var ss in v.Value )
			{
				testvalue = v.Key + "//" + ss.Key + "//" + ss.Value.AnimatorString;
				++testcount;
				yield return new WaitForFixedUpdate();
			}
		}
		yield return null;
	}

	#region Temp

	private int testcount;
	private int total_testcount;
	private string filename;
	private string testvalue;
	#endregion
}
