/*
 * A Unity click handler that sends each press of a mail UI element, chosen by its ButtonType, to
 * the mail list, the mail popup or the mail manager singletons. Send and gift presses check the
 * typed recipient and message first, and stop at the first failed check after showing a popup
 * message. For a letter to several recipients it counts the results that arrive through EventHub's
 * yes-or-no event. Once every recipient has a result it unsubscribes, and it saves the selected
 * tab only if none failed. Recipients for a new letter come from a Base64-encoded PlayerPrefs
 * entry whose names are joined by '&'.
 */
using UnityEngine;

public class MailMenuButton : MonoBehaviour
{
    public UISprite ButtonSprite;
    public eMailMenuButtons ButtonType;
    /// <summary>
    /// Used by the Exit, Delete, Receive and tab cases, so it must be assigned on buttons of those
    /// types.
    /// </summary>
    public MailList MailListScript;
    /// <summary>
    /// Read only by the slot cases, which need its MailInfo to open or read that mail.
    /// </summary>
    public MailItem MailItemScript;

    /// <summary>
    /// Read and written only through SetIsOpened and GetIsOpened; OnClick never looks at it.
    /// </summary>
    private bool m_isOpend = false;
    private string m_userName = string.Empty;

    /// <summary>
    /// Number of results expected for a multi-recipient send; ReservePopupClose compares the
    /// running count against it.
    /// </summary>
    private int m_sendMailCount;
    private int m_sendedMailCount;

    /// <summary>
    /// Set as soon as any send result reports failure, and reset before each multi-recipient send.
    /// </summary>
    private bool m_existFailSendMail;

