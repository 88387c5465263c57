/// <summary>
/// Match kind passed by EventHub's ranking and challenge result delegates. No caller names a
/// value.
/// </summary>
public enum MATCH_TYPE
{
}
