/*
 * Drives one team row of the scoreboard: user names, a connection icon per user, the score text,
 * an animated beat counter and the rank sprite. SMTB_Score calls SetInfo, SetScore, SetRank and
 * SetEmpty on it. The row also listens for disconnect and personal-score events, and once both of
 * its users are gone it reports back through EmptySlot.
 */
using UnityEngine;

public class SMTB_ScoreSlot : MonoBehaviour {
	public UISprite m_Rank;
	public UILabel m_User1;
	public UILabel m_User2;
	public UILabel m_Score;
	public SMTB_Score_Beat m_BeatScore;
	public SMTB_Score m_ScoreScript;
	public UISprite m_User1Wifi;
	public UISprite m_User2Wifi;

	public SMTB_CrazySlot m_User1CrazySlot;
	public SMTB_CrazySlot m_User2CrazySlot;

	/// <summary>
	/// A slot value of -1 marks a missing or disconnected user.
	/// </summary>
	[HideInInspector]public int m_User1Slot = 0;
	[HideInInspector]public int m_User2Slot = 0;

	public UserInfo m_UserInfo1;
	public UserInfo m_UserInfo2;

	TEAM m_Team;
	[HideInInspector]public int Rank = 99;
	/// <summary>
	/// This is the sort key for SMTB_Score.UpdatePos; SetScore builds it so that beats outrank
	/// score.
	/// </summary>
	[HideInInspector]public long OrderValue;
	[HideInInspector]public bool m_isNone = false;

	//---------------ani
	public int m_NowBeat;
	public TweenAlpha TweenAlpha;
	bool m_PlayAni;
	int m_PlayCount;
	int m_TagetValue;
	int m_AddValue;
	int m_NowValue;
	float m_time = 0.0f;

	bool m_isPlayerTeam = false;

	void Awake() {
		EventHub.Inst.OnDisconnectUser += DisconnectUser;
		EventHub.Inst.OnRecvPersonalScore_SMTB += RecvPersonalScore_SMTB;
		m_Score.text = "0";
		m_User1Wifi.alpha = 0;
		m_User2Wifi.alpha = 0;
	}

	void OnDestroy() {
		EventHub.Inst.OnDisconnectUser -= DisconnectUser;
		EventHub.Inst.OnRecvPersonalScore_SMTB -= RecvPersonalScore_SMTB;
	}

	void DisconnectUser(int _slotNum) {
		if (m_User1Slot == _slotNum) {
			m_User1Slot = -1;
			m_User1.text = string.Empty;
			m_User1Wifi.alpha = 0;
			// With both users gone, the team is removed from the scoreboard.
			if (m_User2Slot == -1) {
				m_ScoreScript.EmptySlot (m_Team);
			}
		}else if (m_User2Slot == _slotNum) {
			m_User2Slot = -1;
			m_User2.text = string.Empty;
			m_User2Wifi.alpha = 0;
			if (m_User1Slot == -1) {
				m_ScoreScript.EmptySlot (m_Team);
			}
		}
	}

	#region temp
	public void SetInfo(UserInfo _user1, UserInfo _user2) {
		// Every filled slot starts at rank 1 until the first UpdatePos.
		Rank = 1;

		if (_user1 == null && _user2 == null) {
			m_ScoreScript.EmptySlot (m_Team);
			return;
		}

		m_User1Slot = -1;
		m_User2Slot = -1;

		if (_user1 != null) {
			m_User1.text = _user1.NickName;
			m_User1Slot = _user1.m_SlotNum;
			m_User1CrazySlot.m_Slot = m_User1Slot;
			m_Team = _user1.m_Team;
			if (_user1.m_UID == PlayerInfo.Inst.m_UID) {
				m_BeatScore.SetPlayer(true);
			}
		}

		if (_user2 != null) {
			m_User2.text = _user2.NickName;
			m_User2Slot = _user2.m_SlotNum;
			m_User2CrazySlot.m_Slot = m_User2Slot;
			m_Team = _user2.m_Team;
			if (_user2.m_UID == PlayerInfo.Inst.m_UID) {
				m_BeatScore.SetPlayer(true);
			}
		}

		m_UserInfo1 = _user1;
		m_UserInfo2 = _user2;
	}

	void RecvPersonalScore_SMTB(int[] slot, uint[] mission, int[] score, MISSION_JUDGE[] judge, int[] comboCount, bool[] isJudged) {

		for (int i = 0; i < slot.Length; i++) {
			if (slot[i] == m_User1Slot) {
				if (isJudged [i]) {
					m_User1Wifi.alpha = 0;
				} else {
					// The icon is shown while isJudged is false for this user in the latest
					// personal-score event.
					m_User1Wifi.alpha = 1;
				}
			} else if (slot[i] == m_User2Slot) {
				if (isJudged [i]) {
					m_User2Wifi.alpha = 0;
				} else {
					m_User2Wifi.alpha = 1;
				}
			}
		}
	}

	public void SetEmpty() {
		transform.GetComponent<UIWidget> ().alpha = 0;
		// The slot is moved far off screen, and Rank 99 together with m_isNone keeps SetRank from
		// changing it.
		transform.localPosition = new Vector3 (0, 5000000, 0);
		Rank = 99;
		m_isNone = true;
	}

	public void SetScore(int _score, int _beat) {
		OrderValue = _score;
		// Example: a score of 1500 with 3 beats gives 30,001,500, so a team with more beats sorts
		// higher as long as scores stay below 10,000,000.
		OrderValue += _beat * 10000000L;

		m_Score.text = _score.ToString ("#,##0");

		if (_beat != m_NowBeat) {
			int tempCount = _beat - m_NowBeat;
			m_NowValue = m_NowBeat;
			m_NowBeat = _beat;
			// The counter climbs in ten equal integer steps, and the final step snaps to the exact
			// beat. Example: going from 0 to 25, it shows 2, 4, ... 20, then 25.
			m_AddValue = tempCount / 10;
			m_PlayCount = 0;
			m_TagetValue = _beat;
			// Starting at the 0.15 s threshold makes the first step happen on the next Update.
			m_time = 0.15f;
			m_PlayAni = true;
		}
	}

	void Update() {
		if (!m_PlayAni)
			return;

		m_time += Time.deltaTime;
		if (m_time >= 0.15f) {
			if (m_PlayCount == 10) {
				m_BeatScore.SetBeatCount (m_NowBeat);
				m_PlayAni = false;
			} else {
				// The alpha flash restarts on steps 0, 4 and 8.
				if (m_PlayCount % 4 == 0) {
					TweenAlpha.ResetToBeginning ();
					TweenAlpha.PlayForward ();
				}
				m_NowValue += m_AddValue;
				m_BeatScore.SetBeatCount (m_NowValue);
			}
			m_PlayCount++;
			m_time = 0.0f;
		}
	}

	public void SetRank(int _rank) {
		if (m_isNone)
			return;

		Rank = _rank;
		m_Rank.spriteName = ResourcesFileDefine.Ingame_SMTB.GetSMTB_RankString(_rank);
	}
	#endregion
}
