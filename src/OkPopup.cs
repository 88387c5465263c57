/*
 * Single-button message box. SetText fills the label and registers Close on the global close hook.
 * Close fires EventHub.Squence_PopupOK, unregisters, closes the POPUP_OK UI and runs OkAction once
 * before clearing it. Awake finds the label and the button by child name.
 */
using System;
using UnityEngine;

public class OkPopup : Popup_Base
{
    protected UILabel m_Substance;
    protected UIButton m_okButton;
    public System.Action OkAction;

    #region monobehaviour
    protected virtual void Awake()
    {
        m_Substance = transform.FindChild("Substance").GetComponent<UILabel>();
        m_okButton = transform.FindChild("Close").GetComponent<UIButton>();
    }
    protected virtual void OnClick()
    {
        Close();
    }
    #endregion
    #region function
    public virtual void SetText(string _str)
    {
        m_Substance.text = _str;

        if (EventHub.Inst != null)
        {
            EventHub.Inst.OnClosePopup += Close;
        }
    }
    /// <summary>
    /// 확정버튼으로 전환시켜줍니다.
    /// </summary>
    public void SetCommitButton()
    {
        // Changes only the button's sprite names, giving it the confirm look.
        m_okButton.normalSprite = "popup_btn_confirm";
        m_okButton.pressedSprite = "popup_btn_confirm_click";
    }
    public void Close()
    {
        if (EventHub.Inst != null)
        {
            EventHub.Squence_PopupOK();
            EventHub.Inst.OnClosePopup -= Close;
        }
        if (UIManager.Inst != null)
        {
            UIManager.Inst.PopupClose(UITYPE.POPUP_OK);
        }
        if (OkAction != null)
        {
            OkAction();
            // Clearing OkAction means a second Close does not run it again.
            OkAction = null;
        }
    }
    #endregion
}
