/// <summary>
/// Kind of a reward, gift or mail item, read as a byte from the wire and as a number from the
/// reward sheets. Item kinds share TABLE_TYPE's numbers (a table type is cast straight to
/// eItemType); the currencies fill TABLE_TYPE's unused numbers after EXP = 101.
/// </summary>
public enum eItemType
{
    Item_None = 0,
    None = Item_None,

    Item_Parts = 1,
    Item_Acce = 7,
    Item_Gene = 8,
    Item_Set = 9,

    Item_Quest = 50,
    Item_Material = 51,
    Item_Blueprint = 52,
    Item_Fam = 53,
    Item_Couple = 54,

    Item_Exp = 101,
    Item_Beat = 102,
    Item_Gold = 103,
    Item_Love = 104,
    Item_Cash = 105,
    Item_LuckyCoin = 106,
    Item_FamBeat = 107,
    Item_FamCash = 108,

    Item_Coupon = 125,
    Item_Coupon_ALL = 126,
}
