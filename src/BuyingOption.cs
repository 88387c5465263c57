/*
 * Runs a shop item-option popup. SetInfo loads an item, either a table ItemInfo or a FamItemInfo,
 * with an optional discount coupon. It fills the labels, enables the allowed rental periods,
 * filters the coupon list, starts an async icon load, and then enables or disables the buy, cart,
 * gift and pester buttons. SelectDay and SetCoupon recompute the price label whenever the period
 * or coupon changes, and mirror the result into a linked cart slot. BuyNow validates the purchase
 * and shows a yes/no popup, and ContinueBuy sends the order through NetScenario_Shop. The
 * cart-slot SetInfo overload snapshots TempDay/TempCoupon, and Close writes that snapshot back to
 * the slot.
 */
using UnityEngine;

public class BuyingOption : MonoBehaviour 
{
    /// <summary>
    /// Period toggles. ReselectDay swaps their sprites between _on and _off. VisibleSelectDay hides
    /// them through alpha, and SetInfo enables them according to the item's BuyDate.
    /// </summary>
    public UISprite m_1Day;
    public UISprite m_7Days;
    public UISprite m_30Days;
    public UISprite m_99Days;

    /// <summary>
    /// Action buttons. A button is disabled by switching it to its "_close" sprite and turning off
    /// its BoxCollider, so a disabled button can no longer receive clicks.
    /// </summary>
    public UISprite m_BuyButton;
    public UISprite m_CartButton;
    public UISprite m_GiftButton;
    public UISprite m_PesterButton;

    public UILabel m_NameLabel;
    public UILabel m_DesLabel;
    public UILabel m_PriceLabel;

    public UISprite m_PriceType;
	public UISprite m_FigurePanel;
    public UITexture m_Icon;
    
    /// <summary>
    /// Two mutually exclusive groups. InCoupon shows only m_Confirm, and every other button-state
    /// method shows only m_Button.
    /// </summary>
    public GameObject m_Button;
    public GameObject m_Confirm;

	public CouponListWrap m_CouponList;
	public MailPopup_Shop m_MailPopup;

    /// <summary>
    /// Item currently shown. It is assigned by SetInfo, and the price and purchase methods
    /// dereference it, so SetInfo must run before them.
    /// </summary>
    private ItemTableClass m_Item;
    private NetScenario_Shop m_ShopNet;
	/// <summary>
	/// Cart slot linked through SetSlot_Cart. SelectDay pushes the period and price into it, and
	/// OnDisable restores its button sprite and drops it.
	/// </summary>
	private ItemSlot_Cart m_ItemSlot;
	private MenuBar_Shop m_MenuBar;
    /// <summary>
    /// Current rental period, used for every price and purchase. It starts at Day1, and OnEnable
    /// resets it to Day1.
    /// </summary>
    private DAY m_SelectDay = DAY.Day1;
    /// <summary>
    /// Coupon currently applied, or null after OnDisable. A Slot of 0 counts as no coupon applied,
    /// both for price colouring and for gifting.
    /// </summary>
    private CouponInfo m_CouponInfo;
    /// <summary>
    /// True while ContinueBuy is subscribed to OnYesOrNoSquence, so that OnDestroy can remove a
    /// subscription still pending.
    /// </summary>
    private bool m_reserveSquence;

    private bool m_IsVisibleSelectDay = true;

	/// <summary>
	/// Snapshot of the period and coupon that Close writes back to m_CartSlot. It is taken by the
	/// cart overload of SetInfo and replaced by Confirm.
	/// </summary>
	private DAY TempDay;
	private CouponInfo TempCoupon;
    /// <summary>
    /// Table info used for labels, counts and buttons. For a fam item it is looked up by
    /// FamItemInfo.SubID, and BuyNow replaces it with the plain table entry.
    /// </summary>
    private ItemInfo m_Info;
    /// <summary>
    /// Set only by the four-argument SetInfo. The three-argument overload clears it, which is why
    /// the cart overload assigns it after delegating.
    /// </summary>
    private ItemSlot_Cart m_CartSlot;

    protected ABInfo m_IconABInfo;
    /// <summary>
    /// -1 means no icon load is pending. LoadIcon resets it to -1, and DeleteIcon uses it to choose
    /// between cancelling a pending load and unloading a finished one.
    /// </summary>
    protected int m_LoadingIconID = -1;

	private void Awake()
	{
		// Hands this popup to the mail popup so gift and pester can work with it, and starts with
		// the regular button group showing.
		m_MailPopup.Init(this);

        NGUITools.SetActive(m_Confirm, false);
        NGUITools.SetActive(m_Button, true);
	}

    private void Start()
    {
        // Looked up once at Start. ContinueBuy sends every purchase through it.
        m_ShopNet = FindObjectOfType<NetScenario_Shop>();
    }

	private void OnEnable()
	{
        // Resets the period each time the popup opens. If the period is already Day1, ReselectDay
        // makes this a no-op and nothing is recomputed.
        SelectDay(DAY.Day1);
		CustomFunction.ChangeTopLayer(gameObject);
		// Refills the coupon list from the inventory's discount coupons on every open, so coupons
		// used since the last open are reflected.
		m_CouponList.SetItemInfo(ItemManager.Inventory.GetDiscountCoupon());
	}

	private void OnDisable()
	{
		// Restores the linked slot's default button sprite and detaches it. The coupon is cleared
		// so the next open starts without one.
		if (m_ItemSlot != null)
		{
			m_ItemSlot.SetBuyingButtonSprite("cart_btn_day");
			m_ItemSlot = null;
		}
        m_CouponInfo = null;
	}

    private void OnDestroy()
    {
        if (m_reserveSquence)
        {
            // Drops a buy confirmation still pending so the hub keeps no reference to a destroyed
            // popup.
            EventHub.Inst.OnYesOrNoSquence -= ContinueBuy;
        }
    }

    /// <summary>
    /// 해당 아이템의 쿠폰 슬롯을 조회해서 리턴해줌.
    /// 리턴 값이 0이면 해당 아이템에 적용된 쿠폰이 없는 상태
    /// </summary>
    /// <returns>쿠폰 슬롯 번호</returns>
    public int GetCouponSlot()
    {
        // Reads the coupon stored on m_Item, not m_CouponInfo. SetCoupon and SetInfo keep the two
        // in step whenever an item is loaded.
        if (m_Item == null || m_Item.CouponInfo == null)
        {
            return 0;
        }

        return m_Item.CouponInfo.Slot;
    }

