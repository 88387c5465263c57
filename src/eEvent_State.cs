/// <summary>
/// Event an item belongs to. NONE is the default, so an item is a room-punching item only when
/// set so.
/// </summary>
public enum eEvent_State
{
    NONE = 0,
    ROOM_PUNCHING,
}
