/*
 * Adds two disabled NGUI tweens to the sprite. A scale tween runs x from 1 to -1 along the
 * SpineFrame curve, and a position tween rises by Height along the JumpFrame curve.
 * OnSpineJumpSprite restarts both tweens together.
 */
using UnityEngine;

public class SOLROVIO_SpineJumpSprite : MonoBehaviour {

	public ScaleType Type;

	public float Duration;
	public float Delay;
	
	public float Height;

	public Vector4 [] SpineFrame;
	public Vector4 [] JumpFrame;

	// private member vriable
	private UISprite m_sprite;
	private TweenPosition m_position;
	private TweenScale m_scale;

	void Awake ()
	{
		this.m_sprite = GetComponent<UISprite> ();

		this.m_position = this.m_sprite.gameObject.AddComponent<TweenPosition> ();
		this.m_scale = this.m_sprite.gameObject.AddComponent<TweenScale> ();
		this.m_position.enabled = false;
		this.m_scale.enabled = false;

		SetSpineJumpType ();
	}

	public void SetSpineJumpType ()
	{
		Keyframe [] spineFrame = new Keyframe [this.SpineFrame.Length];
		for (int i = 0; i < this.SpineFrame.Length; i++)
		{
			// Each Vector4 becomes one keyframe, read as time, value, in-tangent and out-tangent,
			// in that order.
			spineFrame [i] = new Keyframe (this.SpineFrame [i].x, this.SpineFrame [i].y, this.SpineFrame [i].z, this.SpineFrame [i].w);
		}
		AnimationCurve spine = new AnimationCurve (spineFrame);
		this.m_scale.animationCurve = spine;

		this.m_scale.from = Vector3.one;
		this.m_scale.to = new Vector3 (-1.0f, 1.0f, 1.0f);

		Keyframe [] jumpFrame = new Keyframe [this.JumpFrame.Length];
		for (int i = 0; i < JumpFrame.Length; i++)
		{
			jumpFrame [i] = new Keyframe (this.JumpFrame [i].x, this.JumpFrame [i].y, this.JumpFrame [i].z, this.JumpFrame [i].w);
		}
		AnimationCurve jump = new AnimationCurve (jumpFrame);
		this.m_position.animationCurve = jump;

		// The start point is the local position at the moment this method runs, so calling it
		// again after the object has moved rebases the jump.
		this.m_position.from = this.transform.localPosition;
		this.m_position.to = new Vector3 (this.transform.localPosition.x, this.transform.localPosition.y + this.Height, this.transform.localPosition.z);

		// Both tweens share one duration and one delay, so the flip and the jump stay in step.
		this.m_scale.duration = this.m_position.duration = this.Duration;
		this.m_scale.delay = this.m_position.delay = this.Delay;

		Reset ();
	}

	public void OnSpineJumpSprite ()
	{
		this.m_scale.ResetToBeginning ();
		m_scale.enabled = true;

		this.m_position.ResetToBeginning ();
		m_position.enabled = true;
	}

	public void Reset ()
	{
		// Sets the sprite to zero size, which differs from the scale tween's starting value of
		// one.
		this.transform.localScale = Vector3.zero;
	}
}
