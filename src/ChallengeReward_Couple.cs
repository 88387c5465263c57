using System;
using Beebyte.Obfuscator;

/// <summary>
/// One row of the challenge reward table: the reward a man gets and the reward a woman gets.
/// </summary>
[Serializable]
[SkipRename]
public class ChallengeReward_Couple
{
	public ChallengeReward maleinfo;
	public ChallengeReward femaleinfo;
}
