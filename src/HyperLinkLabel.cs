/*
 * Opens a user tooltip popup when a link in a child label is clicked, and passes the link text as
 * the user name once the popup has loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HyperLinkLabel : MonoBehaviour {

	UILabel label;


	// Use this for initialization
	void Awake () {
		label = GetComponentInChildren<UILabel>();
	}

	void OnClick() {
		if(label != null) {
			string url = label.GetUrlAtPosition(UICamera.lastWorldPosition);
			if(!string.IsNullOrEmpty(url)) {
				// Clicks during game mode are ignored without any message.
				if(SceneManager.InGameMode == true) {
					return;
				}

				if(PlayerInfo.Inst.IsAnonymousMode || PlayerInfo.Inst.InRankingMatchRoom) {
					UIManager.Inst.Popup_Message(TextEnum.Error_CannotUseThisGameMode);
					return;
				}

				UIManager.Inst.PopupUI(UITYPE.POPUP_USERTOOLTIP);
				StartCoroutine(InitUserTooltip(url));
			}
		}
	}


	private IEnumerator InitUserTooltip(string userName) {
		// Checks again at each end of frame, so Init only runs after the popup has loaded.
		while(!UIManager.Inst.Loaded(UITYPE.POPUP_USERTOOLTIP)) {
			yield return Yielders.EndOfFrame;
		}

		UserTooltipPopup userTooltip = UIManager.Inst.UIObj(UITYPE.POPUP_USERTOOLTIP).GetComponent<UserTooltipPopup>();
		userTooltip.Init(userName);
	}
}
