/// <summary>
/// Body part a parts item covers, read from the sheet by name (XmlIO.StringToPartsType).
/// </summary>
public enum PARTS_TYPE
{
    NONE = 0,
    PART_FACE,
    PART_HAIR,
    PART_TUNIC,
    PART_PANTS,
    PART_SHOES,
}
