// Stand-in for NGUI: a text widget that keeps its text, font size, effect and overflow, and lays its text out (see NGUIText); written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stores a label's text and layout settings and, for the ResizeFreely and ResizeHeight overflows,
/// refits its size whenever the text, font size, line spacing, overflow or width changes.
/// UpdateNGUIText loads these settings into NGUIText's shared static fields, so it must run before
/// every measurement. GetUrlAtPosition picks the row from a fixed line height of font size plus
/// spacing, then walks that row's glyph widths to find the link under the point.
/// </summary>
public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }

	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] int mSpacingY = 0;
	[SerializeField] Font mTrueTypeFont;
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	[SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			FitToText();
		}
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = Mathf.Max(1, value); FitToText(); }
	}

	public int spacingY
	{
		get { return mSpacingY; }
		set { mSpacingY = value; FitToText(); }
	}

	public Font trueTypeFont
	{
		get { return mTrueTypeFont; }
		set { mTrueTypeFont = value; }
	}

	public Effect effectStyle
	{
		get { return mEffectStyle; }
		set { mEffectStyle = value; }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { mEffectColor = value; }
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set { mOverflow = value; FitToText(); }
	}

	public NGUIText.Alignment alignment
	{
		get { return mAlignment; }
		set { mAlignment = value; }
	}

	public override int width
	{
		get { return base.width; }
		set { base.width = value; if (mOverflow == Overflow.ResizeHeight) FitToText(); }
	}

	/// <summary>Size in pixels that the text takes when printed.</summary>
	public Vector2 printedSize
	{
		get
		{
			UpdateNGUIText();
			return NGUIText.CalculatePrintedSize(mText);
		}
	}

	/// <summary>Puts this label's settings into NGUIText, ready for measuring.</summary>
	public void UpdateNGUIText()
	{
		NGUIText.fontSize = mFontSize;
		NGUIText.spacingY = mSpacingY;
		NGUIText.regionWidth = (mOverflow == Overflow.ResizeFreely) ? 1000000f : mWidth;
		NGUIText.alignment = (mAlignment != NGUIText.Alignment.Automatic) ? mAlignment
			: (mPivot == Pivot.Left || mPivot == Pivot.TopLeft || mPivot == Pivot.BottomLeft) ? NGUIText.Alignment.Left
			: (mPivot == Pivot.Right || mPivot == Pivot.TopRight || mPivot == Pivot.BottomRight) ? NGUIText.Alignment.Right
			: NGUIText.Alignment.Center;
	}

	/// <summary>The link ([url=...]) under the given world position, or null when there is none.</summary>
	public string GetUrlAtPosition(Vector3 worldPos)
	{
		UpdateNGUIText();
		List<NGUIText.Glyph> glyphs = NGUIText.Parse(mText);
		if (glyphs.Count == 0) return null;
		List<NGUIText.Line> lines = NGUIText.Wrap(glyphs);

		Vector3 local = transform.InverseTransformPoint(worldPos);
		Vector2 po = pivotOffset;
		float left = -po.x * mWidth;
		float top = (1f - po.y) * mHeight;

		int row = Mathf.FloorToInt((top - local.y) / (mFontSize + mSpacingY));
		if (row < 0 || row >= lines.Count) return null;
		NGUIText.Line line = lines[row];

		float x = left;
		if (NGUIText.alignment == NGUIText.Alignment.Center) x += (mWidth - line.width) * 0.5f;
		else if (NGUIText.alignment == NGUIText.Alignment.Right) x += mWidth - line.width;

		for (int i = line.start; i < line.start + line.count; ++i)
		{
			float w = NGUIText.GetGlyphWidth(glyphs[i].ch);
			if (local.x >= x && local.x < x + w) return glyphs[i].url;
			x += w;
		}
		return null;
	}

	/// <summary>Labels that resize with their text take the printed size.</summary>
	void FitToText()
	{
		if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;
		Vector2 size = printedSize;
		if (mOverflow == Overflow.ResizeFreely) mWidth = Mathf.Max(2, Mathf.RoundToInt(size.x));
		mHeight = Mathf.Max(2, Mathf.RoundToInt(size.y));
	}
}
