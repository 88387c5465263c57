/*
 * Turns spreadsheet-style XML text and single cell strings into typed game data. The two table
 * readers load text whose root is Sheet1, treat each child element as one row, convert its cells
 * with Convert.ToInt32 and the string converters further down, attach an icon bundle descriptor
 * (plus a mask descriptor for skin rows) and key each row by its iItemSN serial. The remaining
 * helpers each map one cell string to an enum, bool, string array, bundle descriptor or height.
 * Most converters return a NONE-like or default value on text they don't recognise, while the
 * Convert calls throw on bad numbers.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

public partial class XmlIO : MonoBehaviour
{
    /// <summary>
    /// Reads every cell by child element name, so a row missing any named cell throws
    /// NullReferenceException, and an empty or non-numeric numeric cell throws FormatException from
    /// Convert.ToInt32. Either error aborts the whole table, not just that row.
    /// </summary>
    public static Dictionary<int, ProfileItemInfo> ReadProfileItemTable(string _Text)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(_Text);
        XmlElement xmlElement = xmlDoc["Sheet1"];
        Dictionary<int, ProfileItemInfo> dicProfileItemInfo = new Dictionary<int, ProfileItemInfo>();
        // The cast to XmlElement needs every child of Sheet1 to be an element. A comment node
        // between rows would fail the cast.
        foreach (XmlElement element in xmlElement.ChildNodes)
        {
            ProfileItemInfo itemData = new ProfileItemInfo();
            string AssetName = element["strFileName"].InnerText;
            itemData.AssetName = AssetName;

            // An empty Version cell means version 1. The same number is copied into the icon and
            // mask descriptors below, so all three bundles of a row share one version.
            if( element["Version"].InnerText == string.Empty )
                itemData.Version = 1;
            else
                itemData.Version = System.Convert.ToInt32(element["Version"].InnerText);

            // The bundle path is a fixed profile folder prefix plus the raw file name, and
            // FileName repeats the same text as AssetName.
            itemData.Path = "/lovebeatm/(os)/profile/" + AssetName;
            itemData.ID = System.Convert.ToInt32(element["iItemSN"].InnerText);
            itemData.ItemName = CustomFunction.ChangeSpecial(element["strItemName"].InnerText);
            itemData.FileName = AssetName;
            itemData.TotalLimit = System.Convert.ToInt32(element["limit_total_quantity"].InnerText);
            itemData.Description = CustomFunction.ChangeSpecial(element["strDesc"].InnerText);
            // Unmatched text falls back here: gender to NONE, figure to FIGURE.NONE, sell flag to
            // false, condition to NONE, and price type to CASH.
            itemData.Gender = XmlIO.StringToGender(element["eGender"].InnerText);
            itemData.Figure = XmlIO.StringToFigure(element["byClass"].InnerText);
            itemData.IsSellEnable = XmlIO.StringToBoolean(element["bSellEnable"].InnerText);
            itemData.Condition = XmlIO.StringToCondition(element["byCondition"].InnerText);
            itemData.PriceType = XmlIO.StringToPriceType(element["byPriceType"].InnerText);
            // Each of the five prices sits in its own cell in this table, unlike the fam table,
            // which packs them into one iPrices cell.
            itemData.PriceDay = System.Convert.ToInt32(element["iPrice"].InnerText);
            itemData.PriceWeek = System.Convert.ToInt32(element["iPrice_Week"].InnerText);
            itemData.PriceMonth = System.Convert.ToInt32(element["iPrice_Month"].InnerText);
            itemData.PriceIndefinite = System.Convert.ToInt32(element["iPrice_Indefinite"].InnerText);
            itemData.PriceFixed = System.Convert.ToInt32(element["iFixedPrice"].InnerText);
            itemData.BuyDate = XmlIO.StringToBuyDate(element["strBuyDate"].InnerText);
            // The Skin check below reads this value, so it must be set before the descriptors are
            // built.
            itemData.Type = XmlIO.GetCoupleType(element["eRelativeType"].InnerText);
            itemData.ItemGroup = System.Convert.ToInt32(element["ServerSendSN"].InnerText);
            itemData.LimitLevel = System.Convert.ToInt32(element["limit_level"].InnerText);
            itemData.PerExp = System.Convert.ToInt32(element["perEXP"].InnerText);
            itemData.PerBeat = System.Convert.ToInt32(element["perBeat"].InnerText);
            itemData.AddFamPoint = System.Convert.ToInt32(element["addFamPoint"].InnerText);
            itemData.AddCouplePoint = System.Convert.ToInt32(element["addCouplePoint"].InnerText);
            itemData.CameraType = System.Convert.ToInt32(element["CameraType"].InnerText);

            // Example: file name "hat01" gives icon asset "hat01_icon", stored under the item icon
            // folder rather than the profile folder.
            ABInfo iconABInfo = new ABInfo();
            iconABInfo.AssetName = AssetName + "_icon";
            iconABInfo.Version = itemData.Version;
            iconABInfo.Path = "/lovebeatm/(os)/itemicon/" + iconABInfo.AssetName;
            itemData.IconABInfo = iconABInfo;

            // Only skin rows get a mask descriptor, named with a "_mask" suffix in the profile
            // folder. Other rows leave MaskABInfo unassigned here.
            if( itemData.Type == COUPLE_TYPE.Skin )
            {
                ABInfo maskABInfo = new ABInfo();
                maskABInfo.AssetName = AssetName + "_mask";
                maskABInfo.Version = itemData.Version;
                maskABInfo.Path = "/lovebeatm/(os)/profile/" + maskABInfo.AssetName;

                itemData.MaskABInfo = maskABInfo;
            }

            // Dictionary.Add throws ArgumentException if two rows share an iItemSN, so serials
            // must be unique within a sheet.
            dicProfileItemInfo.Add(itemData.ID, itemData);
        }
        return dicProfileItemInfo;
    }

    /// <summary>
    /// Same row walk, defaults, icon and mask handling as ReadProfileItemTable, building
    /// FamProfileItemInfo. The one difference is the price layout, read from a single
    /// comma-separated cell.
    /// </summary>
    public static Dictionary<int, FamProfileItemInfo> ReadFamProfileItemTable(string _Text)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(_Text);
        XmlElement xmlElement = xmlDoc["Sheet1"];
        Dictionary<int, FamProfileItemInfo> dicFamProfileItemInfo = new Dictionary<int, FamProfileItemInfo>();
        foreach (XmlElement element in xmlElement.ChildNodes)
        {
            FamProfileItemInfo itemData = new FamProfileItemInfo();
            string AssetName = element["strFileName"].InnerText;
            itemData.AssetName = AssetName;

            if( element["Version"].InnerText == string.Empty )
                itemData.Version = 1;
            else
                itemData.Version = System.Convert.ToInt32(element["Version"].InnerText);

            itemData.Path = "/lovebeatm/(os)/profile/" + AssetName;
            itemData.ID = System.Convert.ToInt32(element["iItemSN"].InnerText);
            itemData.ItemName = CustomFunction.ChangeSpecial(element["strItemName"].InnerText);
            itemData.FileName = AssetName;
            itemData.TotalLimit = System.Convert.ToInt32(element["limit_total_quantity"].InnerText);
            itemData.Description = CustomFunction.ChangeSpecial(element["strDesc"].InnerText);
            itemData.Gender = XmlIO.StringToGender(element["eGender"].InnerText);
            itemData.Figure = XmlIO.StringToFigure(element["byClass"].InnerText);
            itemData.IsSellEnable = XmlIO.StringToBoolean(element["bSellEnable"].InnerText);
            itemData.Condition = XmlIO.StringToCondition(element["byCondition"].InnerText);
            itemData.PriceType = XmlIO.StringToPriceType(element["byPriceType"].InnerText);

            string strPrice = element["iPrices"].InnerText;
            // The cell must hold at least five comma-separated integers, in day, week, month,
            // indefinite, fixed order. Example: "100,600,2000,0,0" gives day 100, week 600, month
            // 2000, indefinite 0 and fixed 0. Fewer parts throw IndexOutOfRangeException, and
            // extra parts are ignored.
            string[] ArrPrice = strPrice.Split(',');
            itemData.PriceDay = System.Convert.ToInt32(ArrPrice[0]);
            itemData.PriceWeek = System.Convert.ToInt32(ArrPrice[1]);
            itemData.PriceMonth = System.Convert.ToInt32(ArrPrice[2]);
            itemData.PriceIndefinite = System.Convert.ToInt32(ArrPrice[3]);
            itemData.PriceFixed = System.Convert.ToInt32(ArrPrice[4]);

            itemData.BuyDate = XmlIO.StringToBuyDate(element["strBuyDate"].InnerText);
            itemData.Type = XmlIO.GetCoupleType(element["eRelativeType"].InnerText);
            itemData.ItemGroup = System.Convert.ToInt32(element["ServerSendSN"].InnerText);
            itemData.LimitLevel = System.Convert.ToInt32(element["limit_level"].InnerText);
            itemData.PerExp = System.Convert.ToInt32(element["perEXP"].InnerText);
            itemData.PerBeat = System.Convert.ToInt32(element["perBeat"].InnerText);
            itemData.AddFamPoint = System.Convert.ToInt32(element["addFamPoint"].InnerText);
            itemData.AddCouplePoint = System.Convert.ToInt32(element["addCouplePoint"].InnerText);
            itemData.CameraType = System.Convert.ToInt32(element["CameraType"].InnerText);

            ABInfo iconABInfo = new ABInfo();
            iconABInfo.AssetName = AssetName + "_icon";
            iconABInfo.Version = itemData.Version;
            iconABInfo.Path = "/lovebeatm/(os)/itemicon/" + iconABInfo.AssetName;
            itemData.IconABInfo = iconABInfo;

            if( itemData.Type == COUPLE_TYPE.Skin )
            {
                ABInfo maskABInfo = new ABInfo();
                maskABInfo.AssetName = AssetName + "_mask";
                maskABInfo.Version = itemData.Version;
                maskABInfo.Path = "/lovebeatm/(os)/profile/" + maskABInfo.AssetName;

                itemData.MaskABInfo = maskABInfo;
            }

            // As in the other reader, a repeated iItemSN throws and stops the load.
            dicFamProfileItemInfo.Add(itemData.ID, itemData);
        }

        return dicFamProfileItemInfo;
    }


    /*
     * BundleExplain
     * XML에 정의된 AB Bundle 정보를 들고있는 Class타입 변수에 매칭시키는 Method들.
     */
    private static ABInfo ReadABInfo(XmlElement _Element)
    {
        // An empty AssetName means the row has no bundle, and the method returns null instead of a
        // descriptor. An absent AssetName element throws before this test completes.
        if (_Element["AssetName"].InnerText == string.Empty || _Element["AssetName"].InnerText == null)
        {
            return null;
        }
        else
        {
            ABInfo abInfo = new ABInfo();
            abInfo.AssetName = CustomFunction.ChangeSpecial(_Element["AssetName"].InnerText);
            // Unlike the table readers, an empty Version here is not defaulted to 1;
            // Convert.ToInt32 throws on it.
            abInfo.Version = System.Convert.ToInt32(_Element["Version"].InnerText);
            abInfo.Path = CustomFunction.ChangeSpecial(_Element["Path"].InnerText);

            // CRC_Android is optional. If the element is absent, CRC is not set here at all. If it
            // is present but empty, CRC becomes 0. Otherwise the text must fit an unsigned 32-bit
            // value, or ToUInt32 throws.
            if( _Element["CRC_Android"] != null )
            {
                string textValue = _Element["CRC_Android"].InnerText;
                if (textValue == string.Empty)
                    abInfo.CRC = 0;
                else
                    abInfo.CRC = System.Convert.ToUInt32(_Element["CRC_Android"].InnerText);
            }

            return abInfo;
        }
    }

    private static bool ReplaceString(out string outStr, string inStr, string oldStr, string newStr)
    {
        // outStr gets the input first, so when nothing matches, the caller still receives the
        // original text alongside false.
        outStr = inStr;
        if (inStr.Contains(oldStr))
        {
            // Replace swaps every occurrence, not just the first. Example: "a_b_c" with "_" to "-"
            // gives "a-b-c" and returns true. An empty oldStr passes Contains but makes Replace
            // throw ArgumentException.
            outStr = inStr.Replace(oldStr, newStr);
            return true;
        }
        else
        {
            return false;
        }
    }

    private static bool IsPreload(string str)
    {
        // The order of these tests decides the result. "2" always returns false, even when full
        // download is on. Otherwise the full-download flag returns true for any text. Only without
        // that flag does the result depend on the text, where "1" gives true and anything else
        // gives false.
        if (str == "2")
        {
            return false;
        }
        else if (PlayerInfo.Inst.ResourcesFullDownload)
        {
            return true;
        }
        else if (str == "1")
        {
            return true;
        }
        return false;
    }

    private static float GetDefaultNametagHeight(FIGURE _figure)
    {
        // Figures without a case here (M2, F1, the T variants, COMMON and NONE) get a height of 0.
        switch (_figure)
        {
            case FIGURE.M1:
                return 0.514f;

            case FIGURE.M3:
                return 0.464f;

            case FIGURE.M4:
                return 0.447f;

            case FIGURE.F2:
                return 0.496f;

            case FIGURE.F3:
                return 0.464f;

            case FIGURE.F4:
                return 0.52f;

            default:
                return 0f;
        }
    }

    private static float GetDefaultNametagHeight(FIGURE _figure, ACCESSORY_TYPE _type)
    {
        // Only head and head-top accessories use this second height table; every other accessory
        // type falls through to the figure-only overload. Example: M1 with HEAD_TOP gives 0.63,
        // while M1 with ARM_ARM delegates and gives 0.514.
        switch (_type)
        {
            case ACCESSORY_TYPE.HEAD_HEAD:
            case ACCESSORY_TYPE.HEAD_TOP:
                switch (_figure)
                {
                    case FIGURE.M1:
                        return 0.63f;

                    case FIGURE.M3:
                        return 0.629f;

                    case FIGURE.M4:
                        return 0.606f;

                    case FIGURE.F2:
                        return 0.596f;

                    case FIGURE.F3:
                        return 0.629f;

                    case FIGURE.F4:
                        return 0.66f;

                    default:
                        return 0f;
                }

            default:
                return XmlIO.GetDefaultNametagHeight(_figure);
        }
    }

    /*
     * String to Enum Converter
     */
    public static KEYNOTETYPE_CLASSIC StringToKeynoteType(string _str)
    {
        // The match is exact, so anything other than "1" to "4" (including " 1" or an empty
        // string) gives NONE.
        switch (_str)
        {
            case "1":
                return KEYNOTETYPE_CLASSIC.UP;

            case "2":
                return KEYNOTETYPE_CLASSIC.DOWN;

            case "3":
                return KEYNOTETYPE_CLASSIC.LEFT;

            case "4":
                return KEYNOTETYPE_CLASSIC.RIGHT;

            default:
                return KEYNOTETYPE_CLASSIC.NONE;
        }
    }

    private static bool StringToBoolean(string _boolString)
    {
        // ToUpper makes the match case-insensitive, so "yes", "True" and "1" are true, while "0",
        // "no" and "" are false. A null string throws before the switch.
        switch (_boolString.ToUpper())
        {
            case "YES":
            case "TRUE":
            case "1":
                return true;

            default:
                return false;
        }
    }

    private static PRICE_TYPE StringToPriceType(string _TypeString)
    {
        // Each price type accepts either its name or its numeric code. Unmatched or empty text
        // also returns CASH, so a caller cannot tell a blank cell from an explicit cash price.
        switch (_TypeString)
        {
            case "Cash":
            case "3":
                return PRICE_TYPE.CASH;

            case "GMoney":
            case "2":
                return PRICE_TYPE.GAMEMONEY;

            case "Gold":
            case "4":
                return PRICE_TYPE.GOLD;

            default:
                return PRICE_TYPE.CASH;
        }
    }

    private static string[] StringToShaderdTextureNames(string sharedTextureString)
    {
        // Null or empty input gives null rather than an empty array. Example: "a|b" gives
        // ["a","b"], and "a||b" keeps an empty middle entry.
        if (sharedTextureString == null || sharedTextureString == string.Empty)
        {
            return null;
        }
        else
        {
            return sharedTextureString.Split('|');
        }
    }

    private static GENDER IntToGender(int _int)
    {
        // Only 2 means male; every other value, including 0, gives FEMALE. This differs from
        // StringToGender, where unknown text gives NONE and female is "3".
        if (_int == 2)
            return GENDER.MALE;

        return GENDER.FEMALE;
    }

    private static GENDER StringToGender(string _genderString)
    {
        // The names are case-sensitive here because the input is not upper-cased, so "male" gives
        // NONE.
        switch (_genderString)
        {
            case "Male":
            case "2":
                return GENDER.MALE;

            case "Female":
            case "3":
                return GENDER.FEMALE;

            default:
                return GENDER.NONE;
        }
    }

    public static FIGURE StringToFigure(string _figureString)
    {
        // The input is upper-cased, so "m1" and "form_00_male" both match. Each base figure
        // accepts three spellings, while the T variants have no numeric code and COMMON has only
        // its name.
        switch (_figureString.ToUpper())
        {
            case "FORM_00_MALE":
            case "1":
            case "M1":
                return FIGURE.M1;

            case "FORM_01_MALE":
            case "3":
            case "M2":
                return FIGURE.M2;

            case "FORM_02_MALE":
            case "5":
            case "M3":
                return FIGURE.M3;

            case "FORM_03_MALE":
            case "7":
            case "M4":
                return FIGURE.M4;

            case "FORM_00_FEMALE":
            case "2":
            case "F1":
                return FIGURE.F1;

            case "FORM_01_FEMALE":
            case "4":
            case "F2":
                return FIGURE.F2;

            case "FORM_02_FEMALE":
            case "6":
            case "F3":
                return FIGURE.F3;

            case "FORM_03_FEMALE":
            case "8":
            case "F4":
                return FIGURE.F4;

            case "FORM_01_FEMALE_T":
            case "F2T":
                return FIGURE.F2T;

            case "FORM_02_FEMALE_T":
            case "F3T":
                return FIGURE.F3T;

            case "FORM_03_FEMALE_T":
            case "F4T":
                return FIGURE.F4T;

            case "FORM_00_MALE_T":
            case "M1T":
                return FIGURE.M1T;

            case "FORM_02_MALE_T":
            case "M3T":
                return FIGURE.M3T;

            case "FORM_03_MALE_T":
            case "M4T":
                return FIGURE.M4T;

            case "COMMON":
                return FIGURE.COMMON;

            default:
                return FIGURE.NONE;
        }
    }

    private static TABLE_TYPE StringToTableType(string _tableString)
    {
        // Both "0" and any unmatched text give NONE. Only PARTS, ACCESSORY and SET have name
        // spellings besides their numeric codes.
        switch (_tableString.ToUpper())
        {
            case "0":
                return TABLE_TYPE.NONE;

            case "1":
            case "PARTS":
                return TABLE_TYPE.PARTS;

            case "7":
            case "ACCESSORY":
                return TABLE_TYPE.ACCESSORY;

            case "8":
                return TABLE_TYPE.GENERAL;

            case "9":
            case "SET":
                return TABLE_TYPE.SET;

            case "51":
                return TABLE_TYPE.MATERIAL;

            case "52":
                return TABLE_TYPE.BLUEPRINT;

            case "101":
                return TABLE_TYPE.EXP;

            case "105":
                return TABLE_TYPE.CASH;

            default:
                return TABLE_TYPE.NONE;
        }
    }

    private static DAY StringToDay(string _dayString)
    {
        // Only the codes "1" to "4" are recognised. Upper-casing changes nothing for digits, but a
        // null string still throws.
        switch (_dayString.ToUpper())
        {
            case "1":
                return DAY.Day1;

            case "2":
                return DAY.Day7;

            case "3":
                return DAY.Day30;

            case "4":
                return DAY.UNLIMITED;

            default:
                return DAY.NONE;
        }
    }

    private static BUY_DATE StringToBuyDate(string _byDate)
    {
        // The match is exact and case-sensitive, so the combined value must be written "A|B|C" in
        // that order. "C|B|A" or "all" gives NONE.
        switch (_byDate)
        {
            case "ALL":
                return BUY_DATE.All;

            case "A|B|C":
                return BUY_DATE.ABC;

            case "A":
                return BUY_DATE.A;

            case "B":
                return BUY_DATE.B;

            case "C":
                return BUY_DATE.C;

            case "D":
                return BUY_DATE.D;

            default:
                return BUY_DATE.NONE;
        }
    }

    private static RATING_TYPE StringToRatingType(string _RatingString)
    {
        // Only the exact codes "1" to "5" map to a rating; anything else gives NONE.
        switch (_RatingString)
        {
            case "1":
                return RATING_TYPE.NORMAL;

            case "2":
                return RATING_TYPE.MAGIC;

            case "3":
                return RATING_TYPE.SECRET;

            case "4":
                return RATING_TYPE.EVENT;

            case "5":
                return RATING_TYPE.JEWEL;

            default:
                return RATING_TYPE.NONE;
        }
    }
    
    private static ITEM_CONDITION StringToCondition(string _ConString)
    {
        // Each condition accepts either its case-sensitive name or its numeric code. For example,
        // "hot" gives NONE while "Hot" or "2" gives HOT.
        switch (_ConString)
        {
            case "Basic":
            case "0":
                return ITEM_CONDITION.BASIC;

            case "Default":
            case "1":
                return ITEM_CONDITION.DEFAULT;

            case "Hot":
            case "2":
                return ITEM_CONDITION.HOT;

            case "New":
            case "3":
                return ITEM_CONDITION.NEW;

            case "SoldOut":
            case "4":
                return ITEM_CONDITION.SOLDOUT;

            default:
                return ITEM_CONDITION.NONE;
        }
    }

    private static PARTS_TYPE StringToPartsType(string _typeString)
    {
        // The match is case-insensitive, and the HEAD spelling maps to the hair part.
        switch (_typeString.ToUpper())
        {
            case "FACE":
                return PARTS_TYPE.PART_FACE;

            case "HEAD":
                return PARTS_TYPE.PART_HAIR;

            case "PANTS":
                return PARTS_TYPE.PART_PANTS;

            case "SHOES":
                return PARTS_TYPE.PART_SHOES;

            case "TUNIC":
                return PARTS_TYPE.PART_TUNIC;

            default:
                return PARTS_TYPE.NONE;
        }
    }

    private static ACCESSORY_TYPE StringToAccType(string _typeString)
    {
        // The match is exact and case-sensitive with no normalising, so "arm_arm" or "Arm_Arm "
        // gives NONE, unlike the StringToEnumByName converters below.
        switch (_typeString)
        {
            case "Arm_Arm":
                return ACCESSORY_TYPE.ARM_ARM;

            case "Arm_Elbow":
                return ACCESSORY_TYPE.ARM_ELBOW;

            case "Arm_Hand":
                return ACCESSORY_TYPE.ARM_HAND;

            case "Arm_Left":
                return ACCESSORY_TYPE.ARM_LEFT;

            case "Arm_Left_Finger":
                return ACCESSORY_TYPE.ARM_LEFT_FINGER;

            case "Arm_Right":
                return ACCESSORY_TYPE.ARM_RIGHT;

            case "Arm_Wrist_Left":
                return ACCESSORY_TYPE.ARM_WRIST_LEFT;

            case "Back_Back":
                return ACCESSORY_TYPE.BACK_BACK;

            case "Back_Wing":
                return ACCESSORY_TYPE.BACK_WING;

            case "Chest_Chest":
                return ACCESSORY_TYPE.CHEST_CHEST;

            case "Chest_Belly":
                return ACCESSORY_TYPE.CHEST_BELLY;

            case "Chest_Neck":
                return ACCESSORY_TYPE.CHEST_NECK;

            case "Balloon":
                return ACCESSORY_TYPE.BALLOON;

            case "Couple_Nickname":
                return ACCESSORY_TYPE.COUPLE_NICKNAME;

            case "Destiny":
                return ACCESSORY_TYPE.DESTINY;

            case "FootHold":
                return ACCESSORY_TYPE.FOOTHOLD;

            case "Face_Ear":
                return ACCESSORY_TYPE.FACE_EAR;

            case "Face_Eye":
                return ACCESSORY_TYPE.FACE_EYE;

            case "Face_Mouth":
                return ACCESSORY_TYPE.FACE_MOUTH;

            case "Face_Nose":
                return ACCESSORY_TYPE.FACE_NOSE;

            case "Head_Head":
                return ACCESSORY_TYPE.HEAD_HEAD;

            case "Head_Fall":
                return ACCESSORY_TYPE.HEAD_FALL;

            case "Head_Top":
                return ACCESSORY_TYPE.HEAD_TOP;

            case "Leg_Ankle_Right":
                return ACCESSORY_TYPE.LEG_ANKLE_RIGHT;

            case "Leg_Knee":
                return ACCESSORY_TYPE.LEG_KNEE;

            case "Leg_Leg":
                return ACCESSORY_TYPE.LEG_LEG;

            case "Leg_Thigh_Left":
                return ACCESSORY_TYPE.LEG_THIGH_LEFT;

            case "Pet":
                return ACCESSORY_TYPE.PET;

            case "Rare_1":
                return ACCESSORY_TYPE.RARE_1;

            case "Rare_2":
                return ACCESSORY_TYPE.RARE_2;

            case "Riding":
                return ACCESSORY_TYPE.RIDING;

            case "DualRiding":
                return ACCESSORY_TYPE.DUALRIDING;

            case "Skin":
                return ACCESSORY_TYPE.SKIN;

            case "Waist_Waist":
                return ACCESSORY_TYPE.WAIST_WAIST;

            case "Effect":
                return ACCESSORY_TYPE.EFFECT;

            case "Follow_Top":
                return ACCESSORY_TYPE.FOLLOW_TOP;

            case "Follow_Right":
                return ACCESSORY_TYPE.FOLLOW_RIGHT;

            case "Follow_Left":
                return ACCESSORY_TYPE.FOLLOW_LEFT;

            case "Leg_Ankle_Left":
                return ACCESSORY_TYPE.LEG_ANKLE_LEFT;

            case "Face_Air":
                return ACCESSORY_TYPE.FACE_AIR;

            case "Brooch":
                return ACCESSORY_TYPE.BROOCH;

            case "Event":
                return ACCESSORY_TYPE.EVENT;

            case "Table":
                return ACCESSORY_TYPE.Table;

            case "TeamTable":
                return ACCESSORY_TYPE.TeamTable;

            default:
                return ACCESSORY_TYPE.NONE;
        }
    }

    private static SET_TYPE StringToSetType(string _head, string _face, string _tunic, string _pants, string _shoes)
    {
        // A flag counts only when it is exactly "1" or "0". Any other text, such as "" or "2",
        // fails both IsTrue and IsFalse, so that row falls to NONE. Only seven of the thirty-two
        // on/off patterns are named. Example: head 1, face 0, tunic 1, pants 1, shoes 0 gives
        // HAIR_TOP_BOTTOM.
        if (IsTrue(_head) && IsTrue(_face) && IsTrue(_tunic) && IsTrue(_pants) && IsTrue(_shoes))
        {
            return SET_TYPE.ALL;
        }
        else if (IsTrue(_head) && IsFalse(_face) && IsTrue(_tunic) && IsTrue(_pants) && IsTrue(_shoes))
        {
            return SET_TYPE.NONE_FACE;
        }
        else if (IsTrue(_head) && IsFalse(_face) && IsTrue(_tunic) && IsFalse(_pants) && IsFalse(_shoes))
        {
            return SET_TYPE.HAIR_TOP;
        }
        else if (IsTrue(_head) && IsFalse(_face) && IsTrue(_tunic) && IsTrue(_pants) && IsFalse(_shoes))
        {
            return SET_TYPE.HAIR_TOP_BOTTOM;
        }
        else if (IsFalse(_head) && IsFalse(_face) && IsTrue(_tunic) && IsTrue(_pants) && IsFalse(_shoes))
        {
            return SET_TYPE.TOP_BOTTOM;
        }
        else if (IsFalse(_head) && IsFalse(_face) && IsTrue(_tunic) && IsTrue(_pants) && IsTrue(_shoes))
        {
            return SET_TYPE.TOP_BOTTOM_SHOES;
        }
        else if (IsFalse(_head) && IsFalse(_face) && IsFalse(_tunic) && IsTrue(_pants) && IsTrue(_shoes))
        {
            return SET_TYPE.BOTTOM_SHOES;
        }
        return SET_TYPE.NONE;
    }

    private static bool IsTrue(string _str)
    {
        // IsTrue and IsFalse are not complements; text that is neither "1" nor "0" makes both
        // return false.
        if (_str == "1")
            return true;
        return false;
    }

    private static bool IsFalse(string _str)
    {
        if (_str == "0")
            return true;
        return false;
    }

    /*
     * Codes that spell a member's name
     */
    private static PARTS_CATEGORY StringToCategory_Parts(string _categoryString)
    {
        return StringToEnumByName(_categoryString, PARTS_CATEGORY.NONE);
    }

    private static ACCESSORY_CATEGORY StringToCategory_Acc(string _categoryString)
    {
        // The fallback is the zero value of ACCESSORY_CATEGORY, not a named member.
        return StringToEnumByName(_categoryString, default(ACCESSORY_CATEGORY));
    }

    private static SET_CATEGORY StringToCategory_Set(string _categoryString)
    {
        return StringToEnumByName(_categoryString, SET_CATEGORY.NONE);
    }

    private static eEvent_State StringToEventState(string _eventString)
    {
        return StringToEnumByName(_eventString, eEvent_State.NONE);
    }

    /// <summary>
    /// A ride animation row with no role ("", unknown) is the solo one.
    /// </summary>
    private static DualRideAniType StringToDualRideAniType(string _typeString)
    {
        return StringToEnumByName(_typeString, DualRideAniType.SOLO);
    }

    /// <summary>
    /// The member whose name the text spells, compared without case or underscores, so
    /// "Master_Kid", "MASTER_KID" and "MasterKid" all give MASTER_KID. Empty or unknown text gives
    /// _default.
    /// </summary>
    private static T StringToEnumByName<T>(string _str, T _default) where T : struct
    {
        // Normalising both sides lets spelling differences match. An empty key, such as from null,
        // whitespace or "_", returns the default without scanning.
        string key = NormalizeEnumName(_str);
        if (key.Length == 0)
            return _default;

        // This is a linear scan in GetNames order, and the first normalised match wins. Numeric
        // text such as "3" never matches, because member names cannot start with a digit, so it
        // gives the default instead of the member with value 3.
        foreach (string name in Enum.GetNames(typeof(T)))
        {
            if (NormalizeEnumName(name) == key)
                return (T)Enum.Parse(typeof(T), name);
        }
        return _default;
    }

    private static string NormalizeEnumName(string _str)
    {
        // Null becomes empty so the caller's length check returns the default. Otherwise the text
        // is trimmed, has its underscores removed and is upper-cased invariantly. Example: "
        // Master_Kid " gives "MASTERKID".
        if (_str == null)
            return string.Empty;
        return _str.Trim().Replace("_", string.Empty).ToUpperInvariant();
    }
}
