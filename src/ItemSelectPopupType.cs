/// <summary>
/// Kinds of item selection popup, numbered 0 to 3 in declared order.
/// </summary>
public enum ItemSelectPopupType
{
    Normal,
    RandomBox,
    PackageBox,
    SelectBox,
}
