/*
 * Parses spreadsheet-style XML, where a root element (usually "Sheet1") holds one child element
 * per row and each column is a named child. The rows become asset-bundle records, character
 * presets, request UIDs, rotation modes and test item lists, and some of these are written back to
 * XML files. Bundle rows become ABInfo entries keyed by asset name, and the table readers keep the
 * first entry for each name. Local files are read or created: when the file is absent, a reader
 * saves an empty table and returns an empty collection, so the next read finds the file. Writers
 * and readers share element names, so renaming one on either side needs the same change on the
 * other.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Security.Cryptography;
using System.Collections.Generic;

public partial class XmlIO : MonoBehaviour
{
    /// <summary>
    /// Adds icon bundle entries to the caller's dictionary instead of returning a new one, so
    /// repeated calls accumulate, and names already in _dic are left untouched. Rows whose
    /// SharedIcon is "x" in any case are dropped. Rows with an empty SharedIcon derive the name
    /// from strFileName, and other rows point at the icon named by SharedIcon.
    /// </summary>
    public static void ReadABTable_Icon(string _Text, Dictionary<string, ABInfo> _dic)
    {
        XmlDocument doc = new XmlDocument();
        // With the resolver set to null, the parser does not fetch external DTDs or entities that
        // the text refers to.
        doc.XmlResolver = null;
        doc.LoadXml(_Text);  
 
        // doc["Sheet1"] returns null when the root has another name, and the loop below then
        // throws a NullReferenceException.
        XmlElement root = doc["Sheet1"];

        // Each child is cast to XmlElement, so a comment node between rows throws
        // InvalidCastException. A row missing a named column makes element["..."] null, and
        // reading InnerText on it throws.
        foreach (XmlElement element in root.ChildNodes)
        {
            ABInfo item = new ABInfo();
            string _SharedIcon = element["SharedIcon"].InnerText;

            if (_SharedIcon == string.Empty)
            {
                // For example, a strFileName that ChangeSpecial leaves as "hat" gives AssetName
                // "hat_icon".
                item.AssetName = CustomFunction.ChangeSpecial(element["strFileName"].InnerText)+"_icon";
            }
            else
            {
                if (_SharedIcon.ToLower() == "x")
                {
                    item = null;
                    continue;
                }
                else
                {
                    // The shared name is used as written, without ChangeSpecial. For example,
                    // SharedIcon "cap01" gives "cap01_icon", and when several rows share it, only
                    // the first row's entry is kept.
                    item.AssetName = _SharedIcon+ "_icon";
                }

            }

            // An empty Version cell defaults to 1. Any other text must parse as an Int32, or
            // Convert throws FormatException.
            if (element["Version"].InnerText == string.Empty)
            {
                item.Version = 1;
            }
            else
            {
                item.Version = Convert.ToInt32(element["Version"].InnerText);
            }

            // The "(os)" token is left in the path by this method. For example, AssetName
            // "hat_icon" gives "/LoveBeatM/(os)/itemicon/hat_icon".
            item.Path = "/LoveBeatM/(os)/itemicon/" + item.AssetName;

            // HasAttribute looks for a Version attribute on the row element itself, not the
            // Version child read above. Rows without that attribute get CRC 0 whatever CRC_Android
            // holds. When the attribute is present but there is no CRC_Android child, CRC keeps
            // the value ABInfo was constructed with.
            if (element.HasAttribute("Version"))
            {
                if (element["CRC_Android"] != null)
                {
                    // _SharedIcon is reused to hold the CRC text, which is safe because AssetName
                    // is already set. An empty cell gives CRC 0; otherwise the text must parse as
                    // a UInt32.
                    _SharedIcon = element["CRC_Android"].InnerText;
                    if (_SharedIcon == string.Empty)
                    {
                        item.CRC = 0;
                    }
                    else
                    {
                        item.CRC = Convert.ToUInt32(element["CRC_Android"].InnerText);
                    }
                }
            }
            else
            {
                item.CRC = 0;
            }

            if (item == null) continue;

            // The first row for a name wins, including entries already in _dic from earlier calls.
            if (_dic.ContainsKey(item.AssetName))
                continue;
            _dic.Add(item.AssetName, item);
        }
    }
    /// <summary>
    /// Builds a fresh dictionary of character bundle entries from "Sheet1". Only rows whose Preload
    /// cell IsPreload accepts, and whose strFileName and Version are both non-empty, are kept.
    /// Unlike the icon reader, an empty Version is not defaulted; the row is skipped.
    /// </summary>
    public static Dictionary<string, ABInfo> ReadABTable_Char(string _Text)
    {
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.LoadXml(_Text);

        XmlElement root = doc["Sheet1"];

        Dictionary<string, ABInfo> returnValue = new Dictionary<string, ABInfo>();

        foreach (XmlElement element in root.ChildNodes)
        {
            if (IsPreload(element["Preload"].InnerText) == false) continue;
            if (element["strFileName"].InnerText == string.Empty || element["strFileName"].InnerText == null 
                || element["Version"].InnerText == string.Empty || element["Version"].InnerText == null ) continue;

            ABInfo item = new ABInfo();

            item.AssetName = CustomFunction.ChangeSpecial(element["strFileName"].InnerText);
            item.Version = Convert.ToInt32(element["Version"].InnerText);
            // Path passes through ChangeSpecial like the asset name, and placeholders other than
            // "(figure)" stay in the string.
            item.Path = CustomFunction.ChangeSpecial(element["Path"].InnerText);


			if(item.Path.Contains("http://")){
                switch (StringToFigure(element["byClass"].InnerText))
                {
                    case FIGURE.F1:
                        item.Path = item.Path.Replace("(figure)","F1");
                        break;
                    case FIGURE.F2:
                        item.Path = item.Path.Replace("(figure)","F2");
                        break;
                    case FIGURE.F3:
                        item.Path = item.Path.Replace("(figure)","F3");
                        break;
                    case FIGURE.F4:
                        item.Path = item.Path.Replace("(figure)","F4");
                        break;
                    case FIGURE.M1:
                        item.Path = item.Path.Replace("(figure)","M1");
                        break;
                    case FIGURE.M2:
                        item.Path = item.Path.Replace("(figure)","M2");
                        break;
                    case FIGURE.M3:
                        item.Path = item.Path.Replace("(figure)","M3");
                        break;
                    case FIGURE.M4:
                        item.Path = item.Path.Replace("(figure)","M4");
                        break;
					default:
                        break;
                }
			}
			
            // The _Text parameter is reused for the CRC cell text because the document is already
            // parsed. An empty cell gives CRC 0, and without a CRC_Android child, CRC keeps
            // ABInfo's initial value.
            if (element["CRC_Android"] != null)
            {
                _Text = element["CRC_Android"].InnerText;
                if (_Text == string.Empty)
                {
                    item.CRC = 0;
                }
                else
                {
                    item.CRC = Convert.ToUInt32(element["CRC_Android"].InnerText);
                }
            }

			if (item == null) continue;

            // When names repeat, the first row is kept and later ones are skipped.
            if (returnValue.ContainsKey(item.AssetName))
                continue;
            returnValue.Add(item.AssetName, item);
        }

        return returnValue;
    }
    /// <summary>
    /// Reads parts bundles the same way as ReadABTable_Char, with one extra filter applied first.
    /// Rows whose ePart maps to PARTS_TYPE.PART_FACE are skipped before Preload is checked, so face
    /// parts never appear in this table.
    /// </summary>
    public static Dictionary<string, ABInfo> ReadABTable_Parts(string _Text)
    {
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.LoadXml(_Text);

        XmlElement root = doc["Sheet1"];

        Dictionary<string, ABInfo> returnValue = new Dictionary<string, ABInfo>();

        foreach (XmlElement element in root.ChildNodes)
        {
            if (StringToPartsType(element["ePart"].InnerText) == PARTS_TYPE.PART_FACE) continue;

            if (IsPreload(element["Preload"].InnerText) == false) continue;

            if (element["strFileName"].InnerText == string.Empty || element["strFileName"].InnerText == null
                || element["Version"].InnerText == string.Empty || element["Version"].InnerText == null) continue;

            ABInfo item = new ABInfo();

            item.AssetName = CustomFunction.ChangeSpecial(element["strFileName"].InnerText);
            item.Version = Convert.ToInt32(element["Version"].InnerText);
            item.Path = CustomFunction.ChangeSpecial(element["Path"].InnerText);

            // This is the same "(figure)" substitution as in ReadABTable_Char, so a change to the
            // figure set has to be made in both switches.
            if(item.Path.Contains("http://")){
                switch (StringToFigure(element["byClass"].InnerText))
                {
                    case FIGURE.F1:
                        item.Path = item.Path.Replace("(figure)","F1");
                        break;
                    case FIGURE.F2:
                        item.Path = item.Path.Replace("(figure)","F2");
                        break;
                    case FIGURE.F3:
                        item.Path = item.Path.Replace("(figure)","F3");
                        break;
                    case FIGURE.F4:
                        item.Path = item.Path.Replace("(figure)","F4");
                        break;
                    case FIGURE.M1:
                        item.Path = item.Path.Replace("(figure)","M1");
                        break;
                    case FIGURE.M2:
                        item.Path = item.Path.Replace("(figure)","M2");
                        break;
                    case FIGURE.M3:
                        item.Path = item.Path.Replace("(figure)","M3");
                        break;
                    case FIGURE.M4:
                        item.Path = item.Path.Replace("(figure)","M4");
                        break;
					default:
                        break;
                }
			}

            // An empty CRC_Android gives 0, and a missing column leaves the ABInfo default.
            if (element["CRC_Android"] != null)
            {
                _Text = element["CRC_Android"].InnerText;
                if (_Text == string.Empty)
                {
                    item.CRC = 0;
                }
                else
                {
                    item.CRC = Convert.ToUInt32(element["CRC_Android"].InnerText);
                }
            }


			if (item == null) continue;

            if (returnValue.ContainsKey(item.AssetName))
                continue;
            returnValue.Add(item.AssetName, item);
        }

        return returnValue;
    }

    /// <summary>
    /// Reads preset characters keyed by the integer ID cell. Every numeric column read here must
    /// exist and parse as an Int32, or the read throws. A repeated ID makes Dictionary.Add throw
    /// ArgumentException, which abandons the rest of the table.
    /// </summary>
    public static Dictionary<int, UserInfo> ReadSpecialChar(string _Text)
    {
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.LoadXml(_Text);

        XmlElement root = doc["Sheet1"];

        Dictionary<int, UserInfo> returnValue = new Dictionary<int, UserInfo>();

        foreach (XmlElement element in root.ChildNodes)
        {
            int ID = Convert.ToInt32(element["ID"].InnerText);
            UserInfo item = new UserInfo();
            item.Level = Convert.ToInt32(element["Lv"].InnerText);
            item.SpeechBalloonID = Convert.ToInt32(element["BalloonID"].InnerText);
            item.Figure = StringToFigure(element["byClass"].InnerText);
            item.Hair = Convert.ToInt32(element["Hair"].InnerText);
            item.Pants = Convert.ToInt32(element["Pants"].InnerText);
            item.Shoes = Convert.ToInt32(element["Shoes"].InnerText);
            item.Tunic = Convert.ToInt32(element["Tunic"].InnerText);
            item.Face = Convert.ToInt32(element["Face"].InnerText);
            item.Set = Convert.ToInt32(element["Set"].InnerText);
            item.NickName = element["Name"].InnerText;
            item.SpeechBalloonID = Convert.ToInt32(element["BalloonID"].InnerText);

            string _Acc = element["Acc"].InnerText;

            // Acc holds pipe-separated accessory IDs; for example, "3|7" splits into "3" and "7".
            // An empty cell splits into one empty string, which Convert.ToInt32 rejects with
            // FormatException, so each row needs at least one ID.
            string[] _AccList = _Acc.Split('|');
            

            for (int i = 0; i < _AccList.Length; i++)
            {
                // Each ID is assigned to AccesoryID in turn. What the row ends up holding depends
                // on how that member handles repeated assignment.
                item.AccesoryID = Convert.ToInt32(_AccList[i]);
            }

            returnValue.Add(ID, item);
        }

        return returnValue;
    }

    /// <summary>
    /// Generic bundle table reader for the root element named by _SheetStr. Row parsing and
    /// filtering are delegated to ReadABInfo, and a null result drops the row. The first entry for
    /// each asset name is kept.
    /// </summary>
    public static Dictionary<string, ABInfo> ReadABTable(string _Text, string _SheetStr)
    {
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.LoadXml(_Text);
 
        XmlElement root = doc[_SheetStr];

        Dictionary<string, ABInfo> returnValue = new Dictionary<string, ABInfo>();

        foreach (XmlElement element in root.ChildNodes)
        {
            ABInfo item = ReadABInfo(element);

            if (item == null) continue;

            if (returnValue.ContainsKey(item.AssetName))
                continue;
            returnValue.Add(item.AssetName, item);
        }

        return returnValue;
    }

    /// <summary>
    /// Reads stage bundles through ReadABInfo. Each newly added stage entry also brings two icon
    /// bundles from the same row, taken from the LIcon_* and SIcon_* columns, so one row yields
    /// three entries.
    /// </summary>
    public static Dictionary<string, ABInfo> ReadABTable_Stage(string _Text, string _SheetStr)
    {
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.LoadXml(_Text);

        XmlElement root = doc[_SheetStr];

        Dictionary<string, ABInfo> returnValue = new Dictionary<string, ABInfo>();

        ABInfo item = new ABInfo();

        foreach (XmlElement element in root.ChildNodes)
        {
            item = ReadABInfo(element);

            // Icon entries are added only when the main entry is new. A row whose main name
            // repeats, or whose ReadABInfo result is null, contributes no icons.
            if (item == null) continue;

            if (returnValue.ContainsKey(item.AssetName))
                continue;

            returnValue.Add(item.AssetName, item);

            item = new ABInfo();
            // Icon entries use Dictionary.Add without a ContainsKey check, so an icon name
            // repeated across rows, or equal to an existing entry, throws ArgumentException. Their
            // CRC is not set here, and their Version must parse as an Int32.
            item.AssetName = CustomFunction.ChangeSpecial(element["LIcon_AssetName"].InnerText);
            item.Version = Convert.ToInt32(element["LIcon_Version"].InnerText);
            item.Path = CustomFunction.ChangeSpecial(element["LIcon_Path"].InnerText);
            returnValue.Add(item.AssetName, item);

            item = new ABInfo();
            item.AssetName = CustomFunction.ChangeSpecial(element["SIcon_AssetName"].InnerText);
            item.Version = Convert.ToInt32(element["SIcon_Version"].InnerText);
            item.Path = CustomFunction.ChangeSpecial(element["SIcon_Path"].InnerText);
            returnValue.Add(item.AssetName, item);
        }

        return returnValue;
    }

    /// <summary>
    /// Reads mode bundles the same way as ReadABTable_Stage. Each new main entry from ReadABInfo
    /// brings LIcon_* and SIcon_* entries from the same row, added without a duplicate check.
    /// </summary>
    public static Dictionary<string, ABInfo> ReadABTable_Mode(string _Text, string _SheetStr)
    {
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.LoadXml(_Text);
 
        XmlElement root = doc[_SheetStr];

        Dictionary<string, ABInfo> returnValue = new Dictionary<string, ABInfo>();

        ABInfo item = new ABInfo();

        foreach (XmlElement element in root.ChildNodes)
        {
            item = ReadABInfo(element);

            if (item == null) continue;

            if (returnValue.ContainsKey(item.AssetName))
                continue;

            returnValue.Add(item.AssetName, item);

            item = new ABInfo();
            item.AssetName = CustomFunction.ChangeSpecial(element["LIcon_AssetName"].InnerText);
            item.Version = Convert.ToInt32(element["LIcon_Version"].InnerText);
            item.Path = CustomFunction.ChangeSpecial(element["LIcon_Path"].InnerText);
            returnValue.Add(item.AssetName, item);

            item = new ABInfo();
            item.AssetName = CustomFunction.ChangeSpecial(element["SIcon_AssetName"].InnerText);
            item.Version = Convert.ToInt32(element["SIcon_Version"].InnerText);
            item.Path = CustomFunction.ChangeSpecial(element["SIcon_Path"].InnerText);
            returnValue.Add(item.AssetName, item);
        }

        return returnValue;
    }

    

    /// <summary>
    /// Saves each MSNInfo's UID as a ReqList row in ReqList.xml under persistentDataPath, replacing
    /// the file's previous contents. ReadReqList parses each UID with Convert.ToUInt32, so its text
    /// must fit that type.
    /// </summary>
    public static void WriteReqList(MSNInfo[] list)
    {
        XmlDocument xmlDoc = new XmlDocument();
        XmlElement _NumElements = xmlDoc.CreateElement("Sheet1");
        xmlDoc.AppendChild(_NumElements);
        for (int i = 0; i < list.Length; ++i)
        {
            XmlElement item = xmlDoc.CreateElement("ReqList");

            XmlElement _Element0 = xmlDoc.CreateElement("UID");
            _Element0.InnerText = list[i].UID.ToString();

            item.AppendChild(_Element0);

            _NumElements.AppendChild(item);
        }
        xmlDoc.Save(Application.persistentDataPath + "/ReqList.xml");
    }
    /// <summary>
    /// Uses the same file and format as the MSNInfo overload, but for raw UIDs. An empty list
    /// writes a Sheet1 element with no rows.
    /// </summary>
    public static void WriteReqList(List<uint> list)
    {
        XmlDocument xmlDoc = new XmlDocument();
        XmlElement _NumElements = xmlDoc.CreateElement("Sheet1");
        xmlDoc.AppendChild(_NumElements);
        for (int i = 0; i < list.Count; ++i)
        {
            XmlElement item = xmlDoc.CreateElement("ReqList");

            XmlElement _Element0 = xmlDoc.CreateElement("UID");
            _Element0.InnerText = list[i].ToString();

            item.AppendChild(_Element0);

            _NumElements.AppendChild(item);
        }
        xmlDoc.Save(Application.persistentDataPath + "/ReqList.xml");
    }
    /// <summary>
    /// Returns the saved request UIDs in file order, with duplicates kept. When ReqList.xml is
    /// absent, it first creates the file empty through WriteReqList, so the next call takes the
    /// parse path.
    /// </summary>
    public static List<uint> ReadReqList()
    {
        if (!File.Exists(Application.persistentDataPath + "/ReqList.xml"))
        {
            List<uint> newList = new List<uint>();
            WriteReqList(newList);
            return newList;
        }
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.Load(Application.persistentDataPath + "/ReqList.xml");

        XmlElement root = doc["Sheet1"];

        List<uint> returnValue = new List<uint>();

        foreach (XmlElement element in root.ChildNodes)
        {
            uint UID = Convert.ToUInt32(element["UID"].InnerText);
            returnValue.Add(UID);
        }

        return returnValue;
    }

    /// <summary>
    /// Loads a local bundle table in the format WriteABTable writes. Names are taken as stored,
    /// without ChangeSpecial, and all four columns are required. A repeated AssetName makes Add
    /// throw ArgumentException.
    /// </summary>
    public static Dictionary<string, ABInfo> ReadLoadedABTable(string _FilePath)
    {
        if (!File.Exists(_FilePath))
        {
            // A missing file is created empty through the dictionary overload of WriteABTable.
            // That overload reports a failed save with the disk-full popup instead of throwing.
            Dictionary<string, ABInfo> newList = new Dictionary<string, ABInfo>();
            WriteABTable(newList, _FilePath);
            return newList;
        }
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.Load(_FilePath);

        XmlElement root = doc["Sheet1"];

        Dictionary<string, ABInfo> returnValue = new Dictionary<string, ABInfo>();

        foreach (XmlElement element in root.ChildNodes)
        {
            ABInfo item = new ABInfo();
            item.AssetName = element["AssetName"].InnerText;
            item.Version = Convert.ToInt32(element["Version"].InnerText);
            item.Path = element["Path"].InnerText;
            item.CRC = Convert.ToUInt32(element["CRC"].InnerText);
            returnValue.Add(item.AssetName, item);
        }

        return returnValue;
    }

    /// <summary>
    /// Reads the same format as ReadLoadedABTable but returns rows in file order, with duplicate
    /// names kept.
    /// </summary>
    public static List<ABInfo> ReadABTable_List(string _FilePath)
    {
        if (!File.Exists(_FilePath))
        {
            List<ABInfo> newList = new List<ABInfo>();
            // Here the empty file is written through the list overload, so a save failure
            // propagates to the caller.
            WriteABTable(newList, _FilePath);
            return newList;
        }
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.Load(_FilePath);

        XmlElement root = doc["Sheet1"];

        List<ABInfo> returnValue = new List<ABInfo>();

        foreach (XmlElement element in root.ChildNodes)
        {
            ABInfo item = new ABInfo();
            item.AssetName = element["AssetName"].InnerText;
            item.Version = Convert.ToInt32(element["Version"].InnerText);
            item.Path = element["Path"].InnerText;
            item.CRC = Convert.ToUInt32(element["CRC"].InnerText);
            returnValue.Add(item);
        }

        return returnValue;
    }

    /// <summary>
    /// Maps each row's Mode cell through GetRotationMode. Unknown names become
    /// RotationGameMode.NONE and stay in the list, so list positions match row positions.
    /// </summary>
    public static List<RotationGameMode> ReadRotationMode(string _xml)
    {
        List<RotationGameMode> list = new List<RotationGameMode>();
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(_xml);
        XmlElement _NumElements = xmlDoc["Sheet1"];
        foreach (XmlElement element in _NumElements.ChildNodes)
        {
            list.Add(GetRotationMode(element["Mode"].InnerText));
        }
        return list;
    }

    /// <summary>
    /// Builds one ItemTableClass per row, in row order, from Table_Type (via StringToTableType) and
    /// ItemNumber. ItemNumber must parse as an Int32.
    /// </summary>
    public static List<ItemTableClass> ReadTestItemList(string _xml)
    {
        List<ItemTableClass> list = new List<ItemTableClass>();
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(_xml);
        XmlElement _NumElements = xmlDoc["Sheet1"];
        foreach (XmlElement element in _NumElements.ChildNodes)
        {
            TABLE_TYPE tabletype = StringToTableType(element["Table_Type"].InnerText);
            int number = Convert.ToInt32(element["ItemNumber"].InnerText);
            list.Add(new ItemTableClass(tabletype, number));
        }
        return list;
    }

    private static RotationGameMode GetRotationMode(string text)
    {
        // Matching ignores case through ToUpper, so "Zombie" and "zombie" both give ZOMBIE.
        // Surrounding spaces are not trimmed, so " TEAM" yields NONE.
        switch (text.ToUpper())
        {
            case "NORMAL": return RotationGameMode.NORMAL;
            case "TEAM": return RotationGameMode.TEAM;
            case "SMTB": return RotationGameMode.SMTB;
            case "BOMB": return RotationGameMode.BOMB;
            case "MEETING": return RotationGameMode.MEETING;
            case "ZOMBIE": return RotationGameMode.ZOMBIE;
            default: return RotationGameMode.NONE;
        }
    }

    /// <summary>
    /// Loads saved outfit slots, one list element per Coodi row. A disabled slot becomes null, so
    /// indexes line up with the slot order WriteCoodiTable wrote.
    /// </summary>
    public static List<FigureChar> ReadCoodiTable(string _FilePath)
    {
        if (!File.Exists(_FilePath))
        {
            List<FigureChar> newList = new List<FigureChar>();
            // The empty table's path comes from GameDefine.CoordinationPath and
            // PlayerInfo.Inst.m_UID, not from _FilePath. The two name the same file only when the
            // caller built _FilePath the same way.
            WriteCoodiTable(newList, string.Format("{0}{1}.xml", GameDefine.CoordinationPath, PlayerInfo.Inst.m_UID));
            return newList;
        }
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.Load(_FilePath);

        XmlElement root = doc["Sheet1"];

        List<FigureChar> returnValue = new List<FigureChar>();

        string _acc = string.Empty;

        foreach (XmlElement element in root.ChildNodes)
        {
            // Only the exact text "true", as WriteCoodiTable writes it, enables a slot. "True" or
            // any other value gives a null entry.
            if (element["Enable"].InnerText == "true")
            {
                FigureChar item = new FigureChar();
                // Figure is stored as the enum's integer value, so reordering FIGURE members
                // changes what saved slots load as.
                item.m_Figure = (FIGURE)Convert.ToInt32(element["Figure"].InnerText);
                item.m_Face = Convert.ToInt32(element["Face"].InnerText);
                item.m_Hair = Convert.ToInt32(element["Hair"].InnerText);
                item.m_Tunic = Convert.ToInt32(element["Tunic"].InnerText);
                item.m_Pants = Convert.ToInt32(element["Pants"].InnerText);
                item.m_Shoes = Convert.ToInt32(element["Shoes"].InnerText);
                item.m_Set = Convert.ToInt32(element["Set"].InnerText);
                _acc = element["Acc"].InnerText;
                if (_acc != string.Empty)
                {
                    // Acc is comma-separated here, unlike the pipe-separated Acc in
                    // ReadSpecialChar. For example, "12,40" passes 12 and then 40 to AddAcc, and
                    // an empty cell adds nothing.
                    string[] _Accary = _acc.Split(',');
                    for (int i = 0; i < _Accary.Length; i++)
                    {
                        item.AddAcc = Convert.ToInt32(_Accary[i]);
                    }
                }
                returnValue.Add(item);
            }
            else
            {
                returnValue.Add(null);
            }
        }

        return returnValue;
    }

    /// <summary>
    /// Overwrites _FilePath with one Coodi row per slot, in list order. A null slot is written with
    /// only Enable "false", which ReadCoodiTable turns back into null.
    /// </summary>
    public static void WriteCoodiTable(List<FigureChar> _figureChar, string _FilePath)
    {
        XmlDocument xmlDoc = new XmlDocument();
        XmlElement _NumElements = xmlDoc.CreateElement("Sheet1");
        xmlDoc.AppendChild(_NumElements);
        for (int i = 0; i < _figureChar.Count; ++i)
        {
            XmlElement item = xmlDoc.CreateElement("Coodi");
            if (_figureChar[i] == null)
            {
                XmlElement _Element0 = xmlDoc.CreateElement("Enable");
                _Element0.InnerText = "false";
                item.AppendChild(_Element0);
            }
            else
            {
                XmlElement _Element = xmlDoc.CreateElement("Enable");
                _Element.InnerText = "true";
                item.AppendChild(_Element);
                XmlElement _Element0 = xmlDoc.CreateElement("Figure");
                _Element0.InnerText = ((int)_figureChar[i].m_Figure).ToString();
                item.AppendChild(_Element0);
                XmlElement _Element1 = xmlDoc.CreateElement("Face");
                _Element1.InnerText = (_figureChar[i].m_Face).ToString();
                item.AppendChild(_Element1);
                XmlElement _Element2 = xmlDoc.CreateElement("Hair");
                _Element2.InnerText = (_figureChar[i].m_Hair).ToString();
                item.AppendChild(_Element2);
                XmlElement _Element3 = xmlDoc.CreateElement("Tunic");
                _Element3.InnerText = (_figureChar[i].m_Tunic).ToString();
                item.AppendChild(_Element3);
                XmlElement _Element4 = xmlDoc.CreateElement("Pants");
                _Element4.InnerText = (_figureChar[i].m_Pants).ToString();
                item.AppendChild(_Element4);
                XmlElement _Element5 = xmlDoc.CreateElement("Shoes");
                _Element5.InnerText = (_figureChar[i].m_Shoes).ToString();
                item.AppendChild(_Element5);
                XmlElement _Element7 = xmlDoc.CreateElement("Set");
                _Element7.InnerText = _figureChar[i].m_Set.ToString();
                item.AppendChild(_Element7);
                XmlElement _Element6 = xmlDoc.CreateElement("Acc");
                // Each AccessoryInfo from GetAcc is written in its ToString form, joined with
                // commas; for example, two entries give "a,b". ReadCoodiTable parses each piece
                // with Convert.ToInt32, so that form must be an integer for the slot to load
                // again.
                if (_figureChar[i].m_Acc.Count != 0)
                {
                    AccessoryInfo[] _AccList = _figureChar[i].GetAcc();
                    string _str = _AccList[0].ToString();
                    for (int j = 1; j < _AccList.Length; j++)
                    {
                        _str += string.Format(",{0}", _AccList[j]);
                    }
                    _Element6.InnerText = _str;
                    item.AppendChild(_Element6);
                }
                else
                {
                    _Element6.InnerText = string.Empty;
                    item.AppendChild(_Element6);
                }
            }

            _NumElements.AppendChild(item);
        }
        // This Save is not inside a try block, so an I/O failure propagates to the caller.
        xmlDoc.Save(_FilePath);
    }

    /// <summary>
    /// Writes every dictionary entry as an Item row with AssetName, Path, Version and CRC, the
    /// format ReadLoadedABTable reads. Row order follows the dictionary's enumeration.
    /// </summary>
    public static void WriteABTable(Dictionary<string, ABInfo> _ItemList, string _FilePath)
    {
        XmlDocument xmlDoc = new XmlDocument();
        XmlElement _NumElements = xmlDoc.CreateElement("Sheet1");
        xmlDoc.AppendChild(_NumElements);
        foreach (ABInfo item in _ItemList.Values)
        {
            XmlElement _Element = xmlDoc.CreateElement("Item");
            XmlElement _Element0 = xmlDoc.CreateElement("AssetName");
            _Element0.InnerText = item.AssetName;
            _Element.AppendChild(_Element0);
            XmlElement _Element1 = xmlDoc.CreateElement("Path");
            _Element1.InnerText = item.Path;
            _Element.AppendChild(_Element1);
            XmlElement _Element2 = xmlDoc.CreateElement("Version");
            _Element2.InnerText = item.Version.ToString();
            _Element.AppendChild(_Element2);
            XmlElement _Element3 = xmlDoc.CreateElement("CRC");
            _Element3.InnerText = item.CRC.ToString();
            _Element.AppendChild(_Element3);
            _NumElements.AppendChild(_Element);
        }

        // Any exception from Save, not only a full disk, shows the Disk_Full popup, whose OK
        // callback quits the app. The method then returns normally without rethrowing.
        try
        {
            xmlDoc.Save(_FilePath);
        }
        catch (System.Exception)
        {
            UIManager.Inst.Popup_OK(TextEnum.Disk_Full, ExitApplication);
        }

        xmlDoc = null;
    }

    /// <summary>
    /// This is the popup callback for a failed table save. Application.Quit has no effect when
    /// running inside the Unity editor.
    /// </summary>
    static void ExitApplication()
    {
        Application.Quit();
    }


    /// <summary>
    /// Writes AssetName, Path, Version and CRC. A save failure here is not caught and propagates to
    /// the caller.
    /// </summary>
    public static void WriteABTable(List<ABInfo> _ItemList, string _FilePath)
    {
        XmlDocument xmlDoc = new XmlDocument();
        XmlElement _NumElements = xmlDoc.CreateElement("Sheet1");
        xmlDoc.AppendChild(_NumElements);
        // Rows are written in list order with duplicates kept, matching what ReadABTable_List
        // returns.
        for (int i = 0; i < _ItemList.Count; ++i)
        {
            XmlElement item = xmlDoc.CreateElement("Item");
            XmlElement _Element0 = xmlDoc.CreateElement("AssetName");
            _Element0.InnerText = _ItemList[i].AssetName;
            item.AppendChild(_Element0);
            XmlElement _Element1 = xmlDoc.CreateElement("Path");
            _Element1.InnerText = _ItemList[i].Path;
            item.AppendChild(_Element1);
            XmlElement _Element2 = xmlDoc.CreateElement("Version");
            _Element2.InnerText = (_ItemList[i].Version).ToString();
            item.AppendChild(_Element2);
            XmlElement _Element3 = xmlDoc.CreateElement("CRC");
            _Element3.InnerText = (_ItemList[i].CRC).ToString();
            item.AppendChild(_Element3);

            _NumElements.AppendChild(item);
        }
        xmlDoc.Save(_FilePath);
    }
}
