using UnityEngine;

/// <summary>
/// In-match button that opens and closes the macro chat window; its sprite shows which.
/// </summary>
public class MacroWindowButton_InGame : MonoBehaviour
{
    public UIButton m_Button;
    public string m_OpenSprite = "ingame_btn_macro";
    public string m_CloseSprite = "ingame_btn_macro_close";

    private bool m_isOpen;

    void OnClick()
    {
        if (!UIManager.Inst.Loaded(UITYPE.MACRO_WINDOW))
            UIManager.Inst.CreateUI(UITYPE.MACRO_WINDOW);
        MacroPopup popup = UIManager.Inst.UIObj(UITYPE.MACRO_WINDOW).GetComponent<MacroPopup>();
        if (m_isOpen)
            popup.CloseMacroPopup();
        else
            popup.OpenMacroPopup();
    }

    /// <summary> Swaps the sprite between open and close (the popup calls it as it opens or closes). </summary>
    public void ToggleButtonImage()
    {
        m_isOpen = !m_isOpen;
        m_Button.normalSprite = m_isOpen ? m_CloseSprite : m_OpenSprite;
    }
}
