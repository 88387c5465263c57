/*
 * Keeps the player's mailbox as three dictionaries keyed by mail unique ID: letters (including
 * breakup notices and suggestions), gifts, and pester mails. Requests go out through
 * NetComponent_MailSystem, and results come back through the public callbacks such as
 * CompleteDelete, SuccessReadMail and SuccessReceiveItem. Single-mail actions store their target
 * in m_Info before sending, and the callback later reads m_Info, so only one such request should
 * be outstanding at a time. While a batch runs (m_RunningSequence), callbacks queue finished mails
 * in m_CompleteMailList instead of applying them, and EndDeleteAll or EndRecvAllItem applies the
 * whole queue at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MailManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awakened instance is the one Inst returns.
    /// </summary>
    private static MailManager m_Inst = null;

    /// <summary>
    /// ReceiveMail routes Mail_Letter, Mail_NoticeBreakup and Mail_SuggestBreakup here, Mail_Gift
    /// and Mail_Gift2 to m_GiftList, and Mail_Pester to m_PesterList; invites are never stored.
    /// </summary>
    private Dictionary<long, MailItemInfo> m_LetterList = new Dictionary<long, MailItemInfo>();
    private Dictionary<long, MailItemInfo> m_GiftList = new Dictionary<long, MailItemInfo>();
    private Dictionary<long, MailItemInfo> m_PesterList = new Dictionary<long, MailItemInfo>();

    public MailList MailListScript = null;
    public MailPopup MailPopupScript = null;
    public CoupleMailPopup CoupleMailPopupScript = null;

    private MailSystem m_mailSystem = null;
    private NetComponent_MailSystem m_NetMail;

    /// <summary>
    /// Target of the last single-mail request; the success callbacks act on it, so it must stay
    /// unchanged until the server answers.
    /// </summary>
    private MailItemInfo m_Info = null;
    /// <summary>
    /// Batch flag: while true, delete and receive callbacks queue results and RefreshMailList skips
    /// its per-mail list rebuilds.
    /// </summary>
    private bool m_RunningSequence = false;

    /// <summary>
    /// True from Init until WaitForLoading ends; mails that arrive in this window are stored but
    /// raise no pop-up alerts.
    /// </summary>
    private bool m_NowMailListLoading = false;
    /// <summary>
    /// Remembered from ReadMail and passed to MailPopup.Open once the read succeeds.
    /// </summary>
    private bool m_ExistParent = false;

    /// <summary>
    /// Mails finished during a batch, waiting for EndDeleteAll or EndRecvAllItem to apply them.
    /// </summary>
    private List<MailItemInfo> m_CompleteMailList = new List<MailItemInfo>();
    /// <summary>
    /// Mails that arrive between PushMail and PullMail, replayed through ReceiveMail in arrival
    /// order.
    /// </summary>
    private List<MailItemInfo> m_CreatedItemList = new List<MailItemInfo>();

    private bool NowCreating = false;

    private bool m_inited = false;

    /// <summary>
    /// Polled by iSendMail_Array, which waits until other code sets it true and then resets it for
    /// the next recipient.
    /// </summary>
    public bool IsSuccess = false;
    public bool ExistFailSendMail = false;

    public int FailSendMailCount = 0;
    /// <summary>
    /// Pester mail whose item was sent, kept so SuccessEndPester can mark it received; 0 when none
    /// is pending.
    /// </summary>
    private long m_lastPesterMailIndex = 0L;

    public static MailManager Inst
    {
        get
        {
            return m_Inst;
        }
    }

    /// <summary>
    /// Reads m_mailSystem, so it can only be used after Init.
    /// </summary>
    public bool MailUIActive
    {
        get
        {
            return m_mailSystem.gameObject.activeSelf;
        }
    }

    /// <summary>
    /// Sums all three mailboxes and halves the total, truncating toward zero; for example, 101
    /// mails give 50.5, which becomes 50.
    /// </summary>
    public int GetMailFullPercent
    {
        get
        {
            int _mailCount = m_LetterList.Count + m_GiftList.Count + m_PesterList.Count;

            int _percent = (int)(_mailCount / 2.0f);

            return _percent;
        }
    }

    public bool IsInited { get { return m_inited; } }

    void Awake()
    {
        m_Inst = this;
        m_NetMail = new NetComponent_MailSystem();

        NowCreating = false;
    }

    /// <summary>
    /// Releases the network component; m_Inst keeps pointing at this destroyed instance.
    /// </summary>
    void OnDestroy()
    {
        m_NetMail.Dispose();
    }

    /// <summary>
    /// Order matters: MailListScript comes from _system and must be initialized before the list
    /// request goes out, and the loading flag is raised before the request so the first batch of
    /// mails raises no alerts.
    /// </summary>
    public void Init( MailSystem _system, MailPopup _popup, CoupleMailPopup _couplePopup )
    {
        m_inited = true;
        m_mailSystem = _system;
        MailListScript = _system.MailListScript;
        MailPopupScript = _popup;
        CoupleMailPopupScript = _couplePopup;

        MailListScript.Init( _popup );

        m_NowMailListLoading = true;
        m_NetMail.ReqMailList();
        StartCoroutine( WaitForLoading() );
    }

    public bool GetRunningSequence()
    {
        return m_RunningSequence;
    }

    /// <summary>
    /// Returns a copy, so callers can change the list without touching the dictionary; order
    /// follows the dictionary's enumeration.
    /// </summary>
    public List<MailItemInfo> GetLetterlist()
    {
        return new List<MailItemInfo>( m_LetterList.Values );
    }

    public List<MailItemInfo> GetGiftlist()
    {
        return new List<MailItemInfo>( m_GiftList.Values );
    }

    public List<MailItemInfo> GetPesterlist()
    {
        return new List<MailItemInfo>( m_PesterList.Values );
    }

    /// <summary>
    /// A gift counts as new until its item is received (IsGot); letters and pesters count as new
    /// until opened (IsOpened). Any other type returns false.
    /// </summary>
    public bool IsContainNewItem(eMailType _type)
    {
        switch ( _type )
        {
            case eMailType.Mail_Gift:
            case eMailType.Mail_Gift2:
            {
                var CheckList = m_GiftList.Values.GetEnumerator();
                while ( CheckList.MoveNext() )
                {
                    if ( CheckList.Current.IsGot == false ) // 편지든, 선물이든, 치근덕이든, 뭐든 하나라도 읽지 않은 메일이 있다면
                        return true;
                }
            }
            break;

            case eMailType.Mail_Letter:
            case eMailType.Mail_NoticeBreakup:
            case eMailType.Mail_SuggestBreakup:
            {
                var CheckList = m_LetterList.Values.GetEnumerator();
                while ( CheckList.MoveNext() )
                {
                    if ( CheckList.Current.IsOpened == false ) // 편지든, 선물이든, 치근덕이든, 뭐든 하나라도 읽지 않은 메일이 있다면
                        return true;
                }
            }
            break;

            case eMailType.Mail_Pester:
            {
                var CheckList = m_PesterList.Values.GetEnumerator();
                while ( CheckList.MoveNext() )
                {
                    if ( CheckList.Current.IsOpened == false ) // 편지든, 선물이든, 치근덕이든, 뭐든 하나라도 읽지 않은 메일이 있다면
                        return true;
                }
            }
            break;
        }

        return false;
    }

    public void SendMail( eMailType _mailType, string _userID, string _title, string _message, eItemType _itemType, int _itemID, DAY _day, PRICE_TYPE _priceType )
    {
        // Saves the recipient Base64-encoded under "Addressee" in PlayerPrefs before sending one
        // request.
        PlayerPrefs.SetString("Addressee",Helper.EncodingBase64(_userID));
        m_NetMail.ReqSendMail(_mailType, _userID, _title, _message, _itemType, _itemID, _day, _priceType );
    }

    /// <summary>
    /// Joins the recipients with '&amp;' for the "Addressee" preference; {"a","b","c"} gives
    /// "a&amp;b&amp;c", and an empty array gives an empty string. The sends themselves happen one
    /// by one in iSendMail_Array.
    /// </summary>
    public void SendMail( eMailType _mailType, string[] _userList, string _title, string _message, eItemType _itemType, int _itemID, DAY _day, PRICE_TYPE _priceType )
    {
        string userIds = string.Empty;
        int count = _userList.Length;
        for(int i = 0; i < count; ++i)
        {
            if( i == count - 1 )
            {
                userIds += _userList[i];
            }
            else
            {
                userIds += _userList[i] + "&";
            }
        }

        PlayerPrefs.SetString("Addressee",Helper.EncodingBase64(userIds));

        // The coroutine unpacks these by position, so the order and types must match the casts in
        // iSendMail_Array.
        object[] dataList = new object[8]{
                                            _mailType,
                                            _userList,
                                            _title,
                                            _message,
                                            _itemType,
                                            _itemID,
                                            _day,
                                            _priceType
                                        };

        StartCoroutine( iSendMail_Array(dataList) );
    }

    private IEnumerator iSendMail_Array(object[] dataList)
    {
        // Casting through int works because a boxed enum can be unboxed as its underlying int
        // type.
        eMailType mailType = (eMailType)((int)dataList[0]);
        string[] userList = (string[])dataList[1];
        string title = (string)dataList[2];
        string message = (string)dataList[3];

        eItemType itemType = (eItemType)((int)dataList[4]);
        int itemID = (int)dataList[5];
        DAY day = (DAY)((int)dataList[6]);
        PRICE_TYPE priceType = (PRICE_TYPE)((int)dataList[7]);

        // Puts the manager in batch mode for the whole send loop.
        StartSuccessiveSequence();

        int count = userList.Length;
        for(int i = 0; i < count; ++i)
        {
            // Recipients are sent one at a time; the next request goes out only after IsSuccess
            // has been set for the current one.
            m_NetMail.ReqSendMail(mailType, userList[i], title, message, itemType, itemID, day, priceType );

            while(!IsSuccess)
            {
                yield return Yielders.EndOfFrame;
            }

            NetLoading.Inst.EndLoadingImmediately();
            IsSuccess = false;
        }

        EndSuccessiveSequence();

        // If any send failed, the failure flags are reset and the popup stays open; otherwise the
        // popup is closed.
        if(ExistFailSendMail)
        {
            ExistFailSendMail = false;
            FailSendMailCount = 0;
        }
        else
            MailPopupScript.Close();

        NetLoading.Inst.EndLoadingImmediately();
    }

    /// <summary>
    /// The reply is handled in SuccessReadMail, which reads m_Info and m_ExistParent set here.
    /// </summary>
    public void ReadMail(MailItemInfo _info, bool _existParent)
    {
        SetInfo(_info);
        m_ExistParent = _existParent;
        m_NetMail.ReqReadMail(_info.MailUniqueID);
    }

    /// <summary>
    /// Sets m_Info so CompleteDelete can remove this mail from its dictionary when the server
    /// confirms.
    /// </summary>
    public void DeleteMail(MailItemInfo _info)
    {
        SetInfo(_info);
        m_NetMail.ReqDeleteMail(_info.MailUniqueID, true);
    }

    /// <summary>
    /// Leaves m_Info unchanged and passes false where the other overload passes true.
    /// </summary>
    public void DeleteMail(long _mailUniqueID)
    {
        m_NetMail.ReqDeleteMail(_mailUniqueID, false);
    }

    public void StartSuccessiveSequence()
    {
        m_RunningSequence = true;
    }

    public void EndSuccessiveSequence()
    {
        m_RunningSequence = false;
    }

    /// <summary>
    /// Applies the deletions queued during a batch. m_RunningSequence is still true here, so each
    /// Delete call skips its own refresh, and the list is rebuilt once at the end after the flag is
    /// cleared.
    /// </summary>
    public void EndDeleteAll()
    {
        int _count = m_CompleteMailList.Count;
        for(int i = 0; i < _count; ++i)
        {
            MailItemInfo _info = m_CompleteMailList[i];

            switch(_info.MailType)
            {
            case eMailType.Mail_Letter:
            case eMailType.Mail_NoticeBreakup:
            case eMailType.Mail_SuggestBreakup:
                DeleteLetter(_info.MailUniqueID);
                break;
            case eMailType.Mail_Gift:
            case eMailType.Mail_Gift2:
                DeleteGift(_info.MailUniqueID);
                break;
            case eMailType.Mail_Pester:
                DeletePester(_info.MailUniqueID);
                break;
            }

            MailAlert.Inst.CloseAlert(_info.MailUniqueID);
            NetLoading.Inst.EndLoadingImmediately();
        }

        m_CompleteMailList.Clear();

        EndSuccessiveSequence();

        MailListScript.RefreshList();
    }

    /// <summary>
    /// Applies the items received in a batch. Gifts are marked IsGot, and the inventories to
    /// refresh are collected in infoList; material, blueprint and coupon inventories are refreshed
    /// right away instead. Several mails of the same item type add the same entry more than once.
    /// </summary>
    public void EndRecvAllItem()
    {
        int _count = m_CompleteMailList.Count;

        List<USERINFO_TYPE> infoList = new List<USERINFO_TYPE>();
        for (int i = 0; i < _count; ++i)
        {
            MailItemInfo _info = m_CompleteMailList[i];

            switch (_info.MailType)
            {
                case eMailType.Mail_Gift:
                case eMailType.Mail_Gift2:
                    m_GiftList[_info.MailUniqueID].IsGot = true;
                    break;
            }

            switch (_info.ItemType)
            {
                case eItemType.Item_Parts:      infoList.Add(USERINFO_TYPE.PARTS_INVEN);         break;
                case eItemType.Item_Acce:       infoList.Add(USERINFO_TYPE.ACC_INVEN);           break;
                case eItemType.Item_Set:        infoList.Add(USERINFO_TYPE.SET_INVEN);           break;
                case eItemType.Item_Gene:       infoList.Add(USERINFO_TYPE.GENERAL_INVEN);      break;
                case eItemType.Item_Cash:
                case eItemType.Item_Gold:
                case eItemType.Item_Beat:
                case eItemType.Item_LuckyCoin:
                    infoList.Add(USERINFO_TYPE.CASH_INFO); break;
                case eItemType.Item_Material:   ItemManager.UpdateUserInfo(USERINFO_TYPE.MATERIAL_INVEN, true);        break;
                case eItemType.Item_Blueprint:  ItemManager.UpdateUserInfo(USERINFO_TYPE.BLUEPRINT_INVEN, true);        break;
                case eItemType.Item_Coupon:
                case eItemType.Item_Coupon_ALL: ItemManager.UpdateUserInfo(USERINFO_TYPE.DISCOUNT_COUPON, true);        break;
                case eItemType.Item_Exp:        infoList.Add(USERINFO_TYPE.BASE_INFO);            break;
            }

            MailAlert.Inst.CloseAlert(_info.MailUniqueID);
            NetLoading.Inst.EndLoadingImmediately();
        }
        m_CompleteMailList.Clear();

        // The batch flag is cleared before the list refresh and before the inventory refreshes
        // start.
        EndSuccessiveSequence();
        if (MailListScript != null)
            MailListScript.RefreshList();

        StartCoroutine(Co_WaitForRefreshInfoList(infoList));
    }
    /// <summary>
    /// Refreshes one inventory at a time, waiting on ItemManager.m_isNowUpdating before starting
    /// the next, with the loading indicator shown throughout.
    /// </summary>
    private System.Collections.IEnumerator Co_WaitForRefreshInfoList(List<USERINFO_TYPE> list)
    {
        NetLoading.Inst.StartLoading();
        int count = list.Count;
        for (int i = 0; i < count; ++i)
        {
            ItemManager.UpdateUserInfo(list[i], true);
            while (ItemManager.m_isNowUpdating)
                yield return null;
        }

        NetLoading.Inst.EndLoadingImmediately();
    }

    /// <summary>
    /// Subscribes the handler before showing the yes/no prompt; DeleteMailSequence removes itself
    /// on either answer, so each prompt fires it only once.
    /// </summary>
    public void ReserveDelete(MailItemInfo _info)
    {
        EventHub.Inst.OnYesOrNoSquence += DeleteMailSequence;
        UIManager.Inst.Popup_YesOrNo(TextEnum.Msg_Delete);

        SetInfo(_info);
    }

    /// <summary>
    /// If the popup is currently showing this same mail, it is told to switch to reply mode before
    /// the receive request is sent.
    /// </summary>
    public void ReceiveItem(MailItemInfo _info)
    {
        SetInfo(_info);
        if (MailPopupScript.gameObject.activeSelf && MailPopupScript.GetMailItemInfo() == _info)
            MailPopupScript.ReserveChangeReplyMail();
        m_NetMail.ReqReciveItem(_info.MailUniqueID);
    }

    /// <summary>
    /// Entry point for every incoming mail. It is dropped unless Init has run and the alert, quest
    /// and couple managers exist, and it is buffered while PushMail is active. Otherwise it is
    /// stored by type, and only a newly added, unopened mail turns on the mail notification and
    /// raises an alert.
    /// </summary>
    public void ReceiveMail(MailItemInfo _info)
    {
        if (MailAlert.Inst == null || QuestManager.Inst == null || CoupleManager.Inst == null || !m_inited)
            return;

        if (NowCreating)
        {
            KeepMail(_info);
            return;
        }

        // Stays false for invites and for mails whose ID was already stored, so replacing a stored
        // mail never alerts again.
        bool isSuccess = false; // 리스트에 추가 되었는지 판정
        switch (_info.MailType)
        {
            case eMailType.Mail_Gift:
            case eMailType.Mail_Gift2:
                isSuccess = AddGift(_info);
                break;
            case eMailType.Mail_Letter:
            case eMailType.Mail_NoticeBreakup:
            case eMailType.Mail_SuggestBreakup:
                isSuccess = AddLetter(_info);
                break;
            case eMailType.Mail_Pester:
                isSuccess = AddPester(_info);
                break;
            case eMailType.Mail_Invite:
                {
                    QuestManager.Inst.RecvInvite( _info );
                }
                break;
                
        }

        if (isSuccess && !_info.IsOpened)
        {
            UIManager.Inst.MailNotifyOn = true;
            EventHub.RefreshNew();

            // Alerts are shown only after the initial loading window has ended.
            if (!m_NowMailListLoading)
            {
                switch (_info.MailType)
                {
                    case eMailType.Mail_Gift:
                    case eMailType.Mail_Gift2:
                        MailAlert.Inst.AlertGift(_info.MailUniqueID, _info.Sender); break;
                    case eMailType.Mail_Letter:
                        MailAlert.Inst.AlertLetter(_info.MailUniqueID, _info.Sender); break;
                    case eMailType.Mail_Pester:
                        MailAlert.Inst.AlertPester(_info.MailUniqueID, _info.Sender); break;
                    // A breakup notice resets the player's own couple data and closes the couple
                    // UI if it is open; a breakup suggestion only asks the server for fresh couple
                    // data.
                    case eMailType.Mail_NoticeBreakup:
                        {
                            CoupleManager.Inst.InitOwnCoupleData();
                            if (UIManager.Inst.m_State == MenuState.COUPLE_UI)
                                UIManager.Inst.UIObj(UITYPE.COUPLE_UI).GetComponent<CoupleUI>().Close();
                            MailAlert.Inst.AlertBreakup(_info.MailUniqueID, _info.Sender);
                        }
                        break;
                    case eMailType.Mail_SuggestBreakup:
                        {
                            CoupleManager.Inst.ReqCoupleData(PlayerInfo.Inst.m_UID);
                            MailAlert.Inst.AlertBreakup(_info.MailUniqueID, _info.Sender);
                        }
                        break;
                }
            }
        }

        // Runs for every accepted mail, including invites and replaced duplicates.
        MailListScript.RefreshList();
    }

    /// <summary>
    /// Starts buffering incoming mails into m_CreatedItemList until PullMail is called.
    /// </summary>
    public void PushMail()
    {
        NowCreating = true;
    }

    public void PullMail()
    {
        // Cleared before the replay so ReceiveMail processes the buffered mails instead of
        // buffering them again.
        NowCreating = false;

        int _count = m_CreatedItemList.Count;
        for (int i = 0; i < _count; ++i)
        {
            ReceiveMail(m_CreatedItemList[i]);
        }
        m_CreatedItemList.Clear();
    }

    /// <summary>
    /// Returns true only for a new ID; an existing entry is replaced by the new object and false is
    /// returned. AddGift and AddPester follow the same rule.
    /// </summary>
    public bool AddLetter(MailItemInfo _info)
    {
        bool _result = false;

        if(!m_LetterList.ContainsKey(_info.MailUniqueID))
        {
            m_LetterList.Add(_info.MailUniqueID, _info);
            _result = true;
        }
        else
        {
            m_LetterList[_info.MailUniqueID] = _info;
        }

        return _result;
    }

    public bool AddGift(MailItemInfo _info)
    {
        bool _result = false;

        if(!m_GiftList.ContainsKey(_info.MailUniqueID))
        {
            m_GiftList.Add(_info.MailUniqueID, _info);
            _result = true;
        }
        else
        {
            m_GiftList[_info.MailUniqueID] = _info;
        }

        return _result;
    }

    public bool AddPester(MailItemInfo _info)
    {
        bool _result = false;

        if(!m_PesterList.ContainsKey(_info.MailUniqueID))
        {
            m_PesterList.Add(_info.MailUniqueID, _info);
            _result = true;
        }
        else
        {
            m_PesterList[_info.MailUniqueID] = _info;
        }

        return _result;
    }

    /// <summary>
    /// Server confirmation of a delete. In a batch, the mail is queued and the list script is told
    /// this step succeeded; otherwise it is removed from its dictionary and its alert is closed at
    /// once.
    /// </summary>
    public void CompleteDelete()
    {
        if(m_Info == null)
            return;

        if(m_RunningSequence)
        {
            m_CompleteMailList.Add(m_Info);
            MailListScript.m_IsSuccess = true;
        }
        else
        {
            switch(m_Info.MailType)
            {
            case eMailType.Mail_Letter:
            case eMailType.Mail_NoticeBreakup:
            case eMailType.Mail_SuggestBreakup:
                DeleteLetter(m_Info.MailUniqueID);
                break;
            case eMailType.Mail_Gift:
            case eMailType.Mail_Gift2:
                DeleteGift(m_Info.MailUniqueID);
                break;
            case eMailType.Mail_Pester:
                DeletePester(m_Info.MailUniqueID);
                break;
            }

            MailAlert.Inst.CloseAlert(m_Info.MailUniqueID);
        }
    }

    /// <summary>
    /// Only a batch reacts to a failed delete; a failed single delete changes nothing here.
    /// </summary>
    public void FailDelete()
    {
        if(m_RunningSequence)
        {
            MailListScript.FailDeleteSequence();
        }
    }

    /// <summary>
    /// Closes the mail's alert and opens the couple popup for breakup mails or the normal popup for
    /// all other types, then marks the stored copy as opened. Only letters and pesters get an item
    /// refresh in the list.
    /// </summary>
    public void SuccessReadMail()
    {
        MailAlert.Inst.CloseAlert(m_Info.MailUniqueID);
        switch ( m_Info.MailType)
        {
            case eMailType.Mail_SuggestBreakup:
                CoupleMailPopupScript.Open(1,m_Info);
                break;
            case eMailType.Mail_NoticeBreakup:
                CoupleMailPopupScript.Open(2,m_Info);
                break;
            default:
                MailPopupScript.Open(m_Info, m_ExistParent);
                break;
        }

        switch(m_Info.MailType)
        {
        case eMailType.Mail_Gift:
        case eMailType.Mail_Gift2:
            m_GiftList[m_Info.MailUniqueID].IsOpened = true;
            break;
        case eMailType.Mail_Letter:
        case eMailType.Mail_NoticeBreakup:
        case eMailType.Mail_SuggestBreakup:

            m_LetterList[m_Info.MailUniqueID].IsOpened = true;
            MailListScript.RefreshItem(m_Info);
            break;
        case eMailType.Mail_Pester:
            m_PesterList[m_Info.MailUniqueID].IsOpened = true;
            MailListScript.RefreshItem(m_Info);
            break;
        }
    }

    public void FailReceiveAllItem()
    {
        if(m_RunningSequence)
        {
            MailListScript.CancelRecvAllItemSequence();
        }
    }

    /// <summary>
    /// Each field the server returns is checked against m_Info, and every mismatch shows its own
    /// error message, but the receipt is still processed.
    /// </summary>
    public void SuccessReceiveItem(eItemType _itemType, int _itemID, DAY _dayType)
    {
        if(m_Info.ItemType != _itemType)
            UIManager.Inst.Popup_Message(TextEnum.Shop_Buy_Error_ItemType);
        if(m_Info.ItemID != _itemID)
            UIManager.Inst.Popup_Message(TextEnum.Shop_Buy_Error_ItemID);
        if(m_Info.DayType != _dayType)
            UIManager.Inst.Popup_Message(TextEnum.Shop_Buy_Error_Day);

        // In a batch, the result is only queued; EndRecvAllItem marks the mails and refreshes the
        // inventories later.
        if(m_RunningSequence)
        {
            m_CompleteMailList.Add(m_Info);
            MailListScript.m_IsSuccess = true;
        }
        else
        {
            switch(m_Info.MailType)
            {
            case eMailType.Mail_Gift:
            case eMailType.Mail_Gift2:
                m_GiftList[m_Info.MailUniqueID].IsGot = true;
                break;
            case eMailType.Mail_Letter:
                m_LetterList[m_Info.MailUniqueID].IsGot = true;
                break;
            case eMailType.Mail_Pester:
                m_PesterList[m_Info.MailUniqueID].IsGot = true;
                break;
            }

            MailListScript.RefreshItem(m_Info);

            // Refreshes the matching inventory and tells the shop about the item.
            StartCoroutine( iWaitForUpdateUserInfo() );
        }
    }

    /// <summary>
    /// Completes a pester started in SuccessSendPesterItem. The mail is marked received and the
    /// index reset only if the stored index is still in the pester list; the sound plays only in
    /// that case.
    /// </summary>
    public void SuccessEndPester()
    {
        MailPopupScript.Close();

        if(m_PesterList.ContainsKey(m_lastPesterMailIndex))
        {
            m_PesterList[m_lastPesterMailIndex].IsGot = true;

            m_lastPesterMailIndex = 0;

            SoundManager.Inst.PlaySE( eSoundEffect.SE_ItemBuy_02 );
        }

    }

    /// <summary>
    /// For inventory item types, waits for the refresh to finish before notifying the shop so the
    /// shop sees the updated inventory. Currency, coupon, quest and experience refreshes are
    /// started without waiting. Every path ends by raising YesOrNoSquence(true).
    /// </summary>
    private IEnumerator iWaitForUpdateUserInfo()
    {
        switch(m_Info.ItemType)
        {
        case eItemType.Item_Parts:
                ItemManager.UpdateUserInfo(USERINFO_TYPE.PARTS_INVEN,true);
            while (ItemManager.m_isNowUpdating)
                yield return Yielders.EndOfFrame;

            PurchasedItem(m_Info.ItemID, TABLE_TYPE.PARTS);
            break;

        case eItemType.Item_Acce:
                ItemManager.UpdateUserInfo(USERINFO_TYPE.ACC_INVEN,true);
            while (ItemManager.m_isNowUpdating)
                yield return Yielders.EndOfFrame;

            PurchasedItem(m_Info.ItemID, TABLE_TYPE.ACCESSORY);
            break;

        case eItemType.Item_Gene:
                ItemManager.UpdateUserInfo(USERINFO_TYPE.GENERAL_INVEN,true );
            while (ItemManager.m_isNowUpdating)
                yield return Yielders.EndOfFrame;

            PurchasedItem(m_Info.ItemID, TABLE_TYPE.GENERAL);
            break;

        case eItemType.Item_Set:
                ItemManager.UpdateUserInfo(USERINFO_TYPE.SET_INVEN,true );
                while (ItemManager.m_isNowUpdating)
                    yield return Yielders.EndOfFrame;

                PurchasedItem(m_Info.ItemID, TABLE_TYPE.SET);
                break;

        case eItemType.Item_Cash:
        case eItemType.Item_Gold:
        case eItemType.Item_Beat:
        case eItemType.Item_LuckyCoin:
                ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO, true);
            break;

        case eItemType.Item_Material:
                ItemManager.UpdateUserInfo(USERINFO_TYPE.MATERIAL_INVEN,true );
            while (ItemManager.m_isNowUpdating)
                yield return Yielders.EndOfFrame;

            PurchasedItem(m_Info.ItemID, TABLE_TYPE.MATERIAL);
            break;

        case eItemType.Item_Blueprint:
                ItemManager.UpdateUserInfo(USERINFO_TYPE.BLUEPRINT_INVEN,true );
            while (ItemManager.m_isNowUpdating)
                yield return Yielders.EndOfFrame;

            PurchasedItem(m_Info.ItemID, TABLE_TYPE.BLUEPRINT);
            break;

        case eItemType.Item_Coupon:
        {
                ItemManager.UpdateUserInfo(USERINFO_TYPE.DISCOUNT_COUPON, true);
        } break;
        case eItemType.Item_Coupon_ALL:
                ItemManager.UpdateUserInfo(USERINFO_TYPE.DISCOUNT_COUPON,true );
            break;

        case eItemType.Item_Quest:
                ItemManager.UpdateUserInfo(USERINFO_TYPE.QUEST_INVEN,true );
            break;

        case eItemType.Item_Exp:
                ItemManager.UpdateUserInfo(USERINFO_TYPE.BASE_INFO, true);
            break;
        }

        EventHub.YesOrNoSquence(true);
    }

    /// <summary>
    /// Remembers the mail before sending the end-pester request, so that SuccessEndPester can find
    /// it when the reply arrives.
    /// </summary>
    public void SuccessSendPesterItem(long _mailIndex)
    {
        m_lastPesterMailIndex = _mailIndex;

        m_NetMail.ReqEndPester(_mailIndex);

        ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO, true);
    }

    /// <summary>
    /// Does nothing if the ID is not stored; the list refresh is skipped while a batch runs.
    /// </summary>
    private void DeleteLetter(long _mailIndex)
    {
        if(m_LetterList.ContainsKey(_mailIndex))
        {
            m_LetterList.Remove(_mailIndex);

            RefreshMailList();
        }
    }

    private void DeleteGift(long _mailIndex)
    {
        if(m_GiftList.ContainsKey(_mailIndex))
        {
            m_GiftList.Remove(_mailIndex);

            RefreshMailList();
        }
    }

    private void DeletePester(long _mailIndex)
    {
        if(m_PesterList.ContainsKey(_mailIndex))
        {
            m_PesterList.Remove(_mailIndex);

            RefreshMailList();
        }
    }

    private void RefreshMailList()
    {
        if(!m_RunningSequence)
            MailListScript.RefreshList();
    }

    /// <summary>
    /// Only in the shop scene, and only if a ShopUI object is found, is the shop notified of the
    /// item.
    /// </summary>
    private void PurchasedItem(int _itemID, TABLE_TYPE _type)
    {
        if(SceneManager.NowScene == SCENE.SHOP)
        {
            ShopUI _shop = FindObjectOfType<ShopUI>();
            if(_shop != null)
                _shop.PurchasedItem(_itemID, _type);
        }
    }

    private void SetInfo(MailItemInfo _info)
    {
        m_Info = _info;
    }

    /// <summary>
    /// Unsubscribes first so the handler never runs twice. On "yes" it requests deletion of m_Info,
    /// set in ReserveDelete, and closes the popup; removal from the dictionary happens later in
    /// CompleteDelete.
    /// </summary>
    private void DeleteMailSequence(bool flag)
    {
        EventHub.Inst.OnYesOrNoSquence -= DeleteMailSequence;

        if (!flag)
            return;

        m_NetMail.ReqDeleteMail( m_Info.MailUniqueID,true );
        MailPopupScript.Close();
    }

    private void KeepMail(MailItemInfo _info)
    {
        m_CreatedItemList.Add(_info);
    }

    /// <summary>
    /// Waits a fixed five seconds rather than for a reply. Mails received during this time are
    /// stored without alerts, and the mail system is initialized only after the flag is cleared.
    /// </summary>
    private IEnumerator WaitForLoading()
    {
        yield return new WaitForSeconds(5.0f);

        m_NowMailListLoading = false;

        m_mailSystem.Init();
    }
}
