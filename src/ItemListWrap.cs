/*
 * Shop item list on the CustomWrap base where each row shows up to four items. SetItemInfo stores
 * the list, sets the scroll range through minIndex and enables scrolling only for more than eight
 * items. It then resets the view, while the _NotReset variant refreshes rows in place. InitItem
 * maps each row to its slice of the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ItemListWrap : CustomWrap
{
    List<ItemTableClass> m_ItemInfo;             // ItemTableClass리스트

    private CustomSpringPanel Sp;

    private int m_ScrollMinCount = 8;

    private int m_ItemCount = 4;

    protected override void Start()
    {
        base.Start();

        Sp = GetComponentInParent<CustomSpringPanel>();
    }

    //자식이 리스트 아이템에따라 다른 정보 세팅하게 만들기
    protected override void InitItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Rows hold four items and realIndex counts down from 0, so realIndex -2 gives id 8; with
        // 10 items that row shows items 8 and 9.
        int id = realIndex * -m_ItemCount;

        go.name = id.ToString();

        if (m_ItemInfo == null)
            return;

        // Rows that start past the end of the list are switched off instead of filled.
        if (m_ItemInfo.Count <= id)
        {
            go.GetComponent<ItemSlotContainer>().SetOff();
            return;
        }

        //갯수에 맞게 컨테이너 세팅
        if (id + 3 < m_ItemInfo.Count)
            go.GetComponent<ItemSlotContainer>().SetInfo(m_ItemInfo[id], m_ItemInfo[id + 1], m_ItemInfo[id + 2], m_ItemInfo[id + 3]);
        else if (id + 2 < m_ItemInfo.Count)
            go.GetComponent<ItemSlotContainer>().SetInfo(m_ItemInfo[id], m_ItemInfo[id + 1], m_ItemInfo[id + 2]);
        else if (id + 1 < m_ItemInfo.Count)
            go.GetComponent<ItemSlotContainer>().SetInfo(m_ItemInfo[id], m_ItemInfo[id + 1]);
        else
            go.GetComponent<ItemSlotContainer>().SetInfo(m_ItemInfo[id]);
    }

    public void SetItemInfo(List<ItemTableClass> _infoArray)
    {
        if (_infoArray == null)
            return;

        if (Sp != null)
            Sp.Reset();

        m_ItemInfo = _infoArray;                            //리스트정보를 받아온다

        // Sets the lowest row index. 10 items give -2 and minIndex -3, so rows cover ids 0, 4 and
        // 8. 8 items give -1, which is clamped to minIndex -2, so the row at id 8 is switched off.
        int count = -(_infoArray.Count / m_ItemCount);

        //꼭은 나눠지지가 않으니 추가로 한개 생생 줄순없나
        if (_infoArray.Count % m_ItemCount == 0)
            count++;

        //리스트에 최소 -2칸까지만 돌면되서 최대 -2까지 제한함 
        if (count > -2)
            minIndex = -2;
        else
            minIndex = count - 1;

        if (m_ItemInfo.Count > m_ScrollMinCount)
        {
            if (mScroll != null)
                mScroll.enabled = true;
        }
        else
        {
            if (mScroll != null)
                mScroll.enabled = false;
        }

        Reset();
    }

    /// <summary>
    /// Same as SetItemInfo, but it leaves the spring panel and scroll position alone and only
    /// refreshes each row's content.
    /// </summary>
    public void SetItemInfo_NotReset(List<ItemTableClass> _infoArray)
    {
        if (_infoArray == null)
            return;

        m_ItemInfo = _infoArray;                            //리스트정보를 받아온다

        int count = -(_infoArray.Count / m_ItemCount);

        //꼭은 나눠지지가 않으니 추가로 한개 생생 줄순없나
        if (_infoArray.Count % m_ItemCount == 0)
            count++;

        //리스트에 최소 -2칸까지만 돌면되서 최대 -2까지 제한함 
        if (count > -2)
            minIndex = -2;
        else
            minIndex = count - 1;

        if (m_ItemInfo.Count > m_ScrollMinCount)
        {
            if (mScroll != null)
                mScroll.enabled = true;
        }
        else
        {
            if (mScroll != null)
                mScroll.enabled = false;
        }

        DataUpdate();
    }

    public void PurchasedItem(int _itemID, TABLE_TYPE _type)
    {
        // Stops at the first slot whose PurchasedItem reports a match.
        var items = GetComponentsInChildren<ItemSlot_Shop>();
        foreach (var item in items)
            if (item.PurchasedItem(_itemID, _type))
                break;
    }
}
