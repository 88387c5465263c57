/*
 * Shows one profile decoration in a slot. Ownership comes from the inventory, and the worn state
 * from the profile open in CharacterInfo_UI. SetCoupleUI stores the shop, SetData stores the type
 * and ID, and RefreshData redraws from them; SetCoupleUI must come first for Equip and UpdateItem
 * to work. Buy opens the shared buying window aimed at this GameObject. After a purchase,
 * UpdateItem asks for fresh user info and lets the shop redraw its slots once ItemManager stops
 * updating.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The profile decoration shown in the character info's decoration shop: icon, name and price; a
/// button buys it (through the common buying window) or, when owned, puts it on the profile.
/// </summary>
public class DecorationItemSlot : MonoBehaviour
{
    public UITexture ItemIcon;
    public UILabel m_NameLabel;
    public UILabel m_PriceLabel;
    public UIButton m_BuyButton;
    public UIButton m_EquipButton;
    public GameObject m_EquippedMark;

    private ProfileItemShop m_Shop;
    private COUPLE_TYPE m_Type;
    private uint m_ItemID;

    void Awake()
    {
        m_BuyButton.onClick.Add(new EventDelegate(Buy));
        m_EquipButton.onClick.Add(new EventDelegate(Equip));
    }

    public void SetCoupleUI(ProfileItemShop _shop)
    {
        m_Shop = _shop;
    }

    public void SetData(COUPLE_TYPE _type, uint _itemID)
    {
        m_Type = _type;
        m_ItemID = _itemID;
        RefreshData();
    }
    /// <summary> Shows the item again (after buying or wearing). </summary>
    public void RefreshData()
    {
        ProfileItemInfo info = ItemManager.Item.GetProfileItemInfo((int)m_ItemID);
        m_NameLabel.text = info != null ? info.ItemName : string.Empty;
        m_PriceLabel.text = info != null ? info.PriceIndefinite.ToString() : string.Empty;
        // An ID missing from the profile item table counts as owned, so no Buy button appears for
        // it.
        bool owned = info == null || ItemManager.Inventory.CheckPurchase(TABLE_TYPE.PROFILEITEM, (int)m_ItemID);
        // Only the player's own profile offers buying or wearing; other profiles show just the
        // worn mark.
        bool mine = CharacterInfo_UI.Inst.IsPlayer;
        bool equipped = IsEquipped();
        m_BuyButton.gameObject.SetActive(!owned && mine);
        m_EquipButton.gameObject.SetActive(owned && mine && !equipped);
        m_EquippedMark.SetActive(owned && equipped);
    }

    private bool IsEquipped()
    {
        CharacterInfomation info = CharacterInfo_UI.Inst.m_Info;
        switch (m_Type)
        {
            case COUPLE_TYPE.Pose: return info.Pose == m_ItemID;
            case COUPLE_TYPE.Skin: return info.Skin == m_ItemID;
            case COUPLE_TYPE.Background: return info.Background == m_ItemID;
        }
        return false;
    }

    public void Buy()
    {
        StartCoroutine(Co_Buy());
    }
    private IEnumerator Co_Buy()
    {
        UIManager.Inst.CreateUI(UITYPE.BUYINGOPTION_COMMON);
        while (!UIManager.Inst.Loaded(UITYPE.BUYINGOPTION_COMMON))
            yield return Yielders.EndOfFrame;
        BuyingOptionCommon option = UIManager.Inst.UIObj(UITYPE.BUYINGOPTION_COMMON).GetComponent<BuyingOptionCommon>();
        option.SetTaget(gameObject);
        option.SetInfo(new ItemTableClass(TABLE_TYPE.PROFILEITEM, (int)m_ItemID), true, 0);
    }
    public void Equip()
    {
        m_Shop.EquipCoupleItem(m_Type, m_ItemID);
        // Redraws from CharacterInfo_UI's profile, so the mark moves only once that profile holds
        // the new ID.
        RefreshData();
    }

    /// <summary> Bought through the buying window. </summary>
    void UpdateItem()
    {
        m_Shop.BuyCoupleItem(m_ItemID);
        ItemManager.UpdateUserInfo(USERINFO_TYPE.PROFILEITEM, true);
        StartCoroutine(Co_Refresh());
    }
    private IEnumerator Co_Refresh()
    {
        // Checked every frame; the shop redraws only after the user info update started in
        // UpdateItem has finished.
        while (ItemManager.m_isNowUpdating)
            yield return null;
        m_Shop.RefreshSlot();
    }
}
