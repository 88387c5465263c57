/// <summary>
/// The result byte of a forced nickname change (SC_ANS_PENALTYNICKNAME); any other value is a
/// failure code handed to the caller.
/// </summary>
public enum CHANGE_PENALTY_NICKNAME_RESULT
{
	SUCCESS = 1,
}
