using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The shop's item list: items of the gender shown, by category buttons (all, clothes, hair,
/// face, tops, bottoms, shoes, accessories, sets, general, materials, limited). Selected items
/// go to the cart with Purchase; an outfit brought from the coordination window goes there with
/// CoordiAddCart.
/// </summary>
public class ShopUI : ShopUI_Base
{
    public UIButton[] m_CategoryButtons;
    public FILTER_TYPE[] m_CategoryTypes;

    private FILTER_TYPE m_FilterType = FILTER_TYPE.ALL;

    protected override void Awake()
    {
        base.Awake();
        for (int i = 0; i < m_CategoryButtons.Length && i < m_CategoryTypes.Length; i++)
        {
            FILTER_TYPE type = m_CategoryTypes[i];
            m_CategoryButtons[i].onClick.Add(new EventDelegate(() => SetFilter(type)));
        }
        // The fam shop's button, and the shop's button back from it, list again (the fam shop keeps only fam items).
        EventHub.Inst.OnFamShopButton += ReloadItem;
        EventHub.Inst.OnInitShop += ReloadItem;
    }
    void OnDestroy()
    {
        if (EventHub.Inst == null)
            return;
        EventHub.Inst.OnFamShopButton -= ReloadItem;
        EventHub.Inst.OnInitShop -= ReloadItem;
    }
    void OnEnable()
    {
        ReloadItem();
    }

    public FILTER_TYPE GetFilterType()
    {
        return m_FilterType;
    }
    public void SetFilter(FILTER_TYPE _type)
    {
        m_FilterType = _type;
        ReloadItem();
    }
    /// <summary> Shows the materials. </summary>
    public void Material()
    {
        SetFilter(FILTER_TYPE.MATERIAL);
    }

    public override List<ItemTableClass> Filter()
    {
        bool male = GetNowGender() == GENDER.MALE;
        ItemTable table = ItemManager.Item;
        List<ItemTableClass> result = new List<ItemTableClass>();
        bool fam = MenuBar_Shop.GetShopState() == NOWSHOPSTATE.FAM;
        switch (m_FilterType)
        {
            case FILTER_TYPE.HAIR: Add(result, male ? table.MaleHairItem : table.FemaleHairItem); break;
            case FILTER_TYPE.FACE: Add(result, male ? table.MaleFaceItem : table.FemaleFaceItem); break;
            case FILTER_TYPE.TUNIC: Add(result, male ? table.MaleTunicItem : table.FemaleTunicItem); break;
            case FILTER_TYPE.PANTS: Add(result, male ? table.MalePantsItem : table.FemalePantsItem); break;
            case FILTER_TYPE.SHOES: Add(result, male ? table.MaleShoesItem : table.FemaleShoesItem); break;
            case FILTER_TYPE.ACCESSORY: Add(result, male ? table.MaleAccItem : table.FemaleAccItem); break;
            case FILTER_TYPE.SET: Add(result, male ? table.MaleSetItem : table.FemaleSetItem); break;
            case FILTER_TYPE.CLOTHE:
                Add(result, male ? table.MaleTunicItem : table.FemaleTunicItem);
                Add(result, male ? table.MalePantsItem : table.FemalePantsItem);
                Add(result, male ? table.MaleShoesItem : table.FemaleShoesItem);
                break;
            case FILTER_TYPE.GENERAL:
            case FILTER_TYPE.MATERIAL:
                {
                    List<ItemTableClass> general = m_FilterType == FILTER_TYPE.MATERIAL ? table.MaterialItem : male ? table.MaleGeneralItem : table.FemaleGeneralItem;
                    TABLE_TYPE wanted = m_FilterType == FILTER_TYPE.MATERIAL ? TABLE_TYPE.MATERIAL : TABLE_TYPE.GENERAL;
                    for (int i = 0; i < general.Count; i++)
                    {
                        if (general[i].TableType == wanted)
                            result.Add(general[i]);
                    }
                }
                break;
            default:
                Add(result, male ? table.MaleSetItem : table.FemaleSetItem);
                Add(result, male ? table.MaleHairItem : table.FemaleHairItem);
                Add(result, male ? table.MaleFaceItem : table.FemaleFaceItem);
                Add(result, male ? table.MaleTunicItem : table.FemaleTunicItem);
                Add(result, male ? table.MalePantsItem : table.FemalePantsItem);
                Add(result, male ? table.MaleShoesItem : table.FemaleShoesItem);
                Add(result, male ? table.MaleAccItem : table.FemaleAccItem);
                Add(result, male ? table.MaleGeneralItem : table.FemaleGeneralItem);
                break;
        }
        // The limited list keeps only limited items; the fam shop only fam items, each as its fam row (FameInfoID).
        if (m_FilterType == FILTER_TYPE.LIMITED || fam)
        {
            List<ItemTableClass> kept = new List<ItemTableClass>();
            for (int i = 0; i < result.Count; i++)
            {
                ItemInfo info = fam ? table.GetItemInfo(result[i].TableType, result[i].ID) : null;
                if (fam ? info != null && info.FameInfoID != -1 : result[i].IsLimitedItem)
                    kept.Add(fam ? new ItemTableClass(table.GetFamInfo(info.FameInfoID)) : result[i]);
            }
            result = kept;
        }
        return result;
    }
    private static void Add(List<ItemTableClass> _to, List<ItemTableClass> _from)
    {
        if (_from != null)
            _to.AddRange(_from);
    }

