/*
 * Ranks and lays out one team's score rows. SetUserInfo maps slot numbers to TS_Score_Slot rows
 * and deactivates unused rows. RecvScore_TS pushes each incoming score into its row, then
 * CheckRank sorts by score, assigns ranks with ties and stacks rows 36 units apart from y 265.
 * CheckRank also has the character manager reorder characters to match. Disconnect drops a row,
 * and once no rows remain it ends the game once through the mode's manager.
 */
using UnityEngine;
using System.Collections.Generic;
using UniLinq;

public class TS_Score_Team : MonoBehaviour 
{
	public TS_Score_Slot[] Slot;
	
	//옵저버
	public Score_Observer m_ObserverSlot;
	private bool m_isObserver;

	Dictionary<int, TS_Score_Slot> m_SlotScore = new Dictionary<int, TS_Score_Slot>();

	private CharManager_Classic_TS m_CharManager_Classic;
	private CharManager_Bubble_TS m_CharManager_Bubble;

	void Start()
	{
		m_GameMode = SceneManager.GameMode;
		int[] bubbleDisconnectArray;
		int[] disconnectArray;

		switch(m_GameMode)
		{
		case GAMEMODE.TEAM_BUBBLE:
		case GAMEMODE.ROTATION_TEAM_BUBBLE:
			// Slots already listed in the character manager's DisconnectArray are removed here,
			// before the live OnDisconnectUser event is subscribed.
			m_CharManager_Bubble = FindObjectOfType<CharManager_Bubble_TS>();
			if(m_CharManager_Bubble != null)
			{
				bubbleDisconnectArray = m_CharManager_Bubble.DisconnectArray;
				for(int i=0; i < bubbleDisconnectArray.Length; i++)
				{
					Disconnect(bubbleDisconnectArray[i]);
				}
			}
			break;
		case GAMEMODE.TEAM_CLASSIC:
		case GAMEMODE.ROTATION_TEAM_CLASSIC:			
			m_CharManager_Classic = FindObjectOfType<CharManager_Classic_TS>();
			if(m_CharManager_Classic != null)
			{
				disconnectArray = m_CharManager_Classic.DisconnectArray; 
				for(int i=0; i < disconnectArray.Length; i++)
					Disconnect(disconnectArray[i]);
			}
			break;
		}




		EventHub.Inst.OnRecvScore_TS += RecvScore_TS;
		EventHub.Inst.OnDisconnectUser += Disconnect;

		//옵저버
		if(m_ObserverSlot != null)
		{
			m_isObserver = PlayerInfo.Inst.IsObserver;
			if(m_isObserver)
			{
				m_ObserverSlot.gameObject.SetActive (true);
			}	
		}
	}

	//유저가 Exit했을 경우 불림, NetworkConnecter에서 불림.
	void Disconnect(int _slotNum)
	{
		if(m_SlotScore.ContainsKey(_slotNum))
		{
			// The row is pushed far above view rather than deactivated, and it leaves the map so
			// later ranking and scoring skip it.
			m_SlotScore[_slotNum].transform.localPosition = new Vector3(0.0f, 5000000.0f, 0.0f);
			m_SlotScore.Remove(_slotNum);
			CheckRank(false);
		}

		// This check runs even for an unknown slot number. m_endGame makes the end-of-game action
		// happen at most once. In modes with neither a bubble manager nor a listed classic mode,
		// nothing is called, but the flag is still set.
		if(m_SlotScore.Count == 0 && m_endGame == false)
		{
			if(BubbleManager.Inst == null)
			{
				switch(m_GameMode)
				{
				case GAMEMODE.FAMBOMB_CLASSIC:
				case GAMEMODE.BOMB_CLASSIC:
				case GAMEMODE.ROTATION_BOMB_CLASSIC:
					FindObjectOfType<InGameManager_BombClassic>().ForcedTermination();
					break;
				case GAMEMODE.TEAM_CLASSIC	:
				case GAMEMODE.ROTATION_TEAM_CLASSIC:
					FindObjectOfType<InGameManager_Classic_TS>().ForcedTermination ();
					break;
				}
			}
			else
			{
				BubbleManager.Inst.AllStopBubbleMode();
			}

			m_endGame = true;
		}
	}

	void OnDestroy()
	{
		EventHub.Inst.OnRecvScore_TS -= RecvScore_TS;
		EventHub.Inst.OnDisconnectUser -= Disconnect;
	}
		
	GAMEMODE m_GameMode;
	bool m_endGame = false;
	
	void RecvScore_TS(bool _isComplete, int _count, uint[] _mission, uint[] _score, byte[] _slot, MISSION_JUDGE[] _judge , uint[] _combo, bool[] _isOut, bool[] _isJudged)
	{
		for(int i = 0; i < _count; i++)
		{
			// Slot numbers not in this team's map, whether from another team or already removed,
			// are ignored.
			if(m_SlotScore.ContainsKey(_slot[i]))
			{
				m_SlotScore[_slot[i]].SetScore(_score[i], _isOut[i], _isJudged[i]);
			}
		}
		CheckRank(_isComplete);
	}
	
