/// <summary>
/// The request kinds of the attendance event (CS_REQ_EVENT_ATTENDANCE), sent as a byte.
/// </summary>
public enum eAttendanceType
{
	NONE = 0,
	GetData = 1,        // the week's check-ins and the stamps held
	Success = 2,        // today's check-in
	BuyOtherDay = 3,    // a missed day bought for its price
	UseStamp = 4,       // stamps spent
}
