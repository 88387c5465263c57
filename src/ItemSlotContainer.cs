using UnityEngine;

/// <summary>
/// One row of a wrapped item list: up to four item slots; the slots past the items given hide.
/// </summary>
public class ItemSlotContainer : MonoBehaviour
{
    public ItemSlot[] m_Slots;

    void Awake()
    {
        if (m_Slots == null || m_Slots.Length == 0)
            m_Slots = GetComponentsInChildren<ItemSlot>(true);
    }

    public void SetInfo(params ItemTableClass[] _items)
    {
        gameObject.SetActive(true);
        for (int i = 0; i < m_Slots.Length; i++)
        {
            if (i < _items.Length && _items[i] != null)
                m_Slots[i].SetInfo(_items[i]);
            else
                m_Slots[i].gameObject.SetActive(false);
        }
    }

    /// <summary> The list has no items for this row. </summary>
    public void SetOff()
    {
        for (int i = 0; i < m_Slots.Length; i++)
            m_Slots[i].gameObject.SetActive(false);
    }
}
