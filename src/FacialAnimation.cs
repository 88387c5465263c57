using UnityEngine;

/// <summary>
/// Describe facial animation. Contain a string giving which type and a float for duration of that animation.
/// </summary>
[System.Serializable]
[Beebyte.Obfuscator.SkipRename]
public class FacialAnimation
{
    /// <summary>
    /// Names must stay unrenamed so saved editor data still matches.
    /// </summary>
    public string FacialType;
    public float Time;
}
