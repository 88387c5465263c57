/*
 * Mail list on the CustomWrap base with one mail per row. It is redrawn only while the mail UI is
 * open and this object is active. Its reload skips the base per-row refresh and the alpha hiding.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MailListWrap : CustomWrap
{
    List<MailItemInfo> m_ItemInfoList;

    private int m_ScrollMinCount = 4;
    
    protected override void Awake()
    {
        base.Awake();
        m_Scroll = GetComponent<UIPanel>();
    }

    //자식이 리스트 아이템에따라 다른 정보 세팅하게 만들기
    protected override void InitItem(GameObject go, int wrapIndex, int realIndex)
    {
        //realIndex값이 -2 가되면 제일 밑에 두칸 추가한걸로 인시
        //itemIndex가 realIndex값 순서
        //wrapIndex가 자식의 인덱스 순서인듯함
        int id = -realIndex;

        if (m_ItemInfoList == null)
            return;

        // id is the negated realIndex, so the row at realIndex -3 shows mail 3; rows beyond the
        // list are disabled.
        if (m_ItemInfoList.Count <= id)
        {
            go.GetComponent<MailItem>().DisableItem();
            return;
        }

        if (id < m_ItemInfoList.Count)
        {
            var Item = go.GetComponent<MailItem>();
            Item.Init(m_ItemInfoList[id]);
        }
    }

    public void SetItemInfo(List<MailItemInfo> _infoList)
    {
        m_ItemInfoList = _infoList;
        // minIndex is 1 - Count but never above -4. With 2 mails the result is -1, clamped to -4,
        // so five rows exist and ids 2 to 4 are disabled. With 10 mails it is -9, covering ids 0
        // to 9.
        int count = -m_ItemInfoList.Count;
        ++count;

        if (count > -m_ScrollMinCount)
            minIndex = -m_ScrollMinCount;
        else
            minIndex = count;

        if (mScroll == null)
            return;
        if (m_ItemInfoList.Count > m_ScrollMinCount)
            mScroll.enabled = true;
        else
            mScroll.enabled = false;

        Reset();
    }

    public override void Reset()
    {
        // StartCoroutine fails on an inactive object, and the coroutine waits until the end of the
        // frame before ReLoad.
        if (MailManager.Inst.MailUIActive && NGUITools.GetActive(this))
            StartCoroutine(Redraw());
    }

    IEnumerator Redraw()
    {
        yield return Yielders.EndOfFrame;
        ReLoad();
    }

    protected override void ReLoad()
    {
        if (m_Panel != null)
        {
            m_Panel.clipOffset = Vector2.zero;
            m_Panel.transform.localPosition = Vector3.zero;
        }

        SortBasedOnScrollMovement();
        WrapContent();
    }

    public void SetItemInfo(long _uniqueID)
    {
        var items = GetComponentsInChildren<MailItem>();
        foreach (var item in items)
        {
            if (item.GetItem(_uniqueID))
                break;
        }
    }
}
