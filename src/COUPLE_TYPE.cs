/// <summary>
/// Kind of couple profile item, read from the sheet's eRelativeType text (XmlIO.GetCoupleType:
/// "Item" gives Flower).
/// </summary>
public enum COUPLE_TYPE
{
    NONE = 0,
    Flower,
    Pose,
    Skin,
    Background,
}
