/// <summary>
/// The gender byte of the user-info answer's base info, on the wire numbers of GENDER (2 male);
/// any other byte is a female player.
/// </summary>
public enum eGender
{
	MALE = (int)GENDER.MALE,
}