    void OnClick()
    {
        switch (ButtonType)
        {
            case eMailMenuButtons.Button_Exit:
                MailListScript.CloseMailSystem();
                break;

            case eMailMenuButtons.Button_Send:
                // With no stored addressee, the compose popup opens with an empty recipient.
                if (PlayerPrefs.HasKey("Addressee") == true)
                {
                    // The decoded value is one nickname or several joined by '&'.
                    string nickNameList = Helper.DecodingBase64(PlayerPrefs.GetString("Addressee"));

                    if (nickNameList.Contains("&") == true)
                    {
                        string[] nickNameEntry = nickNameList.Split('&');
                        // For "a&b&c" the label is formatted with "a" and 2, the number of other
                        // recipients, and all three names become the receiver list.
                        nickNameList = string.Format(TextManager.Inst.GetText(TextEnum.Mail_UserList), nickNameEntry[0], nickNameEntry.Length - 1);

                        MailManager.Inst.MailPopupScript.ReceiverList = nickNameEntry;
                    }
                    else if (PlayerPrefs.HasKey("ConnectionsTap") == true)
                    {
                        // For a single name, ReceiverList is replaced only when the saved tab is
                        // non-zero; with tab 0 the previous list is left as it was.
                        int selectedTap = PlayerPrefs.GetInt("ConnectionsTap");

                        if (selectedTap != 0)
                        {
                            string[] nickNameEntry = new string[] { nickNameList };
                            MailManager.Inst.MailPopupScript.ReceiverList = nickNameEntry;
                        }
                    }

                    // Gets either the formatted summary or the raw single name, which then fills
                    // the recipient field.
                    MailManager.Inst.MailPopupScript.SendMail(nickNameList);
                }
                else
                {
                    MailManager.Inst.MailPopupScript.SendMail("");
                }                
                break;

            case eMailMenuButtons.Button_Delete:
                MailListScript.ShowDeleteAllPopup();               
                break;

            case eMailMenuButtons.Button_Recieve:
                MailListScript.ShowRecvAllItemPopup();
                break;

            case eMailMenuButtons.Tab_Gift:
            case eMailMenuButtons.Tab_Letter:
            case eMailMenuButtons.Tab_Pester:
                MailListScript.SetList(ButtonType);                
                break;

            case eMailMenuButtons.Slot_Beat:
            case eMailMenuButtons.Slot_Cash:
            case eMailMenuButtons.Slot_Exp:
            case eMailMenuButtons.Slot_Gift:
            case eMailMenuButtons.Slot_Letter:
            case eMailMenuButtons.Slot_Pester:
            case eMailMenuButtons.Slot_Love:
            case eMailMenuButtons.Slot_Fam_Cash:
            case eMailMenuButtons.Slot_Fam_Beat:
            case eMailMenuButtons.Slot_LuckyCoin:
            case eMailMenuButtons.Slot_Gold:

                // Mail already opened is shown directly; unopened mail goes through ReadMail
                // first.
                if (MailItemScript.MailInfo.IsOpened == true)
                    MailManager.Inst.MailPopupScript.Open(MailItemScript.MailInfo, true);
                else
                    MailManager.Inst.ReadMail(MailItemScript.MailInfo, true);                
                break;

            case eMailMenuButtons.Slot_Breakup:
                if (MailItemScript.MailInfo.IsOpened == true)
                {
                    // The popup mode is 1 for a suggested breakup and 2 for a notice; an opened
                    // mail of any other type does nothing.
                    if (MailItemScript.MailInfo.MailType == eMailType.Mail_SuggestBreakup)
                        MailManager.Inst.CoupleMailPopupScript.Open(1, MailItemScript.MailInfo);
                    else if (MailItemScript.MailInfo.MailType == eMailType.Mail_NoticeBreakup)
                        MailManager.Inst.CoupleMailPopupScript.Open(2, MailItemScript.MailInfo);
                }
                else
                {
                    MailManager.Inst.ReadMail(MailItemScript.MailInfo, true); 
                }
                break;

            case eMailMenuButtons.Popup_Close:
                MailManager.Inst.MailPopupScript.Close();                
                break;

            case eMailMenuButtons.Popup_Friends:
                DEBUG.Log("인맥(미구현)");
                break;

            case eMailMenuButtons.Popup_Receive:
                MailManager.Inst.ReceiveItem(MailManager.Inst.MailPopupScript.GetMailItemInfo());
                break;

            case eMailMenuButtons.Popup_Delete:
                MailManager.Inst.ReserveDelete(MailManager.Inst.MailPopupScript.GetMailItemInfo());
                break;

            case eMailMenuButtons.Popup_Accept:
                // Accepting a gift is refused below level 5, before SendGift is reached.
                if (PlayerInfo.Inst.Level < 5)
                {
                    UIManager.Inst.Popup_Message(TextEnum.Shop_Msg_PresentLevelLimit);
                    return;
                }

                MailManager.Inst.MailPopupScript.SendGift();
                break;

            case eMailMenuButtons.Popup_Reply:

                if (PlayerInfo.Inst.m_isBlockChatting)
                {
                    UIManager.Inst.Popup_Message(TextEnum.BlockChatting);
                    return;
                }

                // The reply target's name is checked with CheckCreate, and a true result refuses
                // the reply.
                if (TextManager.Inst.CheckCreate(MailManager.Inst.MailPopupScript.UserNameLabel.text))
                {
                    UIManager.Inst.Popup_Message(TextEnum.MailError_ReplyCharacter);
                    return;
                }

                MailManager.Inst.MailPopupScript.SendMail(MailManager.Inst.MailPopupScript.UserNameLabel.text);
                break;

            case eMailMenuButtons.Popup_Send:
                                
                if (PlayerInfo.Inst.m_isBlockChatting)
                {
                    UIManager.Inst.Popup_Message(TextEnum.BlockChatting);
                    return;
                }

                m_userName = MailManager.Inst.MailPopupScript.UserNameInput.value;

                // Whitespace-only names are treated as empty.
                if (m_userName == null || m_userName.Trim() == string.Empty)
                {
                    UIManager.Inst.Popup_Message(TextEnum.Friend_ADD_Error_NameEmpty);
                    return;
                }

                // Lowercasing both names makes the self-send check case-insensitive.
                if (m_userName.ToLower() == PlayerInfo.Inst.NickName.ToLower())
                {
                    UIManager.Inst.Popup_Message(TextEnum.Mail_Error_ToOwner);
                    return;
                }

                string mailContent = MailManager.Inst.MailPopupScript.ContextInput.value;
                if (mailContent == null || mailContent.Trim() == string.Empty)
                {
                    UIManager.Inst.Popup_Message(TextEnum.Shout_Error_NoneMsg);
                    return;
                }

                // Line count is printed height divided by font size, truncated: 200 / 20 gives 10
                // and is refused, while 180 / 20 gives 9 and passes. The break that follows leaves
                // the switch just as return would.
                if ((int)(MailManager.Inst.MailPopupScript.ContextLabel.printedSize.y / MailManager.Inst.MailPopupScript.ContextLabel.fontSize) > 9)
                {
                    UIManager.Inst.Popup_Message(TextEnum.Mail_LimitLine);
                    break;
                }

                if (TextManager.Inst.CheckFiltering(mailContent))
                {
                    UIManager.Inst.Popup_Message(TextEnum.Filtering_Error1);
                    return;
                }

                // The text actually sent is the result of CheckSpecialCharacter, not the raw
                // input.
                mailContent = TextManager.Inst.CheckSpecialCharacter(mailContent);
                // When recipients were selected as a list, one letter goes to every entry of
                // ReceiverList.
                if(MailManager.Inst.MailPopupScript.IsSelected)
                {
                    // Counters are reset before subscribing, so results from an earlier batch
                    // cannot be mixed in.
                    m_sendMailCount = MailManager.Inst.MailPopupScript.ReceiverList.Length;
                    m_sendedMailCount = 0;
                    m_existFailSendMail = false;

                    // Subscribed before SendMail so that every result raised by this batch reaches
                    // ReservePopupClose.
                    EventHub.Inst.OnYesOrNoSquence += ReservePopupClose;

                    NetLoading.Inst.StartLoading();
                    MailManager.Inst.SendMail(eMailType.Mail_Letter, MailManager.Inst.MailPopupScript.ReceiverList, "no title", mailContent, eItemType.Item_Beat, 0, DAY.NONE, PRICE_TYPE.NONE);
                }
                else
                {
                    // Resetting the saved tab to 0 means a later Send press with a single stored
                    // name leaves ReceiverList untouched.
                    PlayerPrefs.SetInt("ConnectionsTap", 0);

                    MailManager.Inst.SendMail(eMailType.Mail_Letter, m_userName, "no title", mailContent, eItemType.Item_Beat, 0, DAY.NONE, PRICE_TYPE.NONE);
                }
                break;

            case eMailMenuButtons.Popup_Gift:
                // A gift cannot go to a recipient list; it is rejected before any field is read.
                if (MailManager.Inst.MailPopupScript.IsArray)
                {
                    UIManager.Inst.Popup_Message(TextEnum.MailError_SendGiftExceed);
                    return;
                }

                m_userName = MailManager.Inst.MailPopupScript.UserNameInput.value;

                if (m_userName == null || m_userName.Trim() == string.Empty)
                {
                    UIManager.Inst.Popup_Message(TextEnum.Friend_ADD_Error_NameEmpty);
                    return;
                }

                if (m_userName.ToLower() == PlayerInfo.Inst.NickName.ToLower())
                {
                    UIManager.Inst.Popup_Message(TextEnum.Mail_Error_ToOwner);
                    return;
                }

                // Must run before GetMailItemInfo, whose item type, ID, day type and price type
                // are passed to SendMail.
                MailManager.Inst.MailPopupScript.ReserveSendPesterItem();
                MailItemInfo sendMail = MailManager.Inst.MailPopupScript.GetMailItemInfo();
                MailManager.Inst.SendMail(eMailType.Mail_Gift, m_userName, "no title", MailManager.Inst.MailPopupScript.ContextInput.value, sendMail.ItemType, sendMail.ItemID, sendMail.DayType, sendMail.PriceType);
                break;
        }
    }

    /// <summary>
    /// Changing the type at runtime changes which OnClick branch this button takes.
    /// </summary>
    public void SetButtonType(eMailMenuButtons _type)
    {
        ButtonType = _type;                               
    }

    public void SetIsOpened(bool _isOpened)
    {
        m_isOpend = _isOpened;
    }

    public bool GetIsOpened()
    {
        return m_isOpend;
    }

    private void ReservePopupClose(bool isYes)
    {
        // One false result marks the whole batch as failed, even if later results succeed.
        if (isYes == false) // 하나라도 실패하면..
            m_existFailSendMail = true;

        // Each result counts, success or failure, so the batch finishes after exactly one result
        // per recipient.
        m_sendedMailCount++;

        if (m_sendedMailCount == m_sendMailCount)
        {
            // Unsubscribing here stops results from later, unrelated sends from being counted.
            EventHub.Inst.OnYesOrNoSquence -= ReservePopupClose;

            if (m_existFailSendMail == false) // 전부 성공적으로 보냈을 때만 탭저장.
                MailManager.Inst.MailPopupScript.SaveSelectedTap();
        }
    }
}
