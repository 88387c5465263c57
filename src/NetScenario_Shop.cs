/*
 * Drives shop purchases and inventory deletions as Unity coroutines. Public BuyItem and DeleteItem
 * calls set shared counters and flags, then start Buy or Delete, which send requests through the
 * buy and delete network components and wait for them to complete. The buy component's callbacks,
 * wired in Awake, count successes and failures and keep the server's last error code, which the
 * coroutines later read to choose popups. After each server step the coroutines ask ItemManager to
 * refresh the affected user data and poll m_isNowUpdating until it clears, so these refreshes run
 * one at a time. When a bought item is in use on the Preview, BuyToWear rebuilds the outfit from
 * owned slots and pushes it to PlayerInfo, the inventory and the Preview.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Purchase state lives in fields because the callbacks and nested Buy coroutines share it. Every
/// BuyItem overload resets that state, so starting a second purchase while one is running
/// overwrites the first one's counters.
/// </summary>
public class NetScenario_Shop : NetScenario
{
	/// <summary>
	/// Sends buy requests; its callbacks are bound once in Awake and released in OnDestroy.
	/// </summary>
	NetComponent_ItemBuy m_Buy;
	NetComponent_ItemDelete m_Delete;
	/// <summary>
	/// Looked up only at the end of a successful Delete, the first time it is needed.
	/// </summary>
	InventoryUI m_InvenUI;

	/// <summary>
	/// Cart slot of the purchase in progress. -1 marks a purchase made outside the cart, and in
	/// single mode that makes a successful buy reload the shop list.
	/// </summary>
	int m_cartSlotID = 0;

	/// <summary>
	/// Counts purchases still waiting for a server answer. Both callbacks decrement it, and
	/// NowBuying is cleared only when it reaches zero.
	/// </summary>
	int m_buyItemCount = 0;
	int m_SucessCount = 0;
	int m_FailureCount = 0;
    /// <summary>
    /// Coupon slot sent with the next buy request. 0 is treated as no coupon, so the coupon list is
    /// refreshed only when this value is nonzero.
    /// </summary>
    int m_CouponSlot = 0;
    /// <summary>
    /// Result code of the most recent failure, or -1 when there is none. FailResultMessage reads it
    /// and resets it, so in a batch only the last failure's code chooses the message.
    /// </summary>
    int m_lastFailResult = -1;

    /// <summary>
    /// True for one-item purchases. Only in this mode does the single-item Buy coroutine show
    /// popups and apply wear; otherwise the batch coroutine does these steps.
    /// </summary>
    bool m_isSingle = false;
    //양자택일 후 구매인지 체크
    bool m_isBuy = false;

    //착용을 위한 변수들
    Preview m_Preview;
    /// <summary>
    /// Part type handed to Preview.Shop after a fully successful purchase; NONE when differing
    /// items were bought.
    /// </summary>
    PARTS_TYPE m_BuyType;
    /// <summary>
    /// Set by the first bought item that matches the Preview figure. It stays set until a purchase
    /// with no failures passes m_BuyType to Preview.Shop.
    /// </summary>
    bool m_BuyProcessStart;
    /// <summary>
    /// Item of the request in flight. BuySuccess and BuyFailure read it because the callbacks carry
    /// no item.
    /// </summary>
    ItemInfo m_preBuyItem;

    //유저착장 아이템 구매에 실패할 경우
    bool m_userItemFail = false;

    //소비재화일 경우 기술재료 갱신
    bool m_refreshMaterial = false;

	/// <summary>
	/// Creates both request components and binds their callbacks before any BuyItem call can use
	/// them. OnDestroy undoes each binding.
	/// </summary>
	void Awake()
	{
		m_Buy = new NetComponent_ItemBuy();
		m_Delete = new NetComponent_ItemDelete();

        // May find nothing if no Preview exists yet; later methods look it up again while the
        // field is still null.
        m_Preview = GameObject.FindObjectOfType<Preview>();

		m_Buy.SuccessCallback += BuySuccess;
		m_Buy.FailureCallbackResult += BuyFailure;
		m_Delete.SuccessCallback += DeleteSuccess;

        EventHub.Inst.OnWearChange += WearChange;
			
	}

    /// <summary>
    /// Routes the shared wear-change event to the success or failure popup handler.
    /// </summary>
    void WearChange(bool _isSuccess)
    {
        if (_isSuccess)
        {
            WearSuccess();
        }
        else
        {
            WearFailure();
        }
    }


	/// <summary>
	/// Releases what Awake set up: both request components and the EventHub wear handler.
	/// </summary>
	void OnDestroy()
	{
		m_Buy.Dispose();

		m_Delete.Dispose();

        EventHub.Inst.OnWearChange -= WearChange;
	}

	/// <summary>
	/// Runs when the server accepts a buy. It derives the cart slot again from m_preBuyItem,
	/// announces the purchase when the item is in the cart, then counts down m_buyItemCount.
	/// Example: a batch of three succeeds with counts 2, 1 and 0, so SE_ItemBuy_01 plays twice and
	/// SE_ItemBuy_02 plays for the last item.
	/// </summary>
	void BuySuccess()
	{
        m_cartSlotID = ItemManager.Cart.GetCartSlotID( m_preBuyItem.TableType, m_preBuyItem.ID);
        if (m_cartSlotID != -1 )
        {
            EventHub.PurchaseItem(m_cartSlotID);
        }
        // Reset after use; the reload check in Buy reads this field afterwards.
        m_cartSlotID = -1;

		m_SucessCount++;
		DEBUG.Log(m_SucessCount + "개 구입 성공");

		m_buyItemCount--;
        if (m_buyItemCount == 0)
        {
            SoundManager.Inst.PlaySE(eSoundEffect.SE_ItemBuy_02);
        }
        else
        {
            SoundManager.Inst.PlaySE(eSoundEffect.SE_ItemBuy_01);
        }
	}

	/// <summary>
	/// Counts a rejected buy and records its code for FailResultMessage. When the rejected item is
	/// part of the Preview's current outfit, m_userItemFail is set, and that stops the later
	/// automatic BuyToWear call.
	/// </summary>
	void BuyFailure(int result)
	{
        m_cartSlotID = -1;
		m_FailureCount++;

		m_buyItemCount--;

        if(m_Preview.IsUsed(m_preBuyItem))
        {
            m_userItemFail = true;
        }

        m_lastFailResult = result;
		DEBUG.Log(m_FailureCount + "개 구입 실패");
	}

	/// <summary>
	/// Bound in Awake but empty; Delete reads m_Delete.m_isSuccess after waiting instead.
	/// </summary>
	void DeleteSuccess()
	{
		
	}
    /// <summary>
    /// The first wear success after a purchase is silent. m_isBuy, set by every BuyItem overload,
    /// suppresses the popup and is cleared here, so later wear changes show it again.
    /// </summary>
    void WearSuccess()
    {
        if (!m_isBuy)
        {
            UIManager.Inst.Popup_Message(TextEnum.Shop_Wear_Success);
        }
        else
        {
            m_isBuy = false;
        }
    }
    /// <summary>
    /// Shown for every failed wear, including one that follows a purchase.
    /// </summary>
    void WearFailure()
    {
        UIManager.Inst.Popup_Message(TextEnum.Shop_Wear_Failure);

    }
    //캐릭터 착용 
    void BuyToWear()
    {
        // Rebuilds the outfit the Preview shows, keeping only owned items, and commits it
        // everywhere that tracks wear.
        if(m_Preview == null)
        {
            m_Preview = GameObject.FindObjectOfType<Preview>();
        }
        
        // Returns with nothing changed when the previewed figure is not in the inventory.
        if(ItemManager.Inventory.isHavingFigure(m_Preview.Figure)==false)
        {
            return;
        }
        // The equip list is read by position: 0 hair, 1 face, 2 tunic, 3 pants, 4 shoes, 5 set,
        // and accessories from index 7 onward. Index 6 is not read here.
        List<ItemTableClass> m_Equip = m_Preview.GetAllEquip();
        FIGURE m_Figure = m_Preview.Figure;

        // Default outfit for this figure, used for any part that cannot be kept.
        FigureChar m_DefChar = ItemManager.Item.GetDefaultFigureInfo(m_Figure);
        FigureChar m_waitChar = new FigureChar();

        m_waitChar.m_Figure = m_Figure;
        m_waitChar.m_Hair = m_Equip[0].ID;
        m_waitChar.m_Face = m_Equip[1].ID;
        m_waitChar.m_Tunic = m_Equip[2].ID;
        m_waitChar.m_Pants = m_Equip[3].ID;
        m_waitChar.m_Shoes = m_Equip[4].ID;
        m_waitChar.m_Set = m_Equip[5].ID;
        m_waitChar.m_SetType = SET_TYPE.NONE;
        // A positive set ID means a set is on show, so its type is fetched to learn which parts it
        // covers.
        if(m_waitChar.m_Set>0)
        {
            m_waitChar.m_SetType = ItemManager.Item.GetSetItem(m_Equip[5].ID).Type;
        }
        FigureChar_Slot m_WaitCharSlot = new FigureChar_Slot();

        //! - 디폴트 제가 착용했던 머리 제외 모두 벗기고 디폴트 착용
        //! - 머리 제작 의상 머리 벗기고 디폴트 착용
        //! - 디폴트 착용
        //머리
        int m_HairSlot = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, m_waitChar.m_Hair);

        // A part is replaced when it is not owned (slot -1) or when the set covers it. For hair,
        // the player's current hair is used only when the set covers hair and the Preview shows
        // the player's own figure; otherwise the default hair is used. Example: a set that covers
        // hair, on the player's figure, keeps PlayerInfo's ID_Hair.
        if (m_HairSlot == -1 ||Helper.IsContainSetParts(PARTS_TYPE.PART_HAIR, m_waitChar.m_SetType)==true)
        {
            if (m_Figure == PlayerInfo.Inst.Figure && Helper.IsContainSetParts(PARTS_TYPE.PART_HAIR, m_waitChar.m_SetType)==true)
            {  //기성 캐릭터의 착용중이던 헤어 착용
                m_HairSlot = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, PlayerInfo.Inst.ID_Hair);
                m_waitChar.m_Hair = PlayerInfo.Inst.ID_Hair;
                DEBUG.Log("기존 헤어");
            }
            else
            {   //기본 헤어 착용
                m_HairSlot = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, m_DefChar.m_Hair);
                m_waitChar.m_Hair = m_DefChar.m_Hair;
                DEBUG.Log("헤어 없음");
            }
        }
        //페이스
        int m_FaceSlot = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, m_waitChar.m_Face);

        // Face, tunic, pants and shoes use the opposite set test to hair. The player's current
        // part is used only when the set does not cover it, meaning the previewed part is simply
        // not owned on the player's own figure. A covered part, or any part on another figure,
        // falls back to the default.
        if (m_FaceSlot == -1 || Helper.IsContainSetParts(PARTS_TYPE.PART_FACE, m_waitChar.m_SetType) == true)
        {
            if (m_Figure == PlayerInfo.Inst.Figure && Helper.IsContainSetParts(PARTS_TYPE.PART_FACE, m_waitChar.m_SetType) == false)
            {  //기성 캐릭터의 착용중이던 얼굴 착용
                m_FaceSlot = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, PlayerInfo.Inst.ID_Face);
                m_waitChar.m_Face = PlayerInfo.Inst.ID_Face;
                DEBUG.Log("기존 얼굴");
            }
            else
            {   //기본 얼굴 착용
                m_FaceSlot = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, m_DefChar.m_Face);
                m_waitChar.m_Face = m_DefChar.m_Face;
                DEBUG.Log("얼굴 없음");
            }
        }
        //상의
        int m_TunicSlot = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, m_waitChar.m_Tunic);

        if (m_TunicSlot == -1 || Helper.IsContainSetParts(PARTS_TYPE.PART_TUNIC, m_waitChar.m_SetType) == true)
        {
            if (m_Figure == PlayerInfo.Inst.Figure && Helper.IsContainSetParts(PARTS_TYPE.PART_TUNIC, m_waitChar.m_SetType) == false)
            {  //기성 캐릭터의 착용중이던 상의 착용
                m_TunicSlot = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, PlayerInfo.Inst.ID_Tunic);
                m_waitChar.m_Tunic = PlayerInfo.Inst.ID_Tunic;
                DEBUG.Log("기존 상의");
            }
            else
            {   //기본 상의 착용
                m_TunicSlot = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, m_DefChar.m_Tunic);
                m_waitChar.m_Tunic = m_DefChar.m_Tunic;
                DEBUG.Log("상의 없음");
            }
        }
        //하의
        int m_PantsSlot = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, m_waitChar.m_Pants);

        if (m_PantsSlot == -1 || Helper.IsContainSetParts(PARTS_TYPE.PART_PANTS, m_waitChar.m_SetType) == true)
        {
            if (m_Figure == PlayerInfo.Inst.Figure && Helper.IsContainSetParts(PARTS_TYPE.PART_PANTS, m_waitChar.m_SetType) == false)
            {  //기성 캐릭터의 착용중이던 하의 착용
                m_PantsSlot = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, PlayerInfo.Inst.ID_Pants);
                m_waitChar.m_Pants = PlayerInfo.Inst.ID_Pants;
                DEBUG.Log("기존 하의");
            }
            else
            {   //기본 하의 착용
                m_PantsSlot = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, m_DefChar.m_Pants);
                m_waitChar.m_Pants = m_DefChar.m_Pants;
                DEBUG.Log("하의 없음");
            }
        }
        //신발
        int m_ShoesSlot = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, m_waitChar.m_Shoes);

        if (m_ShoesSlot == -1 || Helper.IsContainSetParts(PARTS_TYPE.PART_SHOES, m_waitChar.m_SetType) == true)
        {
            if (m_Figure == PlayerInfo.Inst.Figure && Helper.IsContainSetParts(PARTS_TYPE.PART_SHOES, m_waitChar.m_SetType) == false)
            {  //기성 캐릭터의 착용중이던 신발 착용
                m_ShoesSlot = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, PlayerInfo.Inst.ID_Shoes);
                m_waitChar.m_Shoes = PlayerInfo.Inst.ID_Shoes;
                DEBUG.Log("기존 신발");
            }
            else
            {   //기본 신발 착용
                m_ShoesSlot = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, m_DefChar.m_Shoes);
                m_waitChar.m_Shoes = m_DefChar.m_Shoes;
                DEBUG.Log("신발 없음");
            }
        }
        //셋트
        int m_SetSlot = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.SET, m_Equip[5].ID);
        m_WaitCharSlot.m_SetSlot = m_SetSlot;
        if(m_SetSlot==-1)
        {
            m_WaitCharSlot.m_SetType = SET_TYPE.NONE;
            m_waitChar.m_Set = -1;
            m_waitChar.m_SetType = SET_TYPE.NONE;
            DEBUG.Log("셋템 없음");
        }
        else
        {
            m_WaitCharSlot.m_SetType = m_waitChar.m_SetType;
        }
        //악세서리        
        Dictionary<ACCESSORY_TYPE, AccessoryInfo> m_AccList = new Dictionary<ACCESSORY_TYPE, AccessoryInfo>();

        // Runs parallel to m_AccList: one entry is added for each kept accessory, so the copy loop
        // below can index it up to m_AccList.Count.
        List<int> m_AccSlotList = new List<int>();

        int m_Count = m_Equip.Count;
        for (int i = 7; i < m_Count; i++)
        {
            int m_AccSlot = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.ACCESSORY, m_Equip[i].ID);
            if (m_AccSlot != -1)
            {
                AccessoryInfo m_Acc = ItemManager.Item.GetAccItem(m_Equip[i].ID);
                // Keyed by accessory Type, so each type may appear only once; Dictionary.Add
                // throws on a repeated key.
                m_AccList.Add(m_Acc.Type, m_Acc);
                m_AccSlotList.Add(m_AccSlot);
            }
        }

        m_waitChar.m_Acc = m_AccList;
        // Wear is sent as inventory slot numbers with the figure's own slot first. The List
        // overload copies the accessory slots into an array.
        SetWear(ItemManager.Inventory.GetSlotNum(m_Figure), m_HairSlot, m_FaceSlot, m_TunicSlot, m_PantsSlot, m_ShoesSlot, m_SetSlot, m_AccSlotList);

        m_Preview.SetInvenChar(m_waitChar);
        
        m_WaitCharSlot.m_Figure = m_Figure;
        m_WaitCharSlot.m_HairSlot = m_HairSlot;
        m_WaitCharSlot.m_FaceSlot = m_FaceSlot;
        m_WaitCharSlot.m_TunicSlot = m_TunicSlot;
        m_WaitCharSlot.m_PantsSlot = m_PantsSlot;
        m_WaitCharSlot.m_ShoesSlot = m_ShoesSlot;
        m_WaitCharSlot.m_SetSlot = m_SetSlot;
        // Equals m_AccSlotList.Count because both collections grow together in the loop above.
        m_Count = m_AccList.Count;
        for (int i = 0; i < m_Count; i++)
        {
            // Assigned once for each kept accessory slot, in the order the slots appeared in the
            // Preview list.
            m_WaitCharSlot.AddAcc = m_AccSlotList[i];
        }
        // The same outfit and slot record go to PlayerInfo, the inventory's used-slot marks and
        // the Preview, keeping all three in step.
        PlayerInfo.Inst.SetFigureChar(m_waitChar);
        PlayerInfo.Inst.SetFigureCharSlot(m_WaitCharSlot);
        ItemManager.Inventory.SetUsedItemSlot(m_WaitCharSlot);
        m_Preview.SetInvenSlot(m_WaitCharSlot);

        // Shop listings are reloaded only in the shop and fam states; other states skip the
        // reload.
        switch (MenuBar_Shop.GetShopState())
        {
            case NOWSHOPSTATE.SHOP:
            case NOWSHOPSTATE.FAM:
                GameObject.FindObjectOfType<ShopUI>().ReloadItem();
                break;
            default:
                break;
        }

    }
	/// <summary>
	/// Buys a batch of cart slot IDs. An empty array returns before any state changes, so NowBuying
	/// stays as it was.
	/// </summary>
	public void BuyItem(int[] _uniqueID)
	{
		if (_uniqueID.Length == 0)
		{
			return;
		}
		m_isSingle = false;
        m_isBuy = true;
        PlayerInfo.Inst.NowBuying = true;

		// Number of answers expected. Each callback decrements it, and the inner Buy clears
		// NowBuying when it reaches zero.
		m_buyItemCount = _uniqueID.Length;
		m_SucessCount = 0;
		m_FailureCount = 0;


		StartCoroutine(Buy(_uniqueID));

	}

	/// <summary>
	/// Buys one cart slot. Buy(int) works out m_CouponSlot again from the cart entry before
	/// sending, replacing the value stored here.
	/// </summary>
	public void BuyItem(int _cartSlotID, int _couponslot=0)
	{
		m_isSingle = true;
        m_isBuy = true;
        PlayerInfo.Inst.NowBuying = true;

		m_buyItemCount = 1;

		m_SucessCount = 0;
		m_FailureCount = 0;
        m_CouponSlot = _couponslot;

		StartCoroutine(Buy(_cartSlotID));

	}

    /// <summary>
    /// Buys one item outside the cart. m_cartSlotID of -1 makes a success reload the shop list.
    /// _item.CouponInfo must be non-null because its Slot is read directly.
    /// </summary>
    public void BuyItem(ItemTableClass _item)
    {
        m_isSingle = true;
        m_isBuy = true;
        PlayerInfo.Inst.NowBuying = true;

        m_buyItemCount = 1;

        m_SucessCount = 0;
        m_FailureCount = 0;

        m_cartSlotID = -1;
        m_CouponSlot = _item.CouponInfo.Slot;

        StartCoroutine(Buy(_item));

    }
    /// <summary>
    /// Same as the overload above but takes an explicit coupon slot, so CouponInfo is not read.
    /// </summary>
    public void BuyItem(ItemTableClass _item, int _couponslot)
	{
		m_isSingle = true;
        m_isBuy = true;
        PlayerInfo.Inst.NowBuying = true;

		m_buyItemCount = 1;

		m_SucessCount = 0;
		m_FailureCount = 0;
        m_cartSlotID = -1;
        m_CouponSlot = _couponslot;

        StartCoroutine(Buy(_item));

	}

	/// <summary>
	/// Runs a batch: it checks every item first, buys them one by one through Buy(int), shows one
	/// summary popup, refreshes cash, and puts on a bought item if the Preview uses one. Touch
	/// input stays locked for the whole batch.
	/// </summary>
	IEnumerator Buy(int[] _uniqueID)
	{        
        m_userItemFail = false;
        TouchCtrl.setTouchUI(false);
        NetLoading.Inst.StartLoading();

        int count = _uniqueID.Length;
        List<ItemInfo> infoList = new List<ItemInfo>();

        // Validation pass before any request. A facial face part needs a free face slot for its
        // figure, and one failing item cancels the whole batch, so nothing is bought.
        for(int i=0;i<count;i++)
        {
            ItemTableClass temp = ItemManager.Cart.GetItem(_uniqueID[i]);
            ItemInfo tempInfo = ItemManager.Item.GetItemInfo(temp.TableType, temp.ID);

            if(tempInfo.TableType==TABLE_TYPE.PARTS)
            {
                PartsInfo temppartsInfo = ItemManager.Item.GetPartsItem(tempInfo.ID);
                if(temppartsInfo.Category==PARTS_CATEGORY.F_FACE_FACIAL|| temppartsInfo.Category == PARTS_CATEGORY.M_FACE_FACIAL)
                {
                    if(ItemManager.Inventory.HaveEmptyFace(temppartsInfo.Figure)==false)
                    {
                        // Early exit must undo the touch lock and loading screen started above.
                        // NowBuying and m_buyItemCount are cleared so the buying state ends.
                        m_buyItemCount = 0;
                        PlayerInfo.Inst.NowBuying = false;
                        TouchCtrl.setTouchUI(true);
                        NetLoading.Inst.EndLoadingImmediately();
                        // The wording depends on whether the cart held only this item or several.
                        if(count==1)
                        {
                            UIManager.Inst.Popup_Message(TextEnum.Shop_Msg_CannotBuyFaicalFace);
                        }
                        else
                        {
                            UIManager.Inst.Popup_Message(TextEnum.Shop_Msg_ContainFaicalFace);
                        }
                        yield break;
                    }
                }
            }
        }

        // Items are bought strictly in sequence: each waits for the previous Buy to finish, plus
        // 0.2 seconds. m_isSingle is false, so the inner coroutine leaves popups and wear to this
        // method.
        for (int i = 0; i < count; i++)
        {
            ItemTableClass temp = ItemManager.Cart.GetItem(_uniqueID[i]);
            infoList.Add(ItemManager.Item.GetItemInfo(temp.TableType, temp.ID));
            if (temp.CouponInfo == null)
            {
                // A missing coupon is filled from GetDiscountCoupon(0) so that CouponInfo.Slot can
                // be read; a fam item uses its own coupon slot instead.
                temp.CouponInfo = ItemManager.Inventory.GetDiscountCoupon(0);
            }
            if (temp.FamItemInfo == null)
            {
                m_CouponSlot = temp.CouponInfo.Slot;
            }
            else
            {
                m_CouponSlot = temp.FamItemInfo.CouponInfo.Slot;
            }
            yield return StartCoroutine(Buy(_uniqueID[i]));
            yield return new WaitForSeconds(0.2f);
        }

        // One popup covers the whole batch: success only when no item failed, otherwise the
        // message for the last failure code.
        if (m_FailureCount == 0)
        {
            UIManager.Inst.Popup_Message(TextEnum.Shop_Buy_Success);
            // Hands the recorded part type to the Preview and clears the tracking for the next
            // purchase. After any failure the flag stays set.
            if (m_BuyProcessStart)
            {
                m_Preview.Shop(m_BuyType);
                m_BuyType = PARTS_TYPE.NONE;
                m_BuyProcessStart = false;
            }
        }
        else
        {
            FailResultMessage();
        }

		//캐쉬정보 업데이트
		ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO,true);
		// Polls each frame until ItemManager finishes the refresh it just started.
		while (ItemManager.m_isNowUpdating == true) { yield return null; }

        if (m_Preview == null)
        {
            m_Preview = GameObject.FindObjectOfType<Preview>();
        }

        // Wears at most once. The first bought item that belongs to the Preview figure (or is
        // common) and is in use triggers BuyToWear, which rebuilds the whole outfit. This is
        // skipped if any failed item was in use.
        if (!m_userItemFail)
        {
            for (int i = 0; i < count; i++)
            {
                if (m_Preview.Figure == infoList[i].Figure || infoList[i].Figure == FIGURE.COMMON)
                {
                    if (m_Preview.IsUsed(infoList[i]))
                    {
                        BuyToWear();
                        break;
                    }
                }
            }
        }

        // Releases the touch lock taken at the start; the facial-face early exit does the same on
        // its own.
        TouchCtrl.setTouchUI(true);
		NetLoading.Inst.EndLoadingImmediately();

	}

	/// <summary>
	/// Loads one cart entry, picks its coupon slot the same way as the batch loop, and hands the
	/// entry to Buy(ItemTableClass).
	/// </summary>
	IEnumerator Buy(int _cartSlotID)
	{
		m_cartSlotID = _cartSlotID;

		ItemTableClass temp = ItemManager.Cart.GetItem(_cartSlotID);
        if (temp.CouponInfo == null)
        {
            temp.CouponInfo = ItemManager.Inventory.GetDiscountCoupon(0);
        }
        if (temp.FamItemInfo == null)
        {
            m_CouponSlot = temp.CouponInfo.Slot;
        }
        else
        {
            m_CouponSlot = temp.FamItemInfo.CouponInfo.Slot;
        }
		yield return StartCoroutine(Buy(temp));

	}

	/// <summary>
	/// Sends one buy request and waits for it, then refreshes cash and the inventory category of
	/// the item. In single mode it also shows the result, reloads the shop and updates the Preview.
	/// </summary>
	IEnumerator Buy(ItemTableClass _item)
	{

        if (m_Preview == null)
        {
            m_Preview = GameObject.FindObjectOfType<Preview>();
        }
        // A batch resets m_userItemFail once at its start, so only single buys clear it here.
        if (m_isSingle)
        {
            m_userItemFail = false;
        }
        
		// Each call starts loading and ends it at the end of this coroutine, so in a batch the
		// loading screen turns on and off for each item.
		NetLoading.Inst.StartLoading();

        ItemInfo info = ItemManager.Item.GetItemInfo(_item.TableType, _item.ID);
        PRICE_TYPE priceType = PRICE_TYPE.CASH;

        priceType = info.PriceType;

		bool resetDefaultFigure = false;

		// Stored before the request because BuySuccess and BuyFailure read it when the answer
		// arrives.
		m_preBuyItem = info;
        if (_item.FamItemInfo == null)
        {
            m_Buy.BuyItem(info.TableType, info.ID, info.SelectDay, priceType, m_CouponSlot);
        }
        else
        {
            // Fam entries are bought under TABLE_TYPE.FAM, using the fam record's ID, term and
            // price type instead of the base item's.
            m_Buy.BuyItem(TABLE_TYPE.FAM, _item.FamItemInfo.ID, _item.FamItemInfo.SelectDay, _item.FamItemInfo.PriceType, m_CouponSlot);
        }

		yield return StartCoroutine(m_Buy.WaitComplete());

		//캐쉬금액 갱신
		ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO,true);
        while (ItemManager.m_isNowUpdating == true) { yield return null; }		//업데이트가 종료될 때까지 대기
        

        info.CouponInfo = null;

        if (m_Preview == null)
        {
            m_Preview = GameObject.FindObjectOfType<Preview>();
        }
        // Preview tracking applies only to items of the figure on show. The first such item sets
        // m_BuyType: its part type for parts, and NONE for accessories, sets and general items
        // whose file name contains "Bone"; other general items set nothing. Example: a batch that
        // buys hair then face keeps PART_HAIR, while hair then a tunic resets it to NONE.
        if (m_Preview.Figure == info.Figure)
        {
            if (!m_BuyProcessStart)
            {

                if (info.TableType == TABLE_TYPE.PARTS)
                {
                    PartsInfo tempInfo = (PartsInfo)info;
                    m_BuyType = tempInfo.Type;
                    m_BuyProcessStart = true;
                }
                else if (info.TableType == TABLE_TYPE.ACCESSORY || info.TableType == TABLE_TYPE.SET)
                {
                    m_BuyType = PARTS_TYPE.NONE;
                    m_BuyProcessStart = true;
                }
                else if (info.TableType == TABLE_TYPE.GENERAL)
                {
                    GeneralInfo temp = ItemManager.Item.GetGeneralItem(info.ID);
                    if (temp.FileName.Contains("Bone"))
                    {
                        m_BuyType = PARTS_TYPE.NONE;
                        m_BuyProcessStart = true;
                    }
                }
            }
            else
            {
                //연속 구매시 리턴 체크.
                if (info.TableType == TABLE_TYPE.PARTS)
                {
                    PartsInfo tempInfo = (PartsInfo)info;
                    if (tempInfo.Type != PARTS_TYPE.PART_HAIR && tempInfo.Type != PARTS_TYPE.PART_FACE)
                    {
                        m_BuyType = PARTS_TYPE.NONE;
                    }
                }
            }
        }
        //타입별로 구매한 아이템 갱신
        switch (info.TableType)
        {
            case TABLE_TYPE.PROFILEITEM:
                ItemManager.UpdateUserInfo(USERINFO_TYPE.PROFILEITEM,true);
                while (ItemManager.m_isNowUpdating == true) { yield return null; }
                break;
            
            case TABLE_TYPE.PARTS:
                ItemManager.UpdateUserInfo(USERINFO_TYPE.PARTS_INVEN,true);
                while (ItemManager.m_isNowUpdating == true) { yield return null; }
                break;

            case TABLE_TYPE.ACCESSORY:
                ItemManager.UpdateUserInfo(USERINFO_TYPE.ACC_INVEN,true);
                while (ItemManager.m_isNowUpdating == true) { yield return null; }
                break;

            case TABLE_TYPE.SET:
                ItemManager.UpdateUserInfo(USERINFO_TYPE.SET_INVEN,true);
                while (ItemManager.m_isNowUpdating == true) { yield return null; }
                break;

            case TABLE_TYPE.GENERAL:
                ItemManager.UpdateUserInfo(USERINFO_TYPE.GENERAL_INVEN, true);
                while (ItemManager.m_isNowUpdating == true) { yield return null; }

                GeneralInfo temp = ItemManager.Item.GetGeneralItem(info.ID);
                // A general item with "Bone" in its file name also refreshes parts and marks the
                // figure for a reset to defaults.
                if (temp.FileName.Contains("Bone"))
                {
                    ItemManager.UpdateUserInfo(USERINFO_TYPE.PARTS_INVEN, true);
                    while (ItemManager.m_isNowUpdating == true) { yield return null; }

                    resetDefaultFigure = true;
                }
                break;

            case TABLE_TYPE.BLUEPRINT:
                ItemManager.UpdateUserInfo(USERINFO_TYPE.BLUEPRINT_INVEN,true);
                while (ItemManager.m_isNowUpdating == true) { yield return null; }
                break;

            case TABLE_TYPE.MATERIAL:
                ItemManager.UpdateUserInfo(USERINFO_TYPE.MATERIAL_INVEN, true);
                    while (ItemManager.m_isNowUpdating == true) { yield return null; }
                break;
            default:
                break;
        }
        //한정판매의 경우 갱신
        if (info.LimitedCount != 0)
        {
            ItemManager.UpdateUserInfo(USERINFO_TYPE.LIMITED_SALE,true);
            while (ItemManager.m_isNowUpdating == true) { yield return null; }
        }
        //쿠폰을 사용할 경우 쿠폰갱신
        if(m_CouponSlot!=0)
        {
            ItemManager.UpdateUserInfo(USERINFO_TYPE.DISCOUNT_COUPON,true);
            while (ItemManager.m_isNowUpdating == true) { yield return null; }
        }

		// Single-mode finish; a batch does these steps once, in Buy(int[]).
		if (m_isSingle)
		{
			//성공 실패 메세지
			if (m_FailureCount == 0)
			{
				UIManager.Inst.Popup_Message(TextEnum.Shop_Buy_Success);
                // Only purchases made outside the cart (-1) reload the shop list here.
                if (m_cartSlotID == -1)
                {
                    switch (MenuBar_Shop.GetShopState())
                    {
                        case NOWSHOPSTATE.SHOP:
                        case NOWSHOPSTATE.FAM:
                            GameObject.FindObjectOfType<ShopUI>().ReloadItem();
                            break;
                        default:
                            break;
                    }
                }
                if (m_BuyProcessStart)
                {
                    m_Preview.Shop(m_BuyType);
                    m_BuyType = PARTS_TYPE.NONE;
                    m_BuyProcessStart = false;
                }
			}
            else
            {
                FailResultMessage();
            }
            // Wears the item when it belongs to the figure on show (or is common) and is in use,
            // unless a failed buy involved an in-use item. Otherwise a "Bone" item resets that
            // figure to its defaults.
            if (m_Preview.Figure == info.Figure || info.Figure == FIGURE.COMMON)
            {
                if (m_Preview.IsUsed(info))
                {
                    if (!m_userItemFail)
                    {
                        BuyToWear();
                    }
                }
                else if (resetDefaultFigure)
                {
                    m_Preview.InitDefaultFigure(info.Figure);
                }
            }
            else if (resetDefaultFigure)
            {
                m_Preview.InitDefaultFigure(info.Figure);
            }
		}
		


		

		// In a batch, only the answer that brings m_buyItemCount to zero clears NowBuying.
		NetLoading.Inst.EndLoadingImmediately();

        if(m_buyItemCount==0)
        {
            PlayerInfo.Inst.NowBuying = false;
        }

	}
    /// <summary>
    /// Stores whether the material inventory should also be refreshed; Delete reads this flag
    /// later.
    /// </summary>
    public void DeleteItem(TABLE_TYPE _type, int _slotNum, int _id, bool refreshMaterial)
    {
        m_refreshMaterial = refreshMaterial;
        StartCoroutine(Delete(_type, _slotNum, _id));
    }

	/// <summary>
	/// Deletes an item by inventory slot, then takes it off the Preview and refreshes the lists.
	/// Because Delete is public, a direct call reuses m_refreshMaterial from the last DeleteItem
	/// call. NowDeleting stays true until one of the two exit paths clears it.
	/// </summary>
	public IEnumerator Delete(TABLE_TYPE _type, int _slotNum, int _id)
	{
		PlayerInfo.Inst.NowDeleting = true;

		m_Delete.DeleteItem(_type, _slotNum);
		yield return StartCoroutine(m_Delete.WaitComplete());
		// On failure, NowDeleting is cleared and the inventory view is not refreshed.
		if (m_Delete.m_isSuccess == false)
		{
			NetLoading.Inst.EndLoadingImmediately();
			// EventHub.NextFunction runs on failure as well as at the end of a successful delete.
			EventHub.NextFunction();
			PlayerInfo.Inst.NowDeleting = false;
			yield break;
		}

        if (m_Preview == null)
        {
            m_Preview = GameObject.FindObjectOfType<Preview>();
        }

        // Wearable types (accessory, set, parts) are unequipped when in use at that slot and then
        // passed to UnWear before their inventory refresh. Other types only refresh.
        switch (_type)
        {
            case TABLE_TYPE.ACCESSORY:
                {
                    AccessoryInfo tempInfo = ItemManager.Item.GetAccItem(_id);
                    if (m_Preview.IsUsed(tempInfo, _slotNum))
                        m_Preview.Unequip(tempInfo, _slotNum);

                    m_Preview.UnWear(tempInfo,_slotNum);
                }
                ItemManager.UpdateUserInfo(USERINFO_TYPE.ACC_INVEN,true);
                while (ItemManager.m_isNowUpdating == true) { yield return null; }
                break;

            case TABLE_TYPE.SET:
                {
                    SetInfo tempInfo = ItemManager.Item.GetSetItem(_id);
                    if (m_Preview.IsUsed(tempInfo, _slotNum))
                        m_Preview.Unequip(tempInfo, _slotNum);

                    m_Preview.UnWear(tempInfo, _slotNum);
                }
                ItemManager.UpdateUserInfo(USERINFO_TYPE.SET_INVEN,true);
                while (ItemManager.m_isNowUpdating == true) { yield return null; }
                break;

            case TABLE_TYPE.GENERAL:
                ItemManager.UpdateUserInfo(USERINFO_TYPE.GENERAL_INVEN,true);
                while (ItemManager.m_isNowUpdating == true) { yield return null; }
                break;

            case TABLE_TYPE.PARTS:
                {
                    PartsInfo tempInfo = ItemManager.Item.GetPartsItem(_id);

                    if (m_Preview.IsUsed(tempInfo, _slotNum))
                        m_Preview.Unequip(tempInfo, _slotNum);

                    m_Preview.UnWear(tempInfo, _slotNum);
                }
                ItemManager.UpdateUserInfo(USERINFO_TYPE.PARTS_INVEN,true);
                while (ItemManager.m_isNowUpdating == true) { yield return null; }
                break;

            case TABLE_TYPE.BLUEPRINT:
                ItemManager.UpdateUserInfo(USERINFO_TYPE.BLUEPRINT_INVEN,true);
                while (ItemManager.m_isNowUpdating == true) { yield return null; }
                break;

            case TABLE_TYPE.MATERIAL:
                ItemManager.UpdateUserInfo(USERINFO_TYPE.MATERIAL_INVEN,true);
                while (ItemManager.m_isNowUpdating == true) { yield return null; }
                break;
            default:
                break;
        }
        // A material delete already refreshed materials in the switch, so this extra refresh runs
        // only for other types.
        if(_type!=TABLE_TYPE.MATERIAL)
        {
            if(m_refreshMaterial)
            {
                ItemManager.UpdateUserInfo(USERINFO_TYPE.MATERIAL_INVEN,true);
                while (ItemManager.m_isNowUpdating == true) { yield return null; }
            }
        }
		ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO,true);
		while (ItemManager.m_isNowUpdating == true) { yield return null; }		//업데이트가 종료될 때까지 대기
		
		//갱신
		NetLoading.Inst.EndLoadingImmediately();
        // Looked up the first time a delete completes.
        if(m_InvenUI==null)
        {
            m_InvenUI = GameObject.FindObjectOfType<InventoryUI>();
        }
		// The inventory UI redraws only after every refresh above has finished.
		m_InvenUI.UpdateItem();
        EventHub.NextFunction();
        PlayerInfo.Inst.NowDeleting = false;
	}
	

	//착용 담당
	public void SetWear( int _figureSlot, int _hairSlot, int _faceSlot, int _tunicSlot, int _pantsSlot, int _shoesSlot, int _setSlot, int[] _accSlot)
	{
		// Forwards the slot numbers unchanged to PlayerInfo.SetWear.
		PlayerInfo.Inst.SetWear(_figureSlot, _hairSlot, _faceSlot, _tunicSlot, _pantsSlot, _shoesSlot, _setSlot, _accSlot);
	}

	/// <summary>
	/// Overload used by BuyToWear. It copies the accessory slots into a new array of the same
	/// length before forwarding.
	/// </summary>
	public void SetWear(int _figureSlot, int _hairSlot, int _faceSlot, int _tunicSlot, int _pantsSlot, int _shoesSlot, int _setSlot, List<int> _accSlot)
	{
		int[] _accList = new int[_accSlot.Count];
		_accSlot.CopyTo(_accList, 0);
		PlayerInfo.Inst.SetWear(_figureSlot, _hairSlot, _faceSlot, _tunicSlot, _pantsSlot, _shoesSlot, _setSlot, _accList);
	}


    /// <summary>
    /// Maps the last failure code to a localized message. Codes not listed fall back to a count
    /// message built from m_FailureCount; for example, two failures with an unlisted code give the
    /// count text formatted with 2. The message is shown, sent through EventHub, and the code is
    /// reset.
    /// </summary>
    void FailResultMessage()
    {
        string resultMessage = string.Empty;
        switch (m_lastFailResult)
        {
            case (int)ErrorCode.BuyFail_Processing:
                resultMessage = TextManager.Inst.GetText(TextEnum.UnKnown_Error);
                break;
            case (int)ErrorCode.BuyFail_Cost:
                resultMessage = TextManager.Inst.GetText(TextEnum.Shop_Buy_Error_Money);
                break;
            case (int)ErrorCode.BuyFail_ItemType:
                resultMessage = TextManager.Inst.GetText(TextEnum.Shop_Buy_Error_ItemType);
                break;
            case (int)ErrorCode.BuyFail_ItemID:
                resultMessage = TextManager.Inst.GetText(TextEnum.Shop_Buy_Error_ItemID);
                break;
            case (int)ErrorCode.BuyFail_BuyType:
                resultMessage = TextManager.Inst.GetText(TextEnum.Shop_Buy_Error_BuyType);
                break;
            case (int)ErrorCode.BuyFail_OverAmount:
                resultMessage = TextManager.Inst.GetText(TextEnum.Shop_Buy_Error_Amount_over);
                break;
            case (int)ErrorCode.BuyFail_Level:
                resultMessage = TextManager.Inst.GetText(TextEnum.Shop_Buy_Error_Level);
                break;
            case (int)ErrorCode.BuyFail_Date:
                resultMessage = TextManager.Inst.GetText(TextEnum.Shop_Buy_Error_Day);
                break;
            case (int)ErrorCode.BuyFail_Cost_Mismatch:
                resultMessage = TextManager.Inst.GetText(TextEnum.Shop_Buy_Error_Cost);
                break;
            case (int)ErrorCode.BuyFail_SexCode:

                resultMessage = TextManager.Inst.GetText(TextEnum.Shop_Buy_Error_Gender);
                break;
            case (int)ErrorCode.BuyFail_Inventory_Full:
                resultMessage = TextManager.Inst.GetText(TextEnum.Shop_Buy_Error_Inventory);
                break;
            case (int)ErrorCode.BuyFail_LimitSale:
                resultMessage = TextManager.Inst.GetText(TextEnum.Shop_Buy_Error_Sale);
                break;
            case (int)ErrorCode.BuyFail_CouponCount:
                resultMessage = TextManager.Inst.GetText(TextEnum.Shop_Buy_Error_Coupon);
                break;
            case (int)ErrorCode.BuyFail_FamPoint:
                resultMessage = TextManager.Inst.GetText(TextEnum.Shop_Buy_Error_FamPoint);
                break;
            default:
                resultMessage = string.Format(TextManager.Inst.GetText(TextEnum.Shop_Buy_Failure_Count), m_FailureCount);
                break;
        }
            UIManager.Inst.Popup_Message(resultMessage);
            EventHub.ItemBuyingFailResult(resultMessage);
            m_lastFailResult = -1; //초기화
    }
}
