/// <summary>
/// Judgement of a mission, sent and received as a byte. The values rise with the result, so
/// ordered comparisons work (a meeting proposal succeeds from NE_COOL up); JUDGE_END marks the
/// end of a mission.
/// </summary>
public enum MISSION_JUDGE
{
    NONE = 0,
    MISS,
    BAD,
    NORMAL,
    NE_COOL,
    COOL,
    GREAT,
    WOW,
    PERFECT,
    ALL_COMBO,
    ALL_WOW,
    ALL_CRAZY,

    JUDGE_END,
}
