using System;

/// <summary>
/// A character animation row (idle, walk, shop and item animations), keyed by AniType.
/// </summary>
[Serializable]
[Beebyte.Obfuscator.SkipRename]
public class CharacterAniInfo : AniInfo_Base
{
	public string AniType;
	public float Frequency;

	public CharacterAniInfo()
	{
	}

	/// <summary>
	/// Plays an emotion clip as a character animation: same bundle and timing, named after the emotion.
	/// </summary>
	public CharacterAniInfo(EmotionAniInfo _emotion)
	{
		ABInfo = _emotion.ABInfo;
		AnimatorString = _emotion.AnimatorString;
		PlayTime = _emotion.PlayTime;
		IsLoop = _emotion.IsLoop;
		Figure = _emotion.Figure;
		AniType = _emotion.EmotionType;
	}
}
