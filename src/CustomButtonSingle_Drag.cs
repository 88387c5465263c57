using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A CustomButtonSingle inside a scroll list: a drag that starts on it runs its drag events and is
/// not taken as a tap.
/// </summary>
public class CustomButtonSingle_Drag : CustomButtonSingle
{
    private List<EventDelegate> m_Drag = new List<EventDelegate>();
    private bool m_isDragged;

    public void AddDragEvent(EventDelegate _event)
    {
        m_Drag.Add(_event);
    }

    protected override void OnPress(bool _isPressed)
    {
        if (_isPressed)
            m_isDragged = false;
        base.OnPress(_isPressed);
    }
    protected override void OnClick()
    {
        if (!m_isDragged)
            base.OnClick();
    }
    void OnDrag(Vector2 _delta)
    {
        if (!m_isDragged)
        {
            m_isDragged = true;
            EventDelegate.Execute(m_Drag);
        }
    }
}
