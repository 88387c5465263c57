/// <summary>
/// The sub-type byte of the quest requests and answers (CS_REQ_QUEST / SC_ANS_QUEST).
/// </summary>
public enum PROTOCOL_MISSION
{
	NONE = 0,
	CS_COUNT_MISSION = 1,   // a quest's count goes up
	SC_COUNT_MISSION = 1,
	CS_END_MISSION = 2,     // a finished quest is handed in
	SC_END_MISSION = 2,
}
