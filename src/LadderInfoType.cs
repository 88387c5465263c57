/// <summary>
/// The request kind byte of the ladder (ranking match) request, CS_REQ_LADDER: 1 registers for a
/// ranking match (NetComponent_Ladder.SetLadderInfoType resets its registration guard for it).
/// </summary>
public enum LadderInfoType
{
	eDoRankingMatch = 1,
}
