using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The item table (ItemManager.Item): answers every question about the item rows that
/// BinaryDataReader loaded from the table bundle (parts, accessories, sets, faces, general items,
/// couple and profile items, materials, blueprints, jewels, coupons, fam prices, boxes, limited
/// sales and the special characters). A row that is not in its table answers null.
/// A figure (body type) is sold and owned as its bone general item (a general row whose file is a
/// "Bone" file); its default outfit is the basic parts of that figure.
/// </summary>
public class ItemTable : MonoBehaviour
{
    private Dictionary<FIGURE, FigureChar> m_DefaultFigure = new Dictionary<FIGURE, FigureChar>();

    #region rows by table type
    public ItemInfo GetItemInfo(TABLE_TYPE _type, int _id)
    {
        switch (_type)
        {
            case TABLE_TYPE.PARTS: return GetPartsItem(_id);
            case TABLE_TYPE.ACCESSORY: return GetAccItem(_id);
            case TABLE_TYPE.GENERAL: return GetGeneralItem(_id);
            case TABLE_TYPE.SET: return GetSetItem(_id);
            case TABLE_TYPE.MATERIAL: return GetMaterialInfo(_id);
            case TABLE_TYPE.BLUEPRINT: return GetBlueprintInfo(_id);
            case TABLE_TYPE.COUPLE: return GetCoupleInfo(_id);
            case TABLE_TYPE.PROFILEITEM: return GetProfileItemInfo(_id);
            case TABLE_TYPE.FAMPROFILEITEM: return GetFamProfileItemInfo(_id);
            default: return null;
        }
    }

    /// <summary>
    /// The wearable row (parts, accessory, set, general, couple or profile item), null for others.
    /// </summary>
    public EquipInfo GetEquipInfo(TABLE_TYPE _type, int _id)
    {
        return GetItemInfo(_type, _id) as EquipInfo;
    }

    /// <summary>
    /// The consumable row (material or blueprint), null for others.
    /// </summary>
    public ConsumeInfo GetComsumeInfo(TABLE_TYPE _type, int _id)
    {
        return GetItemInfo(_type, _id) as ConsumeInfo;
    }

    public PartsInfo GetPartsItem(int _id)
    {
        return Find(BinaryDataReader.PartsInfo, _id);
    }

    public AccessoryInfo GetAccItem(int _id)
    {
        return Find(BinaryDataReader.AccInfos, _id);
    }

    /// <summary>
    /// The accessory owned in that inventory slot.
    /// </summary>
    public AccessoryInfo GetAccItem_Slot(int _slot)
    {
        ItemTableClass item = ItemManager.Inventory.GetInvenItem_Slot(TABLE_TYPE.ACCESSORY, _slot);
        return item == null ? null : GetAccItem(item.ID);
    }

    public SetInfo GetSetItem(int _id)
    {
        return Find(BinaryDataReader.SetInfos, _id);
    }

    public GeneralInfo GetGeneralItem(int _id)
    {
        return Find(BinaryDataReader.GeneralInfos, _id);
    }

    public CoupleInfo GetCoupleInfo(int _id)
    {
        return Find(BinaryDataReader.CoupleInfos, _id);
    }

    public ProfileItemInfo GetProfileItemInfo(int _id)
    {
        return Find(BinaryDataReader.ProfileItemInfo, _id);
    }

    public FamProfileItemInfo GetFamProfileItemInfo(int _id)
    {
        return Find(BinaryDataReader.FamProfileItemInfo, _id);
    }

    public MaterialInfo GetMaterialInfo(int _id)
    {
        return Find(BinaryDataReader.MaterialTable, _id);
    }

    public BlueprintInfo GetBlueprintInfo(int _id)
    {
        return Find(BinaryDataReader.BluePrintTable, _id);
    }

    public JewelInfo GetJewelInfo(int _id)
    {
        return Find(BinaryDataReader.JewelTable, _id);
    }

    public CouponTableInfo GetCouponInfo(int _id)
    {
        return Find(BinaryDataReader.CouponTable, _id);
    }

    /// <summary>
    /// The fam shop entry of an item (its FameInfoID).
    /// </summary>
    public FamItemInfo GetFamInfo(int _id)
    {
        return Find(BinaryDataReader.FamItemTable, _id);
    }

