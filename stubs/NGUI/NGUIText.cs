// Stand-in for NGUI: text layout without a font (each glyph half the font size wide, full width for wide scripts), BBCode-aware; written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }

	/// <summary>One visible character and the link it belongs to.</summary>
	internal struct Glyph
	{
		public char ch;
		public string url;
	}

	/// <summary>A laid out line: the glyphs from start (count of them) and its width in pixels.</summary>
	internal struct Line
	{
		public int start;
		public int count;
		public float width;
	}

	// Settings of the label being measured, set by UILabel.UpdateNGUIText.
	internal static int fontSize = 16;
	internal static float regionWidth = 1000000f;
	internal static int spacingY = 0;
	internal static Alignment alignment = Alignment.Left;

	static readonly Dictionary<int, float> mGlyphWidths = new Dictionary<int, float>();

	/// <summary>Measures the glyphs of the text at the current font size so later layouts find them ready.</summary>
	public static void Prepare(string text)
	{
		if (string.IsNullOrEmpty(text)) return;
		for (int i = 0; i < text.Length; ++i) GetGlyphWidth(text[i]);
	}

	/// <summary>Makes the text show as typed: every '[' is written as "[[]" so no BBCode is read from it.</summary>
	public static string EscapeSymbols(string text)
	{
		if (string.IsNullOrEmpty(text)) return text;
		return text.Replace("[", "[[]");
	}

	internal static float GetGlyphWidth(char ch)
	{
		int key = (fontSize << 16) | ch;
		float w;
		if (mGlyphWidths.TryGetValue(key, out w)) return w;
		bool wide = ch >= 0x1100 && !(ch >= 0xFF61 && ch <= 0xFFDC);
		w = wide ? fontSize : fontSize * 0.5f;
		mGlyphWidths[key] = w;
		return w;
	}

	/// <summary>The visible characters of the text, with BBCode tags removed and links remembered.</summary>
	internal static List<Glyph> Parse(string text)
	{
		List<Glyph> list = new List<Glyph>();
		if (string.IsNullOrEmpty(text)) return list;
		string url = null;
		for (int i = 0; i < text.Length; ++i)
		{
			char c = text[i];
			if (c == '[')
			{
				if (i + 2 < text.Length && text[i + 1] == '[' && text[i + 2] == ']')
				{
					list.Add(new Glyph { ch = '[', url = url });
					i += 2;
					continue;
				}
				int close = text.IndexOf(']', i + 1);
				if (close > i)
				{
					string tag = text.Substring(i + 1, close - i - 1);
					if (IsTag(tag))
					{
						if (tag.StartsWith("url=")) url = tag.Substring(4);
						else if (tag == "/url") url = null;
						i = close;
						continue;
					}
				}
			}
			list.Add(new Glyph { ch = c, url = url });
		}
		return list;
	}

	static bool IsTag(string tag)
	{
		switch (tag)
		{
			case "-": case "b": case "/b": case "i": case "/i": case "u": case "/u": case "s": case "/s":
			case "sub": case "/sub": case "sup": case "/sup": case "c": case "/c": case "/url":
				return true;
		}
		if (tag.StartsWith("url=")) return true;
		if (tag.Length != 2 && tag.Length != 6 && tag.Length != 8) return false;
		for (int i = 0; i < tag.Length; ++i)
			if (!IsHex(tag[i])) return false;
		return true;
	}

	static bool IsHex(char c)
	{
		return (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');
	}

	/// <summary>Breaks the glyphs into lines at newlines and, past regionWidth, at the last space (or anywhere for no space).</summary>
	internal static List<Line> Wrap(List<Glyph> glyphs)
	{
		List<Line> lines = new List<Line>();
		int start = 0;
		float width = 0f;
		int lastSpace = -1;
		for (int i = 0; i < glyphs.Count; ++i)
		{
			char c = glyphs[i].ch;
			if (c == '\n')
			{
				lines.Add(new Line { start = start, count = i - start, width = width });
				start = i + 1;
				width = 0f;
				lastSpace = -1;
				continue;
			}
			float w = GetGlyphWidth(c);
			if (width + w > regionWidth && i > start)
			{
				int breakAt = (lastSpace > start) ? lastSpace : i;
				lines.Add(new Line { start = start, count = breakAt - start, width = Measure(glyphs, start, breakAt) });
				start = (breakAt == lastSpace) ? breakAt + 1 : breakAt;
				width = Measure(glyphs, start, i);
				lastSpace = -1;
			}
			if (c == ' ') lastSpace = i;
			width += w;
		}
		lines.Add(new Line { start = start, count = glyphs.Count - start, width = width });
		return lines;
	}

	static float Measure(List<Glyph> glyphs, int from, int to)
	{
		float w = 0f;
		for (int i = from; i < to; ++i) w += GetGlyphWidth(glyphs[i].ch);
		return w;
	}

	/// <summary>Width of the widest line and height of all lines of the text with the current settings.</summary>
	internal static Vector2 CalculatePrintedSize(string text)
	{
		if (string.IsNullOrEmpty(text)) return new Vector2(0f, 0f);
		List<Line> lines = Wrap(Parse(text));
		float w = 0f;
		for (int i = 0; i < lines.Count; ++i) w = Mathf.Max(w, lines[i].width);
		float h = lines.Count * fontSize + (lines.Count - 1) * spacingY;
		return new Vector2(Mathf.Ceil(w), h);
	}
}
