/// <summary>
/// Queued change to the waiting room's characters.
/// </summary>
public enum WR_CHAR_STATE
{
    ADD,
    CHANGE,
    REMOVE,
}
