/*
 * Runs the team bubble-dance stage. Init(GAMEMODE) loads the UI and the twin dummy, shuffles the
 * success-dance orders, lays out four or six seats with a coloured foothold under each pair,
 * spawns a controller for each connected user and seats teammates side by side. Personal-score
 * events show head judgements. In dance time they also move the winners onto the twin dummy and
 * light them, and ReturnOwnPosition later puts them back on their seats. RemoveUser and OnDestroy
 * remove characters and the props this class spawned.
 */
using System;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;

public class CharManager_Bubble_SMTB : CharManager_Bubble
{
	private SMTB_UI m_smtbUI;
	private int[] m_winnerSlotList;
	private GameObject m_positionDummy;
	/// <summary>
	/// Keyed by team, so each team has one foothold; the TEAM.NONE key holds the enlarged marker
	/// for the local player's team. Dictionary.Add throws if a key is added twice.
	/// </summary>
	private Dictionary<TEAM, GameObject> m_footHoldList = new Dictionary<TEAM, GameObject>();
	private SMTB_Score m_scoreMgr;
	private Transform m_twin;
	/// <summary>
	/// Set when winners are moved in PersonalScore; ReturnOwnPosition acts only while it is set, so
	/// it runs once per dance time and only after m_winnerSlotList has been filled.
	/// </summary>
	private bool m_isDanceTime;

	protected override void Awake()
	{
		// Subscriptions made here are removed in OnDestroy, so a destroyed manager gets no further
		// events.
		base.Awake();
		EventHub.Inst.OnRecvPersonalScore_SMTB += PersonalScore;
		EventHub.Inst.OnReturnOwnPosition += ReturnOwnPosition;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		EventHub.Inst.OnRecvPersonalScore_SMTB -= PersonalScore;
		EventHub.Inst.OnReturnOwnPosition -= ReturnOwnPosition;

		// These props are created in Init(GAMEMODE); the null checks cover a manager destroyed
		// before Init ran, and the foothold dictionary is created inline, so the loop is empty
		// then.
		if (m_positionDummy != null)
			Destroy(m_positionDummy);
		if (m_twin != null)
			Destroy(m_twin.gameObject);
		foreach (var foot in m_footHoldList) {
			Destroy(foot.Value);
		}
	}

	protected override void RemoveUser(uint _uid)
	{
		// Stays true unless another connected member of the leaving user's team is found; it
		// decides below whether the team's foothold goes.
		bool _checkEmptyFoothold = true;
		TEAM _disconnectTeam = TEAM.NONE;
		for (int i = 0; i < m_User.Length; i++)
		{
			if (m_User[i].m_UID == _uid)
			{
				m_User[i].m_isConnected = false;
                int _disconnectUserSlot = m_User[i].m_SlotNum;
                _disconnectTeam = m_User[i].m_Team;
                // This check runs after the leaving user is marked disconnected, so they never
                // count as their own teammate. Example: a team of two loses one user and keeps its
                // foothold; when the second user leaves, the foothold is destroyed.
                for (int j = 0; j < m_User.Length; j++)
                {
                    if (m_User[j].m_isConnected && m_User[j].m_Team == _disconnectTeam)
                    {
                        _checkEmptyFoothold = false;
                        break;
                    }
                }
				// The user is marked disconnected even when no character exists for the slot; the
				// character cleanup runs only if it does.
				if (m_CharDic.ContainsKey(_disconnectUserSlot))
				{
					m_DisconnetUser.Add(_disconnectUserSlot);
					EventHub.DisconnectUser(_disconnectUserSlot);
					Destroy(m_CharDic[_disconnectUserSlot]);
					m_CharDic.Remove(_disconnectUserSlot);
					m_CharCtrlDic.Remove(_disconnectUserSlot);
					m_CharInfo.Remove (_disconnectUserSlot);
				}
			}
		}
        if (_checkEmptyFoothold && m_footHoldList.ContainsKey(_disconnectTeam))
        {
            Destroy(m_footHoldList[_disconnectTeam]);
            m_footHoldList.Remove(_disconnectTeam);
        }
		BubbleManager.Inst.UpdateTopSlot();
	}

