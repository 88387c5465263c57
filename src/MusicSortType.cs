/// <summary>
/// Sort order of the song lists.
/// </summary>
public enum MusicSortType
{
    NONE = 0,
    LABEL,
    TITLE,
    SINGER,
    TIME,
    BPM,
    LEVEL,
    RECORD,
    SELECT,
}
