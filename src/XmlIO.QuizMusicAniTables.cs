/*
 * Turns XML table text into lookup dictionaries for quiz, IQ tower, waiting room, shared texture,
 * emotion, character, dual-ride animation and music data. Each static reader loads the whole
 * string into an XmlDocument and takes one fixed root element. It treats each child element as a
 * row, reads named child elements' InnerText, converts it with Convert, and adds the row under an
 * ID or name key. Asset references are built as ABInfo, either inline from AssetName, Version and
 * Path passed through CustomFunction.ChangeSpecial, or through ReadABInfo. No state is shared
 * between calls, and each call returns new dictionaries.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

public partial class XmlIO : MonoBehaviour {

	/// <summary>
	/// Expects root IQTower; a different root name leaves xmlRoot null and the loop throws. Any
	/// non-element child, such as an XML comment, fails the XmlElement cast in the foreach.
	/// </summary>
	public static Dictionary<int, IQTOERINFO> ReadIQTowerTable ( string _Text ) {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml( _Text );
		XmlElement xmlRoot = doc[ "IQTower" ];
		Dictionary<int, IQTOERINFO> iqTowerDic = new Dictionary<int, IQTOERINFO>();
		ABInfo abInfo = new ABInfo();
		foreach ( XmlElement xmlItem in xmlRoot.ChildNodes ) {
			IQTOERINFO iqTwInfo = new IQTOERINFO();
			
			// A missing element makes the indexer return null, so reading InnerText throws; every
			// element read without a null check here is required.
			iqTwInfo.ID = Convert.ToInt32( xmlItem[ "ID" ].InnerText );
			
			// A fresh ABInfo for each row keeps rows from sharing one asset object, because the
			// earlier instance is only ever overwritten.
			abInfo									= new ABInfo();
			
			abInfo.AssetName						= CustomFunction.ChangeSpecial( xmlItem[ "AssetName" ].InnerText );
			abInfo.Version							= Convert.ToInt32( xmlItem[ "Version" ].InnerText );
			abInfo.Path								= CustomFunction.ChangeSpecial( xmlItem[ "Path" ].InnerText );
			
			iqTwInfo.StageInfo						= abInfo;
			
			// A repeated ID throws from Dictionary.Add and aborts the whole table.
			iqTowerDic.Add( iqTwInfo.ID, iqTwInfo );
		}
		return iqTowerDic;
	}
	
	/// <summary>
	/// Rows sit under Sheet1 and are keyed by quiz_id; Image is the only optional part of a row.
	/// </summary>
	public static Dictionary<int, QUIZDATA> ReadQuizTable ( string _Text ) {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml( _Text );
		XmlElement xmlRoot = doc[ "Sheet1" ];
		Dictionary<int, QUIZDATA> quizDic = new Dictionary<int, QUIZDATA>();
		foreach ( XmlElement xmlItem in xmlRoot.ChildNodes ) {
			QUIZDATA quizData = new QUIZDATA();
			
			quizData.ID = Convert.ToInt32( xmlItem[ "quiz_id" ].InnerText );
			// Casting an int to an enum does no range check, so an undefined number such as 99 is
			// stored as it is.
			quizData.Type = (EQuizType)Convert.ToInt32( xmlItem[ "quiz_type" ].InnerText );
			quizData.category = (EQuizCategory)Convert.ToInt32( xmlItem[ "quiz_category" ].InnerText );
			quizData.Question = xmlItem[ "question" ].InnerText;
			// Splits on every comma without trimming, so "a, b" gives "a" and " b", and empty text
			// gives one empty string.
			quizData.Wrongs = xmlItem[ "wrong_answer" ].InnerText.Split( ',' );
			quizData.Difficulty = Convert.ToInt32( xmlItem[ "difficulty" ].InnerText );
			quizData.Examiner = xmlItem[ "Examiner" ].InnerText;
			
			
			// The image is read only when Version, AssetName and Path all exist and are non-empty;
			// otherwise Image keeps the default QUIZDATA gives it.
			XmlElement version = xmlItem[ "Version" ];
			XmlElement assetName = xmlItem[ "AssetName" ];
			XmlElement Path = xmlItem[ "Path" ];
			if ( version != null && assetName != null && Path != null 
				&& version.InnerText != string.Empty && assetName.InnerText != string.Empty && Path.InnerText != string.Empty
				 ) {
			
				ABInfo abInfo = new ABInfo();
				// Once all three are present, Version must be a valid integer or the row throws.
				abInfo.Version = Convert.ToInt32( version.InnerText );
				abInfo.AssetName = CustomFunction.ChangeSpecial( assetName.InnerText );
				abInfo.Path = CustomFunction.ChangeSpecial( Path.InnerText );
				
				quizData.Image = abInfo;
				
			}
			
			quizDic.Add( quizData.ID, quizData );
		}
		return quizDic;
	}
	
	/// <summary>
	/// Maps uid to the IQ value and gold amount of that row; all three columns are required
	/// integers.
	/// </summary>
	public static Dictionary<int, IQTOWER_REWARD_DATA> ReadIQTowerRewardTable ( string _Text ) {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml( _Text );
		XmlElement xmlRoot = doc[ "Sheet1" ];
		Dictionary<int, IQTOWER_REWARD_DATA> reward = new Dictionary<int, IQTOWER_REWARD_DATA>();
		foreach ( XmlElement xmlItem in xmlRoot.ChildNodes ) {
			IQTOWER_REWARD_DATA data = new IQTOWER_REWARD_DATA();
			data.ID = Convert.ToInt32( xmlItem[ "uid" ].InnerText );
			data.IQ = Convert.ToInt32( xmlItem[ "iq" ].InnerText );
			data.Gold = Convert.ToInt32( xmlItem[ "point_gold" ].InnerText );
			reward.Add( data.ID, data );
		}
		return reward;
	}
	
	public static Dictionary<int, QUIZ_CHANCE_DATA> ReadQuizChanceTable ( string _Text ) {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml( _Text );
		XmlElement xmlRoot = doc[ "Sheet1" ];
		Dictionary<int, QUIZ_CHANCE_DATA> data = new Dictionary<int, QUIZ_CHANCE_DATA>();
		foreach ( XmlElement xmlItem in xmlRoot.ChildNodes ) {
			QUIZ_CHANCE_DATA item = new QUIZ_CHANCE_DATA();
			item.ID = Convert.ToInt32( xmlItem[ "uid" ].InnerText );
			item.Type = Convert.ToInt32( xmlItem[ "type" ].InnerText );
			item.Target = Convert.ToInt32( xmlItem[ "target" ].InnerText );
			item.Title = xmlItem[ "title" ].InnerText;
			item.Content = xmlItem[ "strDesc" ].InnerText;
			item.IconName = xmlItem[ "strFileName" ].InnerText;
			// Only the exact value 1 counts as a question, so 0 or 2 both give false, while
			// non-numeric text throws.
			item.isQuestion = Convert.ToInt32( xmlItem[ "question" ].InnerText ) == 1;
			data.Add( item.ID, item );
		}
		return data;
	}
	
	/// <summary>
	/// Each row holds a player value, a quiz difficulty and a fixed six-slot reward array.
	/// </summary>
	public static Dictionary<int, QUIZ_REWARD_DATA> ReadQuizRewardTable ( string _Text ) {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml( _Text );
		XmlElement xmlRoot = doc[ "Sheet1" ];
		Dictionary<int, QUIZ_REWARD_DATA> data = new Dictionary<int, QUIZ_REWARD_DATA>();
		foreach ( XmlElement xmlItem in xmlRoot.ChildNodes ) {
			QUIZ_REWARD_DATA item = new QUIZ_REWARD_DATA();
			item.ID = Convert.ToInt32( xmlItem[ "uid" ].InnerText );
			item.Player = Convert.ToInt32( xmlItem[ "player" ].InnerText );
			item.Difficulty = Convert.ToInt32( xmlItem[ "quiz_difficulty" ].InnerText );
			item.Rewards = new int[ 6 ];
			for ( int i = 0; i < 6; i++ ) {
				// For i = 0 the column read is rank1, and for i = 5 it is rank6; all six columns
				// must exist.
				item.Rewards[ i ] = Convert.ToInt32( xmlItem[ "rank" + ( i + 1 ) ].InnerText );
			}
			data.Add( item.ID, item );
		}
		return data;
	}
	
	/// <summary>
	/// Root Waitingroom; asset data comes from ReadABInfo, and the remaining columns are optional
	/// by content but must still exist as elements.
	/// </summary>
	public static Dictionary<int, WR_INFO> ReadWaitingroomTable ( string _Text ) {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml( _Text );
		XmlElement xmlRoot = doc[ "Waitingroom" ];
		Dictionary<int, WR_INFO> WrDic = new Dictionary<int, WR_INFO>();
		ABInfo abInfo = new ABInfo();
		
		foreach ( XmlElement xmlItem in xmlRoot.ChildNodes ) {
			WR_INFO wrInfo = new WR_INFO();
			
			abInfo = ReadABInfo( xmlItem );
			wrInfo.ID = Convert.ToInt32( xmlItem[ "ID" ].InnerText );
			wrInfo.ABInfo = abInfo;
			// Keyed by the ID text parsed a second time, so it always matches wrInfo.ID.
			WrDic.Add( Convert.ToInt32( xmlItem[ "ID" ].InnerText ), wrInfo );
			// The comparison is case-sensitive: only "Yes" gives true, so "yes" or "Y" give false.
			wrInfo.IsDefault = ( ( xmlItem[ "Default" ].InnerText == "Yes" )? true : false );
			wrInfo.WatingRoomSpriteName = xmlItem[ "SpriteName" ].InnerText;
			
			//Icon
			wrInfo.Icon_ABInfo = new ABInfo();
			if ( xmlItem[ "LargeSpriteName" ].InnerText != string.Empty ) {
				wrInfo.Icon_ABInfo.AssetName = xmlItem[ "LargeSpriteName" ].InnerText;
			}
			if ( xmlItem[ "LargeSpritePath" ].InnerText != string.Empty ) {
				wrInfo.Icon_ABInfo.Path = xmlItem[ "LargeSpritePath" ].InnerText;
			}
			if(xmlItem[ "ItemID" ].InnerText != string.Empty){
				// Empty text leaves ItemID at its default; a negative or non-numeric value throws
				// in the unsigned conversion.
				wrInfo.ItemID = Convert.ToUInt32(xmlItem[ "ItemID" ].InnerText);
			}
			
			// Empty text leaves IsActive untouched, while any text other than "Yes" sets it false.
			if(xmlItem[ "Active" ].InnerText != string.Empty){
				wrInfo.IsActive = ( ( xmlItem[ "Active" ].InnerText == "Yes" )? true : false );				
			}
		}
		return WrDic;
	}
	
	
	
	/// <summary>
	/// Keys are lowercased asset names, so callers must lowercase before lookup, and "Tex_A" with
	/// "tex_a" collide and throw on Add.
	/// </summary>
	public static Dictionary<string, ABInfo> ReadSharedTextureTable ( string _Text ) {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml( _Text );
		XmlElement xmlRoot = doc[ "Sheet1" ];
		Dictionary<string, ABInfo> SharedTexDic = new Dictionary<string, ABInfo>();
		ABInfo abInfo = new ABInfo();
		
		foreach ( XmlElement xmlItem in xmlRoot.ChildNodes ) {
			abInfo = ReadABInfo( xmlItem );
			// The lowercased name is written back into the ABInfo itself, so the stored AssetName
			// also loses its original casing.
			abInfo.AssetName = abInfo.AssetName.ToLower();
			SharedTexDic.Add( abInfo.AssetName, abInfo );
		}
		return SharedTexDic;
	}
	
	/// <summary>
	/// Builds a per-figure map of emotion type to animation info, with twelve figure keys created
	/// up front.
	/// </summary>
	public static Dictionary<FIGURE, Dictionary<string, EmotionAniInfo>> ReadEmotionAniTable ( string _Text ) {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml( _Text );
		XmlElement xmlRoot = doc[ "Sheet1" ];
		Dictionary< FIGURE, Dictionary<string, EmotionAniInfo>> dicRoot = new Dictionary<FIGURE, Dictionary<string, EmotionAniInfo>>();
		// The keys are pre-created because rows are added through the indexer at the end of the
		// loop; a figure from StringToFigure outside these twelve throws KeyNotFoundException.
		dicRoot.Add( FIGURE.F2, new Dictionary<string, EmotionAniInfo>() );
		dicRoot.Add( FIGURE.F3, new Dictionary<string, EmotionAniInfo>() );
		dicRoot.Add( FIGURE.F4, new Dictionary<string, EmotionAniInfo>() );
		dicRoot.Add( FIGURE.M1, new Dictionary<string, EmotionAniInfo>() );
		dicRoot.Add( FIGURE.M3, new Dictionary<string, EmotionAniInfo>() );
		dicRoot.Add( FIGURE.M4, new Dictionary<string, EmotionAniInfo>() );
		
		dicRoot.Add( FIGURE.F2T, new Dictionary<string, EmotionAniInfo>() );
		dicRoot.Add( FIGURE.F3T, new Dictionary<string, EmotionAniInfo>() );
		dicRoot.Add( FIGURE.F4T, new Dictionary<string, EmotionAniInfo>() );
		dicRoot.Add( FIGURE.M1T, new Dictionary<string, EmotionAniInfo>() );
		dicRoot.Add( FIGURE.M3T, new Dictionary<string, EmotionAniInfo>() );
		dicRoot.Add( FIGURE.M4T, new Dictionary<string, EmotionAniInfo>() );
		

		foreach ( XmlElement xmlItem in xmlRoot.ChildNodes ) {
			EmotionAniInfo emotionAniInfo = new EmotionAniInfo();

			emotionAniInfo.ID = Convert.ToInt32( xmlItem[ "ID" ].InnerText );
			emotionAniInfo.Figure = StringToFigure( xmlItem[ "byClass" ].InnerText );
			emotionAniInfo.EmotionType = xmlItem[ "EmotionType" ].InnerText;
			emotionAniInfo.AnimatorString = xmlItem[ "AnimatorString" ].InnerText;
			// Convert.ToSingle with a string uses the current culture, so the decimal separator
			// the text needs depends on the device culture.
			emotionAniInfo.PlayTime = Convert.ToSingle( xmlItem[ "PlayTime" ].InnerText );
			// Convert.ToBoolean accepts only true or false text, in any case, so "1" or "Yes"
			// throws.
			emotionAniInfo.IsLoop = Convert.ToBoolean(xmlItem[ "Loop" ].InnerText);
			emotionAniInfo.ABInfo = ReadABInfo( xmlItem );
			
			
			string assetName = xmlItem[ "Obj_AssetName" ].InnerText;
			
			// A blank or whitespace-only Obj_AssetName means no extra object: Obj_Info becomes
			// null and Add_BIP empty, and the Obj_ columns and Add_BIP are not read.
			if (assetName.Trim() != String.Empty ) {
				ABInfo objInfo = new ABInfo();
				
				// Only the emptiness test trims; the stored name is the raw text passed through
				// ChangeSpecial.
				objInfo.AssetName						= CustomFunction.ChangeSpecial( xmlItem[ "Obj_AssetName" ].InnerText );
				objInfo.Version							= Convert.ToInt32( xmlItem[ "Obj_Version" ].InnerText );
				objInfo.Path							= CustomFunction.ChangeSpecial( xmlItem[ "Obj_Path" ].InnerText );
				// The Android CRC column is optional: when it is missing CRC keeps the ABInfo
				// default, and when it is empty CRC is set to 0.
				if (xmlItem["Obj_CRC_Android"] != null ) {
					string CRC = xmlItem["Obj_CRC_Android"].InnerText;
					if ( CRC == string.Empty ) {
						objInfo.CRC = 0;
					} else {
						objInfo.CRC = Convert.ToUInt32( xmlItem["Obj_CRC_Android"].InnerText );
					}
				}
				
				emotionAniInfo.Obj_Info = objInfo;

				emotionAniInfo.Add_BIP = xmlItem[ "Add_BIP" ].InnerText;
				
			} else {
				emotionAniInfo.Add_BIP = string.Empty;
				emotionAniInfo.Obj_Info = null;
			}
			// Within one figure each EmotionType may appear once; a duplicate throws.
			dicRoot[ emotionAniInfo.Figure ].Add( emotionAniInfo.EmotionType, emotionAniInfo );
			
		}
		return dicRoot;
	}
	
	/// <summary>
	/// TextAsset.ToString returns the asset's text, so this only forwards to the string overload.
	/// </summary>
	public static Dictionary<FIGURE, Dictionary<string, CharacterAniInfo>> ReadCharacterAniTable ( TextAsset ta ) {
		return ReadCharacterAniTable( ta.ToString() );
	}
	
	/// <summary>
	/// Only the six base figures get keys here, so rows whose byClass maps to a T figure throw
	/// KeyNotFoundException.
	/// </summary>
	public static Dictionary<FIGURE, Dictionary<string, CharacterAniInfo>> ReadCharacterAniTable ( string ta ) {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml( ta );
		XmlElement xmlRoot = doc[ "Sheet1" ];
		Dictionary< FIGURE, Dictionary<string, CharacterAniInfo>> dicRoot = new Dictionary<FIGURE, Dictionary<string, CharacterAniInfo>>();
		dicRoot.Add( FIGURE.F2, new Dictionary<string, CharacterAniInfo>() );
		dicRoot.Add( FIGURE.F3, new Dictionary<string, CharacterAniInfo>() );
		dicRoot.Add( FIGURE.F4, new Dictionary<string, CharacterAniInfo>() );
		dicRoot.Add( FIGURE.M1, new Dictionary<string, CharacterAniInfo>() );
		dicRoot.Add( FIGURE.M3, new Dictionary<string, CharacterAniInfo>() );
		dicRoot.Add( FIGURE.M4, new Dictionary<string, CharacterAniInfo>() );
		

		foreach ( XmlElement xmlItem in xmlRoot.ChildNodes ) {
			CharacterAniInfo characterAniInfo = new CharacterAniInfo();
			
			characterAniInfo.Figure = StringToFigure( xmlItem[ "byClass" ].InnerText );
			characterAniInfo.AniType = xmlItem[ "AniType" ].InnerText;
			characterAniInfo.AnimatorString = xmlItem[ "AnimatorString" ].InnerText;
			characterAniInfo.PlayTime = Convert.ToSingle( xmlItem[ "PlayTime" ].InnerText );
			characterAniInfo.IsLoop = Convert.ToBoolean( xmlItem[ "Loop" ].InnerText );
			
			ABInfo abinfo = new ABInfo();
			abinfo.AssetName = CustomFunction.ChangeSpecial( xmlItem[ "AssetName" ].InnerText );
			abinfo.Version = Convert.ToInt32( xmlItem[ "Version" ].InnerText );
			abinfo.Path = CustomFunction.ChangeSpecial( xmlItem[ "Path" ].InnerText );
			characterAniInfo.ABInfo = abinfo;

			// The inner key is AniType, which must be unique per figure.
			dicRoot[ characterAniInfo.Figure ].Add( characterAniInfo.AniType, characterAniInfo );
			
		}
		return dicRoot;
	}
	
	/// <summary>
	/// Nests figure, then DualRideAniType, then AniType, and reads an extra Frequency column that
	/// the plain character table lacks.
	/// </summary>
	public static Dictionary<FIGURE, Dictionary< DualRideAniType, Dictionary<string, CharacterAniInfo>>> ReadDualRideAnimation ( string ta ) {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml( ta );
		XmlElement xmlRoot = doc[ "Sheet1" ];
		Dictionary< FIGURE, Dictionary< DualRideAniType, Dictionary<string, CharacterAniInfo>>> dicRoot = new Dictionary<FIGURE, Dictionary< DualRideAniType, Dictionary<string, CharacterAniInfo>>>();
		dicRoot.Add( FIGURE.F2, new Dictionary< DualRideAniType, Dictionary<string, CharacterAniInfo>>() );
		dicRoot.Add( FIGURE.F3, new Dictionary< DualRideAniType, Dictionary<string, CharacterAniInfo>>() );
		dicRoot.Add( FIGURE.F4, new Dictionary< DualRideAniType, Dictionary<string, CharacterAniInfo>>() );
		dicRoot.Add( FIGURE.M1, new Dictionary< DualRideAniType, Dictionary<string, CharacterAniInfo>>() );
		dicRoot.Add( FIGURE.M3, new Dictionary< DualRideAniType, Dictionary<string, CharacterAniInfo>>() );
		dicRoot.Add( FIGURE.M4, new Dictionary< DualRideAniType, Dictionary<string, CharacterAniInfo>>() );
		
		foreach ( XmlElement xmlItem in xmlRoot.ChildNodes ) {
			
			CharacterAniInfo characterAniInfo = new CharacterAniInfo();
			
			characterAniInfo.Figure = StringToFigure( xmlItem[ "byClass" ].InnerText );
			characterAniInfo.AniType = xmlItem[ "AniType" ].InnerText;
			characterAniInfo.AnimatorString = xmlItem[ "AnimatorString" ].InnerText;
			characterAniInfo.PlayTime = Convert.ToSingle( xmlItem[ "PlayTime" ].InnerText );
			characterAniInfo.Frequency = Convert.ToSingle( xmlItem[ "Frequency" ].InnerText );
			characterAniInfo.IsLoop = Convert.ToBoolean( xmlItem[ "Loop" ].InnerText );
			
			ABInfo abinfo = new ABInfo();
			abinfo.AssetName = CustomFunction.ChangeSpecial( xmlItem[ "AssetName" ].InnerText );
			abinfo.Version = Convert.ToInt32( xmlItem[ "Version" ].InnerText );
			abinfo.Path = CustomFunction.ChangeSpecial( xmlItem[ "Path" ].InnerText );
			characterAniInfo.ABInfo = abinfo;
			
			// Type is mapped by StringToDualRideAniType; rows with equal figure and type share one
			// inner dictionary.
			DualRideAniType insertType = StringToDualRideAniType( xmlItem[ "Type" ].InnerText );

			// The middle level is created lazily on the first row of each type, so a figure with
			// no rows of a type has no key for it.
			if (!dicRoot[ characterAniInfo.Figure ].ContainsKey( insertType ) ) {
				dicRoot[ characterAniInfo.Figure ].Add( insertType, new Dictionary< string, CharacterAniInfo >() );
			}

			dicRoot[ characterAniInfo.Figure ][ insertType ].Add( characterAniInfo.AniType, characterAniInfo );
			
		}
		return dicRoot;
		
	}
	
	/// <summary>
	/// Parses the same sheet but keeps only rows matching both the figure and the dual-ride type;
	/// with no match it returns an empty dictionary.
	/// </summary>
	public static Dictionary<string, CharacterAniInfo> ReadDualRideAnimation ( string ta, FIGURE _figure, DualRideAniType _AniType ) {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml( ta );
		XmlElement xmlRoot = doc[ "Sheet1" ];
		Dictionary< string, CharacterAniInfo> dicRoot = new Dictionary< string, CharacterAniInfo >();
		
		foreach ( XmlElement xmlItem in xmlRoot.ChildNodes ) {
			
			// Every row is mapped before filtering, so byClass and Type must be present and
			// mappable even on rows that are skipped.
			FIGURE currentTargetFigure = StringToFigure( xmlItem[ "byClass" ].InnerText );
			DualRideAniType currentDualRideType = StringToDualRideAniType( xmlItem[ "Type" ].InnerText );
			
			if ( currentTargetFigure != _figure || currentDualRideType != _AniType ) { continue; }
			
			CharacterAniInfo characterAniInfo = new CharacterAniInfo();
			
			characterAniInfo.Figure = currentTargetFigure;
			characterAniInfo.AniType = xmlItem[ "AniType" ].InnerText;
			characterAniInfo.AnimatorString = xmlItem[ "AnimatorString" ].InnerText;
			characterAniInfo.PlayTime = Convert.ToSingle( xmlItem[ "PlayTime" ].InnerText );
			characterAniInfo.Frequency = Convert.ToSingle( xmlItem[ "Frequency" ].InnerText );
			characterAniInfo.IsLoop = Convert.ToBoolean( xmlItem[ "Loop" ].InnerText );
			
			ABInfo abinfo = new ABInfo();
			abinfo.AssetName = CustomFunction.ChangeSpecial( xmlItem[ "AssetName" ].InnerText );
			abinfo.Version = Convert.ToInt32( xmlItem[ "Version" ].InnerText );
			abinfo.Path = CustomFunction.ChangeSpecial( xmlItem[ "Path" ].InnerText );
			characterAniInfo.ABInfo = abinfo;
			
			dicRoot.Add( characterAniInfo.AniType, characterAniInfo );
			
		}
		return dicRoot;
	}
	
	public static Dictionary<string, CharacterAniInfo> ReadCharacterAniTable ( TextAsset ta, FIGURE targetFigure ) {
		return ReadCharacterAniTable( ta.ToString(), targetFigure );
	}
	
	/// <summary>
	/// Returns one figure's AniType map; unlike the full reader it has no fixed key set, so any
	/// figure StringToFigure returns can be requested.
	/// </summary>
	public static Dictionary<string, CharacterAniInfo> ReadCharacterAniTable ( string ta, FIGURE targetFigure ) {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml( ta );
		XmlElement xmlRoot = doc[ "Sheet1" ];
		Dictionary<string, CharacterAniInfo> dicRoot = new Dictionary<string, CharacterAniInfo>();
		

		foreach ( XmlElement xmlItem in xmlRoot.ChildNodes ) {
			
			FIGURE currentTargetFigure = StringToFigure( xmlItem[ "byClass" ].InnerText );
			
			// Skipped rows are never parsed further, so bad numeric data in other figures' rows
			// does not throw here.
			if ( targetFigure != currentTargetFigure ) { continue; }
			
			CharacterAniInfo characterAniInfo = new CharacterAniInfo();
			
			characterAniInfo.Figure = currentTargetFigure;
			characterAniInfo.AniType = xmlItem[ "AniType" ].InnerText;
			characterAniInfo.AnimatorString = xmlItem[ "AnimatorString" ].InnerText;
			characterAniInfo.PlayTime = Convert.ToSingle( xmlItem[ "PlayTime" ].InnerText );
			characterAniInfo.IsLoop = Convert.ToBoolean( xmlItem[ "Loop" ].InnerText );
			
			ABInfo abinfo = new ABInfo();
			abinfo.AssetName = CustomFunction.ChangeSpecial( xmlItem[ "AssetName" ].InnerText );
			abinfo.Version = Convert.ToInt32( xmlItem[ "Version" ].InnerText );
			abinfo.Path = CustomFunction.ChangeSpecial( xmlItem[ "Path" ].InnerText );
			characterAniInfo.ABInfo = abinfo;

			dicRoot.Add( characterAniInfo.AniType, characterAniInfo );
			
		}
		return dicRoot;
	}
	
	/// <summary>
	/// Uses the same lowercased asset-name keying as the shared texture table, with the same
	/// collision rule.
	/// </summary>
	public static Dictionary<string, ABInfo> ReadGroupAniTableTable ( string _Text ) {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml( _Text );
		XmlElement xmlRoot = doc[ "Sheet1" ];
		Dictionary<string, ABInfo> GroupAniDic = new Dictionary<string, ABInfo>();
		ABInfo abInfo = new ABInfo();
		
		foreach ( XmlElement xmlItem in xmlRoot.ChildNodes ) {
			abInfo = ReadABInfo( xmlItem );
			abInfo.AssetName = abInfo.AssetName.ToLower();
			GroupAniDic.Add( abInfo.AssetName, abInfo );
		}
		return GroupAniDic;
	}
	
	/// <summary>
	/// Keyed by AssetName from ReadABInfo without lowercasing; when names repeat, the first row
	/// wins and later ones are dropped.
	/// </summary>
	public static Dictionary<string, MusicBaseInfo> ReadMusicListTable_Base ( string _Text ) {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml( _Text );
		XmlElement xmlRoot = doc[ "Sheet1" ];
		Dictionary<string, MusicBaseInfo> musicBaseInfo = new Dictionary<string, MusicBaseInfo>();
	
		foreach ( XmlElement xmlItem in xmlRoot.ChildNodes ) {
			MusicBaseInfo temp = new MusicBaseInfo();

			bool Perload = false;

			// Perload ends up equal to IsPreload's result for the Preload text.
			if(IsPreload( xmlItem[ "Preload" ].InnerText ))
			{
				Perload = true;
			}

			// Arguments are title, singer, time, asset info, jukebox flag and preload flag, in
			// that order; JukeBox must be true or false text.
			temp.SetInfo(
					CustomFunction.ChangeSpecial( xmlItem[ "Title" ].InnerText ),
					CustomFunction.ChangeSpecial( xmlItem[ "Singer" ].InnerText ),
					Convert.ToInt32( xmlItem[ "Time" ].InnerText ),
					ReadABInfo( xmlItem ),
					Convert.ToBoolean( xmlItem[ "JukeBox" ].InnerText ),
                    Perload
			);
			temp.Index = Convert.ToInt32( xmlItem[ "Index" ].InnerText );
			temp.Mode = xmlItem[ "Mode" ].InnerText;
			if ( !musicBaseInfo.ContainsKey( temp.ABInfo.AssetName ) ) {
				musicBaseInfo.Add( temp.ABInfo.AssetName, temp );
			}
		}
		return musicBaseInfo;
	}
	
	/// <summary>
	/// Root MusicTable; the result always starts with a placeholder entry before any row is read.
	/// </summary>
	public static Dictionary<int, MusicInfo> ReadMusicInfoTable_Classic ( string _Text ) {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml( _Text );
		XmlElement xmlRoot = doc[ "MusicTable" ];
		Dictionary<int, MusicInfo> musicInfo = new Dictionary<int, MusicInfo>();
		// The placeholder has ID 0, zeroed numbers and a base info titled Random with null asset
		// info.
		MusicInfo tempInfo = new MusicInfo();
		tempInfo.SetInfo( 0, 0, 0, string.Empty, 0, 0, string.Empty, 0, string.Empty );

		MusicBaseInfo tempBaseInfo = new MusicBaseInfo();
		tempBaseInfo.SetInfo( "Random", string.Empty, 0, null, false, false );
		tempInfo.SetBaseInfo ( tempBaseInfo );

		// A table row with ID 0 is skipped by the ContainsKey check below, so the placeholder
		// always survives, and later duplicate IDs are dropped.
		musicInfo.Add( tempInfo.ID, tempInfo );
	
		foreach ( XmlElement xmlItem in xmlRoot.ChildNodes ) {
			MusicInfo temp = new MusicInfo();
			temp.SetInfo(
					Convert.ToInt32( xmlItem[ "ID" ].InnerText ),
					Convert.ToInt32( xmlItem[ "Difficulty" ].InnerText ),
					(int)( Convert.ToSingle( xmlItem[ "BPM" ].InnerText ) ),
					string.Empty,
					0,  // iLastTimeSongNum
					Convert.ToInt32( xmlItem[ "MaxScore" ].InnerText ),
					xmlItem["Label"].InnerText.ToUpper(),
					Convert.ToInt32( xmlItem[ "Mission_Count" ].InnerText ),
					xmlItem["Filename"].InnerText
			);
			if ( !musicInfo.ContainsKey( temp.ID ) ) {
				musicInfo.Add( temp.ID, temp );
			}
		}
		return musicInfo;
	}
	
	/// <summary>
	/// Root Sheet1; it starts with the same ID 0 Random placeholder as the classic reader.
	/// </summary>
	public static Dictionary<int, MusicInfo> ReadMusicInfoTable_Bubble ( string _Text ) {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml( _Text );
		XmlElement xmlRoot = doc[ "Sheet1" ];
		Dictionary<int, MusicInfo> musicInfo = new Dictionary<int, MusicInfo>();
		MusicInfo tempInfo = new MusicInfo();
		tempInfo.SetInfo( 0, 0, 0, string.Empty, 0, 0, string.Empty, 0, string.Empty );

		MusicBaseInfo tempBaseInfo = new MusicBaseInfo();
		tempBaseInfo.SetInfo( "Random", string.Empty, 0, null, false, false );
		tempInfo.SetBaseInfo ( tempBaseInfo );

		musicInfo.Add( tempInfo.ID, tempInfo );
		
		int levelTemp = 0;

		foreach ( XmlElement xmlItem in xmlRoot.ChildNodes ) {
			levelTemp = Convert.ToInt32( xmlItem[ "Level" ].InnerText );
			// Rows with Level 0 are skipped before any other column is read, so they need only a
			// numeric Level.
			if ( levelTemp == 0 ) { continue; }
			MusicInfo temp = new MusicInfo();
			// Slot order differs from the classic reader: Level fills the second slot, lowercased
			// KeyNote the fourth, and Difficulty the fifth slot, which the classic reader fills
			// with 0.
			temp.SetInfo(
					Convert.ToInt32( xmlItem[ "ID" ].InnerText ),
					levelTemp,
					(int)( Convert.ToSingle( xmlItem[ "BPM" ].InnerText ) ),
					CustomFunction.ChangeSpecial( xmlItem[ "KeyNote" ].InnerText ).ToLower(),
					Convert.ToInt32( xmlItem[ "Difficulty" ].InnerText ),
					Convert.ToInt32( xmlItem[ "iMaxScore" ].InnerText ),
					xmlItem["Label"].InnerText.ToUpper(),
					Convert.ToInt32( xmlItem[ "Mission_Count" ].InnerText ),
					xmlItem["AssetName"].InnerText
			);
			// As in the classic table, the first row with a given ID wins, and ID 0 never replaces
			// the placeholder.
			if ( !musicInfo.ContainsKey( temp.ID ) ) {
				musicInfo.Add( temp.ID, temp );
			}
		}
		return musicInfo;
	}
}
