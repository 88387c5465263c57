/// <summary>
/// Category of an accessory row. No caller names a value yet, so only the default 0 exists.
/// </summary>
public enum ACCESSORY_CATEGORY
{
}
