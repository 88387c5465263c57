using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The player's inventory in the shop: owned items by category; a tap tries an item on (a box opens
/// in its window) and Confirm wears what the preview shows. In wardrobe mode (magic closet) and in the brooch lab, taps pick
/// items for them instead. Also the bulk buying of the test tools (AutoBuyingManager).
/// </summary>
public class InventoryUI : ShopUI_Base
{
    public ItemTooltip m_ItemTooltipScript;
    public MagicCloset_UI m_MagicCloset;
    public BroochLab m_BroochLab;
    public AutoBuyingManager m_AutoBuying;
    public UIButton[] m_CategoryButtons;
    public FILTER_TYPE[] m_CategoryTypes;

    private const int MAX_EMPTY_SLOTS = 100;
    private const string BUYING_LIST = "/buyingList.txt";

    private FILTER_TYPE m_FilterType = FILTER_TYPE.ALL;
    private bool m_isMagicCloset;
    private bool m_OnBroochLab;
    private bool m_isLuckyCoin;
    private Dictionary<TABLE_TYPE, Dictionary<int, ItemTableClass>> m_ClosetItems = new Dictionary<TABLE_TYPE, Dictionary<int, ItemTableClass>>();
    private Dictionary<int, int> m_BroochLabItems = new Dictionary<int, int>();
    private Coroutine m_Buying;

    /// <summary> Taps pick items for the wardrobe. </summary>
    public bool IsMagicCloset
    {
        get { return m_isMagicCloset; }
    }
    /// <summary> Taps pick items for the brooch lab. </summary>
    public bool OnBroochLab
    {
        get { return m_OnBroochLab; }
    }
    /// <summary> The wardrobe uses a lucky coin this time. </summary>
    public bool IsMagicClosetLuckyCoin
    {
        get { return m_isLuckyCoin; }
    }

    protected override void Awake()
    {
        base.Awake();
        for (int i = 0; i < m_CategoryButtons.Length && i < m_CategoryTypes.Length; i++)
        {
            FILTER_TYPE type = m_CategoryTypes[i];
            m_CategoryButtons[i].onClick.Add(new EventDelegate(() => { m_FilterType = type; ReloadItem(); }));
        }
        m_AutoBuying.Inven = this;
        EventHub.Inst.OnMagicClosetButton += MagicClosetMode;
        EventHub.Inst.OnBroochLabButton += BroochLabMode;
        EventHub.Inst.OnUpdateInven += UpdateItem;
        EventHub.Inst.OnPackageBoxSuccess += BoxOpened;
        EventHub.Inst.OnSelectBoxSuccess += SelectBoxOpened;
    }
    void OnDestroy()
    {
        if (EventHub.Inst == null)
            return;
        EventHub.Inst.OnMagicClosetButton -= MagicClosetMode;
        EventHub.Inst.OnBroochLabButton -= BroochLabMode;
        EventHub.Inst.OnUpdateInven -= UpdateItem;
        EventHub.Inst.OnPackageBoxSuccess -= BoxOpened;
        EventHub.Inst.OnSelectBoxSuccess -= SelectBoxOpened;
    }
    void OnEnable()
    {
        ReloadItem();
    }

