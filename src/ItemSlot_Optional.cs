/*
 * Shows one optional result item inside the Blueprint view, with its icon and a frame sprite
 * chosen by item type. A click highlights the slot, reports the index and item to EventHub, and
 * opens the Blueprint's MaterialPopup with the item's ItemInfo. The icon is reloaded only when the
 * item number or table type differs from the last one shown, so repeated SetInfo calls for the
 * same item reuse the loaded texture.
 */
using UnityEngine;

public class ItemSlot_Optional : MonoBehaviour
{
    public CustomButtonSingle SlotButton;
    public UITexture MainTexture;

    public UISprite SlotSprite;
    public UISprite FocuseSprite;

    protected ABInfo m_IconABInfo;
    protected int m_LoadingIconID = -1;

    Transform m_tr;
    CreateItemInfo m_itemInfo;
    Blueprint m_blueprint;

    /// <summary>
    /// Item number and table type of the icon currently loaded, used to skip reloading an unchanged
    /// icon.
    /// </summary>
    private int m_itemNumbr;
    private TABLE_TYPE m_tableType;

    int m_slotIndex;

    void Awake()
    {
        m_tr = transform;
        SlotButton.AddEvent(new EventDelegate(Select));
    }

    void OnEnable()
    {
        FocuseSprite.alpha = 0;
    }

    void OnDestroy()
    {
        DeleteIcon();
    }

    void Select()
    {
        FocuseSprite.alpha = 1;
        EventHub.SelectItemInfo(m_slotIndex, m_itemInfo);
        Vector3 slotPos = m_tr.position;
        Vector2 localAdjustPos = new Vector2(FocuseSprite.width / 2f, FocuseSprite.height / 2f);
        m_blueprint.MaterialPopup.SetBlueprint(m_blueprint);
        // Uses the ItemInfo overload of Open, which also unselects the material slots.
        m_blueprint.MaterialPopup.Open(ItemManager.Item.GetItemInfo(m_itemInfo.Type, m_itemInfo.ItemNum), slotPos, localAdjustPos);
    }

    public void SetBlueprint(Blueprint bp)
    {
        m_blueprint = bp;
    }

    public void SetInfo(int _slotIndex, CreateItemInfo _itemInfo)
    {
        // A null item hides the slot and keeps the previous item and icon.
        if (_itemInfo == null)
        {
            NGUITools.SetActive(this.gameObject, false);
            return;
        }

        m_slotIndex = _slotIndex;
        m_itemInfo = _itemInfo;

        ItemInfo info = ItemManager.Item.GetItemInfo(_itemInfo.Type, _itemInfo.ItemNum);

        // Only a change of item number or table type releases the old icon and starts a new load;
        // the frame sprite is set again on every call.
        if (_itemInfo.ItemNum != m_itemNumbr || _itemInfo.Type != m_tableType)
        {
            m_itemNumbr = _itemInfo.ItemNum;
            m_tableType = _itemInfo.Type;
            DeleteIcon();

            m_IconABInfo = info.IconABInfo;
            m_LoadingIconID = AssetBundleLoader.Inst.ID;
            AssetBundleLoader.Inst.LoadTexture(m_IconABInfo, m_IconABInfo.Path, m_LoadingIconID, LoadIcon);
        }

        CustomFunction.SetItemTypeSprite(info, SlotSprite);

        NGUITools.SetActive(this.gameObject, true);
    }

    public void UnSelected()
    {
        FocuseSprite.alpha = 0;
    }

    private void DeleteIcon()
    {
        if (m_IconABInfo != null)
        {
            // A pending load is cancelled by ID and path; a finished one is unloaded through its
            // ABInfo.
            if (m_LoadingIconID != -1)
                AssetBundleLoader.Inst.SetUnload(m_LoadingIconID, m_IconABInfo.Path);
            else
                AssetBundleLoader.Inst.UnloadAsset(m_IconABInfo);
            m_IconABInfo = null;
        }
    }

    private void LoadIcon(Texture _tex, string _str)
    {
        m_LoadingIconID = -1;
        MainTexture.mainTexture = _tex;
    }
}
