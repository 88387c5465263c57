/*
 * Runs a slide-in panel for a waiting room's observers: a slot list, a rendered view of the
 * selected user, a name banner and a button to switch between player and observer. Open and Close
 * play m_Tween forward or back. TweenFinish then checks m_isOpen and either fills the list through
 * SlideIn or deactivates the object through FadeOut. Observer data comes from
 * Waitingroom_State.Inst.m_ObserverDic, which Set re-keys by slot number, and is refreshed on
 * EventHub's OnUpdateObserver. ObserverList calls back SelectChar and RemoveChar as focus moves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObserverUI : MonoBehaviour
{
    UserInfo_Room m_UserInfoRoom;

    public GameObject m_SubMenu;
    public GameObject m_CordiButton;
    public CharacterWindowUI_Slide m_CharWin;
    public TweenPosition m_NameTween;
    public TweenPosition m_Tween;
    public UILabel m_NameLabel;
    public ObserverList m_List;
    public UIButton m_AlterButton;

    /// <summary>
    /// The user currently shown; OpenUserTooltip reads it, and Set clears the view when this user
    /// is no longer an observer.
    /// </summary>
    UserInfo m_UserInfo;

    bool m_isOpen;
    /// <summary>
    /// True while no user is shown, which makes OpenUserTooltip do nothing.
    /// </summary>
    bool m_isEmpty = true;

    /// <summary>
    /// Observers keyed by slot number, handed to ObserverList.SetInfo.
    /// </summary>
    Dictionary<int, UserInfo> m_ObserverList = new Dictionary<int, UserInfo>();

    void Awake()
    {
        // The submenu starts hidden; SlideIn shows it, SlideOut hides it, and OnDestroy destroys
        // it explicitly.
        NGUITools.SetActive(m_SubMenu, false);
        CustomFunction.MoveUpperUIRoot(m_SubMenu.transform, true, Vector3.zero);

        m_UserInfoRoom = GameObject.FindObjectOfType<UserInfo_Room>();

        // Creates eight rows numbered 0 to 7.
        m_List.SetItemCount(8);

        EventHub.Inst.OnUpdateObserver += OnUpdateObserver;
    }

    void OnDestroy()
    {
        Destroy(m_SubMenu);
        EventHub.Inst.OnUpdateObserver -= OnUpdateObserver;
    }

    public void Open()
    {
        CancelInvoke("FadeOut");
        EventHub.OpenHalfPopup(true);

        m_Tween.PlayForward();
        UIManager.Inst.m_State = MenuState.OBSERVERUI;
        m_CharWin.SetCam(true);

        NGUITools.SetActive(this.gameObject, true);

        m_isOpen = true;

        EventHub.FullSlideMenu(true);
    }

    public void Close()
    {
        CancelInvoke("SlideIn");

        EventHub.OpenHalfPopup(false);
        m_Tween.PlayReverse();
        UIManager.Inst.m_State = MenuState.NONE;
        m_CharWin.SetCam(false);
        Reset();

        m_isOpen = false;

        EventHub.FullSlideMenu(false);

        // Hides the submenu at once and returns the name banner to its start while the panel
        // tweens out.
        SlideOut();

    }



    public void TweenFinish()
    {
        if (m_isOpen)
        {
            SlideIn();
        }
        else
        {
            FadeOut();
        }
    }

    void SlideIn()
    {
        Dictionary<uint, UserInfo> dic = Waitingroom_State.Inst.m_ObserverDic;
        // Set must rebuild m_ObserverList before SetInfo reads it. SetState runs first so that
        // Empty, which keeps Close, leaves locked slots locked while occupied rows take their
        // user's state.
        Set(dic);
        m_List.SetState(Waitingroom_State.Inst.m_ListObserverState);
        m_List.SetInfo(m_ObserverList);
        m_List.Focus(0);

        CancelInvoke("EndNameSlide");

        NGUITools.SetActive(m_SubMenu, true);
        m_NameTween.ResetToBeginning();
        m_NameTween.PlayForward();

        // Snaps the banner to its end 0.1 s after the tween's duration and sets the switch
        // button's sprites there.
        Invoke("EndNameSlide", m_NameTween.duration + 0.1f);
    }

    void SlideOut()
    {

        CancelInvoke("EndNameSlide");
        NGUITools.SetActive(m_SubMenu, false);
        m_NameTween.transform.localPosition = m_NameTween.from;
    }

    void EndNameSlide()
    {
        m_NameTween.transform.localPosition = m_NameTween.to;

        if (Waitingroom_State.Inst.IsPlayerObserver)
        {
            m_AlterButton.normalSprite = "spectate_btn_joingame";
            m_AlterButton.pressedSprite = "spectate_btn_joingame_click";
        }
        else
        {
            m_AlterButton.normalSprite = "spectate_btn_spectate";
            m_AlterButton.pressedSprite = "spectate_btn_spectate_click";
        }

    }


    void FadeOut()
    {
        NGUITools.SetActive(this.gameObject, false);
    }

    void Reset()
    {
        m_CharWin.Remove(true);
    }

    /// <summary>
    /// Shows loading and opens the popup; the coroutine then waits frame by frame until the popup
    /// has loaded before filling it with the current user.
    /// </summary>
    public void OpenUserTooltip()
    {
        if (m_isEmpty)
            return;

        NetLoading.Inst.StartLoading();

        UIManager.Inst.PopupUI(UITYPE.POPUP_USERTOOLTIP);

        StartCoroutine(InitUserTooltip());
    }

    IEnumerator InitUserTooltip()
    {
        while (!UIManager.Inst.Loaded(UITYPE.POPUP_USERTOOLTIP))
            yield return Yielders.EndOfFrame;

        UserTooltipPopup usertooltip = UIManager.Inst.UIObj(UITYPE.POPUP_USERTOOLTIP).GetComponent<UserTooltipPopup>();
        usertooltip.Init(m_UserInfo.NickName, m_UserInfo.m_UID);

        NetLoading.Inst.EndLoadingImmediately();
    }


    public void SelectChar(UserInfo _SelectChar)
    {
        m_isEmpty = false;
        m_UserInfo = _SelectChar;
        m_NameLabel.text = _SelectChar.NickName;
        m_CharWin.Rendering(_SelectChar.GetFigureChar(), true);
    }



    public void RemoveChar()
    {
        m_isEmpty = true;
        m_CharWin.Remove();
        m_NameLabel.text = string.Empty;
    }

    /// <summary>
    /// An observer joins as a player only if Entryable. A player first leaves the VIP slot and any
    /// dual ride, then becomes an observer only if Entryable_Observer; otherwise an error popup
    /// appears.
    /// </summary>
    public void AlterRoom()
    {
        if (Waitingroom_State.Inst.IsPlayerObserver)
        {
            if (Waitingroom_State.Inst.Entryable)
            {
                m_UserInfoRoom.ChangeAlterRoom(ENTER_TYPE.PLAYER);
            }
            else
            {
                UIManager.Inst.Popup_Message(TextEnum.Popup_Error_ObserverToAlter02);
                return;
            }

        }
        else
        {
            if (Waitingroom_State.Inst.Entryable_Observer)
            {
                PlayerInfo.Inst.OutMyVIPSlot();
                if(PlayerInfo.Inst.m_isDualRide == true)
                {
                    EmotionManager.Inst.SendDualRide_Unload();
                }
                m_UserInfoRoom.ChangeAlterRoom(ENTER_TYPE.OBSERVER);
            }
            else
            {
                UIManager.Inst.Popup_Message(TextEnum.Popup_Error_ObserverToAlter01);
                return;
            }
        }
    }

    void OnUpdateObserver()
    {
        Dictionary<uint, UserInfo> dic = Waitingroom_State.Inst.m_ObserverDic;
        Set(dic);

        m_List.SetInfo(m_ObserverList);
        if (Waitingroom_State.Inst.IsPlayerObserver)
        {
            m_AlterButton.normalSprite = "spectate_btn_joingame";
            m_AlterButton.pressedSprite = "spectate_btn_joingame_click";
        }
        else
        {
            m_AlterButton.normalSprite = "spectate_btn_spectate";
            m_AlterButton.pressedSprite = "spectate_btn_spectate_click";
        }
    }

    /// <summary>
    /// Clears the view if the shown user has left. When two users share a slot number, the first
    /// one enumerated is kept and later ones are logged with a stack trace and skipped.
    /// </summary>
    void Set(Dictionary<uint, UserInfo> _dic)
    {
        m_ObserverList.Clear();

        if (m_UserInfo != null)
        {
            if (_dic.ContainsKey(m_UserInfo.m_UID) == false)
            {
                RemoveChar();
            }
        }

        if (_dic.Count != 0)
        {
            foreach (var item in _dic)
            {
                if (m_ObserverList.ContainsKey(item.Value.m_SlotNum))
                {
                    Debug.LogError(System.Environment.StackTrace);
                    continue;
                }
                else
                {
                    m_ObserverList.Add(item.Value.m_SlotNum, item.Value);
                }
            }
        }
    }
}
