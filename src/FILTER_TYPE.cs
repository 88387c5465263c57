/// <summary>
/// Item category a shop tab, coupon or list filters by.
/// </summary>
public enum FILTER_TYPE
{
    NONE = 0,
    ALL,

    HAIR,
    FACE,
    TUNIC,
    PANTS,
    SHOES,
    CLOTHE,

    ACCESSORY,
    GENERAL,
    SET,
    MATERIAL,
    EVENT,
    LIMITED,
    COUPLE,
    PROFILE,
    FAMPROFILE,
}
