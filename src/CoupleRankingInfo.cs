/// <summary>
/// Ranking entry of one couple with previous and current rank, as the ranking answer sends it:
/// raw unsigned values and the two partners' gender bytes.
/// </summary>
public class CoupleRankingInfo
{
    public uint CurrentRank;
    public uint PrevRank;
    public uint CoupleUID;
    public uint CoupleLevel;
    public uint CouplePoint;
    public uint User1UID;
    public byte User1Gender;
    public string User1Name;
    public uint User2UID;
    public byte User2Gender;
    public string User2Name;
}
