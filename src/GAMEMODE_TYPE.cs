/// <summary>
/// Play style of a mode (CustomFunction.GetModeType).
/// </summary>
public enum GAMEMODE_TYPE
{
    NONE = 0,
    CLASSIC,
    BUBBLE,
    QUIZ,
}
