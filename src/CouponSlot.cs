/*
 * Draws one coupon in the scrolling coupon list and lets the player pick it for its BuyingOption.
 * SetInfo fills the base sprite, expiry text, discount digits and category label, then SetDisable
 * decides whether the coupon can be used for the item's category and buy-date option; Focus hands
 * the coupon to BuyingOption only when it can. The focus highlight is set on drawing and
 * afterwards follows OnFocusDiscount events matched by coupon UID.
 */
using UnityEngine;

public class CouponSlot : MonoBehaviour
{
    public UIWidget m_Widget;
    public UIButton m_Base;
    public UISprite m_Text;
    public UISprite m_Units_Digit;
    public UISprite m_Tenth_Digit;
    public GameObject m_Percent;
    public GameObject m_Focus;
    public GameObject m_Disable;

    public UILabel m_CategoryLabel;
    public UILabel m_ExpirationLabel;

    public BuyingOption m_Option;
    CouponInfo m_Info;

    bool m_isEnable = false;
    BUY_DATE m_buyDate = BUY_DATE.NONE;

    int m_thisIndex = -1;

	// Use this for initialization
    void Awake()
    {
        // Overlays start hidden; SetInfo and SetNone turn on the ones each coupon needs.
        NGUITools.SetActive(m_Percent, false);
        NGUITools.SetActive(m_Text.gameObject, false);
        NGUITools.SetActive(m_Focus, false);
        NGUITools.SetActive(m_Disable, false);
        
        // Attached for the object's whole lifetime, so a hidden or reused slot still answers focus
        // events for the coupon it last showed.
        EventHub.Inst.OnFocusDiscount += Inst_OnFocusDiscount;

    }

    void OnDestroy()
    {
        EventHub.Inst.OnFocusDiscount -= Inst_OnFocusDiscount;
    }

    private void Inst_OnFocusDiscount(ulong _uid, bool _isFocus)
    {
        // Ignores focus events until the slot has been given a coupon.
        if (null == m_Info) return;
        if (m_Info.UID == _uid)
        {
            NGUITools.SetActive(m_Focus, _isFocus);
        }
    }

    /// <summary>
    /// NONE and LIMITED types always fall through to the disabled state. For any other type the
    /// coupon is usable when it is unlimited or passes TimeManager.Compare on its expiration, its
    /// category is ALL or equals the type, the cart allows its slot, and IncludeCoupon accepts its
    /// day for the buy-date option.
    /// </summary>
    void SetDisable(FILTER_TYPE _type)
    {
        switch (_type)
        {
            case FILTER_TYPE.NONE:
                break;
            case FILTER_TYPE.LIMITED:
                break;
            default:
                if (!m_Info.IsLimited || TimeManager.Compare(m_Info.Expiration))
                {
                    if ((m_Info.Category == FILTER_TYPE.ALL || _type == m_Info.Category) &&
                        ItemManager.Cart.EnableCoupon(m_Info.Slot) &&
                        CustomFunction.IncludeCoupon(m_Info.TableInfo.Day, m_buyDate))
                    {
                        NGUITools.SetActive(m_Disable, false);
                        m_isEnable = true;
                        return;
                    }
                }
                break;
        }

        NGUITools.SetActive(m_Disable, true);
        m_isEnable = false;
    }

    /// <summary>
    /// Draws the slot-0 coupon: always enabled, with no labels, digits or disabled overlay. SetInfo
    /// returns right after it, so the filter type never disables this coupon.
    /// </summary>
    void SetNone()
    {
        m_isEnable = true;
        m_Base.normalSprite = "item_popup_coupon_slot_none";
        
        m_CategoryLabel.text = string.Empty;
        m_ExpirationLabel.text = string.Empty;

        NGUITools.SetActive(m_Tenth_Digit.gameObject, false);
        NGUITools.SetActive(m_Units_Digit.gameObject, false);
        NGUITools.SetActive(m_Percent, false);
        NGUITools.SetActive(m_Text.gameObject, false);
        NGUITools.SetActive(m_Disable, false);
    }
    public void SetInfo(CouponInfo _info, FILTER_TYPE _type, BUY_DATE _buyDate, int thisIndex)
    {
        m_Info = _info;
        m_Widget.alpha = 1.0f;
        m_thisIndex = thisIndex;
        m_buyDate = _buyDate;

        // Decided before the slot-0 check, so the none coupon can also show as selected.
        if (m_Option.GetCouponSlot() == m_Info.Slot)
        {
            NGUITools.SetActive(m_Focus, true);
        }
        else
        {
            NGUITools.SetActive(m_Focus, false);
        }

        if (_info.Slot == 0)
        {
            SetNone();
            return;
        }

        // Coupons tied to a day get a different base sprite from plain discount coupons.
        if (DAY.NONE == m_Info.TableInfo.Day)
        {
            m_Base.normalSprite = "item_popup_coupon_slot_base";
        }
        else
        {
            m_Base.normalSprite = "item_popup_change_slot_base";
        }

        if (_info.IsLimited)
        {
            m_ExpirationLabel.text = TimeManager.Expiration_Str(_info.Expiration);
        }
        else
        {
            m_ExpirationLabel.text = TextManager.Inst.GetText(TextEnum.Expiration_Indefinite);
        }

        // A rate of 100 shows a text sprite chosen by the coupon's day instead of digits;
        // otherwise the rate is split into two digit sprites, so 35 shows 3 and 5, and 5 shows 0
        // and 5.
        if (100 == _info.Discount_Rate)
        {
            NGUITools.SetActive(m_Tenth_Digit.gameObject, false);
            NGUITools.SetActive(m_Units_Digit.gameObject, false);
            NGUITools.SetActive(m_Percent, false);
            NGUITools.SetActive(m_Text.gameObject, true);

            m_Text.spriteName = Resources_Shop.BuyingOption.GetText(m_Info.TableInfo.Day);
            m_Text.MakePixelPerfect();
        }
        else
        {
            NGUITools.SetActive(m_Tenth_Digit.gameObject, true);
            NGUITools.SetActive(m_Units_Digit.gameObject, true);
            NGUITools.SetActive(m_Percent, true);
            NGUITools.SetActive(m_Text.gameObject, false);

            m_Tenth_Digit.spriteName = Resources_Shop.BuyingOption.GetNum(_info.Discount_Rate / 10);
            m_Units_Digit.spriteName = Resources_Shop.BuyingOption.GetNum(_info.Discount_Rate % 10);
        }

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
        }

        SetDisable(_type);
    }

    /// <summary>
    /// Does nothing for a disabled coupon or for a slot blanked by Empty.
    /// </summary>
    public void Focus()
    {
        if (false == m_isEnable) return;

        m_Option.SetCoupon(m_Info);
    }

    /// <summary>
    /// Used for list positions with no coupon: hides the slot through alpha and blocks Focus, but
    /// keeps the stored coupon.
    /// </summary>
    public void Empty()
    {
        m_Widget.alpha = 0.0f;
        m_isEnable = false;
    }
}
