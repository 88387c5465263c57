/// <summary>
/// The plain result byte of many answers (a lookup, a shout, a secession ...): 1 done, 0 not.
/// </summary>
public enum eResult
{
	FAILURE = 0,
	SUCCESS = 1,
}
