using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the shop's item lists (shop, cart): the wrapped list of item rows, what is shown in it
/// (Filter), and the items the player has selected.
/// </summary>
public class ShopUI_Base : MonoBehaviour
{
    public ItemListWrap m_Wrap;

    /// <summary> Items selected in the list, in the order they were picked. </summary>
    protected List<ItemTableClass> m_Selected = new List<ItemTableClass>();

    protected virtual void Awake()
    {
        if (m_Wrap == null)
            m_Wrap = GetComponentInChildren<ItemListWrap>(true);
    }

    /// <summary> The items to show now. </summary>
    public virtual List<ItemTableClass> Filter()
    {
        return new List<ItemTableClass>();
    }

    /// <summary> Shows the list again from the current filter. </summary>
    public void ReloadItem()
    {
        m_Selected.Clear();
        SetItemInfo(Filter());
    }
    public void SetItemInfo(List<ItemTableClass> _items)
    {
        m_Wrap.SetItemInfo(_items);
    }

    /// <summary> A slot was focused (selected) or unfocused. </summary>
    public void SelectItem(ItemSlot _slot, bool _isFocus)
    {
        ItemTableClass item = _slot.Item;
        if (item == null)
            return;
        if (_isFocus)
        {
            if (!m_Selected.Contains(item))
                m_Selected.Add(item);
        }
        else
        {
            m_Selected.Remove(item);
        }
    }

    /// <summary> The gender whose items are shown (the other gender's are gifts). </summary>
    public GENDER GetNowGender()
    {
        return MenuBar_Shop.GetNowGender();
    }
}
