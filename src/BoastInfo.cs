/// <summary>
/// One queued boast: who got which accessory, and the bonuses it gives.
/// </summary>
public class BoastInfo
{
	public string name;
	public uint accID;
	public uint exp;
	public uint beat;
	public uint couple;
	public uint fam;
	public uint coin;
}
