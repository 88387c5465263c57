/// <summary>
/// Headline of a shout. The value is saved in PlayerPrefs and indexes the headline list's child
/// sprites, so it runs from 0 in the order the sprites are numbered (shout_instant_01promotion to
/// shout_instant_10propose).
/// </summary>
public enum eHeadlineType
{
    PROMOTION = 0,
    INVITATION,
    CONGRATS,
    CHEER,
    SYMPATHY,
    ENCOURAGE,
    ATTENDANCE,
    GENERAL,
    LOVE,
    PROPOSE,
}
