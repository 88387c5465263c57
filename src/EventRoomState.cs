/// <summary>
/// The state of the quiz survival event room, in the order the event runs: closed for maintenance,
/// announced (ready), open to enter, playing, ended.
/// </summary>
public enum EventRoomState
{
	Maintenance = 0,
	Ready,
	Enter,
	Playing,
	End,
}
