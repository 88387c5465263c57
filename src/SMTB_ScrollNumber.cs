/*
 * Animates a rolling digit reel built from the child sprites, which are stacked 80 units apart.
 * Each frame moves every sprite 800 units per second, up or down. A sprite that leaves the top or
 * bottom wraps to the other end of the stack and takes the next digit in sequence. When the time
 * runs out, the reel snaps to the requested number and stops.
 */
using UnityEngine;

public class SMTB_ScrollNumber : MonoBehaviour
{
	//=========================================
	// Private..
	//=========================================
	enum PlayType
	{
		STOP,
		UP,
		DOWN,
	}

	Vector3 Vec;
	float DeltaTime;

	//=========================================
	// Private member
	//=========================================
	float m_Time;
	PlayType m_PlayType;

	int m_Number;
	/// <summary>
	/// This is the next digit to paint on a wrapping sprite. Set_Up and Set_Down leave it one step
	/// past the last sprite they lay out.
	/// </summary>
	int m_NowNumber;
	int m_CheckPosY;
	UISprite[] m_NumberSprite;
	Transform[] m_NumberTR;

	void Awake()
	{
		m_NumberSprite =  gameObject.GetComponentsInChildren<UISprite>();
		m_NumberTR = new Transform[m_NumberSprite.Length];
		
		// m_NumberTR must be allocated before this call, since Set_Up fills it.
		Set_Up(0);
	}

	/// <summary>
	/// The current stack is kept and starts moving upward. The target number is only applied once
	/// the time expires.
	/// </summary>
	public void Scroll(float _time, int _number)
	{
		m_Number = _number;
		m_Time = _time;
		m_PlayType = PlayType.UP;
	}

	public void Zero(float _time, int _number)
	{
		m_Number = _number;
		m_Time = _time;
		m_PlayType = PlayType.DOWN;

		// Rebuilds the stack in descending order from m_NowNumber, so the downward reel continues
		// from the digit the upward one would have painted next.
		Set_Down(m_NowNumber);
	}

	void Set_Up(int _num)
	{
		// The value starts at 80 and is reduced before each placement, so sprites sit at 0, -80,
		// -160 with ascending digits. For example, three sprites starting at 8 show 8, 9, 0 and
		// leave m_NowNumber at 1.
		int tmpCheckY = 80;
		m_NowNumber = _num;
		for(int i=0 ; i<m_NumberSprite.Length ; ++i)
		{
			tmpCheckY = tmpCheckY - 80;
			m_NumberSprite[i].spriteName = ResourcesFileDefine.Ingame_SMTB.GetSMTB_BeatBoardString(m_NowNumber);
			m_NumberTR[i] = m_NumberSprite[i].transform;
			m_NumberTR[i].localPosition = new Vector3(0, tmpCheckY, 0);
			
			++m_NowNumber;
			if(m_NowNumber == 10) m_NowNumber = 0;
		}
	}

	void Set_Down(int _num)
	{
		int tmpCheckY = -80;
		m_NowNumber = _num;
		for(int i=0 ; i<m_NumberSprite.Length ; ++i)
		{
			tmpCheckY = tmpCheckY + 80;
			m_NumberSprite[i].spriteName = ResourcesFileDefine.Ingame_SMTB.GetSMTB_BeatBoardString(m_NowNumber);
			m_NumberTR[i] = m_NumberSprite[i].transform;
			m_NumberTR[i].localPosition = new Vector3(0, tmpCheckY, 0);
			
			--m_NowNumber;
			if(m_NowNumber == -1) m_NowNumber = 9;
		}
	}

	void Update()
	{
		if(m_PlayType == PlayType.STOP)
			return;

		DeltaTime = Time.deltaTime;
		
		m_Time -= DeltaTime;
		// On expiry, the reel shows m_Number at y=0 and stops, whichever direction it was moving.
		if(m_Time < 0)
		{
			Set_Up(m_Number);
			m_PlayType = PlayType.STOP;
			return;
		}

		if(m_PlayType == PlayType.UP)
		{
			// 800 units per second equals ten 80-unit digit slots per second.
			Vec = new Vector3(0, 800 * DeltaTime, 0);
			for(int i=0 ; i<m_NumberTR.Length ; ++i)
			{
				m_NumberTR[i].localPosition += Vec;

				// A sprite above 80 moves to 80 below the sprite before it in the array, using the
				// last sprite for index 0. It then takes the next digit.
				if(m_NumberTR[i].localPosition.y > 80)
				{
					if(i==0)
						m_NumberTR[i].localPosition = new Vector3(0, m_NumberTR[m_NumberTR.Length-1].localPosition.y-80, 0);
					else
						m_NumberTR[i].localPosition = new Vector3(0, m_NumberTR[i-1].localPosition.y-80, 0);

					m_NumberSprite[i].spriteName = ResourcesFileDefine.Ingame_SMTB.GetSMTB_BeatBoardString(m_NowNumber);

					if(m_NowNumber == 9)
						m_NowNumber = 0;
					else
						++m_NowNumber;
				}
			}
		}
		else if(m_PlayType == PlayType.DOWN)
		{
			Vec = new Vector3(0, 800 * DeltaTime, 0);
			for(int i=0 ; i<m_NumberTR.Length ; ++i)
			{
				m_NumberTR[i].localPosition -= Vec;

				// This mirrors the upward case: a sprite below -80 moves to 80 above its
				// predecessor and takes the previous digit.
				if(m_NumberTR[i].localPosition.y < -80)
				{
					if(i==0)
						m_NumberTR[i].localPosition = new Vector3(0, m_NumberTR[m_NumberTR.Length-1].localPosition.y+80, 0);
					else
						m_NumberTR[i].localPosition = new Vector3(0, m_NumberTR[i-1].localPosition.y+80, 0);

					m_NumberSprite[i].spriteName = ResourcesFileDefine.Ingame_SMTB.GetSMTB_BeatBoardString(m_NowNumber);

					if(m_NowNumber == 0)
						m_NowNumber = 9;
					else
						--m_NowNumber;
				}
			}
		}
	}
}
