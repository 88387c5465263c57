using UnityEngine;

/// <summary>
/// One post of a guest book or of the couple's talk: writer, day and text, and a delete button for
/// the writer and the owner of the book.
/// </summary>
public class GuestBook_Talk : MonoBehaviour
{
    public UILabel m_NameLabel;
    public UILabel m_DayLabel;
    public UILabel m_TalkLabel;
    public UIButton m_DeleteButton;

    private TalkInfo m_Info;

    void Awake()
    {
        m_DeleteButton.onClick.Add(new EventDelegate(Delete));
    }

    /// <summary> Fills the row with its post and shows it (the list's template is held hidden). </summary>
    public void SetText(TalkInfo _info)
    {
        gameObject.SetActive(true);
        m_Info = _info;
        m_NameLabel.text = _info.Writer_Name;
        m_DayLabel.text = _info.Day;
        m_TalkLabel.text = _info.Talk;
        uint me = PlayerInfo.Inst.m_UID;
        bool mine = _info.Writer_UID == me || _info.GuestBook_User_UID == me;
        m_DeleteButton.gameObject.SetActive(mine);
    }

    public void Delete()
    {
        if (m_Info == null)
            return;
        switch (m_Info.Type)
        {
            case TALK_TYPE.GUEST_BOOK:
                CharacterInfo_UI.Inst.Delete(m_Info.TalkUID);
                break;
            case TALK_TYPE.COUPLE_GUEST_BOOK:
                FindObjectOfType<CoupleUI>().DeleteGuestBook(m_Info.TalkUID);
                break;
            case TALK_TYPE.COUPLE_TALK:
                FindObjectOfType<CoupleUI>().DeleteCoupleTalk(m_Info.TalkUID);
                break;
        }
    }
}
