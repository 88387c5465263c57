/// <summary>
/// Section of the shop scene. SHOP to FAM are PlayerPrefs "ShopState"'s numbers 0 to 3 (0 shop,
/// 1 inventory, 2 cart, 3 fam shop), and an unwritten key gives SHOP. NORMAL is another name of
/// SHOP, the ordinary shop.
/// </summary>
public enum NOWSHOPSTATE
{
    SHOP = 0,
    INVEN = 1,
    CART = 2,
    FAM = 3,
    MAGICCLOSET,
    BROOCH_LAB,

    NORMAL = SHOP,
}
