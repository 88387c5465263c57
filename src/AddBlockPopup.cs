/*
 * Popup that passes the typed name to MSNManager.AddBlock and waits for one OnSuccessSquence_Popup
 * result. On success it closes; on failure it shows an error message and clears the input. Close
 * also drops the global OnClosePopup hook that Start registers.
 */
using UnityEngine;

public class AddBlockPopup : Popup_Base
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
        // The handler is subscribed just before the request so the result reaches this popup, and
        // it removes itself after one call.
        EventHub.Inst.OnSuccessSquence_Popup += SuccessSquence_Popup;
        MSNManager.Inst.AddBlock(m_Input.value);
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
            DEBUG.Log("차단에 실패했습니다");
            UIManager.Inst.Popup_Message(TextEnum.Popup_MSN_Error_AddBLock);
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
        UIManager.Inst.PopupClose(UITYPE.POPUP_ADDBLOCK);
    }
    #endregion
}
