/*
 * On click, switches the full chat window found on a parent object to the General tab.
 */
using UnityEngine;


public class ChatButton_General : MonoBehaviour
{
	FullChatWindow m_ChatWindowScript;

	void Awake()
	{
		m_ChatWindowScript = GetComponentInParent<FullChatWindow>();
	}
	
	void OnClick()
	{
		m_ChatWindowScript.ChangeChatTab(ChatType.General);
	}
}
