using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public partial class XmlIO : MonoBehaviour 
{
	/// <summary>
	/// 讀取set_itemtable，依照規則讀取相關參數
	/// <para>適用於最外層沒有總解析規則，依照自訂格式進行解析的方式</para>
	/// </summary>
	public static Dictionary<int, SetInfo> ReadSetItemTable(string _Text) 
	{
		XmlDocument TableXML = new XmlDocument();
		TableXML.LoadXml(_Text);

		XmlElement ItemTable = TableXML ["Sheet1"];
		Dictionary<int, SetInfo> SetTableInfo = new Dictionary<int, SetInfo>();

		foreach (XmlElement SetInfo in ItemTable.ChildNodes)
		{
			string ItemSN		= SetInfo ["iItemSN"].InnerText;
			string ItemName		= SetInfo ["strItemName"].InnerText;
			string FileName		= SetInfo ["strFileName"].InnerText;
			string DescName		= SetInfo ["strDesc"].InnerText;
			string Gender		= SetInfo ["eGender"].InnerText;
			string Figure		= SetInfo ["byClass"].InnerText;
			string SellEnable	= SetInfo ["bSellEnable"].InnerText;	
			string Condition	= SetInfo ["byCondition"].InnerText;
			string PriceType	= SetInfo ["byPriceType"].InnerText;
			string BuyDate		= SetInfo ["strBuyDate"].InnerText;
			string Prices		= SetInfo ["iPrices"].InnerText;
			string[] PriceList	= Prices.Split(',');
			string Part			= SetInfo ["ePart_eGender_ePart_Style"].InnerText;
			string AnimatorName	= SetInfo ["AniFilename"].InnerText;
			string AniString	= SetInfo ["strAniClipNameList"].InnerText;
			string[] AniList	= AniString.Split(',');
			string MeshName		= SetInfo ["SharedMesh"].InnerText;
			string TexName		= SetInfo ["SharedTexture"].InnerText;
			string IconName		= SetInfo ["SharedIcon"].InnerText;
			string SpeedRate	= SetInfo ["fSpeedRate"].InnerText;
			string AbVersion	= SetInfo ["Version"].InnerText;
			string AbPath		= SetInfo ["Path"].InnerText;
			string Preload		= SetInfo ["Preload"].InnerText;
			string AbCRC		= "0";
			AbCRC					= SetInfo ["CRC_Android"].InnerText;
			string ePart		= SetInfo ["eParts"].InnerText;
			string[] ePartList	= ePart.Split(',');
			string NametagHeight = SetInfo ["Nametag_Height"].InnerText;

			global::SetInfo UserInfo = new global::SetInfo();
			ABInfo IconInfo = new ABInfo();

			UserInfo.AssetName 		= FileName;
			if (AbVersion == string.Empty) {
				UserInfo.Version = 1;
			} else {
				UserInfo.Version = Convert.ToInt32(AbVersion);
			}
			if (AbPath == string.Empty) {
				UserInfo.Path			= "/lovebeatm/(os)/set/" + FileName;
			} else {
				UserInfo.Path			= CustomFunction.ChangeSpecial(AbPath);
			}

			if (IsPreload(Preload)) {
				#if !UNITY_EDITOR
				UserInfo.IsPreLoad 		= true;
				#else
				UserInfo.IsPreLoad 		= false;
				#endif
			} else {
				UserInfo.IsPreLoad 		= false;
			}

			UserInfo.ID 			= Convert.ToInt32(ItemSN);
			UserInfo.ItemName 		= CustomFunction.ChangeSpecial(ItemName);

			if (IconName == string.Empty) {
				UserInfo.FileName 	= FileName;
				IconInfo.AssetName	= FileName + "_icon";
				IconInfo.Version	= UserInfo.Version;
				IconInfo.Path		= "/LoveBeatM/(os)/itemicon/" + IconInfo.AssetName;
				UserInfo.IconABInfo = IconInfo;
			} else {
				UserInfo.FileName 	= IconName;
				IconInfo.AssetName	= IconName + "_icon";
				IconInfo.Version	= UserInfo.Version;
				IconInfo.Path		= "/LoveBeatM/(os)/itemicon/" + IconInfo.AssetName;
				UserInfo.IconABInfo = IconInfo;
			}
			UserInfo.Description 	= CustomFunction.ChangeSpecial(DescName);
			UserInfo.Gender 		= StringToGender(Gender);
			UserInfo.Figure 		= StringToFigure(Figure);
			UserInfo.Type			= StringToSetType(ePartList[0], ePartList[1], ePartList[2], ePartList[3], ePartList[4]);
			UserInfo.Category 		= StringToCategory_Set(Part);
			UserInfo.IsSellEnable 	= StringToBoolean(SellEnable);
			UserInfo.Condition 		= StringToCondition(Condition);
			UserInfo.BuyDate 		= StringToBuyDate(BuyDate);
			UserInfo.PriceType 		= StringToPriceType(PriceType);
			UserInfo.PriceDay 		= Convert.ToInt32(PriceList[0]);
			UserInfo.PriceWeek 		= Convert.ToInt32(PriceList[1]);
			UserInfo.PriceMonth 	= Convert.ToInt32(PriceList[2]);
			UserInfo.PriceIndefinite= Convert.ToInt32(PriceList[3]);
			UserInfo.PriceFixed		= Convert.ToInt32(PriceList[4]);
			if (SpeedRate == string.Empty || SpeedRate == "0") {
				UserInfo.SpeedRate	= 1f;
			} else {
				UserInfo.SpeedRate	= Convert.ToSingle (SpeedRate);
			}

			UserInfo.AniFilename 	= AnimatorName;
			UserInfo.AniFileNameIdle = AniList[0];
			if (AniList.Length > 1) {
				UserInfo.AniFileNameIdle2 = AniList[1];
				UserInfo.AniFileNameIdle3 = AniList[2];
				UserInfo.AniFileNameBegin = AniList[3];
				UserInfo.AniFileNameWalk = AniList[4];
				UserInfo.AniFileNameEnd = AniList[5];
				UserInfo.AniFileNameSpecial = AniList[6];
			}
			if (NametagHeight != string.Empty) {
				UserInfo.NametagHeight = Convert.ToSingle (NametagHeight) / 100f + 0.2f;
			} else {
				UserInfo.NametagHeight = GetDefaultNametagHeight (UserInfo.Figure);
			}

			UserInfo.SharedTexture	= StringToShaderdTextureNames (TexName.ToLower());

			if (AbCRC == string.Empty) {
				UserInfo.ABInfo.CRC = 0;
			} else {
				UserInfo.ABInfo.CRC = Convert.ToUInt32 (AbCRC);
			}

			SetTableInfo.Add (UserInfo.ID, UserInfo);
		}
		return SetTableInfo;
	}
	public static Dictionary<FIGURE, RareInfo> ReadRareID(string _Text) {
		XmlDocument TableXML = new XmlDocument();
		TableXML.LoadXml(_Text);

		XmlElement ItemTable					= TableXML ["Sheet1"];
		Dictionary<FIGURE, global::RareInfo>	RareInfo	= new Dictionary<FIGURE, global::RareInfo>();

		foreach (XmlElement Info in ItemTable.ChildNodes) {
			FIGURE figure	= StringToFigure (Info ["Figure"].InnerText);
			string Title	= Info ["Title"].InnerText;
			int r1			= Convert.ToInt32 (Info ["r1"].InnerText);
			int r2			= Convert.ToInt32 (Info ["r2"].InnerText);
			global::RareInfo UserInfo	= new global::RareInfo (r1, r2, Title);

			RareInfo.Add (figure, UserInfo);
		}
		return RareInfo;
	}


	/// <summary>
	/// 讀取獎勵星星數的額度。
	/// </summary>
	/// <returns>index 0的Cash和index 5 的Lucky_coin是無作用欄位</returns>
	public static int[] ReadRareGrade(string _Text) {
		XmlDocument TableXML = new XmlDocument();
		TableXML.LoadXml(_Text);

		XmlElement ItemTable					= TableXML ["Sheet1"];
		int[] RareGrade = new int[6];
		int count = 0;
		foreach (XmlElement Info in ItemTable.ChildNodes) {
			if (count == 5) {
				RareGrade [count] = Convert.ToInt32 (Info ["Lucky_coin"].InnerText);
			} else {
				RareGrade [count] = Convert.ToInt32 (Info ["Cash"].InnerText);
			}
			count++;
			if (count >= 6)
				break;
		}
		return RareGrade;
	}


	//====================================================
	// 這段是讀取一般項目的Xml，需要的資料如下
	//====================================================
	/// <summary>
	/// 所有一般道具的資訊
	/// </summary>
	/// <param name="_Text">Text.</param>
	public static Dictionary<int, GeneralInfo> ReadGeneralItemTable(string _Text) {
		XmlDocument TableXML = new XmlDocument();
		TableXML.LoadXml(_Text);

		XmlElement ItemTable					= TableXML ["Sheet1"];
		Dictionary<int, GeneralInfo>	SetTableInfo	= new Dictionary<int, GeneralInfo>();

		foreach (XmlElement SetInfo in ItemTable.ChildNodes) {
			GeneralInfo		GeneralTable	= new GeneralInfo ();

			string FileName				= SetInfo ["strFileName"].InnerText;
			GeneralTable.AssetName			= FileName;
			if (SetInfo ["Version"].InnerText == string.Empty) {
				GeneralTable.Version			= 1;
			} else {
				GeneralTable.Version			= Convert.ToInt32 (SetInfo ["Version"].InnerText);
			}
			GeneralTable.Path				= "Char/General/" + FileName;

			GeneralTable.ID 				= Convert.ToInt32(SetInfo ["iItemSN"].InnerText);
			GeneralTable.ItemName 			= CustomFunction.ChangeSpecial (SetInfo ["strItemName"].InnerText);
			GeneralTable.FileName 			= FileName;
			GeneralTable.TotalLimit			= Convert.ToInt32(SetInfo ["limit_total_quantity"].InnerText);
			GeneralTable.Description 		= CustomFunction.ChangeSpecial (SetInfo ["strDesc"].InnerText);
			GeneralTable.Gender 			= StringToGender(SetInfo ["eGender"].InnerText);
			GeneralTable.Figure 			= StringToFigure(SetInfo ["byClass"].InnerText);
			GeneralTable.IsSellEnable 		= StringToBoolean(SetInfo ["bSellEnable"].InnerText);	
			GeneralTable.Condition 			= StringToCondition(SetInfo ["byCondition"].InnerText);
			GeneralTable.PriceType 			= StringToPriceType(SetInfo ["byPriceType"].InnerText);
			GeneralTable.PriceDay 			= Convert.ToInt32(SetInfo ["iPrice"].InnerText);
			GeneralTable.PriceWeek 			= Convert.ToInt32(SetInfo ["iPrice_Week"].InnerText);
			GeneralTable.PriceMonth 		= Convert.ToInt32(SetInfo ["iPrice_Month"].InnerText);
			GeneralTable.PriceIndefinite	= Convert.ToInt32(SetInfo ["iPrice_Indefinite"].InnerText);
			GeneralTable.PriceFixed			= Convert.ToInt32(SetInfo ["iFixedPrice"].InnerText);	
			GeneralTable.BuyDate 			= StringToBuyDate(SetInfo ["strBuyDate"].InnerText);
			GeneralTable.GeneralItemType	= SetInfo ["eRelativeType"].InnerText;
			GeneralTable.RandomBox_LuckyCoin = Convert.ToInt32(SetInfo ["randombox_luckycoin"].InnerText);
			GeneralTable.RandomBox_MaxDraw	= Convert.ToInt32(SetInfo ["randombox_max_draw"].InnerText);
			if (SetInfo ["eEvent"] != null) {
				GeneralTable.EventState			= StringToEventState (SetInfo ["eEvent"].InnerText);
			}
			GeneralTable.ItemGroup			= Convert.ToInt32(SetInfo ["ServerSendSN"].InnerText);
			GeneralTable.Bonus_Exp			= Convert.ToUInt32 (SetInfo ["bonus_exp"].InnerText);
			GeneralTable.Bonus_Beat			= Convert.ToUInt32 (SetInfo ["bonus_beat"].InnerText);
			GeneralTable.Bonus_Fam			= Convert.ToUInt32 (SetInfo ["bonus_fam"].InnerText);
			GeneralTable.Bonus_Couple		= Convert.ToUInt32 (SetInfo ["bonus_love"].InnerText);
			if (FileName.Contains ("Bone")) {
				GeneralTable.Type = GENERAL_TYPE.BONE;
			}


			ABInfo IconInfo		= new ABInfo ();
			GeneralTable.FileName = FileName;
			IconInfo.AssetName	= FileName + "_icon";
			IconInfo.Version	= GeneralTable.Version;
			IconInfo.Path		= "/LoveBeatM/(os)/itemicon/" + IconInfo.AssetName;
			GeneralTable.IconABInfo = IconInfo;

			SetTableInfo.Add (GeneralTable.ID, GeneralTable);
		}
		return SetTableInfo;
	}
	//====================================================
	// 這段是讀取blueprintTable的Xml，需要的資料如下
	//====================================================
	/// <summary>
	/// 獲得每個品種所需要的素材，不包含等級喔
	/// </summary>
	/// <param name="_Text">Text.</param>
	/// <param name="_Text2">Text2.</param>
	public static Dictionary<int, BlueprintInfo> ReadBlueprintTable(string _Text, string _Text2, string _Text3) {
		XmlDocument TableXML 					= new XmlDocument();
		XmlDocument TableXML2					= new XmlDocument ();
		XmlDocument TableXML3					= new XmlDocument ();
		TableXML.LoadXml(_Text);
		TableXML2.LoadXml (_Text2);
		TableXML3.LoadXml (_Text3);

		XmlElement ItemTable					= TableXML ["item"];
		XmlElement BluePrintTable				= TableXML2 ["attr"];	// 叫做attr，我也很莫，4903
		XmlElement RewardTable					= TableXML3 ["reward"];

		Dictionary<int, BlueprintInfo>	SetTableInfo	= new Dictionary<int, BlueprintInfo>();

		foreach (XmlElement SetInfo in ItemTable.ChildNodes) {
			BlueprintInfo	Blue		= new BlueprintInfo ();
			string FileName				= SetInfo ["strFileName"].InnerText;

			Blue.AssetName				= FileName;
			Blue.Version				= 1;
			Blue.Path					= "Char/Blueprint/" + FileName;

			Blue.ID					= Convert.ToInt32(SetInfo ["iItemSN"].InnerText);
			Blue.ItemName				= CustomFunction.ChangeSpecial (SetInfo ["strItemName"].InnerText);
			Blue.FileName				= FileName;
			Blue.Description			= CustomFunction.ChangeSpecial (SetInfo ["strDesc"].InnerText);
			Blue.RatingType				= StringToRatingType (SetInfo ["byRatingType"].InnerText);
			Blue.IsSellEnable			= (SetInfo ["bSellEnable"].InnerText == "1") ? true : false;
			Blue.Condition				= StringToCondition (SetInfo ["byCondition"].InnerText);
			Blue.PriceType				= StringToPriceType (SetInfo ["byPriceType"].InnerText);
			Blue.PriceDay				= Convert.ToInt32 (SetInfo ["iPrice"].InnerText);
			Blue.PriceWeek				= Blue.PriceMonth = Blue.PriceIndefinite = Blue.PriceFixed = Blue.PriceDay;
			Blue.LimitLevel				= Convert.ToInt32 (SetInfo ["limit_level"].InnerText);
			Blue.IsTradeEnable			= StringToBoolean (SetInfo ["bTradeEnable"].InnerText);
			Blue.IsPresentEnable		= StringToBoolean (SetInfo ["bPresentEnable"].InnerText);
			Blue.IsSmallSizeIcon		= StringToBoolean (SetInfo ["bSmallSizeIcon"].InnerText);
			Blue.IsReloadEnable			= StringToBoolean (SetInfo ["bReloadEnable"].InnerText);

			//**** ICON BundleInfo
			ABInfo IconInfo				= new ABInfo ();
			Blue.FileName				= FileName;
			IconInfo.AssetName			= FileName + "_icon";
			IconInfo.Version			= Blue.Version;
			IconInfo.Path				= "/LoveBeatM/(os)/itemicon/" + IconInfo.AssetName;
			Blue.IconABInfo				= IconInfo;

			SetTableInfo.Add (Blue.ID, Blue);

		}

		foreach (XmlElement Attrs in BluePrintTable.ChildNodes) {
			int itemSN			= Convert.ToInt32 (Attrs ["iItemSN"].InnerText);
			int Count			= Convert.ToInt32 (Attrs ["material_count"].InnerText) + 1;
			string SN			= "material_sn_";
			string count		= "material_count_";
			Dictionary<int, int> materialsInfo = new Dictionary<int, int> ();

			for (int i = 1; i < Count; i++) {
				materialsInfo.Add (Convert.ToInt32(Attrs [SN + i].InnerText), Convert.ToInt32(Attrs [count + i].InnerText));
			}
			BlueprintInfo BlueInfo = SetTableInfo [itemSN];
			BlueInfo.Materials = materialsInfo;
		}

		foreach (XmlElement reward in RewardTable.ChildNodes) {
			CreateItemInfo createInfo	= new CreateItemInfo ();
			int iItemSN					= Convert.ToInt32 (reward ["iItemSN"].InnerText);	// 藍圖創造的ID
			createInfo.UID 				= Convert.ToInt32 (reward ["UID"].InnerText);	// 在試規表內的Key，用來尋找UID
			createInfo.ID				= iItemSN;
			createInfo.Gender			= StringToGender (reward ["eGender"].InnerText);	// genderMatch要用的東西
			createInfo.Figure			= StringToFigure (reward ["byClass"].InnerText);	// figureMatch要用的東西
			createInfo.Sender			= reward ["sender"].InnerText;						// 郵件
			createInfo.Subject			= reward ["subject"].InnerText;						// 郵件
			createInfo.Message			= reward ["message"].InnerText;						// 郵件
			createInfo.Type				= StringToTableType (reward ["item_type"].InnerText);	// 返回的表格類(CREATE_TABLE_TYPE)
			createInfo.ItemNum			= Convert.ToInt32 (reward ["item_seq"].InnerText);	// 實際製造的物品ID
			createInfo.Day				= StringToDay (reward ["item_owner"].InnerText);	// 物品的天數(STORE_TYPE)

			BlueprintInfo Blueprint		= SetTableInfo [iItemSN];
			List<CreateItemInfo> info 	= Blueprint.Optional;
			info.Add (createInfo);
		}

		return SetTableInfo;
	}
	public static Dictionary<int, JewelInfo> ReadJewelTable(string _Text) {
		XmlDocument TableXML = new XmlDocument();
		TableXML.LoadXml(_Text);

		XmlElement ItemTable					= TableXML ["Sheet1"];
		Dictionary<int, JewelInfo>	SetTableInfo	= new Dictionary<int, JewelInfo>();

		foreach (XmlElement SetInfo in ItemTable.ChildNodes) {
			JewelInfo	TimeScaleTable	= new JewelInfo ();
			int ItemSN					= Convert.ToInt32(SetInfo ["itemseq"].InnerText);

			TimeScaleTable.GradeType	= (GRADE_TYPE)Convert.ToInt32 (SetInfo ["iGradeType"].InnerText);
			TimeScaleTable.StateType	= (STATE_TYPE)Convert.ToInt32 (SetInfo ["iStateType"].InnerText);
			TimeScaleTable.Min			= Convert.ToInt32 (SetInfo ["iMin"].InnerText);
			TimeScaleTable.Max			= Convert.ToInt32 (SetInfo ["iMax"].InnerText);

			SetTableInfo.Add (ItemSN, TimeScaleTable);
		}
		return SetTableInfo;
	}

	public static Dictionary<int, MaterialInfo> ReadMaterialTable(string _Text) {
		XmlDocument TableXML = new XmlDocument();
		TableXML.LoadXml(_Text);

		XmlElement ItemTable					= TableXML ["Sheet1"];
		Dictionary<int, MaterialInfo>	SetTableInfo	= new Dictionary<int, MaterialInfo>();
		foreach (XmlElement Table in ItemTable.ChildNodes) {
			MaterialInfo Info		= new MaterialInfo();
			string FileName			= Table ["strFileName"].InnerText;
			Info.AssetName			= FileName;
			Info.Version			= 1;
			Info.Path				= "Char/General/" + FileName;
			Info.ID 				= Convert.ToInt32(Table ["iItemSN"].InnerText);
			Info.ItemName 			= CustomFunction.ChangeSpecial (Table ["strItemName"].InnerText);
			Info.FileName 			= FileName;
			Info.Description 		= CustomFunction.ChangeSpecial (Table ["strDesc"].InnerText);
			Info.ItemGroup			= Convert.ToInt32(Table ["iItem_Group"].InnerText);
			Info.RatingType			= StringToRatingType (Table ["byRatingType"].InnerText);
			Info.IsSellEnable 		= StringToBoolean(Table ["bSellEnable"].InnerText);
			Info.Condition 			= StringToCondition(Table ["byCondition"].InnerText);
			Info.PriceType 			= StringToPriceType(Table ["byPriceType"].InnerText);
			Info.PriceDay 			= Convert.ToInt32(Table ["iPrice"].InnerText);
			Info.PriceWeek 			= Info.PriceMonth = Info.PriceIndefinite = Info.PriceFixed = Info.PriceDay;
			Info.TotalLimit			= Convert.ToInt32(Table ["limit_total_quantity"].InnerText);
			Info.SingleLimit		= Convert.ToInt32(Table ["limit_single_quantity"].InnerText);
			Info.LimitLevel			= Convert.ToInt32(Table ["limit_level"].InnerText);
			Info.IsTradeEnable		= StringToBoolean(Table ["bTradeEnable"].InnerText);

			ABInfo IconInfo		= new ABInfo ();
			Info.FileName = FileName;
			IconInfo.AssetName	= FileName + "_icon";
			IconInfo.Version	= Info.Version;
			IconInfo.Path		= "/LoveBeatM/(os)/itemicon/" + IconInfo.AssetName;
			Info.IconABInfo = IconInfo;

			SetTableInfo.Add (Info.ID, Info);
		}
		return SetTableInfo;
	}

	/// <summary>
	/// 情侶互動table
	/// </summary>
	public static Dictionary<string, List<CouplePoseAniInfo>> ReadCouplePoseTable(string _Text)
	{
		Dictionary<string, List<CouplePoseAniInfo>>		table = new Dictionary<string, List<CouplePoseAniInfo>>();
		XmlDocument TableXML = new XmlDocument();
		TableXML.LoadXml(_Text);

		XmlElement ItemTable = TableXML ["Sheet1"];
		foreach (XmlElement Table in ItemTable.ChildNodes) {
			CouplePoseAniInfo info	= new CouplePoseAniInfo ();
			ABInfo bundleInfo		= new ABInfo ();

			bundleInfo.AssetName	= Table["AssetName"].InnerText;
			bundleInfo.Version		= Convert.ToInt32(Table["Version"].InnerText);
			bundleInfo.Path			= Table["Path"].InnerText;
			info.ABInfo				= bundleInfo;

			info.ServerSendSN		= Convert.ToInt32 (Table["ServerSendSN"].InnerText);
			info.AnimatorString		= Table["AnimatorString"].InnerText;
			info.AniType			= Table["AniType"].InnerText;
			info.PlayTime			= Convert.ToSingle (Table["PlayTime"].InnerText);
			info.Figure				= StringToFigure (Table ["byClass"].InnerText);
			info.IsLoop				= Convert.ToBoolean (Table["Loop"].InnerText);

			string TF				= Table["TargetFigure"].InnerText;
			List<FIGURE>	tfList	= new List<FIGURE> ();
			foreach (string s in TF.Split('_')) {
				switch (s) {
				case "ALL": tfList.Add (FIGURE.NONE); break;
				case "F2": tfList.Add (FIGURE.F2); break;
				case "F3": tfList.Add (FIGURE.F3); break;
				case "F4": tfList.Add (FIGURE.F4); break;
				case "M1": tfList.Add (FIGURE.M1); break;
				case "M3": tfList.Add (FIGURE.M3); break;
				case "M4": tfList.Add (FIGURE.M4); break;
				}
			}
			info.TargetFigure = tfList;

			string[] ObjAssetName	= Table["Obj_AssetName"].InnerText.Split (new char[]{ ',' });
			if (ObjAssetName != null) {
				string[] ObjVersion		= Table["Obj_Version"].InnerText.Split (new char[]{ ',' });
				string[] ObjPath		= Table["Obj_Path"].InnerText.Split (new char[]{ ',' });
				string[] CRC_Android			= null;
				if (Table ["Obj_CRC_Android"] != null) {
					CRC_Android				= Table["Obj_CRC_Android"].InnerText.Split (new char[]{ ',' });
				}
				string[] addBips		= null;
				if(Table["Add_BIP"] != null) {
					addBips					= Table["Add_BIP"].InnerText.Split (new char[]{ ',' });
				}

				List<ABInfo>	BundleList	= new List<ABInfo>(ObjAssetName.Length);
				List<string> BipList	= new List<string>(ObjAssetName.Length);
				for (int i = 0; i < ObjAssetName.Length; i++) {
					string objname	= ObjAssetName [i].Trim();
					if (ObjAssetName [i].Trim () != string.Empty) {
						ABInfo objBundle	= new ABInfo ();
						objBundle.AssetName	= objname;
						objBundle.Version	= Convert.ToInt32(ObjVersion [i]);
						objBundle.Path		= CustomFunction.ChangeSpecial( ObjPath[i] );

						if (CRC_Android != null) {
							if (CRC_Android.Length - 1 < i || CRC_Android [i] == string.Empty) {
								objBundle.CRC = 0;
							} else {
								objBundle.CRC = Convert.ToUInt32 (CRC_Android [i]);
							}
						}
						BundleList.Add (objBundle);

						if (addBips != null) {
							BipList.Add (addBips[i]);
						}
					}
				}
				info.Obj_InfoList = BundleList;
				info.Add_BipList = BipList;
			}


			if (table.ContainsKey (info.AnimatorString)) {
				table[info.AnimatorString].Add (info);
			} else {
				List<CouplePoseAniInfo> ccc = new List<CouplePoseAniInfo> ();
				ccc.Add (info);
				table.Add (info.AnimatorString, ccc);
			}
		}
		return table;
	}
}
