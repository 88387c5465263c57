/*
 * Defines the item rows read from the game's tables. ItemInfo holds what every row shares, and
 * EquipInfo and ConsumeInfo split wearable rows from consumable ones. Each table kind (parts,
 * accessories, sets, general, couple, profile, blueprints, materials) derives from one of them and
 * stamps its TableType, and for some a TotalLimit, in its constructor. Base constructors run
 * first, so ItemInfo's FIGURE.NONE and the IsEquipableItem flag are in place before the derived
 * constructor runs. Setting AssetName, Path or Version on a row also writes the value into its
 * ABInfo, which keeps the two in step. Smaller records carry coupons, fam shop prices, jewels,
 * crafted or mailed items, limited sales and rare animations.
 */
using Beebyte.Obfuscator;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

[Serializable]
[SkipRename]
public class ItemInfo
{
    /// <summary>
    /// Every row starts with FIGURE.NONE until something sets Figure;
    /// ItemTableClass.WeightValueByFigure ranks such rows 5, after the M1 to M4 and F1 to F4
    /// figures.
    /// </summary>
    public ItemInfo()
    {
        Figure = FIGURE.NONE;
    }

    public int FameInfoID = -1;
    /// <summary>
    /// Created together with the row, so the AssetName, Path and Version setters always have an
    /// ABInfo to write into; if this field is replaced, later setter calls write into the new
    /// object while the old one keeps its values.
    /// </summary>
    public ABInfo ABInfo = new ABInfo();

    public string AssetName
    {
        get { return m_assetName; }
        // Each setter stores the value twice, here and in ABInfo, so the row's bundle info follows
        // it; writing ABInfo.AssetName directly does not change what this getter returns.
        set { m_assetName = value; ABInfo.AssetName = value; }
    }
    string m_assetName;

    public string Path
    {
        get { return m_path; }
        set { m_path = value; ABInfo.Path = m_path; }
    }
    string m_path;

    public int Version
    {
        get { return m_version; }
        set { m_version = value; ABInfo.Version = m_version; }
    }
    int m_version;

    /// <summary>
    /// ItemTable.GetIconABInfo returns IconABInfo for an item reward, and builds the x_icon info
    /// instead when the row is missing.
    /// </summary>
    public ABInfo IconABInfo;
    public ABInfo MaskABInfo;
    /// <summary>
    /// ItemTable.GetLoadingClothes only picks sets with IsPreLoad as the outfit worn while a
    /// character's own items load.
    /// </summary>
    public bool IsPreLoad;

    /// <summary> 아이템 고유 ID </summary>
    public int ID { get; set; }
    /// <summary> 아이템 이름 </summary>
    public string ItemName { get; set; }
    /// <summary> 프리팹명 </summary>     
    public string FileName { get; set; }
    /// <summary> 설명 </summary>
    public string Description { get; set; }
    /// <summary> 판매가능여부 </summary>
    public bool IsSellEnable { get; set; }
    /// <summary> 추천 상품 유형 </summary>
    public ITEM_CONDITION Condition { get; set; }
    /// <summary> 가격 타입 </summary>
    public PRICE_TYPE PriceType { get; set; }
    /// <summary> 일 결제 가격 </summary>
    public int PriceDay { get; set; }
    /// <summary> 주 결제 가격 </summary>
    public int PriceWeek { get; set; }
    /// <summary> 월 결제 가격 </summary>
    public int PriceMonth { get; set; }
    /// <summary> 무제한 결제 가격 </summary>
    public int PriceIndefinite { get; set; }
    public int PriceFixed { get; set; }
    /// <summary> 선택된 기일결제 정보 </summary>
    public DAY SelectDay { get; set; }
    /// <summary> 선택된 쿠폰 소켓 슬롯번호 </summary>
    public int SelectCouponSlot { get; set; }
    /// <summary> 아이템 분류 유형 </summary>
    public TABLE_TYPE TableType { get; set; }
    /// <summary> 남녀 공용 유무 </summary>
    public GENDER Gender { get; set; }
    /// <summary> 체격 </summary>
    public FIGURE Figure { get; set; }
    /// <summary> 남은 사용기간 </summary>
    public BUY_DATE BuyDate { get; set; }
    /// <summary> 쿠폰 정보 </summary>
    public CouponInfo CouponInfo { get; set; }
    /// <summary>
    /// 장착가능한 최대개수, 0이면 무제한
    /// </summary>
    public int TotalLimit { get; set; }
    /// <summary>
    /// CartCount and InvenCount are plain fields summed by TotalCount, e.g. 1 in the cart and 2
    /// owned give 3, the figure to hold against TotalLimit; nothing here caps either count.
    /// </summary>
    public int CartCount;
    public int InvenCount;

