/// <summary>
/// Sub-codes on CS_REQ_GUILD / SC_ANS_GUILD for what the operators impose on a fam master.
/// </summary>
public enum GUILDMASTER_TYPE
{
	CHANGE_PENALTY_FAMNAME = 11,
}
