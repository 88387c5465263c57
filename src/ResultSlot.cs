/// <summary>
/// One player's line of a game result, as the result answer sends it: slot, rank, score, gains,
/// the item won and 32 result flags (bit j of the flag word is Flag[j], see Result_SlotFlag).
/// Name, Level and IsPlayer are filled in afterwards from the room's user list; the ladder fields
/// only come with a ranking room result.
/// </summary>
public class ResultSlot
{
	public int Slot;
	public int Rank;
	public uint Score;
	public int Exp;
	public int Beat;
	public int MagicGauge;
	/// <summary> Table type of the item won; -1 (or 0xFF on the wire) when none. </summary>
	public int ItemType = -1;
	public int ItemID;
	public int ItemExpration;
	public bool[] Flag = new bool[32];

	public uint LadderScore;
	public uint AddLadderScore;

	public string Name = string.Empty;
	public int Level;
	public bool IsPlayer;

	public bool isGetItem
	{
		get { return ItemType != -1 && ItemType != byte.MaxValue && ItemID != 0; }
	}
}
