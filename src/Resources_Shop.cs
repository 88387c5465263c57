/// <summary>
/// Holds sprite-name constants for the shop's buying popup and menu buttons. GetNum maps a single
/// digit to its coupon-number sprite, and GetText maps a DAY value to the sprite for a change
/// ticket or the free coupon.
/// </summary>
public class Resources_Shop
{
	//#####[ BuyingOption - 구매창의 옵션들 관련 ]#####
	public struct BuyingOption
	{
		//베이스
		public const string Base_Empty = "item_popup_coupon_slot_none";
		public const string Base_Normal = "item_popup_coupon_slot_base";
		public const string Base_Change = "item_popup_change_slot_base";

		//숫자 - 쿠폰
		public const string Number_0 = "item_popup_coupon_slot_num0";
		public const string Number_1 = "item_popup_coupon_slot_num1";
		public const string Number_2 = "item_popup_coupon_slot_num2";
		public const string Number_3 = "item_popup_coupon_slot_num3";
		public const string Number_4 = "item_popup_coupon_slot_num4";
		public const string Number_5 = "item_popup_coupon_slot_num5";
		public const string Number_6 = "item_popup_coupon_slot_num6";
		public const string Number_7 = "item_popup_coupon_slot_num7";
		public const string Number_8 = "item_popup_coupon_slot_num8";
		public const string Number_9 = "item_popup_coupon_slot_num9";
		public const string Free = "item_popup_coupon_slot_numfree";

		//숫자 - 코디변경권
		public const string Change1Day = "item_popup_change_slot_1day";
		public const string Change7Day = "item_popup_change_slot_7day";
		public const string Change30Day = "item_popup_change_slot_30day";

		/// <summary>
		/// Only the digits 0 to 9 have sprites; any other value, including 10 or a negative number,
		/// falls back to Number_0, so a caller must pass one digit at a time.
		/// </summary>
		public static string GetNum(int _num)
		{
			switch(_num)
			{
			case 1:
				return Number_1;
			case 2:
				return Number_2;
			case 3:
				return Number_3;
			case 4:
				return Number_4;
			case 5:
				return Number_5;
			case 6:
				return Number_6;
			case 7:
				return Number_7;
			case 8:
				return Number_8;
			case 9:
				return Number_9;
			case 0:
				return Number_0;
			default:
				return Number_0;
			}
		}

		/// <summary>
		/// DAY.NONE returns the Free sprite from the coupon set rather than a change-ticket sprite;
		/// any DAY value not listed returns an empty string.
		/// </summary>
		public static string GetText(DAY day)
		{
			switch(day)
			{
			case DAY.NONE:
				return Free;
			case DAY.Day1:
				return Change1Day;
			case DAY.Day7:
				return Change7Day;
			case DAY.Day30:
				return Change30Day;
			default:
				return string.Empty;
			}
		}
	}

	/// <summary>
	/// Each button has a pair of names: the _On sprite for its active state and the _Off sprite
	/// otherwise.
	/// </summary>
	public struct ShopMenuButton
	{
		public const string Fashion_On = "navi_shop_btn_fashion_active";
		public const string Fashion_Off = "navi_shop_btn_fashion";
		public const string Cart_On = "navi_shop_btn_cart_active";
		public const string Cart_Off = "navi_shop_btn_cart";
		public const string Gender_On = "navi_shop_btn_gender_active";
		public const string Gender_Off = "navi_shop_btn_gender";
		public const string Gender_Other_On = "navi_shop_btn_genderex_active";
		public const string Gender_Other_Off = "navi_shop_btn_genderex";
		public const string Fam_On = "navi_shop_btn_fam_active";
        public const string Fam_Off = "navi_shop_btn_fam";
	}
}
