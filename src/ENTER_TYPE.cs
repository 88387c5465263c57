/// <summary>
/// How a user is in a room, sent and received as a byte.
/// </summary>
public enum ENTER_TYPE
{
    NONE = 0,
    PLAYER,
    OBSERVER,
    HIDE,
}
