/*
 * Holds one coupon table row: its ID, item name, discount rate, category filter and day.
 */
using System;
using Beebyte.Obfuscator;

[Serializable]
[SkipRename]
public class CouponTableInfo
{
    public int      ID;
    public string   ItemName;
    public int      DiscountRate;
    public FILTER_TYPE Category;
    public DAY      Day;
}
