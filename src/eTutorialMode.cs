/// <summary>
/// Three tutorial modes, CLASSIC, BUBBLE and SYNC, with values 0, 1 and 2.
/// </summary>
public enum eTutorialMode
{
    CLASSIC,
    BUBBLE,
    SYNC,
}
