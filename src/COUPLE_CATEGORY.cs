/// <summary>
/// Category of a couple item row. No caller names a value yet, so only the default 0 exists.
/// </summary>
public enum COUPLE_CATEGORY
{
}
