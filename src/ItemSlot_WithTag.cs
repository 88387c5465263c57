using UnityEngine;

/// <summary>
/// An item slot of the shop with the item's tag (new, hot, sold out) and a panel that shows
/// whether the item is still on sale.
/// </summary>
public class ItemSlot_WithTag : ItemSlot
{
    public UISprite m_Tag;
    public UIWidget m_Panel;

    public override void SetInfo(ItemTableClass _item)
    {
        base.SetInfo(_item);
        m_Item = _item;
        m_ItemID = _item.ID;
        m_TableType = _item.TableType;
        m_ItemInfo = ItemManager.Item.GetItemInfo(_item.TableType, _item.ID);
        if (m_ItemInfo == null)
            return;
        m_ItemName.text = m_ItemInfo.ItemName;
        switch (m_ItemInfo.Condition)
        {
            case ITEM_CONDITION.NEW:
                ShowTag("shop_slot_tag_new");
                break;
            case ITEM_CONDITION.HOT:
                ShowTag("shop_slot_tag_hot");
                break;
            case ITEM_CONDITION.SOLDOUT:
                ShowTag("shop_slot_tag_soldout");
                break;
            default:
                m_Tag.alpha = 0f;
                break;
        }
    }

    /// <summary> Greys the slot out when the item is sold out. </summary>
    protected void ChangePanel()
    {
        bool soldOut = m_ItemInfo != null && m_ItemInfo.Condition == ITEM_CONDITION.SOLDOUT;
        m_Panel.alpha = soldOut ? 0.5f : 1f;
    }

    private void ShowTag(string _sprite)
    {
        m_Tag.spriteName = _sprite;
        m_Tag.alpha = 1f;
    }
}
