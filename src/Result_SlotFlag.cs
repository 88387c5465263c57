/// <summary>
/// Indices into ResultSlot.Flag that the code names (bit numbers of the result flag word).
/// The result screens also read the other bits by number: 1 top score, 2 personal best,
/// 4 exp bonus, 5 beat bonus, 6 magic bonus, 7 couple bonus, 9 general, 10 fam, 11 and 12.
/// Bit 3 lights the magic badge together with bit 6, being the magic item won.
/// </summary>
public enum Result_SlotFlag
{
	IsLevelUp = 0,
	IsMagicItem = 3,
	IsGetLuckStar = 8,
}
