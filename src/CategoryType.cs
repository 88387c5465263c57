/// <summary>
/// Shop category passed by the EventHub shop delegates. No caller names a value.
/// </summary>
public enum CategoryType
{
}
