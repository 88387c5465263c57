/// <summary>
/// Kind of dance clip in the dance tables: the per-BPM and gender tables group their rows by it,
/// and the fail, rank, SMTB, bomb, meeting and zombie tables key their per-figure clips by it.
/// </summary>
public enum DANCETYPE
{
    READY,
    DANCE1,
    DANCE2,
    SUCCESS1,
    SUCCESS2,
    FAIL1,
    FAIL2,
    WIN,
    LOSE,
    OPENING,
    ENDING,
    COUPLEWIN,
    PROVOKE,

    BOMB,
    BOMB_IDLE,

    MEETING_PROPOSE,
    MEETING_REACTION_SUCCESS,
    MEETING_REACTION_FAIL,
    MEETING_COUPLE_SUCCESS_Male,
    MEETING_COUPLE_SUCCESS_Female,
    MEETING_COUPLE_FAIL,
    MEETING_VOTEIDLE1,
    MEETING_VOTEIDLE2,

    ZOMBIE_READY,
    ZOMBIE_DANCE,
}
