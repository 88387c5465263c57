/// <summary>
/// How a room picks its song, sent as one byte with the room options. Normal: the song (or the
/// random song) set by the room's music fields.
/// </summary>
public enum MusicOption : byte
{
	Normal = 0,
}
