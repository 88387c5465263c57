// Stand-in for NGUI: a widget that keeps its colour, alpha, depth, size and pivot; written from the callers in src/.

using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public virtual int width
	{
		get { return mWidth; }
		set { mWidth = Mathf.Max(0, value); }
	}

	public virtual int height
	{
		get { return mHeight; }
		set { mHeight = Mathf.Max(0, value); }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	/// <summary>Where the transform sits in the widget's rectangle, (0,0) bottom left to (1,1) top right.</summary>
	internal Vector2 pivotOffset { get { return GetPivotOffset(mPivot); } }

	public Vector2 localSize { get { return new Vector2(width, height); } }

	/// <summary>The panel that draws this widget: the nearest one up the hierarchy.</summary>
	public UIPanel panel { get { return GetComponentInParent<UIPanel>(); } }

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	/// <summary>Snaps the widget's position to whole pixels.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		pos.z = Mathf.Round(pos.z);
		transform.localPosition = pos;
	}

	/// <summary>
	/// Fits this widget to the rectangle of the widget on target, each edge moved by its offset in pixels
	/// (left and right along x, bottom and top along y). The fit is done once, when called.
	/// </summary>
	public void SetAnchor(GameObject target, int left, int bottom, int right, int top)
	{
		if (target == null) return;
		UIWidget tw = NGUITools.Existing<UIWidget>(target);
		float tx0 = 0f, ty0 = 0f, tx1 = 0f, ty1 = 0f;
		if (tw != null)
		{
			Vector2 po = tw.pivotOffset;
			tx0 = -po.x * tw.width;
			ty0 = -po.y * tw.height;
			tx1 = tx0 + tw.width;
			ty1 = ty0 + tw.height;
		}
		Vector3 bl = ToParentSpace(target.transform, new Vector3(tx0 + left, ty0 + bottom, 0f));
		Vector3 tr = ToParentSpace(target.transform, new Vector3(tx1 + right, ty1 + top, 0f));
		int w = Mathf.RoundToInt(tr.x - bl.x);
		int h = Mathf.RoundToInt(tr.y - bl.y);
		SetDimensions(w, h);
		Vector2 mine = pivotOffset;
		Vector3 pos = transform.localPosition;
		pos.x = bl.x + mine.x * w;
		pos.y = bl.y + mine.y * h;
		transform.localPosition = pos;
	}

	/// <summary>A point of other's local space in the space of this widget's parent.</summary>
	Vector3 ToParentSpace(Transform other, Vector3 p)
	{
		Transform parent = transform.parent;
		for (Transform t = other; t != null; t = t.parent)
			if (t == parent) return NGUIMath.ToAncestorSpace(other, parent, p);
		Vector3 world = NGUIMath.ToAncestorSpace(other, null, p);
		return parent != null ? parent.InverseTransformPoint(world) : world;
	}

	internal static Vector2 GetPivotOffset(Pivot pv)
	{
		float x = (pv == Pivot.TopLeft || pv == Pivot.Left || pv == Pivot.BottomLeft) ? 0f
			: (pv == Pivot.TopRight || pv == Pivot.Right || pv == Pivot.BottomRight) ? 1f : 0.5f;
		float y = (pv == Pivot.BottomLeft || pv == Pivot.Bottom || pv == Pivot.BottomRight) ? 0f
			: (pv == Pivot.TopLeft || pv == Pivot.Top || pv == Pivot.TopRight) ? 1f : 0.5f;
		return new Vector2(x, y);
	}
}
