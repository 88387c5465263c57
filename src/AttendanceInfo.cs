using System;

/// <summary>
/// One row of the attendance table: the reward of a weekday for men and for women, and the price
/// of claiming it late.
/// </summary>
[Serializable]
[Beebyte.Obfuscator.SkipRename]
public class AttendanceInfo
{
	public int ID;
	public DayOfWeek DayOfWeek;
	public PRICE_TYPE PriceType;
	public int Price;

	public eItemType Male_ItemType;
	public int Male_ItemSeq;
	public int Male_ItemCount;
	public string Male_ItemStr;
	public DAY Male_Day;

	public eItemType Female_ItemType;
	public int Female_ItemSeq;
	public int Female_ItemCount;
	public string Female_ItemStr;
	public DAY Female_Day;
}
