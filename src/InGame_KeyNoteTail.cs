/*
 * Positions a long note's tail sprite: Init sets its sprite, color and position and shows it,
 * SetPos moves it, and DisableTail swaps in the miss sprite.
 */
using UnityEngine;

public class InGame_KeyNoteTail : InGame_KeyNoteBase
{
	public void Init(Vector3 pos)
	{
		Sprite.spriteName = BubbleManager.Inst.GetBubbleDefine.LongTailSpriteName;
		Sprite.color = BubbleManager.Inst.GetBubbleDefine.OriginalColor;
		mTrans.localPosition = pos;
		EnableGameObject();
	}

	public void SetPos(Vector3 pos)
	{
		mTrans.localPosition = pos;
	}

	public void DisableTail()
	{
		Sprite.spriteName = BubbleManager.Inst.GetBubbleDefine.MissTailSpriteName;
	}
}
