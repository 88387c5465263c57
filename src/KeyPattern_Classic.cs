using System;

/// <summary>
/// One key pattern of the classic mode: Count keys (1 to 4) pressed in order, Key holding them.
/// The array holds three keys unless the pattern has four. IsSpace marks the space-bar beat,
/// which is not a row of the pattern table.
/// </summary>
[Serializable]
[Beebyte.Obfuscator.SkipRename]
public class KeyPattern_Classic
{
	public int Count;
	public KEYNOTETYPE_CLASSIC[] Key = new KEYNOTETYPE_CLASSIC[3];
	public bool IsSpace;
}
