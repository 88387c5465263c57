using System;

/// <summary>
/// One floor of the IQ tower reward table: the IQ reached and the gold it costs or pays.
/// </summary>
[Serializable]
[Beebyte.Obfuscator.SkipRename]
public class IQTOWER_REWARD_DATA
{
	public int ID;
	public int IQ;
	public int Gold;
}
