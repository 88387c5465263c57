/*
 * Keeps this object above a character. SetChar places it at the target's position, raised by this
 * object's starting height. LateUpdate then copies only the target's x and z whenever they change,
 * so that height stays fixed.
 */
using UnityEngine;

public class EffectItem_Pos : MonoBehaviour {
    public Transform m_Taget;
    public Transform m_TR;
    Vector3 m_Vector;
    Quaternion m_Quaternion;
	// Use this for initialization
	void Awake () {
        m_TR = transform;
        m_Quaternion = m_TR.rotation;
        m_Vector = m_TR.position;
	}
    public void SetChar(Transform _tagetTR)
    {
        m_Taget = _tagetTR;
        m_Vector = new Vector3(_tagetTR.position.x, _tagetTR.position.y + m_Vector.y, _tagetTR.position.z);
        m_TR.position = m_Vector;
    }
	void LateUpdate () {
        if (m_Vector.x != m_Taget.position.x || m_Vector.z != m_Taget.position.z)
        {
            m_Vector.x = m_Taget.position.x;
            m_Vector.z = m_Taget.position.z;
            m_TR.position = m_Vector;
        }
	}
}