	/// <summary>
	/// The arrays are parallel and indexed together; only slot and judge are read here, and a judge
	/// is shown only for slots that still have a controller.
	/// </summary>
	private void PersonalScore(int[] slot, uint[] mission, int[] score, MISSION_JUDGE[] judge, int[] comboCount, bool[] isJudged)
	{
		for(int i = 0 ; i < slot.Length ; i++)
		{
			if(m_CharCtrlDic.ContainsKey(slot[i]))
			{
				m_CharCtrlDic[slot[i]].HeadJudge(judge[i]);
			}
		}

		if(BubbleManager.Inst.IsDanceTime)
		{
			m_isDanceTime = true;

			// The score object is looked up by a scene search once and then cached.
			if(m_scoreMgr == null)
				m_scoreMgr = FindObjectOfType<SMTB_Score>();
			m_winnerSlotList = m_scoreMgr.GetWinnerSlot();

			for (int i = 0, count = m_winnerSlotList.Length; i < count; i++)
			{
				for (int j = 0; j < m_User.Length; j++)
				{
					if (m_winnerSlotList[i] == m_User[j].m_SlotNum)
					{
                        if (!m_CharCtrlDic.ContainsKey(m_winnerSlotList[i]))
                            continue;
                        CharCtrl_Bubble_SMTB charCtrl = (CharCtrl_Bubble_SMTB)m_CharCtrlDic[m_winnerSlotList[i]];
                        Transform tr = null;
                        // Left partners go to the twin's M_S_Char02 and right partners to
                        // M_S_Char01; passing true keeps each character's own rotation.
                        if (m_User[j].m_isLeft)
                            tr = m_twin.Find("M_S_Char02");
                        else
                            tr = m_twin.Find("M_S_Char01");
                        charCtrl.SetPosImmediately(tr, true);
                        charCtrl.SetDanceTime(true);
					}
				}
			}

		// The spotlight is aimed at the same winner slots that were just moved.
		SpotlightManager.Inst.SetSpotlightUserSlot(m_winnerSlotList);
				SpotlightManager.Inst.ShowFeverEffect();
				SpotlightManager.Inst.OnSpotLight();

		}

	}


	/// <summary>
	/// Puts each winner back on the seat in m_CharPos chosen by the m_positionNumber that
	/// Init(GAMEMODE) assigned, and ends their dance-time state.
	/// </summary>
	private void ReturnOwnPosition()
	{
		if(!m_isDanceTime)
			return;

		m_isDanceTime = false;

		for (int i = 0; i < m_winnerSlotList.Length; i++)
		{
			//강제로 현재 위치를 찾아줘야함
			if(!m_CharCtrlDic.ContainsKey(m_winnerSlotList[i]))
				continue;

			CharCtrl_Bubble_SMTB charCtrl = (CharCtrl_Bubble_SMTB)m_CharCtrlDic[m_winnerSlotList[i]];
			charCtrl.SetDanceTime(false);
			Transform _tr = null;
			for (int j = 0; j < m_User.Length; j++)
			{
				if(m_winnerSlotList[i] == m_User[j].m_SlotNum)
				{
					if(m_User[j].m_isLeft){
						_tr = m_CharPos[m_User[j].m_positionNumber];}
					else{
						_tr = m_CharPos[m_User[j].m_positionNumber];}
				}
			}
			charCtrl.SetPosImmediately(_tr, true);
		}
	}


