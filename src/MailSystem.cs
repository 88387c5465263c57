using UnityEngine;

/// <summary>
/// The mailbox window: the mail list (letters, gifts, pesters) opens over the lobby and closes
/// again; Init refreshes the list once the first mails have arrived.
/// </summary>
public class MailSystem : MonoBehaviour
{
    public MailList MailListScript;
    public UIPanel m_Panel;

    private bool m_isOpen;

    void Awake()
    {
        m_Panel.alpha = 0f;
        // The list opens and shuts this window.
        MailListScript.MailSystemScript = this;
    }

    public void Init()
    {
        MailListScript.RefreshList();
    }

    public void Open()
    {
        if (m_isOpen)
            return;
        m_isOpen = true;
        m_Panel.alpha = 1f;
        CustomFunction.ChangeTopLayer(gameObject);
        MailListScript.SetList(eMailMenuButtons.Tab_Letter);
        EventHub.Inst.OnClosePopup += Close;
    }

    public void Close()
    {
        if (!m_isOpen)
            return;
        m_isOpen = false;
        m_Panel.alpha = 0f;
        EventHub.Inst.OnClosePopup -= Close;
    }
}