    /// <summary>
    /// 1 DAY, 7 Days, 30 Days, Unlimited 텍스트 표시 유무
    /// </summary>
    /// <param name="isVisible">true : enable</param>
    public void VisibleSelectDay(bool isVisible)
    {
        // Uses alpha rather than enabled, so the per-item enabled flags set from BuyDate survive
        // hiding and showing.
        m_IsVisibleSelectDay = isVisible;

        if (m_IsVisibleSelectDay)
        {
            m_1Day.alpha = 1f;
            m_7Days.alpha = 1f;
            m_30Days.alpha = 1f;
            m_99Days.alpha = 1f;
        }
        else
        {
            m_1Day.alpha = 0f;
            m_7Days.alpha = 0f;
            m_30Days.alpha = 0f;
            m_99Days.alpha = 0f;
        }
    }

    public void SelectDay(DAY _selectDay)
    {
        // Re-shows the period buttons that SetInfo hid for an item without periods, before the new
        // period is applied.
        if (!m_IsVisibleSelectDay)
        {
            VisibleSelectDay(true); // 보이게
        }

        // Stops here when the period is unchanged, so repeated clicks do not recompute the price
        // or touch the slot.
        if (!ReselectDay(_selectDay))
        {
            return;
        }

        if (m_CouponInfo != null)
        {
            // A 100% coupon bound to one specific period cannot follow a change to another period.
            // Example: the coupon is for Day7 and the user picks Day30, so the coupon is replaced
            // by the list's "none" entry. SetCoupon then redraws the price for the period
            // ReselectDay already stored.
            if (m_CouponInfo.Discount_Rate == 100)
            {
                if (m_CouponInfo.TableInfo.Day != DAY.Common &&
                    m_CouponInfo.TableInfo.Day != _selectDay)
                {
                    SetCoupon(m_CouponList.GetNoneCouponInfo());
                    return;
                }

                // A free item shows 0 inside the NGUI colour tag that marks a discounted price.
                m_PriceLabel.text = "[00ffd4]0[-]";
            }
            else if (m_CouponInfo.Discount_Rate == 0)
            {
                if (m_Item.FamItemInfo == null)
                {
                    ItemInfo itemInfo = ItemManager.Item.GetItemInfo(m_Item.TableType, m_Item.ID);
                    m_PriceLabel.text = Helper.GetRealPrice(itemInfo, m_SelectDay).ToString();
                }
                else
                {
                    FamItemInfo famItemInfo = m_Item.FamItemInfo;
                    m_PriceLabel.text = Helper.GetRealPrice(famItemInfo, m_SelectDay).ToString();
                }
            }
            else
            {
                // A partial discount passes the coupon to GetRealPrice and wraps the result in the
                // discount colour tag.
                if (m_Item.FamItemInfo == null)
                {
                    ItemInfo itemInfo = ItemManager.Item.GetItemInfo(m_Item.TableType, m_Item.ID);
                    m_PriceLabel.text = string.Format("[00ffd4]{0}[-]", Helper.GetRealPrice(itemInfo, m_SelectDay, m_CouponInfo).ToString());
                }
                else
                {
                    FamItemInfo famItemInfo = m_Item.FamItemInfo;
                    m_PriceLabel.text = string.Format("[00ffd4]{0}[-]", Helper.GetRealPrice(famItemInfo, m_SelectDay, m_CouponInfo).ToString());
                }
            }
        }
        else
        {
            if (m_Item.FamItemInfo == null)
            {
                ItemInfo itemInfo = ItemManager.Item.GetItemInfo(m_Item.TableType, m_Item.ID);
                m_PriceLabel.text = Helper.GetRealPrice(itemInfo, m_SelectDay).ToString();
            }
            else
            {
                FamItemInfo famItemInfo = m_Item.FamItemInfo;
                m_PriceLabel.text = Helper.GetRealPrice(famItemInfo, m_SelectDay).ToString();
            }
        }

        // Passes the already-formatted label text to the cart slot, with a flag that is true only
        // when the item holds a coupon in a non-zero slot.
        if (m_ItemSlot != null)
        {
            m_ItemSlot.SelectDay(m_SelectDay, m_Item.TableType);
            m_ItemSlot.SetItemPrice(m_SelectDay, m_PriceLabel.text, m_Item.CouponInfo != null && m_Item.CouponInfo.Slot != 0);
        }
    }

    /// <summary>
    /// Returns false when nothing changes. Otherwise it switches the old period's sprite off,
    /// switches the new one on, and stores it. DAY.Common or any other unlisted value changes no
    /// sprite but is still stored.
    /// </summary>
    private bool ReselectDay(DAY _selectDay)
    {
        if (m_SelectDay == _selectDay)
        {
            return (false);
        }

        switch(m_SelectDay)
        {
            case DAY.Day1:
                m_1Day.spriteName = "item_popup_btn_day01_off";
                break;
            case DAY.Day7:
                m_7Days.spriteName = "item_popup_btn_day07_off";
                break;
            case DAY.Day30:
                m_30Days.spriteName = "item_popup_btn_day30_off";
                break;
            case DAY.UNLIMITED:
                m_99Days.spriteName = "item_popup_btn_day99_off";
                break;
        }

        switch (_selectDay)
        {
            case DAY.Day1:
                m_1Day.spriteName = "item_popup_btn_day01_on";
                break;
            case DAY.Day7:
                m_7Days.spriteName = "item_popup_btn_day07_on";
                break;
            case DAY.Day30:
                m_30Days.spriteName = "item_popup_btn_day30_on";
                break;
            case DAY.UNLIMITED:
                m_99Days.spriteName = "item_popup_btn_day99_on";
                break;
        }

        m_SelectDay = _selectDay;
        
        return true;
    }

