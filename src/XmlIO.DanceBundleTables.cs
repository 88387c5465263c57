/*
 * Parses XML text tables, laid out as rows under a named root element, into in-memory lookups for
 * songs, key patterns, dances, missions, collections and asset-bundle entries. Each method loads
 * the whole string into a fresh XmlDocument and takes its root element by name. It walks the child
 * rows in document order and converts cell text with Convert and CustomFunction.ChangeSpecial. It
 * then fills a new collection and returns it. The methods shown keep no fields, so their results
 * depend only on the text passed in. The asset-bundle readers hand each row to ReadABInfo and keep
 * the first entry per AssetName.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System;
using System.IO;

/// <summary>
/// Xml 파일을 읽어 낸다
/// </summary>
public partial class XmlIO : MonoBehaviour
{
    /// <summary>
    /// 곡 리스트를 Xml로 읽는다
    /// </summary>
    public static Keynote_Classic ReadMusicTable(string _Text, int _id)
    {
        // Scans the MusicTable rows for the one whose ID equals _id and copies its columns into a
        // new Keynote_Classic. The loop breaks at the first match, so a later row with the same ID
        // is ignored. If no row matches, the object is returned as freshly constructed, with none
        // of these fields assigned here.
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(_Text);
        XmlElement node = xmlDoc["MusicTable"];

        Keynote_Classic newTuple = new Keynote_Classic();

        // The foreach casts each child node to XmlElement, so a comment or text node directly
        // under the root throws InvalidCastException instead of being skipped.
        foreach (XmlElement childNode in node.ChildNodes)
        {
            // ID is parsed on every row before the comparison, so a row with a missing or
            // non-numeric ID throws even when it comes before the wanted row.
            int id = Convert.ToInt32(childNode["ID"].InnerText);
            if (id != _id)
                continue;

            newTuple.ID = Convert.ToInt32(childNode["ID"].InnerText);
            // Only the text columns go through ChangeSpecial; the numeric columns are converted
            // directly.
            newTuple.Title = CustomFunction.ChangeSpecial(childNode["Title"].InnerText);
            newTuple.Singer = CustomFunction.ChangeSpecial(childNode["Singer"].InnerText);
            newTuple.Difficulty = Convert.ToInt32(childNode["Difficulty"].InnerText);
            newTuple.BPM = Convert.ToSingle(childNode["BPM"].InnerText);
            newTuple.Second = Convert.ToInt32(childNode["Second"].InnerText);
            newTuple.StartDelay = Convert.ToSingle(childNode["StartDelayTime"].InnerText);

            // Each comma-separated column becomes an int array in column order, e.g. "4,8,16"
            // gives {4, 8, 16}; spaces around a number are accepted by the parse. An empty cell
            // splits into one empty string, which Convert.ToInt32 rejects with FormatException, so
            // every list column needs at least one number.
            string str = childNode["Length"].InnerText;
            string[] strResult = str.Split(',');
            newTuple.Length = new int[strResult.Length];
            for (int i = 0; i < strResult.Length; i++)
            {
                newTuple.Length[i] = Convert.ToInt32(strResult[i]);
            }
            
            str = childNode["KeyPatternID"].InnerText;
            strResult = str.Split(',');
            newTuple.KeyPatternID = new int[strResult.Length];
            for (int i = 0; i < strResult.Length; i++)
            {
                newTuple.KeyPatternID[i] = Convert.ToInt32(strResult[i]);
            }

            str = childNode["MissionID1"].InnerText;
            strResult = str.Split(',');
            newTuple.MissionID1 = new int[strResult.Length];
            for (int i = 0; i < strResult.Length; i++)
            {
                newTuple.MissionID1[i] = Convert.ToInt32(strResult[i]);
            }

            str = childNode["MissionID2"].InnerText;
            strResult = str.Split(',');
            newTuple.MissionID2 = new int[strResult.Length];
            for (int i = 0; i < strResult.Length; i++)
            {
                newTuple.MissionID2[i] = Convert.ToInt32(strResult[i]);
            }


            // The three dance columns fill fields with different names: MissionDanceID fills
            // DanceID, MissionSuccessDanceID fills SuccessID and MissionFailDanceID fills FailID.
            str = childNode["MissionDanceID"].InnerText;
            strResult = str.Split(',');
            newTuple.DanceID = new int[strResult.Length];
            for (int i = 0; i < strResult.Length; i++)
            {
                newTuple.DanceID[i] = Convert.ToInt32(strResult[i]);
            }

            str = childNode["MissionSuccessDanceID"].InnerText;
            strResult = str.Split(',');
            newTuple.SuccessID = new int[strResult.Length];
            for (int i = 0; i < strResult.Length; i++)
            {
                newTuple.SuccessID[i] = Convert.ToInt32(strResult[i]);
            }

            str = childNode["MissionFailDanceID"].InnerText;
            strResult = str.Split(',');
            newTuple.FailID = new int[strResult.Length];
            for (int i = 0; i < strResult.Length; i++)
            {
                newTuple.FailID[i] = Convert.ToInt32(strResult[i]);
            }


            // Count comes from MissionID1 alone. Nothing here compares it with the other arrays,
            // so MissionID1 "1,2,3" sets Count to 3 even if MissionID2 holds two values.
            newTuple.Count = newTuple.MissionID1.Length;
            break;
        }

        return newTuple;
    }  

    /// <summary>
    /// 키패턴 리스트를 Xml로 읽는다
    /// </summary>
    public static Dictionary<int, List<KeyPattern_Classic>> ReadKeyPattern(string _Text, int _patternID)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(_Text);
        XmlElement node = xmlDoc["KeyPatternTable_4Key"];

        // The result is prefilled with an empty list for each key count from 1 to 4, so a caller
        // can index any of those counts even when no row of the pattern uses that many keys.
        Dictionary<int, List<KeyPattern_Classic>> _KeyPattern = new Dictionary<int, List<KeyPattern_Classic>>();
        for (int i = 1; i < 5; i++)
        {
            List<KeyPattern_Classic> _pattern = new List<KeyPattern_Classic>();
            _KeyPattern.Add(i, _pattern);
        }

        foreach (XmlElement childNode in node.ChildNodes)
        {
            // Only rows whose ID equals _patternID are kept. Unlike ReadMusicTable, the loop does
            // not break, so one pattern ID can span many rows, each adding one entry.
            int id = Convert.ToInt32(childNode["ID"].InnerText);

            if (id != _patternID)
                continue;

            KeyPattern_Classic tempTuple = new KeyPattern_Classic();

            // The Key column sets how many _Nth_Key columns are read; columns past that count are
            // ignored, e.g. Key 2 reads _1st_Key and _2nd_Key only.
            int _keyCnt = Convert.ToInt32(childNode["Key"].InnerText);
            switch (_keyCnt)
            {
                case 1:
                    tempTuple.Count = 1;
                    tempTuple.Key[0] = StringToKeynoteType(childNode["_1st_Key"].InnerText);
                    break;
                case 2:
                    tempTuple.Count = 2;
                    tempTuple.Key[0] = StringToKeynoteType(childNode["_1st_Key"].InnerText);
                    tempTuple.Key[1] = StringToKeynoteType(childNode["_2nd_Key"].InnerText);
                    break;
                case 3:
                    tempTuple.Count = 3;
                    tempTuple.Key[0] = StringToKeynoteType(childNode["_1st_Key"].InnerText);
                    tempTuple.Key[1] = StringToKeynoteType(childNode["_2nd_Key"].InnerText);
                    tempTuple.Key[2] = StringToKeynoteType(childNode["_3rd_Key"].InnerText);
                    break;
                case 4:
                    tempTuple.Count = 4;
                    // Only the four-key case allocates a new Key array here. Cases 1 to 3 write
                    // into the Key array the new object already holds.
                    tempTuple.Key = new KEYNOTETYPE_CLASSIC[4];
                    tempTuple.Key[0] = StringToKeynoteType(childNode["_1st_Key"].InnerText);
                    tempTuple.Key[1] = StringToKeynoteType(childNode["_2nd_Key"].InnerText);
                    tempTuple.Key[2] = StringToKeynoteType(childNode["_3rd_Key"].InnerText);
                    tempTuple.Key[3] = StringToKeynoteType(childNode["_4th_Key"].InnerText);
                    break;
            }

            // Count picks the list, and entries are appended in row order.
            _KeyPattern[tempTuple.Count].Add(tempTuple);
        }

        return _KeyPattern;
    }
    
    /// <summary>
    /// 춤 길이 테이블을 읽는다
    /// </summary>
    public static Dictionary<string, float> ReadDanceLength(string _Text)
    {
        // Maps each Sheet1 row's AssetName, lowercased, to its Length. The dictionary compares
        // keys case-sensitively, so lookups must use lowercased names.
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(_Text);
        XmlElement node = xmlDoc["Sheet1"];

        Dictionary<string, float> _Table = new Dictionary<string, float>();

        foreach (XmlElement childNode in node.ChildNodes)
        {
            // An empty Length cell maps to 0 without parsing. Whitespace-only text is not empty,
            // so it goes on to Convert.ToSingle.
            if (childNode["Length"].InnerText == String.Empty)
            {
                // Dictionary.Add throws ArgumentException when two rows share a name after
                // lowercasing, e.g. "Idle" and "idle".
                _Table.Add(childNode["AssetName"].InnerText.ToLower(), 0);
                continue;
            }
            else
                _Table.Add(childNode["AssetName"].InnerText.ToLower(), Convert.ToSingle(childNode["Length"].InnerText));
        }

        return _Table;
    }

    /// <summary>
    /// 춤추기 테이블을 읽는다
    /// </summary>
    public static Dictionary<DANCETYPE, List<DanceInfo>> ReadDanceTable(string _Text)
    {
        // Builds one DanceInfo per Sheet1 row from the normal-size asset columns and groups the
        // rows into a list per DanceType, keeping row order within each list.
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(_Text);
        XmlElement node = xmlDoc["Sheet1"];

        Dictionary<DANCETYPE, List<DanceInfo>> _Table = new Dictionary<DANCETYPE, List<DanceInfo>>();

        foreach (XmlElement childNode in node.ChildNodes)
        {
            DanceInfo tempTuple = new DanceInfo();
            ABInfo _normalInfo = new ABInfo();
            _normalInfo.AssetName = CustomFunction.ChangeSpecial(childNode["Nomal"].InnerText);
            _normalInfo.Version = Convert.ToInt32(childNode["Nomal_Version"].InnerText);
            _normalInfo.Path = CustomFunction.ChangeSpecial(childNode["Nomal_Path"].InnerText);
            // The name argument is the raw Nomal text, while AssetName holds the ChangeSpecial
            // form of the same cell, so the two can differ. Standard_Bpm is parsed as an int, so
            // "120.5" throws FormatException.
            tempTuple.SetInfo(Convert.ToInt32(childNode["SN"].InnerText), Convert.ToInt32(childNode["ID"].InnerText), Convert.ToInt32(childNode["Standard_Bpm"].InnerText), childNode["Nomal"].InnerText, _normalInfo);

            // DanceType is read only after SetInfo, so the grouping key is whatever SetInfo stored
            // for this row.
            if (!_Table.ContainsKey(tempTuple.DanceType))
            {
                List<DanceInfo> newList = new List<DanceInfo>();
                _Table.Add(tempTuple.DanceType, newList);
            }

            _Table[tempTuple.DanceType].Add(tempTuple);
        }

        return _Table;
    }

    /// <summary>
    /// 작은 춤추기 테이블을 읽는다
    /// </summary>
    public static Dictionary<DANCETYPE, List<DanceInfo>> ReadDance_SmallTable(string _Text)
    {
        // Works as ReadDanceTable does, except the ABInfo comes from the Small, Small_Version and
        // Small_Path columns. The name passed to SetInfo is still the Nomal cell, so both tables
        // give a dance the same name.
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(_Text);
        XmlElement node = xmlDoc["Sheet1"];

        Dictionary<DANCETYPE, List<DanceInfo>> _Table = new Dictionary<DANCETYPE, List<DanceInfo>>();

        foreach (XmlElement childNode in node.ChildNodes)
        {
            DanceInfo tempTuple = new DanceInfo();

            ABInfo _smallInfo = new ABInfo();
            _smallInfo.AssetName = CustomFunction.ChangeSpecial(childNode["Small"].InnerText);
            _smallInfo.Version = Convert.ToInt32(childNode["Small_Version"].InnerText);
            _smallInfo.Path = CustomFunction.ChangeSpecial(childNode["Small_Path"].InnerText);
            tempTuple.SetInfo(Convert.ToInt32(childNode["SN"].InnerText), Convert.ToInt32(childNode["ID"].InnerText), Convert.ToInt32(childNode["Standard_Bpm"].InnerText), childNode["Nomal"].InnerText, _smallInfo);

            if (!_Table.ContainsKey(tempTuple.DanceType))
            {
                List<DanceInfo> newList = new List<DanceInfo>();
                _Table.Add(tempTuple.DanceType, newList);
            }

            _Table[tempTuple.DanceType].Add(tempTuple);
        }

        return _Table;
    }
    
    /// <summary>
    /// 범용 춤추기 테이블을 읽는다
    /// </summary>
    public static Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>> ReadDance_General(string _Text)
    {
        // Builds a two-level map from DanceType to FIGURE to a single DanceInfo. Each row carries
        // a left asset and an optional right asset.
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(_Text);
        XmlElement node = xmlDoc["Sheet1"];

        Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>> _Table = new Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>>();

        foreach (XmlElement childNode in node.ChildNodes)
        {
            DanceInfo tempTuple = new DanceInfo();

            ABInfo _leftInfo = new ABInfo();
            _leftInfo.Version = Convert.ToInt32(childNode["LeftVersion"].InnerText);
            _leftInfo.Path = CustomFunction.ChangeSpecial(childNode["LeftPath"].InnerText);
            _leftInfo.AssetName = CustomFunction.ChangeSpecial(childNode["LeftAssetName"].InnerText);

            ABInfo _rightInfo = new ABInfo();
            // A RightVersion of 0 marks a row with no right asset. The right ABInfo is still
            // created and passed to SetInfo, but it keeps its default field values and RightPath
            // and RightAssetName are not read. RightVersion must still parse as an int, so an
            // empty cell throws.
            int version = Convert.ToInt32(childNode["RightVersion"].InnerText);
            if (version != 0)
            {
                _rightInfo.Version = version;
                _rightInfo.Path = CustomFunction.ChangeSpecial(childNode["RightPath"].InnerText);
                _rightInfo.AssetName = CustomFunction.ChangeSpecial(childNode["RightAssetName"].InnerText);
            }

            // Type is passed as text, while Figure is converted through StringToFigure first.
            tempTuple.SetInfo(childNode["Type"].InnerText, StringToFigure(childNode["Figure"].InnerText), _leftInfo, _rightInfo);

            if (!_Table.ContainsKey(tempTuple.DanceType))
            {
                Dictionary<FIGURE, DanceInfo> newList = new Dictionary<FIGURE, DanceInfo>();
                _Table.Add(tempTuple.DanceType, newList);
            }

            // The inner Add throws ArgumentException when two rows give the same type and figure,
            // so each pair may appear only once.
            _Table[tempTuple.DanceType].Add(tempTuple.Figure, tempTuple);
        }

        return _Table;
    }

    /// <summary>
    /// 1회용 춤추기 테이블을 읽는다
    /// </summary>
    public static Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>> ReadDance_Once(string _Text)
    {
        // Works as ReadDance_General does, but with the left asset only, and null is passed for
        // the right. LeftAssetName is stored as written without ChangeSpecial, while LeftPath is
        // still converted.
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(_Text);
        XmlElement node = xmlDoc["Sheet1"];

        Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>> _Table = new Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>>();

        foreach (XmlElement childNode in node.ChildNodes)
        {
            DanceInfo tempTuple = new DanceInfo();

            ABInfo _leftInfo = new ABInfo();
            _leftInfo.Version = Convert.ToInt32(childNode["LeftVersion"].InnerText);
            _leftInfo.Path = CustomFunction.ChangeSpecial(childNode["LeftPath"].InnerText);
            _leftInfo.AssetName = childNode["LeftAssetName"].InnerText;

            tempTuple.SetInfo(childNode["Type"].InnerText, StringToFigure(childNode["Figure"].InnerText), _leftInfo, null);

            if (!_Table.ContainsKey(tempTuple.DanceType))
            {
                Dictionary<FIGURE, DanceInfo> newList = new Dictionary<FIGURE, DanceInfo>();
                _Table.Add(tempTuple.DanceType, newList);
            }

            // A repeated type and figure pair throws ArgumentException here as well.
            _Table[tempTuple.DanceType].Add(tempTuple.Figure, tempTuple);
        }

        return _Table;
    }

    /// <summary>
    /// 범용 춤추기 남녀 테이블을 읽는다
    /// </summary>
    public static void ReadDance_GenderTable(string _Text, out Dictionary<DANCETYPE, List<DanceInfo>> maleList, out Dictionary<DANCETYPE, List<DanceInfo>> femaleList)
    {
        // Splits the Sheet1 rows into two maps by Gender, each grouping DanceInfo lists by
        // DanceType. Both out parameters are assigned before the loop, so an empty sheet yields
        // two empty maps.
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(_Text);
        XmlElement node = xmlDoc["Sheet1"];

        maleList = new Dictionary<DANCETYPE, List<DanceInfo>>();
        femaleList = new Dictionary<DANCETYPE, List<DanceInfo>>();

        foreach (XmlElement childNode in node.ChildNodes)
        {
            DanceInfo tempTuple = new DanceInfo();
            // Only the exact, case-sensitive text "Male" selects MALE; "male", an empty cell or
            // any other text sets FEMALE.
            if (childNode["Gender"].InnerText == "Male")
                tempTuple.SetGender(GENDER.MALE);
            else
                tempTuple.SetGender(GENDER.FEMALE);

            ABInfo _normalInfo = new ABInfo();
            _normalInfo.AssetName = CustomFunction.ChangeSpecial(childNode["Nomal"].InnerText);
            _normalInfo.Version = Convert.ToInt32(childNode["Nomal_Version"].InnerText);
            _normalInfo.Path = CustomFunction.ChangeSpecial(childNode["Nomal_Path"].InnerText);
            // This SetInfo overload takes no BPM, unlike the one ReadDanceTable uses.
            tempTuple.SetInfo(Convert.ToInt32(childNode["SN"].InnerText), Convert.ToInt32(childNode["ID"].InnerText), childNode["Nomal"].InnerText, _normalInfo);

            // The branch is chosen by the Gender value read back from tempTuple after SetGender
            // and SetInfo.
            if (tempTuple.Gender == GENDER.MALE)
            {
                if (!maleList.ContainsKey(tempTuple.DanceType))
                {
                    List<DanceInfo> newList = new List<DanceInfo>();
                    maleList.Add(tempTuple.DanceType, newList);
                }

                maleList[tempTuple.DanceType].Add(tempTuple);
            }
            else if (tempTuple.Gender == GENDER.FEMALE)
            {
                if (!femaleList.ContainsKey(tempTuple.DanceType))
                {
                    List<DanceInfo> newList = new List<DanceInfo>();
                    femaleList.Add(tempTuple.DanceType, newList);
                }

                femaleList[tempTuple.DanceType].Add(tempTuple);
            }
            else
            {
                // A Gender that is neither MALE nor FEMALE adds the row to both maps under its
                // DanceType.
                if (!maleList.ContainsKey(tempTuple.DanceType))
                {
                    List<DanceInfo> newList = new List<DanceInfo>();
                    maleList.Add(tempTuple.DanceType, newList);
                }

                maleList[tempTuple.DanceType].Add(tempTuple);

                if (!femaleList.ContainsKey(tempTuple.DanceType))
                {
                    List<DanceInfo> newList = new List<DanceInfo>();
                    femaleList.Add(tempTuple.DanceType, newList);
                }

                femaleList[tempTuple.DanceType].Add(tempTuple);
            }
        }
    }

    /// <summary>
    /// 일상 춤추기 테이블을 읽는다
    /// </summary>
    public static Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>> ReadFailDanceTable(string _Text)
    {
        // Builds a DanceType to FIGURE map from the normal asset columns. The figure is converted
        // separately and used only as the inner key; it is not passed to SetInfo.
        Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>> _Table = new Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>>();

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(_Text);
        XmlElement node = xmlDoc["Sheet1"];

        foreach (XmlElement childNode in node.ChildNodes)
        {
            DanceInfo tempTuple = new DanceInfo();
            ABInfo _normalInfo = new ABInfo();
            _normalInfo.AssetName = CustomFunction.ChangeSpecial(childNode["Nomal"].InnerText);
            _normalInfo.Version = Convert.ToInt32(childNode["Nomal_Version"].InnerText);
            _normalInfo.Path = CustomFunction.ChangeSpecial(childNode["Nomal_Path"].InnerText);
            tempTuple.SetInfo(Convert.ToInt32(childNode["SN"].InnerText), Convert.ToInt32(childNode["ID"].InnerText), childNode["Nomal"].InnerText, _normalInfo);

            FIGURE _newFigure = StringToFigure(childNode["Figure"].InnerText);

            if (!_Table.ContainsKey(tempTuple.DanceType))
            {
                Dictionary<FIGURE, DanceInfo> newList = new Dictionary<FIGURE, DanceInfo>();
                _Table.Add(tempTuple.DanceType, newList);
            }

            // A repeated DanceType and figure pair throws ArgumentException from the inner Add.
            _Table[tempTuple.DanceType].Add(_newFigure, tempTuple);
        }

        return _Table;
    }

    /// <summary>
    /// 미션 테이블을 읽는다
    /// </summary>
    public static Dictionary<int, int[]> ReadMissionTable(string _Text)
    {
        // Maps each mission ID to exactly four ints, with Beat_1 at index 0 through Beat_4 at
        // index 3, e.g. beats 1, 0, 2, 0 give {1, 0, 2, 0}. All four cells must be integers, and a
        // repeated ID throws ArgumentException.
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(_Text);
        XmlElement node = xmlDoc["MissionTable"];

        Dictionary<int, int[]> _Add = new Dictionary<int, int[]>();

        foreach (XmlElement childNode in node.ChildNodes)
        {
            int[] _value = new int[4];

            _value[0] =  Convert.ToInt32(childNode["Beat_1"].InnerText);
            _value[1] = Convert.ToInt32(childNode["Beat_2"].InnerText);
            _value[2] = Convert.ToInt32(childNode["Beat_3"].InnerText);
            _value[3] = Convert.ToInt32(childNode["Beat_4"].InnerText);

            _Add.Add(Convert.ToInt32(childNode["ID"].InnerText), _value);
        }

        return _Add;
    }

    /// <summary>
    /// AssetBundle 테이블을 읽는다
    /// </summary>
    public static Dictionary<string, ABInfo> ReadABTable(string _Text)
    {
        // Collects Sheet1 rows into ABInfo entries keyed by AssetName. ReadABInfo builds each
        // entry, and rows it returns null for are dropped.
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(_Text);
        XmlElement node = xmlDoc["Sheet1"];

        Dictionary<string, ABInfo> _Add = new Dictionary<string, ABInfo>();

        foreach (XmlElement childNode in node.ChildNodes)
        {
            ABInfo _info = ReadABInfo(childNode);

			if( _info == null )
			{
				continue;
			}

            // The first row with a given AssetName wins; later duplicates are skipped silently
            // rather than throwing as they do in the dance tables.
            if (_Add.ContainsKey(_info.AssetName))
                continue;

            _Add.Add(_info.AssetName, _info);
        }

        return _Add;
    }

	/// <summary>
    /// AssetBundle 테이블을 읽는다
    /// </summary>
    public static Dictionary<string, ABInfo> ReadABTable_Sheet(string _Text, string _Sheet)
    {
        // Works as ReadABTable does, but the caller names the root element. If the root has
        // another name, xmlDoc[_Sheet] returns null and reading ChildNodes throws
        // NullReferenceException.
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(_Text);
        XmlElement node = xmlDoc[_Sheet];

        Dictionary<string, ABInfo> _Add = new Dictionary<string, ABInfo>();

        foreach (XmlElement childNode in node.ChildNodes)
        {
            ABInfo _info = ReadABInfo(childNode); 
            if( _info == null )
			{
				continue;
			}

            if (_Add.ContainsKey(_info.AssetName))
                continue;

            _Add.Add(_info.AssetName, _info);
        }

        return _Add;
    }

    /// <summary>
    /// AssetBundle 테이블을 읽는다
    /// </summary>
    public static Dictionary<string, ABInfo> ReadABTable_Emotion(string _Text)
    {
        // Each row can add up to two entries: the main ABInfo, and a second one built from the
        // Obj_ columns.
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(_Text);
        XmlElement node = xmlDoc["Sheet1"];

        Dictionary<string, ABInfo> _Add = new Dictionary<string, ABInfo>();

        foreach (XmlElement childNode in node.ChildNodes)
        {
            ABInfo _info = ReadABInfo(childNode);
            if (_info == null)
            {
                continue;
            }

            if (_Add.ContainsKey(_info.AssetName))
                continue;

            _Add.Add(_info.AssetName, _info);

            // The object part is reached only after the main entry was added, so a row whose main
            // entry is null or a duplicate skips its object too.
            string _obj_info = childNode["Obj_AssetName"].InnerText;
            // A whitespace-only Obj_AssetName counts as no object. The stored name uses the
            // untrimmed cell passed through ChangeSpecial.
            if (_obj_info.Trim() != String.Empty)
            {
                ABInfo _obj = new ABInfo();
                _obj.AssetName = CustomFunction.ChangeSpecial(childNode["Obj_AssetName"].InnerText);
                _obj.Version = Convert.ToInt32(childNode["Obj_Version"].InnerText);
                _obj.Path = CustomFunction.ChangeSpecial(childNode["Obj_Path"].InnerText);
                // The Obj_CRC_Android column is optional. An absent element leaves CRC untouched,
                // and empty text sets it to 0. Any other text is parsed as an unsigned 32-bit
                // value, so negative text throws OverflowException.
                if (childNode["Obj_CRC_Android"] != null)
                {
                    string _crc_and = childNode["Obj_CRC_Android"].InnerText;
                    if (_crc_and == String.Empty)
                        _obj.CRC = 0;
                    else
                        _obj.CRC = Convert.ToUInt32(childNode["Obj_CRC_Android"].InnerText);
                }
                // This Add has no duplicate check, so an object name equal to any earlier key
                // throws ArgumentException.
                _Add.Add(_obj.AssetName, _obj);
            }
        }

        return _Add;
    }
    
    /// <summary>
    /// AssetBundle 테이블을 읽는다
    /// </summary>
    public static Dictionary<string, ABInfo> ReadParticleTable(string _Text)
    {
        // Reads Sheet1 rows through ReadABInfo into a map keyed by AssetName. Null results are
        // dropped, and the first entry per name is kept.
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(_Text);
        XmlElement node = xmlDoc["Sheet1"];

        Dictionary<string, ABInfo> _Add = new Dictionary<string, ABInfo>();

        foreach (XmlElement childNode in node.ChildNodes)
        {
            ABInfo _info = ReadABInfo(childNode);
            if (_info == null)
            {
                continue;
            }

            if (_Add.ContainsKey(_info.AssetName))
                continue;

            _Add.Add(_info.AssetName, _info);
        }

        return _Add;
    }
    
	/// <summary>
    /// AssetBundle 테이블을 읽는다
    /// </summary>
    public static Dictionary<string, ABInfo> ReadUITable(string _Text)
    {
        // Follows the same steps as ReadParticleTable, so null rows are dropped and the first
        // entry per AssetName is kept.
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(_Text);
        XmlElement node = xmlDoc["Sheet1"];

        Dictionary<string, ABInfo> _Add = new Dictionary<string, ABInfo>();

        foreach (XmlElement childNode in node.ChildNodes)
        {
            ABInfo _info = ReadABInfo(childNode);
            if (_info == null)
            {
                continue;
            }

            if (_Add.ContainsKey(_info.AssetName))
                continue;

            _Add.Add(_info.AssetName, _info);
        }

        return _Add;
    }

    /// <summary>
    /// Parses the collection table into CollectionData keyed by collection_uid. Each entry holds
    /// male and female item sequence and type arrays, plus at most one bonus kind and amount.
    /// </summary>
    public static Dictionary<uint,CollectionData> ReadCollectionItem(string _Text)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(_Text);
        XmlElement node = xmlDoc["Sheet1"];

        Dictionary<uint, CollectionData> _Add = new Dictionary<uint, CollectionData>();

        foreach (XmlElement childNode in node.ChildNodes)
        {
            uint _uid = Convert.ToUInt32(childNode["collection_uid"].InnerText);
            string _name = CustomFunction.ChangeSpecial(childNode["collection_name"].InnerText);
            int _max = Convert.ToInt32(childNode["max_item"].InnerText);

            // All four arrays have max_item elements, and the item columns are numbered from 0.
            // For example, max_item 3 reads man_itemseq_0 through man_itemseq_2, and the same goes
            // for the other three column sets. A max_item of 0 gives empty arrays and reads no
            // item columns.
            int[] _maleSeq = new int[_max];
            TABLE_TYPE[] _maleType = new TABLE_TYPE[_max];
            int[] _femaleSeq = new int[_max];
            TABLE_TYPE[] _femaleType = new TABLE_TYPE[_max];

            for (int i = 0; i < _max; i++)
            {
                _maleSeq[i] = Convert.ToInt32(childNode[String.Format("man_itemseq_{0}", i)].InnerText);
                // Casting the parsed int to TABLE_TYPE does not check that the number is a defined
                // member.
                _maleType[i] = (TABLE_TYPE)Convert.ToInt32(childNode[String.Format("man_itemtype_{0}", i)].InnerText);
                _femaleSeq[i] = Convert.ToInt32(childNode[String.Format("woman_itemseq_{0}", i)].InnerText);
                _femaleType[i] = (TABLE_TYPE)Convert.ToInt32(childNode[String.Format("woman_itemtype_{0}", i)].InnerText);
            }

            float _experience = 0;
            // The bonus columns are tried in the order exp, beat, Love, Fam, and the first whose
            // text is not exactly "0" wins, e.g. bonus_exp "0" and bonus_beat "5" give Beat with
            // 5. The test compares text, so "0.0" counts as set, and an empty cell reaches
            // Convert.ToSingle and throws.
            if (childNode["bonus_exp"].InnerText != "0")
            {
                _experience = Convert.ToSingle(childNode["bonus_exp"].InnerText);
                _Add.Add(_uid, new CollectionData(_uid, _name, _max, _maleSeq, _maleType, _femaleSeq, _femaleType, CollectionBonus.Exp, _experience));
            }
            else if (childNode["bonus_beat"].InnerText != "0")
            {
                _experience = Convert.ToSingle(childNode["bonus_beat"].InnerText);
                _Add.Add(_uid, new CollectionData(_uid, _name, _max, _maleSeq, _maleType, _femaleSeq, _femaleType, CollectionBonus.Beat, _experience));
            }
            else if (childNode["bonus_Love"].InnerText != "0")
            {
                _experience = Convert.ToSingle(childNode["bonus_Love"].InnerText);
                _Add.Add(_uid, new CollectionData(_uid, _name, _max, _maleSeq, _maleType, _femaleSeq, _femaleType, CollectionBonus.Love, _experience));
            }
            else if (childNode["bonus_Fam"].InnerText != "0")
            {
                _experience = Convert.ToSingle(childNode["bonus_Fam"].InnerText);
                _Add.Add(_uid, new CollectionData(_uid, _name, _max, _maleSeq, _maleType, _femaleSeq, _femaleType, CollectionBonus.Fam, _experience));
            }
            else
            {
                // When all four bonus cells are "0", the entry is stored with None and 0, and the
                // uid is logged.
                _Add.Add(_uid, new CollectionData(_uid, _name, _max, _maleSeq, _maleType, _femaleSeq, _femaleType, CollectionBonus.None, 0));

                DEBUG.Log(String.Format("컬렉션 {0} 에 보너스값이 없습니다.", _uid));
            }
        }

        return _Add;
    }
    
    /// <summary>
    /// AssetBundle 테이블을 읽는다
    /// </summary>
    public static Dictionary<string, ABInfo> ReadABTable_Music(string _Text)
    {
        // Works as ReadABTable does, but rows rejected by IsPreload are skipped before ReadABInfo
        // runs, so their asset columns are never read.
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(_Text);
        XmlElement node = xmlDoc["Sheet1"];

        Dictionary<string, ABInfo> _Add = new Dictionary<string, ABInfo>();

        foreach (XmlElement childNode in node.ChildNodes)
        {
            // 로딩 시 Load 해야할 ab만 빼낸다.
            bool _preload = IsPreload(childNode["Preload"].InnerText);
            if (_preload == false)
                continue;

            ABInfo _info = ReadABInfo(childNode);
            if (_info == null)
            {
                continue;
            }

            if (_Add.ContainsKey(_info.AssetName))
                continue;

            _Add.Add(_info.AssetName, _info);
        }

        return _Add;
    }

    /// <summary>
    /// AssetBundle 테이블을 읽는다
    /// </summary>
    public static Dictionary<string, ABInfo> ReadABTable_Classic(string _Text)
    {
        // Applies the same Preload filter as ReadABTable_Music before ReadABInfo and keeps the
        // first entry per AssetName.
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(_Text);
        XmlElement node = xmlDoc["Sheet1"];

        Dictionary<string, ABInfo> _Add = new Dictionary<string, ABInfo>();

        foreach (XmlElement childNode in node.ChildNodes)
        {
            // 로딩 시 Load 해야할 ab만 빼낸다.
            bool _preload = IsPreload(childNode["Preload"].InnerText);
            if (_preload == false)
                continue;

            ABInfo _info = ReadABInfo(childNode);
            if (_info == null)
            {
                continue;
            }

            if (_Add.ContainsKey(_info.AssetName))
                continue;

            _Add.Add(_info.AssetName, _info);
        }

        return _Add;
    }

    /// <summary>
    /// AssetBundle 테이블을 읽는다
    /// </summary>
    public static Dictionary<string, ABInfo> ReadABTable_BubbleMusic(string _Text)
    {
        // Skips rows whose Level text is exactly "0" before ReadABInfo runs. The test compares
        // text, so "00" or an empty Level is kept.
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(_Text);
        XmlElement node = xmlDoc["Sheet1"];

        Dictionary<string, ABInfo> _Add = new Dictionary<string, ABInfo>();

        foreach (XmlElement childNode in node.ChildNodes)
        {
            string _level = childNode["Level"].InnerText;
            if (_level == "0")
                continue;

            ABInfo _info = ReadABInfo(childNode);
            if (_info == null)
            {
                continue;
            }

            if (_Add.ContainsKey(_info.AssetName))
                continue;

            _Add.Add(_info.AssetName, _info);
        }

        return _Add;
    }
}
