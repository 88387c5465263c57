/// <summary>
/// The kind byte after the mode in the in-game reports (CS_REQ_GAMEMODE / SC_ANS_GAMEMODE): 1 a
/// mode's own state (bombs, zombie marks, the beat board), 2 a judged score, 3 crazy and partner
/// events.
/// </summary>
public enum eInfoType
{
	Dummy = 1,
	Judge = 2,
	Crazy = 3,
}
