using UnityEngine;
using System;
using System.Text;

/// <summary>
/// The mail popup: reading a mail (sender, text, attached item, receive and delete), writing a
/// letter to one or several players, replying, and answering a pester by sending the item asked
/// for as a gift.
/// </summary>
public class MailPopup : MonoBehaviour
{
    public UIPanel m_Panel;
    public GameObject m_ReadPage;
    public GameObject m_WritePage;
    public GameObject m_GiftButton;
    public GameObject m_SendButton;
    public UILabel UserNameLabel;
    public UIInput UserNameInput;
    public UIInput ContextInput;
    public UILabel ContextLabel;
    public UILabel m_ReadContext;
    public UILabel m_ItemName;
    public UITexture m_ItemIcon;
    public GameObject m_ReceiveButton;

    /// <summary> Players chosen from the connections list, when several get the letter. </summary>
    [HideInInspector]
    public string[] ReceiverList = new string[0];

    private MailItemInfo m_Info;
    private bool m_isOpen;
    private bool m_isSelected;
    private bool m_ExistParent;
    private bool m_ReplyAfterReceive;
    private int m_IconID = -1;

    /// <summary> Receivers were chosen from the connections list. </summary>
    public bool IsSelected
    {
        get { return m_isSelected; }
    }
    /// <summary> More than one receiver is chosen. </summary>
    public bool IsArray
    {
        get { return m_isSelected && ReceiverList.Length > 1; }
    }

    void Awake()
    {
        m_Panel.alpha = 0f;
        // Closed, the popup is inactive: the back key (SoftKey) takes any MailPopup it finds for an open one.
        gameObject.SetActive(false);
    }

    public MailItemInfo GetMailItemInfo()
    {
        return m_Info;
    }

    /// <summary> Shows a mail; _existParent: opened from the mailbox (which stays open behind). </summary>
    public void Open(MailItemInfo _info, bool _existParent)
    {
        m_Info = _info;
        m_ExistParent = _existParent;
        Show(true);
        UserNameLabel.text = _info.Sender;
        m_ReadContext.text = _info.Context;
        bool hasItem = _info.MailType == eMailType.Mail_Gift || _info.MailType == eMailType.Mail_Gift2 || _info.MailType == eMailType.Mail_Pester;
        m_ItemName.text = hasItem ? _info.ItemName : string.Empty;
        m_ReceiveButton.SetActive(hasItem && !_info.IsGot && _info.MailType != eMailType.Mail_Pester);
        m_GiftButton.SetActive(_info.MailType == eMailType.Mail_Pester && !_info.IsGot);
        m_GiftButton.GetComponent<MailMenuButton>().SetButtonType(eMailMenuButtons.Popup_Accept);
        LoadIcon(hasItem ? _info.IconABInfo : null);
    }

    /// <summary> Opens the writing page to the player named (a list of names joined or an empty name to type one). </summary>
    public void SendMail(string _receiver)
    {
        m_Info = null;
        Show(false);
        m_isSelected = ReceiverList.Length > 0 && !string.IsNullOrEmpty(_receiver);
        UserNameInput.value = _receiver;
        ContextInput.value = string.Empty;
        m_SendButton.SetActive(true);
        m_GiftButton.SetActive(false);
    }
    /// <summary> Chosen in the connections list: the names go to the receiver field. </summary>
    public void SetSelectedUserInfo(string[] _names)
    {
        ReceiverList = _names;
        m_isSelected = _names.Length > 0;
        if (_names.Length == 0)
            UserNameInput.value = string.Empty;
        else if (_names.Length == 1)
            UserNameInput.value = _names[0];
        else
            UserNameInput.value = string.Format(TextManager.Inst.GetText(TextEnum.Mail_UserList), _names[0], _names.Length - 1);
    }
    /// <summary> Keeps the receivers for the next letter (after every letter was sent). </summary>
    public void SaveSelectedTap()
    {
        string joined = string.Join("&", ReceiverList);
        PlayerPrefs.SetString("Addressee", Convert.ToBase64String(Encoding.UTF8.GetBytes(joined)));
        PlayerPrefs.SetInt("ConnectionsTap", 1);
        PlayerPrefs.Save();
    }

    /// <summary> Answering a pester: the writing page for a gift of the item to its sender. </summary>
    public void SendGift()
    {
        if (m_Info == null)
            return;
        MailItemInfo pester = m_Info;
        Show(false);
        m_Info = pester;
        m_isSelected = false;
        ReceiverList = new string[0];
        UserNameInput.value = pester.Sender;
        ContextInput.value = string.Empty;
        m_SendButton.SetActive(false);
        m_GiftButton.SetActive(true);
        m_GiftButton.GetComponent<MailMenuButton>().SetButtonType(eMailMenuButtons.Popup_Gift);
    }
    /// <summary> The gift about to be sent answers the pester: once it is sent, the pester is marked done. </summary>
    public void ReserveSendPesterItem()
    {
        if (m_Info == null || m_Info.MailType != eMailType.Mail_Pester)
            return;
        EventHub.Inst.OnYesOrNoSquence -= PesterItemSent;
        EventHub.Inst.OnYesOrNoSquence += PesterItemSent;
    }
    private void PesterItemSent(bool _isSent)
    {
        EventHub.Inst.OnYesOrNoSquence -= PesterItemSent;
        if (_isSent && m_Info != null)
            MailManager.Inst.SuccessSendPesterItem(m_Info.MailUniqueID);
    }
    /// <summary> After the item of the mail is received, the popup turns to a reply to its sender. </summary>
    public void ReserveChangeReplyMail()
    {
        m_ReplyAfterReceive = true;
    }

    public void Close()
    {
        if (m_ReplyAfterReceive && m_Info != null)
        {
            m_ReplyAfterReceive = false;
            SendMail(m_Info.Sender);
            return;
        }
        m_ReplyAfterReceive = false;
        m_isOpen = false;
        m_Panel.alpha = 0f;
        gameObject.SetActive(false);
        LoadIcon(null);
        EventHub.Inst.OnClosePopup -= Close;
        if (!m_ExistParent)
            MailManager.Inst.MailListScript.RefreshList();
    }

    private void Show(bool _isRead)
    {
        gameObject.SetActive(true);
        m_ReadPage.SetActive(_isRead);
        m_WritePage.SetActive(!_isRead);
        m_Panel.alpha = 1f;
        CustomFunction.ChangeTopLayer(gameObject);
        if (!m_isOpen)
            EventHub.Inst.OnClosePopup += Close;
        m_isOpen = true;
    }
    private void LoadIcon(ABInfo _icon)
    {
        if (m_IconID != -1)
            AssetBundleLoader.Inst.SetUnload(m_IconID);
        m_IconID = -1;
        m_ItemIcon.mainTexture = null;
        if (_icon == null)
            return;
        m_IconID = AssetBundleLoader.Inst.ID;
        AssetBundleLoader.Inst.LoadTexture(_icon, _icon.AssetName, m_IconID, (tex, name, id) =>
        {
            if (id == m_IconID)
                m_ItemIcon.mainTexture = tex;
        });
    }
}
