/// <summary>
/// The sub-code byte of the fam answers on SC_ANS_GUILD: each request's own code, and the notices
/// the other members get of a new name or master.
/// </summary>
public enum GUILD_ANS
{
	GUILD_DESTROY = 2,
	ITEM_FAM_CHANGE_FAM_NAME = 3,
	ITEM_FAM_NOTICE_FAM_NAME = 4,
	ITEM_FAM_CHANGE_FAM_MASTER = 5,
	ITEM_FAM_NOTICE_FAM_MASTER = 6,
	FAM_EVENT_DONATE_INFO_SEND = 7,
	FAM_EVENT_DONATE = 8,
	FAM_EVENT_OPEN = 9,
	FAM_EVENT_CALCULATE = 10,
}