    public void SetCoupon(CouponInfo couponInfo)
    {
        // Picking the coupon that is already applied toggles it off by recursing with the
        // inventory's slot-0 coupon. Because of the Slot != 0 test, a slot-0 coupon is never
        // toggled this way.
        if (couponInfo.Slot != 0 && m_CouponInfo != null && m_CouponInfo.UID == couponInfo.UID)
        {
            SetCoupon(ItemManager.Inventory.GetDiscountCoupon(0));
            return;
        }

        // Moves the list highlight from the old coupon to the new one through
        // EventHub.FocusDiscount.
        if (m_CouponInfo != null)
        {
            EventHub.FocusDiscount(m_CouponInfo.UID, false);
        }
        m_CouponInfo = couponInfo;
        EventHub.FocusDiscount(m_CouponInfo.UID, true);

        // With no item loaded, only the selection and highlight change. SetInfo later computes the
        // price from m_CouponInfo.
        if (m_Item == null) { return; }

        m_Item.CouponInfo = couponInfo;

		// A 100% coupon tied to Day1, Day7 or Day30 forces that period through ReselectDay, which
		// updates sprites and m_SelectDay but not the linked cart slot. Common and UNLIMITED
		// coupons leave the period alone.
		if (couponInfo.Discount_Rate == 100)
		{
			switch (couponInfo.TableInfo.Day)
			{
				case DAY.Day1:
				case DAY.Day7:
				case DAY.Day30:
					ReselectDay(couponInfo.TableInfo.Day);
					break;
			}

            // The coupon is also stored on the underlying ItemInfo or FamItemInfo, so code that
            // reads those objects sees the same coupon as this popup.
            if (m_Item.FamItemInfo == null)
            {
                ItemInfo itemInfo = ItemManager.Item.GetItemInfo(m_Item.TableType, m_Item.ID);
                itemInfo.CouponInfo = couponInfo;
            }
            else
            {
                FamItemInfo famItemInfo = m_Item.FamItemInfo;
                famItemInfo.CouponInfo = couponInfo;
            }

            m_PriceLabel.text = "[00ffd4]0[-]";
		}
		else
		{
            // The 0% entry is passed to GetRealPrice like a real coupon, but the price is drawn
            // without the discount colour.
            if (couponInfo.Discount_Rate == 0)
            {
                if (m_Item.FamItemInfo == null)
                {
                    ItemInfo itemInfo = ItemManager.Item.GetItemInfo(m_Item.TableType, m_Item.ID);
                    itemInfo.CouponInfo = couponInfo;
                    m_PriceLabel.text = Helper.GetRealPrice(itemInfo, m_SelectDay, m_CouponInfo).ToString();
                }
                else
                {
                    FamItemInfo famItemInfo = m_Item.FamItemInfo;
                    m_PriceLabel.text = Helper.GetRealPrice(famItemInfo, m_SelectDay, m_CouponInfo).ToString();
                    famItemInfo.CouponInfo = couponInfo;
                }
            }
            else
            {
                if (m_Item.FamItemInfo == null)
                {
                    ItemInfo itemInfo = ItemManager.Item.GetItemInfo(m_Item.TableType, m_Item.ID);
                    itemInfo.CouponInfo = couponInfo;
                    m_PriceLabel.text = string.Format("[00ffd4]{0}[-]", Helper.GetRealPrice(itemInfo, m_SelectDay, m_CouponInfo).ToString());
                }
                else
                {
                    FamItemInfo famItemInfo = m_Item.FamItemInfo;
                    famItemInfo.CouponInfo = couponInfo;
                    m_PriceLabel.text = string.Format("[00ffd4]{0}[-]", Helper.GetRealPrice(famItemInfo, m_SelectDay, m_CouponInfo).ToString());
                }
            }
		}
    }

    /// <summary>
    /// Opens the popup to edit an existing cart entry. It releases the entry's coupon slot in the
    /// cart, shows the Confirm group, and keeps a snapshot so that Close can restore or commit the
    /// choice.
    /// </summary>
    public void SetInfo(ItemTableClass _item, DAY _day, CouponInfo _Coupon, ItemSlot_Cart _slot)
    {
		if (_Coupon != null)
		{
			// Releases the slot of the item's current coupon in the cart. Close reserves the kept
			// coupon again with SetCoupon(true, ...).
			ItemManager.Cart.SetCoupon(false, _item.CouponInfo.Slot);
		}
		else
		{
            // An entry without a coupon gets the inventory's slot-0 coupon, on both the item and
            // its ItemInfo, so TempCoupon is never null when Close reads its Slot.
            _item.CouponInfo = ItemManager.Inventory.GetDiscountCoupon(0);
            ItemInfo itemInfo = ItemManager.Item.GetItemInfo(_item.TableType, _item.ID);
            itemInfo.CouponInfo = _item.CouponInfo;
            _Coupon = _item.CouponInfo;
			ItemManager.Cart.SetCoupon(false, _item.CouponInfo.Slot);
		}
		
		TempDay = _day;
		TempCoupon = _item.CouponInfo;

		SetInfo(_item, _day, _Coupon);

        m_CartSlot = _slot;
		// InCoupon runs after SetInfo, because SetInfo's button-state methods re-activate
		// m_Button.
		InCoupon();
    }

