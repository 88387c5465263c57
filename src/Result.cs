/// <summary>
/// The plain result byte of many answers: 1 done, 0 not.
/// </summary>
public enum Result
{
	Failure = 0,
	Success = 1,
}
