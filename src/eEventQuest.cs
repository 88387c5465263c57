/// <summary>
/// Quest IDs (QuestManager.GetQuest) the game asks for by name: the bubble mode tutorial and the
/// classic mode tutorial offered after it. The quest table's tutorial rows carry these IDs.
/// </summary>
public static class eEventQuest
{
	public const int QUEST_Tutorial_Bubblemode = 1;
	public const int QUEST_Tutorial_Classicmode = 2;
}