    public int TotalCount
    { get { return CartCount + InvenCount; } }

    public string[] SharedTexture { get; set; }
    /// <summary>
    /// 실제로 입을 수 있는 아이템 여부
    /// </summary>
    public bool IsEquipableItem { get; set; }

    /// <summary> EventType(Hot,New,RealTime) </summary>
    public eEvent_State EventState { get; set; }

    /// <summary> 한정 판매 아이템 종류 (TYPE1~TYPE3) </summary>
    public uint LimitedItemType { get; set; }

    /// <summary> 한정 판매 아이템 남은 개수 </summary>
    public uint LimitedCount { get; set; }

    /// <summary>
    /// ItemTable.UpdateLimitedItem writes BuyingCount together with LimitedCount and
    /// LimitedItemType for the row that a server limited-sale update names.
    /// </summary>
    public uint BuyingCount { get; set; }

    public uint BuyedDay { get; set; }
    /// <summary>
    /// 작은 크기 아이콘 사용 여부 
    /// </summary>
    public bool IsSmallSizeIcon { get; set; }
    /// <summary> 아이템 정보 재요청 가능 여부 </summary>
    public bool IsReloadEnable { get; set; }

    /// <summary> 획득경험치 보너스 </summary>
    public uint Bonus_Exp { get; set; }

    /// <summary> 획득비트수 보너스 </summary>
    public uint Bonus_Beat { get; set; }

    /// <summary> 팸포인트 보너스 </summary>
    public uint Bonus_Fam { get; set; }

    /// <summary> 커플포인트 보너스 </summary>
    public uint Bonus_Couple { get; set; }
}

/// <summary>
/// A discount coupon the player holds. UID, Slot, Used, IsLimited and Expiration belong to the
/// coupon itself, while ID, Discount_Rate, Category and ItemName read through TableInfo, the shared
/// coupon table row.
/// </summary>
[Serializable]
[SkipRename]
public class CouponInfo
{
    public CouponInfo() { }

    public CouponTableInfo TableInfo;
    public ulong UID;
    public int Slot;
    /// <summary>
    /// Setting ID replaces TableInfo with ItemManager.Item.GetCouponInfo(value), which gives null
    /// for an ID that the coupon table lacks; ID, Discount_Rate, Category and ItemName all read
    /// TableInfo, so it must be set before they are read.
    /// </summary>
    public int ID { get { return TableInfo.ID; } set { TableInfo = ItemManager.Item.GetCouponInfo(value); } }
    public int Discount_Rate { get { return TableInfo.DiscountRate; } }
    public FILTER_TYPE Category { get { return TableInfo.Category; } }
    public bool Used;
    public string ItemName { get { return TableInfo.ItemName; } }
    public bool IsLimited;
    public string Expiration;
    public long SortingRate;
}

/// <summary>
/// Base of every wearable row; ItemTable.GetEquipInfo returns a row only when it is of this type,
/// and the constructor marks it equipable.
/// </summary>
[Serializable]
[SkipRename]
public class EquipInfo : ItemInfo
{
    public EquipInfo()
    {
        IsEquipableItem = true;
    }

