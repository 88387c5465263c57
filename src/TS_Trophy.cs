/*
 * Animates the trophy sprite by stepping a frame index from 0 to 6 every 0.2 s, wrapping to 0, and
 * asking ResourcesFileDefine for each frame's sprite name.
 */
using UnityEngine;

public class TS_Trophy : MonoBehaviour 
{
	int m_Index; //0부터 6	
	float m_Time;

	UISprite m_Sprite;

	void Start()
	{
		m_Index = 0;
		m_Sprite = GetComponent<UISprite>();
		m_Sprite.spriteName = ResourcesFileDefine.InGame_TS_Classic.GetTrophy( m_Index);
	}
		
	void Update () 
	{
		m_Time += Time.deltaTime;
		if(m_Time > 0.2f)
		{
			m_Index++;
			
			if(m_Index > 6)
			{
				m_Index = 0;
			}
            m_Sprite.spriteName = ResourcesFileDefine.InGame_TS_Classic.GetTrophy( m_Index);
			// Resetting to zero discards any time past 0.2 s rather than carrying it over.
			m_Time =0;
		}	
	}
}
