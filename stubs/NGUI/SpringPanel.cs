// Stand-in for NGUI: springs a panel's content to a target position over frames, moving the clip offset with it; written from the callers in src/.

using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	/// <summary>The spring whose onFinished is running.</summary>
	public static SpringPanel current;

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	protected UIPanel mPanel;
	protected Transform mTrans;
	protected UIScrollView mDrag;

	void Start()
	{
		// A spring panel goes with the panel it moves (NGUI requires one on its object).
		mPanel = NGUITools.Existing<UIPanel>(gameObject) ?? gameObject.AddComponent<UIPanel>();
		mDrag = NGUITools.Existing<UIScrollView>(gameObject);
		mTrans = transform;
	}

	void Update()
	{
		if (mTrans == null) Start();
		AdvanceTowardsPosition();
	}

	/// <summary>One step of the spring; on arrival it stops and runs onFinished with current set.</summary>
	protected virtual void AdvanceTowardsPosition()
	{
		float delta = RealTime.deltaTime;
		bool trigger = false;
		Vector3 before = mTrans.localPosition;
		Vector3 after = NGUIMath.SpringLerp(before, target, strength, delta);

		if ((after - target).sqrMagnitude < 0.01f)
		{
			after = target;
			enabled = false;
			trigger = true;
		}
		mTrans.localPosition = after;

		Vector3 offset = after - before;
		if (mPanel != null)
		{
			Vector2 co = mPanel.clipOffset;
			co.x -= offset.x;
			co.y -= offset.y;
			mPanel.clipOffset = co;
		}
		if (mDrag != null) mDrag.UpdateScrollbars(false);

		if (trigger && onFinished != null)
		{
			current = this;
			onFinished();
			current = null;
		}
	}

	/// <summary>Springs go's panel to pos with the strength; the spring is added when missing.</summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}
