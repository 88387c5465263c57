/// <summary>
/// How fast DialoguePrinter types a message, slowest first.
/// </summary>
public enum DialogueCharSpeed
{
    VERY_SLOW,
    SLOW,
    NORMAL,
    FAST,
    VERY_FAST,
}
