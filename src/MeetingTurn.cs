/// <summary>
/// Turn of a meeting-mode round, in play order; each turn hands on to the next and the last to the
/// first. My is the male propose turn, when the player's own score drives the proposal.
/// </summary>
public enum MeetingTurn
{
    Propose_Male = 0,
    Propose_Female,
    CoupleMissin1,
    CoupleMissin2,

    My = Propose_Male,
}
