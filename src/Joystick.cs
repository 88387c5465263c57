using UnityEngine;

/// <summary>
/// The on-screen stick of the waiting room. Pressing and dragging it gives StickPos, the drag
/// direction scaled to 1 at the stick's radius; releasing it, locking it or cancelling the touch
/// (an emotion starts) brings it back to zero.
/// </summary>
public class Joystick : MonoBehaviour
{
    public static Joystick inst { get; private set; }

    public Transform m_Stick;
    public float m_Radius = 60f;

    bool m_Lock = false;
    bool m_isPress = false;
    Vector2 m_Drag = Vector2.zero;

    public Vector3 StickPos { get; private set; }

    void Awake()
    {
        inst = this;
        StickPos = Vector3.zero;
    }

    void OnDestroy()
    {
        if (inst == this)
        {
            inst = null;
        }
    }

    public bool Lock
    {
        get { return m_Lock; }
        set
        {
            m_Lock = value;
            if (m_Lock)
            {
                ResetStick();
            }
        }
    }

    void OnPress(bool _isPressed)
    {
        if (m_Lock)
        {
            return;
        }
        m_isPress = _isPressed;
        if (!_isPressed)
        {
            ResetStick();
        }
    }

    void OnDrag(Vector2 _delta)
    {
        if (m_Lock || !m_isPress)
        {
            return;
        }
        m_Drag += _delta;
        if (m_Drag.magnitude > m_Radius)
        {
            m_Drag = m_Drag.normalized * m_Radius;
        }
        StickPos = new Vector3(m_Drag.x / m_Radius, m_Drag.y / m_Radius, 0f);
        if (m_Stick != null)
        {
            m_Stick.localPosition = new Vector3(m_Drag.x, m_Drag.y, 0f);
        }
    }

    /// <summary>
    /// Drops the current touch. An up or down emotion keeps the press, so the stick works again
    /// as soon as the player drags.
    /// </summary>
    public void CancelTouch(bool isUpDownEmotion)
    {
        if (!isUpDownEmotion)
        {
            m_isPress = false;
        }
        ResetStick();
    }

    void ResetStick()
    {
        m_Drag = Vector2.zero;
        StickPos = Vector3.zero;
        if (m_Stick != null)
        {
            m_Stick.localPosition = Vector3.zero;
        }
    }
}
