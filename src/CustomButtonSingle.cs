using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A button with its own normal and pressed sprites and separate event lists for a tap, a press,
/// the release after a press, and a press that is dragged away (cancelled).
/// </summary>
public class CustomButtonSingle : MonoBehaviour
{
    public UISprite m_Sprite;

    protected List<EventDelegate> m_Click = new List<EventDelegate>();
    protected List<EventDelegate> m_Press = new List<EventDelegate>();
    protected List<EventDelegate> m_Depress = new List<EventDelegate>();
    protected List<EventDelegate> m_Cancel = new List<EventDelegate>();

    private string m_Normal;
    private string m_Pressed;
    private string m_Disabled;
    protected bool m_isPressed;

    /// <summary> Sprites for the normal and pressed look; _disabled is shown while the collider is off. </summary>
    public void SetSprite(string _normal, string _pressed, string _disabled = null)
    {
        m_Normal = _normal;
        m_Pressed = _pressed;
        m_Disabled = _disabled;
        Show(m_isPressed ? m_Pressed : m_Normal);
    }

    public void AddEvent(EventDelegate _event) { m_Click.Add(_event); }
    public void AddPressEvent(EventDelegate _event) { m_Press.Add(_event); }
    public void AddDepressEvent(EventDelegate _event) { m_Depress.Add(_event); }
    public void AddCancelEvent(EventDelegate _event) { m_Cancel.Add(_event); }

    /// <summary> Forgets every tap event. </summary>
    public void DeleteEvent()
    {
        m_Click.Clear();
    }
    /// <summary> Runs the tap events as a tap would. </summary>
    public void ExecuteEvent()
    {
        EventDelegate.Execute(m_Click);
    }

    protected virtual void OnPress(bool _isPressed)
    {
        m_isPressed = _isPressed;
        Show(_isPressed ? m_Pressed : m_Normal);
        if (_isPressed)
            EventDelegate.Execute(m_Press);
        else
            EventDelegate.Execute(m_Depress);
    }
    protected virtual void OnClick()
    {
        ExecuteEvent();
    }
    protected virtual void OnDragOut()
    {
        if (!m_isPressed)
            return;
        m_isPressed = false;
        Show(m_Normal);
        EventDelegate.Execute(m_Cancel);
    }
    void OnDisable()
    {
        if (m_Disabled != null)
            Show(m_Disabled);
    }

    private void Show(string _sprite)
    {
        if (m_Sprite != null && !string.IsNullOrEmpty(_sprite))
            m_Sprite.spriteName = _sprite;
    }
}