    public UserInfo GetSpecialChar(int _id)
    {
        return Find(BinaryDataReader.SpecialChar, _id);
    }

    public bool ContainParts(int _id)
    {
        return GetPartsItem(_id) != null;
    }

    public bool ContainSet(int _id)
    {
        return GetSetItem(_id) != null;
    }

    public bool ContainAcc(int _id)
    {
        return GetAccItem(_id) != null;
    }
    #endregion

    #region lists
    /// <summary>
    /// The couple items of one kind (skin, background, pose, flower), by ID.
    /// </summary>
    public List<CoupleInfo> GetCoupleItemList(COUPLE_TYPE _type)
    {
        List<CoupleInfo> list = new List<CoupleInfo>();
        if (BinaryDataReader.CoupleInfos != null)
        {
            foreach (CoupleInfo info in BinaryDataReader.CoupleInfos.Values)
            {
                if (info.Type == _type)
                    list.Add(info);
            }
        }
        list.Sort((a, b) => a.ID.CompareTo(b.ID));
        return list;
    }

    /// <summary>
    /// The profile items of one kind (skin, background, pose), by ID.
    /// </summary>
    public List<ProfileItemInfo> GetProfileItemList(COUPLE_TYPE _type)
    {
        List<ProfileItemInfo> list = new List<ProfileItemInfo>();
        if (BinaryDataReader.ProfileItemInfo != null)
        {
            foreach (ProfileItemInfo info in BinaryDataReader.ProfileItemInfo.Values)
            {
                if (info.Type == _type)
                    list.Add(info);
            }
        }
        list.Sort((a, b) => a.ID.CompareTo(b.ID));
        return list;
    }

    // The shop's item lists: the rows a male (female) player may buy, items for both genders
    // included, by ID.
    public List<ItemTableClass> MaleGeneralItem { get { return ItemList(BinaryDataReader.GeneralInfos, TABLE_TYPE.GENERAL, GENDER.MALE); } }
    public List<ItemTableClass> MaleHairItem { get { return PartsList(PARTS_TYPE.PART_HAIR, GENDER.MALE); } }
    public List<ItemTableClass> MaleFaceItem { get { return PartsList(PARTS_TYPE.PART_FACE, GENDER.MALE); } }
    public List<ItemTableClass> MaleTunicItem { get { return PartsList(PARTS_TYPE.PART_TUNIC, GENDER.MALE); } }
    public List<ItemTableClass> MalePantsItem { get { return PartsList(PARTS_TYPE.PART_PANTS, GENDER.MALE); } }
    public List<ItemTableClass> MaleShoesItem { get { return PartsList(PARTS_TYPE.PART_SHOES, GENDER.MALE); } }
    public List<ItemTableClass> MaleAccItem { get { return ItemList(BinaryDataReader.AccInfos, TABLE_TYPE.ACCESSORY, GENDER.MALE); } }
    public List<ItemTableClass> MaleSetItem { get { return ItemList(BinaryDataReader.SetInfos, TABLE_TYPE.SET, GENDER.MALE); } }
    public List<ItemTableClass> MaleNewItem { get { return NewItemList(GENDER.MALE); } }

    public List<ItemTableClass> MaterialItem { get { return ItemList(BinaryDataReader.MaterialTable, TABLE_TYPE.MATERIAL, GENDER.NONE); } }
    public List<ItemTableClass> FemaleGeneralItem { get { return ItemList(BinaryDataReader.GeneralInfos, TABLE_TYPE.GENERAL, GENDER.FEMALE); } }
    public List<ItemTableClass> FemaleHairItem { get { return PartsList(PARTS_TYPE.PART_HAIR, GENDER.FEMALE); } }
    public List<ItemTableClass> FemaleFaceItem { get { return PartsList(PARTS_TYPE.PART_FACE, GENDER.FEMALE); } }
    public List<ItemTableClass> FemaleTunicItem { get { return PartsList(PARTS_TYPE.PART_TUNIC, GENDER.FEMALE); } }
    public List<ItemTableClass> FemalePantsItem { get { return PartsList(PARTS_TYPE.PART_PANTS, GENDER.FEMALE); } }
    public List<ItemTableClass> FemaleShoesItem { get { return PartsList(PARTS_TYPE.PART_SHOES, GENDER.FEMALE); } }
    public List<ItemTableClass> FemaleAccItem { get { return ItemList(BinaryDataReader.AccInfos, TABLE_TYPE.ACCESSORY, GENDER.FEMALE); } }
    public List<ItemTableClass> FemaleSetItem { get { return ItemList(BinaryDataReader.SetInfos, TABLE_TYPE.SET, GENDER.FEMALE); } }
    public List<ItemTableClass> FemaleNewItem { get { return NewItemList(GENDER.FEMALE); } }

