/// <summary>
/// Body type. The playable figures are 1 to 8, odd male and even female, as the sheets' number
/// codes write them (XmlIO.StringToFigure); the T forms (a grown partner's couple clips) are the
/// same figure plus 8. NONE and COMMON mark items any figure may wear.
/// </summary>
public enum FIGURE
{
    NONE = 0,

    M1 = 1,
    F1 = 2,
    M2 = 3,
    F2 = 4,
    M3 = 5,
    F3 = 6,
    M4 = 7,
    F4 = 8,

    M1T = M1 + 8,
    F2T = F2 + 8,
    M3T = M3 + 8,
    F3T = F3 + 8,
    M4T = M4 + 8,
    F4T = F4 + 8,

    COMMON = 17,
}
