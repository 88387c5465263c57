using UnityEngine;

/// <summary>
/// The couple's break-up mails: a suggestion (type 1) the player can accept, breaking up at once,
/// or refuse; and the notice that the couple has broken up (type 2). Either way the mail is
/// deleted when the popup closes.
/// </summary>
public class CoupleMailPopup : MonoBehaviour
{
    public const int SUGGEST = 1;
    public const int NOTICE = 2;

    public UIPanel m_Panel;
    public UILabel m_SenderLabel;
    public UILabel m_TextLabel;
    public UIButton m_AcceptButton;
    public UIButton m_RefuseButton;
    public UIButton m_OkButton;

    private MailItemInfo m_Info;

    void Awake()
    {
        m_Panel.alpha = 0f;
        m_AcceptButton.onClick.Add(new EventDelegate(Accept));
        m_RefuseButton.onClick.Add(new EventDelegate(Close));
        m_OkButton.onClick.Add(new EventDelegate(Close));
    }

    public void Open(int _type, MailItemInfo _info)
    {
        m_Info = _info;
        m_SenderLabel.text = _info.Sender;
        m_TextLabel.text = TextManager.Inst.GetText(_type == SUGGEST ? TextEnum.Couple_BreakUp_Suggestion_Mail : TextEnum.Couple_BreakUp_Mail, _info.Sender);
        m_AcceptButton.gameObject.SetActive(_type == SUGGEST);
        m_RefuseButton.gameObject.SetActive(_type == SUGGEST);
        m_OkButton.gameObject.SetActive(_type != SUGGEST);
        m_Panel.alpha = 1f;
        CustomFunction.ChangeTopLayer(gameObject);
    }

    /// <summary> Accepts the suggestion: the couple breaks up now. </summary>
    public void Accept()
    {
        CoupleManager.Inst.Net.ReqBreakupNow();
        CoupleManager.Inst.InitOwnCoupleData();
        Close();
    }

    public void Close()
    {
        m_Panel.alpha = 0f;
        if (m_Info != null)
            MailManager.Inst.DeleteMail(m_Info);
        m_Info = null;
    }
}