    public List<BoxItemInfo> GetRandomBox(int _boxID)
    {
        return BinaryDataReader.GetRandombox(_boxID);
    }

    public List<BoxItemInfo> GetPackageBox(int _boxID)
    {
        return BinaryDataReader.GetPackageboxTable(_boxID);
    }

    public List<BoxItemInfo> GetSelectBox(int _boxID)
    {
        return BinaryDataReader.GetSelectBoxTable(_boxID);
    }
    #endregion

    #region icons and faces
    /// <summary>
    /// The icon of a reward: an item's own icon, the coupon icon, or the icon of a currency
    /// (fam beat and fam cash show the beat and cash icons). A reward of no item (the empty quests
    /// a list lays out before its own) has "x_icon", the icon table's mark of an item without one.
    /// </summary>
    public ABInfo GetIconABInfo(eItemType _type, int _id)
    {
        switch (_type)
        {
            case eItemType.Item_Coupon:
            case eItemType.Item_Coupon_ALL: return IconABInfo("discount_coupon");
            case eItemType.Item_Beat:
            case eItemType.Item_FamBeat: return IconABInfo("beaticon");
            case eItemType.Item_Cash:
            case eItemType.Item_FamCash: return IconABInfo("cashicon");
            case eItemType.Item_Exp: return IconABInfo("expicon");
            case eItemType.Item_Gold: return IconABInfo("goldicon");
            case eItemType.Item_Love: return IconABInfo("loveicon");
            case eItemType.Item_LuckyCoin: return IconABInfo("luckycoinicon");
        }

        // Item kinds share TABLE_TYPE's numbers.
        ItemInfo info = GetItemInfo((TABLE_TYPE)_type, _id);
        return info == null ? IconABInfo("x") : info.IconABInfo;
    }

    /// <summary>
    /// The expression textures of a face, by the name the face table keeps them under; null when
    /// there is none.
    /// </summary>
    public ABInfo_Face[] GetFaceABInfoArray(string _faceName)
    {
        return Find(BinaryDataReader.FaceInfos, _faceName ?? string.Empty);
    }

    /// <summary>
    /// The expression textures of a face part: a premium face keeps them under its file, a face
    /// with its own animation under that animation's name, a fixed face under its file. Empty
    /// when the part has none.
    /// </summary>
    public ABInfo_Face[] GetFaceABInfoArray(int _faceID)
    {
        PartsInfo face = GetPartsItem(_faceID);
        if (face == null)
            return new ABInfo_Face[0];

        ABInfo_Face[] array = null;
        if (!string.IsNullOrEmpty(face.PremiumFacialAniType))
            array = GetFaceABInfoArray(face.PremiumFixedFace);
        if (array == null && !string.IsNullOrEmpty(face.AniFilename))
            array = GetFaceABInfoArray(face.AniFilename);
        if (array == null)
            array = GetFaceABInfoArray(face.AssetName);

        return array ?? new ABInfo_Face[0];
    }
    #endregion

    #region figures
    /// <summary>
    /// The general item that is this figure (its bone item), -1 when none is.
    /// </summary>
    public int GetFigureID(FIGURE _figure)
    {
        int id = -1;
        if (BinaryDataReader.GeneralInfos == null)
            return id;

        foreach (GeneralInfo info in BinaryDataReader.GeneralInfos.Values)
        {
            if (IsFigureItem(info) && info.Figure == _figure && (id == -1 || info.ID < id))
                id = info.ID;
        }
        return id;
    }

    /// <summary>
    /// The figure a bone general item is, NONE for other IDs.
    /// </summary>
    public FIGURE GetFigureInfo(int _id)
    {
        GeneralInfo info = GetGeneralItem(_id);
        return IsFigureItem(info) ? info.Figure : FIGURE.NONE;
    }

