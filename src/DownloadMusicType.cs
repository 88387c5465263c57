/// <summary>
/// The kind byte of CS_REQ_DOWNLOAD: the player starts or ends downloading a room's song.
/// </summary>
public enum DownloadMusicType
{
	DMT_READY = 1,
	DMT_END = 2,
}
