/// <summary>
/// Language of a text sheet column: XmlIO reads the column named after the value. No caller names
/// a value yet.
/// </summary>
public enum Language
{
}
