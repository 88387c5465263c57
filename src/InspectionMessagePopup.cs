/*
 * Shows the Text field in a UIManager message popup when OnClick is received.
 */
using UnityEngine;

public class InspectionMessagePopup : MonoBehaviour
{
	public string Text = string.Empty;

	void OnClick()
	{
		UIManager.Inst.Popup_Message(Text);
	}
}