	/// <summary>
	/// Builds two shuffled orders by redrawing until an unused value comes up. Random.Range with
	/// ints excludes its upper bound, so the first array gets each of 1–10 once and the second each
	/// of 11–20 once. It then loads a dance table for the song's BPM and m_gameMode.
	/// </summary>
	protected override void Init()
	{
		m_SuccessDance1Count = -1;
		m_SuccessDance2Count = -1;
		m_SuccessDance1Array = new int[10];
		m_SuccessDance2Array = new int[10];
		List<int> _list = new List<int>();
		List<int> _list2 = new List<int>();
		for (int i = 0; i < 10; i++)
		{
			do
			{
				m_SuccessDance1Array[i] = UnityEngine.Random.Range(1, 11);
			}
			while(_list.Contains(m_SuccessDance1Array[i]));
			_list.Add(m_SuccessDance1Array[i]);

			do
			{
				m_SuccessDance2Array[i] = UnityEngine.Random.Range(11, 21);
			}
			while(_list2.Contains(m_SuccessDance2Array[i]));
			_list2.Add(m_SuccessDance2Array[i]);
		}


		m_DanceTableObj = new GameObject("DanceTable");
		m_DanceTable = m_DanceTableObj.AddComponent<DanceTable>();
		// m_gameMode must already be set, which Init(GAMEMODE) does before calling this.
		m_DanceTable.LoadTable(KeyNoteInfo.Inst.GetBPM(), m_gameMode);
	}