    #region list
    public override List<ItemTableClass> Filter()
    {
        List<ItemTableClass> result = new List<ItemTableClass>();
        switch (m_FilterType)
        {
            case FILTER_TYPE.ACCESSORY: AddTable(result, TABLE_TYPE.ACCESSORY); break;
            case FILTER_TYPE.SET: AddTable(result, TABLE_TYPE.SET); break;
            case FILTER_TYPE.GENERAL: AddTable(result, TABLE_TYPE.GENERAL); break;
            case FILTER_TYPE.MATERIAL:
                AddTable(result, TABLE_TYPE.MATERIAL);
                AddTable(result, TABLE_TYPE.BLUEPRINT);
                break;
            case FILTER_TYPE.HAIR:
            case FILTER_TYPE.FACE:
            case FILTER_TYPE.TUNIC:
            case FILTER_TYPE.PANTS:
            case FILTER_TYPE.SHOES:
            case FILTER_TYPE.CLOTHE:
                AddTable(result, TABLE_TYPE.PARTS);
                result.RemoveAll(x => !IsInCategory(x, m_FilterType));
                break;
            default:
                AddTable(result, TABLE_TYPE.PARTS);
                AddTable(result, TABLE_TYPE.ACCESSORY);
                AddTable(result, TABLE_TYPE.SET);
                AddTable(result, TABLE_TYPE.GENERAL);
                AddTable(result, TABLE_TYPE.MATERIAL);
                AddTable(result, TABLE_TYPE.BLUEPRINT);
                break;
        }
        return result;
    }
    private static bool IsInCategory(ItemTableClass _item, FILTER_TYPE _filter)
    {
        PartsInfo parts = ItemManager.Item.GetPartsItem(_item.ID);
        if (parts == null)
            return false;
        switch (_filter)
        {
            case FILTER_TYPE.HAIR: return parts.Type == PARTS_TYPE.PART_HAIR;
            case FILTER_TYPE.FACE: return parts.Type == PARTS_TYPE.PART_FACE;
            case FILTER_TYPE.TUNIC: return parts.Type == PARTS_TYPE.PART_TUNIC;
            case FILTER_TYPE.PANTS: return parts.Type == PARTS_TYPE.PART_PANTS;
            case FILTER_TYPE.SHOES: return parts.Type == PARTS_TYPE.PART_SHOES;
            default: return parts.Type == PARTS_TYPE.PART_TUNIC || parts.Type == PARTS_TYPE.PART_PANTS || parts.Type == PARTS_TYPE.PART_SHOES;
        }
    }
    /// <summary> Every owned item of the table type, by slot (slots may have gaps). </summary>
    private static void AddTable(List<ItemTableClass> _to, TABLE_TYPE _type)
    {
        int empty = 0;
        for (int slot = 0; empty < MAX_EMPTY_SLOTS; slot++)
        {
            ItemTableClass item = ItemManager.Inventory.GetInvenItem_Slot(_type, slot);
            if (item == null)
            {
                empty++;
                continue;
            }
            empty = 0;
            _to.Add(item);
        }
    }

    /// <summary> The inventory changed on the server (bought, deleted): shows it again. </summary>
    public void UpdateItem()
    {
        ReloadItem();
        if (m_isMagicCloset)
            m_MagicCloset.UpdateIcon(m_ClosetItems);
    }

