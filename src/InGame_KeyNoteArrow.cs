/*
 * Places and rotates a note's direction arrow and keeps it hidden until it has been placed. Init
 * picks the sprite offset by note kind and marks the arrow ready; hiding clears that mark, so
 * EnableGameObject only works after an Init since the last hide.
 */
using UnityEngine;

public class InGame_KeyNoteArrow : InGame_KeyNoteBase
{
	private bool mIsInited;

	public void Init(float angle, Vector3 pos)
	{
		switch (KeyNote.KeyNoteKind)
		{
			case eKeyNoteKind.Single:
			case eKeyNoteKind.Chain:
				Sprite.transform.localPosition = BubbleManager.Inst.GetBubbleDefine.OriginalArrowPos;
				break;
			case eKeyNoteKind.Long:
				Sprite.transform.localPosition = BubbleManager.Inst.GetBubbleDefine.LongNoteArrowPos;
				break;
		}

		mTrans.localPosition = pos;
		mTrans.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
		mIsInited = true;
	}

	public override void EnableGameObject()
	{
		if (mIsInited)
		{
			base.EnableGameObject();
		}
	}

	public override void DisableGameObject()
	{
		mIsInited = false;
		base.DisableGameObject();
	}
}
