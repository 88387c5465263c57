/*
 * Moves the chat keyboard position up while the button is held: one step on press, another after
 * 0.5 s, then one every 0.25 s until release cancels the pending call. The sprite shows its
 * pressed look meanwhile.
 */
using UnityEngine;

public class ChatKeyboard_Up : MonoBehaviour
{
	ChatwithKeyboard_Pos m_Keyboard_Pos;
	UISprite m_Sprite;

	void Awake()
	{
		m_Keyboard_Pos = FindObjectOfType(typeof(ChatwithKeyboard_Pos)) as ChatwithKeyboard_Pos;
		m_Sprite = gameObject.GetComponent<UISprite>();
	}

	void OnPress(bool _press)
	{
		if (_press)
		{
			m_Sprite.spriteName = "keyboard_move_up_click";

			m_Keyboard_Pos.Up();
			Invoke("Up", 0.5f);
		}
		else 
		{
			m_Sprite.spriteName = "keyboard_move_up";
			CancelInvoke("Up");
		}

	}

	void Up()
	{
		m_Keyboard_Pos.Up();
		Invoke("Up", 0.25f);
	}

}
