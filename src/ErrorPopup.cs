using UnityEngine;

/// <summary>
/// Reports an error the player has to see: logged, and shown in an OK popup once the UI is up
/// (before it, as at the first table download, only the log has it). A failed download names the
/// file it was fetching.
/// </summary>
public static class ErrorPopup
{
	public static void Popup(string _message)
	{
		Debug.LogError(_message);
		if (UIManager.Inst != null)
			UIManager.Inst.Popup_OK(_message);
	}

	public static void PopupWWW(string _error, string _path)
	{
		Popup(string.Format("{0}\n{1}", _error, _path));
	}
}
