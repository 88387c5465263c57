/// <summary>
/// The bomb state byte of a bomb mode score board (NetComponent_IngameScore): the bomb passed on
/// by a right answer, the holder's team failed the combo and the bomb went off, or a shield kept it
/// away. 0 is a board with no bomb event.
/// </summary>
public enum MESSAGE_SERVER_TO_GAME
{
	SCORE_RESULT = 1,
	COMBO_RESULT = 2,
	SHIELD_RESULT = 3,
}
