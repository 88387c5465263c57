using UnityEngine;

/// <summary>
/// A label that scrolls sideways when its text is wider than its view, starting over once the
/// text has passed; short texts stay still.
/// </summary>
public class MoveLabel : MonoBehaviour
{
    public UILabel m_Label;
    /// <summary> Width of the visible area. </summary>
    public float m_ViewWidth = 200f;
    /// <summary> Scrolling speed in units per second. </summary>
    public float m_Speed = 40f;
    /// <summary> Pause before a long text starts to move. </summary>
    public float m_StartDelay = 1f;

    /// <summary> While true the text stands still where it is. </summary>
    [HideInInspector]
    public bool PauseText;

    private float m_Offset;
    private float m_Wait;

    public string text
    {
        get { return m_Label.text; }
        set { SetText(value); }
    }

    public void SetText(string _text)
    {
        m_Label.text = _text;
        m_Offset = 0f;
        m_Wait = m_StartDelay;
        Place();
    }

    void Update()
    {
        if (PauseText)
            return;
        float width = m_Label.width;
        if (width <= m_ViewWidth)
        {
            if (m_Offset != 0f)
            {
                m_Offset = 0f;
                Place();
            }
            return;
        }
        if (m_Wait > 0f)
        {
            m_Wait -= Time.deltaTime;
            return;
        }
        m_Offset += m_Speed * Time.deltaTime;
        // Once the text has left the view on the left it comes back in from the right.
        if (m_Offset > width)
            m_Offset = -m_ViewWidth;
        Place();
    }

    private void Place()
    {
        Vector3 pos = m_Label.transform.localPosition;
        pos.x = -m_Offset;
        m_Label.transform.localPosition = pos;
    }
}