    /// <summary> Puts the selected items into the cart; false when nothing is selected. </summary>
    public bool Purchase()
    {
        if (m_Selected.Count == 0)
            return false;
        for (int i = 0; i < m_Selected.Count; i++)
            ItemManager.Cart.AddCart(new ItemTableClass(m_Selected[i].TableType, m_Selected[i].ID));
        m_Selected.Clear();
        EventHub.CartButton();
        return true;
    }

    /// <summary> An item was bought: its slot shows it as owned. </summary>
    public void PurchasedItem(int _itemID, TABLE_TYPE _type)
    {
        m_Wrap.PurchasedItem(_itemID, _type);
    }

    /// <summary> Puts the pieces of the outfit the player does not own yet into the cart. </summary>
    public void CoordiAddCart(CoordinateObject _coordi)
    {
        FigureChar figure = _coordi.Figure;
        Destroy(_coordi.gameObject);
        if (figure == null)
            return;
        int added = 0;
        added += AddPiece(TABLE_TYPE.PARTS, figure.m_Hair);
        added += AddPiece(TABLE_TYPE.PARTS, figure.m_Face);
        added += AddPiece(TABLE_TYPE.PARTS, figure.m_Tunic);
        added += AddPiece(TABLE_TYPE.PARTS, figure.m_Pants);
        added += AddPiece(TABLE_TYPE.PARTS, figure.m_Shoes);
        if (figure.m_Set > 0)
            added += AddPiece(TABLE_TYPE.SET, figure.m_Set);
        int[] accs = figure.GetAll_AccID();
        for (int i = 0; accs != null && i < accs.Length; i++)
            added += AddPiece(TABLE_TYPE.ACCESSORY, accs[i]);
        if (added == 0)
            UIManager.Inst.Popup_Message(TextEnum.Coordi_NoneBuyableItem);
        EventHub.CartButton();
    }
    private int AddPiece(TABLE_TYPE _type, int _id)
    {
        if (_id <= 0 || ItemManager.Inventory.CheckPurchase(_type, _id))
            return 0;
        ItemInfo info = ItemManager.Item.GetItemInfo(_type, _id);
        if (info == null || info.Condition == ITEM_CONDITION.BASIC || info.Condition == ITEM_CONDITION.SOLDOUT)
            return 0;
        // In checked, for the period the shop slot's buying button offers, counted against the item's limit, as the
        // buying option's cart button puts an item in.
        info.SelectDay = info.BuyDate == BUY_DATE.D ? DAY.UNLIMITED : info.BuyDate == BUY_DATE.C ? DAY.Day30 : info.BuyDate == BUY_DATE.B ? DAY.Day7 : DAY.Day1;
        info.CartCount += 1;
        ItemTableClass piece = new ItemTableClass(_type, _id);
        piece.IsChecked = true;
        ItemManager.Cart.AddCart(piece);
        return 1;
    }
}