    public float SpeedRate = 1f;
    public string AniFilename { get; set; }
    public string AniFileNameIdle { get; set; }
    public string AniFileNameIdle2 { get; set; }
    public string AniFileNameIdle3 { get; set; }
    public string AniFileNameWalk { get; set; }
    public string AniFileNameBegin { get; set; }
    public string AniFileNameEnd { get; set; }
    public string AniFileNameSpecial { get; set; }
    /// <summary>
    /// ItemTable.GetDefaultRotY matches AddParticle_BipName against a bone name when it looks for a
    /// fixed-position accessory.
    /// </summary>
    public string AddParticle_ParticleName { get; set; }
    public string AddParticle_BipName { get; set; }
    public int LinkedItem { get; set; }
    public float NametagHeight { get; set; }
}

/// <summary>
/// Base of material and blueprint rows; ItemTable.GetComsumeInfo returns only these, and
/// ItemTableClass.Figure reports FIGURE.NONE for them because they are not EquipInfo.
/// </summary>
[Serializable]
[SkipRename]
public class ConsumeInfo : ItemInfo
{
    public ConsumeInfo()
    {
        IsEquipableItem = false;
    }
}

/// <summary>
/// A fam shop entry. When an ItemTableClass is built from it, SubID becomes the item ID, TableType
/// names the table, and these prices take priority over the item row's.
/// </summary>
[Serializable]
[SkipRename]
public class FamItemInfo
{
    public FamItemInfo() { }

    public int ID { get; set; }
    public TABLE_TYPE TableType { get; set; }
    public int SubID { get; set; }
    public int FamLevel { get; set; }
    public bool IsSellEnable { get; set; }
    public PRICE_TYPE PriceType { get; set; }
    public int PriceDay { get; set; }
    public int PriceWeek { get; set; }
    public int PriceMonth { get; set; }
    public int PriceIndefinite { get; set; }
    public DAY SelectDay { get; set; }

    private CouponInfo m_CouponInfo;
    public CouponInfo CouponInfo
    {
        get
        {
            // Falls back to ItemManager.Inventory.GetDiscountCoupon(0) on a read while no coupon
            // is held; if that also yields null, the lookup runs again on the next read, and
            // assigning null through the setter brings the fallback back.
            if (m_CouponInfo == null)
            {
                m_CouponInfo = ItemManager.Inventory.GetDiscountCoupon(0); ;
            }

            return m_CouponInfo;
        }
        set 
        {
            m_CouponInfo = value;
        }
    }
    
}

/// <summary>
/// Parts rows start with TotalLimit 1, so one of each counts as the limit.
/// </summary>
[Serializable]
[SkipRename]
public class PartsInfo : EquipInfo
{
    public PartsInfo()
    {
        TableType = TABLE_TYPE.PARTS;
        TotalLimit = 1;
        // The premium face fields start empty rather than null, so ItemTable.GetFaceABInfoArray
        // skips the premium lookup for ordinary faces and tries AniFilename, then AssetName.
        PremiumFixedFace = String.Empty;
        PremiumFacialAniType = String.Empty;
    }

    /** 파트 종류(얼굴/상의/하의/신발/머리카락) */
    public PARTS_TYPE Type { get; set; }
    /** 파트 카테고리 */
    public PARTS_CATEGORY Category { get; set; }
    /** 원형 파츠 SKIN MESH FILLENAME */
    public string SharedMesh { get; set; }
    /// <summary>
    /// When PremiumFacialAniType is non-empty, ItemTable.GetFaceABInfoArray first looks the face
    /// textures up under PremiumFixedFace.
    /// </summary>
    public string PremiumFixedFace { get; set; }
    public string PremiumFacialAniType { get; set; }
}

[Serializable]
[SkipRename]
public class AccessoryInfo : EquipInfo
{
    public AccessoryInfo()
    {
        TableType = TABLE_TYPE.ACCESSORY;
        TotalLimit = 1;
    }


    public ACCESSORY_TYPE Type { get; set; }
    public ACCESSORY_CATEGORY Category { get; set; }
    /// <summary>
    /// ItemTable.GetDefaultRotY only considers rows with IsFixedPos and returns the StartAngle of
    /// the row it picks, preferring one made for the figure over one for every figure.
    /// </summary>
    public bool IsFixedPos { get; set; }
    public float FixedPosx { get; set; }
    public float FixedPosy { get; set; }
    public float FixedPosz { get; set; }
    public bool IsFixedScale { get; set; }
    public float FixedScale { get; set; }
    public float StartAngle { get; set; }

