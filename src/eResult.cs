/// <summary>
/// The result byte of the player-lookup answers (SC_ANS_FELLOWSHIP and kin): 1 found, 0 not.
/// </summary>
public enum eResult
{
	FAILURE = 0,
	SUCCESS = 1,
}