    public void SetInfo(ItemTableClass _item, DAY _day, CouponInfo _Coupon)
    {
        // Opening from the shop list detaches any cart entry, so Close will not write anything
        // back.
        m_CartSlot = null;
        _item.CouponInfo = _Coupon;
        m_CouponInfo = _Coupon;

        if (m_MenuBar == null) { m_MenuBar = FindObjectOfType<MenuBar_Shop>(); }
        // Registers this popup with the menu bar. Close unregisters it by passing null.
        m_MenuBar.SetBuyingOption(this);

        bool isOneDayDisable = false;
        PRICE_TYPE priceType = PRICE_TYPE.NONE;

        m_Item = _item;

        int invenCartCount;
        if (m_Item.FamItemInfo == null)
        {
            m_Info = ItemManager.Item.GetItemInfo(m_Item.TableType, m_Item.ID);
            
            // Prices here use the previous m_SelectDay. SelectDay(_day) further down recomputes
            // them when the requested period differs.
            if (m_CouponInfo != null && m_CouponInfo.Slot != 0)
            {
                m_PriceLabel.text = string.Format("[00ffd4]{0}[-]", Helper.GetRealPrice(m_Info, m_SelectDay, m_CouponInfo).ToString());
            }
            else
            {
                m_PriceLabel.text = Helper.GetRealPrice(m_Info, m_SelectDay, m_CouponInfo).ToString();
            }

			// The coupon list is filtered by item category only for items of the player's gender
			// or of no gender. All other items get FILTER_TYPE.NONE.
			if (m_Info.Gender == GENDER.NONE ||
				m_Info.Gender == PlayerInfo.Inst.Gender)
			{
				switch (m_Info.TableType)
				{
					case TABLE_TYPE.FAMPROFILEITEM:
						m_CouponList.SetTypeList(FILTER_TYPE.FAMPROFILE, m_Info.BuyDate);
						break;
					case TABLE_TYPE.PROFILEITEM:
						m_CouponList.SetTypeList(FILTER_TYPE.PROFILE, m_Info.BuyDate);
						break;
					case TABLE_TYPE.COUPLE:
						m_CouponList.SetTypeList(FILTER_TYPE.COUPLE, m_Info.BuyDate);
						break;
					case TABLE_TYPE.ACCESSORY:
						m_CouponList.SetTypeList(FILTER_TYPE.ACCESSORY, m_Info.BuyDate);
						break;
					case TABLE_TYPE.GENERAL:
						m_CouponList.SetTypeList(FILTER_TYPE.GENERAL, m_Info.BuyDate);
						break;
					case TABLE_TYPE.PARTS:
						// Part types not listed below call SetTypeList not at all, so the list
						// keeps its previous filter.
						switch (ItemManager.Item.GetPartsItem(m_Item.ID).Type)
						{
							case PARTS_TYPE.PART_FACE:
								m_CouponList.SetTypeList(FILTER_TYPE.FACE, m_Info.BuyDate);
								break;
							case PARTS_TYPE.PART_HAIR:
								m_CouponList.SetTypeList(FILTER_TYPE.HAIR, m_Info.BuyDate);
								break;
							case PARTS_TYPE.PART_TUNIC:
								m_CouponList.SetTypeList(FILTER_TYPE.TUNIC, m_Info.BuyDate);
								break;
							case PARTS_TYPE.PART_PANTS:
								m_CouponList.SetTypeList(FILTER_TYPE.PANTS, m_Info.BuyDate);
								break;
							case PARTS_TYPE.PART_SHOES:
								m_CouponList.SetTypeList(FILTER_TYPE.SHOES, m_Info.BuyDate);
								break;
						}
						break;
					case TABLE_TYPE.SET:
						m_CouponList.SetTypeList(FILTER_TYPE.SET, m_Info.BuyDate);
						break;
					default:
						m_CouponList.SetTypeList(FILTER_TYPE.NONE, m_Info.BuyDate);
						break;
				}
			}
			else
			{
				m_CouponList.SetTypeList(FILTER_TYPE.NONE, m_Info.BuyDate);
			}
        }
        else
        {
            FamItemInfo famItemInfo = m_Item.FamItemInfo;
            if (m_CouponInfo != null && m_CouponInfo.Slot != 0)
            {
                m_PriceLabel.text = string.Format("[00ffd4]{0}[-]", Helper.GetRealPrice(famItemInfo, m_SelectDay, m_CouponInfo).ToString());
            }
            else
            {
                m_PriceLabel.text = Helper.GetRealPrice(famItemInfo, m_SelectDay, m_CouponInfo).ToString();
            }

            // Fam items take their table info from SubID, and their coupon filter is always NONE.
            m_Info = ItemManager.Item.GetItemInfo(m_Item.TableType, famItemInfo.SubID);
            m_CouponList.SetTypeList(FILTER_TYPE.NONE, m_Info.BuyDate);
        }

        // Overrides any filter chosen above with NONE when CouponDisable returns true for this
        // item.
        if (CustomFunction.CouponDisable(_item, m_Info))
        {
            m_CouponList.SetTypeList(FILTER_TYPE.NONE, m_Info.BuyDate);
        }

        // BUY_DATE.NONE falls to the default and enables all four buttons. Further down, that same
        // case hides them through VisibleSelectDay(false).
        switch (m_Info.BuyDate)
        {
            case BUY_DATE.ABC:
                m_1Day.enabled = true;
                m_7Days.enabled = true;
                m_30Days.enabled = true;
                m_99Days.enabled = false;
                break;
            case BUY_DATE.A:
                m_1Day.enabled = true;
                m_7Days.enabled = false;
                m_30Days.enabled = false;
                m_99Days.enabled = false;
                break;
            case BUY_DATE.B:
                m_1Day.enabled = false;
                m_7Days.enabled = true;
                m_30Days.enabled = false;
                m_99Days.enabled = false;
                break;
            case BUY_DATE.C:
                m_1Day.enabled = false;
                m_7Days.enabled = false;
                m_30Days.enabled = true;
                m_99Days.enabled = false;
                break;
            case BUY_DATE.D:
                m_1Day.enabled = false;
                m_7Days.enabled = false;
                m_30Days.enabled = false;
                m_99Days.enabled = true;
                break;
            default:
                m_1Day.enabled = true;
                m_7Days.enabled = true;
                m_30Days.enabled = true;
                m_99Days.enabled = true;
                break;
        }

        m_NameLabel.text = m_Info.ItemName;
        m_DesLabel.text = m_Info.Description;

        // Chooses the button state from the counts. Example: with TotalLimit 1, InvenCount 0 and
        // TotalCount 1, the item is already in the cart, so InCart allows buying but not carting
        // again. If InvenCount is 1, InInventory blocks buy, cart and pester. Below the limit, all
        // three are enabled.
        invenCartCount = m_Info.TotalLimit;
        if (invenCartCount <= m_Info.InvenCount)
        {
            InInventory();
        }
        else if (invenCartCount <= m_Info.TotalCount)
        {
            InCart();
        }
        else
        {
            SetAllButton();
        }

        // Releases the previous icon bundle, or cancels its load, before m_IconABInfo is
        // overwritten.
        DeleteIcon();

        m_IconABInfo = m_Info.IconABInfo;
        // Remembers the load ID so DeleteIcon can cancel this load if the popup switches items
        // before LoadIcon runs.
        m_LoadingIconID = AssetBundleLoader.Inst.ID;
        AssetBundleLoader.Inst.LoadTexture(m_IconABInfo, m_IconABInfo.Path, m_LoadingIconID, LoadIcon);

        isOneDayDisable = (m_Info.BuyDate == BUY_DATE.NONE);
        priceType = m_Info.PriceType;

        // When the previewed gender differs from the player's, buy, cart and pester are disabled
        // whatever the counts allowed.
        if (PlayerInfo.Inst.Gender != PlayerInfo.Inst.PreviewGender)
        {
            InInventory();
        }
        
        // Items without periods are forced to UNLIMITED directly, without sprite changes or a
        // price refresh, and the period buttons are hidden. This happens only if they are
        // currently visible.
        if (isOneDayDisable)
        {
            if (m_IsVisibleSelectDay)
            {
                m_SelectDay = DAY.UNLIMITED;
                VisibleSelectDay(false);
            }
        }
        else
        {
            SelectDay(_day);
        }

        // These checks only add restrictions on top of the count-based state. The one branch that
        // re-enables gift and pester is the CASH branch outside the fam shop, for items whose
        // LimitedItemType is neither 1 nor 2.
        switch (priceType)
        {
            case PRICE_TYPE.CASH:
                m_PriceType.spriteName = "shop_icon_cash";
                
                // In the fam shop, gift and pester are always disabled, and buy and cart are
                // disabled too when the item's FamLevel exceeds the player's.
                if (MenuBar_Shop.GetShopState() == NOWSHOPSTATE.FAM)
                {
                    if (_item.FamLevel > PlayerInfo.Inst.FamLevel)
                    {
                        m_BuyButton.spriteName = "item_popup_btn_01buyitnow_close";
                        m_CartButton.spriteName = "item_popup_btn_02tocart_close";
                        m_BuyButton.GetComponent<BoxCollider>().enabled = false;
                        m_CartButton.GetComponent<BoxCollider>().enabled = false;
                    }

                    m_GiftButton.spriteName = "item_popup_btn_03gift_close";
                    m_PesterButton.spriteName = "item_popup_btn_04pester_close";
                    m_GiftButton.GetComponent<BoxCollider>().enabled = false;
                    m_PesterButton.GetComponent<BoxCollider>().enabled = false;
                }
                else
                {
                    if (m_Info.LimitedItemType == 1 || m_Info.LimitedItemType == 2)
                    {
                        m_GiftButton.spriteName = "item_popup_btn_03gift_close";
                        m_PesterButton.spriteName = "item_popup_btn_04pester_close";
                        m_GiftButton.GetComponent<BoxCollider>().enabled = false;
                        m_PesterButton.GetComponent<BoxCollider>().enabled = false;
                    }
                    else
                    {
                        m_GiftButton.spriteName = "item_popup_btn_03gift";
                        m_PesterButton.spriteName = "item_popup_btn_04pester";
                        m_GiftButton.GetComponent<BoxCollider>().enabled = true;
                        m_PesterButton.GetComponent<BoxCollider>().enabled = true;
                    }
                }
                break;
            case PRICE_TYPE.GAMEMONEY:
                m_PriceType.spriteName = "shop_icon_beat";
                if (MenuBar_Shop.GetShopState() == NOWSHOPSTATE.FAM && _item.FamLevel > PlayerInfo.Inst.FamLevel)
                {
                    m_BuyButton.spriteName = "item_popup_btn_01buyitnow_close";
                    m_CartButton.spriteName = "item_popup_btn_02tocart_close";
                    m_BuyButton.GetComponent<BoxCollider>().enabled = false;
                    m_CartButton.GetComponent<BoxCollider>().enabled = false;
                }

                m_GiftButton.spriteName = "item_popup_btn_03gift_close";
                m_PesterButton.spriteName = "item_popup_btn_04pester_close";
                m_GiftButton.GetComponent<BoxCollider>().enabled = false;
                m_PesterButton.GetComponent<BoxCollider>().enabled = false;
                break;
            case PRICE_TYPE.GOLD:
                m_PriceType.spriteName = "shop_icon_gold";
                if (MenuBar_Shop.GetShopState() == NOWSHOPSTATE.FAM && _item.FamLevel > PlayerInfo.Inst.FamLevel)
                {
                    m_BuyButton.spriteName = "item_popup_btn_01buyitnow_close";
                    m_CartButton.spriteName = "item_popup_btn_02tocart_close";
                    m_BuyButton.GetComponent<BoxCollider>().enabled = false;
                    m_CartButton.GetComponent<BoxCollider>().enabled = false;
                }

                m_GiftButton.spriteName = "item_popup_btn_03gift_close";
                m_PesterButton.spriteName = "item_popup_btn_04pester_close";
                m_GiftButton.GetComponent<BoxCollider>().enabled = false;
                m_PesterButton.GetComponent<BoxCollider>().enabled = false;
                break;
        }
        
        // Another gender's catalogue gets the same restrictions as an owned item.
        if (MenuBar_Shop.GetNowGender() != PlayerInfo.Inst.Gender)
        {
            InOtherGender();
        }

        if (m_Info.TableType == TABLE_TYPE.PARTS)
        {
            PartsInfo partsInfo = ItemManager.Item.GetPartsItem(m_Info.ID);
            // Facial face parts can never be gifted or pestered, whatever the price type.
            if (partsInfo.Category == PARTS_CATEGORY.F_FACE_FACIAL || partsInfo.Category == PARTS_CATEGORY.M_FACE_FACIAL)
            {
                m_GiftButton.spriteName = "item_popup_btn_03gift_close";
                m_PesterButton.spriteName = "item_popup_btn_04pester_close";
                m_GiftButton.GetComponent<BoxCollider>().enabled = false;
                m_PesterButton.GetComponent<BoxCollider>().enabled = false;
            }
        }
    }