    public string BoneFile { get; set; }
}

[Serializable]
[SkipRename]
public class SetInfo : EquipInfo
{
    public SetInfo()
    {
        TableType = TABLE_TYPE.SET;
        TotalLimit = 1;
    }


    /// <summary>
    /// GetLoadingClothes only takes sets whose Type is SET_TYPE.ALL.
    /// </summary>
    public SET_TYPE Type { get; set; }
    public SET_CATEGORY Category { get; set; }
}

[Serializable]
[SkipRename]
public class GeneralInfo : EquipInfo
{
    public GeneralInfo()
    {
        TableType = TABLE_TYPE.GENERAL;
    }


    /// <summary>
    /// A general row whose Type is BONE, or whose FileName contains "Bone", counts as a figure item
    /// in ItemTable, which maps it to its Figure.
    /// </summary>
    public GENERAL_TYPE Type { get; set; }

    public GENERAL_CATEGORY Category { get; set; }

    public string GeneralItemType { get; set; }
    public int ItemGroup { get; set; }
    public int RandomBox_LuckyCoin { get; set; }
    public int RandomBox_MaxDraw { get; set; }
}

/// <summary>
/// Couple items; ItemTable.GetCoupleItemList filters them by Type and orders them by ID.
/// </summary>
[Serializable]
[SkipRename]
public class CoupleInfo : EquipInfo
{
    public CoupleInfo()
    {
        TableType = TABLE_TYPE.COUPLE;
    }

    public COUPLE_TYPE Type { get; set; }

    public COUPLE_CATEGORY Category { get; set; }

    public int ItemGroup { get; set; }
    public int PerExp { get; set; }
    public int PerBeat { get; set; }
    public int AddFamPoint { get; set; }
    public int AddCouplePoint { get; set; }
    public int CameraType { get; set; }
    public int LimitLevel { get; set; }
    public bool IsUsed { get; set; }
    public bool IsBuyable { get; set; }
}

[Serializable]
[SkipRename]
public class BlueprintInfo : ConsumeInfo
{
    public BlueprintInfo()
    {
        TableType = TABLE_TYPE.BLUEPRINT;
        TotalLimit = 1;
        // Optional is ready to add to, while Materials has no initial value and is null until it
        // is assigned.
        Optional = new List<CreateItemInfo>();
    }

    public RATING_TYPE RatingType { get; set; }
    public int LimitLevel { get; set; }
    public Dictionary<int, int> Materials { get; set; }
    public List<CreateItemInfo> Optional;
    public bool IsTradeEnable { get; set; }
    public bool IsPresentEnable { get; set; }
}

/// <summary>
/// Material IDs double as jewel IDs: ItemTableClass reads a MATERIAL item's grade and state from
/// ItemManager.Item.GetJewelInfo(ID).
/// </summary>
[Serializable]
[SkipRename]
public class MaterialInfo : ConsumeInfo
{
    public MaterialInfo()
    {
        TableType = TABLE_TYPE.MATERIAL;
    }

    public RATING_TYPE RatingType { get; set; }
    public int ItemGroup { get; set; }
    public int SingleLimit { get; set; }
    public int LimitLevel { get; set; }
    public bool IsTradeEnable { get; set; }
}

/// <summary>
/// Same fields as CoupleInfo but kept in the profile item table; ItemTable.GetProfileItemList
/// filters them by Type.
/// </summary>
[Serializable]
[SkipRename]
public class ProfileItemInfo : EquipInfo
{
    public ProfileItemInfo()
    {
        TableType = TABLE_TYPE.PROFILEITEM;
    }
    public COUPLE_TYPE Type { get; set; }

    public COUPLE_CATEGORY Category { get; set; }

    public int ItemGroup { get; set; }
    public int PerExp { get; set; }
    public int PerBeat { get; set; }
    public int AddFamPoint { get; set; }
    public int AddCouplePoint { get; set; }
    public int CameraType { get; set; }
    public int LimitLevel { get; set; }
    public bool IsUsed { get; set; }
    public bool IsBuyable { get; set; }
}

