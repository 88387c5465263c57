/*
 * On click, closes the full chat window found on a parent object during Awake.
 */
using UnityEngine;


public class ChatButton_Exit : MonoBehaviour
{
	FullChatWindow m_FullChatWindow;
	
	void Awake()
	{
		m_FullChatWindow = GetComponentInParent<FullChatWindow>();
	}
	
	void OnClick()
	{
		m_FullChatWindow.CloseFullChatWindow();
	}
}
