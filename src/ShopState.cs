/// <summary>
/// What the shop scene does on opening, as PlayerPrefs "ShopState" tells it (ShopSceneCtrl):
/// MAKE_COORDI puts the coordination being made (a CoordinateObject) in the cart, on the cart
/// section's number.
/// </summary>
public enum ShopState
{
	MAKE_COORDI = (int)NOWSHOPSTATE.CART,
}
