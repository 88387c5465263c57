/// <summary>
/// The date-kind byte of the limited-sale items in the user-info answer.
/// </summary>
public enum DATE_TYPE
{
	ORDINARY = 1,
	TIMELIMIT = 2,
	PERMANENT = 3,
}
