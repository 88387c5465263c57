/*
 * Drives one shop slot. SetInfo fills the slot from item tables and inventory: price, currency
 * icon, limited-sale tag, buy-button sprite, and an owned, equipped or count status. PurchasedItem
 * refreshes that status after a purchase, but only in the slot whose type and ID match. Focusing a
 * slot can offer to buy the item's figure through a yes/no popup, and the answer returns to
 * BuyFigure through an event subscription. Both buy paths hand the request to the scene's
 * ShopSceneCtrl with a duration and the first discount coupon.
 */
using System.Collections.Generic;
using System;
using UnityEngine;


public class ItemSlot_Shop : ItemSlot_WithTag
{

    /// <summary>
    /// Found once in Awake by searching the scene; both BuyFigure and BuyingOption send their
    /// purchase through it.
    /// </summary>
    private ShopSceneCtrl m_ShopCtrl;
    /// <summary>
    /// Fetched in Start from the SHOP UI object, so Focus and FocusMessege depend on Start having
    /// run.
    /// </summary>
    private ShopUI_Base m_ShopUI;

    public UILabel m_PriceLabel;
    public UILabel m_CountLabel;
    public UILabel m_GradeLabel;
    public UISprite m_PriceType;
    public UISprite m_Purchased;
    public UIButton m_BuyingButton;
    public UILabel m_LimitedLabel;
    public UISprite m_LimitedTag;

    /// <summary>
    /// Table entry last passed to SetInfo; SetFamOption reads its fam level requirement from here.
    /// </summary>
    private ItemTableClass m_itemClass;
    /// <summary>
    /// Assigned only when SetInfo finds item info, so a failed lookup leaves the previous value in
    /// place; BuyingOption reads its BuyDate.
    /// </summary>
    private ItemInfo m_info;

    /// <summary>
    /// Figure offered in the pending yes/no popup, held until BuyFigure receives the answer.
    /// </summary>
    private FIGURE m_BuyFigure;

    protected override void Awake()
    {
        base.Awake();
        m_ShopCtrl = GameObject.FindObjectOfType<ShopSceneCtrl>();
    }

