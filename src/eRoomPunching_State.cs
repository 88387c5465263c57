/// <summary>
/// The request kind byte of the room-punching event (CS_REQ_ROOMPUNCHING).
/// </summary>
public enum eRoomPunching_State
{
	INFORMATION_EVENT = 1,  // is the event on in this room
	ENTER_EVENT = 2,        // take part, with the room's password
}
