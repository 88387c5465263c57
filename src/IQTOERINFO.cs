using System;

/// <summary>
/// One stage of the IQ tower table: its ID and the bundle of the stage.
/// </summary>
[Serializable]
[Beebyte.Obfuscator.SkipRename]
public class IQTOERINFO
{
	public int ID;
	public ABInfo StageInfo;
}
