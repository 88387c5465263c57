/*
 * Runs the characters of a two-team classic mode. Init builds the stand and out spots from a dummy
 * prefab, spawns one character per user onto its team's next stand spot, assigns random dances and
 * starts a coroutine that waits for loading. EventHub callbacks then drive the rounds: score
 * results, players going out, new rounds and the winning team. CountTeamA and CountTeamB are
 * shared: AddChar uses them to choose stand spots, and OutChar uses them to choose out spots. Init
 * resets them after spawning, and NewRound resets them again. InitShoesHeight must run after Init
 * has filled m_CharDic, because LateUpdate only adjusts heights once it has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharManager_Classic_TS : CharManager_Ingame
{
	/// <summary>
	/// Init fills these arrays with three stand spots and two out spots per team, all flattened to
	/// y = 0.
	/// </summary>
	public Transform[] m_TeamAPos;
	public Transform[] m_TeamAFailPos;
	public Transform[] m_TeamBPos;
	public Transform[] m_TeamBFailPos;
	private int CountTeamA;
	private int CountTeamB;

	// key = 슬롯
	protected Dictionary<int, CharCtrl_Classic_TS> m_CharCtrl = new Dictionary<int, CharCtrl_Classic_TS>();
	/// <summary>
	/// Slots already sent out this round, so a repeated out flag in later score batches neither
	/// triggers a second out nor counts against the team wow check.
	/// </summary>
	private List<int> m_OutList = new List<int>();

	
	// 신발 높이 처리 관련
	private Dictionary<int, Transform> m_bodyTransDic = new Dictionary<int, Transform>();
	private Dictionary<int, Transform> m_spineTransDic = new Dictionary<int, Transform>();
	private Dictionary<int, Transform> m_leftFootTransDic = new Dictionary<int, Transform>();
	private Dictionary<int, Transform> m_rightFootTransDic = new Dictionary<int, Transform>();
	private Dictionary<int, float> m_shoesHeightDic = new Dictionary<int, float>();
	private Dictionary<int, float> m_startYDic = new Dictionary<int, float>();
	private bool m_isInit = false;

	protected override void	Awake() 
	{
		base.Awake();

		EventHub.Inst.OnOutChar += OutChar;
		EventHub.Inst.OnNewRound += NewRound;
		EventHub.Inst.OnWinnerTeam += WinnerTeam;
		EventHub.Inst.OnRecvScore_TS += Score;
	}

	private void LateUpdate()
	{
		if(m_isInit)
		{
			foreach(KeyValuePair<int, GameObject> key in m_CharDic)
			{
				int slot = key.Key;

				// Slots that were never set up by InitShoesHeight are skipped.
				if(m_bodyTransDic.ContainsKey(slot) && m_bodyTransDic[slot] != null)
				{
					Transform bodyTr = m_bodyTransDic[slot];
					// The body is first reset to its base height of -startY on every frame, so the
					// lift applied below never builds up from frame to frame.
					bodyTr.position = new Vector3(bodyTr.position.x, -m_startYDic[slot], bodyTr.position.z);

					// The lower of the two feet decides the contact height.
					float contactY = ((m_leftFootTransDic[slot].position.y < m_rightFootTransDic[slot].position.y) ? m_leftFootTransDic[slot].position.y : m_rightFootTransDic[slot].position.y);
					float height = contactY - m_shoesHeightDic[slot];
					// Example: startY 0.1, lower foot at 0.05 and shoe height 0.08 give height
					// -0.03, so the body moves to -0.1 + 0.03 = -0.07, raised by 0.03.
					if(height < 0f) bodyTr.position = new Vector3(bodyTr.position.x, -m_startYDic[slot] - height, bodyTr.position.z);}
			}
		}
	}

	protected override void	OnDestroy() 
	{
		base.OnDestroy();

		EventHub.Inst.OnOutChar   -= OutChar;
		EventHub.Inst.OnNewRound  -= NewRound;
		EventHub.Inst.OnWinnerTeam -= WinnerTeam;
		EventHub.Inst.OnRecvScore_TS -= Score;
	}

	// 캐릭터 삭제
	protected override void	RemoveUser(uint _uid) 
	{
		for(int i=0; i<m_User.Length; i++)
		{
			// Every user entry with a matching UID is processed, and its character is removed from
			// each slot-keyed dictionary.
			if(m_User[i].m_UID == _uid)
			{
				// 유저((슬롯)) 삭제
				int slotNum = m_User[i].m_SlotNum;
				m_DisconnetUser.Add(slotNum);

				// eventhub 이용 연결 끊김 처리
				EventHub.DisconnectUser(slotNum);

				// 캐릭터 삭제
				Destroy(m_CharDic[slotNum]);
				m_CharDic.Remove(slotNum);
				m_CharCtrl.Remove(slotNum);
				m_CharInfo.Remove(slotNum);
            }
		}
	}

	private void		OutChar(int _slot) 
	{
		if (m_CharCtrl.ContainsKey(_slot))
		{
			// A character that is already out keeps its out spot and does not advance the counter.
			if (m_CharCtrl[_slot].IsOut) return;

			if (m_CharCtrl[_slot].TEAM == TEAM.TEAM_A){
				m_CharCtrl[_slot].Out();
				// The nth out on a team this round goes to that team's out spot n-1, because the
				// counter starts at 0 after Init or NewRound.
				m_CharCtrl[_slot].SetPos(m_TeamAFailPos[CountTeamA]);
				CountTeamA++;
			} else {
				m_CharCtrl[_slot].Out();
				m_CharCtrl[_slot].SetPos(m_TeamBFailPos[CountTeamB]);
				CountTeamB++;
			}
		} else {
			DEBUG.Log("아웃처리 : " +  _slot + "슬롯 포함 없음");
		}

	}

	public void			SetPosToSlot(int _posNum , int _slot) 
	{
		if (m_CharCtrl.ContainsKey(_slot))
		{
			if (m_CharCtrl[_slot].TEAM == TEAM.TEAM_A){
				// _posNum indexes the three stand spots, 0 to 2.
				m_CharCtrl[_slot].SetPos(m_TeamAPos[_posNum]);
			} else {
				m_CharCtrl[_slot].SetPos(m_TeamBPos[_posNum]);
			}
		} else {
			DEBUG.Log("캐릭터 위치 잡기 실패 : 슬롯에 해당하는 데이터 없음");
		}
	}

	private void		WinnerTeam(TEAM _team)
	{
		foreach (CharCtrl_Classic_TS charCtrl in m_CharCtrl.Values)
		{
			// Every character either wins or goes out, so characters on the losing team are also
			// shown as out.
			if (charCtrl.TEAM == _team) charCtrl.Win();
			else                        charCtrl.Out();
		}
	}

	private void		NewRound(bool _nextMission)
	{
		// Resetting the counters lets the next round's outs reuse the out spots from the first
		// one.
		CountTeamA = 0;
		CountTeamB = 0;

		m_OutList.Clear();

		foreach (CharCtrl_Classic_TS charCtrl in m_CharCtrl.Values)
		{
			charCtrl.ReadyAni();
		}
	}

	protected override IEnumerator CheckLoading()
	{
		// info 로딩 체크
		CharInfo[] temp = new CharInfo[m_CharInfo.Count];
		m_CharInfo.Values.CopyTo(temp, 0);
		for(int i=0; i<temp.Length; i++)
		{
            // Position numbers start at 1 and follow the dictionary's enumeration order.
            temp[i].PosIndex = i + 1;       // 플레이어 위치 번호 매기기

			while(temp[i].NowLoading)
				yield return Yielders.EndOfFrame;
		}
		
		// Loading turns false only after every CharInfo has finished; dance loading is then
		// awaited separately for Loading_Dance.
		Loading = false;

		// 춤 로딩 체크
		CharCtrl_Classic_TS[] temp2 = new CharCtrl_Classic_TS[m_CharCtrl.Count];
		m_CharCtrl.Values.CopyTo(temp2, 0);
		for(int i=0; i<temp2.Length; i++)
		{
			while(temp2[i].NowLoading)
				yield return Yielders.EndOfFrame;
		}

		// 일반곡 춤로딩 완료 확인
		Loading_Dance = false;
	}

	public override void		Dance(bool _isDouble, int _danceNum)
	{
		foreach (CharCtrl_Classic_TS charCtrl in m_CharCtrl.Values)
		{
			if(charCtrl == null) return;

			if(_isDouble)
			{
				// A double dance adds 10 to the number, so it selects the set that LoadDance fills
				// into slots 11 to 20. For example, dance 3 becomes 13.
				m_NowDanceNum = _danceNum + 10;
				charCtrl.Dance(m_NowDanceNum);
			}
			else 
			{
				m_NowDanceNum = _danceNum;
				charCtrl.Dance(m_NowDanceNum);
			}
		}
	}

	private void		Score(bool _isComplete, int _count, uint[] _mission, uint[] _score, byte[] _slot, MISSION_JUDGE[] _judge, uint[] _combo, bool[] _isOut, bool[] _isDelay)
	{
		// A team's flag stays true only if every not-yet-out member listed in this batch judged
		// WOW. A team with no such member also stays true and gets TeamWow.
		bool CheckTeamA = true;
		bool CheckTeamB = true;

		for (int i = 0; i < _count; i++)
		{
			if (m_CharCtrl.ContainsKey(_slot[i]))
			{
				if (_judge[i] == MISSION_JUDGE.MISS && !_isOut[i])
				{
					// Example with three fail entries: mission 2 uses entry 1, and mission 3 or
					// higher falls back to entry 0.
					if (m_FailNum.Length <= _mission[i])
						m_CharCtrl[_slot[i]].Result(false, m_FailNum[0]);
					else
						m_CharCtrl[_slot[i]].Result(false, m_FailNum[_mission[i]-1]);

					m_Mission[_slot[i]] = _mission[i];
				}

				m_CharCtrl[_slot[i]].HeadJudge(_judge[i]);

			}

			if (!m_OutList.Contains(_slot[i]))
			{
				// A player flagged out is only sent out while the batch is not complete. The local
				// player's slot also raises OutPlayer.
				if (_isOut[i] && !_isComplete)
				{
					m_OutList.Add(_slot[i]);
					if (!_isComplete) EventHub.OutChar(_slot[i]);

					if ( m_CharInfo.ContainsKey(_slot[i]) == true && 
						 m_CharInfo[_slot[i]].m_UID == PlayerInfo.Inst.m_UID) 
					{
						EventHub.OutPlayer();
					}
				}

				if (_judge[i] != MISSION_JUDGE.WOW)
				{
					if (m_CharCtrl.ContainsKey(_slot[i]))
					{
						if (m_CharCtrl[_slot[i]].TEAM == TEAM.TEAM_A) CheckTeamA = false;
						else                                          CheckTeamB = false;
						
					}
				}
			}
		}


		if (CheckTeamA) EventHub.TeamWow(TEAM.TEAM_A);
		if (CheckTeamB) EventHub.TeamWow(TEAM.TEAM_B);
	}
	// 초기화 함수
	public void			Init(PatternManager_Classic _pattern , int[] _fail) 
	{
		// m_FailNum supplies the numbers that Score passes to Result for missed missions.
		m_FailNum = _fail;
		m_DanceTableObj = new GameObject("DanceTable");
		m_DanceTable = m_DanceTableObj.AddComponent<DanceTable>();
		float bpm = _pattern.m_Keynote.BPM;
		m_DanceTable.LoadTable(bpm , GAMEMODE.TEAM_CLASSIC);

		m_DummyTr = ((GameObject)Instantiate(Resources.Load("Dummy/M_S_Dummy_Team Survival"))).transform;

		m_TeamAPos = new Transform[3];
		m_TeamAFailPos = new Transform[2];
		m_TeamBPos = new Transform[3];
		m_TeamBFailPos = new Transform[2];
		
		// i runs from 1 to 3 and builds the child names with suffixes 01 to 03. Out spots exist
		// only for suffixes 01 and 02.
		for(int i=1; i<4; i++)
		{
			m_TeamAPos[i-1] = m_DummyTr.FindChild("M_S_Red0"+i);
			m_TeamAPos[i - 1 ].position = new Vector3(m_TeamAPos[i - 1].position.x,0f, m_TeamAPos[i - 1].position.z);

			m_TeamBPos[i-1] = m_DummyTr.FindChild("M_S_Blue0"+i);
			m_TeamBPos[i - 1].position = new Vector3(m_TeamBPos[i - 1].position.x, 0f, m_TeamBPos[i - 1].position.z);
			
			if(i<3)
			{
				m_TeamAFailPos[i-1] = m_DummyTr.FindChild("M_S_RedOut0"+i);
                m_TeamAFailPos[i - 1].position = new Vector3(m_TeamAFailPos[i - 1].position.x,0f, m_TeamAFailPos[i - 1].position.z);
                m_TeamBFailPos[i-1] = m_DummyTr.FindChild("M_S_BlueOut0"+i);
                m_TeamBFailPos[i - 1].position = new Vector3(m_TeamBFailPos[i - 1].position.x, 0f, m_TeamBFailPos[i - 1].position.z);
			}
			
		}
		
		// Each AddChar call advances its team's counter, which is why the counters are zeroed
		// again below before any out happens.
		for(int i=0; i<m_User.Length; i++)
		{
			AddChar(m_User[i],  bpm);
		}
		
		// Teamvs mode dummy 수 설정
		switch (m_User.Length)
		{
		case 1:
		case 2:
			{
				DummyCount = 1;
			}
			break;
		case 3:
		case 4:
			{
				DummyCount = 2;
			}
			break;
		case 5:
		case 6:
			{
				DummyCount = 3;
			}
			break;
		}

		CountTeamA = 0;
		CountTeamB = 0;


		LoadDance();

		// LoadDance runs before the coroutine starts, so the dance loading it triggers is what the
		// coroutine's second loop waits on.
		StartCoroutine(CheckLoading());
	}

	// 신발 높이 초기화.
	public void InitShoesHeight()
	{
		foreach(KeyValuePair<int, GameObject> key in m_CharDic)
		{
			int slot = key.Key;

			// Dictionary.Add throws on a duplicate key, so this method must run only once per set
			// of characters.
			m_shoesHeightDic.Add(slot, ShoesHeightManager.GetShoesHeightDictionary(slot));
			m_startYDic.Add(slot, ShoesHeightManager.GetStartYDictionary(slot));

			Transform charTr = key.Value.transform;

			m_bodyTransDic.Add(slot, charTr.Find("Body"));
			m_spineTransDic.Add(slot, charTr.Find("Body/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1"));
			m_leftFootTransDic.Add(slot, charTr.Find("Body/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 L Thigh/Bip01 L Calf/Bip01 L Foot"));
			m_rightFootTransDic.Add(slot, charTr.Find("Body/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 R Thigh/Bip01 R Calf/Bip01 R Foot"));
		}

		m_isInit = true;
	}

	protected override void			AddChar(UserInfo _info, float _bpm) 
	{
		GameObject temp = new GameObject(_info.NickName);
		SceneManager.Inst.AddObject = temp;

		// 정보 넣고
		CharInfo info = temp.AddComponent<CharInfo>();
		temp.GetComponent<CharRnd>().SetSlotNumber(_info.m_SlotNum);

		if (_info.m_Team == TEAM.TEAM_A)
		{
			// The team counter picks the next free stand spot and is then advanced, so members
			// fill the spots in user order.
			temp.transform.position = m_TeamAPos[CountTeamA].position;
			temp.transform.rotation = m_TeamAPos[CountTeamA].rotation;
			CountTeamA++;
		}
		else
		{
			temp.transform.position = m_TeamBPos[CountTeamB].position;
			temp.transform.rotation = m_TeamBPos[CountTeamB].rotation;
			CountTeamB++;
		}
		m_CharInfo.Add(_info.m_SlotNum, info);

		CustomFunction.InputCharInfo(info, _info, true, false);

		info.m_SlotNum = _info.m_SlotNum;
		// 움직임 관련
		CharCtrl_Classic_TS charctrl = temp.AddComponent<CharCtrl_Classic_TS>();

		charctrl.m_Slot			= _info.m_SlotNum;
		charctrl.m_Gender		= _info.Gender;
		charctrl.m_Figure		= _info.Figure;
		charctrl.m_BPM			= _bpm;
		charctrl.TEAM			= _info.m_Team;

		// The character is registered in each slot-keyed dictionary with Add, so a duplicate slot
		// number throws here.
		m_CharDic.Add(_info.m_SlotNum, temp);
		m_CharCtrl.Add(_info.m_SlotNum, charctrl);
		m_Mission.Add(_info.m_SlotNum, 0);
		
		// Init on the controller runs last, after all its fields have been set.
		charctrl.Init();
	}

	protected override void LoadDance()
	{
		int ranLen = 0;
		List<int> RandomList = new List<int>();

		ranLen = m_DanceTable.DanceCount(DANCETYPE.DANCE1);
		// Every character gets the same table index for a given dance slot n, so the whole group
		// dances the same move.
		for (int n=0;n<10;n++)
		{
			int ran = 0;
			do 
			{
				// The do-while redraws until it gets an index not yet used. Once all ranLen
				// indices are used the list is cleared, so with ranLen 4 the first four draws are
				// distinct and repeats can start from the fifth.
				ran = Random.Range(0, ranLen);
			} while (RandomList.Contains(ran));
			RandomList.Add(ran);

			if (RandomList.Count == ranLen) RandomList.Clear();

			for (int i = 0; i < m_User.Length; i++)
			{
				int slot = m_User[i].m_SlotNum;
				if (m_CharCtrl.ContainsKey(slot))
				{
					m_CharCtrl[slot].SetDance(DANCETYPE.DANCE1, "Dance" + (n+1).ToString(),ran , (n + 1));
					m_CharCtrl[slot].SetDance(DANCETYPE.SUCCESS1, "Success" + (n + 1).ToString(), ran, (n + 1));
				}
			}
		}


		// RandomList starts empty for the second pass, so DANCE2 indices are drawn from the
		// whole DANCE2 table.
		RandomList.Clear();
		ranLen = m_DanceTable.DanceCount(DANCETYPE.DANCE2);
		for (int n = 0; n < 10; n++)
		{
			int ran = 0;
			do
			{
				ran = Random.Range(0, ranLen);
			} while (RandomList.Contains(ran));
			RandomList.Add(ran);

			if (RandomList.Count == ranLen) RandomList.Clear();

			for (int i = 0; i < m_User.Length; i++)
			{
				int slot = m_User[i].m_SlotNum;
				if (m_CharCtrl.ContainsKey(slot))
				{
					// The second pass fills slots 11..20 from DANCE2 and SUCCESS2, the table its
					// indices are drawn from.
					m_CharCtrl[slot].SetDance(DANCETYPE.DANCE2, "Dance" + (n + 11).ToString(), ran, (n + 11));
					m_CharCtrl[slot].SetDance(DANCETYPE.SUCCESS2, "Success" + (n + 11).ToString(), ran, (n + 11));
				}
			}
		}
	}

	/// <summary>
	/// Left empty, so this mode loads no generic animation through this method.
	/// </summary>
	protected override void			LoadGenericAnimation() 
	{
	}


}
