/*
 * Stores one song's ID, index, title, singer, difficulty and asset-bundle info. All values are set
 * together by SetInfo and are exposed through read-only properties, including the difficulty under
 * the name Difficultyget.
 */
using UnityEngine;

public class SoundInfo{
    private int m_ID;
    private int m_Index;
    private string m_Title;
    private string m_Singer;
    private int m_Difficulty;
    private ABInfo m_ABInfo;

    public int ID { get { return m_ID; } }
    public int Index { get { return m_Index; } }
    public string Title { get { return m_Title; } }
    public string Singer { get { return m_Singer; } }
    public int Difficultyget { get { return m_Difficulty; } }
    public ABInfo ABInfo { get { return m_ABInfo; } }

    public void SetInfo(int _id, int _index, string _title, string _singer, int _difficulty, ABInfo _info)
    {
        m_ID = _id;
        m_Index = _index;
        m_Title = _title;
        m_Singer = _singer;
        m_Difficulty = _difficulty;
        m_ABInfo = _info;
    }
}
