/// <summary>
/// Size change that a worn event accessory gives the character.
/// </summary>
public enum EVENT_TYPE_ACC
{
    BIG,
    SMALL,
}
