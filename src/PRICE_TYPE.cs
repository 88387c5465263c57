/// <summary>
/// Currency of a price. The sheets write 2 game money, 3 cash and 4 gold
/// (XmlIO.StringToPriceType), the same numbers as the byte on the wire; NONE is no price.
/// </summary>
public enum PRICE_TYPE
{
    NONE = 0,
    GAMEMONEY = 2,
    CASH = 3,
    GOLD = 4,
}
