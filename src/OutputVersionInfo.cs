using UnityEngine;
using System.Text;

/// <summary>
/// Test servers only: prints the master server's list of servers (version, address, type) on the
/// screen, marking the one this client chose.
/// </summary>
public class OutputVersionInfo : MonoBehaviour
{
    private static OutputVersionInfo m_Inst;
    /// <summary> Made on first use, under UI Root when there is one. </summary>
    public static OutputVersionInfo Inst
    {
        get
        {
            if (m_Inst == null)
            {
                GameObject obj = new GameObject("OutputVersionInfo");
                GameObject root = GameObject.Find("UI Root");
                if (root != null)
                {
                    obj.transform.parent = root.transform;
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = Vector3.zero;
                }
                m_Inst = obj.AddComponent<OutputVersionInfo>();
            }
            return m_Inst;
        }
    }

    public UILabel m_Label;

    void Awake()
    {
        m_Inst = this;
        if (m_Label == null)
            m_Label = gameObject.AddComponent<UILabel>();
    }

    /// <summary> Each entry of _data is "version/ip/type"; _type is the chosen server's type. </summary>
    public void OutputStart(string[] _data, string _type)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < _data.Length; i++)
        {
            string[] field = _data[i].Split('/');
            if (field.Length < 3)
                continue;
            sb.Append(field[2] == _type ? "> " : "  ");
            sb.Append(field[2]).Append(" v").Append(field[0]).Append(' ').Append(field[1]).Append('\n');
        }
        m_Label.text = sb.ToString();
    }
}
