using UnityEngine;

/// <summary>
/// An item in the cart: check box for buying, the period chosen, the price for that period, and
/// the option button that opens the buying options for this entry.
/// </summary>
public class ItemSlot_Cart : ItemSlot
{
    public UISprite m_Check;
    public UILabel m_DayLabel;
    public UILabel m_PriceLabel;
    public UISprite m_CouponMark;
    public UIButton m_OptionButton;

    private CartUI m_Cart;

    protected override void Awake()
    {
        base.Awake();
        m_Cart = GetComponentInParent<CartUI>();
        m_OptionButton.onClick.Add(new EventDelegate(OpenOption));
    }

    public override void SetInfo(ItemTableClass _item)
    {
        base.SetInfo(_item);
        m_Item = _item;
        m_ItemID = _item.ID;
        m_TableType = _item.TableType;
        m_ItemInfo = ItemManager.Item.GetItemInfo(_item.TableType, _item.ID);
        if (m_ItemInfo == null)
            return;
        m_ItemName.text = m_ItemInfo.ItemName;
        m_Check.enabled = _item.IsChecked;
        SelectDay(m_ItemInfo.SelectDay, _item.TableType);
        SetItemPrice(m_ItemInfo.SelectDay, PriceFor(m_ItemInfo, m_ItemInfo.SelectDay).ToString(),
            _item.CouponInfo != null && _item.CouponInfo.Slot != 0);
    }

    /// <summary> A tap on the slot checks or unchecks it for buying. </summary>
    public override void Focus()
    {
        if (m_Item == null)
            return;
        m_Item.IsChecked = !m_Item.IsChecked;
        m_Check.enabled = m_Item.IsChecked;
        m_Cart.Check(m_Item.CartSlotID, m_Item.IsChecked);
    }

    /// <summary> Sprite of the option button (the period button while the options are closed). </summary>
    public void SetBuyingButtonSprite(string _sprite)
    {
        m_OptionButton.normalSprite = _sprite;
        m_OptionButton.pressedSprite = _sprite + "_click";
    }
    /// <summary> Shows the chosen period. </summary>
    public void SelectDay(DAY _day, TABLE_TYPE _type)
    {
        m_DayLabel.text = DayText(_day, _type);
    }
    /// <summary> Shows the price for the chosen period; _isCoupon marks a discount coupon applied. </summary>
    public void SetItemPrice(DAY _day, string _price, bool _isCoupon)
    {
        m_PriceLabel.text = _price;
        m_CouponMark.enabled = _isCoupon;
    }
    /// <summary> The buying options were confirmed: keeps the period and coupon in the cart and totals again. </summary>
    public void ChangeOption(DAY _day, TABLE_TYPE _type, CouponInfo _coupon)
    {
        ItemManager.Cart.ChangeSelectDay(m_Item.CartSlotID, _day);
        m_Item.CouponInfo = _coupon;
        SelectDay(_day, _type);
        SetItemPrice(_day, PriceFor(m_ItemInfo, _day).ToString(), _coupon != null && _coupon.Slot != 0);
        m_Cart.ChangeDay();
    }

    private void OpenOption()
    {
        if (m_Item == null)
            return;
        GameObject obj = UIManager.Inst.UIObj(UITYPE.BUYINGOPTION);
        NGUITools.SetActive(obj, true);
        BuyingOption option = obj.GetComponent<BuyingOption>();
        option.SetInfo(m_Item, m_ItemInfo.SelectDay, m_Item.CouponInfo, this);
        option.SetSlot_Cart(this);
        SetBuyingButtonSprite("cart_btn_day_select");
    }

    /// <summary> Table price of the item for the period (before any coupon). </summary>
    private static int PriceFor(ItemInfo _info, DAY _day)
    {
        switch (_day)
        {
            case DAY.Day7: return _info.PriceWeek;
            case DAY.Day30: return _info.PriceMonth;
            case DAY.UNLIMITED: return _info.PriceIndefinite;
            default: return _info.PriceDay;
        }
    }

    private static string DayText(DAY _day, TABLE_TYPE _type)
    {
        switch (_day)
        {
            case DAY.Day1: return TextManager.Inst.GetText(TextEnum.ItemIcon_Expiration_Days, "1");
            case DAY.Day7: return TextManager.Inst.GetText(TextEnum.ItemIcon_Expiration_Days, "7");
            case DAY.Day30: return TextManager.Inst.GetText(TextEnum.ItemIcon_Expiration_Days, "30");
            case DAY.UNLIMITED: return TextManager.Inst.GetText(TextEnum.ItemIcon_Expiration_Unlimited);
        }
        return string.Empty;
    }
}
