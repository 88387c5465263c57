/// <summary>
/// The failure result of the login server connection that still goes on to the update check:
/// 11, the server is under inspection (the update information's notice is shown).
/// </summary>
public enum ConnectionError
{
	ServerInspection = 11,
}
