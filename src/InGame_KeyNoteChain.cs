/*
 * Shows how many hits remain on a chain note and counts presses down. SetChain loads the count,
 * and each DecreaseChain replays the pop tween and shows one less. Reaching zero ends the note
 * through the head.
 */
using UnityEngine;

public class InGame_KeyNoteChain : InGame_KeyNoteBase
{
	public TweenScale Scale;

	private int m_RemainBeat;
	private bool m_IsFirstTouch;

	public void SetChain(int hitBeat)
	{
		// hitBeat indexes ChainSpriteNames directly, so that array needs an entry for every count
		// up to it.
		Sprite.spriteName = BubbleManager.Inst.GetBubbleDefine.ChainSpriteNames[hitBeat];
		Sprite.color = BubbleManager.Inst.GetBubbleDefine.OriginalColor;
		m_RemainBeat = hitBeat;
		m_IsFirstTouch = false;
		Scale.animationCurve = BubbleManager.Inst.GetBubbleDefine.ChainScaleCurve;
		EnableGameObject();
	}

	public bool DecreaseChain()
	{
		Scale.enabled = false;
		Scale.ResetToBeginning();
		Scale.enabled = true;

		m_RemainBeat--;
		if (m_RemainBeat <= 0)
		{
			KeyNote.Head.EndChain();
		}
		else
		{
			Sprite.spriteName = BubbleManager.Inst.GetBubbleDefine.ChainSpriteNames[m_RemainBeat];
		}
		
		// True only on the first press since SetChain, so the head grades timing once. With 3
		// hits, presses return true, false, false, and the third press calls EndChain.
		if (!m_IsFirstTouch)
		{
			m_IsFirstTouch = true;
			return true;
		}
		return false;
	}

	public void DisableChain()
	{
		Sprite.color = BubbleManager.Inst.GetBubbleDefine.HalfColor;
	}
}
