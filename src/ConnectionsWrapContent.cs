/*
 * Defines the selection contract that ConnectionsUser rows call, plus two wrap lists that fill
 * rows from an array of user names. ConnectionsWrapMail keeps up to five selected names and pushes
 * the whole array to MailPopup on each change. ConnectionsWrapShop keeps one selected name and
 * reports it to MailPopup_Shop. Both turn a row's realIndex into an array index by negating it and
 * deactivate rows past the end of the array. Their SetUserList methods set minIndex, enable
 * scrolling only for more than five users, and call Reset.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rows call CheckSelectedUserIsFull before selecting, and call SelectUser or UnselectUser after
/// flipping their own flag.
/// </summary>
public abstract class ConnectionsWrapInterface : CustomWrap {

    public abstract bool CheckSelectedUserIsFull();

    public abstract void SelectUser(string userName);

    public abstract void UnselectUser(string userName);

    public abstract void UnselectAll();
}

public class ConnectionsWrapMail : ConnectionsWrapInterface {

    private string[] m_userList;
    private MailPopup m_mailPopup;
    private ConnectionsUser[] m_objectList;

    /// <summary>
    /// Number of visible rows; a list no longer than this has scrolling disabled.
    /// </summary>
    private int m_ItemCount = 5;
    List<string> m_selectedUserList = new List<string>();

    protected override void Awake() {
        base.Awake();
        m_mailPopup = GetComponentInParent<MailPopup>();
        m_objectList = GetComponentsInChildren<ConnectionsUser>();
    }

    protected override void InitItem(GameObject go, int wrapIndex, int realIndex) {
        // Rows run downward from zero, so realIndex 0, -1 and -2 map to array entries 0, 1 and 2.
        int index = -realIndex;

        if (m_userList == null)
            return;
        // Rows past the last user are deactivated instead of being filled.
        if (m_userList.Length > index) {
            string userName = m_userList[index];
            go.GetComponent<ConnectionsUser>().SetUser(userName, m_selectedUserList.Contains(userName));
        }
        else {
            go.GetComponent<ConnectionsUser>().SetOff();
        }
    }

    /// <summary>
    /// 받는 사람 리스트 설정
    /// </summary>
    public void SetUserList(string[] userList) {
        m_selectedUserList.Clear();

        m_userList = userList;

        // minIndex is the lowest row index the wrap may reach. With 8 users, activeMin is -7,
        // which is below -5, so minIndex becomes -7. With 3 users, activeMin is -2, so minIndex
        // stays at -5.
        int activeMin = -m_userList.Length;
        activeMin += 1;
        if (activeMin > -m_ItemCount) {
            minIndex = -m_ItemCount;
        }
        else {
            minIndex = activeMin;
        }

        // mScroll is cached here if it has not been yet, because it is used just below.
        if (mScroll == null) {
            CacheScrollView();
        }
        if (m_userList != null && m_userList.Length > m_ItemCount) {
            mScroll.enabled = true;
        }
        else {
            mScroll.enabled = false;
        }
        Reset();
    }

    /// <summary>
    /// 받는 사람과 선택된 유저 리스트 설정
    /// </summary>
    public void SetUserList(string[] userList, string[] selectedUserList) {
        // Preselected names are copied in without the five-name cap that SelectUser applies.
        m_selectedUserList.Clear();

        for (int i = 0; i < selectedUserList.Length; ++i)
            m_selectedUserList.Add(selectedUserList[i]);

        m_userList = userList;
        
        int activeMin = -m_userList.Length;
        activeMin += 1;
        if (activeMin > -m_ItemCount) {
            minIndex = -m_ItemCount;
        }
        else {
            minIndex = activeMin;
        }

        if (mScroll == null) {
            CacheScrollView();
        }
        if (m_userList != null && m_userList.Length > m_ItemCount) {
            mScroll.enabled = true;
        }
        else {
            mScroll.enabled = false;
        }
        Reset();
    }

    /////////////////////////////////////////////////
    // 인터페이스 
    /////////////////////////////////////////////////
    public override bool CheckSelectedUserIsFull() {
        // The cap of five is fixed here and in SelectUser, separately from m_ItemCount.
        return (m_selectedUserList.Count >= 5) ? true : false;
    }

    public override void SelectUser(string userName) {
        // A name offered when five are already held is dropped, and the popup is not notified.
        if (m_selectedUserList.Count == 5) {
            return;
        }
        m_selectedUserList.Add(userName);
        // The popup always receives the complete current selection, not just the change.
        m_mailPopup.SetSelectedUserInfo(m_selectedUserList.ToArray());
    }

    public override void UnselectUser(string userName) {
        m_selectedUserList.Remove(userName);
        m_mailPopup.SetSelectedUserInfo(m_selectedUserList.ToArray());
    }

    public override void UnselectAll() {
        // Clears the selection and every cached row's mark, without notifying m_mailPopup.
        m_selectedUserList.Clear();
        for (int i = 0; i < m_objectList.Length; ++i) {
            m_objectList[i].Uncheck();
        }
    }
}


public class ConnectionsWrapShop : ConnectionsWrapInterface {

    private string[] m_userList;
    private MailPopup_Shop m_mailPopupShop;
    private ConnectionsUser[] m_objectList;

    private int m_ItemCount = 5;
    private string m_selectedUser = string.Empty;

    protected override void Awake() {
        base.Awake();
        m_mailPopupShop = GetComponentInParent<MailPopup_Shop>();
        m_objectList = GetComponentsInChildren<ConnectionsUser>();
    }

    protected override void InitItem(GameObject go, int wrapIndex, int realIndex) {
        int index = -realIndex;

        if (m_userList == null)
            return;
        if (m_userList.Length > index) {
            string userName = m_userList[index];
            // A row is checked only when its name equals the single stored selection.
            go.GetComponent<ConnectionsUser>().SetUser(userName, m_selectedUser == userName);
        }
        else {
            go.GetComponent<ConnectionsUser>().SetOff();
        }
    }

    public void SetUserList(string[] userList) {
        // Loading a new list discards the previous selection.
        m_selectedUser = string.Empty;

        m_userList = userList;

        int activeMin = -m_userList.Length;
        activeMin += 1;
        if (activeMin > -m_ItemCount) {
            minIndex = -m_ItemCount;
        }
        else {
            minIndex = activeMin;
        }

        if (mScroll == null) {
            CacheScrollView();
        }
        if (m_userList != null && m_userList.Length > m_ItemCount) {
            mScroll.enabled = true;
        }
        else {
            mScroll.enabled = false;
        }
        Reset();
    }

    public void SetUserList(string[] userList, string selectedUser) {        
        // The given selection is stored as is, whether or not it appears in userList.
        m_selectedUser = selectedUser;

        m_userList = userList;

        int activeMin = -m_userList.Length;
        activeMin += 1;
        if (activeMin > -m_ItemCount) {
            minIndex = -m_ItemCount;
        }
        else {
            minIndex = activeMin;
        }

        if (mScroll == null) {
            CacheScrollView();
        }
        if (m_userList != null && m_userList.Length > m_ItemCount) {
            mScroll.enabled = true;
        }
        else {
            mScroll.enabled = false;
        }
        Reset();
    }

    /////////////////////////////////////////////////
    // 인터페이스 
    /////////////////////////////////////////////////
    public override bool CheckSelectedUserIsFull() {
        // A single-choice list is never full, because SelectUser replaces the previous choice.
        return false;
    }

    public override void SelectUser(string userName) {
        //  이전에 선택한 유저가 이미 선택중이라면 해제해준다
        if (m_selectedUser != string.Empty) {
            // Clears every other row's check mark before the new selection; the clicked row sets its
            // own mark after this returns.
            for (int i = 0; i < m_objectList.Length; ++i) {
                if (m_objectList[i].UserName.text != userName)
                    m_objectList[i].Uncheck();
            }
        }

        // The new name replaces the old one, and the shop popup is told immediately.
        m_selectedUser = userName;
        m_mailPopupShop.SetSelectedUserInfo(m_selectedUser);
    }

    public override void UnselectUser(string userName) {
        // Any deselection clears the choice, unchecks every cached row and reports an empty name
        // to the shop popup.
        m_selectedUser = string.Empty;

        for (int i = 0; i < m_objectList.Length; ++i) {
            m_objectList[i].Uncheck();
        }

        m_mailPopupShop.SetSelectedUserInfo(string.Empty);
    }

    public override void UnselectAll() {
        m_selectedUser = string.Empty;
        for (int i = 0; i < m_objectList.Length; ++i) {
            m_objectList[i].Uncheck();
        }
    }
}
