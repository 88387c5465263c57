/// <summary>
/// Tab of an emotion, read from the emotion sheet's Type text.
/// </summary>
public enum EMOTION_TYPE
{
    GENERAL,
    GROUP,
    SPECIAL,
    TOGETHER,
    FUNCTION,
    SHOP,
}
