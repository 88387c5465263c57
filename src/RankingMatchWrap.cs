/*
 * Wrap content for the ranking list. SetItemInfo stores the entries, sets minIndex, scrolls to a
 * start row and lays the children out from it. InitItem then fills each child from the entry at
 * the absolute value of its real index, or blanks it.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankingMatchWrap : CustomWrap
{
    protected List<LadderUserInfo> m_ItemInfo = null;

    protected UIScrollView m_ScrollView;
    protected override void Awake()
    {
        base.Awake();
        m_ScrollView = GetComponentInParent<UIScrollView>();
    }

    UIPanel p;

    /// <summary>
    /// Moves the panel up 48 units per row and shifts clipOffset by the same amount the other way.
    /// Count 6 gives y 288 and clipOffset -288, and row 0 uses 6.
    /// </summary>
    void Set(int count)
    {
        if(count == 0)
        {
            m_ScrollView.transform.localPosition = new Vector3(0, 6, 0);
            p = m_ScrollView.GetComponent<UIPanel>();
            if (p != null)
            {
                p.clipOffset = new Vector2(0, -6);
            }
        }
        else
        {
            m_ScrollView.transform.localPosition = new Vector3(0, 48 * count, 0);
            p = m_ScrollView.GetComponent<UIPanel>();
            if (p != null)
            {
                p.clipOffset = new Vector2(0, -48 * count);
            }
        }
    }

    protected override void InitItem(GameObject go, int wrapIndex, int realIndex)
    {
        int idx = Mathf.Abs(realIndex);
        go.name = idx.ToString();

        // Before SetItemInfo has run there is no data, so only the name is set.
        if (m_ItemInfo == null)
            return;

        if (m_ItemInfo.Count > idx)
        {
            go.GetComponent<RankingMatch_RankingSlot>().SetInfo(m_ItemInfo[idx]);
        }
        else
        {
            go.GetComponent<RankingMatch_RankingSlot>().SetOff();
        }
    }

    public void SetItemInfo(List<LadderUserInfo> _infoArray, int _startCount)
    {
        m_ItemInfo = _infoArray;

        // 20 entries give minIndex -21; one entry or none gives -2.
        int minItem = -_infoArray.Count;

        if (minItem > -2)
            minIndex = -2;
        else
            minIndex = minItem - 1;

        // With fewer than seven entries the list fits the seven-row window, and scrolling is
        // switched off.
        if (m_ItemInfo.Count < 7)
        {
            m_ScrollView.enabled = false;
        }
        else
        {
            m_ScrollView.enabled = true;
        }

        Set(_startCount);

        // Places child i at row startCount + i, downward when vertical, and refreshes it with that
        // index.
        for (int i = 0, cnt = mChildren.Count, idx = _startCount; i < cnt; i++, idx++)
        {
            Transform t = mChildren[i];

            t.localPosition = mHorizontal ? new Vector3(idx * itemSize, 0f, 0f) : new Vector3(0f, -idx * itemSize, 0f);

            UpdateItem(t, idx);
        }
    }
}
