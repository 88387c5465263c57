/*
 * Keeps an object attached to a target transform by copying its position plus an offset every
 * LateUpdate, so it runs after the target has moved that frame. When rotation is on, the offset
 * and the object's facing turn with the target's yaw, minus a base yaw.
 */
using UnityEngine;

public class FixedItem_Taget : MonoBehaviour
{
    protected Transform m_Taget;
    protected Vector3 m_Pos;
    protected Transform m_TR;

    protected Vector3 temp;

    protected bool m_isInit;
    protected bool m_isRot;

    float tempy;

    /// <summary>
    /// A null _addBipName leaves the base yaw at 0. The default empty string still fetches a
    /// default yaw for the figure.
    /// </summary>
    public void Set(Vector3 _pos, Transform _taget, bool _rot = true, string _addBipName = "", FIGURE _figure = FIGURE.COMMON)
    {
        m_TR = transform;
        m_Taget = _taget;
        m_Pos = _pos;
        temp = Vector3.zero;
        m_isInit = true;
        m_isRot = _rot;
        if (_addBipName != null)
        {
            tempy = ItemManager.Item.GetDefaultRotY(_figure, _addBipName);
        }
        ChangePos();
    }

    /// <summary>
    /// Only swaps the offset. Before the full Set has run, LateUpdate stays idle.
    /// </summary>
    public void Set(Vector3 _pos)
    {
        m_Pos = _pos;
    }

    void LateUpdate()
    {
        if (m_isInit)
        {
            ChangePos();
        }
    }

    void ChangePos()
    {
        if (m_isRot)
        {
            // The offset is rotated about the vertical axis by the target's yaw less the base yaw.
            // For example, a yaw of 90 with a base of 0 turns an offset of (0, 0, 1) into (1, 0,
            // 0).
            Vector3 shit = Quaternion.Euler(0f, m_Taget.rotation.eulerAngles.y - tempy, 0f) * m_Pos;
            temp.x = m_Taget.position.x + shit.x;
            temp.y = m_Taget.position.y + shit.y;
            temp.z = m_Taget.position.z + shit.z;
            m_TR.position = temp;
            m_TR.rotation = Quaternion.Euler(0f, m_Taget.rotation.eulerAngles.y - tempy, 0f);
        }
        //회전안함
        else
        {
            temp.x = m_Taget.position.x + m_Pos.x;
            temp.y = m_Taget.position.y + m_Pos.y;
            temp.z = m_Taget.position.z + m_Pos.z;
            m_TR.position = temp;
        }

    }

}
public class FixedItem_TagetTest : MonoBehaviour
{
    public Transform m_Taget;
    public Vector3 m_Pos;
    protected Transform m_TR;

    protected Vector3 temp;

    public bool m_isInit;
    public bool m_isRot;

    float tempy;

    // Use this for initialization
    void Start()
    {
        m_TR = transform;
        // The base yaw is the target's yaw at Start, so later rotation is measured from that pose.
        // m_Taget must already be assigned when Start runs.
        tempy = m_Taget.rotation.eulerAngles.y;
    }

    public void Set(Vector3 _pos, Transform _taget, bool _rot = true)
    {
        m_TR = transform;
        m_Taget = _taget;
        m_Pos = _pos;
        temp = Vector3.zero;
        m_isInit = true;
        m_isRot = _rot;
        ChangePos();
    }

    public void Set(Vector3 _pos)
    {
        m_Pos = _pos;
    }

    void LateUpdate()
    {
        if (m_isInit)
        {
            ChangePos();
        }
    }

    void ChangePos()
    {
        if (m_isRot)
        {
            Vector3 shit = Quaternion.Euler(0f, m_Taget.rotation.eulerAngles.y - tempy, 0f) * m_Pos;
            temp.x = m_Taget.position.x + shit.x;
            temp.y = m_Taget.position.y + shit.y;
            temp.z = m_Taget.position.z + shit.z;
            m_TR.position = temp;
            m_TR.rotation = Quaternion.Euler(0f, m_Taget.rotation.eulerAngles.y - tempy, 0f);
        }
        //회전안함
        else
        {
            temp.x = m_Taget.position.x + m_Pos.x;
            temp.y = m_Taget.position.y + m_Pos.y;
            temp.z = m_Taget.position.z + m_Pos.z;
            m_TR.position = temp;
        }

    }

}
