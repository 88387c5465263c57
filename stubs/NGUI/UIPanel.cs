// Stand-in for NGUI: a panel with alpha, depth, clipping region and offset, and the draw calls of its widgets; written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	internal delegate void OnClippingMoved(UIPanel panel);

	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] int mSortingOrder = 0;
	[SerializeField] int mStartingRenderQueue = 3000;
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
	[SerializeField] Vector2 mClipOffset = new Vector2(0f, 0f);

	/// <summary>Called when clipOffset changes (a scroll view moved its content).</summary>
	internal OnClippingMoved onClipMove;

	readonly List<UIDrawCall> mDrawCalls = new List<UIDrawCall>();
	// Widgets asked about that have no panel above them: this panel draws them.
	readonly List<UIWidget> mAdopted = new List<UIWidget>();
	bool mRebuild = true;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { if (mDepth != value) { mDepth = value; mRebuild = true; } }
	}

	public int sortingOrder
	{
		get { return mSortingOrder; }
		set { mSortingOrder = value; }
	}

	public int startingRenderQueue
	{
		get { return mStartingRenderQueue; }
		set { if (mStartingRenderQueue != value) { mStartingRenderQueue = value; mRebuild = true; } }
	}

	public UIDrawCall.Clipping clipping
	{
		get { return mClipping; }
		set { mClipping = value; }
	}

	/// <summary>Clip centre (x, y) and size (z, w) before the offset.</summary>
	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public Vector2 clipSoftness
	{
		get { return mClipSoftness; }
		set { mClipSoftness = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (mClipOffset.x == value.x && mClipOffset.y == value.y) return;
			mClipOffset = value;
			if (onClipMove != null) onClipMove(this);
		}
	}

	/// <summary>The clipped area in the panel's space: the base region moved by the offset; the whole screen when not clipping.</summary>
	public Vector4 finalClipRegion
	{
		get
		{
			if (mClipping == UIDrawCall.Clipping.None)
				return new Vector4(0f, 0f, Screen.width, Screen.height);
			return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
		}
	}

	public float height { get { return finalClipRegion.w; } }

	/// <summary>Rebuilds the draw calls at the next request.</summary>
	public void Refresh()
	{
		mRebuild = true;
	}

	/// <summary>The draw call that holds the widget, or null when another panel draws it. A widget with no panel above it is drawn by this one.</summary>
	public UIDrawCall FindDrawCall(UIWidget w)
	{
		if (w == null) return null;
		if (mRebuild || !Contains(w))
		{
			UIPanel owner = w.panel;
			if (owner != null && owner != this) return null;
			if (owner == null && !mAdopted.Contains(w)) mAdopted.Add(w);
			RebuildDrawCalls();
		}
		for (int i = 0; i < mDrawCalls.Count; ++i)
			if (mDrawCalls[i].widgets.Contains(w)) return mDrawCalls[i];
		return null;
	}

	bool Contains(UIWidget w)
	{
		for (int i = 0; i < mDrawCalls.Count; ++i)
			if (mDrawCalls[i].widgets.Contains(w)) return true;
		return false;
	}

	/// <summary>Widgets of this panel sorted by depth; neighbours sharing a material share a draw call, one render queue each.</summary>
	void RebuildDrawCalls()
	{
		for (int i = 0; i < mDrawCalls.Count; ++i) UIDrawCall.Release(mDrawCalls[i]);
		mDrawCalls.Clear();
		mRebuild = false;

		List<UIWidget> mine = new List<UIWidget>();
		UIWidget[] all = GetComponentsInChildren<UIWidget>(true);
		for (int i = 0; i < all.Length; ++i)
			if (all[i].panel == this) mine.Add(all[i]);
		mAdopted.RemoveAll(delegate(UIWidget a) { return a == null || a.panel != null; });
		mine.AddRange(mAdopted);
		mine.Sort(delegate(UIWidget a, UIWidget b) { return a.depth.CompareTo(b.depth); });

		UIDrawCall current = null;
		for (int i = 0; i < mine.Count; ++i)
		{
			object mat = MaterialOf(mine[i]);
			if (current == null || !Equals(current.material, mat))
			{
				current = UIDrawCall.Create(this, mat, mStartingRenderQueue + mDrawCalls.Count);
				mDrawCalls.Add(current);
			}
			current.widgets.Add(mine[i]);
		}
	}

	static object MaterialOf(UIWidget w)
	{
		UISprite sp = w as UISprite;
		if (sp != null) return sp.atlas;
		UITexture tex = w as UITexture;
		if (tex != null) return tex.mainTexture;
		UILabel lbl = w as UILabel;
		if (lbl != null) return lbl.trueTypeFont;
		return null;
	}

	internal void ForgetDrawCall(UIDrawCall dc)
	{
		mDrawCalls.Remove(dc);
		mRebuild = true;
	}
}
