/// <summary>
/// The result byte of a quest hand-in (SC_ANS_QUEST, sub-type SC_END_MISSION).
/// </summary>
public enum QUEST_END_RESULT
{
	SUCCEED = 1,
	FAIL = 2,
}
