/*
 * Turns game data tables, supplied as XML text, into lookup structures. Each static reader loads
 * the string into its own XmlDocument, takes one named root element, walks its child rows and
 * converts named child elements with Convert, usually into dictionaries keyed by a row column. The
 * readers share no state and can be called in any order. Paired male/female rows from
 * ReadRandomBoxTable are narrowed afterwards by BoxItemInfo_SetGender, which reads
 * PlayerInfo.Inst.Gender, so the player's gender must be set before that call.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Every member is static and none touches the component's own state, so the readers can be called
/// without an instance in a scene.
/// </summary>
public class BinaryDataXmlLoadCustom : MonoBehaviour
{
    /// <summary>
    /// Builds a new dictionary with the same box keys, keeping one BoxItemInfo per couple: the male
    /// side or the female side, chosen by the current player's gender. The input dictionary and its
    /// couples are not modified.
    /// </summary>
    public static Dictionary<int, List<BoxItemInfo>> BoxItemInfo_SetGender(Dictionary<int, List<BoxItemInfo_Couple>> itembox)
    {
        Dictionary<int, List<BoxItemInfo>> dictionary = new Dictionary<int, List<BoxItemInfo>>();
        foreach (KeyValuePair<int, List<BoxItemInfo_Couple>> pair in itembox)
        {
            List<BoxItemInfo> list = new List<BoxItemInfo>();
            foreach (BoxItemInfo_Couple couple in pair.Value)
            {
                // The gender is read again for each couple. A gender that is neither MALE nor
                // FEMALE adds nothing, so the box still gets an entry, but its list is empty.
                if (PlayerInfo.Inst.Gender == GENDER.MALE)
                {
                    list.Add(couple.maleinfo);
                }
                else if (PlayerInfo.Inst.Gender == GENDER.FEMALE)
                {
                    list.Add(couple.femaleinfo);
                }
                // The assignment sits inside the inner loop, so a box whose couple list is empty
                // never gets a key. For example, with {7: [a, b], 8: []} and a male player, the
                // result is {7: [a.maleinfo, b.maleinfo]} and key 8 is absent.
                dictionary[pair.Key] = list;
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Reads the comment steps for one tutorial mode, in document order. The root element is named
    /// after the mode, so SYNC reads the &lt;Sync&gt; element, and one XML text can hold all three
    /// modes side by side.
    /// </summary>
    public static List<TutorialManager.TutorialCommmentInfo> ReadTutorialCommentInfoList(string _ta, eTutorialMode mode)
    {
        List<TutorialManager.TutorialCommmentInfo> list = new List<TutorialManager.TutorialCommmentInfo>();
        XmlDocument document = new XmlDocument();
        document.LoadXml(_ta);
        string str = string.Empty;
        switch (mode)
        {
            case eTutorialMode.SYNC:
                str = "Sync";
                break;

            case eTutorialMode.BUBBLE:
                str = "Bubble";
                break;

            case eTutorialMode.CLASSIC:
                str = "Classic";
                break;
        }
        // Only the three listed modes set a root name. Any other mode value leaves str empty.
        XmlElement element = document[str];
        XmlNodeList childNodes = element.ChildNodes;
        int count = childNodes.Count;
        for (int i = 0; i < count; i++)
        {
            XmlNode node = childNodes[i];
            // Every child of the mode element must contain all five named elements.
            // Convert.ToBoolean accepts "True" or "False" in any letter case and throws
            // FormatException on other text, such as "1".
            TutorialManager.TutorialCommmentInfo item = new TutorialManager.TutorialCommmentInfo {
                LalabitSprite = node["strLalabitSprite"].InnerText,
                CaptionSprite = node["strCaptionSprite"].InnerText,
                Comment = node["strComment"].InnerText,
                FunctionName = node["strFunctionName"].InnerText,
                IsCommentWithFunction = Convert.ToBoolean(node["isCommentWithFunction"].InnerText)
            };
            list.Add(item);
        }
        return list;
    }

    /// <summary>
    /// Returns the waiting-room messages and fills _Quiz with the quiz messages. Both dictionaries
    /// are keyed by the same Index value, so a given index looks up its normal and quiz text in
    /// parallel. A repeated Index overwrites the earlier row in both.
    /// </summary>
    public static Dictionary<int, string> ReadWaitingroomName(string _Text, out Dictionary<int, string> _Quiz)
    {
        Dictionary<int, string> dictionary = new Dictionary<int, string>();
        _Quiz = new Dictionary<int, string>();
        XmlDocument document = new XmlDocument();
        document.LoadXml(_Text);
        foreach (XmlElement element in document["WaitRoomName"].ChildNodes)
        {
            int num = Convert.ToInt32(element["Index"].InnerText);
            dictionary[num] = element["Message"].InnerText;
            // _Quiz is created before parsing starts, so the out parameter is always assigned when
            // the XML loads. A parse failure throws before any return.
            _Quiz[num] = element["Message_Quiz"].InnerText;
        }
        return dictionary;
    }

    /// <summary>
    /// Maps each tooltip ID to the tips it holds. One Message cell can carry several tips separated
    /// by '|'.
    /// </summary>
    public static Dictionary<int, string[]> ReadLoadingToolTip(string _text)
    {
        Dictionary<int, string[]> dictionary = new Dictionary<int, string[]>();
        XmlDocument document = new XmlDocument();
        document.LoadXml(_text);
        foreach (XmlElement element in document["Sheet1"].ChildNodes)
        {
            // For example, Message "Tap|Hold" gives ["Tap", "Hold"]. An empty Message gives a
            // one-element array holding "", not an empty array. A repeated ID keeps the last row.
            dictionary[Convert.ToInt32(element["ID"].InnerText)] = element["Message"].InnerText.Split(new char[] { '|' });
        }
        return dictionary;
    }

    /// <summary>
    /// Reads the price table as an array in row order, using only the Android price and product-ID
    /// columns.
    /// </summary>
    public static CashData[] ReadCashTable(string _Text)
    {
        List<CashData> list = new List<CashData>();
        XmlDocument document = new XmlDocument();
        document.LoadXml(_Text);
        XmlElement element = document["Sheet1"];
        foreach (XmlElement element2 in element.ChildNodes)
        {
            // item is a struct local filled field by field. The compiler accepts adding it to the
            // list only because every field of CashData is assigned before that point.
            CashData item;
            item.Cash = element2["strCash_Android"].InnerText;
            item.ProductID = element2["strProductID_Android"].InnerText;
            list.Add(item);
        }
        return list.ToArray();
    }

    /// <summary>
    /// Builds a two-level lookup: device name, then Android version string, then latency. The
    /// strings are compared exactly, with no case folding or trimming.
    /// </summary>
    public static Dictionary<string, Dictionary<string, int>> ReadLatency(string _Text)
    {
        Dictionary<string, Dictionary<string, int>> dictionary = new Dictionary<string, Dictionary<string, int>>();
        XmlDocument document = new XmlDocument();
        document.LoadXml(_Text);
        XmlElement element = document["Sheet1"];
        foreach (XmlElement element2 in element.ChildNodes)
        {
            string key = element2["strDeviceName"].InnerText;
            string str2 = element2["strAndroidVersion"].InnerText;
            int num = Convert.ToInt32(element2["iLatency"].InnerText);
            if (!dictionary.ContainsKey(key))
            {
                dictionary[key] = new Dictionary<string, int>();
            }
            // When the same device and version appear twice, the later row's latency replaces the
            // earlier one.
            dictionary[key][str2] = num;
        }
        return dictionary;
    }

    /// <summary>
    /// Groups reward couples by the box serial iItemSN. Many rows may share one serial, and their
    /// order in the list is the row order. Each couple holds both the male and the female reward
    /// from a single row.
    /// </summary>
    public static Dictionary<int, List<BoxItemInfo_Couple>> ReadRandomBoxTable(string _text)
    {
        Dictionary<int, List<BoxItemInfo_Couple>> dictionary = new Dictionary<int, List<BoxItemInfo_Couple>>();
        XmlDocument document = new XmlDocument();
        document.LoadXml(_text);
        XmlElement element = document["Sheet1"];
        foreach (XmlElement element2 in element.ChildNodes)
        {
            string str = "man_itemtype";
            string str3 = "man_itemseq";
            string str4 = "man_itemowner";
            string str5 = "man_item_count";
            BoxItemInfo_Couple couple = new BoxItemInfo_Couple {
                femaleinfo = new global::BoxItemInfo(),
                maleinfo = new global::BoxItemInfo()
            };
            couple.maleinfo.ItemType = (eItemType)Convert.ToInt32(element2[str].InnerText);
            couple.maleinfo.ItemSeq = Convert.ToInt32(element2[str3].InnerText);
            couple.maleinfo.ItemCount = Convert.ToInt32(element2[str5].InnerText);
            string str6 = element2[str4].InnerText;
            // The owner code selects the rental period: "1" gives Day1, "2" gives Day7, "3" gives
            // Day30. Any other text, including an empty cell, gives UNLIMITED.
            switch (str6)
            {
                case "1":
                    couple.maleinfo.Day = DAY.Day1;
                    break;

                case "2":
                    couple.maleinfo.Day = DAY.Day7;
                    break;

                case "3":
                    couple.maleinfo.Day = DAY.Day30;
                    break;

                default:
                    couple.maleinfo.Day = DAY.UNLIMITED;
                    break;
            }
            // The column-name variables are reused for the female columns. Note that str now names
            // the female item sequence, while str2 names the female item type.
            string str2 = "woman_itemtype";
            str = "woman_itemseq";
            str4 = "woman_itemowner";
            str5 = "woman_item_count";
            couple.femaleinfo.ItemType = (eItemType)Convert.ToInt32(element2[str2].InnerText);
            couple.femaleinfo.ItemSeq = Convert.ToInt32(element2[str].InnerText);
            couple.femaleinfo.ItemCount = Convert.ToInt32(element2[str5].InnerText);
            str6 = element2[str4].InnerText;
            switch (str6)
            {
                case "1":
                    couple.femaleinfo.Day = DAY.Day1;
                    break;

                case "2":
                    couple.femaleinfo.Day = DAY.Day7;
                    break;

                case "3":
                    couple.femaleinfo.Day = DAY.Day30;
                    break;

                default:
                    couple.femaleinfo.Day = DAY.UNLIMITED;
                    break;
            }
            // Rows are appended to the list for their serial, so a box serial seen on three rows
            // ends up with three couples.
            int num = Convert.ToInt32(element2["iItemSN"].InnerText);
            if (!dictionary.ContainsKey(num) || (dictionary[num] == null))
            {
                dictionary[num] = new List<BoxItemInfo_Couple>();
            }
            dictionary[num].Add(couple);
        }
        return dictionary;
    }

    /// <summary>
    /// Indexes key patterns by pattern ID, then by how many keys the pattern holds. Each ID's inner
    /// dictionary is created with lists for counts 1 to 4, so lookups by count never need a
    /// presence check.
    /// </summary>
    public static Dictionary<int, Dictionary<int, List<KeyPattern_Classic>>> ReadKeyPattern(string _Text)
    {
        Dictionary<int, Dictionary<int, List<KeyPattern_Classic>>> dictionary = new Dictionary<int, Dictionary<int, List<KeyPattern_Classic>>>();
        XmlDocument document = new XmlDocument();
        document.LoadXml(_Text);
        XmlElement element = document["KeyPatternTable_4Key"];
        foreach (XmlElement element2 in element.ChildNodes)
        {
            int key = Convert.ToInt32(element2["ID"].InnerText);
            if (!dictionary.ContainsKey(key))
            {
                Dictionary<int, List<KeyPattern_Classic>> dictionary2 = new Dictionary<int, List<KeyPattern_Classic>>();
                for (int i = 1; i < 5; i++)
                {
                    List<KeyPattern_Classic> list = new List<KeyPattern_Classic>();
                    dictionary2.Add(i, list);
                }
                dictionary[key] = dictionary2;
            }
            KeyPattern_Classic item = new KeyPattern_Classic();
            // The Key column gives the key count, and exactly that many _Nth_Key columns are read.
            // Counts 1 to 3 write into the Key array that item already has.
            switch (Convert.ToInt32(element2["Key"].InnerText))
            {
                case 1:
                    item.Count = 1;
                    item.Key[0] = XmlIO.StringToKeynoteType(element2["_1st_Key"].InnerText);
                    break;

                case 2:
                    item.Count = 2;
                    item.Key[0] = XmlIO.StringToKeynoteType(element2["_1st_Key"].InnerText);
                    item.Key[1] = XmlIO.StringToKeynoteType(element2["_2nd_Key"].InnerText);
                    break;

                case 3:
                    item.Count = 3;
                    item.Key[0] = XmlIO.StringToKeynoteType(element2["_1st_Key"].InnerText);
                    item.Key[1] = XmlIO.StringToKeynoteType(element2["_2nd_Key"].InnerText);
                    item.Key[2] = XmlIO.StringToKeynoteType(element2["_3rd_Key"].InnerText);
                    break;

                case 4:
                    item.Count = 4;
                    // Only the four-key case replaces Key with a fresh four-element array before
                    // filling it.
                    item.Key = new KEYNOTETYPE_CLASSIC[4];
                    item.Key[0] = XmlIO.StringToKeynoteType(element2["_1st_Key"].InnerText);
                    item.Key[1] = XmlIO.StringToKeynoteType(element2["_2nd_Key"].InnerText);
                    item.Key[2] = XmlIO.StringToKeynoteType(element2["_3rd_Key"].InnerText);
                    item.Key[3] = XmlIO.StringToKeynoteType(element2["_4th_Key"].InnerText);
                    break;
            }
            // The pattern is filed under its count. For example, a row with ID 12 and Key 2 lands
            // in dictionary[12][2]. Only counts 1 to 4 have lists.
            dictionary[key][item.Count].Add(item);
        }
        return dictionary;
    }

    /// <summary>
    /// Reads one Keynote_Classic per music row, keyed by ID. The Length, KeyPatternID, mission and
    /// dance columns each hold comma-separated integers.
    /// </summary>
    public static Dictionary<int, Keynote_Classic> ReadMusicTable(string _Text)
    {
        Dictionary<int, Keynote_Classic> dictionary = new Dictionary<int, Keynote_Classic>();
        XmlDocument document = new XmlDocument();
        document.LoadXml(_Text);
        XmlElement element = document["MusicTable"];
        foreach (XmlElement element2 in element.ChildNodes)
        {
            Keynote_Classic classic = new Keynote_Classic {
                ID = Convert.ToInt32(element2["ID"].InnerText)
            };
            classic.Title = CustomFunction.ChangeSpecial(element2["Title"].InnerText);
            classic.Singer = CustomFunction.ChangeSpecial(element2["Singer"].InnerText);
            classic.Difficulty = Convert.ToInt32(element2["Difficulty"].InnerText);
            // Convert.ToSingle and Convert.ToInt32 parse using the current culture, so the decimal
            // separator expected in BPM and StartDelayTime follows the device locale.
            classic.BPM = Convert.ToSingle(element2["BPM"].InnerText);
            classic.Second = Convert.ToInt32(element2["Second"].InnerText);
            classic.StartDelay = Convert.ToSingle(element2["StartDelayTime"].InnerText);
            string str = element2["Length"].InnerText;
            // For example, "16,32,16" gives Length [16, 32, 16]. An empty cell splits to [""],
            // which makes Convert.ToInt32 throw FormatException, so every one of these list
            // columns needs at least one number.
            string[] strArray = str.Split(new char[] { ',' });
            classic.Length = new int[strArray.Length];
            int index = 0;
            while (index < strArray.Length)
            {
                classic.Length[index] = Convert.ToInt32(strArray[index]);
                index++;
            }
            str = element2["KeyPatternID"].InnerText;
            strArray = str.Split(new char[] { ',' });
            classic.KeyPatternID = new int[strArray.Length];
            for (int i = 0; i < strArray.Length; i++)
            {
                classic.KeyPatternID[i] = Convert.ToInt32(strArray[i]);
            }
            str = element2["MissionID1"].InnerText;
            strArray = str.Split(new char[] { ',' });
            classic.MissionID1 = new int[strArray.Length];
            for (int j = 0; j < strArray.Length; j++)
            {
                classic.MissionID1[j] = Convert.ToInt32(strArray[j]);
            }
            str = element2["MissionID2"].InnerText;
            strArray = str.Split(new char[] { ',' });
            classic.MissionID2 = new int[strArray.Length];
            for (int k = 0; k < strArray.Length; k++)
            {
                classic.MissionID2[k] = Convert.ToInt32(strArray[k]);
            }
            str = element2["MissionDanceID"].InnerText;
            strArray = str.Split(new char[] { ',' });
            classic.DanceID = new int[strArray.Length];
            for (int m = 0; m < strArray.Length; m++)
            {
                classic.DanceID[m] = Convert.ToInt32(strArray[m]);
            }
            str = element2["MissionSuccessDanceID"].InnerText;
            strArray = str.Split(new char[] { ',' });
            classic.SuccessID = new int[strArray.Length];
            for (int n = 0; n < strArray.Length; n++)
            {
                classic.SuccessID[n] = Convert.ToInt32(strArray[n]);
            }
            str = element2["MissionFailDanceID"].InnerText;
            strArray = str.Split(new char[] { ',' });
            classic.FailID = new int[strArray.Length];
            for (int num6 = 0; num6 < strArray.Length; num6++)
            {
                classic.FailID[num6] = Convert.ToInt32(strArray[num6]);
            }
            // The number of missions is taken from MissionID1. The other per-mission arrays are
            // sized from their own cells, and nothing here checks that their lengths match.
            classic.Count = classic.MissionID1.Length;
            // ID is parsed a second time for the key. A repeated ID replaces the earlier song.
            dictionary[Convert.ToInt32(element2["ID"].InnerText)] = classic;
        }
        return dictionary;
    }

    /// <summary>
    /// Uses the same male/female column layout and owner-code mapping as ReadRandomBoxTable, but
    /// keeps one reward couple per uid. A repeated uid overwrites the earlier row instead of being
    /// appended to a list.
    /// </summary>
    public static Dictionary<int, ChallengeReward_Couple> ReadChallengeReward(string _text)
    {
        Dictionary<int, ChallengeReward_Couple> dictionary = new Dictionary<int, ChallengeReward_Couple>();
        XmlDocument document = new XmlDocument();
        document.LoadXml(_text);
        XmlElement element = document["Sheet1"];
        foreach (XmlElement element2 in element.ChildNodes)
        {
            string str = "man_itemtype";
            string str3 = "man_itemseq";
            string str4 = "man_itemowner";
            string str5 = "man_item_count";
            ChallengeReward_Couple couple = new ChallengeReward_Couple {
                maleinfo = new ChallengeReward(),
                femaleinfo = new ChallengeReward()
            };
            couple.maleinfo.ItemType = (eItemType)Convert.ToInt32(element2[str].InnerText);
            couple.maleinfo.ItemID = Convert.ToInt32(element2[str3].InnerText);
            couple.maleinfo.Count = Convert.ToInt32(element2[str5].InnerText);
            string str6 = element2[str4].InnerText;
            switch (str6)
            {
                case "1":
                    couple.maleinfo.Day = DAY.Day1;
                    break;

                case "2":
                    couple.maleinfo.Day = DAY.Day7;
                    break;

                case "3":
                    couple.maleinfo.Day = DAY.Day30;
                    break;

                default:
                    couple.maleinfo.Day = DAY.UNLIMITED;
                    break;
            }
            string str2 = "woman_itemtype";
            str = "woman_itemseq";
            str4 = "woman_itemowner";
            str5 = "woman_item_count";
            couple.femaleinfo.ItemType = (eItemType)Convert.ToInt32(element2[str2].InnerText);
            couple.femaleinfo.ItemID = Convert.ToInt32(element2[str].InnerText);
            couple.femaleinfo.Count = Convert.ToInt32(element2[str5].InnerText);
            str6 = element2[str4].InnerText;
            switch (str6)
            {
                case "1":
                    couple.femaleinfo.Day = DAY.Day1;
                    break;

                case "2":
                    couple.femaleinfo.Day = DAY.Day7;
                    break;

                case "3":
                    couple.femaleinfo.Day = DAY.Day30;
                    break;

                default:
                    couple.femaleinfo.Day = DAY.UNLIMITED;
                    break;
            }
            // The reward is keyed by the uid column.
            dictionary[Convert.ToInt32(element2["uid"].InnerText)] = couple;
        }
        return dictionary;
    }

    /// <summary>
    /// Builds one DJInfo per DJ from consecutive rows sharing an ID. A row with a BalloonID starts
    /// the DJ's details. Following rows with an empty BalloonID only add extra intro, win and lose
    /// lines.
    /// </summary>
    public static Dictionary<int, DJInfo> DjInfoLoader(string str)
    {
        Dictionary<int, DJInfo> dictionary = new Dictionary<int, DJInfo>();
        XmlDocument document = new XmlDocument();
        document.LoadXml(str);
        XmlElement element = document["Sheet1"];
        // num holds the ID of the previous row. A new DJInfo and fresh line lists are made only
        // when the ID changes, so the rows for one DJ must be contiguous. If an ID reappears
        // later, a fresh DJInfo replaces the earlier one.
        int num = 0;
        DJInfo info = null;
        List<string> list = null;
        List<string> list2 = null;
        List<string> list3 = null;
        foreach (XmlElement element2 in element.ChildNodes)
        {
            int num2 = Convert.ToInt32(element2["ID"].InnerText);
            if (num2 != num)
            {
                num = num2;
                info = new DJInfo();
                list = new List<string>();
                list2 = new List<string>();
                list3 = new List<string>();
            }
            // A row with a BalloonID sets the name, balloon and costume, and adds all three lines
            // even if they are empty. If a second such row comes for the same ID, it overwrites
            // these fields and keeps appending lines.
            if (element2["BalloonID"].InnerText != string.Empty)
            {
                info.ID = num;
                info.DJ_Name = element2["Name"].InnerText;
                list.Add(CustomFunction.ChangeSpecial(element2["Ment_Intro"].InnerText));
                list2.Add(CustomFunction.ChangeSpecial(element2["Ment_MissionWin"].InnerText));
                list3.Add(CustomFunction.ChangeSpecial(element2["Ment_MissionLose"].InnerText));
                info.BalloonID = Convert.ToInt32(element2["BalloonID"].InnerText);
                FigureChar char2 = new FigureChar {
                    m_Figure = XmlIO.StringToFigure(element2["byClass"].InnerText),
                    m_Hair = Convert.ToInt32(element2["Hair"].InnerText),
                    m_Pants = Convert.ToInt32(element2["Pants"].InnerText),
                    m_Shoes = Convert.ToInt32(element2["Shoes"].InnerText),
                    m_Tunic = Convert.ToInt32(element2["Tunic"].InnerText),
                    m_Face = Convert.ToInt32(element2["Face"].InnerText),
                    m_Set = Convert.ToInt32(element2["Set"].InnerText)
                };
                info.Costume = char2;
            }
            else
            {
                // Continuation rows skip empty cells, so a DJ can have different numbers of intro,
                // win and lose lines.
                string innerText = element2["Ment_Intro"].InnerText;
                if (innerText != string.Empty)
                {
                    list.Add(CustomFunction.ChangeSpecial(innerText));
                }
                innerText = element2["Ment_MissionWin"].InnerText;
                if (innerText != string.Empty)
                {
                    list2.Add(CustomFunction.ChangeSpecial(innerText));
                }
                innerText = element2["Ment_MissionLose"].InnerText;
                if (innerText != string.Empty)
                {
                    list3.Add(CustomFunction.ChangeSpecial(innerText));
                }
            }
            // The arrays are rebuilt on every row and the same object is stored again. For
            // example, rows ID 5 (BalloonID 3, intro "Hi") then ID 5 (blank BalloonID, intro "Go")
            // leave DJ 5 with IntroArray ["Hi", "Go"].
            info.IntroArray = list.ToArray();
            info.ScoreHighArray = list2.ToArray();
            info.ScoreLowArray = list3.ToArray();
            dictionary[num] = info;
        }
        return dictionary;
    }

    /// <summary>
    /// Maps each level to its EXP value. The path argument is parsed as XML text by LoadXml, not
    /// opened as a file. A repeated LEVEL keeps the last row.
    /// </summary>
    public static Dictionary<int, int> LevelLoader(string path)
    {
        Dictionary<int, int> dictionary = new Dictionary<int, int>();
        XmlDocument document = new XmlDocument();
        document.LoadXml(path);
        XmlElement element = document["LevelTable"];
        foreach (XmlElement element2 in element.ChildNodes)
        {
            dictionary[Convert.ToInt32(element2["LEVEL"].InnerText)] = Convert.ToInt32(element2["EXP"].InnerText);
        }
        return dictionary;
    }

    /// <summary>
    /// Groups facial keyframes by animation type, then by ride name, keeping each list in row
    /// order. Callers read the keyframes from these lists.
    /// </summary>
    public static Dictionary<string, Dictionary<string, List<FacialAnimation>>> ReadRideFacialTable(string _text)
    {
        XmlDocument document = new XmlDocument();
        document.LoadXml(_text);
        XmlElement element = document["Sheet1"];
        Dictionary<string, Dictionary<string, List<FacialAnimation>>> dictionary = new Dictionary<string, Dictionary<string, List<FacialAnimation>>>();
        foreach (XmlElement element2 in element.ChildNodes)
        {
            string key = element2["AniType"].InnerText;
            if (!dictionary.ContainsKey(key))
            {
                Dictionary<string, List<FacialAnimation>> dictionary2 = new Dictionary<string, List<FacialAnimation>>();
                dictionary.Add(key, dictionary2);
            }
            // Ride names are lowercased here, so lookups into the inner dictionary must use
            // lowercase names. Animation types keep their case.
            string str3 = element2["RideName"].InnerText.ToLower();
            string facialType = element2["FacialFileName"].InnerText;
            float time = CustomFunction.FrameToSeconds(element2["Frame"].InnerText);
            FacialAnimation item = new FacialAnimation {
                Time = time,
                FacialType = facialType
            };
            if (!dictionary[key].ContainsKey(str3))
            {
                List<FacialAnimation> list2 = new List<FacialAnimation>();
                dictionary[key].Add(str3, list2);
            }
            // Rows are appended, so several frames for the same type and ride make up one ordered
            // keyframe list.
            dictionary[key][str3].Add(item);
        }
        return dictionary;
    }
}
