/// <summary>
/// The event accessories (ACCESSORY_TYPE.EVENT) that change a character's size, by their item
/// number (iItemSN) in the accessory table: the big and the small couple phone, each in a male and
/// a female version. The accessory rows of these items must carry these numbers.
/// </summary>
public enum ITEM_LIST_COUPLE
{
	BIG_COUPLE_MALE = 5001,
	BIG_COUPLE_FEMALE = 5002,
	SMALL_COUPLE_MALE = 5003,
	SMALL_COUPLE_FEMALE = 5004,
}
