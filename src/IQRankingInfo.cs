/// <summary>
/// Ladder user entry for the IQ ranking, adding the previous rank and IQ.
/// </summary>
public class IQRankingInfo : LadderUserInfo
{
    public int PreRank;
    public int IQ;
}