    protected override void Start()
    {
        base.Start();
        m_ShopUI = UIManager.Inst.UIObj(UITYPE.SHOP).GetComponent<ShopUI>();
    }


    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Resets the inventory's requested-figure state, which Focus reads through
        // IsRequestedFigure and writes through RequestFigure.
        ItemManager.Inventory.InitRequestFigure();
        Singleton<BundleDataManager>.Inst.ClearIcons();
    }   

    public void BuyFigure(bool _isYes)
    {
        // Unsubscribes before acting, so the handler reacts to this one answer and is not called
        // again by a later popup.
        EventHub.Inst.OnYesOrNoSquence -= this.BuyFigure;

        if(_isYes)
        {
            // Wraps the figure's item ID in a GENERAL table entry and buys it for one day,
            // whatever the slot's own duration.
            ItemTableClass temp = new ItemTableClass(TABLE_TYPE.GENERAL, ItemManager.Item.GetFigureID(m_BuyFigure));

            m_ShopCtrl.BuyingOption(temp, DAY.Day1, ItemManager.Inventory.GetDiscountCoupon(0));
        }
    }

    public void BuyingOption()
    {
        // Day1 remains when BuyDate is none of A to D.
        DAY day = DAY.Day1;

		switch (m_info.BuyDate)
		{
		case BUY_DATE.A:
			day = DAY.Day1;
			break;
		case BUY_DATE.B:
			day = DAY.Day7;
			break;
		case BUY_DATE.C:
			day = DAY.Day30;
			break;
		case BUY_DATE.D:
			day = DAY.UNLIMITED;
			break;
		}

        // For example, BUY_DATE.C maps to Day30, and the first discount coupon is passed along.
        m_ShopCtrl.BuyingOption(m_Item, day, ItemManager.Inventory.GetDiscountCoupon(0));
    }

    void SetGiftOption(bool isAnotherGender)
    {
		// Falls back to the child named "BuyingButton" when the field was not assigned.
		if(m_BuyingButton == null)
		{
			m_BuyingButton = this.transform.Find("BuyingButton").GetComponent<UIButton>();
		}

        if(isAnotherGender)
        {
            m_BuyingButton.normalSprite = "shop_slot_btn_gift";

            m_BuyingButton.pressedSprite = "shop_slot_btn_gift_click";
        }
        else
        {
            m_BuyingButton.normalSprite = "shop_slot_btn_option";

            m_BuyingButton.pressedSprite = "shop_slot_btn_option_click";
        }

        // The grade label is hidden in both branches because only the fam shop shows it.
        NGUITools.SetActive(m_GradeLabel.gameObject, false);
    }

    void SetFamOption()
    {
        // For example, an item needing fam level 3 while the player is at 2 gets the famgrade
        // button, and the label shows 3 through the Fam_Grade format.
        if (m_itemClass.FamLevel > PlayerInfo.Inst.FamLevel)
        {
            m_BuyingButton.normalSprite = "shop_slot_btn_famgrade";
            m_BuyingButton.pressedSprite = "shop_slot_btn_famgrade_click";

            NGUITools.SetActive(m_GradeLabel.gameObject, true);
            m_GradeLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.Fam_Grade), m_itemClass.FamLevel);
        }
        else
        {
            m_BuyingButton.normalSprite = "shop_slot_btn_option";
            m_BuyingButton.pressedSprite = "shop_slot_btn_option_click";

            NGUITools.SetActive(m_GradeLabel.gameObject, false);
        }
    }

    public override void Focus()
    {
        FIGURE figure = m_Item.Figure;

        // The figure offer needs all of these: the shop shows the player's own gender, the figure
        // is not owned, the item is not GENERAL, it has a figure, and that figure has not been
        // offered before.
        if(PlayerInfo.Inst.Gender == m_ShopUI.GetNowGender() &&
            ItemManager.Inventory.isHavingFigure(figure) == false &&
            m_Item.TableType != TABLE_TYPE.GENERAL && 
            figure != FIGURE.NONE &&
            ItemManager.Inventory.IsRequestedFigure(figure) == false)
        {
            m_BuyFigure = figure;
            EventHub.Inst.OnYesOrNoSquence += BuyFigure;
            UIManager.Inst.Popup_YesOrNo(TextEnum.Shop_Req_BuyFigure);
            // Marking the figure as requested stops this popup from appearing again on the next
            // focus.
            ItemManager.Inventory.RequestFigure(figure);
        }

        base.Focus();

        // Items without a figure are unfocused again right after base.Focus, but the premium
        // lookup below still runs.
        if (figure == FIGURE.NONE)
        {
            FocusOff();
        }

        if (m_Item.TableType == TABLE_TYPE.GENERAL)
        {
            GeneralInfo gen = ItemManager.Item.GetGeneralItem(m_Item.ID);

            if (gen.GeneralItemType == "Premium")
            {
                // Scans the whole waiting-room table and starts a texture load for each entry
                // whose ItemID matches, and each load opens the popup when it finishes.
                foreach (KeyValuePair<int, WR_INFO> data in TableManager.Inst.m_WaittingRoomTable)
                {
                    if (data.Value.ItemID == gen.ID)
                    {
                        AssetBundleLoader.Inst.LoadTexture(data.Value.Icon_ABInfo, PopupImage_VIPRoom);
                    }
                }
            }
        }

    }

    void PopupImage_VIPRoom(Texture tex)
    {
        UIManager.Inst.Popup_WaitingRoomInfoTexture(tex, transform, m_Item.ID);
    }

    public override void FocusMessege()
    {
        // Does nothing until Start has found the shop UI.
        if (m_ShopUI != null)
        {
            m_ShopUI.SelectItem(this, m_isFocus);
        }
    }

    public override void SetInfo(ItemTableClass _item)
    {
        base.SetInfo(_item);

        m_itemClass = _item;

        // The fam shop shows the level requirement on the button. Other shops show the gift button
        // when the viewed gender differs from the player's.
        if( MenuBar_Shop.GetShopState() == NOWSHOPSTATE.FAM )
        {
            SetFamOption();
        }
        else
        {
            bool isCheck = (MenuBar_Shop.GetNowGender() != PlayerInfo.Inst.Gender);
            SetGiftOption(isCheck);
        }

        ItemInfo tempInfo = ItemManager.Item.GetItemInfo(_item.TableType, _item.ID);

        // On missing info it logs and returns before any label changes, so the labels keep their
        // previous content.
        if (tempInfo == null)
        {
            DEBUG.Log("잘못된 아이템 정보 : " + _item.ID);
            return;
        }
        m_info = tempInfo;

        // A LimitedCount of 0 means no sale limit, which hides the tag. Type 1 uses the
        // per-account text and type 2 the per-day text, both filled with bought count and limit.
        if (m_info.LimitedCount != 0)
        {
            m_LimitedTag.alpha = 1.0f;

            if (m_info.LimitedItemType == 1)
                m_LimitedLabel.text = TextManager.Inst.GetText(TextEnum.LimitedItemAccount, m_info.BuyingCount.ToString(), m_info.LimitedCount.ToString());
            else if (m_info.LimitedItemType == 2)
                m_LimitedLabel.text = TextManager.Inst.GetText(TextEnum.LimitedItemDay, m_info.BuyingCount.ToString(), m_info.LimitedCount.ToString());
            else
                Debug.LogError("잘못된 한정판매 타입입니다.");
        }
        else
        {
            m_LimitedTag.alpha = 0f;
            m_LimitedLabel.text = string.Empty;
        }

        // Fam shop entries carry their own prices, but in both branches the period comes from
        // tempInfo.BuyDate, and an unknown period falls back to the day price.
        if(_item.FamItemInfo == null)
        {
            switch (tempInfo.BuyDate)
            {
                case BUY_DATE.A:
                    m_PriceLabel.text = tempInfo.PriceDay.ToString();
                    break;
                case BUY_DATE.B:
                    m_PriceLabel.text = tempInfo.PriceWeek.ToString();
                    break;
                case BUY_DATE.C:
                    m_PriceLabel.text = tempInfo.PriceMonth.ToString();
                    break;
                case BUY_DATE.D:
                    m_PriceLabel.text = tempInfo.PriceIndefinite.ToString();
                    break;
                default:
                    m_PriceLabel.text = tempInfo.PriceDay.ToString();
                    break;
            }
        }
        else
        {
            switch(tempInfo.BuyDate)
            {
                case BUY_DATE.A:
                    m_PriceLabel.text = _item.FamItemInfo.PriceDay.ToString();
                    break;
                case BUY_DATE.B:
                    m_PriceLabel.text = _item.FamItemInfo.PriceWeek.ToString();
                    break;
                case BUY_DATE.C:
                    m_PriceLabel.text = _item.FamItemInfo.PriceMonth.ToString();
                    break;
                case BUY_DATE.D:
                    m_PriceLabel.text = _item.FamItemInfo.PriceIndefinite.ToString();
                    break;
                default:
                    m_PriceLabel.text = _item.FamItemInfo.PriceDay.ToString();
                    break;
            }
        }

        // Any other price type leaves the previous currency sprite.
        switch (tempInfo.PriceType)
        {
            case PRICE_TYPE.CASH:
                m_PriceType.spriteName = "shop_icon_cash";
                break;
            case PRICE_TYPE.GAMEMONEY:
                m_PriceType.spriteName = "shop_icon_beat";
                break;
            case PRICE_TYPE.GOLD:
                m_PriceType.spriteName = "shop_icon_gold";
                break;
        }

        // Items shown for the other gender skip all ownership status and return before
        // ChangePanel.
        if (MenuBar_Shop.GetNowGender() != PlayerInfo.Inst.Gender)
        {
            NGUITools.SetActive(m_Purchased.gameObject, false);
            NGUITools.SetActive(m_CountLabel.gameObject, false);
            return;
        }

        // Items without a figure are counted. Materials and general items take the inventory count
        // of their ItemGroup entry rather than their own.
        if (tempInfo.Figure == FIGURE.NONE)
        {
            int count = tempInfo.InvenCount;

            if (tempInfo.TableType == TABLE_TYPE.MATERIAL)
            {
                count = ItemManager.Item.GetItemInfo(tempInfo.TableType,
                    (tempInfo as MaterialInfo).ItemGroup).InvenCount;
            }
            else if (tempInfo.TableType == TABLE_TYPE.GENERAL)
            {
                count = ItemManager.Item.GetItemInfo(tempInfo.TableType,
                    (tempInfo as GeneralInfo).ItemGroup).InvenCount;
            }

            // For example, with TotalLimit 5 and a count of 5, general items whose FileName
            // contains "Bone" get the purchased stamp, and all others show "Max".
            if (tempInfo.TotalLimit <= count)
            {
                if (tempInfo.TableType == TABLE_TYPE.GENERAL && tempInfo.FileName.Contains("Bone") == true)
                {
                    m_Purchased.spriteName = "item_slot_purchased";
                    SetPurchase(true);
                }
                else
                {
                    NGUITools.SetActive(m_Purchased.gameObject, false);

                    NGUITools.SetActive(m_CountLabel.gameObject, true);
                    m_CountLabel.text = "Max";
                }
            }
            else if (count > 0)
            {
                NGUITools.SetActive(m_Purchased.gameObject, false);

                NGUITools.SetActive(m_CountLabel.gameObject, true);
                // A count of 1 uses the Item_Piece text and a count of 3 uses Item_Pieces. A count
                // of 0 falls to the else below, which hides both stamp and count.
                if (count > 1)
                {
                    m_CountLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.Item_Pieces),
                                    count);
                }
                else
                {
                    m_CountLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.Item_Piece),
                                    count);
                }
            }
            else
            {
                SetPurchase(false);
            }
        }
        else
        {
            // Equipped is checked first, so an equipped item shows the equipped stamp rather than
            // the purchased one.
            if (PlayerInfo.Inst.CheckEquipped(tempInfo) == true)
            {
                m_Purchased.spriteName = "item_slot_Equipped";
                SetPurchase(true);
            }
            else if (ItemManager.Inventory.CheckPurchase(_item.TableType, _item.ID) == true)
            {
                m_Purchased.spriteName = "item_slot_purchased";
                SetPurchase(true);
            }
            else
            {
                SetPurchase(false);
            }
        }

        ChangePanel();
    }

    public override bool PurchasedItem( int _itemID, TABLE_TYPE _type )
    {
        // Returns false so the caller can tell this slot does not hold the bought item.
        if( _type != m_TableType )
        {
            return false;
        }

        if( _itemID != m_ItemID )
        {
            return false;
        }

        // Repeats SetInfo's count logic with fresh inventory data. Figure items here get the
        // purchased stamp without the equipped check.
        ItemInfo tempInfo = ItemManager.Item.GetItemInfo(_type, m_ItemID);

        if (tempInfo.Figure == FIGURE.NONE)
        {
            int count = tempInfo.InvenCount;

            if (tempInfo.TableType == TABLE_TYPE.MATERIAL)
            {
                count = ItemManager.Item.GetItemInfo(_type,
                    (tempInfo as MaterialInfo).ItemGroup).InvenCount;
            }
            else if (tempInfo.TableType == TABLE_TYPE.GENERAL)
            {
                count = ItemManager.Item.GetItemInfo(tempInfo.TableType,
                    (tempInfo as GeneralInfo).ItemGroup).InvenCount;
            }

            if (tempInfo.TotalLimit <= count)
            {
                if (tempInfo.TableType == TABLE_TYPE.GENERAL && tempInfo.FileName.Contains("Bone") == true)
                {
                    m_Purchased.spriteName = "item_slot_purchased";
                    SetPurchase(true);
                }
                else
                {
                    NGUITools.SetActive(m_Purchased.gameObject, false);

                    NGUITools.SetActive(m_CountLabel.gameObject, true);
                    m_CountLabel.text = "Max";
                }
            }
            else if (count > 0)
            {
                NGUITools.SetActive(m_Purchased.gameObject, false);

                NGUITools.SetActive(m_CountLabel.gameObject, true);
                if (count > 1)
                {
                    m_CountLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.Item_Pieces),
                                    count);
                }
                else
                {
                    m_CountLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.Item_Piece),
                                    count);
                }
            }
            else
            {
                SetPurchase(false);
            }
        }
        else
        {
            m_Purchased.spriteName = "item_slot_purchased";
            SetPurchase(true);
        }

        return true;
    }

    /// <summary>
    /// Whether the stamp is on or off, the count label is hidden, since only the count path shows
    /// it.
    /// </summary>
    private void SetPurchase(bool _turnOn)
    {
        if (_turnOn == true)
        {
            NGUITools.SetActive(m_Purchased.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(m_Purchased.gameObject, false);
        }

        NGUITools.SetActive(m_CountLabel.gameObject, false);
    }
}
