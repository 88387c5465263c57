/// <summary>
/// Gender, received as a byte and read from the sheets as 2 male and 3 female
/// (XmlIO.StringToGender). MALE1 is 1, the meeting-room gender number a male player is sent
/// (UserInfo.MeetingGender: 1 male, 2 female).
/// </summary>
public enum GENDER
{
    NONE = 0,
    MALE1 = 1,
    MALE = 2,
    FEMALE = 3,
}
