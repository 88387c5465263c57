using UnityEngine;

/// <summary>
/// What the waiting-room camera follows for an observer, who has no character: a point that the
/// stick walks left and right, kept inside the walking zone.
/// </summary>
public class ObserverTaget : MonoBehaviour
{
    const float SPEED = 3f;

    Transform m_TR;
    float m_MinX = float.MinValue;
    float m_MaxX = float.MaxValue;

    void Start()
    {
        m_TR = transform;
        GameObject zone = GameObject.FindWithTag("Walking Zone");
        if (zone != null)
        {
            BoxCollider coll = zone.GetComponent<BoxCollider>();
            Vector3 center = zone.transform.position;
            if (coll != null)
            {
                m_MaxX = center.x + coll.size.x / 2 + coll.center.x;
                m_MinX = center.x - coll.size.x / 2 + coll.center.x;
            }
            m_TR.position = new Vector3(center.x, m_TR.position.y, m_TR.position.z);
        }
    }

    void Update()
    {
        Vector3 stickPos = Vector3.zero;
        if (Joystick.inst != null)
        {
            stickPos = Joystick.inst.StickPos;
        }
        if (UIRestore.inst != null && stickPos == Vector3.zero)
        {
            stickPos = UIRestore.inst.GetStickPos();
        }
        if (stickPos.x == 0f)
        {
            return;
        }
        float x = Mathf.Clamp(m_TR.position.x + stickPos.x * SPEED * Time.deltaTime, m_MinX, m_MaxX);
        m_TR.position = new Vector3(x, m_TR.position.y, m_TR.position.z);
    }
}
