/*
 * Adds a disabled NGUI TweenScale in Awake and sets its easing, endpoints and timing from the
 * inspector fields. OnScaleSprite replays the tween from its start. Reset puts the scale back to
 * the tween's starting size, and EndScaleSprite snaps it to the end size.
 */
using UnityEngine;

public class SOLROVIO_ScaleSprite : MonoBehaviour {

	public ScaleType Type;

	public bool ToUp;

	public float Duration;
	public float Delay;

	public Vector4 [] CustomFrame;


	// private member vriable
	private UISprite m_sprite;
	private TweenScale m_scale;


	void Awake ()
	{
		this.m_sprite = GetComponent<UISprite> ();

		this.m_scale = this.m_sprite.gameObject.AddComponent<TweenScale> ();
		// The tween is left disabled so it does not play until OnScaleSprite enables it.
		this.m_scale.enabled = false;

		SetScaleType ();
	}

	private void SetScaleType ()
	{
		switch (Type)
		{
			case ScaleType.Custom :
				Keyframe[] frame = new Keyframe [CustomFrame.Length];
				for (int i = 0; i < this.CustomFrame.Length; i++)
				{
					// Each Vector4 becomes one keyframe, read as x = time, y = value, z =
					// in-tangent and w = out-tangent.
					frame [i] = new Keyframe (this.CustomFrame [i].x, this.CustomFrame [i].y, this.CustomFrame [i].z, this.CustomFrame [i].w);
				}
				AnimationCurve curve = new AnimationCurve (frame);

				m_scale.method = UITweener.Method.Linear;
				m_scale.animationCurve = curve;
				break;

			case ScaleType.EaseIn			:	m_scale.method = UITweener.Method.EaseIn;	break;
			case ScaleType.EaseOut			:	m_scale.method = UITweener.Method.EaseOut;	break;
			case ScaleType.EaseInOut		:	m_scale.method = UITweener.Method.EaseInOut;	break;
			case ScaleType.BounceIn			:	m_scale.method = UITweener.Method.BounceIn;	break;
			case ScaleType.BounceOut		:	m_scale.method = UITweener.Method.BounceOut;	break;
		}

		// With ToUp the sprite grows from zero to full size; otherwise it shrinks from full size
		// to zero.
		if (this.ToUp)
		{
			this.m_scale.from = Vector3.zero;
			this.m_scale.to = Vector3.one;
		}
		else
		{
			this.m_scale.from = Vector3.one;
			this.m_scale.to = Vector3.zero;
		}

		this.m_scale.duration = this.Duration;
		this.m_scale.delay = this.Delay;

		Reset ();
	}

	public void OnScaleSprite ()
	{
		this.m_scale.ResetToBeginning ();
		m_scale.enabled = true;
	}

	public void EndScaleSprite ()
	{
		this.transform.localScale = this.m_scale.to;
	}

	public void Reset ()
	{
		if (this.ToUp)
		{
			this.transform.localScale = Vector3.zero;
		}
		else
		{
			this.transform.localScale = Vector3.one;
		}
	}
}
