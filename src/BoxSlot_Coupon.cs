/*
 * Coupon widget used for coupon overlays in package box results.
 */
using UnityEngine;

public class BoxSlot_Coupon : ItemSelectCoupon
{
}
