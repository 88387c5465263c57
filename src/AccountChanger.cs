using UnityEngine;

/// <summary>
/// The account window opened from the options (UITYPE.ACCOUNT_UI). The options window hides while
/// it is open and comes back, as it was, when it closes.
/// </summary>
public class AccountChanger : MonoBehaviour
{
	OptionSelectWindow m_OptionWindow;

	public void SetOptionWindow(OptionSelectWindow _window)
	{
		m_OptionWindow = _window;
	}

	/// <summary>
	/// Closes the window (its outside area or the back key) without changing the account.
	/// </summary>
	public void CloseArea()
	{
		if (m_OptionWindow != null)
			m_OptionWindow.SetVisible(true);
		UIManager.Inst.Remove(UITYPE.ACCOUNT_UI);
	}
}
