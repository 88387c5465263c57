using System;

/// <summary>
/// One dance clip row. The BPM, fail and ready tables give a serial number and an ID, and the ID
/// column holds the DANCETYPE number of the row; the general tables (rank, SMTB, bomb, meeting,
/// zombie) name the type as text and give a figure and up to two bundles (left and right partner).
/// </summary>
[Serializable]
[Beebyte.Obfuscator.SkipRename]
public class DanceInfo
{
	public int SN;
	public int ID;
	public string AniName;
	/// <summary> Tempo the clip was made at; the player speeds it by song BPM / StandardBPM. </summary>
	public float StandardBPM;
	public DANCETYPE DanceType;
	public FIGURE Figure;
	public GENDER Gender;
	public ABInfo ABInfo;
	/// <summary> The right-hand (partner) clip of a paired dance; null or blank when there is none. </summary>
	public ABInfo ABInfo2;

	public void SetInfo(int _sn, int _id, int _standardBPM, string _aniName, ABInfo _info)
	{
		SetInfo(_sn, _id, _aniName, _info);
		StandardBPM = _standardBPM;
	}

	public void SetInfo(int _sn, int _id, string _aniName, ABInfo _info)
	{
		SN = _sn;
		ID = _id;
		AniName = _aniName;
		DanceType = (DANCETYPE)_id;
		ABInfo = _info;
	}

	public void SetInfo(string _type, FIGURE _figure, ABInfo _left, ABInfo _right)
	{
		DanceType = (DANCETYPE)Enum.Parse(typeof(DANCETYPE), _type.Trim(), true);
		Figure = _figure;
		ABInfo = _left;
		ABInfo2 = _right;
		AniName = _left != null ? _left.AssetName : null;
	}

	public void SetGender(GENDER _gender)
	{
		Gender = _gender;
	}
}