	void CheckRank(bool _isComplete)
	{
		//소팅은 옵저버를 위해.
		m_SlotScore = m_SlotScore.OrderByDescending(x => x.Value.Score).ToDictionary(x => x.Key, x => x.Value);

		//라운드 결과 표시
		if(_isComplete ==true)
		{
			// Rank rises by one only when the score drops, so ties share a rank. For example, 500,
			// 500, 300 gives 1, 1, 2.
			int rank = 1;
			uint score = 0;
			// Row height starts at 265 and falls 36 per row (265, 229, 193 and so on). The
			// observer row goes at the height after the last row.
			float diff = 265;
			int preRankIndex =0;

			Dictionary<int, TS_Score_Slot>.ValueCollection iter = m_SlotScore.Values;
			foreach(TS_Score_Slot SingleSlot in iter)
			{
				if(score > SingleSlot.Score)
				{
					rank++;
				}
				score = SingleSlot.Score;
				SingleSlot.SetRank( rank, diff);
				
				if(m_CharManager_Classic)				
				{
					// preRankIndex is the row's place in sorted order, and the character manager
					// moves that slot's character to it.
					m_CharManager_Classic.SetPosToSlot(preRankIndex, SingleSlot.m_Slot);
				}
				else if(m_CharManager_Bubble)
				{
					m_CharManager_Bubble.SetPosToSlot(preRankIndex, SingleSlot.m_Slot);
				}


				diff -= 36.0f;
				preRankIndex++;
			}
			//옵저버
			if(m_isObserver)
			{
				m_ObserverSlot.SetPos(diff);
			}
			
		}
		//라운드 중간
		else 
		{			
			// Mid-round, surviving players are listed first and out players continue below them.
			// Each group is ranked from 1 separately, and only survivors' characters are
			// repositioned.
			m_Out.Clear();
			m_Survival.Clear();
			
			Dictionary<int, TS_Score_Slot>.ValueCollection iter = m_SlotScore.Values;
			foreach(TS_Score_Slot SingleSlot in iter)
			{
				if(SingleSlot.Out == true)
				{
					m_Out.Add(SingleSlot);
				}
				else
				{
					m_Survival.Add(SingleSlot);
				}
			}

			
			int rank = 1;
			uint score = 0;
			float diff = 265;

			for(int i=0; i < m_Survival.Count; i++)
			{
				if(score > m_Survival[i].Score)
				{
					rank++;
				}
				score = m_Survival[i].Score;

				
				m_Survival[i].SetRank (rank, diff);
				if(m_CharManager_Classic)				
				{
					m_CharManager_Classic.SetPosToSlot(i, m_Survival[i].m_Slot);
				}
				else if(m_CharManager_Bubble)
				{
					m_CharManager_Bubble.SetPosToSlot(i, m_Survival[i].m_Slot);
				}
				
				diff -= 36.0f;
			}
			
			rank = 1;
			score = 0;
			for(int i=0; i < m_Out.Count; i++)
			{
				if(score > m_Out[i].Score)
				{
					rank++;
				}
				score = m_Out[i].Score;
				
				m_Out[i].SetRank (rank, diff);		
				diff -= 36.0f;
			}
			//옵저버
			if(m_isObserver)
			{
				m_ObserverSlot.SetPos(diff);
			}
		}
	}
	List<TS_Score_Slot> m_Out = new List<TS_Score_Slot>();
	List<TS_Score_Slot> m_Survival = new List<TS_Score_Slot>();
	
	//InGameManager에서 씬이 넘어가며 유저 정보 생성시 불려짐.
	public void SetUserInfo( List<UserInfo> _info)
	{		
		int i=0;
		for(int count = 0; count<_info.Count; count++)
		{
			Slot[count].SetUser(_info[count]);
			if(m_SlotScore.ContainsKey(_info[count].m_SlotNum))
			{
				// A duplicate slot number is logged and not mapped, though the row has already had
				// SetUser applied.
				Debug.LogError(string.Format("TS_Score_Team.SetUserInfo(List<UserInfo> _info), NickName{0}, m_SlotNum{1}", _info[count].NickName, _info[count].m_SlotNum));
			}
			else
			{
				m_SlotScore.Add(_info[count].m_SlotNum, Slot[count]);
			}
			i++;		
		}
		
		// Here i equals _info.Count, so every row past the users is deactivated. Slot must hold at
		// least _info.Count entries.
		for(int j=i; j<Slot.Length ; j++)
		{
			NGUITools.SetActive(Slot[j].gameObject, false);
		}
		
		//옵저버
		if(m_isObserver)
		{
			// This takes effect only when Start has already set m_isObserver.
			CheckRank(true);
		}
	}
	
	public int[] GetUserSlotList()
	{
		// Keys come out in the map's current order, which is score order after the last CheckRank.
		int[] keys = new int[m_SlotScore.Count];
		Dictionary<int, TS_Score_Slot>.Enumerator iter = m_SlotScore.GetEnumerator();
		int count = 0;
		while(iter.MoveNext())
		{
			keys[count++] = iter.Current.Key;
		}
		return keys;
	}

	public int GetCrazyCount()
	{
		Dictionary<int, TS_Score_Slot>.Enumerator iter = m_SlotScore.GetEnumerator();
		int count = 0;
		while(iter.MoveNext())
		{
			count+= iter.Current.Value.GetCrazyCount();
		}
		return count;
	}

	public uint GetTeamScore()
	{
		uint score = 0;
		for(int i=0; i < Slot.Length; i++)
		{
			// This sums every entry in Slot, including deactivated rows and rows removed from the
			// map.
			score += Slot[i].Score;
		}
		return score;
	}
}
