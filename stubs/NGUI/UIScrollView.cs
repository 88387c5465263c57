// Stand-in for NGUI: a scroll view that moves its panel's content (the panel's transform, with the clip offset opposite) by drags, momentum and springs, kept within the content's bounds; written from the callers in src/.

using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();

	public enum Movement { Horizontal, Vertical, Unrestricted }

	public Movement movement = Movement.Vertical;
	/// <summary>How much of the drag speed carries on after release.</summary>
	public float momentumAmount = 35f;
	public OnDragNotification onDragFinished;

	UIPanel mPanel;
	float mDragPower = 1f;
	bool mPressed;
	Vector3 mMomentum = Vector3.zero;
	Bounds mBounds;
	bool mCalculatedBounds;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	/// <summary>Bounds of the content in the panel's space.</summary>
	Bounds bounds
	{
		get
		{
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				mBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, false);
			}
			return mBounds;
		}
	}

	/// <summary>Scales the effect of a drag (1 as is).</summary>
	public void SetDragPower(float power)
	{
		mDragPower = power;
	}

	/// <summary>Stops a spring that is moving the content.</summary>
	public void DisableSpring()
	{
		SpringPanel sp = NGUITools.Existing<SpringPanel>(gameObject);
		if (sp != null) sp.enabled = false;
	}

	/// <summary>Recalculates the content's bounds when asked (the content changed).</summary>
	public void UpdateScrollbars(bool recalculateBounds)
	{
		if (recalculateBounds) mCalculatedBounds = false;
	}

	/// <summary>Moves the content so its top left corner is at the clip region's top left corner.</summary>
	public void ResetPosition()
	{
		if (panel == null) return;
		mCalculatedBounds = false;
		DisableSpring();
		mMomentum = Vector3.zero;
		Bounds b = bounds;
		Vector4 clip = panel.finalClipRegion;
		float left = clip.x - clip.z * 0.5f;
		float top = clip.y + clip.w * 0.5f;
		Vector3 rel = Vector3.zero;
		if (movement != Movement.Vertical) rel.x = left - b.min.x;
		if (movement != Movement.Horizontal) rel.y = top - b.max.y;
		MoveRelative(rel);
	}

	/// <summary>Moves the content by rel, the clip region staying put on screen.</summary>
	public void MoveRelative(Vector3 rel)
	{
		transform.localPosition += rel;
		if (panel == null) return;
		Vector2 co = panel.clipOffset;
		co.x -= rel.x;
		co.y -= rel.y;
		panel.clipOffset = co;
	}

	/// <summary>Springs the content back inside the clip region where it went past an edge. False when it was inside.</summary>
	bool RestrictWithinBounds(bool instant)
	{
		if (panel == null) return false;
		Bounds b = bounds;
		Vector4 clip = panel.finalClipRegion;
		Vector3 rel = Vector3.zero;
		if (movement != Movement.Vertical) rel.x = Constrain(b.min.x, b.max.x, clip.x - clip.z * 0.5f, clip.x + clip.z * 0.5f, true);
		if (movement != Movement.Horizontal) rel.y = Constrain(b.min.y, b.max.y, clip.y - clip.w * 0.5f, clip.y + clip.w * 0.5f, false);
		if (rel.sqrMagnitude < 0.01f) return false;
		if (instant) MoveRelative(rel);
		else SpringPanel.Begin(gameObject, transform.localPosition + rel, 13f);
		return true;
	}

	/// <summary>Move along one axis that brings content [min,max] back over the clip [lo,hi]; small content sticks to the start edge.</summary>
	static float Constrain(float min, float max, float lo, float hi, bool startAtLow)
	{
		if (max - min <= hi - lo) return startAtLow ? lo - min : hi - max;
		if (min > lo) return lo - min;
		if (max < hi) return hi - max;
		return 0f;
	}

	/// <summary>A press (true) or release (false) on the content: a release lets the content glide on or settle within bounds.</summary>
	public void Press(bool pressed)
	{
		if (!enabled) return;
		mPressed = pressed;
		if (pressed)
		{
			mMomentum = Vector3.zero;
			DisableSpring();
			mCalculatedBounds = false;
		}
		else if (mMomentum.sqrMagnitude < 0.01f)
		{
			RestrictWithinBounds(false);
			if (onDragFinished != null) onDragFinished();
		}
	}

	/// <summary>Moves the content by the current touch's movement (times the drag power), along the scroll view's movement.</summary>
	public void Drag()
	{
		if (!enabled || !mPressed || UICamera.currentTouch == null) return;
		Vector2 delta = UICamera.currentTouch.delta;
		Vector3 rel = new Vector3(delta.x * mDragPower, delta.y * mDragPower, 0f);
		if (movement == Movement.Horizontal) rel.y = 0f;
		else if (movement == Movement.Vertical) rel.x = 0f;
		MoveRelative(rel);
		mMomentum = Vector3.Lerp(mMomentum, rel * (momentumAmount * 0.01f), 0.67f);
	}

	/// <summary>After a release, the content glides on, slowing down, then settles within bounds.</summary>
	void LateUpdate()
	{
		if (mPressed || mMomentum.sqrMagnitude < 0.0001f) return;
		float delta = RealTime.deltaTime;
		MoveRelative(mMomentum);
		mMomentum = mMomentum * (float)System.Math.Exp(-9f * delta);
		if (mMomentum.sqrMagnitude < 0.0001f)
		{
			mMomentum = Vector3.zero;
			RestrictWithinBounds(false);
			if (onDragFinished != null) onDragFinished();
		}
	}
}
