/*
 * Drives the shopping cart screen: it keeps the cart slot IDs of the checked items in the current
 * category, shows their summed cash and game-money prices, and buys, deletes or re-days those
 * items. Filter rebuilds both the ID list and m_CurrentFilteredItem from ItemManager.Cart, so each
 * path that changes the cart or the category runs Filter, then TotalCost, then CheckAllCheck.
 * Checkbox changes arrive through Check, purchases and day changes through EventHub events
 * attached while enabled, and the all-check button's sprites follow whether every visible item is
 * checked.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

public class CartUI : ShopUI_Base
{
    #region 변수
    NetScenario_Shop m_NetShop;

    UILabel m_CashCostLabel;
    UILabel m_GameMoneyCostLabel;
    UIButton m_AllCheckButton;

    bool m_isAllCheck = false;

    /// <summary>
    /// Never holds duplicates: Check adds an ID only if it is absent, and Filter clears and refills
    /// it with the checked items of the current category, so checked items hidden by the filter are
    /// neither totalled nor bought.
    /// </summary>
    List<int> m_UniqueID_List = new List<int>(); //장바구니에 들어갈
    #endregion

    protected override void Awake()
    {
        base.Awake();
        
        m_CashCostLabel = transform.FindChild("CashCostLabel").GetComponent<UILabel>();
        m_GameMoneyCostLabel = transform.FindChild("GameMoneyCostLabel").GetComponent<UILabel>();
        m_AllCheckButton = transform.FindChild("LeftMenu").FindChild("CheckButton").GetComponent<UIButton>();

        m_AllCheckButton.normalSprite = "cart_menu_btn_all";
        m_AllCheckButton.pressedSprite = "cart_menu_btn_all_click";

        // Attached here and removed in OnDestroy rather than OnDisable, so slot removals still
        // reach the checked list while the screen is hidden.
        EventHub.Inst.OnRemoveCartSlot += RemoveCartList;
    }
    void OnDestroy()
    {
        EventHub.Inst.OnRemoveCartSlot -= RemoveCartList;
    }

    void OnEnable()
    {
        // Runs on every enable, before the handlers are attached, so the checked list and totals
        // are rebuilt from the cart each time the screen opens.
        LoadItemData();
        EventHub.Inst.OnReloadItem_Shop += ReloadItem;
        EventHub.Inst.OnPurchaseItem += PurchaseItem;
        EventHub.Inst.OnSelectAllDay += ChangeDayAll;
        
    }
    void Start()
    {
        // Unity runs Start after the first OnEnable, so m_NetShop is unset until then; Purchase is
        // its only user.
        m_NetShop = FindObjectOfType<NetScenario_Shop>();
    }
    void OnDisable()
    {
        EventHub.Inst.OnReloadItem_Shop -= ReloadItem;
        EventHub.Inst.OnPurchaseItem -= PurchaseItem;
        EventHub.Inst.OnSelectAllDay -= ChangeDayAll;
    }
    
    /// <summary>
    /// Handler for OnPurchaseItem: drops the bought slot from the checked list and the cart, then
    /// redraws the category so the totals and the all-check button follow.
    /// </summary>
    void PurchaseItem(int _uniqueID)
    {
        m_UniqueID_List.Remove(_uniqueID);
        ItemManager.Cart.RemoveCart(_uniqueID);

        ReloadCategory();
    }
    /// <summary>
    /// Keeps the list duplicate-free in both directions, then recomputes the all-check button and
    /// the totals on every call, so LoadItemData repeats this once per cart item.
    /// </summary>
    public void Check(int _uniqueID, bool _isCheck)
    {
        if (_isCheck)
        {
            if (false == m_UniqueID_List.Contains(_uniqueID))
            {
                m_UniqueID_List.Add(_uniqueID);
            }
        }
        else
        {
            if (true == m_UniqueID_List.Contains(_uniqueID))
            {
                m_UniqueID_List.Remove(_uniqueID);
            }
        }
        CheckAllCheck();

        TotalCost();
    }
    /// <summary>
    /// Handler for OnRemoveCartSlot; it only edits the list and leaves the totals and view
    /// untouched.
    /// </summary>
    public void RemoveCartList(int _uniqueID)
    {
        if (true == m_UniqueID_List.Contains(_uniqueID))
        {
            m_UniqueID_List.Remove(_uniqueID);
        }
    }
    public void ChangeDay()
    {
        TotalCost();
    }
    /// <summary>
    /// Applies the chosen day to every checked slot, then reloads through LoadItemData so the new
    /// day prices reach the labels.
    /// </summary>
    void ChangeDayAll(DAY _day)
    {
        int _index = m_UniqueID_List.Count;
        for (int i = 0; i < _index; ++i)
        {
            ItemManager.Cart.ChangeSelectDay(m_UniqueID_List[i], _day);
        }
        LoadItemData();
    }
    /// <summary>
    /// Sums every checked slot with CalculateCost and refuses the purchase with a popup if the
    /// player lacks either currency; both are tested together, so owing 500 cash while holding 400
    /// is refused whatever the game money. Otherwise all IDs go to the server in a single BuyItem
    /// call.
    /// </summary>
    public void Purchase() //구매하기 버튼 눌렀을때 실행될 함수.
    {
        int _cash = 0;
        int _gameMoney = 0;
        int _index = m_UniqueID_List.Count;
        int[] p_unid = new int[_index];
        for (int i = 0; i < _index; ++i)
        {
            p_unid[i] = m_UniqueID_List[i];
            CalculateCost(ItemManager.Cart.GetItem(m_UniqueID_List[i]), ref _cash, ref _gameMoney);
        }
        if (PlayerInfo.Inst.Cash < _cash || PlayerInfo.Inst.GameMoney < _gameMoney)//돈이 부족함!
        {
            UIManager.Inst.Popup_Message(TextEnum.Shop_Buy_Error_Money);
            return;
        }

        m_NetShop.BuyItem(p_unid);
    }
    /// <summary>
    /// Resets only the button and the checked list; the items' IsChecked flags, the view and the
    /// cost labels stay as they were.
    /// </summary>
    public void AllClear()
    {
        m_AllCheckButton.normalSprite = "cart_menu_btn_all";
        m_AllCheckButton.pressedSprite = "cart_menu_btn_all_click";
        m_isAllCheck = false;
        m_UniqueID_List.Clear();
    }
    /// <summary>
    /// Removes every checked slot from the cart, then empties the list and puts the button back to
    /// its check-all sprites before redrawing.
    /// </summary>
    public void Delete() //선택된 것들 삭제
    {
        int _index = m_UniqueID_List.Count;
        int[] p_unid = m_UniqueID_List.ToArray();
        for (int i = 0; i < _index; ++i)
        {            
            ItemManager.Cart.RemoveCart(p_unid[i]);
        }
        m_UniqueID_List.Clear();
        p_unid = null;
        
        m_AllCheckButton.normalSprite = "cart_menu_btn_all";
        m_AllCheckButton.pressedSprite = "cart_menu_btn_all_click";
        m_isAllCheck = false;
        ReloadCategory();
    }
    
    /// <summary>
    /// Toggles between checking and unchecking every item in the current category; while all are
    /// checked the button shows the "none" sprites, so its next press clears them. The flags are
    /// set first, and ReloadCategory's own Filter call then rebuilds the checked list from them.
    /// </summary>
    public void CheckAll()
    {
        m_isAllCheck = !m_isAllCheck;
        if (m_isAllCheck)
        {
            m_AllCheckButton.normalSprite = "cart_menu_btn_none";
            m_AllCheckButton.pressedSprite = "cart_menu_btn_none_click";
        }
        else
        {
            m_AllCheckButton.normalSprite = "cart_menu_btn_all";
            m_AllCheckButton.pressedSprite = "cart_menu_btn_all_click";
        }

        List<ItemTableClass> _checkList = Filter();
        int _index = _checkList.Count;
        for (int i = 0; i < _index; ++i)
        {
            _checkList[i].IsChecked = m_isAllCheck;
        }

        ReloadCategory();
    }

    /// <summary>
    /// Reads m_CurrentFilteredItem, so Filter must have run first. An empty list counts as all
    /// checked and shows the "none" sprites.
    /// </summary>
    public void CheckAllCheck()
    {
        List<ItemTableClass> _checkList = m_CurrentFilteredItem;
        int _index = _checkList.Count;
        bool _isAllCheck = true;

        for (int i = 0; i < _index; ++i)
        {
            if (false == _checkList[i].IsChecked)
                _isAllCheck = false;
        }

        m_isAllCheck = _isAllCheck;

        if (m_isAllCheck)
        {
            m_AllCheckButton.normalSprite = "cart_menu_btn_none";
            m_AllCheckButton.pressedSprite = "cart_menu_btn_none_click";
        }
        else
        {
            m_AllCheckButton.normalSprite = "cart_menu_btn_all";
            m_AllCheckButton.pressedSprite = "cart_menu_btn_all_click";
        }
    }
    
    /// <summary>
    /// Recomputes both totals from zero over the checked list, so it can follow any change to
    /// checks, days or coupons.
    /// </summary>
    public void TotalCost()
    {
        int _cashCost = 0;
        int _gameMoneyCost = 0;
        int _index = m_UniqueID_List.Count;

        for (int i = 0; i < _index; ++i)
        {
            ItemTableClass _item = ItemManager.Cart.GetItem(m_UniqueID_List[i]);

            //가격 계산해서 leftmenu에 넣어줘
            CalculateCost(_item, ref _cashCost, ref _gameMoneyCost);
        }
        m_CashCostLabel.text = _cashCost.ToString();
        m_GameMoneyCostLabel.text = _gameMoneyCost.ToString();

    }
    /// <summary>
    /// Adds one item's price to the cash or game-money total by its price type; any other price
    /// type adds nothing. Shop items without a buy-date option are priced at DAY.Day1, others at
    /// their selected day, and items carrying FamItemInfo always use its own selected day and
    /// coupon.
    /// </summary>
    void CalculateCost(ItemTableClass _item, ref int _cash, ref int _gameMoney)
    {
        if (null == _item.FamItemInfo)
        {
            ItemInfo _iInfo = ItemManager.Item.GetItemInfo(_item.TableType, _item.ID);
            if (PRICE_TYPE.CASH == _iInfo.PriceType)//잼으로 구입하는것.
            {
                if (_iInfo.BuyDate != BUY_DATE.NONE)
                    _cash += Helper.GetRealPrice(_iInfo, _iInfo.SelectDay, _iInfo.CouponInfo);
                else
                    _cash += Helper.GetRealPrice(_iInfo, DAY.Day1, _iInfo.CouponInfo);
            }
            else if (PRICE_TYPE.GAMEMONEY == _iInfo.PriceType)
            {
                if (_iInfo.BuyDate != BUY_DATE.NONE)
                    _gameMoney += Helper.GetRealPrice(_iInfo, _iInfo.SelectDay, _iInfo.CouponInfo);
                else
                    _gameMoney += Helper.GetRealPrice(_iInfo, DAY.Day1, _iInfo.CouponInfo);
            }
        }
        else
        {
            FamItemInfo _fInfo = _item.FamItemInfo;
            if (PRICE_TYPE.CASH == _fInfo.PriceType)//잼으로 구입하는것.
            {
                _cash += Helper.GetRealPrice(_fInfo, _fInfo.SelectDay, _item.FamItemInfo.CouponInfo);
            }
            else if (PRICE_TYPE.GAMEMONEY == _fInfo.PriceType)
            {
                _gameMoney += Helper.GetRealPrice(_fInfo, _fInfo.SelectDay, _item.FamItemInfo.CouponInfo);
            }
        }
    }
    void LoadItemData()
    {
        // Calling Check with each item's own flag makes the list match the cart; SetItemInfo then
        // receives the full, unfiltered cart list.
        List<ItemTableClass> _Temp = ItemManager.Cart.GetItemList();
        int _Count = _Temp.Count;

        for (int i = 0; i < _Count; ++i)
        {
            Check(_Temp[i].CartSlotID, _Temp[i].IsChecked);
        }
        SetItemInfo(_Temp);
        
        TotalCost();
    }

    /// <summary>
    /// Filter must come first because it refreshes m_UniqueID_List and m_CurrentFilteredItem, which
    /// TotalCost and CheckAllCheck read; the three category methods below use the same order.
    /// </summary>
    void ReloadCategory()
    {
        m_Wrap.SetItemInfo(Filter());
        TotalCost();
        CheckAllCheck();
    }

    /// <summary>
    /// Starts at ALL, which Filter treats as no filtering.
    /// </summary>
    FILTER_TYPE m_FilterType = FILTER_TYPE.ALL;
    List<ItemTableClass> m_CurrentFilteredItem = new List<ItemTableClass>();
    public void AllCategory()
    {
        m_FilterType = FILTER_TYPE.ALL;
        m_Wrap.SetItemInfo(Filter());
        TotalCost();
        CheckAllCheck();
    }
    public void ClotheCategory()
    {
        m_FilterType = FILTER_TYPE.CLOTHE;
        m_Wrap.SetItemInfo(Filter());
        TotalCost();
        CheckAllCheck();
    }
    public void GeneralCategory()
    {
        m_FilterType = FILTER_TYPE.GENERAL;
        m_Wrap.SetItemInfo(Filter());
        TotalCost();
        CheckAllCheck();
    }

    /// <summary>
    /// CLOTHE drops GENERAL, MATERIAL and BLUEPRINT table types, GENERAL keeps only GENERAL, and
    /// ALL or any other value returns the cart list unchanged. As a side effect it rebuilds
    /// m_UniqueID_List from the checked items it keeps and stores the result in
    /// m_CurrentFilteredItem.
    /// </summary>
    public override List<ItemTableClass> Filter()
    {
        List<ItemTableClass> _FilteredItem = ItemManager.Cart.GetItemList();
        List<ItemTableClass> _Temp = new List<ItemTableClass>();
        int _Count = _FilteredItem.Count;
        switch (m_FilterType)
        {
            case FILTER_TYPE.CLOTHE:
                for (int i = 0; i < _Count; ++i)
                {
                    if (_FilteredItem[i].TableType == TABLE_TYPE.GENERAL)
                        continue;
                    if (_FilteredItem[i].TableType == TABLE_TYPE.MATERIAL)
                        continue;
                    if (_FilteredItem[i].TableType == TABLE_TYPE.BLUEPRINT)
                        continue;

                    _Temp.Add(_FilteredItem[i]);
                }
                _FilteredItem = _Temp;
                break;
            case FILTER_TYPE.GENERAL:
                for (int i = 0; i < _Count; ++i)
                {
                    if (_FilteredItem[i].TableType == TABLE_TYPE.GENERAL)
                        _Temp.Add(_FilteredItem[i]);
                    else
                        continue;
                }
                _FilteredItem = _Temp;
                break;
        }
        m_UniqueID_List.Clear();
        _Count = _FilteredItem.Count;
        for (int i = 0; i < _Count; ++i)
        {
            if (_FilteredItem[i].IsChecked)
                m_UniqueID_List.Add(_FilteredItem[i].CartSlotID);
        }

        m_CurrentFilteredItem = _FilteredItem;
        return _FilteredItem;
    }
}
