/*
 * On click, switches the full chat window found on a parent object to the Fam tab.
 */
using UnityEngine;


public class ChatButton_Fam : MonoBehaviour
{
	FullChatWindow m_ChatWindowScript;
	
	void Awake()
	{
		m_ChatWindowScript = GetComponentInParent<FullChatWindow>();
	}
	
	void OnClick()
	{
		m_ChatWindowScript.ChangeChatTab(ChatType.Fam);
	}
}
