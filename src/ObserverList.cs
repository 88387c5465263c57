/*
 * Builds a vertical list of observer slot rows cloned from a template object and keyed by slot
 * index. As the scroll panel moves, it keeps only a window of rows active. ObserverUI drives it:
 * SetItemCount builds the rows, SetState and SetInfo fill them, and Focus moves a marker and tells
 * ObserverUI which user to show. Lock and Kick send a request and set m_SendPacket. The next
 * OnChangeSlot or OnReactiveSlot event from EventHub clears that flag and ends the loading view,
 * and OnDestroy ends it too if the flag is still set.
 */
using UnityEngine;
using System.Collections.Generic;


public class ObserverList : MonoBehaviour
{
    private const int m_SlotHeight = 72;
    /// <summary>
    /// Number of rows kept active at once; AddItem creates rows beyond this count inactive.
    /// </summary>
    private const int m_SlotCount = 11;
    
    public GameObject m_Obj;
    public Transform m_Focus;

    public UIPanel m_ScrollPanel;
    public Transform m_ScrollTR;
    public Transform m_TR;

    int m_Count = 0;

    Dictionary<int, ObserverListItem> m_ItemList = new Dictionary<int, ObserverListItem>();

    /// <summary>
    /// Starts one slot above zero so the first AddItem places its row at y = 0.
    /// </summary>
    int m_PosY = 72;
    List<GameObject> m_Child = new List<GameObject>();

    /// <summary>
    /// Index of the first active row; rows below it have been scrolled past and deactivated.
    /// </summary>
    int m_hideSlotCount;

    void Start()
    {
        EventHub.Inst.OnChangeSlot += OnChangeSlot;
        EventHub.Inst.OnReactiveSlot += Reactive;
    }



    void Update()
    {
        // Truncating division turns a scroll offset into a row index, e.g. y = 150 gives 150 / 72
        // = 2.
        int nowSlot = (int)(m_ScrollTR.localPosition.y / m_SlotHeight);
        if (m_hideSlotCount < nowSlot)
        {
            // Scrolling down from 0 to 2 deactivates rows 0 and 1 and activates rows 11 and 12, so
            // 11 rows stay active; indices outside the list are skipped.
            for (int i = 0; i < nowSlot - m_hideSlotCount; ++i)
            {
                if ((i + m_hideSlotCount) < 0 || (i + m_hideSlotCount) >= m_Child.Count)
                    continue;
                NGUITools.SetActive(m_Child[i + m_hideSlotCount], false);
            }
            for (int i = 0; i < nowSlot - m_hideSlotCount; ++i)
            {
                if ((i + m_hideSlotCount + m_SlotCount) < 0 || (i + m_hideSlotCount + m_SlotCount) >= m_Child.Count)
                    continue;
                NGUITools.SetActive(m_Child[i + m_hideSlotCount + m_SlotCount], true);
            }
            m_hideSlotCount = nowSlot;
        }
        else if (m_hideSlotCount > nowSlot)
        {
            // Scrolling up reverses this from m_hideSlotCount - 1 downward, e.g. from 2 to 1
            // reactivates row 1 and deactivates row 12.
            for (int i = 0; i < m_hideSlotCount - nowSlot; ++i)
            {
                if ((m_hideSlotCount - i - 1) < 0 || (m_hideSlotCount - i - 1) >= m_Child.Count)
                    continue;
                NGUITools.SetActive(m_Child[m_hideSlotCount - i - 1], true);
            }
            for (int i = 0; i < m_hideSlotCount - nowSlot; ++i)
            {
                if ((m_hideSlotCount - i - 1 + m_SlotCount) < 0 || (m_hideSlotCount - i - 1 + m_SlotCount) >= m_Child.Count)
                    continue;
                NGUITools.SetActive(m_Child[m_hideSlotCount - i - 1 + m_SlotCount], false);
            }
            m_hideSlotCount = nowSlot;
        }
    }

    void OnDestroy()
    {
        EventHub.Inst.OnChangeSlot -= OnChangeSlot;
        EventHub.Inst.OnReactiveSlot -= Reactive;

        if (m_SendPacket)
        {
            CharacterWindowLoading.Inst.EndLoadingImmediately();
        }
    }


    public ObserverUI m_ObserverScript;

    int m_SendSlot = 0;
    bool m_SendPacket = false;
    public void Lock(bool _isLock, int _slot)
    {
        CharacterWindowLoading.Inst.StartLoading_NoImage();
        m_SendPacket = true;
        m_SendSlot = _slot;
        PlayerInfo.Inst.SlotLock_Observer(_isLock, _slot);
    }

