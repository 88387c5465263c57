using UnityEngine;

/// <summary>
/// One post of the free board's list: title, writer, day, comment and like counts. A tap selects
/// it (its costume shows on the board's character) and a second tap opens it; the last row of the
/// list is the "more" button that asks for the next posts.
/// </summary>
public class FreeBBSTextSlot : MonoBehaviour
{
    public UILabel m_TitleLabel;
    public UILabel m_WriterLabel;
    public UILabel m_DayLabel;
    public UILabel m_CommentLabel;
    public UILabel m_LikeLabel;
    public GameObject m_Content;
    public GameObject m_MoreButton;
    public GameObject m_Focus;

    private FreeBBSTextData m_Data;
    private CommunityBoard m_Board;
    private bool m_isMore;
    private bool m_isSelected;

    void Start()
    {
        m_Board = GetComponentInParent<CommunityBoard>();
    }

    public void Init(FreeBBSTextData _data, bool _isSelected)
    {
        NGUITools.SetActive(gameObject, true);
        m_Data = _data;
        m_isMore = false;
        m_isSelected = _isSelected;
        m_Content.SetActive(true);
        m_MoreButton.SetActive(false);
        m_Focus.SetActive(_isSelected);
        Refresh();
    }
    /// <summary> This row becomes the button that reads the next posts. </summary>
    public void SetMoreButton()
    {
        NGUITools.SetActive(gameObject, true);
        m_Data = null;
        m_isMore = true;
        m_isSelected = false;
        m_Content.SetActive(false);
        m_MoreButton.SetActive(true);
        m_Focus.SetActive(false);
    }
    /// <summary> Shows the post's data again (after it changed). </summary>
    public void Refresh()
    {
        if (m_Data == null)
            return;
        m_TitleLabel.text = m_Data.Title;
        m_WriterLabel.text = m_Data.WriterName;
        m_DayLabel.text = m_Data.WrittenDay;
        m_CommentLabel.text = m_Data.CommentCount.ToString();
        m_LikeLabel.text = m_Data.LikeCount.ToString();
    }
    /// <summary> The player's like was taken. </summary>
    public void LikeUp()
    {
        if (m_Data == null)
            return;
        m_Data.LikeCount++;
        Refresh();
    }
    public void UnselectSlot()
    {
        m_isSelected = false;
        m_Focus.SetActive(false);
    }

    void OnClick()
    {
        if (m_isMore)
        {
            m_Board.Next();
            return;
        }
        if (m_Data == null)
            return;
        if (m_isSelected)
        {
            m_Board.OpenContent(m_Data);
            return;
        }
        m_Board.SelectTextSlot(m_Data.TextUID);
        m_isSelected = true;
        m_Focus.SetActive(true);
        m_Board.ShowPreview(m_Data);
    }
}
