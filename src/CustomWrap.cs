/*
 * Base for NGUI wrap lists that recycle a few child rows over a longer data list. Awake routes
 * each row refresh to the overridable InitItem. Start records the child count and finds the
 * clipping panel. Reset and Reposition return the panel to the top, rebuild the rows and keep the
 * list hidden until it is redrawn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 루프함수로 Ui 연속 스크롤
// 개별적인 wrap 스크립트가 필요
public class CustomWrap : UIWrapContent
{
    protected UIPanel m_Panel;
    protected UIPanel m_Scroll;

    protected int m_ChildCount = 4;

    protected virtual void Awake()
    {
        onInitializeItem += InitItem;
    }

    protected virtual void InitItem(GameObject go, int wrapIndex, int realIndex)
    {
        
    }

    public virtual void Reset()
    {
        // m_Scroll is found lazily, so Reset works even when a subclass never assigned it;
        // GetComponentInParent also checks this object itself.
        if (m_Scroll == null)
            m_Scroll = GetComponentInParent<UIPanel>();

        ReLoad();
        m_Scroll.alpha = 0;

        Invoke("Draw", 0.01f);
    }

    protected virtual void Draw()
    {
        m_Scroll.alpha = 1;
    }

    public void CheckPosition(int _rowCount)
    {
        // Caps how far down the panel can sit at _rowCount rows. With itemSize 100 and rowCount 3,
        // the limit is 300, so a y of 450 becomes 300 and clipOffset.y becomes -300, keeping
        // offset and position opposite.
        int move = itemSize * _rowCount;

        //panel위치 체크
        Vector3 pos = m_Panel.transform.localPosition;
        if (pos.y > move)
        {
            m_Panel.clipOffset = new Vector2(m_Panel.clipOffset.x, -move);
            m_Panel.transform.localPosition = new Vector3(m_Panel.transform.localPosition.x, move, m_Panel.transform.localPosition.z);
        }
    }

    IEnumerator Reposition()
    {
        ReLoad();
        m_Scroll.alpha = 0;

        yield return Yielders.EndOfFrame;
        m_Scroll.alpha = 1;
    }

    protected override void Start()
    {
        base.Start();

        m_ChildCount = transform.childCount;
        FindPanel(transform);
    }

    protected virtual void ReLoad()
    {
        if (m_Panel != null)
        {
            m_Panel.clipOffset = Vector2.zero;
            m_Panel.transform.localPosition = Vector3.zero;
        }

        SortBasedOnScrollMovement();
        WrapContent();

        //자식이 마음대로 이동한걸 보정
        for (int i = 0, imax = mChildren.Count; i < imax; ++i)
        {
            Transform t = mChildren[i];
            UpdateItem(t, i);
        }
    }

    /// <summary>
    /// Refreshes every child's content for the slot it stands in now, without moving the panel.
    /// </summary>
    public void DataUpdate()
    {
        for (int i = 0, imax = mChildren.Count; i < imax; ++i)
            UpdateItem(mChildren[i], i);
    }

    protected void FindPanel(Transform _tr)
    {
        // If no panel is found, the search repeats from the parent until one is found or the root
        // is reached.
        m_Panel = _tr.GetComponentInParent<UIPanel>();

        if (m_Panel == null && _tr.parent != null)
            FindPanel(_tr.parent);
    }
}
