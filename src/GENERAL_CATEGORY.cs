/// <summary>
/// Category of a general item row. No caller names a value yet, so only the default 0 exists.
/// </summary>
public enum GENERAL_CATEGORY
{
}
