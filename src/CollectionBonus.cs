/// <summary>
/// What a completed collection raises, in the order of the collection table's bonus columns
/// (bonus_exp, bonus_beat, bonus_Love, bonus_Fam); None when every column is 0.
/// </summary>
public enum CollectionBonus
{
	None = 0,
	Exp,
	Beat,
	Love,
	Fam,
}
