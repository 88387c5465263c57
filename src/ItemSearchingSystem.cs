/*
 * Builds a tab-separated report that matches a list of asset file names against several item
 * tables, and appends it to a text file. Awake and the second button rebuild absolute paths by
 * putting Application.dataPath in front of the public relative paths. The first button passes
 * those paths to SearchItemNames. SearchItemNames loads the name list and compares every item
 * table's file names against it in lowercase. It then writes the matching item lines, or one
 * tagged line for each name that no item row uses.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Collections.Generic;

public class ItemSearchingSystem : MonoBehaviour {
    private string m_tablePath;
    private string m_fileNameTable;
    private string[] m_itemNameTables;

    /// <summary>
    /// Relative to Application.dataPath, so it must start with a separator, because ResetPath joins
    /// the two strings without adding one.
    /// </summary>
    public string FileNameTable = "/DataTable/temp_uv.xml";
    public string[] ItemNameTables = new string[] 
    { "/DataTable/lbm_itemtable.xml", "/DataTable/lbm_itemtable_acc.xml",
        "/DataTable/lbm_itemtable_set.xml" };

    void Awake()
    {
        ResetPath();
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(10, 10, 100, 50), "검색"))
        {
            SearchItemNames(m_fileNameTable, m_itemNameTables);
        }
        if (GUI.Button(new Rect(10, 70, 100, 50), "리셋"))
        {
            ResetPath();
        }
    }

    /// <summary>
    /// The paths are rebuilt from the public fields, so Inspector changes to FileNameTable or
    /// ItemNameTables take effect only after Awake or a press of the second button.
    /// </summary>
    private void ResetPath()
    {
        m_tablePath = Application.dataPath;
        m_fileNameTable = m_tablePath + FileNameTable;
        int itemTableSize = ItemNameTables.Length;
        m_itemNameTables = new string[itemTableSize];
        for (int i = 0; i < itemTableSize; i++)
        {
            m_itemNameTables[i] = m_tablePath + ItemNameTables[i];
        }
    }

    /// <summary>
    /// fileNameList는 uv파일에 포함해야하는 파일 명을 찾기위함
    /// 모든 파일명의 이름은 소문자로 convert해서 사용한다
    /// 그러므로 사용하는 곳에서는 꼭 변경된 파일 명으로 사용해야한다
    /// </summary>
    /// <param name="fileNameListXmlPath">uv에 추가하기 위해 사용하는 temp_uv.xml 파일경로</param>
    /// <param name="itemNameListXmlPath">itemManager에서 불러오는 xml파일 경로를 최대한 모두 넣어준다 넣지 않으면 적용이 되지 않음</param>
    public void SearchItemNames(string fileNameListXmlPath, params string[] itemNameListXmlPath)
    {
        List<string> fileNameList = new List<string>();
        Dictionary<string, string> fileInfos = new Dictionary<string, string>();

        XmlDocument fileNameDoc = new XmlDocument();
        // With a null resolver, Load does not resolve external resources that the XML refers to.
        fileNameDoc.XmlResolver = null;
        fileNameDoc.Load(fileNameListXmlPath);
        // Each child of the Sheet1 root is one row; a row without a Name or Date child throws a
        // NullReferenceException at the InnerText access.
        XmlElement fileNameRoot = fileNameDoc["Sheet1"];
        foreach (XmlElement tableChildElement in fileNameRoot.ChildNodes)
        {
            string fileName = tableChildElement["Name"].InnerText.ToLower();
            string uvDate = tableChildElement["Date"].InnerText;
            fileNameList.Add(fileName);
            // Dictionary.Add throws ArgumentException when two rows have the same name after
            // lowercasing, for example "Hat" and "hat".
            fileInfos.Add(fileName, uvDate);
        }

        // Maps each matched lowercase file name to its report lines; a name collects several lines
        // when several item rows, in any of the tables, use the same file.
        Dictionary<string, List<string>> itemNameDic = new Dictionary<string, List<string>>();
        for (int i = 0; i < itemNameListXmlPath.Length; i++)
        {
            XmlDocument itemNameDoc = new XmlDocument();
            itemNameDoc.XmlResolver = null;
            itemNameDoc.Load(itemNameListXmlPath[i]);
            XmlElement itemNameRoot = itemNameDoc["Sheet1"];

            //asset파일로 존재여부를 확인한다.
            foreach (XmlElement tableItemElement in itemNameRoot.ChildNodes)
            {
                string assetName = tableItemElement["strFileName"].InnerText.ToLower();
                // Only file names that appear in the name list are kept; item rows that point at
                // any other file are dropped.
                if (fileNameList.Contains(assetName))
                {
                    if (!itemNameDic.ContainsKey(assetName))
                        itemNameDic.Add(assetName, new List<string>());

                    itemNameDic[assetName].Add( assetName + "\t" +
                                                tableItemElement["strItemName"].InnerText + "\t" +
                                                fileInfos[assetName]);
                }
            }
        }
        
        List<string> saveList = new List<string>();
        // Output follows the order of the name list, not the order of the item tables, so all
        // lines for one name come out together.
        for (int j = 0; j < fileNameList.Count; j++)
        {
            // 아이템 테이블내에 존재하면 그에 해당하는 파일명과 아이템 이름을 기록해준다
            if (itemNameDic.ContainsKey(fileNameList[j]))
            {
                List<string> tempFileName = itemNameDic[fileNameList[j]];
                for (int k = 0; k < tempFileName.Count; k++)
                {
                    saveList.Add(tempFileName[k]);
                }
            }
            else //없으면 미사용이될 수있으니 tag를 달아둔다
            {
                // A name that no item row refers to gets a fixed tag in the item-name column, so
                // the line keeps the three-column layout of name, item and date.
                saveList.Add(fileNameList[j] + "\t" + "미사용" + "\t" + fileInfos[fileNameList[j]]);
            }
        }

        

        //현재경로
        System.IO.FileInfo file = new System.IO.FileInfo(Application.dataPath);
        
        //txt를 쓰는 방식으로 itemNameList.txt 파일을 만들어낸다.
        System.IO.StreamWriter sw = new System.IO.StreamWriter("itemNameList.txt", true);
        
        // The writer opens itemNameList.txt relative to the process working directory in append
        // mode, so each run adds its lines after the previous run's output.
        for (int i = 0; i < saveList.Count; i++)
        {
            sw.WriteLine(saveList[i]);
        }

        sw.Close();
    }
}
