/*
 * Keeps the scoreboard for up to three teams, one SMTB_ScoreSlot each in TeamSlot (index 0 is A, 1
 * is B, 2 is C). Init assigns up to two users per team, and score events feed RecvScore. Every
 * change reorders m_ScoreSorting in UpdatePos, which assigns shared ranks and stacks the rows 72
 * units apart. EmptySlot drops a team that has lost all its users from the sort list, and the
 * second such call ends the match. Winner queries read each slot's Rank, and SetResult groups the
 * final result rows by team.
 */
using UnityEngine;
using System.Collections.Generic;
using UniLinq;

public class SMTB_Score : MonoBehaviour {
	public bool m_isRecvResult;
	public SMTB_ScoreSlot[] TeamSlot;
	public ResultSlot[] m_TeamA;
	public ResultSlot[] m_TeamB;
	public ResultSlot[] m_TeamC;
	/// <summary>
	/// Holds only the slots still in play. UpdatePos re-sorts and ranks just these, so an emptied
	/// slot keeps Rank 99.
	/// </summary>
	List<SMTB_ScoreSlot> m_ScoreSorting = new List<SMTB_ScoreSlot>();
	public Score_Observer m_Observer;
	bool m_isObserver = false;
	/// <summary>
	/// Counts EmptySlot calls; reaching 2 stops the game.
	/// </summary>
	int m_EmptyTeamCount;

	void Awake() {
		m_ScoreSorting.Add (TeamSlot[0]);
		m_ScoreSorting.Add (TeamSlot[1]);
		m_ScoreSorting.Add (TeamSlot[2]);

		EventHub.Inst.OnRecvScoreBoardData_SMTB += RecvScore;

		switch (Helper.CurrentGameMode) {
			case GAMEMODE.SHOWMETHEBEAT_BUBBLE:
			case GAMEMODE.ROTATION_SMTB_BUBBLE:
				GetComponent<UIPanel>().depth = 1;
				break;
		}

		m_isObserver = PlayerInfo.Inst.IsObserver;
		if (m_isObserver) {
			m_Observer.gameObject.SetActive(true);
		}
	}

	void OnDestroy() {
		EventHub.Inst.OnRecvScoreBoardData_SMTB -= RecvScore;
	}

	public void Init(UserInfo[] _user) {
		UserInfo user1 = null;
		UserInfo user2 = null;

		// Takes the first two team A users in array order; any further team A users are not shown.
		for (int i = 0; i < _user.Length; i++) {
			if (_user[i].m_Team == TEAM.TEAM_A) {
				if (user1 == null) {
					user1 = _user [i];
				} else {
					user2 = _user [i];
					break;
				}
			}
		}

		if (user1 == null && user2 == null) {
			EmptySlot (TEAM.TEAM_A);
		} else {
			TeamSlot[0].SetInfo (user1, user2);
		}

		user1 = null;
		user2 = null;

		for (int i = 0; i < _user.Length; i++) {
			if (_user[i].m_Team == TEAM.TEAM_B) {
				if (user1 == null) {
					user1 = _user [i];
				} else {
					user2 = _user [i];
					break;
				}
			}
		}

		if (user1 == null && user2 == null) {
			EmptySlot (TEAM.TEAM_B);
		} else {
			TeamSlot[1].SetInfo (user1, user2);
		}

		user1 = null;
		user2 = null;

		for (int i = 0; i < _user.Length; i++) {
			if (_user[i].m_Team == TEAM.TEAM_C) {
				if (user1 == null) {
					user1 = _user [i];
				} else {
					user2 = _user [i];
					break;
				}
			}
		}

		if (user1 == null && user2 == null) {
			EmptySlot (TEAM.TEAM_C);
		} else {
			TeamSlot[2].SetInfo (user1, user2);
		}

		CameraCtrl_SMTB cameraCtrl = GameObject.FindObjectOfType<CameraCtrl_SMTB>();
		// More than four users is taken to mean that three teams are playing.
		if (_user.Length > 4) {
			cameraCtrl.SetTeamCount (3);
		}else {
			cameraCtrl.SetTeamCount (2);
		}
	}

