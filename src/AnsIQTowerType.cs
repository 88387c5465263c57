/// <summary>
/// The kind byte of the IQ tower notices (SC_ANS_IQTOWER) heard by NetComponent_Notice.
/// </summary>
public enum AnsIQTowerType
{
	ReqChangeRecord = 5,    // another player set a new record
}
