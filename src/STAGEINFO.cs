using System;

/// <summary>
/// One stage of the stage table: its bundle, large and small icons, and its kind.
/// </summary>
[Serializable]
[Beebyte.Obfuscator.SkipRename]
public class STAGEINFO
{
	public int ID;
	public ABInfo ABInfo;
	public ABInfo Icon_Large;
	public ABInfo Icon_Small;
	public StageType StageType;
}
