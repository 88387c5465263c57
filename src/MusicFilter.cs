/// <summary>
/// Filter of the song lists.
/// </summary>
public enum MusicFilter
{
    NONE = 0,
    ALL,
    NEW,
    HOT,
    SELECT,
    SEARCH,
}
