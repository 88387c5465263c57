/// <summary>
/// The slots of the attendance window: the days of the week from Sunday (0) to Saturday (6), as
/// System.DayOfWeek numbers them, then the bonus slot lit once all seven days are checked.
/// </summary>
public enum eAttendanceDay
{
	Sunday = 0,
	Monday,
	Tuesday,
	Wednesday,
	Thursday,
	Friday,
	Saturday,
	Bonus,
}
