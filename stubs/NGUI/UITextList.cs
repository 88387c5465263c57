// Stand-in for NGUI: a scrolling log shown on the label beside it; keeps the last paragraphs and shows the lines that fit; written from the callers in src/.

using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UITextList : MonoBehaviour
{
	const int paragraphHistory = 100;

	readonly List<string> mParagraphs = new List<string>();
	UILabel mLabel;
	// Wrapped lines hidden above the shown ones.
	int mOffset;

	UILabel textLabel
	{
		get
		{
			if (mLabel == null) mLabel = GetComponent<UILabel>();
			if (mLabel == null) mLabel = GetComponentInChildren<UILabel>();
			return mLabel;
		}
	}

	/// <summary>Adds a paragraph at the end and shows the newest lines.</summary>
	public void Add(string text)
	{
		mParagraphs.Add(text ?? "");
		while (mParagraphs.Count > paragraphHistory) mParagraphs.RemoveAt(0);
		mOffset = int.MaxValue;
		Rebuild();
	}

	/// <summary>Forgets every paragraph and empties the label.</summary>
	public void Clear()
	{
		ClearHistory();
		if (textLabel != null) textLabel.text = "";
	}

	/// <summary>Forgets every paragraph kept so far.</summary>
	public void ClearHistory()
	{
		mParagraphs.Clear();
		mOffset = 0;
	}

	/// <summary>A drag scrolls the text: down (negative y) shows earlier lines, up later ones.</summary>
	public void OnDrag(Vector2 delta)
	{
		UILabel lbl = textLabel;
		if (lbl == null) return;
		int lineHeight = Mathf.Max(1, lbl.fontSize + lbl.spacingY);
		mOffset += Mathf.RoundToInt(delta.y / lineHeight);
		Rebuild();
	}

	void Rebuild()
	{
		UILabel lbl = textLabel;
		if (lbl == null) return;
		List<string> lines = new List<string>();
		lbl.UpdateNGUIText();
		for (int p = 0; p < mParagraphs.Count; ++p)
		{
			string text = mParagraphs[p];
			List<NGUIText.Glyph> glyphs = NGUIText.Parse(text);
			List<NGUIText.Line> wrapped = NGUIText.Wrap(glyphs);
			if (wrapped.Count == 1) { lines.Add(text); continue; }
			for (int i = 0; i < wrapped.Count; ++i)
			{
				StringBuilder sb = new StringBuilder();
				for (int g = wrapped[i].start; g < wrapped[i].start + wrapped[i].count; ++g) sb.Append(glyphs[g].ch);
				lines.Add(sb.ToString());
			}
		}
		int visible = Mathf.Max(1, (lbl.height + lbl.spacingY) / Mathf.Max(1, lbl.fontSize + lbl.spacingY));
		int maxOffset = Mathf.Max(0, lines.Count - visible);
		mOffset = Mathf.Clamp(mOffset, 0, maxOffset);

		StringBuilder shown = new StringBuilder();
		for (int i = mOffset; i < lines.Count && i < mOffset + visible; ++i)
		{
			if (shown.Length > 0) shown.Append('\n');
			shown.Append(lines[i]);
		}
		lbl.text = shown.ToString();
	}
}
