using UnityEngine;

/// <summary>
/// Shortcut buttons that stay in the waiting room while the UI is hidden: macro chat and shout.
/// While one of their windows is open the pop-up joystick does not react to touches.
/// </summary>
public class WaitingRoomShortCut : MonoBehaviour
{
    public UIButton m_MacroButton;
    public UIButton m_ShoutButton;

    /// <summary> A window opened from here (macro, shout) is open. </summary>
    [HideInInspector]
    public bool IsWindowOpened;

    void Awake()
    {
        m_MacroButton.onClick.Add(new EventDelegate(OpenMacroWindow));
        m_ShoutButton.onClick.Add(new EventDelegate(OpenShoutWindow));
    }

    public void OpenMacroWindow()
    {
        if (IsWindowOpened)
            return;
        UIManager.Inst.CreateUI(UITYPE.MACRO_WINDOW);
        UIManager.Inst.UIObj(UITYPE.MACRO_WINDOW).GetComponent<MacroPopup>().OpenMacroPopup();
        IsWindowOpened = true;
    }
    public void OpenShoutWindow()
    {
        if (IsWindowOpened)
            return;
        UIManager.Inst.CreateUI(UITYPE.SHOUT_WINDOW);
        IsWindowOpened = true;
    }
    /// <summary> The macro window closed. </summary>
    public void CloseMacroWindow()
    {
        IsWindowOpened = false;
    }
}
