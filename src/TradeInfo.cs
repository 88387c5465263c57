/// <summary>
/// A trade offer between two players: the other player (UID and name), the item offered, how many
/// and the price asked.
/// </summary>
public class TradeInfo
{
	public uint UID;
	public string Name;
	public ItemInfo ItemInfo;
	public int ItemCount;
	public int ItemPrice;
}
