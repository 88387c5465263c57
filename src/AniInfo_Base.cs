using System;

/// <summary>
/// What every animation row shares: the clip's bundle, the Animator state it plays as, its length,
/// whether it loops and the body figure it was made for.
/// </summary>
[Serializable]
[Beebyte.Obfuscator.SkipRename]
public class AniInfo_Base
{
	public ABInfo ABInfo;
	public string AnimatorString;
	public float PlayTime;
	public bool IsLoop;
	public FIGURE Figure;
}