	/// <summary>
	/// Returns the user slots of the first team with rank 1, leaving out a slot of -1 (a missing or
	/// disconnected user). If both slots are -1 the result is { -1 }, and it is null when no team
	/// has rank 1.
	/// </summary>
	public int[] GetWinnerSlot() {
		if (TeamSlot[0].Rank == 1) {
			return (TeamSlot[0].m_User1Slot != -1 && TeamSlot[0].m_User2Slot != -1) ? new int[] { TeamSlot[0].m_User1Slot, TeamSlot[0].m_User2Slot } : ((TeamSlot[0].m_User1Slot != -1)? new int[] { TeamSlot[0].m_User1Slot }:new int[] { TeamSlot[0].m_User2Slot });
		} else if (TeamSlot[1].Rank == 1) {
			return (TeamSlot[1].m_User1Slot != -1 && TeamSlot[1].m_User2Slot != -1) ? new int[] { TeamSlot[1].m_User1Slot, TeamSlot[1].m_User2Slot } : ((TeamSlot[1].m_User1Slot != -1)? new int[] { TeamSlot[1].m_User1Slot }:new int[] { TeamSlot[1].m_User2Slot });
		} else if (TeamSlot[2].Rank == 1) {
			return (TeamSlot[2].m_User1Slot != -1 && TeamSlot[2].m_User2Slot != -1) ? new int[] { TeamSlot[2].m_User1Slot, TeamSlot[2].m_User2Slot } : ((TeamSlot[2].m_User1Slot != -1)? new int[] { TeamSlot[2].m_User1Slot }:new int[] { TeamSlot[2].m_User2Slot });
		}
		return null;
	}

	/// <summary>
	/// Does the same lookup but returns both slots as they are, -1 included.
	/// </summary>
	public int[] GetWinnerSlot2() {
		if (TeamSlot[0].Rank == 1) {
			return new int[] { TeamSlot[0].m_User1Slot, TeamSlot[0].m_User2Slot };
		} 
		if (TeamSlot[1].Rank == 1) {
			return new int[] { TeamSlot[1].m_User1Slot, TeamSlot[1].m_User2Slot };
		} 
		if (TeamSlot[2].Rank == 1) {
			return new int[] { TeamSlot[2].m_User1Slot, TeamSlot[2].m_User2Slot };
		} 
		return null;
	}

	public Dictionary<TEAM, int> GetTeamRank() {
		Dictionary<TEAM, int> result = new Dictionary<TEAM, int>();
		result.Add (TEAM.TEAM_A, TeamSlot[0].Rank);
		result.Add (TEAM.TEAM_B, TeamSlot[1].Rank);
		result.Add (TEAM.TEAM_C, TeamSlot[2].Rank);
		return result;
	}

	/// <summary>
	/// When neither A nor B has rank 1, C is returned without checking its rank.
	/// </summary>
	public TEAM GetWinnerTeam() {
		if (TeamSlot[0].Rank == 1) {
			return TEAM.TEAM_A;
		} else if (TeamSlot[1].Rank == 1) {
			return TEAM.TEAM_B;
		}
		return TEAM.TEAM_C;
	}

	public int TopTeamBeat() {
		for (int i = 0; i < m_ScoreSorting.Count; i++) {
			if (m_ScoreSorting [i].Rank == 1) {
				return m_ScoreSorting [i].m_NowBeat;
			}
		}
		return 0;
	}

	public void RecvScore(int teamAScore, int teamBScore, int teamCScore, int teamABeat, int teamBBeat, int teamCBeat) {
		TeamSlot [0].SetScore (teamAScore, teamABeat);
		TeamSlot [1].SetScore (teamBScore, teamBBeat);
		TeamSlot [2].SetScore (teamCScore, teamCBeat);
		UpdatePos ();
	}

	public void EmptySlot(TEAM _team) {
		switch (_team) {
			case TEAM.TEAM_A: 	TeamSlot [0].SetEmpty (); 	
				if (m_ScoreSorting.Contains (TeamSlot [0])) {
					m_ScoreSorting.Remove (TeamSlot [0]);
				}
				UpdatePos (); 
				break;
			case TEAM.TEAM_B: 	TeamSlot [1].SetEmpty (); 	
				if (m_ScoreSorting.Contains (TeamSlot [1])) {
					m_ScoreSorting.Remove (TeamSlot [1]);
				}
				UpdatePos (); 
				break;
			case TEAM.TEAM_C: 	TeamSlot [2].SetEmpty (); 	
				if (m_ScoreSorting.Contains (TeamSlot [2])) {
					m_ScoreSorting.Remove (TeamSlot [2]);
				}
				UpdatePos ();
				break;
		}

		// The count rises on every call, so emptying the same team again also counts toward the
		// limit.
		m_EmptyTeamCount++;

		if (m_EmptyTeamCount == 2) {
			if (BubbleManager.Inst == null) {
				GameObject.FindObjectOfType<IngameManager_SMTBClassic> ().ForcedTermination ();
			} else {
				BubbleManager.Inst.AllStopBubbleMode ();
			}
		}
	}

