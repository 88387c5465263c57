/// <summary>
/// How long an inventory item lasts, a byte of the inventory answers: the default item, for
/// ever, or until a date.
/// </summary>
public enum EXPIRE_TYPE
{
	EXPIRE_NONE = 0,
	EXPIRE_LIMIT = 1,
	EXPIRE_DATE = 2,
}
