/*
 * ItemManager.Init, called on a live component, adds the item, cart and inventory tables to its
 * GameObject and keeps them and itself in static fields. It also creates the network components
 * for user info, unique item takes and item use; the static accessors Item, Cart, Inventory and
 * Func return null until Init has run. The instance methods forward item use, nickname changes and
 * magic closet requests to the item-use component, and UpdateUserInfo sets the request type before
 * firing it. A failed user info refresh shows an OK popup whose confirmation sends the game back
 * to the logo. ItemTableClass is the light record that ItemTable's shop lists are built from, and
 * it resolves prices, sort weights and figure through ItemManager.Item on every read.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 관리
/// </summary>
public class ItemManager : MonoBehaviour
{
    /// <summary>
    /// Static, so ItemManager.Item, Cart and Inventory reach the tables without an instance; a
    /// second Init replaces them all with components on the new object.
    /// </summary>
    static ItemTable m_ItemTable;
    static CartTable m_CartTable;
    static InventoryTable m_Inventory;

    /// <summary>
    /// m_Net is static because m_isNowUpdating and UpdateUserInfo are static, while m_Take and
    /// m_Use are reached only through the instance.
    /// </summary>
    static NetComponent_ReqUserinfo m_Net;
    NetComponent_UniqueItemTake m_Take;
    NetComponent_ItemUse m_Use;

    static ItemManager m_Inst;

    public void Init()
    {
        GameObject go = this.gameObject;

        m_Inst = this;
        m_ItemTable = go.AddComponent<ItemTable>();
        m_CartTable = go.AddComponent<CartTable>();
        m_Inventory = go.AddComponent<InventoryTable>();

        m_Take = new NetComponent_UniqueItemTake();
        m_Net = new NetComponent_ReqUserinfo();
        // Hooks UpdateFailure to a failed user info request; each Init adds this subscription to a
        // freshly made m_Net.
        m_Net.FailureCallback += this.UpdateFailure;
        m_Use = new NetComponent_ItemUse();
    }

    /// <summary>
    /// Disposes the three network components made in Init, which must have run first because the
    /// fields are null before it.
    /// </summary>
    void OnDestroy()
    {
        m_Take.Dispose();
        m_Net.Dispose();
        m_Use.Dispose();
    }

    /// <summary>
    /// 유저 정보 갱신 중 여부
    /// </summary>
    public static bool m_isNowUpdating
    {
        get
        {
            return m_Net.m_isLoading;
        }
    }

    public static ItemManager Func { get { return m_Inst; } }

    /// <summary>
    /// Sets the type and icon flag on the one shared m_Net before OnEvent fires it, so every call
    /// reuses the same request object.
    /// </summary>
    public static void UpdateUserInfo(USERINFO_TYPE _type, bool _isLoadingIcon = true)
    {
        m_Net.SetType(_type, _isLoadingIcon);
        m_Net.OnEvent();
    }

    /// <summary>
    /// 닉네임 변경
    /// </summary>
    /// <param name="_newNick">변경된 닉네임</param>
    public void ChangeNick(string _newNick)
    {
        m_Use.ChangeNickName(_newNick);
    }

    public void UseItem(int _id)
    {
        m_Use.ItemUse(_id);
    }

    /// <summary>
    /// 사용 기능(착용/해제)
    /// </summary>
    /// <param name="_id">기본 ID</param>
    public void UseItem(int _id, int _slot)
    {
        m_Use.ItemUse(_id, _slot);
    }

    public void UseItem(int _id, ItemUseType _type)
    {
        m_Use.ItemUse(_id, _type);
    }

    public void UseItem_RandomBox(int _id, uint _num, bool _isRecv)
    {
        m_Use.ItemUse_RandomBox(_id, _num, _isRecv);
    }

    public void ItemUse_SelectBox(int _id, int _slot)
    {
        m_Use.ItemUse_SelectBox(_id, _slot);
    }

    /// <summary>
    /// 조각상
    /// </summary>
    /// <param name="_id">기본 ID</param>
    public void UseItemDoggebi(int _id)
    {
        m_Use.ItemDeggebi(_id);
    }

    /// <summary>
    /// The lucky coin count reaches the request only when _isLuckyCoin is set; otherwise 0 is sent
    /// whatever _luckyCoinCount holds, e.g. (false, 5) sends 0.
    /// </summary>
    public void ItemMagicCloset(Dictionary<TABLE_TYPE,Dictionary<int, ItemTableClass>> _itemSlotDic, bool _isLuckyCoin, uint _luckyCoinCount)
    {
        if (_isLuckyCoin)
        {
            m_Use.ItemMagicCloset(_itemSlotDic, _luckyCoinCount);
        }
        else
        {
            m_Use.ItemMagicCloset(_itemSlotDic, 0);
        }
    }

    public static ItemTable Item
    {
        get { return m_ItemTable; }
    }

    public static CartTable Cart
    {
        get { return m_CartTable; }
    }

    public static InventoryTable Inventory
    {
        get { return m_Inventory; }
    }

    /// <summary>
    /// Subscribes the OK handler before showing the popup, so the press that closes it is caught.
    /// When a SceneManager exists and the scene is not LOGIN the text comes from TextEnum;
    /// otherwise it comes from LoginText.
    /// </summary>
    void UpdateFailure()
    {
        EventHub.Inst.OnSquence_PopupOK += Inst_OnSquence_PopupOK;

        if (SceneManager.Inst != null && SceneManager.NowScene != SCENE.LOGIN)
        {
            UIManager.Inst.Popup_OK(TextEnum.UserinfoUpdate_Failure, 4, 10000);
        }
        else
        {
            UIManager.Inst.Popup_OK(LoginText.Inst.GetText(LoginTextEnum.UserinfoUpdate_Failure), 4, 10000, null);
        }
    }

    /// <summary>
    /// Unsubscribes itself first, so a later popup OK does not send the game to the logo again.
    /// </summary>
    void Inst_OnSquence_PopupOK()
    {
	    EventHub.Inst.OnSquence_PopupOK -= Inst_OnSquence_PopupOK;
        CustomFunction.GotoLogo();
    }
}
/// <summary>
/// 아이템 관리 테이블. 기본은 ID뿐. 결합 요소는 개별적으로 추가
/// </summary>
[Serializable]
[Beebyte.Obfuscator.SkipRenameAttribute]
public class ItemTableClass
{
    /// <summary>
    /// ID, SlotNum and CartSlotID start at -1; the constructors set only ID and TableType, and the
    /// callers set the slots.
    /// </summary>
    public int ID = -1;
    public int SlotNum = -1;
    public int CartSlotID = -1;
    public string Expiration;           //2015.12.07  사용기간(기일제)
    public string NextDiyTime;
    public TABLE_TYPE TableType;        //2015.12.09  추가
    public bool IsUsed;                 //2016.02.16  사용여부
    public bool IsChecked;              //랜덤박스 열기를 위한 
    public FamItemInfo FamItemInfo;
    public bool IsNoneDeadLine;
    /// <summary>
    /// The fusion and bonus fields are filled only by the nine-argument constructor; every other
    /// constructor leaves them 0.
    /// </summary>
    public uint FusionCount;
    public uint ExpBonusRate;
    public uint BeatBonusRate;
    public uint CouplePointBonus;
    public uint FamPointBonus;
    public uint LuckyCoinBonusRate;

    private CouponInfo m_CouponInfo;
    /// <summary>
    /// Same lazy fallback as FamItemInfo.CouponInfo: a read while no coupon is held asks
    /// ItemManager.Inventory.GetDiscountCoupon(0), and a null result is asked again on the next
    /// read.
    /// </summary>
    public CouponInfo CouponInfo
    {
        get
        {
            if (m_CouponInfo == null)
            {
                m_CouponInfo = ItemManager.Inventory.GetDiscountCoupon(0);
            }

            return m_CouponInfo;
        }
        set
        {
            m_CouponInfo = value;
        }
    }

    /// <summary>
    /// Built from a fam shop entry. The item ID is the entry's SubID, not its ID, and keeping
    /// FamItemInfo makes every price property use the fam prices.
    /// </summary>
    public ItemTableClass(FamItemInfo _info)
    {
        FamItemInfo = _info;
        TableType = _info.TableType;
        ID = _info.SubID;
    }

    public ItemTableClass(TABLE_TYPE _TABLE_TYPE, int _id)
    {
        this.TableType = _TABLE_TYPE;
        ID = _id;        
    }

    /// <summary>
    /// Only 1 marks the item used; 0, 2 or -1 all give false.
    /// </summary>
    public ItemTableClass(TABLE_TYPE _TABLE_TYPE, int _id, int _isUsed)
    {
        this.TableType = _TABLE_TYPE;
        ID = _id;

        if (_isUsed == 1)
        {
            IsUsed = true;
        }
        else
        {
            IsUsed = false;
        }
    }

    public ItemTableClass(TABLE_TYPE _TABLE_TYPE, int _id, int _isUsed, uint fusion, uint exp, uint beat, uint couple, uint fam, uint coin)
    {
        this.TableType = _TABLE_TYPE;
        ID = _id;

        if (_isUsed == 1)
        {
            IsUsed = true;
        }
        else
        {
            IsUsed = false;
        }
        FusionCount = fusion;
        ExpBonusRate = exp;
        BeatBonusRate = beat;
        CouplePointBonus = couple;
        FamPointBonus = fam;
        LuckyCoinBonusRate = coin;
    }

    /// <summary>
    /// Looks the row up on every read; GetEquipInfo gives null for a missing row and for materials
    /// and blueprints, and each of these reports FIGURE.NONE.
    /// </summary>
    public FIGURE Figure
    {
        get
        {
            EquipInfo info = ItemManager.Item.GetEquipInfo(this.TableType, ID);
            if (info == null)
            {
                return FIGURE.NONE;
            }
            return info.Figure;
        }
    }

    /// <summary>
    /// Non-fam items report level 0 here but 100 in FamLevelWeight.
    /// </summary>
    public int FamLevel
    {
        get { return FamItemInfo != null ? FamItemInfo.FamLevel : 0; }
    }

    /// <summary>
    /// A fam entry's price wins over the table row. When the price type is not CASH, or the row is
    /// missing, the result is int.MinValue; e.g. a GAMEMONEY row with PriceIndefinite 500 gives
    /// int.MinValue.
    /// </summary>
    public int Cash_Indefinite
    {
        get
        {
            if (FamItemInfo != null)
            {
                return FamItemInfo.PriceType == PRICE_TYPE.CASH ? FamItemInfo.PriceIndefinite : int.MinValue;
            }
            ItemInfo info = ItemManager.Item.GetItemInfo(TableType, ID);
            if (info == null) return int.MinValue;
            return info.PriceType == PRICE_TYPE.CASH ? info.PriceIndefinite : int.MinValue;
        }
    }

    public int Cash_D
    {
        get
        {
            if (FamItemInfo != null)
            {
                return FamItemInfo.PriceType == PRICE_TYPE.CASH ? FamItemInfo.PriceDay : int.MinValue;

            }
            ItemInfo info = ItemManager.Item.GetItemInfo(TableType, ID);
            if (info == null) return int.MinValue;
            return info.PriceType == PRICE_TYPE.CASH ? info.PriceDay : int.MinValue;
        }
    }

    /// <summary>
    /// Same day price as Cash_D but with int.MaxValue when there is none, so ordered smallest first
    /// these items come after every real cash price, while under Cash_D they come before it.
    /// </summary>
    public int Cash_A
    {
        get
        {
            if (FamItemInfo != null)
            {
                return FamItemInfo.PriceType == PRICE_TYPE.CASH ? FamItemInfo.PriceDay : int.MaxValue;

            }
            ItemInfo info = ItemManager.Item.GetItemInfo(TableType, ID);
            if (info == null) return int.MaxValue;
            return info.PriceType == PRICE_TYPE.CASH ? info.PriceDay : int.MaxValue;
        }
    }

    /// <summary>
    /// GameMoney_D and GameMoney_A mirror Cash_D and Cash_A for GAMEMONEY day prices, with the same
    /// int.MinValue and int.MaxValue values for no price.
    /// </summary>
    public int GameMoney_D
    {
        get
        {
            if (FamItemInfo != null)
            {
                return FamItemInfo.PriceType == PRICE_TYPE.GAMEMONEY ? FamItemInfo.PriceDay : int.MinValue;

            }
            ItemInfo info = ItemManager.Item.GetItemInfo(TableType, ID);
            if (info == null) return int.MinValue;
            return info.PriceType == PRICE_TYPE.GAMEMONEY ? info.PriceDay : int.MinValue;
        }
    }

    public int GameMoney_A
    {
        get
        {
            if (FamItemInfo != null)
            {
                return FamItemInfo.PriceType == PRICE_TYPE.GAMEMONEY ? FamItemInfo.PriceDay : int.MaxValue;

            }
            ItemInfo info = ItemManager.Item.GetItemInfo(TableType, ID);
            if (info == null) return int.MaxValue;
            return info.PriceType == PRICE_TYPE.GAMEMONEY ? info.PriceDay : int.MaxValue;
        }
    }

    /// <summary>
    /// Gives NONE only when there is neither a fam entry nor a table row.
    /// </summary>
    public PRICE_TYPE PriceType
    {
        get
        {
            if (FamItemInfo != null)
            {
                return FamItemInfo.PriceType;
            }
            else
            {
                ItemInfo info = ItemManager.Item.GetItemInfo(TableType, ID);
                return info == null ? PRICE_TYPE.NONE : info.PriceType;
            }
        }
    }

    public ITEM_CONDITION Condition
    {
        get
        {
            ItemInfo info = ItemManager.Item.GetItemInfo(TableType, ID);
            return info == null ? ITEM_CONDITION.DEFAULT : info.Condition;
        }
    }

    /// <summary>
    /// Sort key that puts NEW first: NEW 1, HOT 2, any other condition 3, and a missing row 4,
    /// after all existing rows.
    /// </summary>
    public int WeightValueByNewest
    {
        get
        {
            ItemInfo info = ItemManager.Item.GetItemInfo(TableType, ID);

            if (info == null)
                return 4;

            switch (info.Condition)
            {
                case ITEM_CONDITION.NEW: return 1;
                case ITEM_CONDITION.HOT: return 2;
                default: return 3;
            }
        }
    }

    /// <summary>
    /// The same keys with NEW and HOT swapped, so HOT items lead.
    /// </summary>
    public int WeightValueByHottest
    {
        get
        {
            ItemInfo info = ItemManager.Item.GetItemInfo(TableType, ID);

            if (info == null)
                return 4;

            switch (info.Condition)
            {
                case ITEM_CONDITION.NEW: return 2;
                case ITEM_CONDITION.HOT: return 1;
                default: return 3;
            }
        }
    }

    /// <summary>
    /// M1 or F1 give 1 through M4 or F4 giving 4, any other figure (NONE included) 5, and a missing
    /// row 6; male and female figures of the same number tie.
    /// </summary>
    public int WeightValueByFigure
    {
        get
        {
            ItemInfo info = ItemManager.Item.GetItemInfo(TableType, ID);

            if (info == null)
                return 6;

            switch (info.Figure)
            {
                case FIGURE.M1: case FIGURE.F1: return 1;
                case FIGURE.M2: case FIGURE.F2: return 2;
                case FIGURE.M3: case FIGURE.F3: return 3;
                case FIGURE.M4: case FIGURE.F4: return 4;
                default: return 5;
            }
        }
    }

    /// <summary>
    /// Orders face 1, hair 2, sets 3, tunic 4, pants 5, shoes 6 and other part types 7, so sets
    /// fall between hair and tunic; rows of other tables and missing rows get 10. The cast expects
    /// a PARTS row to come back as PartsInfo.
    /// </summary>
    public int WeightValueByParts
    {
        get
        {
            ItemInfo info = ItemManager.Item.GetItemInfo(TableType, ID);

            if (info == null)
                return 10;

            if (info.TableType != TABLE_TYPE.PARTS)
            {
                if (info.TableType == TABLE_TYPE.SET)
                {
                    return 3;
                }
                return 10;
            }

            switch (((PartsInfo)info).Type)
            {
                case PARTS_TYPE.PART_FACE: return 1;
                case PARTS_TYPE.PART_HAIR: return 2;
                case PARTS_TYPE.PART_TUNIC: return 4;
                case PARTS_TYPE.PART_PANTS: return 5;
                case PARTS_TYPE.PART_SHOES: return 6;
                default: return 7;
            }
        }
    }

    /// <summary>
    /// Ranks only materials, by jewel grade: HIGH 1, MIDDLE 2, LOW 3, any other grade 1000; every
    /// other table gives int.MaxValue and sorts after all materials.
    /// </summary>
    public int WeightValueByGrade
    {
        get
        {
            if (TableType != TABLE_TYPE.MATERIAL)
                return int.MaxValue;

            JewelInfo info = ItemManager.Item.GetJewelInfo(ID);
            switch (info.GradeType)
            {
                case GRADE_TYPE.HIGH: return 1;
                case GRADE_TYPE.MIDDLE: return 2;
                case GRADE_TYPE.LOW: return 3;
                default: return 1000;
            }
        }
    }

    /// <summary>
    /// Ranks materials by jewel state: BEAT 1, EXP 2, FAM 3, COUPLE 4, COIN 5, any other state
    /// 1000; non-materials give int.MaxValue.
    /// </summary>
    public int WeightValueByState
    {
        get
        {
            if (TableType != TABLE_TYPE.MATERIAL)
                return int.MaxValue;

            JewelInfo info = ItemManager.Item.GetJewelInfo(ID);
            switch (info.StateType)
            {
                case STATE_TYPE.BEAT: return 1;
                case STATE_TYPE.EXP: return 2;
                case STATE_TYPE.FAM: return 3;
                case STATE_TYPE.COUPLE: return 4;
                case STATE_TYPE.COIN: return 5;
                default: return 1000;
            }
        }
    }

    /// <summary>
    /// Fam items sort by fam level and others at 100; e.g. fam levels 3 and 7 come before a plain
    /// item, and a plain item comes before any fam level above 100.
    /// </summary>
    public int FamLevelWeight
    {
        get
        {
            return FamItemInfo == null ? 100 : FamItemInfo.FamLevel;
        }
    }

    /// <summary>
    /// LimitedCount is unsigned, so this is true only when the row exists and the remaining count
    /// written by ItemTable.UpdateLimitedItem is above zero; a sold-out sale gives false.
    /// </summary>
    public bool IsLimitedItem
    {
        get
        {
            ItemInfo info = ItemManager.Item.GetItemInfo(TableType, ID);

            if( info == null ||info.LimitedCount <= 0 ) return false;

            return true;
        }
    }
}
