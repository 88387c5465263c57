/// <summary>
/// One stage of the daily challenge: its number (1 is the first) and the DJ to beat.
/// </summary>
public class DailyChallengeInfo
{
	public int Stage;
	public DJInfo DJ;
}
