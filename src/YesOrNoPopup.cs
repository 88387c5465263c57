/*
 * Sets up a yes/no popup and turns the first answer into one close and one set of notifications.
 * Set stores the text and callback, picks the button sprites and subscribes ClickNo to EventHub's
 * close-popup event, so a close from outside counts as No.
 */
using System;
using UnityEngine;

/// <summary>
/// The yes/no popup of UIManager.Popup_YesOrNo: the answer goes to the caller's callback and to
/// EventHub.YesOrNoSquence, then the popup closes and EventHub.YesOrNoPopupClosed follows.
/// </summary>
public class YesOrNoPopup : Popup_Base
{
    public UILabel m_Substance;
    public UIButton m_YesButton;
    public UIButton m_NoButton;

    private Action<bool> m_Result;
    private bool m_Answered;

    #region monobehaviour
    void Awake()
    {
        m_YesButton.onClick.Add(new EventDelegate(ClickYes));
        m_NoButton.onClick.Add(new EventDelegate(ClickNo));
    }
    void OnDestroy()
    {
        if (EventHub.Inst != null)
            EventHub.Inst.OnClosePopup -= ClickNo;
    }
    #endregion

    #region function
    public void Set(string _text, Action<bool> _result, YesNoPopup_ButtonType _button)
    {
        m_Substance.text = _text;
        m_Result = _result;
        m_Answered = false;
        // Button types other than Normal and Commit leave the sprites as they were.
        switch (_button)
        {
            case YesNoPopup_ButtonType.Normal:
                m_YesButton.normalSprite = "popup_btn_yes";
                m_NoButton.normalSprite = "popup_btn_no";
                break;
            case YesNoPopup_ButtonType.Commit:
                m_YesButton.normalSprite = "popup_btn_confirm";
                m_NoButton.normalSprite = "popup_btn_cancel";
                break;
        }
        if (EventHub.Inst != null)
        {
            // Removing before adding keeps a single subscription when Set is called again on the
            // same popup.
            EventHub.Inst.OnClosePopup -= ClickNo;
            EventHub.Inst.OnClosePopup += ClickNo;
        }
    }
    public void ClickYes()
    {
        Answer(true);
    }
    public void ClickNo()
    {
        Answer(false);
    }
    private void Answer(bool _isYes)
    {
        // After the first answer, later clicks or close events do nothing until Set clears the
        // flag.
        if (m_Answered)
            return;
        m_Answered = true;
        Action<bool> result = m_Result;
        // The callback is taken and cleared before the popup closes and then run, so it fires only
        // once per Set.
        m_Result = null;
        UIManager.Inst.PopupClose(UITYPE.POPUP_YESORNO);
        if (result != null)
            result(_isYes);
        EventHub.YesOrNoSquence(_isYes);
        EventHub.YesOrNoPopupClosed();
    }
    #endregion
}
