// Stand-in for NGUI: a button's state (normal, hover, pressed, disabled) tinting its widget; written from the callers in src/.

using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public Color hover = new Color(0.88f, 0.88f, 0.88f, 1f);
	public Color pressed = new Color(0.72f, 0.72f, 0.72f, 1f);
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	protected State mState = State.Normal;
	protected UIWidget mWidget;
	protected Color mDefaultColor = Color.white;
	bool mInitDone;

	public State state
	{
		get { return mState; }
		set { SetState(value, false); }
	}

	protected virtual void OnInit()
	{
		mInitDone = true;
		mWidget = GetComponent<UIWidget>();
		if (mWidget != null) mDefaultColor = mWidget.color;
	}

	protected void EnsureInit()
	{
		if (!mInitDone) OnInit();
	}

	/// <summary>Puts the button in the state and tints the widget with that state's colour.</summary>
	public virtual void SetState(State s, bool instant)
	{
		EnsureInit();
		mState = s;
		if (mWidget == null) return;
		switch (s)
		{
			case State.Hover: mWidget.color = hover; break;
			case State.Pressed: mWidget.color = pressed; break;
			case State.Disabled: mWidget.color = disabledColor; break;
			default: mWidget.color = mDefaultColor; break;
		}
	}
}
