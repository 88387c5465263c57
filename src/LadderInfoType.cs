/// <summary>
/// The request kind byte of the ladder (ranking match) request, CS_REQ_LADDER, answered under the
/// same kind: 1 registers for a ranking match (NetComponent_Ladder.SetLadderInfoType resets its
/// registration guard for it), 8 asks whether the ranking match is open at this hour.
/// </summary>
public enum LadderInfoType
{
	eDoRankingMatch = 1,
	eCheckRankingMatchTime = 8,
}
