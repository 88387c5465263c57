/*
 * Each LateUpdate, moves the object to follow one transform's x and z and a second transform's
 * height, with a fixed offset applied.
 */
using UnityEngine;

public class FixedItem_Ingame : MonoBehaviour
{
    Transform m_Taget;
    Transform m_Taget_Y;
    Vector3 m_Pos;
    Transform m_TR;

    Vector3 temp;

    bool m_isInit;

    public void Set(Vector3 _pos, Transform _taget, Transform _tagetY)
    {
        m_TR = transform;
        m_Taget = _taget;
        m_Taget_Y = _tagetY;
        m_Pos = _pos;
        temp = new Vector3(0f, _pos.y, 0f);
        m_isInit = true;
    }

    void LateUpdate()
    {
        if (m_isInit)
        {
            // The x and z offsets are subtracted, while y is added to the second target's height.
            // For example, a target at (10, 0, 5), a height target at y 4 and an offset of (1, 2,
            // 3) give (9, 6, 2).
            temp.x = m_Taget.position.x - m_Pos.x;
            temp.y = m_Taget_Y.position.y + m_Pos.y;
            temp.z = m_Taget.position.z - m_Pos.z;
            m_TR.position = temp;
        }
    }
}
