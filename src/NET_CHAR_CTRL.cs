/// <summary>
/// The kinds of character move in the waiting room (CS_REQ_MOVE / SC_ANS_MOVE), sent as a byte.
/// </summary>
public enum NET_CHAR_CTRL
{
	NONE = 0,
	INPUT_Move = 1,     // walking: position, direction and the time it was sent
	INPUT_Stop = 2,     // stopped at a position
	MOVE_POS = 3,       // placed at a position (entering, coming back)
}
