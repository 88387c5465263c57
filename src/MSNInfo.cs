/// <summary>
/// A user on the friends list (friend, request or block list): UID, name, gender, the list group
/// the server files them under, and whether they are logged in.
/// </summary>
public class MSNInfo
{
	public uint UID;
	public string Name;
	public GENDER Gender;
	public uint GroupUID;
	public bool IsLogin;
}
