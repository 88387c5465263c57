/// <summary>
/// The result byte of a ranking match registration (the ladder answer of kind 1) when it is not 1
/// (registered): the player's grade has no ladder group, the ranking match is closed at this hour,
/// or the player is under a leaving penalty.
/// </summary>
public enum LadderServerError
{
	eNotLadderGroup = 2,
	eNotCurrentTime = 3,
	eInPeanlty = 4,
}
