// Stand-in for NGUI: keeps a few children of a scroll view in a row or column and, as the view scrolls, moves those that leave one end to the other, reporting each move to onInitializeItem; written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	/// <summary>Distance between two items, in pixels.</summary>
	public int itemSize = 100;
	/// <summary>The range of real indices items may take; no limit when both are equal.</summary>
	public int minIndex = 0;
	public int maxIndex = 0;
	public OnInitializeItem onInitializeItem;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected UIScrollView mScroll;
	protected bool mHorizontal = false;
	protected List<Transform> mChildren = new List<Transform>();

	protected virtual void Start()
	{
		SortBasedOnScrollMovement();
		WrapContent();
		if (mPanel != null) mPanel.onClipMove += OnMove;
	}

	protected virtual void OnMove(UIPanel panel)
	{
		WrapContent();
	}

	/// <summary>Finds the panel and scroll view above; false when there is none.</summary>
	protected bool CacheScrollView()
	{
		mTrans = transform;
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		mScroll = (mPanel != null) ? mPanel.GetComponent<UIScrollView>() : null;
		if (mScroll == null) return false;
		mHorizontal = mScroll.movement == UIScrollView.Movement.Horizontal;
		return true;
	}

	/// <summary>Takes the active children in the scroll direction's order and puts them a row (or column) apart from the origin.</summary>
	public void SortBasedOnScrollMovement()
	{
		if (!CacheScrollView()) return;
		mChildren.Clear();
		for (int i = 0; i < mTrans.childCount; ++i)
		{
			Transform t = mTrans.GetChild(i);
			if (t.gameObject.activeInHierarchy) mChildren.Add(t);
		}
		if (mHorizontal) mChildren.Sort(UIGrid.SortHorizontal);
		else mChildren.Sort(UIGrid.SortVertical);

		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(t, i);
		}
	}

	/// <summary>Moves each child that is more than half the items' span from the clip centre to the other end, within minIndex..maxIndex.</summary>
	public void WrapContent()
	{
		if (mPanel == null || mChildren.Count == 0) return;
		float extents = itemSize * mChildren.Count * 0.5f;
		Vector4 clip = mPanel.finalClipRegion;
		// The clip centre in this object's space.
		Vector3 origin = NGUIMath.ToAncestorSpace(mTrans, mPanel.transform, Vector3.zero);
		float centre = mHorizontal ? clip.x - origin.x : clip.y - origin.y;
		bool limited = minIndex != maxIndex;

		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			Vector3 pos = t.localPosition;
			float along = mHorizontal ? pos.x : pos.y;
			float distance = along - centre;
			float moved = along;
			if (distance < -extents) moved = along + extents * 2f;
			else if (distance > extents) moved = along - extents * 2f;
			if (moved == along) continue;

			int realIndex = Mathf.RoundToInt(moved / itemSize);
			if (limited && (realIndex < minIndex || realIndex > maxIndex)) continue;
			if (mHorizontal) pos.x = moved;
			else pos.y = moved;
			t.localPosition = pos;
			UpdateItem(t, i);
		}
	}

	/// <summary>Tells onInitializeItem where the item now stands.</summary>
	protected virtual void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem == null) return;
		int realIndex = mHorizontal ? Mathf.RoundToInt(item.localPosition.x / itemSize) : Mathf.RoundToInt(item.localPosition.y / itemSize);
		onInitializeItem(item.gameObject, index, realIndex);
	}
}
