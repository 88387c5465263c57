/// <summary>
/// Rental periods an item or coupon may be bought for, read from the sheet's strBuyDate text
/// (XmlIO.StringToBuyDate). A is one day, B seven days, C thirty days and D unlimited; ABC and All
/// are single codes of their own, not combinations of flags.
/// </summary>
public enum BUY_DATE
{
    NONE = 0,
    A,
    B,
    C,
    D,
    ABC,
    All,
}
