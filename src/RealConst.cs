/// <summary>
/// Item numbers the item-use packets (CS_REQ_ITEMUSE / SC_ANS_ITEMUSE) single out, grouped by
/// kind. They are the items' numbers in the item tables, so every one is distinct; the emoticon
/// broadcasts name the brooch and adventure items by their accessory numbers.
/// </summary>
public static class RealConst
{
	public enum DM_DECORATION_TYPE
	{
		DECO_BACKGROUND = 9001,
		DECO_CHAT = 9002,
	}

	public enum DM_ACCESSORY_TYPE
	{
		ITEM_BROOCH = 9101,
		ITEM_BROCH_ACHIEVE = 9102,
		ITEM_BROCH_ACHIEVE_FIX = 9103,
		ITEM_ADVANTURE = 9104,
	}

	public enum DM_ETC_TYPE
	{
		NICK_CHANGE = 9201,
		RESURRECTION_TOOL = 9202,
	}

	public enum DM_EMOTICON_TYPE
	{
		ITEM_BROOCH = DM_ACCESSORY_TYPE.ITEM_BROOCH,
		ITEM_ADVANTURE = DM_ACCESSORY_TYPE.ITEM_ADVANTURE,
		DG_RED = 9301,
		DG_BLUE = 9302,
	}
}
