using System;

/// <summary>
/// One song of the classic music table: title, singer, difficulty, tempo, length in seconds, the
/// start delay, and per mission (Count of them) the beat length, key pattern ID, the two mission
/// IDs and the dance, success dance and fail dance IDs.
/// </summary>
[Serializable]
[Beebyte.Obfuscator.SkipRename]
public class Keynote_Classic
{
	public int ID;
	public string Title;
	public string Singer;
	public int Difficulty;
	public float BPM;
	public int Second;
	public float StartDelay;
	public int[] Length;
	public int[] KeyPatternID;
	public int[] MissionID1;
	public int[] MissionID2;
	public int[] DanceID;
	public int[] SuccessID;
	public int[] FailID;
	public int Count;
}
