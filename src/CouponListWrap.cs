/*
 * Feeds a scrolling list of reused coupon slots from a list of CouponInfo. SetItemInfo stores the
 * list and sizes the scroll range, SetTypeList records the item category and buy-date option and
 * sorts the coupons for them, and InitItem fills each slot with the coupon at its index. Sorting
 * replaces m_ItemInfoList with a new ordered list, so it must run after SetItemInfo.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class CouponListWrap : CustomWrap
{
    protected int m_ScrollMinCount = 3;

    protected List<CouponInfo> m_ItemInfoList;
    protected FILTER_TYPE m_Type;
    protected BUY_DATE m_BuyDate;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void InitItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Wrap indices count downward from zero, so the sign is flipped to get a list index;
        // positions past the end are blanked with Empty.
        int realIdx = -realIndex;

        if (null == m_ItemInfoList)
        {
            return;
        }

        if (m_ItemInfoList.Count <= realIdx)
        {
            go.GetComponent<CouponSlot>().Empty();
            return;
        }

        if (realIdx < m_ItemInfoList.Count)
        {
            go.GetComponent<CouponSlot>().SetInfo(m_ItemInfoList[realIdx], m_Type, m_BuyDate, realIdx);
        }
    }

    public void SetTypeList(FILTER_TYPE _type, BUY_DATE _buyDate)
    {
        m_Type = _type;
        m_BuyDate = _buyDate;

        Sorting();
        Reset();
    }

    /// <summary>
    /// Ranks coupons by one long key, sorted descending. The slot-0 coupon gets long.MaxValue and
    /// always comes first. Usable coupons score 30 billion, plus 10 billion if tied to a day,
    /// unusable ones 10 billion; the category adds 2 to 9 billion, the discount rate ten million
    /// per point, and limited coupons the minutes from TimeManager.Expiration. A usable, unlimited,
    /// dayless HAIR coupon at 30% scores 30e9 + 9e9 + 3e8 = 39,300,000,000, above an unusable FACE
    /// coupon at 50% with 18,500,000,000.
    /// </summary>
    private void Sorting()
    {
        for (int i = 0; i < m_ItemInfoList.Count; ++i)
        {
            m_ItemInfoList[i].SortingRate = 0;
            if (0 == m_ItemInfoList[i].Slot)
            {
                m_ItemInfoList[i].SortingRate = long.MaxValue;
                continue;
            }

            bool isEnableCoupon = false;
            if (FILTER_TYPE.NONE != m_Type)
            {
                // The same conditions CouponSlot.SetDisable checks for a category type.
                if (!m_ItemInfoList[i].IsLimited || TimeManager.Compare(m_ItemInfoList[i].Expiration))
                {
                    //타겟에 쿠폰 적용 가능한지.
                    if ((m_ItemInfoList[i].Category == FILTER_TYPE.ALL || m_Type == m_ItemInfoList[i].Category) &&
                        ItemManager.Cart.EnableCoupon(m_ItemInfoList[i].Slot) &&
                        CustomFunction.IncludeCoupon(m_ItemInfoList[i].TableInfo.Day, m_BuyDate))
                    {
                        m_ItemInfoList[i].SortingRate += 30000000000;

                        if (DAY.NONE != m_ItemInfoList[i].TableInfo.Day)
                        {
                            m_ItemInfoList[i].SortingRate += 10000000000;
                        }
                        isEnableCoupon = true;
                    }
                }
            }

            if (false == isEnableCoupon)
            {
                m_ItemInfoList[i].SortingRate += 10000000000;
            }

            switch (m_ItemInfoList[i].Category)
            {
                case FILTER_TYPE.HAIR:
                    m_ItemInfoList[i].SortingRate += 9000000000;
                    break;
                case FILTER_TYPE.FACE:
                    m_ItemInfoList[i].SortingRate += 8000000000;
                    break;
                case FILTER_TYPE.TUNIC:
                    m_ItemInfoList[i].SortingRate += 7000000000;
                    break;
                case FILTER_TYPE.PANTS:
                    m_ItemInfoList[i].SortingRate += 6000000000;
                    break;
                case FILTER_TYPE.SHOES:
                    m_ItemInfoList[i].SortingRate += 5000000000;
                    break;
                case FILTER_TYPE.SET:
                    m_ItemInfoList[i].SortingRate += 4000000000;
                    break;
                case FILTER_TYPE.ACCESSORY:
                    m_ItemInfoList[i].SortingRate += 3000000000;
                    break;
                case FILTER_TYPE.GENERAL:
                    m_ItemInfoList[i].SortingRate += 2000000000;
                    break;
            }

            m_ItemInfoList[i].SortingRate += (m_ItemInfoList[i].Discount_Rate * 10000000);

            if (m_ItemInfoList[i].IsLimited)
            {
                TimeSpan time = TimeManager.Expiration(m_ItemInfoList[i].Expiration);
                m_ItemInfoList[i].SortingRate += (int)time.TotalMinutes;
            }
        }
        m_ItemInfoList = m_ItemInfoList.OrderByDescending(x => x.SortingRate).ToList();
    }

    /// <summary>
    /// minIndex becomes one minus the coupon count, but never above -m_ScrollMinCount: 2 coupons
    /// give -3, 10 give -9. Scrolling is on only for more than m_ScrollMinCount coupons, and
    /// without a scroll view the method returns before Reset. Nothing is sorted here.
    /// </summary>
    public void SetItemInfo(List<CouponInfo> _infoList)
    {
        m_ItemInfoList = _infoList;

        int _scrollMinCount = -m_ItemInfoList.Count;
        _scrollMinCount += 1;

        if (_scrollMinCount > -m_ScrollMinCount)
        {
            minIndex = -m_ScrollMinCount;
        }
        else
        {
            minIndex = _scrollMinCount;
        }

        if (null == mScroll)
        {
            return;
        }

        if (m_ItemInfoList.Count > m_ScrollMinCount)
        {
            mScroll.enabled = true;
        }
        else
        {
            mScroll.enabled = false;
        }

        Reset();
    }

    /// <summary>
    /// After Sorting, the first coupon is the slot-0 coupon when the list has one; an empty list
    /// throws.
    /// </summary>
    public CouponInfo GetNoneCouponInfo()
    {
        return m_ItemInfoList[0];
    }

    public void Redraw()
    {
        Reset();
    }
}
