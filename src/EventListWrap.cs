/*
 * Feeds quest entries into a scrolling wrap list. SetItemInfo sorts the list, sets the wrap's
 * minIndex and scroll state, and resets it, and InitItem then maps each wrapped row to an entry.
 * The list reloads from QuestManager's event list whenever Filter_Complete is set, or whenever
 * EventHub raises OnUpdateEventWindow while this object is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using UniLinq;

public class EventListWrap : CustomWrap
{
    private List<QuestInfo> m_ItemInfo;
    private int m_ScrollMinCount = 2;
    private int m_ItemCount = 1;
    private bool m_isFilterComplete;
    /// <summary>
    /// Setting this also reloads and re-sorts the event list, so completed entries appear or
    /// disappear at once.
    /// </summary>
    public bool Filter_Complete
    {
        set 
        {
            m_isFilterComplete = value;
            SetItemInfo(QuestManager.Inst.GetEventList());
        }
        get { return m_isFilterComplete; }
    }

    void OnEnable()
    {
        EventHub.Inst.OnUpdateEventWindow += this.UpdateList;
    }

    void OnDisable()
    {
        EventHub.Inst.OnUpdateEventWindow -= this.UpdateList;
    }

    protected override void Awake()
    {
        base.Awake();

        // Starts with five newly constructed QuestInfo entries, so the wrap has items before a
        // real list is passed in.
        List<QuestInfo> _infoList = new List<QuestInfo>();
        for (int i = 0; i < 5; i++)
        {
            QuestInfo _info = new QuestInfo();
            _infoList.Add(_info);
        }
        SetItemInfo(_infoList);
    }

    protected override void InitItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Rows use non-positive realIndex values, so with one item per row, realIndex 0, -1 and -2
        // map to entries 0, 1 and 2.
        int index = realIndex * -m_ItemCount;
        go.name = index.ToString();
        if (m_ItemInfo == null)
            return;

        if (m_ItemInfo.Count <= index)
        {
            go.GetComponent<EventSlot>().SetOff();
            return;
        }

        go.GetComponent<EventSlot>().SetInfo(m_ItemInfo[index]);
    }

    public void SetItemInfo(List<QuestInfo> _infoArray)
    {
        if (_infoArray == null)
            return;

        m_ItemInfo = SortList(_infoArray);

        // With five entries, MaxIndex is -5, then becomes -4 because 5 divides evenly; that is
        // below -2, so minIndex becomes -5. With one entry, MaxIndex ends at 0 and minIndex is
        // held at -2.
        int MaxIndex = -(m_ItemInfo.Count / m_ItemCount);
        if (m_ItemInfo.Count % m_ItemCount == 0)
        {
            MaxIndex++;
        }

        if (MaxIndex > -m_ScrollMinCount)
            minIndex = -m_ScrollMinCount;
        else
            minIndex = MaxIndex - 1;

        // Scrolling is turned on only when there are more than two entries.
        if (m_ItemInfo.Count > m_ScrollMinCount)
        {
            if (mScroll != null)
                mScroll.enabled = true;
        }
        else
            if (mScroll != null)
                mScroll.enabled = false;

         Reset();
        
    }

    void UpdateList()
    {
        SetItemInfo(QuestManager.Inst.GetEventList());
    }

    //퀘스트 리스트 정렬
    List<QuestInfo> SortList(List<QuestInfo> _list)
    {
        // Keeps ID order within each group: incomplete entries come first, then completed ones
        // unless the filter is on. IDs 1, 2 (done), 3 (done) give 1, 2, 3, or just 1 when
        // filtered.
        List<QuestInfo> Temp = new List<QuestInfo>();
        _list = _list.OrderBy(a => a.ID).ToList();
        
        for (int i = 0; i < _list.Count; i++)
        {
            if (!_list[i].IsComplete)
            {
                Temp.Add(_list[i]);
            }
        }

        if (!m_isFilterComplete)
        {
            for (int i = 0; i < _list.Count; i++)
            {
                if (_list[i].IsComplete)
                {
                    Temp.Add(_list[i]);
                }
            }
        }

        return Temp;
    }
}
