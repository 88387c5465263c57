/*
 * Each click folds or unfolds the chat window: it flips m_isFold, swaps the button sprite and
 * plays the parent TweenPosition forward to fold and in reverse to unfold.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]

public class ChattingWindowFold : MonoBehaviour
{
	TweenPosition	m_TweenPos;
	UISprite		m_Sprite;

	bool m_isFold;

	void Awake()
	{
		m_Sprite	= GetComponent<UISprite>();
		m_TweenPos	= transform.GetComponentInParent<TweenPosition>();

		m_isFold = false;
	}

	void OnClick()
	{
		m_isFold = !m_isFold;

		if (m_isFold)
		{
			m_Sprite.spriteName = "wait_chat_btn_upper";
		}
		else
		{
			m_Sprite.spriteName = "wait_chat_btn_down";
		}

		m_TweenPos.Play(m_isFold);
	}
}
