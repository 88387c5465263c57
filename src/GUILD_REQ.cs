/// <summary>
/// The sub-code byte of the fam requests on CS_REQ_GUILD (1 is the fam's creation, see
/// NetComponent_FamCreate; GUILDMASTER_TYPE shares this byte).
/// </summary>
public enum GUILD_REQ
{
	GUILD_DESTROY = 2,
	GUILD_ITEM_FAM_CHANGE_FAM_NAME = 3,
	GUILD_ITEM_FAM_CHANGE_FAM_MASTER = 5,
	FAM_EVENT_DONATE_INFO_SEND = 7,
	FAM_EVENT_DONATE = 8,
	FAM_EVENT_OPEN = 9,
	FAM_EVENT_CALCULATE = 10,
}
