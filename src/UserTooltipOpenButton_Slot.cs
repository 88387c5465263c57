/*
 * On click, reads the nickname of the user in the PlayerSlot_Side found in a parent object. It
 * then opens the user tooltip popup for that name, waiting each end of frame until the popup
 * reports loaded. No popup opens when no slot or no user info is found.
 */
using UnityEngine;
using System.Collections;

public class UserTooltipOpenButton_Slot : MonoBehaviour 
{
	private PlayerSlot_Side		m_SlotSide = null;
	
	void Awake()
	{
		m_SlotSide = GetComponentInParent<PlayerSlot_Side>();
	}
	
	void OnClick()
	{
		if( enabled == false )
			return;

		StartCoroutine( InitUserTooltip() );
	}
	
	IEnumerator InitUserTooltip()
	{
		if( m_SlotSide == null )
			yield break;

		UserInfo userInfo = m_SlotSide.GetUserInfo();
		if( userInfo == null )
			yield break;

		// The name is read before the popup is opened and awaited.
		string nickName = userInfo.NickName;

		// 유저 옵션창 옵션
		UIManager.Inst.PopupUI( UITYPE.POPUP_USERTOOLTIP );
		while( UIManager.Inst.Loaded( UITYPE.POPUP_USERTOOLTIP ) == false )
			yield return Yielders.EndOfFrame;
		
		UserTooltipPopup userTooltip = UIManager.Inst.UIObj( UITYPE.POPUP_USERTOOLTIP ).GetComponent<UserTooltipPopup>();
		userTooltip.Init( nickName );
	}
}
