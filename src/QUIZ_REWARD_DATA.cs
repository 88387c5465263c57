using System;

/// <summary>
/// Quiz reward gold for one player count and difficulty; Rewards[0] is first place's, up to sixth.
/// </summary>
[Serializable]
[Beebyte.Obfuscator.SkipRename]
public class QUIZ_REWARD_DATA
{
	public int ID;
	public int Player;
	public int Difficulty;
	public int[] Rewards = new int[6];
}
