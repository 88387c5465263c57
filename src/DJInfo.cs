using System;

/// <summary>
/// A daily challenge DJ: name, speech balloon, costume and the lines said at the intro and after a
/// high or low score. A DJ's rows share one ID; the row with a BalloonID gives name and costume.
/// </summary>
[Serializable]
[Beebyte.Obfuscator.SkipRename]
public class DJInfo
{
	public int ID;
	public string DJ_Name = string.Empty;
	public int BalloonID;
	public FigureChar Costume = new FigureChar();
	public string[] IntroArray = new string[0];
	public string[] ScoreHighArray = new string[0];
	public string[] ScoreLowArray = new string[0];

	/// <summary>
	/// The DJ's gender follows the costume's figure.
	/// </summary>
	public GENDER Gender
	{
		get { return CustomFunction.GetGender(Costume.m_Figure); }
	}
}