    /// <summary> A slot was tapped: picked for the wardrobe or the brooch lab, or tried on. </summary>
    public void SelectItem(ItemSlot_Inven _slot, bool _isFocus, int _slotNum)
    {
        ItemTableClass item = _slot.Item;
        if (m_isMagicCloset)
        {
            // The closet's icons read all four kinds (MagicCloset_UI.UpdateIcon).
            foreach (TABLE_TYPE kind in new[] { TABLE_TYPE.GENERAL, TABLE_TYPE.PARTS, TABLE_TYPE.ACCESSORY, TABLE_TYPE.SET })
                if (!m_ClosetItems.ContainsKey(kind))
                    m_ClosetItems[kind] = new Dictionary<int, ItemTableClass>();
            Dictionary<int, ItemTableClass> table;
            if (!m_ClosetItems.TryGetValue(item.TableType, out table))
                m_ClosetItems[item.TableType] = table = new Dictionary<int, ItemTableClass>();
            if (_isFocus)
                table[_slotNum] = item;
            else
                table.Remove(_slotNum);
            _slot.MagicClosetFocus(_isFocus);
            m_MagicCloset.UpdateIcon(m_ClosetItems);
        }
        else if (m_OnBroochLab)
        {
            if (m_BroochLab.AddItem(item, ItemManager.Item.GetItemInfo(item.TableType, item.ID)))
                _slot.MagicClosetFocus(true);
            ReloadItem();
        }
        else if (!OpenBox(item))
        {
            SelectItem(_slot, _isFocus);
        }
    }
    private void SelectBoxOpened(int _id, bool _isSuccess)
    {
        BoxOpened(_isSuccess);
    }
    /// <summary> What an opened package or select box gave: the items and money are loaded again, one kind at a time. </summary>
    private void BoxOpened(bool _isSuccess)
    {
        if (_isSuccess)
            StartCoroutine(ReloadBoxItems());
    }
    private IEnumerator ReloadBoxItems()
    {
        USERINFO_TYPE[] kinds = { USERINFO_TYPE.GENERAL_INVEN, USERINFO_TYPE.PARTS_INVEN, USERINFO_TYPE.ACC_INVEN, USERINFO_TYPE.SET_INVEN,
            USERINFO_TYPE.MATERIAL_INVEN, USERINFO_TYPE.BLUEPRINT_INVEN, USERINFO_TYPE.DISCOUNT_COUPON, USERINFO_TYPE.CASH_INFO };
        foreach (USERINFO_TYPE kind in kinds)
        {
            ItemManager.UpdateUserInfo(kind, false);
            while (ItemManager.m_isNowUpdating)
                yield return null;
        }
        UpdateItem();
    }
    /// <summary>
    /// A box (a general item whose kind is randombox, packagebox or selectbox) opens in its window instead of
    /// being tried on; false for any other item.
    /// </summary>
    private bool OpenBox(ItemTableClass _item)
    {
        GeneralInfo info = _item.TableType == TABLE_TYPE.GENERAL ? ItemManager.Item.GetGeneralItem(_item.ID) : null;
        if (info == null)
            return false;
        switch (info.GeneralItemType)
        {
            case "randombox":
                RandomBoxUI random = UIManager.Inst.UIObj(UITYPE.RANDOMBOX).GetComponent<RandomBoxUI>();
                random.Popup(info.ID, info.ItemName);
                random.SetRandomBox_AddInfo(info.RandomBox_LuckyCoin, info.RandomBox_MaxDraw);
                return true;
            case "packagebox":
                UIManager.Inst.UIObj(UITYPE.PACKAGEBOX).GetComponent<PackageBoxUI>().Popup(info.ID, info.ItemName);
                return true;
            case "selectbox":
                new GameObject("SelectBox").AddComponent<SelectBoxUI>().Popup(info.ID, info.ItemName);
                return true;
            default:
                return false;
        }
    }
    /// <summary> Wears what the preview character shows: its slots go to the server, its look to the player. </summary>
    public void Confirm()
    {
        Preview preview = FindObjectOfType<Preview>();
        if (preview == null)
            return;
        FigureChar_Slot slot = preview.GetFigureSlot();
        FindObjectOfType<NetScenario_Shop>().SetWear(ItemManager.Inventory.GetSlotNum(slot.m_Figure), slot.m_HairSlot, slot.m_FaceSlot,
            slot.m_TunicSlot, slot.m_PantsSlot, slot.m_ShoesSlot, slot.m_SetSlot, new List<int>(slot.m_Acc.Values));
        preview.ConfirmChar();
        PlayerInfo.Inst.SetFigureCharSlot(slot);
        ItemManager.Inventory.SetUsedItemSlot(slot);
        UpdateItem();
    }
    /// <summary> Deletes the item on the server; _refreshMaterial reloads the materials a refund gives. </summary>
    public void DeleteItem(ItemTableClass _item, bool _refreshMaterial)
    {
        FindObjectOfType<NetScenario_Shop>().DeleteItem(_item.TableType, _item.SlotNum, _item.ID, _refreshMaterial);
    }
    #endregion

    #region magic closet
    private void MagicClosetMode(bool _isActive)
    {
        m_isMagicCloset = _isActive;
        m_isLuckyCoin = false;
        m_ClosetItems.Clear();
        m_MagicCloset.gameObject.SetActive(_isActive);
        if (_isActive)
            m_MagicCloset.RemoveAll();
        ReloadItem();
    }
    public bool CheckFocusMagicCloset(TABLE_TYPE _type, int _slot)
    {
        Dictionary<int, ItemTableClass> table;
        return m_ClosetItems.TryGetValue(_type, out table) && table.ContainsKey(_slot);
    }
    public void MagicClosetRemoveItem(ItemTableClass _item)
    {
        Dictionary<int, ItemTableClass> table;
        if (m_ClosetItems.TryGetValue(_item.TableType, out table))
            table.Remove(_item.SlotNum);
        m_MagicCloset.UpdateIcon(m_ClosetItems);
        ReloadItem();
    }
    /// <summary> Turns the lucky coin on (it costs _mileage) or off. </summary>
    public void UseLuckyCoin(int _mileage, bool _isUse = true)
    {
        m_isLuckyCoin = _isUse && PlayerInfo.Inst.Mileage >= _mileage;
        m_MagicCloset.BoxSprite();
    }
    #endregion