[Serializable]
[SkipRename]
public class FamProfileItemInfo : EquipInfo
{
    public FamProfileItemInfo()
    {
        TableType = TABLE_TYPE.PROFILEITEM;
    }
    public COUPLE_TYPE Type { get; set; }

    public COUPLE_CATEGORY Category { get; set; }

    public int ItemGroup { get; set; }
    public int PerExp { get; set; }
    public int PerBeat { get; set; }
    public int AddFamPoint { get; set; }
    public int AddCouplePoint { get; set; }
    public int CameraType { get; set; }
    public int LimitLevel { get; set; }
    public bool IsUsed { get; set; }
    public bool IsBuyable { get; set; }
}

[Serializable]
[SkipRename]
public class JewelInfo
{
    public JewelInfo() { }
    /// <summary>
    /// GradeType and StateType are the sort keys behind ItemTableClass.WeightValueByGrade and
    /// WeightValueByState.
    /// </summary>
    public GRADE_TYPE GradeType { get; set; }
    public STATE_TYPE StateType { get; set; }
    public int Min { get; set; }
    public int Max { get; set; }
}


[Serializable]
[SkipRename]
public class CreateItemInfo
{
    public CreateItemInfo() { }

    /// <summary>
    /// ID만 받아오면 되지만 혹시모르니 ㅋ
    /// </summary>
    public int UID { get; set; }

    /// <summary> 아이템 고유 ID </summary>
    public int ID { get; set; }

    /// <summary> 남녀 공용 유무 </summary>
    public GENDER Gender { get; set; }

    /// <summary> 체격 </summary>
    public FIGURE Figure { get; set; } // FIGURE.NONE이면 공용    

    public string Sender { get; set; }

    public string Subject { get; set; }

    public string Message { get; set; }

    public TABLE_TYPE Type { get; set; }

    public int ItemNum { get; set; }

    /// <summary> 기간제 여부 </summary>
    public DAY Day { get; set; }
}

/// <summary>
/// One limited sale. UpdateLimitedItem finds it by LimitedUID, fetches the item row by TableType
/// and UID cast to int, and copies LimitedType onto that row.
/// </summary>
[Serializable]
[SkipRename]
public class LimitedSaleItemInfo
{
    public LimitedSaleItemInfo() { }
    public uint LimitedUID { set; get; }
    public uint LimitedType { set; get; }
    public uint LimitedCount { set; get; }
    public TABLE_TYPE TableType { set; get; }
    public uint UID { set; get; }
}

[Serializable]
[SkipRename]
public class RareAniInfo
{
    /// <summary>
    /// The setters are protected, so after construction only subclasses can change these values.
    /// </summary>
    public RareAniInfo(ABInfo _info, RareAniType _type, 
        string _addBIP ,float _playTime,
        float _scale, string _scalebip, ACCESSORY_TYPE _removeAcc)
    {
        ABInfo = _info;
        Type = _type;
        ADD_Bip = _addBIP;
        PlayTime = _playTime;
        Scale = _scale;
        ScaleBIP = _scalebip;
        RemoveAccType = _removeAcc;
    }
    
    public ABInfo ABInfo { get; protected set; }
    public RareAniType Type { get; protected set; }
    public string ADD_Bip { get; protected set; }
    public float PlayTime { get; protected set; }
    public float Scale { get; protected set; }
    public string ScaleBIP { get; protected set; }
    public ACCESSORY_TYPE RemoveAccType { get; protected set; }
}

[Serializable]
[SkipRename]
public class RareInfo
{
    /// <summary>
    /// Also fixed at construction: the protected setters leave only subclasses able to change the
    /// IDs and title.
    /// </summary>
    public RareInfo(int _rare1ID, int _rare2ID, string _title)
    {
        Rare1_ID = _rare1ID;
        Rare2_ID = _rare2ID;
        Title = _title;
    }
    public int Rare1_ID { get; protected set; }
    public int Rare2_ID { get; protected set; }
    public string Title { get; protected set; }
}
