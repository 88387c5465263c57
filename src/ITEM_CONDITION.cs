/// <summary>
/// Shop badge of an item, read from the sheet's byCondition column: 0 basic, 1 default, 2 hot,
/// 3 new, 4 sold out (XmlIO.StringToCondition); anything else is NONE.
/// </summary>
public enum ITEM_CONDITION
{
    BASIC = 0,
    DEFAULT = 1,
    HOT = 2,
    NEW = 3,
    SOLDOUT = 4,

    NONE,
}
