using System;

/// <summary>
/// One stage of the stage table: its bundle, large and small icons, its kind, and whether
/// its animator stops under the spotlight.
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
	/// <summary> The stage's own animator is paused while the spotlight is on. </summary>
	public bool InactiveAnimator;
}
