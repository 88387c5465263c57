// Stand-in for NGUI: a button that runs its onClick delegates when clicked while enabled, and swaps its sprite by state; written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	/// <summary>The button whose onClick is running.</summary>
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public bool pixelSnap = false;

	[SerializeField] string mNormalSprite;
	[SerializeField] string mPressedSprite;
	[SerializeField] string mDisabledSprite;
	bool mIsEnabled = true;
	UISprite mSprite;

	public bool isEnabled
	{
		get
		{
			if (!enabled || !mIsEnabled) return false;
			BoxCollider col = NGUITools.Existing<BoxCollider>(gameObject);
			return col == null || col.enabled;
		}
		set
		{
			mIsEnabled = value;
			BoxCollider col = NGUITools.Existing<BoxCollider>(gameObject);
			if (col != null) col.enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	public string normalSprite
	{
		get { EnsureInit(); return mNormalSprite; }
		set
		{
			EnsureInit();
			mNormalSprite = value;
			if (mState == State.Normal) ShowSprite(value);
		}
	}

	public string pressedSprite
	{
		get { return mPressedSprite; }
		set { mPressedSprite = value; if (mState == State.Pressed) ShowSprite(value); }
	}

	public string disabledSprite
	{
		get { return mDisabledSprite; }
		set { mDisabledSprite = value; if (mState == State.Disabled) ShowSprite(value); }
	}

	protected override void OnInit()
	{
		// The sprite first, so that the widget the colours go to is that sprite.
		mSprite = GetComponent<UISprite>();
		base.OnInit();
		if (mSprite != null && string.IsNullOrEmpty(mNormalSprite)) mNormalSprite = mSprite.spriteName;
	}

	public override void SetState(State s, bool instant)
	{
		base.SetState(s, instant);
		switch (s)
		{
			case State.Pressed: ShowSprite(mPressedSprite); break;
			case State.Disabled: ShowSprite(mDisabledSprite); break;
			default: ShowSprite(mNormalSprite); break;
		}
	}

	void ShowSprite(string sp)
	{
		if (mSprite == null || string.IsNullOrEmpty(sp)) return;
		mSprite.spriteName = sp;
		if (pixelSnap) mSprite.MakePixelPerfect();
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (!isEnabled) return;
		SetState(isPressed ? State.Pressed : State.Normal, false);
	}

	/// <summary>NGUI's click message: runs onClick with current set to this button, if enabled.</summary>
	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}
