// Stand-in for NGUI: a batch of widgets of one panel drawn with one material at one render queue (nothing is drawn); written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class UIDrawCall
{
	public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }

	static readonly List<UIDrawCall> mActive = new List<UIDrawCall>();

	internal UIPanel panel;
	internal object material;
	internal readonly List<UIWidget> widgets = new List<UIWidget>();

	public int finalRenderQueue { get; internal set; }

	internal static UIDrawCall Create(UIPanel owner, object mat, int renderQueue)
	{
		UIDrawCall dc = new UIDrawCall();
		dc.panel = owner;
		dc.material = mat;
		dc.finalRenderQueue = renderQueue;
		mActive.Add(dc);
		return dc;
	}

	internal static void Release(UIDrawCall dc)
	{
		mActive.Remove(dc);
	}

	/// <summary>Drops the draw calls whose panel is gone or inactive.</summary>
	public static void ReleaseInactive()
	{
		for (int i = mActive.Count - 1; i >= 0; --i)
		{
			UIDrawCall dc = mActive[i];
			if (dc.panel == null || !dc.panel.gameObject.activeInHierarchy)
			{
				if (dc.panel != null) dc.panel.ForgetDrawCall(dc);
				mActive.RemoveAt(i);
			}
		}
	}
}
