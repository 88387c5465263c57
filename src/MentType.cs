/// <summary>
/// What the daily challenge's DJ says: the greeting at the start, or a remark when the player's
/// score is above or below the DJ's.
/// </summary>
public enum MentType
{
    Intro = 0,
    ScoreHigh,
    ScoreLow,
}
