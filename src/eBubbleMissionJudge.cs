/// <summary>
/// Result of a bubble-mode mission. Miss to All_Crazy index GameDefine.BubbleMissionJudgeString,
/// so they run 0 to 5 in that order; STATE_CARZY and FAIL are the team-match win and loss marks.
/// </summary>
public enum eBubbleMissionJudge
{
    Miss = 0,
    Bad,
    Cool,
    All_Combo,
    All_Wow,
    All_Crazy,

    STATE_CARZY,
    FAIL,
}
