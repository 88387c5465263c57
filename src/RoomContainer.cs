/*
 * Holds two Room rows and one menu slot for a list entry. SetInfo shows one or two rows and SetOff
 * shows none, while the menu setters hide row 0 and reparent a shared menu from RoomListUI into
 * this container. The SetInfo and SetOff methods hide any attached menu and forget it, so only one
 * menu reference is kept at a time.
 */
using UnityEngine;

public class RoomContainer : MonoBehaviour {

    public RoomListUI RoomListUI;

    /// <summary>
    /// Filled in Awake from child Room components, and every method indexes 0 and 1, so at least
    /// two are needed.
    /// </summary>
    public Room[]   m_Room;                     //두개 생성

    GameObject      m_QuickMenu;
    /// <summary>
    /// Also holds the meeting-room menu, because SetMeetingRoomMenu and SetRotationModeMenu both
    /// store into this field.
    /// </summary>
    GameObject      m_RotationMenu;             //클래식 모드와 대전모드 버튼이 있는 메뉴

    void Awake() {
        // GetComponentsInChildren skips inactive objects by default, so both rows must be active
        // when Awake runs.
        m_Room = GetComponentsInChildren<Room>();
    }

    public void SetInfo(RoomInfo _first,RoomInfo _second) {
        if (!m_Room[0].gameObject.activeSelf)
        {
            NGUITools.SetActive(m_Room[0].gameObject, true);
        }
        m_Room[0].SetInfo(_first);
        if (!m_Room[1].gameObject.activeSelf)
        {
            NGUITools.SetActive(m_Room[1].gameObject, true);
        }
        m_Room[1].SetInfo(_second);

        // The menu is deactivated before its reference is dropped, so it does not stay visible in
        // this container once rooms are shown again.
        if (m_QuickMenu != null) {
            NGUITools.SetActive(m_QuickMenu, false);
            m_QuickMenu = null;
        }
        if (m_RotationMenu != null)
        {
            NGUITools.SetActive(m_RotationMenu, false);
            m_RotationMenu = null;
        }
    }

    public void SetInfo(RoomInfo _first)
    {
        if (!m_Room[0].gameObject.activeSelf)
        {
            NGUITools.SetActive(m_Room[0].gameObject, true);
        }
        m_Room[0].SetInfo(_first);
        // With a single room the second row is hidden, so data from an earlier call does not stay
        // on screen.
        if (m_Room[1].gameObject.activeSelf)
        {
            NGUITools.SetActive(m_Room[1].gameObject, false);
        }

        if (m_QuickMenu != null)
        {
            NGUITools.SetActive(m_QuickMenu, false);
            m_QuickMenu = null;
        }
        if (m_RotationMenu != null)
        {
            NGUITools.SetActive(m_RotationMenu, false);
            m_RotationMenu = null;
        }
    }

    public void SetOff()
    {
        if (m_Room[0].gameObject.activeSelf)
        {
            NGUITools.SetActive(m_Room[0].gameObject, false);
        }
        if (m_Room[1].gameObject.activeSelf)
        {
            NGUITools.SetActive(m_Room[1].gameObject, false);
        }

        if (m_QuickMenu != null)
        {
            NGUITools.SetActive(m_QuickMenu, false);
            m_QuickMenu = null;
        }
        if (m_RotationMenu != null)
        {
            NGUITools.SetActive(m_RotationMenu, false);
            m_RotationMenu = null;
        }
    }

    //퀵 메뉴를 콘테니어에 자식으로 달아준다.
    public void SetQuickMenu()
    {
        if (m_Room[0].gameObject.activeSelf)
        {
            NGUITools.SetActive(m_Room[0].gameObject, false);
        }
        if (m_Room[1].gameObject.activeSelf)
        {
            NGUITools.SetActive(m_Room[1].gameObject, false);
        }
        // The quick menu is one object shared through RoomListUI, so changing its parent moves it
        // out of any container that held it before, and the position (420,-193,0) is local to this
        // container.
        m_QuickMenu = RoomListUI.QuickMenuList;
        m_QuickMenu.transform.parent = transform;
        m_QuickMenu.transform.localPosition = new Vector3(420, -193, 0);
        NGUITools.AddChild(m_QuickMenu);
        NGUITools.SetActive(m_QuickMenu, true);
    }

    //대전 모드 메뉴를 콘테니어에 자식으로 달아준다.
    public void SetMeetingRoomMenu(RoomInfo info)
    {
        if (m_Room[0].gameObject.activeSelf)
        {
            NGUITools.SetActive(m_Room[0].gameObject, false);
        }

        // A null info hides the second row so the menu appears alone, and otherwise row 1 shows
        // that room beside the menu.
        if(info == null)
        {
            NGUITools.SetActive(m_Room[1].gameObject, false);
        }
        else
        {   
            m_Room[1].SetInfo(info);
            NGUITools.SetActive(m_Room[1].gameObject, true);
        }

        m_RotationMenu = RoomListUI.MeetingRoomMenu;
        m_RotationMenu.transform.parent = transform;
        m_RotationMenu.transform.localPosition = new Vector3(420, -193, 0);
        NGUITools.SetActive(m_RotationMenu, true);
    }

    //클래식 모드 관련 메뉴를 콘테니어에 자식으로 달아준다.
    public void SetRotationModeMenu(RoomInfo info)
    {
        if (m_Room[0].gameObject.activeSelf)
        {
            NGUITools.SetActive(m_Room[0].gameObject, false);
        }

        if (info == null)
        {
            NGUITools.SetActive(m_Room[1].gameObject, false);
        }
        else
        {   
            m_Room[1].SetInfo(info);
            NGUITools.SetActive(m_Room[1].gameObject, true);
        }

        m_RotationMenu = RoomListUI.RotationMenu;
        m_RotationMenu.transform.parent = transform;
        m_RotationMenu.transform.localPosition = new Vector3(420,-193,0);
        NGUITools.SetActive(m_RotationMenu,true);
    }

}
