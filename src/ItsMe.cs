/*
 * Bobs this object up and down at local x 0 and z -10, easing linearly between two heights and
 * reversing direction every 0.8 seconds. When the player's TitleCount is above zero, both heights
 * are raised by 83.
 */
using UnityEngine;

public class ItsMe : MonoBehaviour 
{
	Transform m_TR;
	float m_Time = 0f;
	float m_Low = 45;
	float m_High = 65;
	bool m_isUp = true;
	float m_Speed = 0.8f;
	void Start () 
	{
		m_TR = transform;
		if (PlayerInfo.Inst.TitleCount > 0)
        {
            m_Low += 83;
            m_High += 83;
        }
	}
	
	// Update is called once per frame
	void Update () 
	{
		m_Time += Time.deltaTime;
		if (m_isUp == true)
		{
			m_TR.localPosition = new Vector3(0f, Mathf.Lerp(m_Low, m_High, m_Time / m_Speed), -10f);
		}
		else
		{
			m_TR.localPosition = new Vector3(0f, Mathf.Lerp(m_High, m_Low, m_Time / m_Speed), -10f);
		}
		if (m_Time > m_Speed)
		{
			m_isUp = !m_isUp;
			m_Time = 0;
		}
	}
}
