/// <summary>
/// Rental period of an item. The numbers are the codes of the item sheets and of the wire
/// (a byte): 1 one day, 2 seven days, 3 thirty days, 4 unlimited (XmlIO.StringToDay and the
/// iRetention column), with 0 for none. Common is a coupon that fits any period.
/// </summary>
public enum DAY
{
    NONE = 0,
    Day1 = 1,
    Day7 = 2,
    Day30 = 3,
    UNLIMITED = 4,

    Common,
    Day_1,
}
