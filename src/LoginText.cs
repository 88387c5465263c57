/*
 * Loads an XML table of integer IDs and strings from Resources and answers lookups by enum value.
 * Init must run first, because it sets the static instance and fills the table.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class LoginText : MonoBehaviour {
    Dictionary<int, string> m_TextTable = new Dictionary<int, string>();

    static LoginText m_Inst;
    public static LoginText Inst {
        get { return m_Inst; }
    }
    
    public void Init() {
        m_Inst = this;
        m_TextTable = ReadTextTable(((TextAsset)Resources.Load("DataTable/LoginText", typeof(Object))));
    }

    public string GetText(LoginTextEnum _textEnum) {
        // An ID that is not in the table returns a fixed fallback string instead of throwing.
        if (m_TextTable.ContainsKey((int)_textEnum)) {
            return m_TextTable[(int)_textEnum];
        }
        return "알수없는 문자";
    }
    
    Dictionary<int, string> ReadTextTable(TextAsset _Text) {
        //Data 읽어오기
        XmlDocument XmlDoc = new XmlDocument();
        XmlDoc.XmlResolver = null;
        XmlDoc.LoadXml(_Text.ToString());

        XmlElement XmlCharacter = XmlDoc["Sheet1"];
        Dictionary<int, string> tempTable = new Dictionary<int, string>();

        // Each row of Sheet1 needs ID and Str children, and a duplicate ID makes Dictionary.Add
        // throw, which stops the load.
        foreach (XmlElement node in XmlCharacter.ChildNodes) {
            tempTable.Add(System.Convert.ToInt32(node["ID"].InnerText), CustomFunction.ChangeSpecial(node["Str"].InnerText));
        }

        return tempTable;
    }
}
