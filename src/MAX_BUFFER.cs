/// <summary>
/// Fixed sizes on the wire: string fields in bytes (UTF-16, so half as many characters) and the
/// slot counts of a room.
/// </summary>
public static class MAX_BUFFER
{
	public const int NAME = 60;
	public const int UID_NAME = 60;
	public const int TITLE = 100;
	public const int SLOTCOUNT = 6;
	public const int OBSERVERCOUNT = 6;
	public const int GHOSTCOUNT = 6;
}
