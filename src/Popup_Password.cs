/*
 * Password entry for secret rooms. The caller sets the room number and can set the skip-leave
 * flag. Confirm rejects blank input, locks itself, fires ConfirmCallback, and adds a new
 * NetScenario_EnterRoom to this object to enter with the typed password. The result comes back
 * through Success or Failure, which forward to the optional callbacks, and Failure also unlocks
 * Confirm. Cancel is also hooked to the global close event; it fires CancelCallback and closes the
 * popup.
 */
using System;
using UnityEngine;
/// <summary>
/// 비밀 방 진입 비밀번호 입력용
/// </summary>
public class Popup_Password : MonoBehaviour
{
    #region delegate
    public delegate void Callback();
    #endregion
    #region member Variable

    public Callback SuccessCallback { get; set; }
    public Callback FailureCallback { get; set; }
    public Callback CancelCallback { get; set; }
    //확인버튼 눌렀을 때 먼저 호출
    public Callback ConfirmCallback { get; set; }
    #endregion
    #region CallBack function
    public virtual void Success()
    {
        if (SuccessCallback != null)
        {
            SuccessCallback();
        }
    }

    public virtual void Failure()
    {
        if (FailureCallback != null)
        {
            FailureCallback();
        }
        // Unlocking lets the user try another password.
        m_isEnable = true;
    }

    public virtual void CancelCall()
    {
        if (CancelCallback != null)
        {
            CancelCallback();
        }
    }

    public virtual void ConfirmCall()
    {
        if (ConfirmCallback != null)
        {
            ConfirmCallback();
        }
    }
    #endregion


    private UIInput m_Input;

    private int m_RoomNum;
    private bool m_LeaveSkip;
    /// <summary>
    /// True while no entry request is pending.
    /// </summary>
    private bool m_isEnable = true;
    #region monobehaviour
    void Awake()
    {
        m_Input = GetComponentInChildren<UIInput>();
        EventHub.Inst.OnClosePopup += Cancel;
    }
    void OnDestroy()
    {
        EventHub.Inst.OnClosePopup -= Cancel;
    }
    #endregion

    #region function
    public void SetRoomNum(int _roomNum)
    {
        m_RoomNum = _roomNum;
    }
    public void SetSkipLeave(bool _isSkip)
    {
        m_LeaveSkip = _isSkip;
    }
    public void Confirm()
    {
        if (!m_isEnable)
        {
            return;
        }
        string str = m_Input.value;
        // Whitespace-only input counts as empty, but the untrimmed value is what gets passed on.
        if (str.Trim() == string.Empty)
        {
            UIManager.Inst.Popup_Message(TextEnum.EnterRoom_Error_7);
            m_Input.value = string.Empty;
            return;
        }
        m_isEnable = false;
        ConfirmCall();
        
        // A new component is added on each accepted Confirm. The lock set above stops another one
        // being added until Failure lifts it.
        NetScenario_EnterRoom er = gameObject.AddComponent<NetScenario_EnterRoom>();
        er.SuccessCallback += Success;
        er.FailureCallback += Failure;
        ENTER_TYPE entertype = ENTER_TYPE.PLAYER;
        // Entry defaults to PLAYER and becomes OBSERVER only when the room list knows the room and
        // the room allows only observers.
        RoomListUI manager = FindObjectOfType<RoomListUI>();
        if (manager != null)
        {
            RoomInfo info = manager.GetRoomInfo(m_RoomNum);
            if (info != null)
            {
                if (info.Entryable)
                {
                    entertype = ENTER_TYPE.PLAYER;
                }
                else if (info.Entryable_Observer)
                {
                    entertype = ENTER_TYPE.OBSERVER;
                }
            }
        }
        // With m_LeaveSkip set, EnterRoom is called directly instead of SetRoom.
        if (m_LeaveSkip)
        {
            er.EnterRoom(m_RoomNum, str, entertype, true, true);
        }
        else
        {
            er.SetRoom(m_RoomNum, str, entertype, true, true, GAMEMODE.NONE);
        }
    }
    public void Cancel()
    {
        CancelCall();
        UIManager.Inst.PopupClose(UITYPE.POPUP_PASSWORD);
    }
    #endregion
}
