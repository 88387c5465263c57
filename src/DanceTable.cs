using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dances of one game: the song's BPM picks one of the six tempo tables of BinaryDataReader
/// (dancetable_69 ... dancetable_192) for the dance and success parts; ready, fail and the
/// mode's extra dances (rank, SMTB, bomb, meeting, zombie) are looked up by type and figure.
/// Character managers add it to a "DanceTable" object; characters find it in the scene.
/// </summary>
public class DanceTable : MonoBehaviour
{
	/// <summary> Standard tempo of each tempo table, in the order of BinaryDataDefine.DanceTables. </summary>
	private static readonly float[] m_TableBPM = { 69f, 87f, 106f, 128f, 155f, 192f };

	private Dictionary<DANCETYPE, List<DanceInfo>> m_Dances;
	private GAMEMODE m_Mode = GAMEMODE.NONE;

	/// <summary>
	/// Takes the tempo table whose standard BPM is nearest the song's BPM.
	/// </summary>
	public void LoadTable(float _bpm, GAMEMODE _mode)
	{
		m_Mode = _mode;

		int index = 0;
		for (int i = 1; i < m_TableBPM.Length; i++)
		{
			if (Mathf.Abs(m_TableBPM[i] - _bpm) < Mathf.Abs(m_TableBPM[index] - _bpm))
				index = i;
		}

		var tables = BinaryDataReader.DanceTables;
		m_Dances = tables != null ? tables[index] : null;
	}

	public int DanceCount(DANCETYPE _type)
	{
		List<DanceInfo> list;
		if (m_Dances == null || !m_Dances.TryGetValue(_type, out list))
			return 0;
		return list.Count;
	}

	/// <summary>
	/// The _index-th dance of the type in the loaded tempo table, or null.
	/// </summary>
	public DanceInfo GetDance(DANCETYPE _type, int _index)
	{
		List<DanceInfo> list;
		if (m_Dances == null || !m_Dances.TryGetValue(_type, out list))
			return null;
		if (_index < 0 || _index >= list.Count)
			return null;
		return list[_index];
	}

	public DanceInfo GetReadyDance(DANCETYPE _type, int _index, GENDER _gender)
	{
		var table = _gender == GENDER.FEMALE ? BinaryDataReader.FemaleDance : BinaryDataReader.MaleDance;
		List<DanceInfo> list;
		if (table == null || !table.TryGetValue(_type, out list))
			return null;
		if (_index < 0 || _index >= list.Count)
			return null;
		return list[_index];
	}

	public DanceInfo GetFailDance(DANCETYPE _type, FIGURE _figure)
	{
		return Find(BinaryDataReader.Faildance, _type, _figure);
	}

	/// <summary>
	/// An extra dance (win, lose, provoke, bomb, meeting, zombie ...). The table of the loaded mode
	/// is asked first, since several tables hold a dance of the same type (win, lose); then the others.
	/// </summary>
	public DanceInfo GetAddDance(DANCETYPE _type, FIGURE _figure)
	{
		var own = ModeTable(m_Mode);
		DanceInfo info = Find(own, _type, _figure);
		if (info != null)
			return info;

		var tables = new Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>>[] {
			BinaryDataReader.Rankdance, BinaryDataReader.SMTBdance, BinaryDataReader.BombDance,
			BinaryDataReader.MeetingDance, BinaryDataReader.ZombieDance, BinaryDataReader.Faildance };
		for (int i = 0; i < tables.Length; i++)
		{
			if (tables[i] == own)
				continue;
			info = Find(tables[i], _type, _figure);
			if (info != null)
				return info;
		}
		return null;
	}

	/// <summary>
	/// Length in seconds of a clip at its standard tempo, by asset name (the length table keeps
	/// lower-case names); 0 when the clip is not listed.
	/// </summary>
	public float GetDanceLength(string _assetName)
	{
		var lengths = BinaryDataReader.DanceLengthList;
		float length;
		if (lengths == null || string.IsNullOrEmpty(_assetName) || !lengths.TryGetValue(_assetName.ToLower(), out length))
			return 0f;
		return length;
	}

	private static Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>> ModeTable(GAMEMODE _mode)
	{
		switch (_mode)
		{
			case GAMEMODE.SHOWMETHEBEAT_CLASSIC:
			case GAMEMODE.SHOWMETHEBEAT_BUBBLE:
			case GAMEMODE.ROTATION_SMTB_CLASSIC:
			case GAMEMODE.ROTATION_SMTB_BUBBLE:
				return BinaryDataReader.SMTBdance;
			case GAMEMODE.BOMB_CLASSIC:
			case GAMEMODE.BOMB_BUBBLE:
			case GAMEMODE.ROTATION_BOMB_CLASSIC:
			case GAMEMODE.ROTATION_BOMB_BUBBLE:
			case GAMEMODE.FAMBOMB_CLASSIC:
			case GAMEMODE.FAMBOMB_BUBBLE:
				return BinaryDataReader.BombDance;
			case GAMEMODE.MEETING_CLASSIC:
			case GAMEMODE.MEETING_BUBBLE:
				return BinaryDataReader.MeetingDance;
			case GAMEMODE.ZOMBIE_CLASSIC:
			case GAMEMODE.ZOMBIE_BUBBLE:
				return BinaryDataReader.ZombieDance;
			default:
				return BinaryDataReader.Rankdance;
		}
	}

	private static DanceInfo Find(Dictionary<DANCETYPE, Dictionary<FIGURE, DanceInfo>> _table, DANCETYPE _type, FIGURE _figure)
	{
		Dictionary<FIGURE, DanceInfo> byFigure;
		DanceInfo info;
		if (_table == null || !_table.TryGetValue(_type, out byFigure))
			return null;
		if (!byFigure.TryGetValue(_figure, out info))
			return null;
		return info;
	}
}
