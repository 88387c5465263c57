/// <summary>
/// Ladder user entry for the level ranking, adding the previous rank and level.
/// </summary>
public class LevelRankingInfo : LadderUserInfo
{
    public int PreRank;
    public int Level;
}
