/// <summary>
/// Two notice kinds, Normal and Rare, with values 0 and 1.
/// </summary>
public enum NoticeType
{
    Normal,
    Rare,
}
