/*
 * Opens a user tooltip when a linked name in a chat label is clicked, using the url under the last
 * touch point as the user name. Clicks are ignored in game mode, and refused with a message in
 * anonymous mode or ranking-match rooms. After opening the tooltip it hides the full chat window's
 * keyboard.
 */
using UnityEngine;
using System.Collections;

public class ChatwithKeyboard_HyperLinkLabel : MonoBehaviour
{
	private UILabel label;
	FullChatWindow m_Keyboard;

	void Awake()
	{
		label = GetComponentInChildren<UILabel>();
		m_Keyboard = FindObjectOfType(typeof(FullChatWindow)) as FullChatWindow;
	}

	void OnClick()
	{
		if (label != null)
		{
			string url = label.GetUrlAtPosition(UICamera.lastWorldPosition);

			if (string.IsNullOrEmpty(url) == false) {
				if (SceneManager.InGameMode)	return;

				if (PlayerInfo.Inst.IsAnonymousMode || PlayerInfo.Inst.InRankingMatchRoom)	{
					UIManager.Inst.Popup_Message(TextEnum.Error_CannotUseThisGameMode);
					return;
				}
				UIManager.Inst.PopupUI(UITYPE.POPUP_USERTOOLTIP);
				StartCoroutine( InitUserTooltip(url) );
				m_Keyboard.OnHideKeyboard(true);
			}
		}
	}

	/// <summary>
	/// Waits frame by frame until the popup reports loaded, because its UserTooltipPopup is fetched
	/// from the loaded UI object.
	/// </summary>
	IEnumerator InitUserTooltip(string userName)
	{
		while (!UIManager.Inst.Loaded(UITYPE.POPUP_USERTOOLTIP))
			yield return Yielders.EndOfFrame;
		
		UserTooltipPopup userTooltip = UIManager.Inst.UIObj(UITYPE.POPUP_USERTOOLTIP).GetComponent<UserTooltipPopup>();
		userTooltip.Init(userName);
	}
}
