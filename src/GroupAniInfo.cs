/*
 * Serializable record for one group emotion: its ID, asset bundle info, group name and type, and
 * target position names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Group emotion data.
/// </summary>
[Serializable]
[Beebyte.Obfuscator.SkipRenameAttribute]
public class GroupAniInfo
{
	public int ID;
	public ABInfo ABInfo;
	public string groupName = string.Empty;
	public string groupType = string.Empty;
	public List<string> targetPosName = new List<string>();
}
