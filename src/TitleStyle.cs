/// <summary>
/// Tone of a title, read from the title sheet's Style text; an unknown text leaves NONE.
/// </summary>
public enum TitleStyle
{
    NONE = 0,
    VERYGOOD,
    GOOD,
    BAD,
    VERYBAD,
    UNIQUE,
}