    #region brooch lab
    private void BroochLabMode(bool _isActive)
    {
        m_OnBroochLab = _isActive;
        m_BroochLabItems.Clear();
        m_BroochLab.gameObject.SetActive(_isActive);
        if (_isActive)
            m_BroochLab.Init(this);
        ReloadItem();
    }
    public bool CheckFocusBroochLab(TABLE_TYPE _type, int _slot)
    {
        return m_BroochLab.ContainMaterialList(_type, _slot);
    }
    /// <summary> How many of the item are put in the brooch lab. </summary>
    public int GetBroochLabItemList(int _id)
    {
        int count;
        return m_BroochLabItems.TryGetValue(_id, out count) ? count : 0;
    }
    public void AddBroochLabItemList(int _id)
    {
        m_BroochLabItems[_id] = GetBroochLabItemList(_id) + 1;
    }
    public void RemoveBroochLabItemList(int _id)
    {
        int count = GetBroochLabItemList(_id) - 1;
        if (count > 0)
            m_BroochLabItems[_id] = count;
        else
            m_BroochLabItems.Remove(_id);
    }
    public void ClearBroochLabItemList()
    {
        m_BroochLabItems.Clear();
    }
    #endregion

    #region bulk buying (test tools)
    /// <summary> Buys every shop item of the player's gender not owned yet, one by one. </summary>
    public void AutoBuying()
    {
        StartBuying(false);
    }
    /// <summary> Same for both genders. </summary>
    public void AutoBuyingAll()
    {
        StartBuying(true);
    }
    public void StopBuying()
    {
        if (m_Buying != null)
            StopCoroutine(m_Buying);
        m_Buying = null;
        m_AutoBuying.RunningBuyingProcess = false;
    }

    private void StartBuying(bool _bothGenders)
    {
        StopBuying();
        string path = Application.persistentDataPath + BUYING_LIST;
        // The list is kept in a file so that a stopped run continues where it stopped.
        if (!File.Exists(path))
        {
            List<string> lines = new List<string>();
            AddUnowned(lines, true, _bothGenders || PlayerInfo.Inst.Gender == GENDER.MALE);
            AddUnowned(lines, false, _bothGenders || PlayerInfo.Inst.Gender == GENDER.FEMALE);
            File.WriteAllLines(path, lines.ToArray());
        }
        m_Buying = StartCoroutine(Co_Buying(path));
    }
    private static void AddUnowned(List<string> _lines, bool _male, bool _wanted)
    {
        if (!_wanted)
            return;
        ItemTable table = ItemManager.Item;
        List<ItemTableClass>[] lists = _male
            ? new List<ItemTableClass>[] { table.MaleHairItem, table.MaleFaceItem, table.MaleTunicItem, table.MalePantsItem, table.MaleShoesItem, table.MaleAccItem, table.MaleSetItem }
            : new List<ItemTableClass>[] { table.FemaleHairItem, table.FemaleFaceItem, table.FemaleTunicItem, table.FemalePantsItem, table.FemaleShoesItem, table.FemaleAccItem, table.FemaleSetItem };
        for (int l = 0; l < lists.Length; l++)
        {
            for (int i = 0; lists[l] != null && i < lists[l].Count; i++)
            {
                ItemTableClass item = lists[l][i];
                if (!ItemManager.Inventory.CheckPurchase(item.TableType, item.ID))
                    _lines.Add((int)item.TableType + "," + item.ID);
            }
        }
    }
    private IEnumerator Co_Buying(string _path)
    {
        NetScenario_Shop shop = FindObjectOfType<NetScenario_Shop>();
        List<string> lines = new List<string>(File.ReadAllLines(_path));
        m_AutoBuying.RunningBuyingProcess = true;
        m_AutoBuying.InitCount(lines.Count);
        int done = 0;
        while (lines.Count > 0)
        {
            string[] field = lines[0].Split(',');
            ItemTableClass item = new ItemTableClass((TABLE_TYPE)int.Parse(field[0]), int.Parse(field[1]));
            shop.BuyItem(item, 0);
            while (PlayerInfo.Inst.NowBuying)
                yield return null;
            lines.RemoveAt(0);
            File.WriteAllLines(_path, lines.ToArray());
            m_AutoBuying.SetCount(++done);
            yield return null;
        }
        File.Delete(_path);
        m_AutoBuying.RunningBuyingProcess = false;
        m_Buying = null;
        UpdateItem();
    }
    #endregion
}