    public bool ContainFigure(int _id)
    {
        return IsFigureItem(GetGeneralItem(_id));
    }

    /// <summary>
    /// The outfit a figure wears when nothing else is worn: its basic hair, face, tunic, pants and
    /// shoes (the lowest ID of each). A new record each call, free for the caller to change.
    /// </summary>
    public FigureChar GetDefaultFigureInfo(FIGURE _figure)
    {
        FigureChar def;
        if (!m_DefaultFigure.TryGetValue(_figure, out def))
        {
            def = MakeDefaultFigure(_figure);
            if (BinaryDataReader.PartsInfo != null)
                m_DefaultFigure[_figure] = def;
        }

        FigureChar result = new FigureChar();
        result.m_Figure = _figure;
        result.m_Hair = def.m_Hair;
        result.m_Face = def.m_Face;
        result.m_Tunic = def.m_Tunic;
        result.m_Pants = def.m_Pants;
        result.m_Shoes = def.m_Shoes;
        return result;
    }

    /// <summary>
    /// The inventory slots of the figure's default outfit.
    /// </summary>
    public FigureChar_Slot GetDefaultFigureInfoSlot(FIGURE _figure)
    {
        return ItemManager.Inventory.GetDefaultPartsSlot(_figure);
    }

    /// <summary>
    /// The set a character of this figure wears while its own items download: the figure's
    /// full-body set that comes with the game (preloaded), the lowest ID; -1 (no set) when there
    /// is none.
    /// </summary>
    public int GetLoadingClothes(FIGURE _figure)
    {
        int id = -1;
        if (BinaryDataReader.SetInfos == null)
            return id;

        foreach (SetInfo info in BinaryDataReader.SetInfos.Values)
        {
            if (info.IsPreLoad && info.Figure == _figure && info.Type == SET_TYPE.ALL && (id == -1 || info.ID < id))
                id = info.ID;
        }
        return id;
    }

    /// <summary>
    /// The yaw a fixed-position accessory on that bone starts at (its StartAngle) for the figure;
    /// 0 when no such accessory is in the table.
    /// </summary>
    public float GetDefaultRotY(FIGURE _figure, string _bipName)
    {
        if (BinaryDataReader.AccInfos == null)
            return 0f;

        AccessoryInfo found = null;
        foreach (AccessoryInfo info in BinaryDataReader.AccInfos.Values)
        {
            if (!info.IsFixedPos || info.AddParticle_BipName != _bipName)
                continue;
            bool anyFigure = info.Figure == FIGURE.NONE || info.Figure == FIGURE.COMMON || _figure == FIGURE.COMMON;
            if (info.Figure != _figure && !anyFigure)
                continue;
            // A row of the figure itself wins over one for every figure.
            if (found == null || (info.Figure == _figure && found.Figure != _figure) || (info.Figure == found.Figure && info.ID < found.ID))
                found = info;
        }
        return found == null ? 0f : found.StartAngle;
    }
    #endregion

    /// <summary>
    /// A limited sale's state from the server: how many are left and how many the player has
    /// bought. The sale (its UID) names the item and the kind of limit (1 per account, 2 per day).
    /// </summary>
    public void UpdateLimitedItem(uint _limitedUID, uint _restCount, uint _buyingCount)
    {
        if (BinaryDataReader.LimitedItemInfo == null)
            return;

        foreach (LimitedSaleItemInfo sale in BinaryDataReader.LimitedItemInfo)
        {
            if (sale.LimitedUID != _limitedUID)
                continue;

            ItemInfo info = GetItemInfo(sale.TableType, (int)sale.UID);
            if (info == null)
                continue;

            info.LimitedItemType = sale.LimitedType;
            info.LimitedCount = _restCount;
            info.BuyingCount = _buyingCount;
        }
    }

    #region helpers
    private static T Find<K, T>(Dictionary<K, T> _table, K _key) where T : class
    {
        T value;
        if (_table == null || !_table.TryGetValue(_key, out value))
            return null;
        return value;
    }

    private static bool IsFigureItem(GeneralInfo _info)
    {
        return _info != null && (_info.Type == GENERAL_TYPE.BONE || (_info.FileName != null && _info.FileName.Contains("Bone")));
    }