	/// <summary>
	/// Sorts by OrderValue, highest first, then walks down the list; tied rows share a rank and
	/// each row sits 72 units lower than the one before. Example: values 30001500, 30001500 and
	/// 20009000 give ranks 1, 1 and 2 at y 308, 236 and 164.
	/// </summary>
	void UpdatePos() {
		m_ScoreSorting = m_ScoreSorting.OrderByDescending (x => x.OrderValue).ToList();

		int posY = 308;

		// Starting from long.MaxValue makes the first row always open rank 1.
		long beforeOrderValue = long.MaxValue;
		int rank = 0;
		for (int i = 0; i < m_ScoreSorting.Count; i++) {
			if (beforeOrderValue > m_ScoreSorting [i].OrderValue) {
				rank++;
				beforeOrderValue = m_ScoreSorting [i].OrderValue;
				m_ScoreSorting[i].SetRank(rank);
				m_ScoreSorting [i].transform.localPosition = new Vector3 (m_ScoreSorting [i].transform.localPosition.x, posY, m_ScoreSorting [i].transform.localPosition.z);
				posY -= 72;
			} else {
				m_ScoreSorting[i].SetRank(rank);
				m_ScoreSorting [i].transform.localPosition = new Vector3 (m_ScoreSorting [i].transform.localPosition.x, posY, m_ScoreSorting [i].transform.localPosition.z);
				posY -= 72;
			}
		}

		if (m_isObserver) {
			// By now posY is one step below the last row, and the observer panel goes 18 units
			// above that. Example: three rows leave posY at 92, so the panel is placed at 110.
			m_Observer.SetPos (posY + 18);
		}
	}

	/// <summary>
	/// Each result row is matched by Slot against both users of every slot still in m_ScoreSorting.
	/// A match fills in that user's name, level and player flag and puts the row in the user's team
	/// list; rows that match no listed user are dropped.
	/// </summary>
	public void SetResult(ResultSlot[] _result) {
		List<ResultSlot> teamA = new List<ResultSlot>();
		List<ResultSlot> teamB = new List<ResultSlot>();
		List<ResultSlot> teamC = new List<ResultSlot>();

		for (int i = 0; i < _result.Length; i++) {
			for (int j = 0; j < m_ScoreSorting.Count; j++) {
				if (m_ScoreSorting [j].m_User1Slot == _result [i].Slot) {
					_result [i].Name = m_ScoreSorting [j].m_UserInfo1.NickName;
					_result [i].Level = m_ScoreSorting [j].m_UserInfo1.Level;
					_result [i].IsPlayer = m_ScoreSorting [j].m_UserInfo1.IsPlayer;
					switch (m_ScoreSorting [j].m_UserInfo1.m_Team) {
						case TEAM.TEAM_A: teamA.Add(_result[i]); break;
						case TEAM.TEAM_B: teamB.Add(_result[i]); break;
						case TEAM.TEAM_C: teamC.Add(_result[i]); break;
					}
				}

				if (m_ScoreSorting [j].m_User2Slot == _result [i].Slot) {
					_result [i].Name = m_ScoreSorting [j].m_UserInfo2.NickName;
					_result [i].Level = m_ScoreSorting [j].m_UserInfo2.Level;
					_result [i].IsPlayer = m_ScoreSorting [j].m_UserInfo2.IsPlayer;
					switch (m_ScoreSorting [j].m_UserInfo2.m_Team) {
						case TEAM.TEAM_A: teamA.Add(_result[i]); break;
						case TEAM.TEAM_B: teamB.Add(_result[i]); break;
						case TEAM.TEAM_C: teamC.Add(_result[i]); break;
					}
				}
			}
		}

		// Within each team the rows are ordered by their own Rank, lowest first.
		m_TeamA = teamA.OrderBy (x => x.Rank).ToArray();
		m_TeamB = teamB.OrderBy (x => x.Rank).ToArray();
		m_TeamC = teamC.OrderBy (x => x.Rank).ToArray();

		m_isRecvResult = true;
	}
}
