using UnityEngine;

/// <summary>
/// The joystick that pops up where a touch is held in the waiting room: its stick follows the
/// finger within a radius and StickPos gives the direction and strength for the camera.
/// </summary>
public class PopJoystic : MonoBehaviour
{
    public Transform m_Base;
    public Transform m_Stick;
    public float m_Radius = 80f;
    /// <summary> Camera speed at full tilt. </summary>
    public float m_Speed = 2f;
    /// <summary> How fast the stick eases back to the centre after release. </summary>
    public float m_ReturnSpeed = 8f;

    /// <summary> A locked joystick neither shows nor moves the camera. </summary>
    [HideInInspector]
    public bool Lock;

    private Vector3 m_Center;
    private Vector3 m_Offset;
    private bool m_isHeld;

    /// <summary> Direction and strength of the stick, zero while it rests. </summary>
    public Vector3 StickPos
    {
        get
        {
            if (Lock)
                return Vector3.zero;
            return m_Offset / m_Radius * m_Speed;
        }
    }

    void Awake()
    {
        Hide();
    }

    /// <summary> Shows the joystick centred on the touch. </summary>
    public void OnPop(Vector3 _pos)
    {
        if (Lock)
            return;
        m_Center = _pos;
        m_Offset = Vector3.zero;
        m_isHeld = true;
        m_Base.localPosition = _pos;
        m_Stick.localPosition = _pos;
        m_Base.gameObject.SetActive(true);
        m_Stick.gameObject.SetActive(true);
    }
    /// <summary> Moves the stick toward the finger, no farther than the radius. </summary>
    public void OnMovePos(Vector3 _pos)
    {
        if (Lock || !m_isHeld)
            return;
        m_Offset = _pos - m_Center;
        float length = m_Offset.magnitude;
        if (length > m_Radius)
            m_Offset = m_Offset * (m_Radius / length);
        m_Stick.localPosition = m_Center + m_Offset;
    }
    /// <summary> Lets the stick go; immediately or easing back to the centre. </summary>
    public void Stop(bool _immediately)
    {
        m_isHeld = false;
        if (_immediately)
            m_Offset = Vector3.zero;
    }
    public void Hide()
    {
        m_Base.gameObject.SetActive(false);
        m_Stick.gameObject.SetActive(false);
    }

    void Update()
    {
        if (m_isHeld || m_Offset == Vector3.zero)
            return;
        m_Offset = Vector3.MoveTowards(m_Offset, Vector3.zero, m_ReturnSpeed * m_Radius * Time.deltaTime);
        m_Stick.localPosition = m_Center + m_Offset;
    }
}
