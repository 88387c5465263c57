/*
 * Keeps the shop cart as a list of items, tracks which coupon slots are in use, and keeps the shop
 * menu bar's cart count in step with the list. Items get a running CartSlotID when added, and
 * every later lookup, removal or day change finds them by that ID. Adding or removing an item also
 * claims or releases its coupon slot through SetCoupon. Removal also writes back to the item's
 * shared info from ItemManager, which lowers its cart count and clears its coupon.
 */
using System.Collections.Generic;
using UnityEngine;

public class CartTable : MonoBehaviour
{
    /// <summary>
    /// Next CartSlotID to hand out. It only grows, so an ID removed from the cart is never given
    /// out again.
    /// </summary>
    int UniqueID;
    MenuBar_Shop m_ShopMenuBar;

    List<ItemTableClass> m_CartItmeList = new List<ItemTableClass>();
    /// <summary>
    /// Coupon slots now held by cart items. Each slot appears at most once.
    /// </summary>
    List<int> m_CouponSlot = new List<int>();

    public int ItemCount { get { return m_CartItmeList.Count; } }

    void UpdateMenuBar()
    {
        // The menu bar is looked up lazily and cached. If none exists yet, the count update is
        // skipped until a later call finds one.
        if (m_ShopMenuBar == null)
        {
            m_ShopMenuBar = FindObjectOfType<MenuBar_Shop>();
            if (m_ShopMenuBar == null)
                return;
        }
        m_ShopMenuBar.CartCount(ItemCount);
    }

    public void SetCoupon(bool _isAdd, int _slot)
    {
        // Slot 0 is never recorded, so EnableCoupon(0) always returns true.
        if (_slot == 0)
            return;

        if (_isAdd)
        {
            if (!m_CouponSlot.Contains(_slot))
            {
                m_CouponSlot.Add(_slot);
            }
        }
        else
        {
            if (m_CouponSlot.Contains(_slot))
            {
                m_CouponSlot.Remove(_slot);
            }
        }
    }

    /// <summary>
    /// True when no cart item holds the slot, so the coupon can still be picked.
    /// </summary>
    public bool EnableCoupon(int _slot)
    {        
        return !m_CouponSlot.Contains(_slot);
    }

    public void AddCart(ItemTableClass _item)
    {        
        _item.CartSlotID = UniqueID++;
        // New items go to the front, so GetItemList returns the newest first.
        m_CartItmeList.Insert(0, _item);
        if (_item.CouponInfo != null)
        {
            SetCoupon(true, _item.CouponInfo.Slot);
        }
        else
        {
            // Items added without a coupon are given the inventory's coupon for slot 0. Slot 0 is
            // not tracked as used.
            _item.CouponInfo = ItemManager.Inventory.GetDiscountCoupon(0);
        }

        UpdateMenuBar();
    }

    public void RemoveCart(int _uniqueID)
    {
        // The count is cached before the loop. The break right after RemoveAt keeps the loop from
        // reading past the shortened list.
        for (int i = ItemCount, k = 0; k < i; k++)
        {
            var item = m_CartItmeList[k];
            if (item.CartSlotID == _uniqueID)
            {
                RemoveCoupon(item);                

                item.IsChecked = false;
                var pItem = ItemManager.Item.GetItemInfo(item.TableType, item.ID);
                // Lowers the shared item info's count of how many cart entries it has.
                pItem.CartCount--;

                m_CartItmeList.RemoveAt(k);
                EventHub.RemoveCartSlot(_uniqueID);
                break;
            }
        }
                
        UpdateMenuBar();
    }

    public void RemoveCoupon(ItemTableClass _item)
    {
        var pItem = ItemManager.Item.GetItemInfo(_item.TableType, _item.ID);
        pItem.CouponInfo = null;
        // Frees the item's coupon slot, then hands the item the slot 0 coupon, the same state
        // AddCart gives a coupon-less item.
        SetCoupon(false, _item.CouponInfo.Slot);
        _item.CouponInfo = ItemManager.Inventory.GetDiscountCoupon(0);
    }

    public List<ItemTableClass> GetItemList()
    {
        // Returns the live list, not a copy, so changes made by callers change the cart.
        return m_CartItmeList;
    }

    public ItemTableClass GetItem(int _uniqueID)
    {
        for (int i = ItemCount, k = 0; k < i; k++)
        {
            var item = m_CartItmeList[k];
            if (item.CartSlotID == _uniqueID)
            {
                return item;
            }
        }

        return null;
    }

    public int GetCartSlotID(TABLE_TYPE _type, int _id)
    {
        for (int i = ItemCount, k = 0; k < i; k++)
        {
            var item = m_CartItmeList[k];
            if (item.TableType == _type && item.ID == _id)
            {
                return item.CartSlotID;
            }
        }
        // Returns -1 when no entry matches the table type and ID. For duplicates, the first match,
        // the newest, wins.
        return -1;
    }

    public void CheckOffAll()
    {
        for (int i = ItemCount, k = 0; k < i; k++)
        {
            ItemTableClass item = m_CartItmeList[k];
            item.IsChecked = false;
        }
    }

    public void ChangeSelectDay(int _uniqueID, DAY _day)
    {
        var item = GetItem(_uniqueID);
        // The chosen day is stored on the shared item info, not on the cart entry itself.
        var pItem = ItemManager.Item.GetItemInfo(item.TableType, item.ID);
        pItem.SelectDay = _day;
    }
}
