using System;

/// <summary>
/// One face texture bundle of a face part: FaceName is the expression it shows ("normal", ...),
/// PremiumFace the premium animation type (empty for ordinary faces).
/// </summary>
[Serializable]
[Beebyte.Obfuscator.SkipRename]
public class ABInfo_Face : ABInfo
{
	public string FaceName;
	public bool IsPreLoad;
	public string PremiumFace;
}
