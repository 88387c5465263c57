/// <summary>
/// The result byte of the room-entry answer (SC_ANS_ENTERROOM).
/// </summary>
public enum RESULT
{
	NONE = 0,
	SUCCESS = 1,
	ENTER_ROOM_FULL = 2,            // no place left, not even to watch
	ENTER_ROOM_HALT = 3,            // the room is closed to entry
	ENTER_ROOM_PASSWORD = 4,        // wrong or missing password
	ENTER_ROOM_MAX_PLAYER = 5,      // every player slot taken; watching is possible
	NOT_PROPER_ENTER_TYPE = 6,      // the room does not take this way of entry
	SEEING_USER = 7,                // the room only takes watchers now
}
