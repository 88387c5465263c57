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
	/// Figures F1 to F4 are male bodies, every other figure female (as the DJ table reader maps them).
	/// </summary>
	public GENDER Gender
	{
		get
		{
			switch (Costume.m_Figure)
			{
				case FIGURE.F1:
				case FIGURE.F2:
				case FIGURE.F3:
				case FIGURE.F4:
					return GENDER.MALE;
				default:
					return GENDER.FEMALE;
			}
		}
	}
}
