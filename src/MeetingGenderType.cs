/// <summary>
/// Seat of a player in the meeting mode. The six seats are 0 to 5, males then females: they index
/// the result dummy's children (MeetingMode_Result) in the order of MeetingMode_UI's seat array.
/// None is no seat.
/// </summary>
public enum MeetingGenderType
{
    Male1 = 0,
    Male2,
    Male3,
    Female1,
    Female2,
    Female3,

    None,
}
