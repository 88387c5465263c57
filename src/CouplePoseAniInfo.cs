using System;
using System.Collections.Generic;

/// <summary>
/// A couple pose animation row. TargetFigure lists the figures that may play it (0 means any);
/// Obj_InfoList and Add_BipList pair each prop bundle with the bone it attaches to.
/// </summary>
[Serializable]
[Beebyte.Obfuscator.SkipRename]
public class CouplePoseAniInfo : AniInfo_Base
{
	public int ServerSendSN;
	public string AniType;
	public List<FIGURE> TargetFigure = new List<FIGURE>();
	public List<ABInfo> Obj_InfoList = new List<ABInfo>();
	public List<string> Add_BipList = new List<string>();
}
