/*
 * Shows one row of the observer list: a name, a gender or master tag, a download icon and an
 * action button, and it tracks the slot's SlotState. ObserverList fills it through Empty, SetInfo
 * and SetState. Clicks go back to ObserverList.Focus, and the action button calls
 * ObserverList.Lock or Kick depending on the state. The button sprites are recomputed from
 * m_NowState after every change and whenever EventHub reports a master change.
 */
using UnityEngine;



public class ObserverListItem : MonoBehaviour
{

    public UILabel m_NameLabel;
    public UISprite m_Gender;

    public PlayerSlot_DownIcon m_Down;

    public ObserverList m_List;

    public UIButton m_KickButton;

    /// <summary>
    /// Stays -1 until ObserverList assigns the row index; SetInfo then overwrites it with the
    /// user's own slot number.
    /// </summary>
    int SlotNum = -1;

    SlotState m_NowState = SlotState.Open;

    /// <summary>
    /// Zero means no user; DownloadMusic_Ani compares incoming ids against this.
    /// </summary>
    uint m_UID;

    void Awake()
    {
        EventHub.Inst.OnRefreshMaster += ChangeKickButton;
        EventHub.Inst.OnDownloadMusic_Ani += DownloadMusic_Ani;
    }

    void OnDestroy()
    {
        EventHub.Inst.OnRefreshMaster -= ChangeKickButton;
        EventHub.Inst.OnDownloadMusic_Ani -= DownloadMusic_Ani;
    }

    void OnClick()
    {
        Focus();
    }


    /// <summary>
    /// A Close state survives emptying, so a locked slot stays locked; any other state becomes
    /// Open.
    /// </summary>
    public void Empty()
    {
        m_Gender.spriteName = string.Empty;
        m_NameLabel.text = string.Empty;
        m_UID = 0;
        m_Down.SetUID(0);

        if (m_NowState != SlotState.Close)
        {
            m_NowState = SlotState.Open;
        }

        m_Down.Hide();
        // The grey tag replaces the blank name set above, so an empty slot shows grey.
        m_Gender.spriteName = "spactate_slot_tag_grey";
        ChangeKickButton();
    }


    public void SetSlotNum(int _slot)
    {
        SlotNum = _slot;
    }

    public void SetInfo(UserInfo _info)
    {
        SlotNum = _info.m_SlotNum;

        m_UID = _info.m_UID;
        m_Down.SetUID(m_UID);
        m_NameLabel.text = _info.NickName;
        m_NowState = SlotState.Open;
        // The master gets the master tag but still a Male or Female state, so the button treats
        // the slot as occupied.
        if (_info.m_isMaster)
        {
            m_Gender.spriteName = "spactate_slot_tag_master";
            if (_info.Gender == GENDER.MALE)
            {
                m_NowState = SlotState.Male;
            }
            else
            {
                m_NowState = SlotState.Female;
            }
        }
        else
        {
            if (_info.Gender == GENDER.MALE)
            {
                m_Gender.spriteName = "spactate_slot_tag_male";
                m_NowState = SlotState.Male;
            }
            else
            {
                m_Gender.spriteName = "spactate_slot_tag_female";
                m_NowState = SlotState.Female;
            }
        }


        // The icon animates only while the user's download is unfinished; later start and end
        // events arrive through DownloadMusic_Ani.
        if (_info.m_isDownComplete)
        {
            m_Down.Hide();
        }
        else
        {
            m_Down.DownStart();
        }

        ChangeKickButton();
    }

    void DownloadMusic_Ani(uint _uid, bool _isStart)
    {
        if (m_UID == _uid)
        {
            if (_isStart)
            {
                m_Down.DownStart();
            }
            else
            {
                m_Down.DownEnd();
            }
        }
    }

    public void Focus()
    {
        m_List.Focus(SlotNum);
    }


    public void SetState(SlotState _state)
    {
        m_NowState = _state;
        ChangeKickButton();
    }

    /// <summary>
    /// Only the room master can act. An Open slot is locked, a Close slot is unlocked, and an
    /// occupied slot is kicked unless it is the master's own. In ROOM_PUNCHING mode, lock and
    /// unlock show an error popup instead.
    /// </summary>
    public void KickButton()
    {
        if (Waitingroom_State.Inst.IsMaster)
        {
            switch (m_NowState)
            {
                case SlotState.Open:
                    if (Waitingroom_State.Inst.m_SelectMode == GAMEMODE.ROOM_PUNCHING)
                    {
                        UIManager.Inst.Popup_Message(TextEnum.Error_CannotUseAtEvent);
                        break;
                    }
                    m_List.Lock(true, SlotNum);
                    break;

                case SlotState.Male:
                case SlotState.Female:
                case SlotState.Common:
                    if (m_UID == PlayerInfo.Inst.m_UID)
                        break;
                    m_List.Kick(SlotNum);
                    break;

                case SlotState.Close:
                    if (Waitingroom_State.Inst.m_SelectMode == GAMEMODE.ROOM_PUNCHING)
                    {
                        UIManager.Inst.Popup_Message(TextEnum.Error_CannotUseAtEvent);
                        break;
                    }
                    m_List.Lock(false, SlotNum);
                    break;
            }
        }
    }


    public void SlotLock(bool _lock)
    {
        if (_lock)
        {
            m_NowState = SlotState.Close;
        }
        else
        {
            m_NowState = SlotState.Open;
        }
        ChangeKickButton();
    }

    /// <summary>
    /// Open and locked slots look the same to everyone, while occupied slots show the kick sprites
    /// only to the master and blank sprites to others.
    /// </summary>
    void ChangeKickButton()
    {
        switch (m_NowState)
        {
            case SlotState.Open:
                m_KickButton.normalSprite = "spactate_slot_btn_unlock";
                m_KickButton.pressedSprite = "spactate_slot_btn_unlock_click";
                break;

            case SlotState.Close:
                m_KickButton.normalSprite = "spactate_slot_btn_locked";
                m_KickButton.pressedSprite = "spactate_slot_btn_locked_click";
                break;

            case SlotState.Male:
            case SlotState.Female:
            case SlotState.Common:
                if (Waitingroom_State.Inst.IsMaster)
                {
                    m_KickButton.normalSprite = "spectate_slot_btn_out";
                    m_KickButton.pressedSprite = "spectate_slot_btn_out_click";
                }
                else
                {
                    m_KickButton.normalSprite = string.Empty;
                    m_KickButton.pressedSprite = string.Empty;
                }
                break;

        }
    }
}
