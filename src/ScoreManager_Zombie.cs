/*
 * Runs the zombie-mode scoreboard. Start builds up to six score panels from the character
 * manager's users, and UpdateScore ranks them by m_ZombieModeScore in place of the classic score.
 * TopCheck then drives the spotlight and the top-user move during dance time, and raises ChangeTop
 * when the leader changes.
 */
using UnityEngine;
using System;
using UniLinq;

public class ScoreManager_Zombie : ScoreManager_Classic
{
	protected override void Start()
	{ 
		m_GameMode = SceneManager.GameMode;
		EventHub.Inst.OnDisconnectUser += Disconnect;
		EventHub.Inst.OnRecvScore += ChangeScore;
		CharManager_Ingame charManager = FindObjectOfType<CharManager_Ingame>();
		for (int i = 0; i < charManager.DisconnectArray.Length; i++)
			Disconnect(charManager.DisconnectArray[i]);
		// Pending disconnects are applied once, then the array is cleared so they are not
		// replayed.
		charManager.DisconnectArray = null;
		UserInfo[] UserArray = charManager.GetUserInfo();
		// Starts as the lowest slot number among the users.
		m_TopSlot = UserArray[0].m_SlotNum;

		for (int i = 0; i < UserArray.Length; i++)
		{
			if (m_TopSlot > UserArray[i].m_SlotNum)
				m_TopSlot = UserArray[i].m_SlotNum;
		}

		Transform scoreTr = this.transform;
		m_Score = new Transform[6];
		m_ScoreScript = new Score_Classic[6];
		for (int i = 0; i < 6; i++)
		{
			m_Score[i] = scoreTr.GetChild(i);
			m_ScoreScript[i] = m_Score[i].GetComponent<Score_Classic>();
		}
		for (int i = 0; i < 6; i++)
		{
			// Panels beyond the user count are deactivated, and a repeated slot keeps only its
			// first panel.
			if (i < UserArray.Length)
			{
				if (m_SlotScore.ContainsKey(UserArray[i].m_SlotNum) == false)
				{
					m_ScoreScript[i].SetInfo(UserArray[i]);
					m_SlotScore.Add(UserArray[i].m_SlotNum, m_ScoreScript[i]);
					m_ScoreSorting.Add(m_ScoreScript[i]);
				}
			}
			else
			{
				NGUITools.SetActive(m_Score[i].gameObject, false);
			}
		}

		// Row heights 326, 290, 254 down to 110, spaced 36 apart, one for each of seven positions.
		int value = 326;
		for (int i = 0; i < 7; i++)
		{
			m_VecY[i] = value;
			value -= 36;
		}

		m_ScoreSorting = m_ScoreSorting.OrderBy(x => x.m_Slot).ToList();
		m_UserCount = UserArray.Length;

		UpdatePos();
	}

	protected override void TopCheck()
	{
		UpdateScore();

		int value = m_ScoreSorting[0].m_Slot;
		SpotlightManager.Inst.SetTopUserSlot(value);
		switch (CustomFunction.GetModeType(m_GameMode))
		{
			case GAMEMODE_TYPE.BUBBLE:
				if (BubbleManager.Inst.IsDanceTime)
				{
					EventHub.MoveTop(value, false);
					SpotlightManager.Inst.SetSpotlightUserSlot(value);
					SpotlightManager.Inst.OnSpotLight();
				}
				break;
		}

		if (m_TopSlot != value)
		{
			EventHub.ChangeTop(m_TopSlot, value);
			m_TopSlot = value;
		}
	}

	protected override void UpdateScore()
	{

		m_ScoreSorting.Sort(ScoreOrderByDescending);

		int Rank = 0;
		uint _testScore = uint.MaxValue;
		for (int i = 0; i < m_UserCount; i++)
		{
			// Dense ranking over descending scores: 500, 500, 300 gives ranks 1, 1, 2, so equal
			// scores share a rank.
			if (_testScore > m_ScoreSorting[i].m_ZombieModeScore)
			{
				Rank++;
				_testScore = m_ScoreSorting[i].m_ZombieModeScore;
			}

			m_ScoreSorting[i].Rank = Rank;
		}
	}

	// 내림차순 점수정렬
	protected override int ScoreOrderByDescending(Score_Classic x, Score_Classic y)
	{
		// Compares y to x, so higher scores sort first.
		return ((y.m_ZombieModeScore).CompareTo(x.m_ZombieModeScore));
	}
}
