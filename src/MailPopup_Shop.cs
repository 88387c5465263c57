using UnityEngine;

/// <summary>
/// The shop's gift and pester popup over the buying options: the receiver (typed or picked from
/// the connections list), a message, and the send button. A gift buys the item for the receiver; a
/// pester asks the receiver to buy it for the player.
/// </summary>
public class MailPopup_Shop : MonoBehaviour
{
    public UIPanel m_Panel;
    public GameObject m_GiftTitle;
    public GameObject m_PesterTitle;
    public UILabel m_ItemLabel;
    public UILabel m_DayLabel;
    public UIInput m_ReceiverInput;
    public UIInput m_ContextInput;
    public UIButton m_SendButton;
    public UIButton m_CloseButton;

    private BuyingOption m_Option;
    private ItemInfo m_Info;
    private DAY m_Day;
    private TABLE_TYPE m_Type;
    private eMailType m_MailType;
    private BUY_DATE m_BuyDate;

    public void Init(BuyingOption _option)
    {
        m_Option = _option;
        m_Panel.alpha = 0f;
        m_SendButton.onClick.Add(new EventDelegate(Send));
        m_CloseButton.onClick.Add(new EventDelegate(OnClickCloseArea));
    }

    /// <summary> Periods the item is sold for (shown with the period chosen). </summary>
    public void SetBuyDate(BUY_DATE _date)
    {
        m_BuyDate = _date;
    }
    public void ShowGiftPopup(ItemInfo _info, DAY _day, TABLE_TYPE _type)
    {
        Show(eMailType.Mail_Gift, _info, _day, _type);
    }
    public void ShowPesterPopup(ItemInfo _info, DAY _day, TABLE_TYPE _type)
    {
        Show(eMailType.Mail_Pester, _info, _day, _type);
    }
    /// <summary> Picked in the connections list (empty: none picked). </summary>
    public void SetSelectedUserInfo(string _name)
    {
        m_ReceiverInput.value = _name;
    }
    /// <summary> A tap beside the popup closes it. </summary>
    public void OnClickCloseArea()
    {
        m_Panel.alpha = 0f;
        m_Info = null;
    }

    private void Show(eMailType _mailType, ItemInfo _info, DAY _day, TABLE_TYPE _type)
    {
        m_MailType = _mailType;
        m_Info = _info;
        m_Day = _day == DAY.NONE ? (m_BuyDate == BUY_DATE.D ? DAY.UNLIMITED : DAY.Day1) : _day;
        m_Type = _type;
        m_ItemLabel.text = _info.ItemName;
        m_DayLabel.text = m_Day.ToString();
        m_GiftTitle.SetActive(_mailType == eMailType.Mail_Gift);
        m_PesterTitle.SetActive(_mailType == eMailType.Mail_Pester);
        m_ReceiverInput.value = string.Empty;
        m_ContextInput.value = string.Empty;
        m_Panel.alpha = 1f;
        CustomFunction.ChangeTopLayer(gameObject);
    }

    private void Send()
    {
        if (m_Info == null)
            return;
        string receiver = m_ReceiverInput.value == null ? string.Empty : m_ReceiverInput.value.Trim();
        if (receiver.Length == 0)
        {
            UIManager.Inst.Popup_Message(TextEnum.Friend_ADD_Error_NameEmpty);
            return;
        }
        if (receiver.ToLower() == PlayerInfo.Inst.NickName.ToLower())
        {
            UIManager.Inst.Popup_Message(TextEnum.Mail_Error_ToOwner);
            return;
        }
        string message = TextManager.Inst.CheckSpecialCharacter(m_ContextInput.value);
        if (TextManager.Inst.CheckFiltering(message))
        {
            UIManager.Inst.Popup_Message(TextEnum.Filtering_Error1);
            return;
        }
        MailManager.Inst.SendMail(m_MailType, receiver, "no title", message, (eItemType)(int)m_Type, m_Info.ID, m_Day, m_Info.PriceType);
        OnClickCloseArea();
        m_Option.Close();
    }
}
