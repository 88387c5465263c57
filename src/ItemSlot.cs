using UnityEngine;

/// <summary>
/// Base of the item slots of the shop and the inventory: the item's icon and name, and focus. A
/// tap focuses the item and tries it on the preview character (a second tap takes it off);
/// subclasses report the choice to their window in FocusMessege.
/// </summary>
public class ItemSlot : MonoBehaviour
{
    public UILabel m_ItemName;
    public UITexture m_Icon;
    public GameObject m_Focus;

    protected ItemTableClass m_Item;
    protected int m_ItemID = -1;
    protected ItemInfo m_ItemInfo;
    protected TABLE_TYPE m_TableType;
    protected bool m_isFocus;
    protected Preview m_Preview;

    /// <summary> The item the slot shows. </summary>
    public ItemTableClass Item
    {
        get { return m_Item; }
    }

    private int m_IconLoadingID = -1;
    private ABInfo m_IconInfo;

    protected virtual void Awake()
    {
    }
    protected virtual void Start()
    {
        m_Preview = FindObjectOfType<Preview>();
    }
    protected virtual void OnDestroy()
    {
        ReleaseIcon();
    }

    /// <summary> Shows the item's icon; the subclass fills in the rest and keeps the item. </summary>
    public virtual void SetInfo(ItemTableClass _item)
    {
        gameObject.SetActive(true);
        // A list may fill its slots before their Start.
        if (m_Preview == null)
            m_Preview = FindObjectOfType<Preview>();
        ItemInfo info = ItemManager.Item.GetItemInfo(_item.TableType, _item.ID);
        ABInfo icon = info != null ? info.IconABInfo : null;
        if (icon == m_IconInfo && m_Icon.mainTexture != null)
            return;
        ReleaseIcon();
        m_IconInfo = icon;
        if (icon == null)
            return;
        m_IconLoadingID = AssetBundleLoader.Inst.ID;
        AssetBundleLoader.Inst.LoadTexture(icon, info.ItemName, m_IconLoadingID, LoadedIcon);
    }

    /// <summary> A tap: focus and try on, or take off when already focused. </summary>
    public virtual void Focus()
    {
        if (m_isFocus)
            FocusOff();
        else
            FocusOn();

        EquipInfo equip = m_ItemInfo as EquipInfo;
        if (m_Preview == null)
            m_Preview = FindObjectOfType<Preview>();
        if (equip != null && m_Preview != null && m_Item != null)
        {
            if (m_isFocus)
            {
                if (m_Item.SlotNum >= 0)
                    m_Preview.Equip(equip, m_Item.SlotNum);
                else
                    m_Preview.Equip(equip);
            }
            else
            {
                if (m_Item.SlotNum >= 0)
                    m_Preview.Unequip(equip, m_Item.SlotNum);
                else
                    m_Preview.Unequip(equip);
            }
        }
        FocusMessege();
    }
    /// <summary> Tells the window that holds the slot about the focus. </summary>
    public virtual void FocusMessege()
    {
    }
    /// <summary> True when this slot shows the item that was just bought. </summary>
    public virtual bool PurchasedItem(int _itemID, TABLE_TYPE _type)
    {
        return m_Item != null && m_Item.ID == _itemID && m_Item.TableType == _type;
    }

    protected void FocusOn()
    {
        m_isFocus = true;
        if (m_Focus != null)
            m_Focus.SetActive(true);
    }
    protected void FocusOff()
    {
        m_isFocus = false;
        if (m_Focus != null)
            m_Focus.SetActive(false);
    }

    private void LoadedIcon(Texture _tex, string _name, int _id)
    {
        if (_id != m_IconLoadingID)
            return;
        m_IconLoadingID = -1;
        m_Icon.mainTexture = _tex;
    }
    private void ReleaseIcon()
    {
        if (AssetBundleLoader.Inst == null)
            return;
        if (m_IconLoadingID != -1)
            AssetBundleLoader.Inst.SetUnload(m_IconLoadingID);
        m_IconLoadingID = -1;
        if (m_IconInfo != null)
            AssetBundleLoader.Inst.UnloadAsset(m_IconInfo);
        m_IconInfo = null;
        m_Icon.mainTexture = null;
    }
}
