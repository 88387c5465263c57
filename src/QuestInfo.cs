using System;

/// <summary>
/// One quest (event or tutorial) of the quest table, with the player's progress the server sends:
/// the inventory slot it is held in (-1 while not held), the count reached, whether it is done,
/// and its time limit. TempCount is the progress sent but not yet confirmed.
/// </summary>
[Serializable]
[Beebyte.Obfuscator.SkipRename]
public class QuestInfo
{
	public int ID;
	public string Title;
	public string Desc;
	public QUEST_TYPE Type;
	public string PopupUI;
	public int MaxCount;
	public bool IsLimit;

	public eItemType Male_ItemType;
	public int Male_ItemSeq;
	public int Male_Owner;
	public eItemType Female_ItemType;
	public int Female_ItemSeq;
	public int Female_Owner;

	public int Slot = -1;
	public int NowCount;
	public int TempCount;
	public bool IsComplete;
	public string LimitTime;
	public string CompleteTime;

	/// <summary> The count has reached the maximum. </summary>
	public bool FullCharge
	{
		get { return NowCount >= MaxCount; }
	}
}
