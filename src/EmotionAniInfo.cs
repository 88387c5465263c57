using System;

/// <summary>
/// An emotion animation row: the clip, and an optional prop (Obj_Info) attached to the bone Add_BIP.
/// </summary>
[Serializable]
[Beebyte.Obfuscator.SkipRename]
public class EmotionAniInfo : AniInfo_Base
{
	public int ID;
	public string EmotionType;
	public ABInfo Obj_Info;
	public string Add_BIP;
}
