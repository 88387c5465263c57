using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Xml;

/// <summary>
/// The game's texts by TextEnum: the downloaded text table (BinaryDataReader.TextTable) once it is
/// read, before that the one shipped in Resources (DataTable/TextTable). Also checks chat, mail and
/// name input against the word filter.
/// </summary>
public class TextManager : MonoBehaviour
{
    private static TextManager m_Inst;
    /// <summary> Made on first use, on its own object that survives scene changes. </summary>
    public static TextManager Inst
    {
        get
        {
            if (m_Inst == null)
            {
                GameObject obj = new GameObject("TextManager");
                DontDestroyOnLoad(obj);
                m_Inst = obj.AddComponent<TextManager>();
            }
            return m_Inst;
        }
    }

    private Dictionary<int, string> m_LocalTable;
    private Filtering m_Filtering;

    void Awake()
    {
        m_Inst = this;
    }

    /// <summary> The text of _text; with _args its {0}, {1} ... are filled in. </summary>
    public string GetText(TextEnum _text, params object[] _args)
    {
        string str = Find((int)_text);
        if (_args == null || _args.Length == 0)
            return str;
        return string.Format(str, _args);
    }

    /// <summary> The text of the row _id of the table. </summary>
    public string GetText(int _id)
    {
        return Find(_id);
    }

    /// <summary> True when the text holds a word of the abuse list. </summary>
    public bool CheckFiltering(string _str)
    {
        return GetFiltering().CheckFiltering(_str);
    }
    /// <summary> The text with each word of the abuse list masked ('*'), as chat shows what others say. </summary>
    public string CheckFiltering_ToChange(string _str)
    {
        return string.IsNullOrEmpty(_str) ? _str : GetFiltering().CheckFiltering_ToChange(_str);
    }
    /// <summary> True when a name holds a word that names may not use. </summary>
    public bool CheckCreate(string _str)
    {
        return GetFiltering().CheckCreate(_str);
    }
    /// <summary> The text without control characters and NGUI markup brackets, safe to store and show. </summary>
    public string CheckSpecialCharacter(string _str)
    {
        if (string.IsNullOrEmpty(_str))
            return string.Empty;
        StringBuilder sb = new StringBuilder(_str.Length);
        for (int i = 0; i < _str.Length; i++)
        {
            char c = _str[i];
            if (char.IsControl(c) || c == '[' || c == ']')
                continue;
            sb.Append(c);
        }
        return sb.ToString();
    }

    private Filtering GetFiltering()
    {
        // The filter reads its word lists in Awake, so it is made after the tables are read.
        if (m_Filtering == null)
            m_Filtering = gameObject.AddComponent<Filtering>();
        return m_Filtering;
    }

    private string Find(int _id)
    {
        string str;
        Dictionary<int, string> table = BinaryDataReader.TextTable;
        if (table != null && table.TryGetValue(_id, out str))
            return str;
        if (m_LocalTable == null)
            m_LocalTable = ReadLocalTable();
        if (m_LocalTable.TryGetValue(_id, out str))
            return str;
        return "알수없는 문자";
    }

    private Dictionary<int, string> ReadLocalTable()
    {
        Dictionary<int, string> table = new Dictionary<int, string>();
        TextAsset asset = Resources.Load("DataTable/TextTable", typeof(TextAsset)) as TextAsset;
        if (asset == null || string.IsNullOrEmpty(asset.text))
            return table;
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.LoadXml(asset.text);
        XmlElement sheet = doc["Sheet1"];
        if (sheet == null)
            return table;
        foreach (XmlNode node in sheet.ChildNodes)
        {
            XmlElement row = node as XmlElement;
            if (row == null || row["ID"] == null || row["Str"] == null)
                continue;
            table[System.Convert.ToInt32(row["ID"].InnerText)] = CustomFunction.ChangeSpecial(row["Str"].InnerText);
        }
        return table;
    }
}
