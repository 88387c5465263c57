/*
 * Shows one item in a grid slot and reports clicks to its ItemWindow. SetItemSlot reads the item's
 * ItemInfo, fills in the sprites, price and name, and starts an icon load that completes in
 * LoadedIcon; a null item just deactivates the slot. OnClick checks the player's funds before
 * calling SetSelectedItem. OnDestroy releases the icon whether or not its load has finished.
 */
using UnityEngine;

public class ItemWindowSlot : MonoBehaviour
{
    public MoveLabel ItemNameLabel;
    public UILabel ItemPriceLabel;
    public UISprite ItemPriceTypeSprite;
    public UISprite ItemSlotSprite;
    public UISprite FocusSprite;
    public UITexture ItemIconTexture;

    private ItemWindow m_itemWindow;
    private ItemTableClass m_item;
    private ItemInfo m_itemInfo;

    private ABInfo m_iconABInfo;
    /// <summary>
    /// Load request ID. LoadedIcon sets it to -1, and OnDestroy reads -1 as a finished load.
    /// </summary>
    private int m_loadingIconID;
    
    public void SetItemSlot(ItemTableClass item, ItemWindow window) {
        if (item != null) {
            m_itemWindow = window;
            m_item = item;
            m_itemInfo = ItemManager.Item.GetItemInfo(item.TableType, item.ID);

            ItemSlotSprite.spriteName = CustomFunction.GetItemSlotSpriteName(m_itemInfo);
            ItemPriceTypeSprite.spriteName = CustomFunction.GetItemPriceSpriteName(m_itemInfo.PriceType);
            ItemPriceLabel.text = m_itemInfo.PriceIndefinite.ToString();
            ItemNameLabel.SetText(m_itemInfo.ItemName);

            m_iconABInfo = m_itemInfo.IconABInfo;
            // The ID is taken before LoadTexture so that OnDestroy can cancel the request by ID.
            m_loadingIconID = AssetBundleLoader.Inst.ID;

            AssetBundleLoader.Inst.LoadTexture(m_iconABInfo, m_iconABInfo.Path, m_loadingIconID, LoadedIcon);
        }
        else {
            NGUITools.SetActive(gameObject, false);
        }
    }

    public void Focus(bool isOn) {
        if (isOn) {
            FocusSprite.alpha = 1f;
        }
        else {
            FocusSprite.alpha = 0f;
        }
    }
    public ItemTableClass GetItem() {
        return m_item;
    }

    void Awake() {
        FocusSprite.alpha = 0f;
    }
    void OnDestroy() {
        if (m_loadingIconID != -1) {
            AssetBundleLoader.Inst.SetUnload(m_loadingIconID);
        }
        else if (m_iconABInfo != null) {
            AssetBundleLoader.Inst.UnloadAsset(m_iconABInfo);
        }
    }

    //--------- Logic ---------------//
    void OnClick() {
        // Only CASH and GAMEMONEY prices are checked against the matching balance. For example, a
        // 500 CASH item with 300 Cash shows the error and selects nothing.
        if (m_itemInfo.PriceType == PRICE_TYPE.CASH && PlayerInfo.Inst.Cash < m_itemInfo.PriceIndefinite) {
            UIManager.Inst.Popup_Message(TextEnum.Shop_Buy_Error_Money);
            return;
        }

        if (m_itemInfo.PriceType == PRICE_TYPE.GAMEMONEY && PlayerInfo.Inst.GameMoney < m_itemInfo.PriceIndefinite) {
            UIManager.Inst.Popup_Message(TextEnum.Shop_Buy_Error_Money);
            return;
        }
        
        m_itemWindow.SetSelectedItem(this);
    }

    #region --- Explicit CallBacks ---
    void LoadedIcon(Texture tex, string str) {
        m_loadingIconID = -1;
        ItemIconTexture.mainTexture = tex;
        CustomFunction.SetDimension(m_itemInfo, ItemIconTexture, 148, 88);
    }
    #endregion
}
