// Stand-in for NGUI: springs the scroll view above it so that the child nearest the clip region's centre sits at the centre; written from the callers in src/.

using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public float springStrength = 8f;
	/// <summary>Called with the child that gets centred.</summary>
	public OnCenterCallback onCenter;
	public SpringPanel.OnFinished onFinished;

	UIScrollView mScrollView;
	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void Start()
	{
		Recenter();
	}

	void OnEnable()
	{
		if (mScrollView != null) mScrollView.onDragFinished = OnDragFinished;
	}

	void OnDragFinished()
	{
		if (enabled) Recenter();
	}

	/// <summary>Centres on the active child nearest the clip region's centre.</summary>
	public void Recenter()
	{
		if (mScrollView == null)
		{
			mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
			if (mScrollView == null) return;
			mScrollView.onDragFinished = OnDragFinished;
		}
		UIPanel panel = mScrollView.panel;
		if (panel == null) return;

		Vector4 clip = panel.finalClipRegion;
		Vector3 centre = new Vector3(clip.x, clip.y, 0f);
		Transform trans = transform;
		Transform closest = null;
		float best = float.MaxValue;
		for (int i = 0; i < trans.childCount; ++i)
		{
			Transform t = trans.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			Vector3 p = NGUIMath.ToAncestorSpace(t, panel.transform, Vector3.zero);
			float d = (p - centre).sqrMagnitude;
			if (d < best)
			{
				best = d;
				closest = t;
			}
		}
		CenterOn(closest);
	}

	/// <summary>Springs the scroll view so that target sits at the clip region's centre.</summary>
	public void CenterOn(Transform target)
	{
		if (mScrollView == null) mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (target == null || mScrollView == null || mScrollView.panel == null) return;
		UIPanel panel = mScrollView.panel;
		Vector4 clip = panel.finalClipRegion;
		Vector3 p = NGUIMath.ToAncestorSpace(target, panel.transform, Vector3.zero);
		Vector3 offset = new Vector3(p.x - clip.x, p.y - clip.y, 0f);
		if (mScrollView.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
		else if (mScrollView.movement == UIScrollView.Movement.Vertical) offset.x = 0f;

		mCenteredObject = target.gameObject;
		SpringPanel.Begin(panel.gameObject, panel.transform.localPosition - offset, springStrength).onFinished = onFinished;
		if (onCenter != null) onCenter(mCenteredObject);
	}
}
