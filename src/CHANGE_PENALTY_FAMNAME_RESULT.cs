/// <summary>
/// The result byte of a forced fam-name change; any other value is a failure code handed to the
/// caller.
/// </summary>
public enum CHANGE_PENALTY_FAMNAME_RESULT
{
	SUCCESS = 1,
}
