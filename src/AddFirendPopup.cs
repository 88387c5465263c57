/*
 * Works like the block popup but calls MSNManager.AddFriend. On failure it only logs and clears
 * the input, and the popup stays open for another try.
 */
using UnityEngine;

public class AddFirendPopup : Popup_Base
{
    private UIInput m_Input;
    #region function
    void Start()
    {
        m_Input = transform.GetComponentInChildren<UIInput>();
        EventHub.Inst.OnClosePopup += Close;
    }
    public void Confirm()
    {
        // The handler is subscribed on each Confirm, and SuccessSquence_Popup removes it again on
        // the first result.
        EventHub.Inst.OnSuccessSquence_Popup += SuccessSquence_Popup;
        MSNManager.Inst.AddFriend(m_Input.value);
    }
    private void SuccessSquence_Popup(bool _isSuccess)
    {
        EventHub.Inst.OnSuccessSquence_Popup -= SuccessSquence_Popup;
        if (_isSuccess)
        {
            Close();
        }
        else
        {
            DEBUG.Log("추가에 실패했습니다");
            m_Input.value = string.Empty;
        }
    }
    public void Cancel()
    {
        Close();
    }

    private void Close()
    {
        EventHub.Inst.OnClosePopup -= Close;
        UIManager.Inst.PopupClose(UITYPE.POPUP_ADDFRIEND);
    }
    #endregion
}
