/// <summary>
/// Difficulty of a keynote file. The value indexes GameDefine.LevelOfDifficultyString
/// ("none", "easy", "normal", "hard"), which names the file.
/// </summary>
public enum eLevelOfDifficulty
{
    None = 0,
    Easy = 1,
    Normal = 2,
    Hard = 3,
}
