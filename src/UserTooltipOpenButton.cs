/*
 * On click, opens the user tooltip popup. Once the UI manager reports it loaded, the popup is
 * initialized with this object's UILabel text as the user name.
 */
using UnityEngine;
using System.Collections;

public class UserTooltipOpenButton : MonoBehaviour
{
	UILabel		m_MainLabel;

	void Awake()
	{
		m_MainLabel = GetComponent<UILabel>();
	}

	void OnClick()
	{
		// Clicks are ignored while this component is disabled.
		if( enabled == false )
			return;

		// 유저 옵션창 옵션
		UIManager.Inst.PopupUI( UITYPE.POPUP_USERTOOLTIP );
		StartCoroutine( InitUserTooltip() );
	}

	IEnumerator InitUserTooltip()
	{
		while( UIManager.Inst.Loaded( UITYPE.POPUP_USERTOOLTIP ) == false )
			yield return Yielders.EndOfFrame;

		UserTooltipPopup userTooltip = UIManager.Inst.UIObj( UITYPE.POPUP_USERTOOLTIP ).GetComponent<UserTooltipPopup>();
		userTooltip.Init( m_MainLabel.text );
	}
}
