/// <summary>
/// Grade of a jewel material; the jewel sheet's iGradeType column holds the number. Like
/// STATE_TYPE beside it, the codes start at 1.
/// </summary>
public enum GRADE_TYPE
{
    LOW = 1,
    MIDDLE,
    HIGH,
}
