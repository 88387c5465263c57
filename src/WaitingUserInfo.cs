/// <summary>
/// A user waiting for the fam's approval to join.
/// </summary>
public class WaitingUserInfo
{
    public uint UID;
    public GENDER Gender;
    public string NickName;
}
