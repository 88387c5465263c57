/*
 * Shows one couple item in a slot and keeps its buttons in step with ownership, the worn state and
 * whose couple is on screen. SetCoupleUI must come before SetData, which reads the couple window.
 * Buy opens the shared buying window with this GameObject as its target. After a purchase,
 * UpdateItem refreshes the couple inventory, Co_Refresh waits for it, and SetData runs again.
 * Equip hands the choice to the couple window and changes only this slot.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The couple item shown in the couple window: icon, name and price; a button buys it (through the
/// common buying window) or, when owned, puts it on the couple's profile.
/// </summary>
public class CoupleItemSlot : MonoBehaviour
{
    public UITexture ItemIcon;
    public UILabel m_NameLabel;
    public UILabel m_PriceLabel;
    public UIButton m_BuyButton;
    public UIButton m_EquipButton;
    public GameObject m_EquippedMark;

    private CoupleUI m_CoupleUI;
    private COUPLE_TYPE m_Type;
    private uint m_ItemID;

    void Awake()
    {
        m_BuyButton.onClick.Add(new EventDelegate(Buy));
        m_EquipButton.onClick.Add(new EventDelegate(Equip));
    }

    public void SetCoupleUI(CoupleUI _ui)
    {
        m_CoupleUI = _ui;
    }

    public void SetData(COUPLE_TYPE _type, uint _itemID)
    {
        m_Type = _type;
        m_ItemID = _itemID;
        CoupleInfo info = ItemManager.Item.GetCoupleInfo((int)_itemID);
        m_NameLabel.text = info != null ? info.ItemName : string.Empty;
        m_PriceLabel.text = info != null ? info.PriceIndefinite.ToString() : string.Empty;
        // An ID with no table entry counts as owned. Buy is then never offered for it, and its
        // labels stay blank.
        bool owned = info == null || ItemManager.Inventory.CheckPurchase(TABLE_TYPE.COUPLE, (int)_itemID);
        // Viewing another couple hides both buttons, but the worn mark can still show.
        bool visitor = m_CoupleUI.IsAnotherCouple();
        m_BuyButton.gameObject.SetActive(!owned && !visitor);
        m_EquipButton.gameObject.SetActive(owned && !visitor && !IsEquipped());
        m_EquippedMark.SetActive(owned && IsEquipped());
    }

    private bool IsEquipped()
    {
        // With no couple data, no item counts as worn.
        CoupleData data = CoupleManager.Inst.GetCoupleData();
        if (data == null)
            return false;
        switch (m_Type)
        {
            case COUPLE_TYPE.Flower: return data.Flower == m_ItemID;
            case COUPLE_TYPE.Pose: return data.Pose == m_ItemID;
            case COUPLE_TYPE.Skin: return data.Skin == m_ItemID;
            case COUPLE_TYPE.Background: return data.Bg == m_ItemID;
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
        // Polls at each frame end until the window has loaded, because its component can only be
        // fetched after that.
        while (!UIManager.Inst.Loaded(UITYPE.BUYINGOPTION_COMMON))
            yield return Yielders.EndOfFrame;
        BuyingOptionCommon option = UIManager.Inst.UIObj(UITYPE.BUYINGOPTION_COMMON).GetComponent<BuyingOptionCommon>();
        option.SetTaget(gameObject);
        option.SetInfo(new ItemTableClass(TABLE_TYPE.COUPLE, (int)m_ItemID), true, 0);
    }
    public void Equip()
    {
        m_CoupleUI.EquipCoupleItem(m_Type, m_ItemID);
        // Updates this slot at once, without waiting for the couple data to be fetched again.
        m_EquipButton.gameObject.SetActive(false);
        m_EquippedMark.SetActive(true);
    }

    /// <summary> Bought through the buying window: the couple window keeps showing it. </summary>
    void UpdateItem()
    {
        // Starting the inventory refresh first lets Co_Refresh wait on GetWaitForInventory before
        // SetData reads ownership again.
        CoupleManager.Inst.RefreshInventory();
        m_CoupleUI.BuyCoupleItem(m_ItemID);
        StartCoroutine(Co_Refresh());
    }
    private IEnumerator Co_Refresh()
    {
        while (CoupleManager.Inst.GetWaitForInventory())
            yield return null;
        SetData(m_Type, m_ItemID);
    }
}
