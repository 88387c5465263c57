/// <summary>
/// The game's own day of the week; it shadows System.DayOfWeek in the global namespace. Sunday is
/// 0 through Saturday 6, as System.DayOfWeek counts and as the attendance sheet's WeekType column
/// writes them, so a System.DayOfWeek casts straight across. ALL asks for the whole week.
/// </summary>
public enum DayOfWeek
{
    Sunday = 0,
    Monday,
    Tuesday,
    Wednesday,
    Thursday,
    Friday,
    Saturday,

    ALL,
}
