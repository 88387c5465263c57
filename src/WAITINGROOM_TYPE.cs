/// <summary>
/// A room's waiting room (RoomInfo.m_WRType, the premium waiting room item it is held in); 0 is
/// the plain waiting room with no premium room scheduled.
/// </summary>
public enum WAITINGROOM_TYPE
{
	NO_SCHEDULED = 0,
}