    /// <summary>
    /// Rows for both genders are in both lists.
    /// </summary>
    private static bool IsForGender(ItemInfo _info, GENDER _gender)
    {
        return _info.Gender == _gender || (_info.Gender != GENDER.MALE && _info.Gender != GENDER.FEMALE);
    }

    private static List<ItemTableClass> ItemList<T>(Dictionary<int, T> _table, TABLE_TYPE _type, GENDER _gender) where T : ItemInfo
    {
        List<ItemTableClass> list = new List<ItemTableClass>();
        if (_table == null)
            return list;

        foreach (T info in _table.Values)
        {
            if (IsForGender(info, _gender) && info.IsSellEnable)
                list.Add(new ItemTableClass(_type, info.ID));
        }
        list.Sort((a, b) => a.ID.CompareTo(b.ID));
        return list;
    }

    private static List<ItemTableClass> PartsList(PARTS_TYPE _part, GENDER _gender)
    {
        List<ItemTableClass> list = new List<ItemTableClass>();
        if (BinaryDataReader.PartsInfo == null)
            return list;

        foreach (PartsInfo info in BinaryDataReader.PartsInfo.Values)
        {
            if (info.Type == _part && IsForGender(info, _gender) && info.IsSellEnable)
                list.Add(new ItemTableClass(TABLE_TYPE.PARTS, info.ID));
        }
        list.Sort((a, b) => a.ID.CompareTo(b.ID));
        return list;
    }

    /// <summary>
    /// The items the shop marks NEW for that gender: parts, accessories, sets and general items.
    /// </summary>
    private static List<ItemTableClass> NewItemList(GENDER _gender)
    {
        List<ItemTableClass> list = new List<ItemTableClass>();
        AddNew(list, BinaryDataReader.PartsInfo, TABLE_TYPE.PARTS, _gender);
        AddNew(list, BinaryDataReader.AccInfos, TABLE_TYPE.ACCESSORY, _gender);
        AddNew(list, BinaryDataReader.SetInfos, TABLE_TYPE.SET, _gender);
        AddNew(list, BinaryDataReader.GeneralInfos, TABLE_TYPE.GENERAL, _gender);
        return list;
    }

    private static void AddNew<T>(List<ItemTableClass> _list, Dictionary<int, T> _table, TABLE_TYPE _type, GENDER _gender) where T : ItemInfo
    {
        if (_table == null)
            return;

        foreach (T info in _table.Values)
        {
            if (info.Condition == ITEM_CONDITION.NEW && IsForGender(info, _gender))
                _list.Add(new ItemTableClass(_type, info.ID));
        }
    }

    private static FigureChar MakeDefaultFigure(FIGURE _figure)
    {
        FigureChar def = new FigureChar();
        def.m_Figure = _figure;
        if (BinaryDataReader.PartsInfo == null || _figure == FIGURE.NONE)
            return def;

        foreach (PartsInfo info in BinaryDataReader.PartsInfo.Values)
        {
            if (info.Condition != ITEM_CONDITION.BASIC || info.Figure != _figure)
                continue;

            switch (info.Type)
            {
                case PARTS_TYPE.PART_HAIR: def.m_Hair = Lowest(def.m_Hair, info.ID); break;
                case PARTS_TYPE.PART_FACE: def.m_Face = Lowest(def.m_Face, info.ID); break;
                case PARTS_TYPE.PART_TUNIC: def.m_Tunic = Lowest(def.m_Tunic, info.ID); break;
                case PARTS_TYPE.PART_PANTS: def.m_Pants = Lowest(def.m_Pants, info.ID); break;
                case PARTS_TYPE.PART_SHOES: def.m_Shoes = Lowest(def.m_Shoes, info.ID); break;
            }
        }
        return def;
    }

    private static int Lowest(int _current, int _id)
    {
        return (_current == -1 || _id < _current) ? _id : _current;
    }

    private static ABInfo IconABInfo(string _name)
    {
        ABInfo info = new ABInfo();
        info.AssetName = _name + "_icon";
        info.Version = 1;
        info.Path = "/LoveBeatM/(os)/itemicon/" + info.AssetName;
        return info;
    }
    #endregion
}
