/*
 * Fills a coupon badge from a coupon table entry: a two-digit discount, a free mark or a
 * change-day sprite, plus a localized category label. Set picks the badge from Day and
 * DiscountRate, and SetExpiration writes the expiration label separately, so a caller needs both
 * to fill the whole badge.
 */
using UnityEngine;

public class ItemSelectCoupon : MonoBehaviour
{

	#region protected - Field

	/// <summary>
	/// Holds the last entry passed to Set.
	/// </summary>
	protected CouponTableInfo m_Info;

	#endregion

	#region public - Field

	public UILabel m_CategoryLabel;
	public UISprite m_Tenth_Digit;
	public UISprite m_Units_Digit;
	public GameObject m_Pec;
	public GameObject m_Free;
	public UISprite m_ChangeDay;
	public UILabel m_ExpirationLabel;


	#endregion

	#region public - Function

	public void Set(CouponTableInfo _info)
	{
		m_Info = _info;

		// Only coupons whose Day is NONE show a discount; any other Day hides both discount
		// objects and shows the change-day sprite instead.
		if (_info.Day == DAY.NONE) {
			// A rate of exactly 100 shows the free mark instead of digits, since two digit sprites
			// cannot show three digits.
			if (_info.DiscountRate == 100) {
				NGUITools.SetActive (m_Pec, false);
				NGUITools.SetActive (m_Free, true);
				m_Tenth_Digit.spriteName = string.Empty;
				m_Units_Digit.spriteName = string.Empty;
				m_ChangeDay.spriteName = string.Empty;
			} else {
				NGUITools.SetActive (m_Pec, true);
				NGUITools.SetActive (m_Free, false);
				// Splits the rate into two digit sprites: 35 gives 3 and 5, and a rate below 10
				// such as 7 gives 0 and 7.
				m_Tenth_Digit.spriteName = ResourcesFileDefine.ItemSelect.GetNum (_info.DiscountRate / 10);
				m_Units_Digit.spriteName = ResourcesFileDefine.ItemSelect.GetNum (_info.DiscountRate % 10);
				m_ChangeDay.spriteName = string.Empty;
			}
		}
		else {
			NGUITools.SetActive (m_Pec, false);
			NGUITools.SetActive (m_Free, false);
			m_Tenth_Digit.spriteName = string.Empty;
			m_Units_Digit.spriteName = string.Empty;
			m_ChangeDay.spriteName = ResourcesFileDefine.ItemSelect.GetChangeDay (_info.Day);
		}
		
		// A category not listed here leaves the previous label text in place.
		switch (_info.Category)
		{
		case FILTER_TYPE.ALL:
			m_CategoryLabel.text = TextManager.Inst.GetText(TextEnum.Category_All);
			break;
		case FILTER_TYPE.HAIR:
			m_CategoryLabel.text = TextManager.Inst.GetText(TextEnum.Category_Hair);
			break;
		case FILTER_TYPE.FACE:
			m_CategoryLabel.text = TextManager.Inst.GetText(TextEnum.Category_Face);
			break;
		case FILTER_TYPE.TUNIC:
			m_CategoryLabel.text = TextManager.Inst.GetText(TextEnum.Category_Tunic);
			break;
		case FILTER_TYPE.PANTS:
			m_CategoryLabel.text = TextManager.Inst.GetText(TextEnum.Category_Pants);
			break;
		case FILTER_TYPE.SHOES:
			m_CategoryLabel.text = TextManager.Inst.GetText(TextEnum.Category_Shoes);
			break;
		case FILTER_TYPE.GENERAL:
			m_CategoryLabel.text = TextManager.Inst.GetText(TextEnum.Category_General);
			break;
		case FILTER_TYPE.ACCESSORY:
			m_CategoryLabel.text = TextManager.Inst.GetText(TextEnum.Category_Acc);
			break;
		case FILTER_TYPE.SET:
			m_CategoryLabel.text = TextManager.Inst.GetText(TextEnum.Category_Set);
			break;
		default:
			break;
		}
	}

	public void SetExpiration(DAY _day)
	{
		// DAY.NONE, and any value not listed here, leaves the expiration label unchanged.
		switch(_day)
		{
		case DAY.Day1:
			m_ExpirationLabel.text = TextManager.Inst.GetText(TextEnum.ItemIcon_Expiration_Days, new string[] { "1"});
			break;
		case DAY.Day7:
			m_ExpirationLabel.text = TextManager.Inst.GetText(TextEnum.ItemIcon_Expiration_Days, new string[] { "7"});
			break;
		case DAY.Day30:
			m_ExpirationLabel.text = TextManager.Inst.GetText(TextEnum.ItemIcon_Expiration_Days, new string[] { "30"});
			break;
		case DAY.UNLIMITED:
			m_ExpirationLabel.text = TextManager.Inst.GetText(TextEnum.ItemIcon_Expiration_Unlimited);
			break;
		}
	}

	#endregion
}
