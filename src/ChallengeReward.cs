/*
 * Plain serializable record holding an item type, item ID, count and day value.
 */
using System;
using Beebyte.Obfuscator;

[Serializable]
[SkipRename]
public class ChallengeReward
{
	public eItemType ItemType;
	public int ItemID;
	public int Count;
	public DAY Day;
}
