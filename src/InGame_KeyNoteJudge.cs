/*
 * Shows the judgement label above a note and animates it. ShowJudge and WaitMissJudge pick the
 * sprite and restart only the scale tween; the alpha and position tweens stay off until
 * FadeOutTween enables them, after their delay. DisableGameObject restores the defaults and puts
 * the label back under the head, so each reuse of the note starts clean.
 */
using UnityEngine;

public class InGame_KeyNoteJudge : InGame_KeyNoteBase
{
	public TweenScale Scale;
	public TweenAlpha Alpha;
	public TweenPosition Position;

	protected override void Awake()
	{
		base.Awake();
		Alpha.delay = 0.2f;
		Position.delay = 0.2f;
	}

	public void ShowJudge(eInGameJudgeType type)
	{
		Scale.animationCurve = BubbleManager.Inst.GetBubbleDefine.JudgeScaleCurve;
		Position.from = BubbleManager.Inst.GetBubbleDefine.JudgeDefaultFrom;
		Position.to = BubbleManager.Inst.GetBubbleDefine.JudgeDefaultTo;

		switch (type)
		{
			case eInGameJudgeType.Crazy:
				Sprite.spriteName = BubbleManager.Inst.GetBubbleDefine.CrazySpriteName;
				break;
			case eInGameJudgeType.Wow:
				Sprite.spriteName = BubbleManager.Inst.GetBubbleDefine.WowSpriteName;
				break;
			case eInGameJudgeType.Cool:
				Sprite.spriteName = BubbleManager.Inst.GetBubbleDefine.CoolSpriteName;
				break;
			case eInGameJudgeType.Bad:
				Sprite.spriteName = BubbleManager.Inst.GetBubbleDefine.BadSpriteName;
				break;
			case eInGameJudgeType.Miss:
				Sprite.spriteName = BubbleManager.Inst.GetBubbleDefine.MissSpriteName;
				break;
		}
		EnableGameObject();

		// Disabling, resetting and re-enabling restarts the scale tween from its start even if it
		// was mid-play.
		Scale.enabled = false;
		Alpha.enabled = false;
		Position.enabled = false;
		Scale.ResetToBeginning();
		Alpha.ResetToBeginning();
		Position.ResetToBeginning();
		Scale.enabled = true;
	}

	public void WaitMissJudge(float time, Vector3 pos)
	{
		Sprite.spriteName = BubbleManager.Inst.GetBubbleDefine.MissSpriteName;
		EnableGameObject();

		Scale.enabled = false;
		Alpha.enabled = false;
		Position.enabled = false;
		Scale.ResetToBeginning();
		Alpha.ResetToBeginning();
		Position.ResetToBeginning();

		// The delay holds the fade until the note's remaining time has passed.
		Alpha.delay = time;
		Position.delay = time;
		// Moved under the note root so the label stays put while the head travels along a long
		// path. Only the y values of the defaults are used: a head at (100, 0) with default from y
		// 50 and to y 80 gives from (100, 50) and to (100, 80).
		mTrans.parent = KeyNote.transform;
		pos.y += BubbleManager.Inst.GetBubbleDefine.JudgeDefaultFrom.y;
		mTrans.localPosition = pos;
		Position.from = pos;
		pos.y += BubbleManager.Inst.GetBubbleDefine.JudgeDefaultTo.y - BubbleManager.Inst.GetBubbleDefine.JudgeDefaultFrom.y;
		Position.to = pos;
		Scale.enabled = true;
	}

	public void FadeOutTween()
	{
		Alpha.enabled = true;
		Position.enabled = true;
	}

	public override void DisableGameObject()
	{
		Alpha.delay = 0.2f;
		Position.delay = 0.2f;
		Position.from = BubbleManager.Inst.GetBubbleDefine.JudgeDefaultFrom;
		Position.to = BubbleManager.Inst.GetBubbleDefine.JudgeDefaultTo;
		mTrans.parent = KeyNote.Head.transform;
		mTrans.localPosition = BubbleManager.Inst.GetBubbleDefine.JudgeDefaultFrom;
		base.DisableGameObject();
	}
}