    private void DeleteIcon()
    {
        // Shows the blank slot frame until LoadIcon sets the item-type sprite.
        m_FigurePanel.spriteName = "item_slot_blank";

        if (m_IconABInfo != null)
        {
            // Cancels a load still in flight by its ID. Once LoadIcon has cleared the ID, the
            // loaded asset is unloaded instead.
            if (m_LoadingIconID != -1)
            {
                AssetBundleLoader.Inst.SetUnload(m_LoadingIconID, m_IconABInfo.Path);
            }
            else
            {
                AssetBundleLoader.Inst.UnloadAsset(m_IconABInfo);
            }
            m_IconABInfo = null;
        }
    }

    private void LoadIcon(Texture _tex, string _str)
    {
        // Marks the load as finished, so DeleteIcon will unload the asset rather than cancel a
        // load.
        m_LoadingIconID = -1;
        m_Icon.mainTexture = _tex;
        CustomFunction.SetDimension(m_Info, m_Icon, 148, 88);
		CustomFunction.SetItemTypeSprite(m_Info, m_FigurePanel);
    }

    private void InCoupon()
	{
        // Cart-edit mode shows only the Confirm group. Period and coupon choices then take effect
        // through Confirm and Close.
        NGUITools.SetActive(m_Confirm, true);
        NGUITools.SetActive(m_Button, false);
	}

