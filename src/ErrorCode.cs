/// <summary>
/// The failure codes of the item-buy answer (SC_ANS_ITEMBUY); 1 is a purchase made.
/// </summary>
public enum ErrorCode
{
	BuyFail_Processing = 2,         // the server could not finish it
	BuyFail_Cost = 3,               // not enough money
	BuyFail_ItemType = 4,
	BuyFail_ItemID = 5,
	BuyFail_BuyType = 6,
	BuyFail_OverAmount = 7,
	BuyFail_Cost_Mismatch = 8,      // the price asked is not the price
	BuyFail_Level = 9,
	BuyFail_SexCode = 10,
	BuyFail_Date = 11,
	BuyFail_Inventory_Full = 12,
	BuyFail_LimitSale = 13,
	BuyFail_CouponCount = 14,
	BuyFail_FamPoint = 15,
}
