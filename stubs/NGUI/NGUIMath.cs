// Stand-in for NGUI: maths helpers (widget bounds, spring step, world to UI point); written from the callers in src/.

using UnityEngine;

public static class NGUIMath
{
	/// <summary>Moves from towards to by a spring of the given strength over deltaTime, the same whatever the frame rate.</summary>
	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		float f = 1f - (float)System.Math.Exp(-strength * deltaTime);
		return Vector3.Lerp(from, to, f);
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		return CalculateRelativeWidgetBounds(trans, true);
	}

	/// <summary>Bounds of the widgets under trans (trans's own included) in trans's space; inactive ones only when considerInactive.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive)
	{
		if (trans == null) return new Bounds(Vector3.zero, Vector3.zero);
		UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>(considerInactive);
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		for (int i = 0; i < widgets.Length; ++i)
		{
			UIWidget w = widgets[i];
			if (!considerInactive && !w.enabled) continue;
			Vector2 po = w.pivotOffset;
			float x0 = -po.x * w.width, y0 = -po.y * w.height;
			float x1 = x0 + w.width, y1 = y0 + w.height;
			for (int c = 0; c < 4; ++c)
			{
				Vector3 p = new Vector3((c & 1) == 0 ? x0 : x1, (c & 2) == 0 ? y0 : y1, 0f);
				p = ToAncestorSpace(w.transform, trans, p);
				if (!any) { min = p; max = p; any = true; }
				else
				{
					min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
					max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
				}
			}
		}
		if (!any) return new Bounds(Vector3.zero, Vector3.zero);
		return new Bounds((min + max) * 0.5f, max - min);
	}

	/// <summary>A point in from's local space expressed in the space of ancestor (a parent, grandparent... of from, or from itself).</summary>
	internal static Vector3 ToAncestorSpace(Transform from, Transform ancestor, Vector3 p)
	{
		for (Transform t = from; t != null && t != ancestor; t = t.parent)
		{
			Vector3 s = t.localScale;
			p = new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
			p = t.localRotation * p + t.localPosition;
		}
		return p;
	}

	/// <summary>The point of worldPos (seen by worldCam) on the UI seen by uiCam, in the space of relativeTo's parent.</summary>
	public static Vector3 WorldToLocalPoint(Vector3 worldPos, Camera worldCam, Camera uiCam, Transform relativeTo)
	{
		if (worldCam == null || uiCam == null || relativeTo == null) return Vector3.zero;
		Vector3 vp = worldCam.WorldToViewportPoint(worldPos);
		Vector3 uiWorld = uiCam.ViewportToWorldPoint(vp);
		Transform parent = relativeTo.parent;
		return parent != null ? parent.InverseTransformPoint(uiWorld) : uiWorld;
	}
}
