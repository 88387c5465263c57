/// <summary>
/// One player's outcome of a ranked match as the server sends it: result (1 win, 2 draw, 3 lose),
/// ladder grade and score, the score change, and the experience and beat gained.
/// </summary>
public class RankingMatchResultInfo
{
	public uint UID;
	public byte Result;
	public int LadderRank;
	public int LadderScore;
	public int AddLadderScore;
	public uint AddExp;
	public uint AddBeat;
}
