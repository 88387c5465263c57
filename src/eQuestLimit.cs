/// <summary>
/// The limit byte of a quest in the quest answer: none, or once a year.
/// </summary>
public enum eQuestLimit
{
	NONE = 0,
	YEAR = 1,
}