	public override void Init(GAMEMODE gameMode)
	{
		m_gameMode = gameMode;
		m_smtbUI = UIManager.Inst.UIObj(UITYPE.SMTB_UI).GetComponent<SMTB_UI>();
		m_smtbUI.Init(m_User);
		// The twin dummy is created here because PersonalScore looks up winner spots on it during
		// dance time.
		m_twin = Instantiate(Resources.Load<GameObject>("Dummy/M_S_Dummy_TS_Bubble02")).transform;

		Init ();

		// Holds the distinct teams in enum order, not by score; its count picks the seat layout
		// and its position maps each seat pair to a team.
		List<TEAM> _ranking = new List<TEAM>();
		TEAM _myTeam = TEAM.NONE;

		for (int i = 0; i < m_User.Length; i++)
		{
			if(m_User[i].m_UID == PlayerInfo.Inst.m_UID)
				_myTeam = m_User[i].m_Team;

			if(!_ranking.Contains(m_User[i].m_Team))
				_ranking.Add(m_User[i].m_Team);
		}

		_ranking = _ranking.OrderBy(x => x).ToList();
		JudgeEffectManager_SMTB.Inst.SetTeamList(_ranking);

		if(_ranking.Count == 3)
		{
			m_positionDummy = Instantiate(Resources.Load<GameObject>("Dummy/M_S_CoupleDummy6"));
			var point = m_positionDummy.transform;
			m_CharPos = new Transform[6];

			for (int i = 0; i < 6; i++)
			{
				// Seats are found by the child names M_S_Char01 to M_S_Char06 on the dummy.
				m_CharPos[i] = point.Find("M_S_Char0" + (i+1));
				// An odd index closes the pair (i-1, i), and the foothold sits at the pair's
				// midpoint at height 0.1. Example: seats at x 0 and x 2 give a foothold at x 1.
				if(i%2 != 0)
				{
					var vector1 = m_CharPos[i].position;
					var vector3 = new Vector3((vector1.x+m_CharPos[i-1].position.x)/2f, 0.1f, (m_CharPos[i].position.z+m_CharPos[i-1].position.z)/2f);

					GameObject footManShip = null;
					switch (i)
					{
						case 1: 
							footManShip = Instantiate(Resources.Load<GameObject>("Prefab/foothold_red"));
							// With three teams, the colours are fixed by pair: the first pair is
							// red for TEAM_A, the second blue for TEAM_B and the third green for
							// TEAM_C.
							m_footHoldList.Add(TEAM.TEAM_A, footManShip);
							break;
						case 3: 
							footManShip = Instantiate(Resources.Load<GameObject>("Prefab/foothold_blue"));
							m_footHoldList.Add(TEAM.TEAM_B, footManShip);
							break;
						case 5: 
							footManShip = Instantiate(Resources.Load<GameObject>("Prefab/foothold_green"));
							m_footHoldList.Add(TEAM.TEAM_C, footManShip);
							break;
					}
					footManShip.transform.position = vector3;

					// (i-1)/2 turns the closing seat index into a pair number, so i = 3 gives
					// _ranking[1]; the local player's pair also gets the enlarged foothold_1st
					// marker.
					if(_myTeam == _ranking[(i-1)/2])
					{
						GameObject myTeam = Instantiate(Resources.Load<GameObject>("Prefab/foothold_1st"));
						myTeam.transform.position = vector3;
						myTeam.transform.localScale = new Vector3(3f,3f,3f);
						m_footHoldList.Add(TEAM.NONE, myTeam);
					}
				}
			}
		}
		else if(_ranking.Count == 2)
		{
			m_positionDummy = Instantiate(Resources.Load<GameObject>("Dummy/M_S_CoupleDummy4"));
			var point = m_positionDummy.transform;
			m_CharPos = new Transform[4];

			for (int i = 0; i < 4; i++)
			{
				m_CharPos[i] = point.Find("M_S_Char0" + (i+1));
				if(i%2 != 0)
				{
					var vector1 = m_CharPos[i].position;
					var vector3 = new Vector3((vector1.x+m_CharPos[i-1].position.x)/2f, 0.1f, (m_CharPos[i].position.z+m_CharPos[i-1].position.z)/2f);

					GameObject footManShip = null;
					switch (i)
					{
						case 1: 
							// With two teams, the first pair's colour follows the lower team (A
							// red, B blue) and the second pair's follows the higher team (B blue,
							// C green).
							if(_ranking[0] == TEAM.TEAM_A)
							{
								footManShip = Instantiate(Resources.Load<GameObject>("Prefab/foothold_red"));
								m_footHoldList.Add(TEAM.TEAM_A, footManShip);
							}
							else if(_ranking[0] == TEAM.TEAM_B)
							{
								footManShip = Instantiate(Resources.Load<GameObject>("Prefab/foothold_blue"));
								m_footHoldList.Add(TEAM.TEAM_B, footManShip);
							}
							break;
						case 2:
							break;
						case 3: 
							if(_ranking[1] == TEAM.TEAM_B)
							{
								footManShip = Instantiate(Resources.Load<GameObject>("Prefab/foothold_blue"));
								m_footHoldList.Add(TEAM.TEAM_B, footManShip);
							}
							else if(_ranking[1] == TEAM.TEAM_C)
							{
								footManShip = Instantiate(Resources.Load<GameObject>("Prefab/foothold_green"));
								m_footHoldList.Add(TEAM.TEAM_C, footManShip);
							}
							break;
					}
					footManShip.transform.position = vector3;

					if(_myTeam == _ranking[(i-1)/2])
					{
						GameObject myTeam = Instantiate(Resources.Load<GameObject>("Prefab/foothold_1st"));
						myTeam.transform.position = vector3;
						myTeam.transform.localScale = new Vector3(3f,3f,3f);
						m_footHoldList.Add(TEAM.NONE, myTeam);
					}
				}
			}
		}


		float _BPM = KeyNoteInfo.Inst.GetBPM();
		// The sort key is the slot number plus 10, 20 or 30 by team, so users group by team and
		// then by slot while slots stay under 10. Example: TEAM_A slot 3 gives 13, and TEAM_B slot
		// 1 gives 21. Users with no team get no key and are not seated.
		Dictionary<UserInfo, int> _UserSortDic = new Dictionary<UserInfo, int>();
		int _index = 0;
		for (int i = 0; i < m_User.Length; i++)
		{
			if(m_User[i].m_isConnected)
			{
				// Characters are created before seating, because the loop below reads them from
				// m_CharDic.
				AddChar(m_User[i], _BPM);

				switch(m_User[i].m_Team)
				{
					case TEAM.TEAM_A:
						_UserSortDic.Add(m_User[i], m_User[i].m_SlotNum + (10));
					break;
					case TEAM.TEAM_B:
						_UserSortDic.Add(m_User[i], m_User[i].m_SlotNum + (20));
					break;
					case TEAM.TEAM_C:
						_UserSortDic.Add(m_User[i], m_User[i].m_SlotNum + (30));
					break;
				}
			}
		}

		// The dictionary is rebuilt in ascending key order and then walked with its enumerator to
		// hand out seats.
		_UserSortDic = _UserSortDic.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);