    public void Kick(int _slot)
    {
        m_SendPacket = true;
        m_SendSlot = _slot;
        PlayerInfo.Inst.KickUser_Observer(_slot);
    }

    /// <summary>
    /// Type 1 marks the slot Close and types 2 and 3 mark it Open, only for observer entries; slots
    /// with no row are ignored.
    /// </summary>
    void OnChangeSlot(int type, int slotNumber, ENTER_TYPE _enterType)
    {
        if (m_SendPacket)
        {
            CharacterWindowLoading.Inst.EndLoadingImmediately();
            m_SendPacket = false;
        }
        if (_enterType == ENTER_TYPE.OBSERVER)
        {
            if (type == 1)
            {
                if (m_ItemList.ContainsKey(slotNumber))
                {
                    m_ItemList[slotNumber].SetState(SlotState.Close);
                }
            }
            else if (type == 2 || type == 3)
            {
                if (m_ItemList.ContainsKey(slotNumber))
                {
                    m_ItemList[slotNumber].SetState(SlotState.Open);
                }
            }
        }
    }



    /// <summary>
    /// Index i of the list maps to slot i; states past the row count are dropped.
    /// </summary>
    public void SetState(List<SlotState> _list)
    {
        for (int i = 0; i < _list.Count; ++i)
        {
            if (m_ItemList.ContainsKey(i))
            {
                m_ItemList[i].SetState(_list[i]);
            }
        }
    }

    Dictionary<int, UserInfo> m_InfoDic;
    /// <summary>
    /// Every row is emptied first, then rows whose slot key is present get that user. The
    /// dictionary reference is kept so Focus can look up the selected user later.
    /// </summary>
    public void SetInfo(Dictionary<int, UserInfo> _dic)
    {
        m_InfoDic = _dic;

        RemoveEmpty_All();

        foreach (var item in m_ItemList)
        {
            if (m_InfoDic.ContainsKey(item.Key))
            {
                item.Value.SetInfo(m_InfoDic[item.Key]);
            }
            else
            {
                item.Value.Empty();
            }
        }

    }

    /// <summary>
    /// Rebuilding from nothing numbers the rows 0 to _count - 1, then slot 0 is focused.
    /// </summary>
    public void SetItemCount(int _count)
    {
        RemoveAll();

        for (int i = 0; i < _count; ++i)
        {
            AddItem();
        }

        Focus(0);
    }

    public void RemoveAll()
    {
        for (int i = 0; i < m_Child.Count; ++i)
        {
            // Detaching first takes the row out of m_TR at once, since Destroy only finishes at
            // the end of the frame.
            m_Child[i].transform.parent = null;
            Destroy(m_Child[i].gameObject);
        }

        m_Count = 0;
        m_PosY = m_SlotHeight;
        m_ScrollTR.localPosition = Vector3.zero;
        m_ScrollPanel.clipOffset = Vector2.zero;

        m_Child.Clear();
        m_ItemList.Clear();
    }

    public void RemoveEmpty_All()
    {
        foreach (var item in m_ItemList.Values)
        {
            item.Empty();
        }
    }

    public void AddItem()
    {
        // Each row sits one slot height below the last: 0, -72, -144 and so on.
        m_PosY -= m_SlotHeight;

        GameObject clone = Instantiate(m_Obj);
        clone.SetActive(true);
        Transform cloneTR = clone.transform;
        cloneTR.parent = m_TR;
        cloneTR.localScale = Vector3.one;
        cloneTR.localPosition = new Vector3(0, m_PosY);

        m_Child.Add(clone);

        ObserverListItem item = clone.GetComponent<ObserverListItem>();
        item.Empty();
        m_ItemList.Add(m_Count, item);
        item.SetSlotNum(m_Count);
        ++m_Count;

        // The twelfth row onward starts hidden; Update activates it when it scrolls into the
        // window.
        if (m_Count > m_SlotCount)
        {
            clone.SetActive(false);
        }

    }

    /// <summary>
    /// The marker is reparented so it follows the row. A slot with no user, or no info set yet,
    /// clears the character view.
    /// </summary>
    public void Focus(int _slot)
    {
        if (m_ItemList.ContainsKey(_slot))
        {
            m_Focus.parent = m_ItemList[_slot].transform;
            m_Focus.localPosition = Vector3.zero;
        }

        if (m_InfoDic != null && m_InfoDic.ContainsKey(_slot))
        {
            m_ObserverScript.SelectChar(m_InfoDic[_slot]);
        }
        else
        {
            m_ObserverScript.RemoveChar();
        }

    }


    void Reactive()
    {
        if (m_SendPacket)
        {
            m_SendPacket = false;
            CharacterWindowLoading.Inst.EndLoadingImmediately();
        }
    }

}
