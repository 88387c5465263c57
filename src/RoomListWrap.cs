/*
 * Room list on the CustomWrap base with two rooms per row. SetRoomInfo sorts incoming rooms, sets
 * the scroll range and enables scrolling only above four rooms. InitItem fills each row based on
 * the flags of the row's first room. GetBottom, ScrollUp and ScrollTop read or move the scroll
 * view directly through its transform and clip offset.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoomListWrap : CustomWrap
{
    RoomInfo[] m_RoomInfo;                  // 룸정보 배열

    private Transform m_ScrollTR;
    private UIPanel m_ScrollPanel;

    private int m_SclollMinCount = 4;           //수정안하면 최대 2줄까지만 보임

    protected override void Awake()
    {
        base.Awake();

        // Awake requires a UIScrollView among the parents, since its transform and panel are
        // cached right away.
        mScroll = GetComponentInParent<UIScrollView>();
        m_ScrollTR = mScroll.transform;

        m_ScrollPanel = m_ScrollTR.GetComponent<UIPanel>();

        Transform tr = transform;

        for (int i = 0; i < tr.childCount; ++i)
            mChildren.Add(tr.GetChild(i));
    }

    //칸 하나 보여주기
    public int GetBottom()
    {
        // Turns the scroll offset into a room index two rows further down, at two rooms per row.
        // With itemSize 100 and y 250, the sum is 450, which gives 4 rows and index 8.
        int pos = Mathf.RoundToInt(m_ScrollTR.localPosition.y);
        pos += itemSize * 2;

        return (pos / itemSize) * 2;
    }

    // 리스트가 내려가야 0
    public void ScrollUp()
    {
        Vector3 pos = m_ScrollTR.localPosition;
        // Moves the list one row back toward the top but never past 0: y 150 becomes 50, and y 80
        // becomes 0. The clip offset rises by the same step, capped at 0, so the two stay matched.
        if (pos.y - itemSize > 0)
            m_ScrollTR.localPosition = new Vector3(m_ScrollTR.localPosition.x, m_ScrollTR.localPosition.y - itemSize, m_ScrollTR.localPosition.z);
        else
            m_ScrollTR.localPosition = new Vector3(m_ScrollTR.localPosition.x, 0, m_ScrollTR.localPosition.z);

        Vector2 offSet = m_ScrollPanel.clipOffset;
        if (offSet.y + itemSize < 0)
            m_ScrollPanel.clipOffset = new Vector2(m_ScrollPanel.clipOffset.x, m_ScrollPanel.clipOffset.y + itemSize);
        else
            m_ScrollPanel.clipOffset = new Vector2(m_ScrollPanel.clipOffset.x, 0);
    }

    public void ScrollTop()
    {
        m_ScrollTR.localPosition = new Vector3(m_ScrollTR.localPosition.x, 0, m_ScrollTR.localPosition.z);
        m_ScrollPanel.clipOffset = new Vector2(m_ScrollPanel.clipOffset.x, 0);
    }

    //자식이 리스트 아이템에따라 다른 정보 세팅하게 만들기
    protected override void InitItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Two rooms per row, so realIndex -3 gives id 6, covering rooms 6 and 7.
        int id = realIndex * -2;

        go.name = id.ToString();

        if (m_RoomInfo == null)
            return;

        if (m_RoomInfo.Length <= id)
        {
            go.GetComponent<RoomContainer>().SetOff();
            return;
        }

        // The first room's flags pick the layout. A quick-menu entry fills the row alone, and a
        // meeting-room or rotation-mode entry is paired with the next room. Otherwise both rooms
        // are shown.
        if (id + 1 < m_RoomInfo.Length)
        {
            if (m_RoomInfo[id].m_IsQuickMenu == true)
                go.GetComponent<RoomContainer>().SetQuickMenu();
            else if (m_RoomInfo[id].m_isMeetingRoomMenu == true)
                go.GetComponent<RoomContainer>().SetMeetingRoomMenu(m_RoomInfo[id + 1]);
            else if (m_RoomInfo[id].m_isRotationModeMenu == true)
                go.GetComponent<RoomContainer>().SetRotationModeMenu(m_RoomInfo[id + 1]);
            else
                go.GetComponent<RoomContainer>().SetInfo(m_RoomInfo[id], m_RoomInfo[id + 1]);
        }
        else
        {
            // No second room remains, so the menu layouts get null and the plain layout shows a
            // single room.
            if (m_RoomInfo[id].m_IsQuickMenu == true)
                go.GetComponent<RoomContainer>().SetQuickMenu();
            else if (m_RoomInfo[id].m_isMeetingRoomMenu == true)
                go.GetComponent<RoomContainer>().SetMeetingRoomMenu(null);
            else if (m_RoomInfo[id].m_isRotationModeMenu == true)
                go.GetComponent<RoomContainer>().SetRotationModeMenu(null);
            else
                go.GetComponent<RoomContainer>().SetInfo(m_RoomInfo[id]);
        }
    }

    private RoomInfo[] SortRoomList(RoomInfo[] roomlist)
    {
        List<RoomInfo> SortList = new List<RoomInfo>();

        List<RoomInfo> NoWait = new List<RoomInfo>() { }; //기존 방
        List<RoomInfo> NoSchedule = new List<RoomInfo>() { }; // 일반 방
        List<RoomInfo> Wait = new List<RoomInfo>() { }; // 기존방 대기중
        List<RoomInfo> WaitScheduled = new List<RoomInfo>() { };

        // Every room lands in exactly one bucket, so the result has the input's length. Quick-menu
        // rooms come first in input order. Then come waiting rooms of a scheduled type, waiting
        // NO_SCHEDULED rooms, non-waiting scheduled rooms, and finally non-waiting NO_SCHEDULED
        // rooms.
        for (int i = 0; i < roomlist.Length; i++)
        {
            if (roomlist[i].m_IsQuickMenu == true)
                SortList.Add(roomlist[i]);
            else
            {
                if (roomlist[i].m_WRType != (uint)WAITINGROOM_TYPE.NO_SCHEDULED && roomlist[i].m_isWait)
                    Wait.Add(roomlist[i]);

                else if (roomlist[i].m_WRType == (uint)WAITINGROOM_TYPE.NO_SCHEDULED && roomlist[i].m_isWait)
                    NoSchedule.Add(roomlist[i]);

                else if (roomlist[i].m_WRType != (uint)WAITINGROOM_TYPE.NO_SCHEDULED && !roomlist[i].m_isWait)
                    WaitScheduled.Add(roomlist[i]);

                else
                    NoWait.Add(roomlist[i]);
            }
        }

        SortList.AddRange(Wait);
        SortList.AddRange(NoSchedule);
        SortList.AddRange(WaitScheduled);
        SortList.AddRange(NoWait);

        return SortList.ToArray();
    }

    //인덱스와 자식 순서와 리스트정보를 동기화 시키기
    public void SetRoomInfo(RoomInfo[] _infoArray)
    {
        RoomInfo[] SortList = SortRoomList(_infoArray);

        // SortList is empty only when the input is empty.
        if (SortList.Length == 0) m_RoomInfo = _infoArray;
        else m_RoomInfo = SortList;

        // 7 rooms give -3, which stays as is because 7 is odd, so minIndex is -4 and rows cover
        // ids 0 to 8, with the last switched off. 6 rooms give -2, which is clamped to minIndex
        // -3.
        int count = -(m_RoomInfo.Length / 2);

        //2칸짜리가 끝에 나올경우 2번빼줘야 마지막 버그가 안남으로 하나더 추가해줌... 강제 리스트추가도 있으니
        if (m_RoomInfo.Length % 2 == 0)
            count++;

        //리스트에 최소 -3칸까지만 돌면되서 최대 -3까지 제한함
        if (count > -3)
            minIndex = -3;
        else
            minIndex = count - 1;

        // Nothing is redrawn here; InitItem reads the new array whenever rows are next
        // initialized.
        if (mScroll == null)
            return;

        if (m_RoomInfo.Length > m_SclollMinCount)
        {
            mScroll.enabled = true;
        }
        else
        {
            mScroll.enabled = false;
        }
    }

    //세팅할것만 세팅
    void Set(int count)
    {
        // Unlike InitItem, slot i reads rooms i and i+1 directly and is placed at world height
        // itemSize * i. count must not exceed the number of children or of rooms.
        for(int i=0; i<count; ++i)
        {
            //자식 컨테이너에 정보 전달 
            if (i + 1 < m_RoomInfo.Length)
            {
                if (m_RoomInfo[i].m_IsQuickMenu == true)
                {
                    mChildren[i].GetComponent<RoomContainer>().SetQuickMenu();
                }
                else if (m_RoomInfo[i].m_isMeetingRoomMenu == true)
                {
                    mChildren[i].GetComponent<RoomContainer>().SetMeetingRoomMenu(m_RoomInfo[i + 1]);
                }
                else if (m_RoomInfo[i].m_isRotationModeMenu == true)
                {
                    mChildren[i].GetComponent<RoomContainer>().SetRotationModeMenu(m_RoomInfo[i + 1]);
                }
                else
                {
                    mChildren[i].GetComponent<RoomContainer>().SetInfo(m_RoomInfo[i], m_RoomInfo[i + 1]);
                }
            }
            else
            {
                if (m_RoomInfo[i].m_IsQuickMenu == true)
                {
                    mChildren[i].GetComponent<RoomContainer>().SetQuickMenu();
                }
                else if (m_RoomInfo[i].m_isMeetingRoomMenu == true)
                {
                    mChildren[i].GetComponent<RoomContainer>().SetMeetingRoomMenu(null);
                }
                else if (m_RoomInfo[i].m_isRotationModeMenu == true)
                {
                    mChildren[i].GetComponent<RoomContainer>().SetRotationModeMenu(null);
                }
                else
                {
                    mChildren[i].GetComponent<RoomContainer>().SetInfo(m_RoomInfo[i]);
                }
            }

            //본인의 자식들 위치
            mChildren[i].position = new Vector3(0, itemSize * i, 0);
        }

        // Slots from count up to the child count recorded in Start are switched off before Reset
        // redraws.
        for (int i = count; i < m_ChildCount; ++i)
        {
            mChildren[i].GetComponent<RoomContainer>().SetOff();
        }

        Reset();
    }
}
