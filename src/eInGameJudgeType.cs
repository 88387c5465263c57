/// <summary>
/// Judgement of one bubble note, worst first.
/// </summary>
public enum eInGameJudgeType
{
    Miss,
    Bad,
    Cool,
    Wow,
    Crazy,
}
