/*
 * Describes one title by its ID, style and front and back text, and reports whether the style
 * counts as good.
 */
using UnityEngine;

[Beebyte.Obfuscator.SkipRename]
[System.Serializable]
public class TitleInfo {
	private int id;
	private TitleStyle m_Style;
	private string m_Front;
	private string m_Back;

	public TitleInfo (int _id, TitleStyle _titleStyle, string _frontstr, string _backstr) {
		id = _id;
		m_Style = _titleStyle;
		m_Front = _frontstr;
		m_Back = _backstr;
	}

	public int ID {
		get {
			return id;
		}
	}

	public TitleStyle Style {
		get {
			return m_Style;
		}
	}

	public bool IsGoodTitle {
		get {
			// VERYBAD and BAD are the only styles that are not good; every other style counts as
			// good.
			if(m_Style == TitleStyle.VERYBAD || m_Style == TitleStyle.BAD) {
				return false;
			}
			return true;
		}
	}

	public string FrontStr {
		get {
			return m_Front;
		}
	}

	public string BackStr {
		get {
			return m_Back;
		}
	}
}
