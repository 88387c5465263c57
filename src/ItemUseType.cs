/// <summary>
/// What an item use request was for, so the answer is handled the same way.
/// </summary>
public enum ItemUseType
{
    ETC,
    NickNameChange,
    RandomBox,
    PackageBox,
    SelectBox,
    Emotion,
    Doggebi,
    Macro,
    MagicCloset,
}
