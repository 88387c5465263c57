/// <summary>
/// Shop state passed by EventHub's balloon and brooch shop delegates. No caller names a value.
/// </summary>
public enum ShopStates
{
}
