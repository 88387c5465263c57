/// <summary>
/// Daily challenge states; NONE is 0, then PROGRESS 1 through UNACTIVE 4.
/// </summary>
public enum DailyChallenge_State
{
    NONE = 0,
    PROGRESS,
    SUCCESS,
    FAILURE,
    UNACTIVE,
}
