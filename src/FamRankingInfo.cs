/// <summary>
/// One fam's ranking row: previous and current rank, level, name, points and master UID.
/// </summary>
public class FamRankingInfo
{
    public uint UID;
    public int PreRank;
    public int NowRank;
    public int FamLevel;
    public string FamName;
    public int FamPoint;
    public uint MasterUID;
}