		var itor = _UserSortDic.GetEnumerator();
		_index = 0;
		Dictionary<TEAM, UserInfo> _left = new Dictionary<TEAM, UserInfo>();
		while (itor.MoveNext())
		{
			UserInfo _user = itor.Current.Key;
			// A user's rank in that order becomes their seat, so two teammates fill one pair. The
			// first member of each team seen is the left partner.
			_user.m_positionNumber = _index;

			if (!_left.ContainsKey(_user.m_Team))
			{
				_user.m_isLeft = true;
				_left.Add(_user.m_Team, _user);
			}
			else
			{
				// For the second member of a team, if exactly one partner is a kid, the kid is
				// flagged as having an adult partner.
				if(CustomFunction.IsKid(_left[_user.m_Team].Figure))
				{
					if(!CustomFunction.IsKid(_user.Figure))
						_left[_user.m_Team].m_partnerIsAdult = true;
				}
				else
				{
					if(CustomFunction.IsKid(_user.Figure))
						_user.m_partnerIsAdult = true;
				}
			}
			m_CharDic[_user.m_SlotNum].transform.position = m_CharPos[_user.m_positionNumber].position;
			m_CharDic[_user.m_SlotNum].transform.rotation = m_CharPos[_user.m_positionNumber].rotation;
			_index++;
		}

