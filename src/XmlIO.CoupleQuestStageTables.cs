/*
 * Turns spreadsheet-style XML text into lookup tables for couple items, couple experience, family
 * items, coupons, rare animations, challenge rewards, random boxes, quests, attendance, stages and
 * game modes. Each reader loads the text into an XmlDocument and takes the root element, which is
 * named Sheet1 for every table except stages, whose root is Stage. It then walks the root's child
 * rows, reads named columns through the row element's indexer and converts their inner text. Most
 * readers return a dictionary keyed by one column, so a repeated key makes Dictionary.Add throw
 * and aborts that table. The reward and box readers instead filter rows by an ID passed in and
 * choose male or female columns from PlayerInfo.Inst.Gender. The methods shown keep no fields, so
 * they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;


public partial class XmlIO : MonoBehaviour {
   
    // InGame :: 로직 :: 파싱 :: 커플 ( XmlCouple ) 
  
    // 커플 아이템 불러오기
    public static Dictionary<int, CoupleInfo> ReadCoupleItemTable( string _Text ) {
        XmlDocument XmlDoc = new XmlDocument();
        // LoadXml throws XmlException on malformed text before any row is read, so no partial
        // table is ever built from broken input.
        XmlDoc.LoadXml(_Text);
        // Every column below is read as element["name"], which returns null when the row has no
        // child of that name, so a row missing a required column throws NullReferenceException at
        // .InnerText.
        XmlElement Root = XmlDoc["Sheet1"];

        Dictionary<int, CoupleInfo> Dic = new Dictionary<int, CoupleInfo>();

        // Every child of the root must be an element, because foreach casts each node to
        // XmlElement; a comment node placed between rows would throw InvalidCastException.
        foreach (XmlElement element in Root.ChildNodes) {
            CoupleInfo Info = new CoupleInfo();

            // AssetBundle
            string AssetName = element["strFileName"].InnerText;
            Info.AssetName = AssetName;
         
            // Version
            if (element["Version"].InnerText == string.Empty) { // 바뀌면 안되니까
                // An empty Version cell becomes 1 rather than reaching Convert.ToInt32, which
                // throws FormatException on an empty string; the icon and mask bundles built below
                // reuse this same version.
                Info.Version = 1; 
            }
            else { 
                Info.Version = Convert.ToInt32(element["Version"].InnerText); 
            }

            // The couple bundle path is the fixed prefix plus the asset name, so asset "abc" gives
            // "/lovebeatm/(os)/couple/abc".
            Info.Path = "/lovebeatm/(os)/couple/" + AssetName;

            // ID
            Info.ID = Convert.ToInt32( element["iItemSN"].InnerText );

            // Name
            Info.ItemName = CustomFunction.ChangeSpecial(element["strItemName"].InnerText);

            // FileName
            Info.FileName = AssetName;

            // TotalLimit
            Info.TotalLimit = Convert.ToInt32(element["limit_total_quantity"].InnerText);

            // Description
            Info.Description = CustomFunction.ChangeSpecial(element["strDesc"].InnerText);

            // Gender
            Info.Gender = StringToGender(element["eGender"].InnerText);

            // Figure
            Info.Figure = StringToFigure(element["byClass"].InnerText);

            // SellEnable
            Info.IsSellEnable = StringToBoolean(element["bSellEnable"].InnerText);

            // Condition
            Info.Condition = StringToCondition(element["byCondition"].InnerText);

            // PriceType
            Info.PriceType = StringToPriceType(element["byPriceType"].InnerText);

            // Four duration prices come from separate columns; this sheet names the day price
            // iPrice, while the family sheet names it iPrice_Day.
            Info.PriceDay = Convert.ToInt32( element["iPrice"].InnerText );
            Info.PriceWeek = Convert.ToInt32( element["iPrice_Week"].InnerText );
            Info.PriceMonth = Convert.ToInt32( element["iPrice_Month"].InnerText );
            Info.PriceIndefinite = Convert.ToInt32( element["iPrice_Indefinite"].InnerText );
            
            // FixedPrice
            Info.PriceFixed = Convert.ToInt32(element["iFixedPrice"].InnerText);

            // BuyDate
            Info.BuyDate = StringToBuyDate(element["strBuyDate"].InnerText);

            // Type
            Info.Type = GetCoupleType( element["eRelativeType"].InnerText );

            // ItemGroup
            Info.ItemGroup = Convert.ToInt32( element["ServerSendSN"].InnerText );

            // LimitLevel // 제한 커플 레벨
            Info.LimitLevel = Convert.ToInt32( element["limit_level"].InnerText );

            // PerExp
            Info.PerExp = Convert.ToInt32( element["perEXP"].InnerText );

            // PerBeat
            Info.PerBeat = Convert.ToInt32( element["perBeat"].InnerText );

            // AddFamPoint
            Info.AddFamPoint = Convert.ToInt32( element["addFamPoint"].InnerText );

            // AddCouplePoint
            Info.AddCouplePoint = Convert.ToInt32( element["addCouplePoint"].InnerText );

            // Camera Type 
            Info.CameraType = Convert.ToInt32(element["CameraType"].InnerText);
            #region Icon ABInfo

            // Every couple item gets an icon bundle derived from its asset name: for "abc" the
            // asset is "abc_icon" at "/lovebeatm/(os)/itemicon/abc_icon", carrying the item's
            // version.
            ABInfo IconABInfo = new ABInfo();
            IconABInfo.AssetName = AssetName + "_icon";

            IconABInfo.Version = Info.Version;
            string path = "/lovebeatm/(os)/itemicon/" + IconABInfo.AssetName;
            IconABInfo.Path = path;
            Info.IconABInfo = IconABInfo;
            #endregion

            // 메쉬 / 이미지 번들
            if (Info.Type == COUPLE_TYPE.Skin) {
                // Only Skin items get a mask bundle, named "abc_mask" under the couple path for
                // asset "abc"; for other types MaskABInfo keeps whatever a new CoupleInfo holds,
                // so readers of that field must check the type first.
                ABInfo MaskABInfo = new ABInfo();

                string MeshAssetName = AssetName + "_mask";
                MaskABInfo.AssetName = MeshAssetName;

                MaskABInfo.Version = Info.Version;

                string meshPath = "/lovebeatm/(os)/couple/" + MeshAssetName;
                MaskABInfo.Path = meshPath;

                Info.MaskABInfo = MaskABInfo;
            }

            // Items are keyed by iItemSN; a second row with the same number throws
            // ArgumentException and the whole table is lost.
            Dic.Add(Info.ID, Info);
        }

        return Dic;
    }

    /// <summary>
    /// Maps the eRelativeType label by exact, case-sensitive match; the label "Item" maps to
    /// Flower, and any other unknown text maps to NONE. A typo therefore does not fail parsing, but
    /// it silently prevents the Skin branch above from matching.
    /// </summary>
    private static COUPLE_TYPE GetCoupleType( string str ) {
        switch (str) {
            case "Item":
                return COUPLE_TYPE.Flower;
            case "Pose":
                return COUPLE_TYPE.Pose;
            case "Skin":
                return COUPLE_TYPE.Skin;
            case "Background":
                return COUPLE_TYPE.Background;
        }

        return COUPLE_TYPE.NONE;
    }

    // 커플 경험치
    public static int[] ReadCoupleExpTable( string _Text ) {
        XmlDocument XmlDoc = new XmlDocument();
        XmlDoc.LoadXml(_Text);
        XmlElement Root = XmlDoc["Sheet1"];

        List<int> ExpList = new List<int>();

        foreach (XmlElement element in Root.ChildNodes) {
            // One entry is added per row in document order, so index 0 holds the first row's
            // Couple_Point; the array has exactly as many entries as the sheet has rows.
            ExpList.Add( Convert.ToInt32(element["Couple_Point"].InnerText));
        }

        return ExpList.ToArray();
    }

       public static int ReadCoupleMaxExpTable( string _Text )
       {
           XmlDocument XmlDoc = new XmlDocument();
           XmlDoc.LoadXml( _Text );
           XmlElement Root = XmlDoc[ "Sheet1" ];

           // Reads only the last row, so the result equals the final element of
           // ReadCoupleExpTable's array for the same text; for rows holding 100, 250 and 600 it
           // returns 600 without looking at the earlier rows.
           return int.Parse( Root.ChildNodes[Root.ChildNodes.Count - 1]["Couple_Point"].InnerText );
	   }

	 // InGame :: 로직 :: 파싱 :: 패밀리 ( XmlFamily )
    // 패밀리 구매 테이블
    public static Dictionary<int, FamItemInfo> ReadFamTable(string _Text) {
        XmlDocument XmlDoc = new XmlDocument();
        XmlDoc.LoadXml(_Text);
        XmlElement Root = XmlDoc["Sheet1"];

        Dictionary<int, FamItemInfo> Dic = new Dictionary<int, FamItemInfo>();
        foreach (XmlElement element in Root.ChildNodes) {
            FamItemInfo Info = new FamItemInfo();
            // Family items are keyed by iItemSN, and duplicates throw in Dictionary.Add just as in
            // the couple table.
            Info.ID = System.Convert.ToInt32(element["iItemSN"].InnerText);

            // item_type goes through StringToTableType, and item_seq is kept as SubID alongside
            // it.
            Info.TableType = StringToTableType(element["item_type"].InnerText);
            Info.SubID = System.Convert.ToInt32(element["item_seq"].InnerText);

            Info.FamLevel = System.Convert.ToInt32(element["limit_fam_lv"].InnerText);

            Info.IsSellEnable = StringToBoolean(element["bSellEnable"].InnerText);

            Info.PriceType = StringToPriceType(element["byPriceType"].InnerText);

            Info.PriceDay = Convert.ToInt32(element["iPrice_Day"].InnerText);
            Info.PriceWeek = Convert.ToInt32(element["iPrice_Week"].InnerText);
            Info.PriceMonth = Convert.ToInt32(element["iPrice_Month"].InnerText);
            Info.PriceIndefinite = Convert.ToInt32(element["iPrice_Indefinite"].InnerText);

            Dic.Add(Info.ID, Info);
        }
        return Dic;
    }

    // InGame :: 로직 :: 파싱 :: 쿠폰 ( XmlCoupon )
    // 쿠폰 테이블
    public static Dictionary<int, CouponTableInfo> ReadCouponTable(string _Text) {
        XmlDocument XmlDoc = new XmlDocument();
        XmlDoc.LoadXml(_Text);
        XmlElement Root = XmlDoc["Sheet1"];

        Dictionary<int, CouponTableInfo> Dic = new Dictionary<int, CouponTableInfo>();
        foreach (XmlElement element in Root.ChildNodes) {
            CouponTableInfo Info = new CouponTableInfo();

            Info.ID = Convert.ToInt32(element["iItemSN"].InnerText);
            Info.ItemName = CustomFunction.ChangeSpecial(element["strItemName"].InnerText);
            Info.DiscountRate = Convert.ToInt32(element["iDiscount"].InnerText);

            // The item type is compared as raw text: "126" maps to ALL, "1" defers to iPart, and
            // "7", "8" and "9" map to accessory, general and set. Any other value leaves Category
            // as a new CouponTableInfo holds it.
            string ItemType = element["iItem_type"].InnerText;
            if (ItemType == "126") { // 전체
                Info.Category = FILTER_TYPE.ALL;
            }
            else if (ItemType == "1") { // 아바타
                string Part = element["iPart"].InnerText;
                // Only parts "1" to "5" are mapped; any other iPart on an avatar coupon also
                // leaves Category unset, without an error.
                switch (Part) {
                    case "1":
                        Info.Category = FILTER_TYPE.HAIR;
                        break;
                    case "2":
                        Info.Category = FILTER_TYPE.FACE;
                        break;
                    case "3":
                        Info.Category = FILTER_TYPE.TUNIC;
                        break;
                    case "4":
                        Info.Category = FILTER_TYPE.PANTS;
                        break;
                    case "5":
                        Info.Category = FILTER_TYPE.SHOES;
                        break;
                }
            }
            else if (ItemType == "7") { // 액세서리
                Info.Category = FILTER_TYPE.ACCESSORY;
            }
            else if (ItemType == "8") { // 잡화
                Info.Category = FILTER_TYPE.GENERAL;
            }
            else if (ItemType == "9") { // 코디세트
                Info.Category = FILTER_TYPE.SET;
            }

            string retention = element["iRetention"].InnerText;
            // Retention "0" to "3" maps to NONE, Day1, Day7 and Day30. Unlike the reward readers,
            // which fall back to UNLIMITED, an unknown value here is fatal.
            switch (retention) {
                case "0":
                    Info.Day = DAY.NONE;
                    break;
                case "1":
                    Info.Day = DAY.Day1;
                    break;
                case "2":
                    Info.Day = DAY.Day7;
                    break;
                case "3":
                    Info.Day = DAY.Day30;
                    break;
                default:
                    Debug.LogError("존재할수 없는 Retention 타입 : " + retention);
                    // This returns null for the whole table and discards rows already parsed, so
                    // one row with iRetention "4" logs an error and the caller receives null
                    // rather than a partial dictionary.
                    return null;
            }

            Dic.Add(Info.ID, Info);
        }

        return Dic;
    }

    // InGame :: 로직 :: 파싱 :: 희귀 ( XmlRareAni )
    // 희귀 테이블
    public static List<RareAniInfo> ReadRareAniTable( string _text, FIGURE _figure ) {
        XmlDocument XmlDoc = new XmlDocument();
        XmlDoc.LoadXml( _text );
        XmlElement Root = XmlDoc[ "Sheet1" ];

        List<RareAniInfo> list = new List<RareAniInfo>();
        foreach (XmlElement element in Root.ChildNodes) {
            // A row is kept when byClass is exactly "All" or converts through StringToFigure to
            // _figure. Other rows are skipped before their remaining columns are read, so those
            // columns need not parse.
            string Figure = element[ "byClass" ].InnerText;
            if (Figure != "All") {
                FIGURE figure = StringToFigure( Figure );
                if (figure != _figure) {
                    continue;
                }
            }
            
            // ABInfo
            ABInfo info = ReadABInfo( element );

            // Bip
            string Bip = element[ "AddBip" ].InnerText;

            // Type
            RareAniType Type = RareAniType.PARTICLE;
            // Type text other than Particle, AddObj or Animation keeps the PARTICLE value set
            // above.
            string type_text = element["Type"].InnerText;
            switch (type_text) {
                case ("Particle"): {
                        Type = RareAniType.PARTICLE;
                    } break;
                case ("AddObj"): {
                        Type = RareAniType.ADD_OBJ;
                    } break;
                case ("Animation"): {
                        Type = RareAniType.CHAR_ANIMATION;
                    } break;
            }

            // Scale Bip
            string ScaleBip = element[ "Scale_BIP" ].InnerText;

            // Scale
            float Scale = Convert.ToSingle( element[ "Scale" ].InnerText );

            // Play Time
            float PlayTime = Convert.ToSingle( element[ "PlayTime" ].InnerText );

            // Acc Type
            ACCESSORY_TYPE AccType = ACCESSORY_TYPE.NONE;
            // RemoveAccType is optional: an absent column is checked for null and yields NONE
            // instead of throwing.
            if (element[ "RemoveAccType" ] != null) {
                AccType = StringToAccType( element[ "RemoveAccType" ].InnerText );
            }

            // The constructor takes its arguments in the order bundle, type, bip, play time,
            // scale, scale bip, accessory type; play time comes before scale here, the reverse of
            // the order they were read.
            RareAniInfo new_data = new RareAniInfo(info, Type, Bip, PlayTime, Scale, ScaleBip, AccType);

            list.Add( new_data );
        }
        return list;
    }

    // InGame :: 로직 :: 파싱 :: 미션 ( XmlChallenge )
    // 미션 보상 테이블
    public static ChallengeReward ReadChallengeReward(string _text, int _ChallengeID) {
        XmlDocument XmlDoc = new XmlDocument();
        XmlDoc.LoadXml(_text);
        XmlElement Root = XmlDoc["Sheet1"];

        string itemType, itemseq, itemowner, itemCount;
        // The player's gender picks which column names the loop reads; any gender other than MALE
        // reads the woman columns.
        if (PlayerInfo.Inst.Gender == GENDER.MALE) {
            itemType = "man_itemtype";
            itemseq = "man_itemseq";
            itemowner = "man_itemowner";
            itemCount = "man_item_count";
        }
        else {
            itemType = "woman_itemtype";
            itemseq = "woman_itemseq";
            itemowner = "woman_itemowner";
            itemCount = "woman_item_count";
        }

        // Rows are scanned in document order and the first row whose uid matches wins; later rows
        // with the same uid are never read.
        foreach (XmlElement element in Root.ChildNodes) {
            int uid = Convert.ToInt32(element["uid"].InnerText);
            if (uid == _ChallengeID) {
                ChallengeReward reward = new ChallengeReward();

                // The item type number is cast directly to eItemType, so a number with no named
                // member still produces a value rather than an error.
                reward.ItemType = (eItemType)Convert.ToInt32(element[itemType].InnerText);
                reward.ItemID = Convert.ToInt32(element[itemseq].InnerText);

                reward.Count = Convert.ToInt32(element[itemCount].InnerText);
                string DayStr = element[itemowner].InnerText;
                // Owner "1", "2" and "3" map to Day1, Day7 and Day30; every other value, including
                // "0" or an empty cell, gives UNLIMITED.
                switch (DayStr) {
                    case "1":
                        reward.Day = DAY.Day1;
                        break;
                    case "2":
                        reward.Day = DAY.Day7;
                        break;
                    case "3":
                        reward.Day = DAY.Day30;
                        break;
                    default:
                        reward.Day = DAY.UNLIMITED;
                        break;
                }

                return reward;
            }
        }

        // 예외처리
        return null;
    }

    /// <summary>
    /// Collects every row whose iItemSN equals _boxID, in document order, so a box with three rows
    /// yields three BoxItemInfo entries. A box with no rows yields an empty list, never null.
    /// </summary>
    public static List<BoxItemInfo> ReadRandomBoxTable(string _text, int _boxID) {
        XmlDocument XmlDoc = new XmlDocument();
        XmlDoc.LoadXml(_text);
        XmlElement Root = XmlDoc["Sheet1"];

        List<BoxItemInfo> list = new List<BoxItemInfo>();

        string itemType, itemseq, itemowner, itemCount;
        if (PlayerInfo.Inst.Gender == GENDER.MALE) {
            itemType = "man_itemtype";
            itemseq = "man_itemseq";
            itemowner = "man_itemowner";
            itemCount = "man_item_count";
        }
        else {
            itemType = "woman_itemtype";
            itemseq = "woman_itemseq";
            itemowner = "woman_itemowner";
            itemCount = "woman_item_count";
        }

        foreach (XmlElement element in Root.ChildNodes) {
            // iItemSN is parsed on every row before the match test, so even rows for other boxes
            // must hold a number there.
            int iItemSN = Convert.ToInt32( element[ "iItemSN" ].InnerText );
            if (iItemSN == _boxID) {
                BoxItemInfo item = new BoxItemInfo();
                item.ItemType = (eItemType)Convert.ToInt32(element[itemType].InnerText);
                item.ItemSeq = Convert.ToInt32(element[itemseq].InnerText);
                item.ItemCount = Convert.ToInt32(element[itemCount].InnerText);
                string DayStr = element[itemowner].InnerText;

                switch (DayStr) {
                    case "1":
                        item.Day = DAY.Day1;
                        break;
                    case "2":
                        item.Day = DAY.Day7;
                        break;
                    case "3":
                        item.Day = DAY.Day30;
                        break;
                    default:
                        item.Day = DAY.UNLIMITED;
                        break;
                }

                list.Add(item);
            }
        }

        return list;
    }

    // InGame :: 로직 :: 파싱 :: 퀘스트 ( XmlQuest )
    public static Dictionary<int, QuestInfo> ReadQuestTable(string _Text) {
        XmlDocument XmlDoc = new XmlDocument();
        XmlDoc.LoadXml(_Text);
        XmlElement Root = XmlDoc["Sheet1"];

        Dictionary<int, QuestInfo> Dic = new Dictionary<int, QuestInfo>();
        foreach (XmlElement element in Root.ChildNodes) {
            // A row whose is_enable is 2 is skipped before any other column is read, so disabled
            // rows may have incomplete data; every other value keeps the row.
            if (System.Convert.ToInt32(element["is_enable"].InnerText) == 2)
                continue;

            QuestInfo Info = new QuestInfo();

            Info.ID = System.Convert.ToInt32(element["ID"].InnerText);
            Info.Title = CustomFunction.ChangeSpecial(element["Title"].InnerText);
            Info.Desc = CustomFunction.ChangeSpecial(element["Desc"].InnerText);
            // Convert.ToBoolean accepts "True" or "False" in any letter case, but numeric text
            // such as "1" throws FormatException.
            if (System.Convert.ToBoolean(element["TimeLimit"].InnerText)) {
                Info.IsLimit = true;
            }
            else {
                Info.IsLimit = false;
            }

            Info.MaxCount = Convert.ToInt32(element["Max_Count"].InnerText);

            string type = element["QUEST_TYPE"].InnerText;
            switch (type) {
                case "Input": {
                        Info.Type = QUEST_TYPE.INPUT;
                        // PopupUI is read only for Input quests, so rows of other types may omit
                        // that column.
                        Info.PopupUI = element["PopupUI"].InnerText;
                    }
                    break;
                case "Tutorial": {
                        Info.Type = QUEST_TYPE.TUTORIAL;
                    }
                    break;
                default: {
                        Info.Type = QUEST_TYPE.DEFAULT;
                    }
                    break;
            }

            // Male and female rewards are both stored, and choosing between them is left to
            // whoever uses QuestInfo.
            Info.Male_ItemType = (eItemType)System.Convert.ToInt32(element["man_item_type"].InnerText);
            Info.Male_ItemSeq = System.Convert.ToInt32(element["man_item_seq"].InnerText);
            Info.Male_Owner = System.Convert.ToInt32(element["man_item_owner"].InnerText);

            Info.Female_ItemType = (eItemType)System.Convert.ToInt32(element["woman_item_type"].InnerText);
            Info.Female_ItemSeq = System.Convert.ToInt32(element["woman_item_seq"].InnerText);
            Info.Female_Owner = System.Convert.ToInt32(element["woman_item_owner"].InnerText);

            Dic.Add(Info.ID, Info);
        }
        return Dic;
    }

    // InGame :: 로직 :: 파싱 :: 출석 ( XmlAttendance )
    public static Dictionary<DayOfWeek, AttendanceInfo> ReadAttendanceTable(string _Text) {
        XmlDocument XmlDoc = new XmlDocument();
        XmlDoc.LoadXml(_Text);
        XmlElement Root = XmlDoc["Sheet1"];

        Dictionary<DayOfWeek, AttendanceInfo> Dic = new Dictionary<DayOfWeek, AttendanceInfo>();
        foreach (XmlElement element in Root.ChildNodes) {
            AttendanceInfo Info = new AttendanceInfo();

            Info.ID = System.Convert.ToInt32(element["ID"].InnerText);
            // WeekType is cast to System.DayOfWeek, where 0 is Sunday and 6 is Saturday; this day,
            // not ID, is the dictionary key, so two rows with the same WeekType throw in
            // Dictionary.Add.
            Info.DayOfWeek = (DayOfWeek)System.Convert.ToInt32(element["WeekType"].InnerText);

            string PriceType = element["PriceType"].InnerText;
            // Only "2" and "3" are mapped; any other PriceType leaves the field as a new
            // AttendanceInfo holds it.
            switch (PriceType) {
                case "2":
                    Info.PriceType = PRICE_TYPE.GAMEMONEY;
                    break;
                case "3":
                    Info.PriceType = PRICE_TYPE.CASH;
                    break;
            }

            Info.Price = Convert.ToInt32(element["Price"].InnerText);
            //남성
            Info.Male_ItemType = (eItemType)System.Convert.ToInt32(element["man_item_type"].InnerText);
            Info.Male_ItemSeq = System.Convert.ToInt32(element["man_item_seq"].InnerText);
            Info.Male_ItemCount = System.Convert.ToInt32(element["man_item_count"].InnerText);
            Info.Male_ItemStr = element["man_item_name"].InnerText;
            string maleDayStr = element["man_item_owner"].InnerText;
            // Owner codes follow the same mapping as the reward readers: "1", "2" and "3" give
            // Day1, Day7 and Day30, and anything else gives UNLIMITED.
            switch (maleDayStr) {
                case "1":
                    Info.Male_Day = DAY.Day1;
                    break;
                case "2":
                    Info.Male_Day = DAY.Day7;
                    break;
                case "3":
                    Info.Male_Day = DAY.Day30;
                    break;
                default:
                    Info.Male_Day = DAY.UNLIMITED;
                    break;
            }

            //여성
            Info.Female_ItemType = (eItemType)System.Convert.ToInt32(element["woman_item_type"].InnerText);
            Info.Female_ItemSeq = System.Convert.ToInt32(element["woman_item_seq"].InnerText);
            Info.Female_ItemCount = System.Convert.ToInt32(element["woman_item_count"].InnerText);
            Info.Female_ItemStr = element["woman_item_name"].InnerText;
            string femaleDayStr = element["woman_item_owner"].InnerText;
            switch (femaleDayStr) {
                case "1":
                    Info.Female_Day = DAY.Day1;
                    break;
                case "2":
                    Info.Female_Day = DAY.Day7;
                    break;
                case "3":
                    Info.Female_Day = DAY.Day30;
                    break;
                default:
                    Info.Female_Day = DAY.UNLIMITED;
                    break;
            }

            Dic.Add(Info.DayOfWeek, Info);
        }

        return Dic;
    }

    // InGame :: 로직 :: 파싱 :: 스테이지 ( XmlStage )
    // 스테이지 테이블
    public static Dictionary<int, STAGEINFO> ReadStageTable(string _Text) {
        XmlDocument XmlDoc = new XmlDocument();
        XmlDoc.LoadXml(_Text);
        // The stage sheet's root element is named Stage rather than Sheet1, so text with a Sheet1
        // root leaves Root null here.
        XmlElement Root = XmlDoc["Stage"];

        Dictionary<int, STAGEINFO> Dic = new Dictionary<int, STAGEINFO>();
        ABInfo info = new ABInfo();
        foreach (XmlElement element in Root.ChildNodes) {
            STAGEINFO Info = new STAGEINFO();

            // ReadABInfo builds the stage's main bundle from the row, replacing the instance
            // created before the loop.
            info = ReadABInfo(element);

            Info.ID = System.Convert.ToInt32(element["ID"].InnerText);

            Info.ABInfo = info;

            // Each icon is built in a newly created ABInfo from its own L or S prefixed columns,
            // so the large and small icons are set up independently of the main bundle.
            info = new ABInfo();
            info.AssetName = CustomFunction.ChangeSpecial(element["LIcon_AssetName"].InnerText);
            info.Version = System.Convert.ToInt32(element["LIcon_Version"].InnerText);
            info.Path = CustomFunction.ChangeSpecial(element["LIcon_Path"].InnerText);

            Info.Icon_Large = info;

            info = new ABInfo();
            info.AssetName = CustomFunction.ChangeSpecial(element["SIcon_AssetName"].InnerText);
            info.Version = System.Convert.ToInt32(element["SIcon_Version"].InnerText);
            info.Path = CustomFunction.ChangeSpecial(element["SIcon_Path"].InnerText);

            Info.Icon_Small = info;

            // StageType is optional; when the column is absent the field keeps the STAGEINFO
            // default.
            if (element["StageType"] != null) {
                Info.StageType = GetStageType(element["StageType"].InnerText);
            }

            Dic.Add(Info.ID, Info);
        }

        return Dic;
    }

    /// <summary>
    /// Only the exact text "Zombie" gives ZOMBIE; every other value, including "zombie" or an empty
    /// cell, gives NORMAL.
    /// </summary>
    private static StageType GetStageType( string _Text ) {

        switch (_Text) {
            case "Zombie":
                return StageType.ZOMBIE;
        }

        return StageType.NORMAL;
    }

    public static Dictionary<GAMEMODE, MODEINFO> ReadModeTable( string _Text ) {
        XmlDocument XmlDoc = new XmlDocument();
        XmlDoc.LoadXml( _Text );
        XmlElement Root = XmlDoc[ "Sheet1" ];

        Dictionary<GAMEMODE, MODEINFO> Dic = new Dictionary<GAMEMODE, MODEINFO>();
        ABInfo info = new ABInfo();
        foreach (XmlElement element in Root.ChildNodes) {
            MODEINFO Info = new MODEINFO();

            Info.ID = System.Convert.ToInt32( element[ "ID" ].InnerText );
            // Modes are keyed by the Type column cast to GAMEMODE, not by ID, so two rows with the
            // same Type throw in Dictionary.Add.
            Info.MODE = (GAMEMODE)System.Convert.ToInt32( element[ "Type" ].InnerText );
            Info.Sorting = System.Convert.ToInt32( element[ "Sorting" ].InnerText );

            // bool.Parse accepts "True" or "False" in any letter case and throws on other text,
            // such as "1" or an empty cell.
            if (bool.Parse( element[ "Quick" ].InnerText )) {
                Info.QuickJoin = true;
            }
            else {
                Info.QuickJoin = false;
            }

            // The channel text is lowercased first, so "Genius" and "GENIUS" both match; any
            // unlisted or empty value becomes Common.
            switch (element[ "Channel" ].InnerText.ToLower()) {
                case "anytime":
                    Info.ChannelType = ChannelType.Anytime;
                    break;
                case "genius":
                    Info.ChannelType = ChannelType.Genius;
                    break;
                default:
                    Info.ChannelType = ChannelType.Common;
                    break;
            }

            info = new ABInfo();
            info.AssetName = CustomFunction.ChangeSpecial( element[ "LIcon_AssetName" ].InnerText );
            info.Version = System.Convert.ToInt32( element[ "LIcon_Version" ].InnerText );
            info.Path = CustomFunction.ChangeSpecial( element[ "LIcon_Path" ].InnerText );

            Info.Icon_Large = info;

            info = new ABInfo();
            info.AssetName = CustomFunction.ChangeSpecial( element[ "SIcon_AssetName" ].InnerText );
            info.Version = System.Convert.ToInt32( element[ "SIcon_Version" ].InnerText );
            info.Path = CustomFunction.ChangeSpecial( element[ "SIcon_Path" ].InnerText );

            Info.Icon_Small = info;

            info = new ABInfo();
            // A third icon, used for the room list, comes from the R prefixed columns and is built
            // the same way as the large and small icons.
            info.AssetName = CustomFunction.ChangeSpecial( element[ "RIcon_AssetName" ].InnerText );
            info.Version = System.Convert.ToInt32( element[ "RIcon_Version" ].InnerText );
            info.Path = CustomFunction.ChangeSpecial( element[ "RIcon_Path" ].InnerText );

            Info.Icon_RoomList = info;

            string AddPath = CustomFunction.ChangeSpecial( element[ "RIcon_Path" ].InnerText );

            Dic.Add( Info.MODE, Info );
        }

        return Dic;
    }
}
