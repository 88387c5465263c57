/*
 * Turns XML table text exported from spreadsheets into in-memory lookups for titles, waiting room
 * names, level experience, emotions, facial keyframes, limited-sale entries, parts and
 * accessories. Each static method loads its string into a new XmlDocument, takes the root element
 * by name (Sheet1, WaitRoomName or LevelTable), and walks the root's child rows in document order.
 * Within each row it reads cells as child elements by column name. No state is shared between
 * calls, so the methods can be called in any order. Cell text is converted with Convert and with
 * converters such as StringToGender and IsPreload, and a missing required column or a malformed
 * number throws and ends the whole parse. The parts reader also returns face texture bundle
 * entries through an out dictionary.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

public partial class XmlIO : MonoBehaviour {

    #region 외부함수

    /// <summary>
    /// Builds a title lookup keyed by the numeric ID column of each Sheet1 row. The row's Style
    /// text picks a TitleStyle, and the Step2 and Step1 texts are passed to the TitleInfo
    /// constructor in that order.
    /// </summary>
    public static Dictionary<int, TitleInfo> ReadTitleTable(string _Text)
    {
        Dictionary<int, TitleInfo> TitleDic = new Dictionary<int, TitleInfo>();
        XmlDocument InputXmlDocument = new XmlDocument();
        InputXmlDocument.LoadXml(_Text);

        XmlElement ListElement = InputXmlDocument["Sheet1"];

        for (int i = 0; i < ListElement.ChildNodes.Count; ++i)
        {
            // Every child of the root is cast to XmlElement, so the sheet must contain only
            // element rows; a comment node among the rows would fail the cast.
            XmlElement ItemElement = (XmlElement)ListElement.ChildNodes[i];
            // Convert.ToInt32 throws FormatException on non-numeric text, and the element indexer
            // yields null for a missing column, so a row lacking ID, Step1, Step2 or Style stops
            // the whole parse.
            int ID = Convert.ToInt32(ItemElement["ID"].InnerText);
            string step2_Info = ItemElement["Step2"].InnerText;
            string step1_Info = ItemElement["Step1"].InnerText;

            // Style text must match one of the five upper-case names exactly; any other text,
            // including lower case, leaves the title as NONE.
            TitleStyle titleStyle = TitleStyle.NONE;            

            switch (ItemElement["Style"].InnerText)
            {
                case "VERYGOOD":
                    titleStyle = TitleStyle.VERYGOOD;
                    break;

                case "GOOD":
                    titleStyle = TitleStyle.GOOD;
                    break;

                case "BAD":
                    titleStyle = TitleStyle.BAD;
                    break;

                case "VERYBAD":
                    titleStyle = TitleStyle.VERYBAD;
                    break;

                case "UNIQUE":
                    titleStyle = TitleStyle.UNIQUE;
                    break;
            }

            // When two rows share an ID, the first row wins and later ones are dropped without
            // error, unlike the ID-keyed Add calls in the other readers, which throw on a
            // duplicate key.
            if (!TitleDic.ContainsKey(ID))
            {
                TitleDic.Add(ID, new TitleInfo(ID, titleStyle, step2_Info, step1_Info));
            }            
        }

        return TitleDic;
    }

    /// <summary>
    /// Returns the Message of the first WaitRoomName row whose Index equals _index, scanning rows
    /// in document order.
    /// </summary>
    public static string ReadWaitingroomName(string _Text, int _index)
    {
        XmlDocument InputXmlDocument = new XmlDocument();
        InputXmlDocument.LoadXml(_Text);

        XmlElement ListElement = InputXmlDocument["WaitRoomName"];

        for (int i = 0; i < ListElement.ChildNodes.Count; ++i)
        {
            XmlElement ItemElement = (XmlElement)ListElement.ChildNodes[i];
            if( Convert.ToInt32(ItemElement["Index"].InnerText) == _index)
            {
                return ItemElement["Message"].InnerText;
            }
        }
        // Falls back to a fixed default room name when no row has a matching Index, so this method
        // never returns null for a parsed table.
        return "게임룸";
    }

    /// <summary>
    /// Linear lookup of the EXP value for the row whose LEVEL equals _level. For example, with rows
    /// (1, 100) and (2, 250), asking for level 2 returns 250.
    /// </summary>
    public static int ReadExpTable(string _Text, int _level)
    {
        // -1 is the not-found result, returned when no row carries the requested level; callers
        // need to test for it before treating the value as an experience amount.
        int MaxExp = -1;

        XmlDocument InputXmlDocument = new XmlDocument();
        InputXmlDocument.LoadXml(_Text);

        XmlElement ListElement = InputXmlDocument["LevelTable"];

        for (int i = 0; i < ListElement.ChildNodes.Count; ++i)
        {
            XmlElement ItemElement = (XmlElement)ListElement.ChildNodes[i];
            if (Convert.ToInt32(ItemElement["LEVEL"].InnerText) == _level)
            {
                return Convert.ToInt32(ItemElement["EXP"].InnerText);
            }
        }

        return MaxExp;
    }

    /// <summary>
    /// Reads the EXP of the last LevelTable row, so the result is the maximum only when the table
    /// is ordered with the highest level last; row values are never compared.
    /// </summary>
    public static int ReadMaxExp(string _Text)
    {
        int MaxExp = -1;

        XmlDocument InputXmlDocument = new XmlDocument();
        InputXmlDocument.LoadXml(_Text);

        XmlElement ListElement = InputXmlDocument["LevelTable"];

        // An empty LevelTable gives MaxCount 0 and index -1, for which there is no row to read.
        int MaxCount = ListElement.ChildNodes.Count;
        string maxExpStr = ListElement.ChildNodes[MaxCount - 1]["EXP"].InnerText;
        // int.Parse throws on an empty or non-numeric EXP cell, just as Convert.ToInt32 does in
        // the other readers.
        MaxExp = int.Parse(maxExpStr);

        return MaxExp;
    }

    /// <summary>
    /// Builds emotion definitions keyed by ID from Sheet1 rows. Required columns are read directly,
    /// while Object_Type, CouplePose, bSellEnable and UseCoupleShop are optional and keep
    /// EmotionInfo's initial values when they are absent or empty.
    /// </summary>
    public static Dictionary<int, EmotionInfo> ReadEmotionTable(string _text)
    {
        Dictionary<int, EmotionInfo> EmotionDic = new Dictionary<int, EmotionInfo>();

        XmlDocument InputXmlDocument = new XmlDocument();
        InputXmlDocument.LoadXml(_text);

        XmlElement ListElement = InputXmlDocument["Sheet1"];

        for (int i = 0; i < ListElement.ChildNodes.Count; ++i)
        {
            EmotionInfo NewEmotionInfo = new EmotionInfo();
            XmlElement ItemElement = (XmlElement)ListElement.ChildNodes[i];
            NewEmotionInfo.ID = Convert.ToInt32(ItemElement["ID"].InnerText);
            NewEmotionInfo.EmotionName = ItemElement["EmotionName"].InnerText;
            // StringToBoolean decides how the Permanent text maps to true or false.
            NewEmotionInfo.Permanent = StringToBoolean(ItemElement["Permanent"].InnerText);
            NewEmotionInfo.Chat_Single = ItemElement["Chat_Single"].InnerText;
            NewEmotionInfo.Chat_Single_Taget = ItemElement["Chat_Single_Taget"].InnerText;
            NewEmotionInfo.Chat_Together = ItemElement["Chat_Together"].InnerText;
            NewEmotionInfo.ServerSendSN = Convert.ToInt32(ItemElement["ServerSendSN"].InnerText);
            NewEmotionInfo.EmotionStr = CustomFunction.ChangeSpecial(ItemElement["EmotionStr"].InnerText);
            
            // enumParticle holds the integer value of a PARTICLE_TYPE member; the cast does not
            // check that the number is a defined member.
            NewEmotionInfo.ParticleType = (PARTICLE_TYPE)(Convert.ToInt32(ItemElement["enumParticle"].InnerText));

            // Type text is matched case-sensitively against six names; unmatched text leaves Type
            // at whatever EmotionInfo starts with.
            switch (ItemElement["Type"].InnerText)
            {
                case "General":
                    NewEmotionInfo.Type = EMOTION_TYPE.GENERAL;
                    break;

                case "Group":
                    NewEmotionInfo.Type = EMOTION_TYPE.GROUP;
                    break;

                case "Special":
                    NewEmotionInfo.Type = EMOTION_TYPE.SPECIAL;
                    break;

                case "Together":
                    NewEmotionInfo.Type = EMOTION_TYPE.TOGETHER;
                    break;

                case "Function":
                    NewEmotionInfo.Type = EMOTION_TYPE.FUNCTION;
                    break;

                case "Shop":
                    NewEmotionInfo.Type = EMOTION_TYPE.SHOP;
                    break;
            }

            NewEmotionInfo.GroupName = ItemElement["GroupName"].InnerText;

            // ReadABInfo receives the whole row element, so it reads its own columns from the row.
            NewEmotionInfo.ABInfo = ReadABInfo(ItemElement);

            // Both a missing element and an empty cell skip the assignment, which keeps an empty
            // cell from reaching Convert.ToInt32.
            if (ItemElement["Object_Type"] != null && ItemElement["Object_Type"].InnerText != string.Empty)
                NewEmotionInfo.ObjType = Convert.ToInt32(ItemElement["Object_Type"].InnerText);

			if (ItemElement["CouplePose"] != null && ItemElement["CouplePose"].InnerText != string.Empty)
				NewEmotionInfo.couplePoseId = Convert.ToInt32(ItemElement["CouplePose"].InnerText);

			// Only the text "yes", in any letter case, turns the flag on; any other non-empty
			// text, such as "no" or "true", turns it off.
			if (ItemElement["bSellEnable"] != null && ItemElement["bSellEnable"].InnerText != string.Empty)
				NewEmotionInfo.isShopListShow = ItemElement["bSellEnable"].InnerText.ToLower() == "yes";

			if (ItemElement["UseCoupleShop"] != null && ItemElement["UseCoupleShop"].InnerText != string.Empty)
				NewEmotionInfo.UseCoupleShop = ItemElement["UseCoupleShop"].InnerText.ToLower() == "yes";

            // A duplicate ID makes Dictionary.Add throw ArgumentException, which ends the parse.
            EmotionDic.Add(NewEmotionInfo.ID, NewEmotionInfo);
        }

        return EmotionDic;
    }

    /// <summary>
    /// Groups facial keyframes first by AniType and then by body figure. Each row can contribute
    /// one keyframe to each of the F2, F3, F4, M1, M3 and M4 lists, appended in row order.
    /// </summary>
    public static Dictionary<string, Dictionary<FIGURE, List<FacialAnimation>>> ReadFacialTable(string _text)
    {
        Dictionary<string, Dictionary<FIGURE, List<FacialAnimation>>> FacialDic = new Dictionary<string, Dictionary<FIGURE, List<FacialAnimation>>>();

        XmlDocument InputXmlDocument = new XmlDocument();
        InputXmlDocument.LoadXml(_text);

        XmlElement ListElement = InputXmlDocument["Sheet1"];

        for (int i = 0; i < ListElement.ChildNodes.Count; ++i)
        {
            XmlElement ItemElement = (XmlElement)ListElement.ChildNodes[i];
			
            string type = ItemElement["AniType"].InnerText;

            // All six figure lists are created together the first time an AniType appears, so
            // lookups by these FIGURE keys always find a list, though it may be empty.
            if (!FacialDic.ContainsKey(type))
            {
                FacialDic[type] = new Dictionary<FIGURE, List<FacialAnimation>>();

                FacialDic[type].Add(FIGURE.F2, new List<FacialAnimation>());
                FacialDic[type].Add(FIGURE.F3, new List<FacialAnimation>());
                FacialDic[type].Add(FIGURE.F4, new List<FacialAnimation>());

                FacialDic[type].Add(FIGURE.M1, new List<FacialAnimation>());
                FacialDic[type].Add(FIGURE.M3, new List<FacialAnimation>());
                FacialDic[type].Add(FIGURE.M4, new List<FacialAnimation>());
            }

            // j runs 2, 3 and 4 to build column names. For example, j = 3 reads F3_FacialFileName
            // and F3_Frame and appends the keyframe to the F3 list.
            for (int j = 2; j < 5; j++)
            {
				string TestStr = ItemElement["F" + j + "_FacialFileName"].InnerText;
				// An empty file name means this figure has no keyframe in the row, so its Frame
				// cell is not read.
				if( TestStr == string.Empty)
					continue;

                FacialAnimation NewFacial = new FacialAnimation();

                NewFacial.FacialType = ItemElement["F" + j + "_FacialFileName"].InnerText;
                // The Frame cell text is passed to CustomFunction.FrameToSeconds, and the result
                // becomes the keyframe Time.
                NewFacial.Time = CustomFunction.FrameToSeconds(ItemElement["F" + j + "_Frame"].InnerText);

                switch (j)
                {
                    case 2:
                        FacialDic[type][FIGURE.F2].Add(NewFacial);
                        break;

                    case 3:
                        FacialDic[type][FIGURE.F3].Add(NewFacial);
                        break;

                    case 4:
                        FacialDic[type][FIGURE.F4].Add(NewFacial);
                        break;

                }
            }

            // The male columns are M1, M3 and M4; j = 2 is skipped because no M2 list is created
            // above, so M2 columns are never read.
            for (int j = 1; j < 5; j++)
            {
                if (j == 2)
                    continue;

				// As with the female columns, an empty file name skips the figure, but the M1, M3
				// and M4 columns must still exist as elements in every row.
				if (ItemElement["M" + j + "_FacialFileName"].InnerText == string.Empty)
					continue;

                FacialAnimation NewFacial = new FacialAnimation();

                NewFacial.Time = CustomFunction.FrameToSeconds(ItemElement["M" + j + "_Frame"].InnerText);
                NewFacial.FacialType = ItemElement["M" + j + "_FacialFileName"].InnerText;

                switch (j)
                {
                    case 1:
                        FacialDic[type][FIGURE.M1].Add(NewFacial);
                        break;

                    case 3:
                        FacialDic[type][FIGURE.M3].Add(NewFacial);
                        break;

                    case 4:
                        FacialDic[type][FIGURE.M4].Add(NewFacial);
                        break;

                }
            }
        }

        return FacialDic;
    }

    /// <summary>
    /// Groups ride facial keyframes by AniType and then by RideName, one keyframe per row, so
    /// several rows with the same pair build an ordered keyframe list for that ride.
    /// </summary>
    public static Dictionary<string, Dictionary<string, List<FacialAnimation>>> ReadRideFacialTable(string _text)
    {
        Dictionary<string, Dictionary<string, List<FacialAnimation>>> RidefacialDic = new Dictionary<string, Dictionary<string, List<FacialAnimation>>>();

        XmlDocument InputXmlDocument = new XmlDocument();
        InputXmlDocument.LoadXml(_text);

        XmlElement ListElement = InputXmlDocument["Sheet1"];

        for (int i = 0; i < ListElement.ChildNodes.Count; ++i)
        {
            XmlElement ItemElement = (XmlElement)ListElement.ChildNodes[i];
            
            string Type = ItemElement["AniType"].InnerText;
            // Outer and inner dictionaries are created the first time each key appears, so the
            // result holds only the AniType and RideName pairs present in the data.
            if( false == RidefacialDic.ContainsKey(Type) )
            {
                Dictionary<string, List<FacialAnimation>> facialDic = new Dictionary<string, List<FacialAnimation>>();
                RidefacialDic.Add(Type, facialDic);
            }

            string Name = ItemElement["RideName"].InnerText;
            string facialFile = ItemElement["FacialFileName"].InnerText;
            float keyfraem = CustomFunction.FrameToSeconds(ItemElement["Frame"].InnerText);
            FacialAnimation NewFacial = new FacialAnimation();
            NewFacial.Time = keyfraem;
            NewFacial.FacialType = facialFile;

            if (false == RidefacialDic[Type].ContainsKey(Name))
            {
                List<FacialAnimation> appliedList = new List<FacialAnimation>();
                RidefacialDic[Type].Add(Name, appliedList);
            }

            // Keyframes are appended in document order and are not sorted by Time, so callers
            // receive them in the sheet's row order.
            RidefacialDic[Type][Name].Add(NewFacial);
        }

        return RidefacialDic;
    }

    /// <summary>
    /// Reads limited-sale entries from Sheet1 into a list in row order; no key is checked, so
    /// repeated entries are all kept.
    /// </summary>
    public static List<LimitedSaleItemInfo> ReadLimitItemTable(string _text)
    {
        List<LimitedSaleItemInfo> LimitList = new List<LimitedSaleItemInfo>();

        XmlDocument InputXmlDocument = new XmlDocument();
        InputXmlDocument.LoadXml(_text);

        XmlElement ListElement = InputXmlDocument["Sheet1"];

        for (int i = 0; i < ListElement.ChildNodes.Count; ++i)
        {
            XmlElement ItemElement = (XmlElement)ListElement.ChildNodes[i];
            LimitedSaleItemInfo LimitInfo = new LimitedSaleItemInfo();

            // Convert.ToUInt32 throws OverflowException for negative numbers, so every numeric
            // column here must hold a non-negative integer.
            LimitInfo.LimitedUID = Convert.ToUInt32(ItemElement["limiteditem_uid"].InnerText);
            LimitInfo.LimitedType = Convert.ToUInt32(ItemElement["limiteditem_type"].InnerText);
            LimitInfo.LimitedCount = Convert.ToUInt32(ItemElement["limiteditem_maxcount"].InnerText);

            // item_type is converted by StringToTableType and paired with item_seq, which is
            // stored as the entry's UID.
            LimitInfo.TableType = StringToTableType(ItemElement["item_type"].InnerText);
            LimitInfo.UID = Convert.ToUInt32(ItemElement["item_seq"].InnerText);

            LimitList.Add(LimitInfo);
        }

        return LimitList;
    }

    /// <summary>
    /// Builds PartsInfo entries keyed by iItemSN and, for face parts, fills the out Face dictionary
    /// with the texture bundle entries each face needs. Face is assigned before any row is read, so
    /// it is non-null on return even when no row is a face part.
    /// </summary>
    public static Dictionary<int, PartsInfo> ReadPartsItemTable(string _Text, out Dictionary<string, ABInfo_Face[]> Face)
    {
        XmlDocument InputXmlDocument = new XmlDocument();
        InputXmlDocument.LoadXml(_Text);

        XmlElement ListElement = InputXmlDocument["Sheet1"];

        Dictionary<int, PartsInfo> PartsItemDic = new Dictionary<int, PartsInfo>();  

        Face = new Dictionary<string, ABInfo_Face[]>();

        // Default expression names are used when a face part has an AniFilename but no
        // Facial_Texture list. Each of the 29 names is appended to AniFilename to form one asset
        // name per expression.
        string[] Default_facename = {   "normal", "angry_cry", "angry_huk", "angry_normal", "angry_small",  "cry_small", "cry_big", "cry_normal", "normal_blink", "ridicule1", "ridicule2", 
                                        "shy_close1", "shy_close2", "shy_open", "smile_big", "smile_normal", "smile_small","twinkle",  "wink_big", "wink_normal", "haughty1", "haughty2",	
                                        "haughty3",		"bored", "bomb", "heart_eye_small",  "heart_eye_big", "boggle1", "boggle2"};

        for (int i = 0; i < ListElement.ChildNodes.Count; ++i)
        {
            // Every column below is read before the part type is known, so each must exist as an
            // element in every row, including face-only columns such as PremiumFace_AniType and
            // Facial_Texture.
            string ItemSNStr = ((XmlElement)ListElement.ChildNodes[i])["iItemSN"].InnerText;
            string ItemNameStr = ((XmlElement)ListElement.ChildNodes[i])["strItemName"].InnerText;
            string FileNameStr = ((XmlElement)ListElement.ChildNodes[i])["strFileName"].InnerText;
            string DescStr = ((XmlElement)ListElement.ChildNodes[i])["strDesc"].InnerText;
            string GenderStr = ((XmlElement)ListElement.ChildNodes[i])["eGender"].InnerText;
            string PartStr = ((XmlElement)ListElement.ChildNodes[i])["ePart"].InnerText;
            string ClassStr = ((XmlElement)ListElement.ChildNodes[i])["byClass"].InnerText;
            string IsSellEnableStr = ((XmlElement)ListElement.ChildNodes[i])["bSellEnable"].InnerText;
            string ConditionStr = ((XmlElement)ListElement.ChildNodes[i])["byCondition"].InnerText;
            string PriceTypeStr = ((XmlElement)ListElement.ChildNodes[i])["byPriceType"].InnerText;
            string BuyDateStr = ((XmlElement)ListElement.ChildNodes[i])["strBuyDate"].InnerText;
            string PriceDatasStr = ((XmlElement)ListElement.ChildNodes[i])["iPrices"].InnerText;
            // iPrices is a comma-separated list read by position below as day, week, month,
            // indefinite and fixed prices, so it needs at least five entries.
            string[] PriceDatas = PriceDatasStr.Split(',');
            string CategoryStr = ((XmlElement)ListElement.ChildNodes[i])["ePart_eGender_ePart_Style"].InnerText;
            string AniFileNameStr = ((XmlElement)ListElement.ChildNodes[i])["AniFilename"].InnerText;
            string AniClipNameListStr = ((XmlElement)ListElement.ChildNodes[i])["strAniClipNameList"].InnerText;
            // strAniClipNameList is a comma-separated list of clip names. A single entry sets only
            // the idle clip, and more than one entry requires all seven positions.
            string[] AniClipNameList = AniClipNameListStr.Split(',');
            string SharedMeshStr = ((XmlElement)ListElement.ChildNodes[i])["SharedMesh"].InnerText;
            string SharedTextureStr = ((XmlElement)ListElement.ChildNodes[i])["SharedTexture"].InnerText;
            string SharedIconStr = ((XmlElement)ListElement.ChildNodes[i])["SharedIcon"].InnerText;
            string SpeedRateStr = ((XmlElement)ListElement.ChildNodes[i])["fSpeedRate"].InnerText;
            string tempStr = ((XmlElement)ListElement.ChildNodes[i])["PremiumFace_AniType"].InnerText;
            string tempStr2 = ((XmlElement)ListElement.ChildNodes[i])["Facial_Texture"].InnerText;
            string HeightStr = ((XmlElement)ListElement.ChildNodes[i])["Nametag_Height"].InnerText;
            string VersionStr = ((XmlElement)ListElement.ChildNodes[i])["Version"].InnerText;
            string PathStr = ((XmlElement)ListElement.ChildNodes[i])["Path"].InnerText;
            string PreloadStr = ((XmlElement)ListElement.ChildNodes[i])["Preload"].InnerText;

            // An empty CRC_Android cell is turned into 0 further down, before it reaches the
            // bundle info.
            string CRCStr = "0";
            CRCStr = ((XmlElement)ListElement.ChildNodes[i])["CRC_Android"].InnerText;

            PartsInfo NewPartsInfo = new PartsInfo();   

            ABInfo NewInfo = new ABInfo();

            NewPartsInfo.AssetName = FileNameStr;
            // An empty Version cell counts as version 1, and the same version is copied to the
            // icon and face bundle entries built below.
            if( VersionStr == string.Empty)
                NewPartsInfo.Version = 1;
            else
                NewPartsInfo.Version = Convert.ToInt32(VersionStr);

            // With no Path cell, the bundle path is a fixed parts folder followed by the file
            // name; otherwise the cell text goes through CustomFunction.ChangeSpecial.
            if (PathStr == string.Empty)
                NewPartsInfo.Path = "/lovebeatm/(os)/Parts/" + FileNameStr;
            else
                NewPartsInfo.Path = CustomFunction.ChangeSpecial(PathStr);

            // IsPreload decides from the Preload text, and the same decision is repeated for every
            // face entry of this row.
            if (IsPreload(PreloadStr))
                NewPartsInfo.IsPreLoad = true;
            else
                NewPartsInfo.IsPreLoad = false;

            NewPartsInfo.ID = Convert.ToInt32(ItemSNStr); 
            NewPartsInfo.ItemName = CustomFunction.ChangeSpecial(ItemNameStr); 

            // SharedIcon lets a part reuse another item's icon: FileName and the icon asset then
            // come from SharedIcon instead of strFileName. For example, strFileName "hair01" with
            // no SharedIcon gives icon asset "hair01_icon", while SharedIcon "hair00" gives
            // "hair00_icon".
            if (SharedIconStr == string.Empty)
            {
                NewPartsInfo.FileName = FileNameStr;
                NewInfo.AssetName = FileNameStr + "_icon";
                NewInfo.Version = NewPartsInfo.Version;
                NewInfo.Path = "/LoveBeatM/(os)/itemicon/" + NewInfo.AssetName;
                NewPartsInfo.IconABInfo = NewInfo;
            }
            else
            {
                NewPartsInfo.FileName = SharedIconStr;
                NewInfo.AssetName = SharedIconStr + "_icon";
                NewInfo.Version = NewPartsInfo.Version;
                NewInfo.Path = "/LoveBeatM/(os)/itemicon/" + NewInfo.AssetName;
                NewPartsInfo.IconABInfo = NewInfo;
            }

            NewPartsInfo.Description = CustomFunction.ChangeSpecial(DescStr); 
            NewPartsInfo.Gender = StringToGender(GenderStr); 
            NewPartsInfo.Figure = StringToFigure(ClassStr); 
            NewPartsInfo.Type = StringToPartsType(PartStr); 

            // Only face parts carry shared mesh, premium facial data and face texture entries;
            // other part types skip this block and leave Face untouched.
            if (NewPartsInfo.Type == PARTS_TYPE.PART_FACE)
            {
                NewPartsInfo.SharedMesh = SharedMeshStr.Trim();
                NewPartsInfo.PremiumFacialAniType = tempStr.Trim();
                NewPartsInfo.PremiumFixedFace = FileNameStr.Trim();

                // A non-empty PremiumFace_AniType marks a premium face. Its textures come from the
                // slash-separated PremiumFace_Texture list, and the entries are keyed by
                // strFileName.
                if (tempStr != string.Empty)
                {
                    string[] favorit_face_num = ((XmlElement)ListElement.ChildNodes[i])["PremiumFace_Texture"].InnerText.Split('/');

                    ABInfo_Face[] TempFaceInfo = new ABInfo_Face[favorit_face_num.Length];

                    for (int j = 0; j < favorit_face_num.Length; j++)
                    {
                        ABInfo_Face NewFaceInfo = new ABInfo_Face();
                        NewFaceInfo.AssetName = favorit_face_num[j];
                        NewFaceInfo.Version = NewPartsInfo.Version;
                        // Face entry paths join the raw Path cell and the asset name, not the
                        // processed NewPartsInfo.Path, so an empty Path cell leaves just the asset
                        // name.
                        NewFaceInfo.Path = PathStr + NewFaceInfo.AssetName;
                                    
                        NewFaceInfo.FaceName = favorit_face_num[j];

                        if (IsPreload(PreloadStr))
                        {
                            NewFaceInfo.IsPreLoad = true;
                        }
                        else
                        {
                            NewFaceInfo.IsPreLoad = false;   
                        }

                        // Premium entries record the premium animation type, while the other
                        // branches set PremiumFace to empty.
                        NewFaceInfo.PremiumFace = tempStr;

                        TempFaceInfo[j] = NewFaceInfo;
                    }

                    // Face.Add throws when two face parts produce the same key, whether that key
                    // is strFileName here or AniFilename in the branches below.
                    Face.Add(FileNameStr, TempFaceInfo);
                }
                else
                {
                    // A plain face with no AniFilename gets a single texture named after the file
                    // itself, registered as the "normal" expression.
                    if (AniFileNameStr == string.Empty)
                    {
                        ABInfo_Face[] TempFaceInfo = new ABInfo_Face[1];

                        ABInfo_Face NewFaceInfo = new ABInfo_Face();
                        NewFaceInfo.AssetName = FileNameStr;
                        NewFaceInfo.Version = NewPartsInfo.Version;
                        NewFaceInfo.Path = PathStr + NewFaceInfo.AssetName;
                        
                        NewFaceInfo.FaceName = "normal";

                        TempFaceInfo[0] = NewFaceInfo;

                        if (IsPreload(PreloadStr))
                        {
                            NewFaceInfo.IsPreLoad = true;
                        }
                        else
                        {
                            NewFaceInfo.IsPreLoad = false;
                        }

                        NewFaceInfo.PremiumFace = string.Empty;

                        // The key here is AssetName, which equals strFileName.
                        Face.Add(NewFaceInfo.AssetName, TempFaceInfo);
                    }
                    else if (tempStr2 == string.Empty)
                    {
                        // With an AniFilename but an empty Facial_Texture, one entry is built per
                        // default expression name. For example, AniFilename "f_face_" and
                        // "wink_big" give asset "f_face_wink_big".
                        ABInfo_Face[] TempFaceInfo = new ABInfo_Face[(Default_facename.Length)];

                        for (int j = 0; j < Default_facename.Length; j++)
                        {
                            ABInfo_Face NewFaceInfo = new ABInfo_Face();
                            NewFaceInfo.AssetName = AniFileNameStr + Default_facename[j];
                            NewFaceInfo.Version = NewPartsInfo.Version;
                            NewFaceInfo.Path = PathStr + NewFaceInfo.AssetName;

                            NewFaceInfo.FaceName = Default_facename[j];

                            if (IsPreload(PreloadStr))
                            {
                                NewFaceInfo.IsPreLoad = true;
                            }
                            else
                            {
                                NewFaceInfo.IsPreLoad = false;
                            }

                            TempFaceInfo[j] = NewFaceInfo;

                            TempFaceInfo[j].PremiumFace = string.Empty;
                        }

                        // The entries are keyed by AniFilename, so face parts that share one
                        // animation file name collide on this key.
                        Face.Add(AniFileNameStr, TempFaceInfo);
                    }
                    else
                    {
                        // Facial_Texture lists this face's expressions separated by '/'. Each name
                        // is appended to AniFilename as in the default list, so "smile_big/bored"
                        // yields two entries.
                        string[] face_num = tempStr2.Split('/');

                        ABInfo_Face[] TempFaceInfo = new ABInfo_Face[face_num.Length];

                        for (int j = 0; j < face_num.Length; j++)
                        {
                            ABInfo_Face NewFaceInfo = new ABInfo_Face();
                            NewFaceInfo.AssetName = AniFileNameStr + face_num[j];
                            NewFaceInfo.Version = NewPartsInfo.Version;
                            NewFaceInfo.Path = PathStr + NewFaceInfo.AssetName;

                            NewFaceInfo.FaceName = face_num[j];

                            if (IsPreload(PreloadStr))
                            {
                                NewFaceInfo.IsPreLoad = true;
                            }
                            else
                            {
                                NewFaceInfo.IsPreLoad = false;
                            }

                            TempFaceInfo[j] = NewFaceInfo;

                            TempFaceInfo[j].PremiumFace = string.Empty;
                        }

                        Face.Add(AniFileNameStr, TempFaceInfo);
                    }
                }
            }

            NewPartsInfo.Category = StringToCategory_Parts(CategoryStr); 
            NewPartsInfo.IsSellEnable = StringToBoolean(IsSellEnableStr); 
            NewPartsInfo.Condition = StringToCondition(ConditionStr); 
            NewPartsInfo.BuyDate = StringToBuyDate(BuyDateStr); 
            NewPartsInfo.PriceType = StringToPriceType(PriceTypeStr); 
            // Prices are read by position. For example, iPrices "100,500,1500,0,0" gives PriceDay
            // 100, PriceWeek 500 and PriceMonth 1500, with zero for the indefinite and fixed
            // prices.
            NewPartsInfo.PriceDay = Convert.ToInt32(PriceDatas[0]); 
            NewPartsInfo.PriceWeek = Convert.ToInt32(PriceDatas[1]); 
            NewPartsInfo.PriceMonth = Convert.ToInt32(PriceDatas[2]); 
            NewPartsInfo.PriceIndefinite = Convert.ToInt32(PriceDatas[3]); 
            NewPartsInfo.PriceFixed = Convert.ToInt32(PriceDatas[4]);

            // Both an empty cell and the text "0" give rate 1; any other text is parsed by
            // Convert.ToSingle using the current culture's number format.
            if( SpeedRateStr == string.Empty || SpeedRateStr == "0" )
                NewPartsInfo.SpeedRate = 1;             
            else
                NewPartsInfo.SpeedRate = Convert.ToSingle(SpeedRateStr);

            NewPartsInfo.AniFilename = AniFileNameStr;
            // Position 0 is always the idle clip; when the list holds a single name, the other
            // clip fields keep their initial values.
            NewPartsInfo.AniFileNameIdle = AniClipNameList[0];

            if(AniClipNameList.Length > 1)
            {
                NewPartsInfo.AniFileNameIdle2 = AniClipNameList[1];
                NewPartsInfo.AniFileNameIdle3 = AniClipNameList[2];
                NewPartsInfo.AniFileNameBegin = AniClipNameList[3];
                NewPartsInfo.AniFileNameWalk = AniClipNameList[4];
                NewPartsInfo.AniFileNameEnd = AniClipNameList[5];
                NewPartsInfo.AniFileNameSpecial = AniClipNameList[6];
            }

            // Nametag_Height is given in hundredths, with 0.2 added: "150" gives 150 / 100 + 0.2 =
            // 1.7. An empty cell uses the figure's default height instead.
            if (HeightStr != string.Empty)
                NewPartsInfo.NametagHeight = (Convert.ToSingle(HeightStr) / 100) + 0.2f;
            else
                NewPartsInfo.NametagHeight = GetDefaultNametagHeight(NewPartsInfo.Figure);

            NewPartsInfo.LinkedItem = 0;        
            
            // SharedTexture text is lower-cased before StringToShaderdTextureNames converts it, so
            // that conversion only ever sees lower case.
            NewPartsInfo.SharedTexture = StringToShaderdTextureNames(SharedTextureStr.ToLower());

            // The CRC goes into the part's own bundle info, not into the icon bundle built above.
            if (CRCStr == string.Empty)
                NewPartsInfo.ABInfo.CRC = 0;
            else
                NewPartsInfo.ABInfo.CRC = Convert.ToUInt32(CRCStr);   

            // A duplicate iItemSN makes Add throw, so item serial numbers must be unique across
            // the sheet.
            PartsItemDic.Add(NewPartsInfo.ID, NewPartsInfo);   
        }

        return PartsItemDic;
    }

    /// <summary>
    /// Builds AccessoryInfo entries keyed by iItemSN from the same column layout as parts, plus
    /// columns for links, particle attachment, fixed position, fixed scale and start angle.
    /// Accessories produce no face entries.
    /// </summary>
    public static Dictionary<int, AccessoryInfo> ReadAccItemTable(string _Text)
    {
        XmlDocument InputXmlDocument = new XmlDocument();
        InputXmlDocument.LoadXml(_Text);

        XmlElement ListElement = InputXmlDocument["Sheet1"];

        Dictionary<int, AccessoryInfo> AccItemDic = new Dictionary<int, AccessoryInfo>(); 

        for (int i = 0; i < ListElement.ChildNodes.Count; ++i)
        {
            string ItemSNStr = ((XmlElement)ListElement.ChildNodes[i])["iItemSN"].InnerText;
            string ItemNameStr = ((XmlElement)ListElement.ChildNodes[i])["strItemName"].InnerText;
            string FileNameStr = ((XmlElement)ListElement.ChildNodes[i])["strFileName"].InnerText;
            string DescStr = ((XmlElement)ListElement.ChildNodes[i])["strDesc"].InnerText;
            string GenderStr = ((XmlElement)ListElement.ChildNodes[i])["eGender"].InnerText;
            string PartStr = ((XmlElement)ListElement.ChildNodes[i])["ePart"].InnerText;
            string ClassStr = ((XmlElement)ListElement.ChildNodes[i])["byClass"].InnerText;
            string IsSellEnableStr = ((XmlElement)ListElement.ChildNodes[i])["bSellEnable"].InnerText;
            string ConditionStr = ((XmlElement)ListElement.ChildNodes[i])["byCondition"].InnerText;
            string PriceTypeStr = ((XmlElement)ListElement.ChildNodes[i])["byPriceType"].InnerText;
            string BuyDateStr = ((XmlElement)ListElement.ChildNodes[i])["strBuyDate"].InnerText;
            string PriceDatasStr = ((XmlElement)ListElement.ChildNodes[i])["iPrices"].InnerText;
            string[] PriceDatas = PriceDatasStr.Split(',');
            string CategoryStr = ((XmlElement)ListElement.ChildNodes[i])["ePart_eGender_ePart_Style"].InnerText;
            string AniFileNameStr = ((XmlElement)ListElement.ChildNodes[i])["AniFilename"].InnerText;
            string AniClipNameListStr = ((XmlElement)ListElement.ChildNodes[i])["strAniClipNameList"].InnerText;
            string[] AniClipNameList = AniClipNameListStr.Split(',');
            string SharedMeshStr = ((XmlElement)ListElement.ChildNodes[i])["SharedMesh"].InnerText;
            string SharedTextureStr = ((XmlElement)ListElement.ChildNodes[i])["SharedTexture"].InnerText;
            string SharedIconStr = ((XmlElement)ListElement.ChildNodes[i])["SharedIcon"].InnerText;
            string SpeedRateStr = ((XmlElement)ListElement.ChildNodes[i])["fSpeedRate"].InnerText;
            string HeightStr = ((XmlElement)ListElement.ChildNodes[i])["Nametag_Height"].InnerText;
            string VersionStr = ((XmlElement)ListElement.ChildNodes[i])["Version"].InnerText;
            string PathStr = ((XmlElement)ListElement.ChildNodes[i])["Path"].InnerText;
            string PreloadStr = ((XmlElement)ListElement.ChildNodes[i])["Preload"].InnerText;

            string CRCStr = "0";
            CRCStr = ((XmlElement)ListElement.ChildNodes[i])["CRC_Android"].InnerText;;

            string LinkedStr = ((XmlElement)ListElement.ChildNodes[i])["Linked"].InnerText;

            string ParticleNameStr = ((XmlElement)ListElement.ChildNodes[i])["AddParticle_ParticleName"].InnerText;
            string BipNameStr = ((XmlElement)ListElement.ChildNodes[i])["AddParticle_BipName"].InnerText;

			string FixedPosStr = ((XmlElement)ListElement.ChildNodes[i])["FixedPos"].InnerText;
			string FixedScaleStr = ((XmlElement)ListElement.ChildNodes[i])["FixedScale"].InnerText;
			string StartAngleStr = ((XmlElement)ListElement.ChildNodes[i])["StartAngle"].InnerText;

            AccessoryInfo NewAccInfo = new AccessoryInfo(); 

            ABInfo NewInfo = new ABInfo();

            NewAccInfo.AssetName = FileNameStr;
            if(VersionStr == string.Empty)
                NewAccInfo.Version = 1;
            else
                NewAccInfo.Version = Convert.ToInt32(VersionStr);

            // With no Path cell, the bundle path is a fixed accessory folder followed by the file
            // name.
            if (PathStr == string.Empty)
                NewAccInfo.Path = "/lovebeatm/(os)/Acc/" + FileNameStr;
            else
                NewAccInfo.Path = CustomFunction.ChangeSpecial(PathStr);

            NewAccInfo.ID = Convert.ToInt32(ItemSNStr); 
            NewAccInfo.ItemName = CustomFunction.ChangeSpecial(ItemNameStr); 
            if (SharedIconStr == string.Empty)
            {
                NewAccInfo.FileName = FileNameStr;
                NewInfo.AssetName = FileNameStr+"_icon";
                NewInfo.Version = NewAccInfo.Version;
                NewInfo.Path = "/LoveBeatM/(os)/itemicon/" + NewInfo.AssetName;
                NewAccInfo.IconABInfo = NewInfo;
            }
            else
            {
                NewAccInfo.FileName = SharedIconStr;
                NewInfo.AssetName = SharedIconStr + "_icon";
                NewInfo.Version = NewAccInfo.Version;
                NewInfo.Path = "/LoveBeatM/(os)/itemicon/" + NewInfo.AssetName;
                NewAccInfo.IconABInfo = NewInfo;
            }
            NewAccInfo.Description = CustomFunction.ChangeSpecial(DescStr); 
            NewAccInfo.Gender = StringToGender(GenderStr); 
            NewAccInfo.Figure = StringToFigure(ClassStr); 
            NewAccInfo.Type = StringToAccType(PartStr);
            
            // Balloon accessories are never preloaded, whatever the Preload cell says; other types
            // follow IsPreload.
            if (NewAccInfo.Type == ACCESSORY_TYPE.BALLOON)
                NewAccInfo.IsPreLoad = false;
            else
            {
                if (IsPreload(PreloadStr))
                    NewAccInfo.IsPreLoad = true;
                else
                    NewAccInfo.IsPreLoad = false;
            }

            NewAccInfo.Category = StringToCategory_Acc(CategoryStr); 
            NewAccInfo.IsSellEnable = StringToBoolean(IsSellEnableStr); 
            NewAccInfo.Condition = StringToCondition(ConditionStr); 
            NewAccInfo.BuyDate = StringToBuyDate(BuyDateStr); 
            NewAccInfo.PriceType = StringToPriceType(PriceTypeStr); 
            NewAccInfo.PriceDay = Convert.ToInt32(PriceDatas[0]); 
            NewAccInfo.PriceWeek = Convert.ToInt32(PriceDatas[1]); 
            NewAccInfo.PriceMonth = Convert.ToInt32(PriceDatas[2]); 
            NewAccInfo.PriceIndefinite = Convert.ToInt32(PriceDatas[3]); 
            NewAccInfo.PriceFixed = Convert.ToInt32(PriceDatas[4]);
            if (SpeedRateStr == string.Empty || SpeedRateStr == "0")
                NewAccInfo.SpeedRate = 1;             
            else
                NewAccInfo.SpeedRate = Convert.ToSingle(SpeedRateStr);
            // Unlike parts, accessory animation file and clip names are lower-cased here, so
            // anything matched against them must use lower case.
            NewAccInfo.AniFilename = AniFileNameStr.ToLower();
            NewAccInfo.AniFileNameIdle = AniClipNameList[0].ToLower();

            if(AniClipNameList.Length > 1)
            {
                NewAccInfo.AniFileNameIdle2 = AniClipNameList[1].ToLower();
                NewAccInfo.AniFileNameIdle3 = AniClipNameList[2].ToLower();
                NewAccInfo.AniFileNameBegin = AniClipNameList[3].ToLower();
                NewAccInfo.AniFileNameWalk = AniClipNameList[4].ToLower();
                NewAccInfo.AniFileNameEnd = AniClipNameList[5].ToLower();
                NewAccInfo.AniFileNameSpecial = AniClipNameList[6].ToLower();
            }

            // The height uses the same hundredths-plus-0.2 conversion as parts, but the default
            // height here also depends on the accessory type.
            if (HeightStr != string.Empty)
                NewAccInfo.NametagHeight = (Convert.ToSingle(HeightStr) / 100) + 0.2f;
            else
                NewAccInfo.NametagHeight = GetDefaultNametagHeight(NewAccInfo.Figure, NewAccInfo.Type);

            // Linked holds another item's ID; an empty cell means no link and is stored as 0.
            if (LinkedStr != string.Empty)
                NewAccInfo.LinkedItem = Convert.ToInt32(LinkedStr);
            else
                NewAccInfo.LinkedItem = 0;


            NewAccInfo.SharedTexture = StringToShaderdTextureNames(SharedTextureStr.ToLower()); 

            NewAccInfo.AddParticle_ParticleName = ParticleNameStr;
            NewAccInfo.AddParticle_BipName = BipNameStr;

            // FixedPos is "a,b,c" in hundredths. The second and third values are swapped into z
            // and y, and x and z are negated, so "10,20,30" gives x = -0.1, y = 0.3 and z = -0.2.
            if (FixedPosStr != string.Empty)
            {
                string[] tempFixedPos = FixedPosStr.Split(',');
                // Any count other than three values turns fixed positioning off, yet BoneFilename
                // is still read whenever FixedPos is non-empty.
                if (tempFixedPos.Length == 3)
                {
                    NewAccInfo.FixedPosx = -0.01f * Convert.ToSingle(tempFixedPos[0]);
                    NewAccInfo.FixedPosy = 0.01f * Convert.ToSingle(tempFixedPos[2]);
                    NewAccInfo.FixedPosz = -0.01f * Convert.ToSingle(tempFixedPos[1]);
                    NewAccInfo.IsFixedPos = true;
                }
                else
                    NewAccInfo.IsFixedPos = false;

                // TrimEnd strips trailing whitespace from the bone file name. The BoneFilename
                // column is only needed in rows that have a FixedPos value.
                NewAccInfo.BoneFile = ((XmlElement)ListElement.ChildNodes[i])["BoneFilename"].InnerText.TrimEnd();
            }
            else
                NewAccInfo.IsFixedPos = false;
            
            // An empty FixedScale cell turns fixed scaling off and leaves FixedScale unassigned.
            if (FixedScaleStr != string.Empty)
            {
                NewAccInfo.FixedScale = Convert.ToSingle(FixedScaleStr);
                NewAccInfo.IsFixedScale = true;
            }
            else
                NewAccInfo.IsFixedScale = false;

            // An empty StartAngle cell means an angle of 0.
            if (StartAngleStr != string.Empty)
                NewAccInfo.StartAngle = Convert.ToSingle(StartAngleStr);
            else
                NewAccInfo.StartAngle = 0f;
            
            if (CRCStr == string.Empty)
                NewAccInfo.ABInfo.CRC = 0;
            else
                NewAccInfo.ABInfo.CRC = Convert.ToUInt32(CRCStr);

            // A duplicate iItemSN makes Add throw ArgumentException, ending the parse.
            AccItemDic.Add(NewAccInfo.ID, NewAccInfo); 
        }
        return AccItemDic;
    }
    #endregion
}