		// Dances are set up only after every controller exists, because LoadDance configures the
		// controllers already in m_CharCtrlDic.
		LoadDance();
		StartCoroutine (CheckLoading());
	}

	protected override void AddChar(UserInfo _info, float _bpm)
	{
		int _userSlot = _info.m_SlotNum;

		// A slot already present in any of the four dictionaries spawns nothing, and the
		// alive-packet flag is switched off.
		if (m_CharInfo.ContainsKey(_userSlot) || m_CharDic.ContainsKey(_userSlot) || m_CharCtrlDic.ContainsKey(_userSlot) || m_Mission.ContainsKey(_userSlot))
		{
			PlayerInfo.Inst.IsSendAlivePacket = false;
			return;
		}

		GameObject go = new GameObject(_info.NickName);
		SceneManager.Inst.AddObject = go;
		CharInfo _charInfo = go.AddComponent<CharInfo>();
		_charInfo.GetComponent<CharRnd>().SetSlotNumber(_userSlot);
		_charInfo.m_SlotNum = _userSlot;
		m_CharInfo.Add(_userSlot, _charInfo);
		CustomFunction.InputCharInfo(_charInfo, _info, true, false);
		CharCtrl_Bubble_SMTB _cc = go.AddComponent<CharCtrl_Bubble_SMTB>();
		_cc.m_Slot = _userSlot;
		_cc.m_Gender = _info.Gender;
		_cc.m_Figure = _info.Figure;
		_cc.m_BPM = _bpm;
		_cc.TEAM = _info.m_Team;
		// Each of these per-slot dictionaries is keyed by the same slot number that RemoveUser
		// later uses.
		m_CharDic.Add(_userSlot, go);
		m_CharCtrlDic.Add(_userSlot, _cc);
		m_Mission.Add (_userSlot, 0);

		_cc.SetUserInfo(_info);

		_cc.Init("BubbleDance", m_gameMode);
	}

	protected override void LoadDance()
	{
		int _count = 0;
		List<int> dicIndex = new List<int>();
		// For ten rounds, picks a DANCE2 index not yet used. Once every index has been used the
		// list is cleared, so repeats start only after a full cycle. Example: with 4 dances,
		// rounds 1–4 use each index once and round 5 starts over.
		_count = m_DanceTable.DanceCount(DANCETYPE.DANCE2);

		for (int c = 0; c < 10; c++)
		{
			int n = 0;
			do
			{
				n = UnityEngine.Random.Range(0, _count);
			}
			while(dicIndex.Contains(n));

			dicIndex.Add(n);
			if(dicIndex.Count == _count)
				dicIndex.Clear();

			for (int i = 0; i < m_User.Length; i++)
			{
				if(m_CharCtrlDic.ContainsKey(m_User[i].m_SlotNum))
				{
					// Every user gets the same index n for round c+1, so all characters perform
					// the same move, and the matching success animation uses that index too.
					m_CharCtrlDic[m_User[i].m_SlotNum].SetDance(DANCETYPE.DANCE2, "Dance" + (c+1).ToString(), n, c+1);
					m_CharCtrlDic[m_User[i].m_SlotNum].SetDance(DANCETYPE.SUCCESS2, "Success" + (c+1).ToString(), n, c+1);
				}
			}
		}
	}

	protected override void LoadGenericAnimation()
	{
		// The spotlight setup receives all spawned characters before each controller loads its
		// animations for its left or right side.
		SpotlightManager.Inst.Init(StageLoader.Inst.m_Obj, m_CharDic, true, StageLoader.Inst.CurrentStageInfo.InactiveAnimator);
		
		for (int i = 0; i < m_User.Length; i++)
		{
			if(m_CharCtrlDic.ContainsKey(m_User[i].m_SlotNum))
			{
				m_CharCtrlDic[m_User[i].m_SlotNum].LoadGenericAnimation(m_gameMode, m_User[i].m_isLeft);
			}
		}
	}

	public override void Dance()
	{
		var value = m_CharCtrlDic.GetEnumerator();
		while (value.MoveNext())
		{
			value.Current.Value.Dance();
		}
	}

	/// <summary>
	/// The toggle also covers the local team's marker stored under TEAM.NONE.
	/// </summary>
	public override void FootHoldActive(bool isActive)
	{
		var value = m_footHoldList.GetEnumerator();
		while (value.MoveNext())
		{
			value.Current.Value.SetActive(isActive);
		}
	}

	public override void PlayAni(string name, bool isTrigger, TEAM team)
	{
		FootHoldActive(false);
		// The kid couple dummy is used only when no member of the team is an adult; this is also
		// true when no user belongs to the team.
		bool _isKid = true;
		for (int i = 0; i < m_User.Length; i++)
		{
			if(m_User[i].m_Team == team && !CustomFunction.IsKid(m_User[i].Figure))
			{
				_isKid = false;
			}
		}
		if(_isKid)
			m_DummyTr = Instantiate(Resources.Load<GameObject>("Dummy/M_S_Dummy_Couple_Kid")).transform;
		else
			m_DummyTr = Instantiate(Resources.Load<GameObject>("Dummy/M_S_Dummy_Couple")).transform;

		for (int i = 0; i < m_User.Length; i++)
		{
			if(m_CharCtrlDic.ContainsKey(m_User[i].m_SlotNum))
			{
				if(m_User[i].m_Team == team)
				{
					// Without the noneRotate flag, partners also take the dummy's left or right
					// rotation. Characters from other teams are hidden.
					if(m_User[i].m_isLeft)
						((CharCtrl_Bubble_SMTB)m_CharCtrlDic[m_User[i].m_SlotNum]).SetPosImmediately(m_DummyTr.Find("M_S_LeftPosition"));
					else
						((CharCtrl_Bubble_SMTB)m_CharCtrlDic[m_User[i].m_SlotNum]).SetPosImmediately(m_DummyTr.Find("M_S_RightPosition"));
					m_CharCtrlDic[m_User[i].m_SlotNum].PlayAni(name, isTrigger, false);
				}
				else
					m_CharDic[m_User[i].m_SlotNum].SetActive(false);
			}
		}
	}
}