    /// <summary>
    /// Used when the inventory already holds the limit. The gift button is left as SetInfo's
    /// price-type checks set it.
    /// </summary>
    private void InInventory()
    {
        NGUITools.SetActive(m_Confirm, false);
        NGUITools.SetActive(m_Button, true);

        m_BuyButton.spriteName = "item_popup_btn_01buyitnow_close";
        m_CartButton.spriteName = "item_popup_btn_02tocart_close";
        m_PesterButton.spriteName = "item_popup_btn_04pester_close";
        m_BuyButton.GetComponent<BoxCollider>().enabled = false;
        m_CartButton.GetComponent<BoxCollider>().enabled = false;
        m_PesterButton.GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// Same effect as InInventory, kept separate for the other-gender case.
    /// </summary>
    private void InOtherGender()
    {
        NGUITools.SetActive(m_Confirm, false);
        NGUITools.SetActive(m_Button, true);

        m_BuyButton.spriteName = "item_popup_btn_01buyitnow_close";
        m_CartButton.spriteName = "item_popup_btn_02tocart_close";
        m_PesterButton.spriteName = "item_popup_btn_04pester_close";
        m_BuyButton.GetComponent<BoxCollider>().enabled = false;
        m_CartButton.GetComponent<BoxCollider>().enabled = false;
        m_PesterButton.GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// Item already at its limit once the cart is counted, so only adding to the cart is blocked.
    /// </summary>
    private void InCart()
    {
        NGUITools.SetActive(m_Confirm, false);
        NGUITools.SetActive(m_Button, true);

        m_BuyButton.spriteName = "item_popup_btn_01buyitnow";
        m_CartButton.spriteName = "item_popup_btn_02tocart_close";
        m_PesterButton.spriteName = "item_popup_btn_04pester";
        m_BuyButton.GetComponent<BoxCollider>().enabled = true;
        m_CartButton.GetComponent<BoxCollider>().enabled = false;
        m_PesterButton.GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// Below the limit: buy, cart and pester are all enabled. Gift is left to the price-type
    /// checks.
    /// </summary>
    private void SetAllButton()
    {
        NGUITools.SetActive(m_Confirm, false);
        NGUITools.SetActive(m_Button, true);

        m_BuyButton.spriteName = "item_popup_btn_01buyitnow";
        m_CartButton.spriteName = "item_popup_btn_02tocart";
        m_PesterButton.spriteName = "item_popup_btn_04pester";
        m_BuyButton.GetComponent<BoxCollider>().enabled = true;
        m_CartButton.GetComponent<BoxCollider>().enabled = true;
        m_PesterButton.GetComponent<BoxCollider>().enabled = true;
    }

    public void BuyNow()
    {
        // Validates against the plain table entry for m_Item.ID, even when the item carries
        // FamItemInfo.
        ItemInfo itemInfo = ItemManager.Item.GetItemInfo(m_Item.TableType, m_Item.ID);
        // A LimitedCount of 0 means no limit. Example: with LimitedCount 3 and BuyingCount 3, the
        // purchase is refused, with a message chosen by LimitedItemType.
        if (itemInfo.LimitedCount != 0 && itemInfo.LimitedCount <= itemInfo.BuyingCount)
        {
            if (itemInfo.LimitedItemType == 1)
            {
                UIManager.Inst.Popup_Message(TextEnum.LimitedItemAccountOver);
            }
            else if (itemInfo.LimitedItemType == 2)
            {
                UIManager.Inst.Popup_Message(TextEnum.LimitedItemDayOver);
            }
            else Debug.LogError("잘못된 한정판매 타입입니다.");

            return;
        }

        if (!CustomFunction.CheckBuyLevel(itemInfo.TableType, itemInfo.ID))
        {
            UIManager.Inst.Popup_Message(TextEnum.AriExpBonus_Unserviceabillity);
            return;
        }

        // 파츠 아이템이 얼굴 파츠일 경우 표정이 없는 파츠는 구매 불가능
        if (itemInfo.TableType == TABLE_TYPE.PARTS)
        {
            PartsInfo partsInfo = ItemManager.Item.GetPartsItem(itemInfo.ID);
            if (partsInfo.Category == PARTS_CATEGORY.F_FACE_FACIAL || partsInfo.Category == PARTS_CATEGORY.M_FACE_FACIAL)
            {
                if (!ItemManager.Inventory.HaveEmptyFace(partsInfo.Figure))
                {
                    UIManager.Inst.Popup_Message(TextEnum.Shop_Msg_CannotBuyFaicalFace);
                    return;
                }
            }
        }

        m_Info = itemInfo;
        // Price with the applied coupon, for the current period, checked against the balance of
        // the item's own currency.
        int realPrice = Helper.GetRealPrice(m_Info, m_SelectDay, m_CouponInfo);

        if (itemInfo.PriceType == PRICE_TYPE.CASH)
        {
            if (realPrice > PlayerInfo.Inst.Cash)
            {
                UIManager.Inst.Popup_Message(TextEnum.Shop_Buy_Error_Money);
                return;
            }

            // The message arguments are the item name, the localized period text and the
            // coupon-adjusted price.
            UIManager.Inst.Popup_YesOrNo(string.Format(TextManager.Inst.GetText(TextEnum.Shop_Msg_BuyInShop_Cash), m_Info.ItemName, GetDay(m_SelectDay) ,Helper.GetRealPrice(m_Info, m_SelectDay, m_CouponInfo).ToString()));
        }
        else if (itemInfo.PriceType == PRICE_TYPE.GAMEMONEY)
        {
            if (realPrice > PlayerInfo.Inst.GameMoney)
            {
                UIManager.Inst.Popup_Message(TextEnum.Shop_Buy_Error_Money);
                return;
            }

            UIManager.Inst.Popup_YesOrNo(string.Format(TextManager.Inst.GetText(TextEnum.Shop_Msg_BuyInShop_Beat), m_Info.ItemName, GetDay(m_SelectDay), Helper.GetRealPrice(m_Info, m_SelectDay, m_CouponInfo).ToString()));
        }
        else if (itemInfo.PriceType == PRICE_TYPE.GOLD)
        {
            if (realPrice > PlayerInfo.Inst.Gold)
            {
                UIManager.Inst.Popup_Message(TextEnum.Shop_Buy_Error_Money);
                return;
            }

            UIManager.Inst.Popup_YesOrNo(string.Format(TextManager.Inst.GetText(TextEnum.Shop_Msg_BuyInShop_Gold), m_Info.ItemName, GetDay(m_SelectDay), Helper.GetRealPrice(m_Info, m_SelectDay, m_CouponInfo).ToString()));
        }
        else
        {
            UIManager.Inst.Popup_Message(TextEnum.UnKnown_Error);
            return;
        }

        // Subscribes only after a confirmation popup was actually shown. Every early return above
        // leaves no handler behind.
        m_reserveSquence = true;
        EventHub.Inst.OnYesOrNoSquence += ContinueBuy;
	}

    private string GetDay(DAY day)
    {
        switch (day)
        {
            case DAY.Day1:
                return TextManager.Inst.GetText(TextEnum.Expiration_1Day);
            case DAY.Day7:
                return TextManager.Inst.GetText(TextEnum.Expiration_7Days);
            case DAY.Day30:
                return TextManager.Inst.GetText(TextEnum.Expiration_30Days);
            case DAY.UNLIMITED:
                return TextManager.Inst.GetText(TextEnum.Expiration_Indefinite);
            default:
                // DAY.Common or any unlisted period yields an empty string in the confirmation
                // text.
                return string.Empty;
        }
    }

    private void ContinueBuy(bool isYes)
    {
        m_reserveSquence = false;
        // Unsubscribes before anything else, so a later yes/no popup elsewhere cannot trigger
        // another purchase. A "no" answer simply ends here.
        EventHub.Inst.OnYesOrNoSquence -= ContinueBuy;

        if (!isYes)
        {
            return;
        }

        // Stamps the chosen period onto the item info before the order is sent.
        m_Info.SelectDay = m_SelectDay;

        switch (MenuBar_Shop.GetShopState())
        {
            case NOWSHOPSTATE.NORMAL:
                {
                    // Normal shop: a fresh ItemTableClass carrying the applied coupon.
                    ItemTableClass itemTableClass = new ItemTableClass(m_Item.TableType, m_Item.ID);
                    itemTableClass.CouponInfo = m_CouponInfo;
                    m_ShopNet.BuyItem(itemTableClass);
                }
                break;
            case NOWSHOPSTATE.FAM:
                {
                    // Fam shop: an item already in the cart is bought by its cart slot ID.
                    // Otherwise it is bought from its fam info with the period set. Either way the
                    // coupon slot is sent, or 0 without a coupon.
                    int cartSlotID = ItemManager.Cart.GetCartSlotID(m_Item.TableType, m_Item.ID);
                    if (cartSlotID != -1)
                    {
                        m_ShopNet.BuyItem(cartSlotID, m_CouponInfo != null ? m_CouponInfo.Slot : 0);
                    }
                    else
                    {
                        ItemTableClass itemTableClass;
                        if (m_Item.FamItemInfo == null)
                        {
                            itemTableClass = new ItemTableClass(m_Item.TableType, m_Item.ID);
                        }
                        else
                        {
                            itemTableClass = new ItemTableClass(m_Item.FamItemInfo);
                            itemTableClass.FamItemInfo.SelectDay = m_SelectDay;
                        }
                        m_ShopNet.BuyItem(itemTableClass, m_CouponInfo != null ? m_CouponInfo.Slot : 0);
                    }
                }
                break;
            case NOWSHOPSTATE.CART:
				// Cart shop: bought by the entry's cart slot with coupon slot 0.
				m_ShopNet.BuyItem(m_Item.CartSlotID, 0);
                break;
        }
        // Hides the popup, which runs OnDisable and clears the coupon and the linked slot.
        NGUITools.SetActive(gameObject, false);
    }

    public void ToCart()
    {
        ItemInfo itemInfo = ItemManager.Item.GetItemInfo(m_Item.TableType, m_Item.ID);
        if (!CustomFunction.CheckBuyLevel(itemInfo.TableType, itemInfo.ID))
        {
            UIManager.Inst.Popup_Message(TextEnum.AriExpBonus_Unserviceabillity);
            return;
        }

        DEBUG.Log(string.Format("{0}\nLimit : {1} Inven : {2} Cart : {3}", itemInfo.ItemName, itemInfo.TotalLimit, itemInfo.InvenCount, itemInfo.CartCount));

        // Adds the item only while under its combined limit. Example: with TotalLimit 2 and
        // TotalCount 1, the item is added and CartCount rises by one before AddCart.
        if (itemInfo.TotalLimit > itemInfo.TotalCount)
        {
            itemInfo.SelectDay = m_SelectDay;
            itemInfo.CartCount += 1;

            ItemTableClass itemTableClass;
            // Fam-shop items that have a fam info ID go into the cart as fam items, carrying
            // period and coupon. All others go in as plain table items.
            if (MenuBar_Shop.GetShopState() == NOWSHOPSTATE.FAM && itemInfo.FameInfoID != -1)
            {
                itemTableClass = new ItemTableClass(m_Item.FamItemInfo);
                itemTableClass.FamItemInfo.SelectDay = m_SelectDay;
                itemTableClass.FamItemInfo.CouponInfo = m_CouponInfo;
            }
            else
            {
                itemTableClass = new ItemTableClass(m_Item.TableType, m_Item.ID);
                itemTableClass.CouponInfo = m_CouponInfo;
            }
            // New cart entries start checked.
            itemTableClass.IsChecked = true;
            ItemManager.Cart.AddCart(itemTableClass);
        }
        else
        {
            UIManager.Inst.Popup_Message(TextEnum.Popup_Shop_Error_AddCart);
        }
        // Closes the popup whether or not the item was added.
        NGUITools.SetActive(gameObject, false);
    }

    public void OnPresent()
    {
        // Gifting requires player level 5 or higher.
        if (PlayerInfo.Inst.Level < 5)
        {
            UIManager.Inst.Popup_Message(TextEnum.Shop_Msg_PresentLevelLimit);
            return;
        }

		// Gifting is refused while a coupon in a non-zero slot is applied, so the gift price below
		// ignores coupons.
		if (m_CouponInfo != null && m_CouponInfo.Slot != 0)
		{
			UIManager.Inst.Popup_Message(TextEnum.DiscountCoupon_Error1);
			return;
		}
 
        TABLE_TYPE type = m_Item.TableType;
        int id = m_Item.ID;
        // This local shadows the m_Info field, so a gift never changes the popup's stored info.
        ItemInfo m_Info = ItemManager.Item.GetItemInfo(type, id);

        int realPrice = Helper.GetRealPrice(m_Info, m_SelectDay);
        if (m_Info.PriceType == PRICE_TYPE.CASH)
        {
            if (realPrice > PlayerInfo.Inst.Cash)
            {
                UIManager.Inst.Popup_Message(TextEnum.Shop_Buy_Error_Money);
                return;
            }
        }
        else if (m_Info.PriceType == PRICE_TYPE.GAMEMONEY)
        {
            if (realPrice > PlayerInfo.Inst.GameMoney)
            {
                UIManager.Inst.Popup_Message(TextEnum.Shop_Buy_Error_Money);
                return;
            }
        }
        else if (m_Info.PriceType == PRICE_TYPE.GOLD)
        {
            if (realPrice > PlayerInfo.Inst.Gold)
            {
                UIManager.Inst.Popup_Message(TextEnum.Shop_Buy_Error_Money);
                return;
            }
        }
        else
        {
            UIManager.Inst.Popup_Message(TextEnum.UnKnown_Error);
            return;
        }

		// Only the period and the item go to the gift popup. The balance check above is the only
		// money check made here.
		m_MailPopup.SetBuyDate(m_Info.BuyDate);
        m_MailPopup.ShowGiftPopup(m_Info, m_SelectDay, type);
    }

	public void OnPester()
	{
        TABLE_TYPE type = m_Item.TableType;
		int id = m_Item.ID;

		// Fetches the typed table entry for each supported table type and hands it to the pester
		// popup. Other table types do nothing, and there is no balance check.
		if (m_Item.TableType == TABLE_TYPE.PARTS)
		{
			PartsInfo info = ItemManager.Item.GetPartsItem(id);
			m_MailPopup.SetBuyDate(info.BuyDate);
            m_MailPopup.ShowPesterPopup(info, m_SelectDay, type);
		}
		else if (m_Item.TableType == TABLE_TYPE.ACCESSORY)
		{
			AccessoryInfo info = ItemManager.Item.GetAccItem(id);
			m_MailPopup.SetBuyDate(info.BuyDate);
            m_MailPopup.ShowPesterPopup(info, m_SelectDay, type);
		}
		else if (m_Item.TableType == TABLE_TYPE.SET)
		{
			SetInfo info = ItemManager.Item.GetSetItem(id);
			m_MailPopup.SetBuyDate(info.BuyDate);
            m_MailPopup.ShowPesterPopup(info, m_SelectDay, type);
		}
        else if (type == TABLE_TYPE.GENERAL)
        {
            GeneralInfo info = ItemManager.Item.GetGeneralItem(id);
			m_MailPopup.SetBuyDate(info.BuyDate);
            m_MailPopup.ShowPesterPopup(info, m_SelectDay, type);
        }
        else if (type == TABLE_TYPE.BLUEPRINT)
        {
            BlueprintInfo info = ItemManager.Item.GetBlueprintInfo(id);
			m_MailPopup.SetBuyDate(info.BuyDate);
            m_MailPopup.ShowPesterPopup(info, m_SelectDay, type);
        }
        else if (type == TABLE_TYPE.MATERIAL)
        {
            MaterialInfo info = ItemManager.Item.GetMaterialInfo(id);
			m_MailPopup.SetBuyDate(info.BuyDate);
            m_MailPopup.ShowPesterPopup(info, m_SelectDay, type);
        }
	}

	private void OnClick()
	{
		// NGUI sends OnClick when this popup's own collider is clicked, and that closes it.
		Close();
	}

	public void Confirm()
	{
		// Commits the current period and coupon into the snapshot, so Close writes them to the
		// cart entry instead of the originals.
		TempDay = m_SelectDay;
		TempCoupon = m_Item.CouponInfo;
		Close();
	}

	public void Close()
	{
		// In cart-edit mode, restores the snapshot to the item and the cart slot, then reserves
		// the coupon slot again. Without Confirm, this restores the values captured when the popup
		// opened.
		if (m_CartSlot != null)
		{
			m_Item.CouponInfo = TempCoupon;
			m_CartSlot.ChangeOption(TempDay, m_Item.TableType, TempCoupon);
			ItemManager.Cart.SetCoupon(true, TempCoupon.Slot);
		}
        
		NGUITools.SetActive(gameObject, false);
		
		// Unregisters from the menu bar, matching the registration done in SetInfo.
		if (m_MenuBar != null) { m_MenuBar.SetBuyingOption(null); }
	}

	public void SetSlot_Cart(ItemSlot_Cart _itemSlot)
	{
		// Links a cart slot for SelectDay to update. OnDisable drops the link.
		m_ItemSlot = _itemSlot;
	}
}
