using System;

/// <summary>
/// One row of the inventory slot table, keyed by iLevel: the price of the level and how many slots
/// each item category has there.
/// </summary>
[Serializable]
[Beebyte.Obfuscator.SkipRename]
public class InveotorySlotTable
{
	public int Price;
	public int Parts;
	public int Accessory;
	public int Set;
	public int General;
	public int Material;
	public int Blueprint;
	public int Coupon;
}
