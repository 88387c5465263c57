/*
 * Drives the character side of a two-team bomb-passing classic dance mode. It spawns one character
 * per user, places them on spot layouts taken from dummy prefabs, and moves a bomb between players
 * as the server reports results. Init builds the layouts and characters, and SetGamePos or
 * SetIngameDummyPos seats each team and moves the current bomb holder to the team's front spot.
 * RecvScoreBoardData_Bomb then hands the bomb on, explodes it or shields a team. Holders are
 * tracked by user UID while characters are keyed by slot, so m_CharCtrl_UID and bcx hold the same
 * controllers under different keys. ChangeBombPos animates swaps with coroutines whose end
 * positions sit in MoveDic so MoveImmediately can snap them; Ending sets a flag that makes all
 * three network handlers ignore later packets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CharManager_Bomb_Classic : CharManager_Classic
{
	/// <summary>
	/// UID of the character holding the bomb; 0 means nobody holds it, which ResetBomb, Bomb and
	/// DanceTime check before touching a controller.
	/// </summary>
	private uint m_NowBombUser;
	/// <summary>
	/// Set from the init packet and overwritten with the next team on every scoreboard packet.
	/// </summary>
	private TEAM m_NowBombTeam;

	/// <summary>
	/// Holder UID queued per team by ChangeBombPos while dancing; DanceTimeEnd replays it, and 0
	/// means nothing is queued.
	/// </summary>
	private uint m_TeamATaget;
	private uint m_TeamBTaget;

	/// <summary>
	/// Init replaces these arrays with two or three entries per team, taken from the Red and Blue
	/// children of the loaded dummies.
	/// </summary>
	public Transform[]					m_TeamAPos_Start;	// 팀A 캐릭터 시작 위치
	public Transform[]					m_TeamBPos_Start;	// 팀B 캐릭터 시작 위치

	public Transform[]					m_TeamAPos_Ingame;	// 팀A 캐릭터 게임 중 위치
	public Transform[]					m_TeamBPos_Ingame;	// 팀B 캐릭터 게임 중 위치

	/// <summary>
	/// Same controllers as bcx, but keyed by user UID because the server names bomb holders by UID;
	/// AddChar overwrites the entry for a repeated UID.
	/// </summary>
	protected Dictionary<uint, CharCtrl_Classic_Bomb>	m_CharCtrl_UID	= new Dictionary<uint, CharCtrl_Classic_Bomb>();

	/// <summary>
	/// UID to spot index within the team, filled by SetGamePos and pruned by RemoveUser.
	/// </summary>
	private Dictionary<uint, int> m_SlotToPosSlot_TeamA = new Dictionary<uint, int>();
	private Dictionary<uint, int> m_SlotToPosSlot_TeamB = new Dictionary<uint, int>();

	/// <summary>
	/// Per-slot position and rotation saved at DanceTime and restored by ReturnOwnPosition; both
	/// are filled together so they share keys.
	/// </summary>
	private Dictionary<int, Vector3> m_PrePosition = new Dictionary<int, Vector3>();
	private Dictionary<int, Quaternion> m_PreQuaternion = new Dictionary<int, Quaternion>();

	/// <summary>
	/// UID of the character standing on the team's first spot; ChangeBombPos swaps the new bomb
	/// holder into it.
	/// </summary>
	private uint TeamATop;
	private uint TeamBTop;

	private InGameManager_BombClassic m_IngameManager;

	/// <summary>
	/// Winner layouts for three, two and one dancers, chosen by DanceTime.
	/// </summary>
	private Transform m_triple;
	private Transform m_twin;
	private Transform m_solo;

	private int[] m_WinnerSlotList;
	private TEAM m_WinnerTeam;

	/// <summary>
	/// Set by Ending; the network handlers return early once it is true.
	/// </summary>
	private bool m_ending;

	/// <summary>
	/// Kept alive after Init because the in-game spot transforms are its children and SetPos reads
	/// them later, unlike the opening dummy, which is destroyed.
	/// </summary>
	private Transform IngameDummyTR;

	/// <summary>
	/// Every event subscribed here is unsubscribed in OnDestroy.
	/// </summary>
	protected override void Awake()
	{
		EventHub.Inst.OnRemoveUser			+= HandleOnRemoveUser;
		m_NotifyUser = new NetComponent_NotifyUserList();
		m_Mode = SceneManager.GameMode;

		EventHub.Inst.OnRecvPersonalScore_Bomb += RecvPersonalScore_Bomb;
		EventHub.Inst.OnRecvScoreBoardData_Bomb += RecvScoreBoardData_Bomb;
		EventHub.Inst.OnRecvInit_Bomb += RecvInit_Bomb;
	}

	protected override void OnDestroy()
	{
		EventHub.Inst.OnRemoveUser			-= HandleOnRemoveUser;

		Destroy( m_DanceTableObj );

		if( m_DummyTr != null )
		{
			Destroy( m_DummyTr.gameObject );
		}

		if(IngameDummyTR != null)
		{
			Destroy(IngameDummyTR.gameObject);
		}

		GameObject[] _list = new GameObject[m_CharDic.Count];
		m_CharDic.Values.CopyTo( _list, 0 );
		for( int i = 0; i < _list.Length; ++i )
			Destroy( _list[i] );
		m_NotifyUser.Dispose();

		if( m_footHold != null )
			Destroy( m_footHold );

		EventHub.Inst.OnRecvPersonalScore_Bomb -= RecvPersonalScore_Bomb;
		EventHub.Inst.OnRecvScoreBoardData_Bomb -= RecvScoreBoardData_Bomb;
		EventHub.Inst.OnRecvInit_Bomb -= RecvInit_Bomb;

		if(m_triple != null)
		{
			Destroy(m_triple.gameObject);
		}
		if(m_twin != null)
		{
			Destroy(m_twin.gameObject);
		}
		if(m_solo != null)
		{
			Destroy(m_solo.gameObject);
		}
	}

	/// <summary>
	/// Must run before SetGamePos, SetIngameDummyPos and SetPos, which index the spot arrays built
	/// here.
	/// </summary>
	public override void Init( PatternManager_Classic _pattern, int[] _fail )
	{
		m_FailNum = _fail;

		// 캐릭터 등록
		m_DanceTableObj = new GameObject("DanceTable");
		m_DanceTable = m_DanceTableObj.AddComponent<DanceTable>();
		float _bpm = _pattern.m_Keynote.BPM;
		m_DanceTable.LoadTable(_bpm, m_Mode);

		Transform OpeningDummyTR;
		Transform[] _teamAPos;
		Transform[] _teamBPos;

		// More than four users selects the six-player prefabs with three spots per team; four or
		// fewer selects the four-player prefabs with two. Spot i comes from child Red0i for team A
		// and Blue0i for team B.
		if(m_User.Length > 4)
		{
			m_DummyTr = ((GameObject)Instantiate(Resources.Load("Dummy/M_S_Dummy_BS_6"))).transform;
			OpeningDummyTR = ((GameObject)Instantiate(Resources.Load("Dummy/M_S_Dummy_BS_Opening6"))).transform;
			IngameDummyTR = ((GameObject)Instantiate(Resources.Load("Dummy/M_S_Dummy_BS_Ingame6"))).transform;
			
			DummyCount = m_User.Length;
			m_TeamAPos_Start = new Transform[3];
			m_TeamBPos_Start = new Transform[3];

			m_TeamAPos_Ingame = new Transform[3];
			m_TeamBPos_Ingame = new Transform[3];
			
			_teamAPos = new Transform[3];
			_teamBPos = new Transform[3];
			
			for(int i = 1; i < 4; ++i)
			{
				m_TeamAPos_Start[i-1] = m_DummyTr.FindChild("M_S_Red0" + i);
				// Each spot is flattened to y = 0 while keeping its x and z.
				m_TeamAPos_Start[i-1].position = new Vector3(m_TeamAPos_Start[i-1].position.x , 0.0f, m_TeamAPos_Start[i-1].position.z);
				m_TeamBPos_Start[i-1] = m_DummyTr.FindChild("M_S_Blue0" + i);
				m_TeamBPos_Start[i-1].position = new Vector3(m_TeamBPos_Start[i-1].position.x , 0.0f, m_TeamBPos_Start[i-1].position.z);

				m_TeamAPos_Ingame[i-1] = IngameDummyTR.FindChild("M_S_Red0" + i);
				m_TeamAPos_Ingame[i-1].position = new Vector3(m_TeamAPos_Ingame[i-1].position.x , 0.0f, m_TeamAPos_Ingame[i-1].position.z);
				m_TeamBPos_Ingame[i-1] = IngameDummyTR.FindChild("M_S_Blue0" + i);
				m_TeamBPos_Ingame[i-1].position = new Vector3(m_TeamBPos_Ingame[i-1].position.x , 0.0f, m_TeamBPos_Ingame[i-1].position.z);

				_teamAPos[i-1] = OpeningDummyTR.FindChild("M_S_Red0" + i);
				_teamAPos[i-1].position = new Vector3(_teamAPos[i-1].position.x , 0.0f, _teamAPos[i-1].position.z);
				_teamBPos[i-1] = OpeningDummyTR.FindChild("M_S_Blue0" + i);
				_teamBPos[i-1].position = new Vector3(_teamBPos[i-1].position.x , 0.0f, _teamBPos[i-1].position.z);
			}
		}
		else
		{
			m_DummyTr = ((GameObject)Instantiate(Resources.Load("Dummy/M_S_Dummy_BS_4"))).transform;
			OpeningDummyTR = ((GameObject)Instantiate(Resources.Load("Dummy/M_S_Dummy_BS_Opening4"))).transform;
			IngameDummyTR = ((GameObject)Instantiate(Resources.Load("Dummy/M_S_Dummy_BS_Ingame4"))).transform;
			
			DummyCount = m_User.Length;
			m_TeamAPos_Start = new Transform[2];
			m_TeamBPos_Start = new Transform[2];
			
			m_TeamAPos_Ingame = new Transform[2];
			m_TeamBPos_Ingame = new Transform[2];
			
			_teamAPos = new Transform[2];
			_teamBPos = new Transform[2];
			
			for(int i = 1; i < 3; ++i)
			{
				m_TeamAPos_Start[i-1] = m_DummyTr.FindChild("M_S_Red0" + i);
				m_TeamAPos_Start[i-1].position = new Vector3(m_TeamAPos_Start[i-1].position.x , 0.0f, m_TeamAPos_Start[i-1].position.z);
				m_TeamBPos_Start[i-1] = m_DummyTr.FindChild("M_S_Blue0" + i);
				m_TeamBPos_Start[i-1].position = new Vector3(m_TeamBPos_Start[i-1].position.x , 0.0f, m_TeamBPos_Start[i-1].position.z);
				
				m_TeamAPos_Ingame[i-1] = IngameDummyTR.FindChild("M_S_Red0" + i);
				m_TeamAPos_Ingame[i-1].position = new Vector3(m_TeamAPos_Ingame[i-1].position.x , 0.0f, m_TeamAPos_Ingame[i-1].position.z);
				m_TeamBPos_Ingame[i-1] = IngameDummyTR.FindChild("M_S_Blue0" + i);
				m_TeamBPos_Ingame[i-1].position = new Vector3(m_TeamBPos_Ingame[i-1].position.x , 0.0f, m_TeamBPos_Ingame[i-1].position.z);

				_teamAPos[i-1] = OpeningDummyTR.FindChild("M_S_Red0" + i);
				_teamAPos[i-1].position = new Vector3(_teamAPos[i-1].position.x , 0.0f, _teamAPos[i-1].position.z);
				_teamBPos[i-1] = OpeningDummyTR.FindChild("M_S_Blue0" + i);
				_teamBPos[i-1].position = new Vector3(_teamBPos[i-1].position.x , 0.0f, _teamBPos[i-1].position.z);
			}
		}
		// Users are seated on the opening spots in m_User order, counted separately per team; any
		// team other than TEAM_A goes to team B. Each team needs no more users than the layout has
		// spots, since the counters index the arrays directly.
		int redNum = 0;
		int blueNum = 0;
		for( int i = 0; i < m_User.Length; ++i )
		{
			AddChar( m_User[i], _bpm );
			if(m_User[i].m_Team == TEAM.TEAM_A)
			{
				m_CharDic[m_User[i].m_SlotNum].transform.position = _teamAPos[redNum].position;
				m_CharDic[m_User[i].m_SlotNum].transform.rotation = _teamAPos[redNum].rotation;
				redNum++;
			}
			else
			{
				m_CharDic[m_User[i].m_SlotNum].transform.position = _teamBPos[blueNum].position;
				m_CharDic[m_User[i].m_SlotNum].transform.rotation = _teamBPos[blueNum].rotation;
				blueNum++;
			}
		}

		// Winner layouts stay alive for DanceTime and are destroyed in OnDestroy.
		m_triple = ((GameObject)Instantiate(Resources.Load("Dummy/M_S_Dummy_TS_Bubble03"))).transform;
		m_twin = ((GameObject)Instantiate(Resources.Load("Dummy/M_S_Dummy_TS_Bubble02"))).transform;
		m_solo = ((GameObject)Instantiate(Resources.Load("Dummy/M_S_Dummy_TS_Bubble01"))).transform;

		// The opening spots were already copied into the characters' transforms above, so the
		// prefab is no longer needed.
		Destroy(OpeningDummyTR.gameObject);

		m_IngameManager = FindObjectOfType<InGameManager_BombClassic>();

		LoadDance();

		StartCoroutine( CheckLoading() );
	}

	// 팀 초기화
	public void SetGamePos()
	{
		// Seats every user on the team's start spots in m_User order, making the first user of
		// each team its top. The Add calls throw if a UID is already mapped, so this runs once per
		// match, and m_NowBombUser must already be set by RecvInit_Bomb before the holder is moved
		// to the front.
		int teamACount = 0;
		int teamBCount = 0;

		for(int i = 0; i < m_User.Length; i++)
		{
			if(m_User[i].m_Team == TEAM.TEAM_A)
			{
				SetPos(m_User[i].m_SlotNum, teamACount, TEAM.TEAM_A);
				m_SlotToPosSlot_TeamA.Add(m_User[i].m_UID, teamACount);

				if(teamACount == 0)
				{
					TeamATop = m_User[i].m_UID;
				}
				teamACount++;
			}
			else
			{
				SetPos(m_User[i].m_SlotNum, teamBCount, TEAM.TEAM_B);
				m_SlotToPosSlot_TeamB.Add(m_User[i].m_UID, teamBCount);

				if(teamBCount == 0)
				{
					TeamBTop = m_User[i].m_UID;
				}
				teamBCount++;
			}
		}

		// 폭탄맨 갱신
		ChangeBombPos( m_NowBombUser, m_NowBombTeam );
		// The holder gets its bomb with power 1; every other character is put into its ready
		// state.
		foreach(KeyValuePair<uint, CharCtrl_Classic_Bomb> pair in m_CharCtrl_UID)
		{
			if(pair.Key == m_NowBombUser)
			{
				pair.Value.SetBomb(true, 1, true);
			}
			else
			{
				pair.Value.Ready();
			}
		}

		// Shows again the name tags that Opening hid.
		EventHub.HideNameTag(false);
	}

	public void SetIngameDummyPos()
	{
		// Reseats everyone on the in-game spots, then swaps the bomb holder with the character on
		// the team's first spot instantly, whereas ChangeBombPos animates the swap.
		int teamACount = 0;
		int teamBCount = 0;
		
		for(int i = 0; i < m_User.Length; i++)
		{
			if(m_User[i].m_Team == TEAM.TEAM_A)
			{
				SetPos(m_User[i].m_SlotNum, teamACount, TEAM.TEAM_A, true);

				if(teamACount == 0)
				{
					TeamATop = m_User[i].m_UID;
					
				}
				teamACount++;
			}
			else
			{
				SetPos(m_User[i].m_SlotNum, teamBCount, TEAM.TEAM_B, true);

				if(teamBCount == 0)
				{
					TeamBTop = m_User[i].m_UID;
				}
				teamBCount++;
			}
		}
		
		uint switchUID = 0;
		
		if(m_NowBombTeam == TEAM.TEAM_A)
		{
			switchUID = TeamATop;
			TeamATop = m_NowBombUser;
		}
		else if(m_NowBombTeam == TEAM.TEAM_B)
		{
			switchUID = TeamBTop;
			TeamBTop = m_NowBombUser;
		}

		
		// Holder already at the front: nothing to swap.
		if(m_NowBombUser == switchUID)
		{
			return;
		}
		
		bool switchBool = m_CharCtrl_UID.ContainsKey(switchUID);
		bool bombBool = m_CharCtrl_UID.ContainsKey(m_NowBombUser);

		// Both present: exchange position and rotation. If the front character is gone, the holder
		// simply takes spot 0 of its team.
		if(switchBool && bombBool != false)
		{
			Vector3 switchPos = m_CharCtrl_UID[switchUID].transform.position;
			Quaternion switchQuaternion = m_CharCtrl_UID[switchUID].transform.rotation;
			
			m_CharCtrl_UID[switchUID].transform.position = m_CharCtrl_UID[m_NowBombUser].transform.position;
			m_CharCtrl_UID[switchUID].transform.rotation = m_CharCtrl_UID[m_NowBombUser].transform.rotation;
			
			
			m_CharCtrl_UID[m_NowBombUser].transform.position = switchPos;
			m_CharCtrl_UID[m_NowBombUser].transform.rotation = switchQuaternion;
		}
		else if(bombBool)
		{
			if(m_NowBombTeam == TEAM.TEAM_A)
			{
				m_CharCtrl_UID[m_NowBombUser].transform.position = m_TeamAPos_Ingame[0].position;
				m_CharCtrl_UID[m_NowBombUser].transform.rotation = m_TeamAPos_Ingame[0].rotation;
			}
			else
			{
				m_CharCtrl_UID[m_NowBombUser].transform.position = m_TeamBPos_Ingame[0].position;
				m_CharCtrl_UID[m_NowBombUser].transform.rotation = m_TeamBPos_Ingame[0].rotation;
			}
		}
	}

	protected override void RemoveUser( uint _uid )
	{
		// Drops the user from the UID maps and, for each matching m_User record, destroys the
		// character and removes its slot from m_CharDic, bcx and m_CharInfo. The m_User entry
		// itself stays, so later seating loops still count it and SetPos skips its missing slot,
		// leaving that spot empty.
		if( m_CharCtrl_UID.ContainsKey(_uid) )
			m_CharCtrl_UID.Remove(_uid);
		if( m_SlotToPosSlot_TeamA.ContainsKey(_uid) )
		{
			m_SlotToPosSlot_TeamA.Remove( _uid );
		}
		else if( m_SlotToPosSlot_TeamB.ContainsKey(_uid) )
		{
			m_SlotToPosSlot_TeamB.Remove( _uid );
		}

		for( int i = 0; i < m_User.Length; ++i )
		{
			if( m_User[i].m_UID == _uid )
			{
				int slot = m_User[i].m_SlotNum;

				m_DisconnetUser.Add( slot );

				EventHub.DisconnectUser( slot );
				if( m_CharDic.ContainsKey(slot) )
				{
					Destroy( m_CharDic[slot] );
					m_CharDic.Remove( slot );
					bcx.Remove(slot);
					m_CharInfo.Remove(slot);
				}
			}
		}

		// When exactly one character remains, ranked classic mode ends the match; otherwise a
		// player who is not an observer gets the exit button on the shortcut UI.
		if(m_CharDic.Count == 1)
		{
			if(m_Mode == GAMEMODE.RANK_CLASSIC)
			{
				InGameManager_RankingMatchClassic manager = FindObjectOfType<InGameManager_RankingMatchClassic>();
				
				manager.ForcedTermination();
			}
			else if(!PlayerInfo.Inst.IsObserver)
			{
				GameObject ingameShortcutUI = UIManager.Inst.UIObj(UITYPE.INGAME_SHORTCUT);
				
				if(ingameShortcutUI)
				{
					ingameShortcutUI.GetComponent<Ingame_Shortcut>().SetActive_Exit(true);
				}
			}
		}
	}


	// 캐릭터들 위치 변경
	protected void SetPos(int _slotNum, int _posNum, TEAM _team, bool _isIngamePos = false)
	{
		// Slots with no character and teams other than A or B are ignored; _posNum must fit the
		// chosen array, which holds two or three spots.
		if(m_CharDic.ContainsKey(_slotNum))
		{
			if(_team == TEAM.TEAM_A)
			{
				if(_isIngamePos)
				{
					m_CharDic[_slotNum].transform.position = m_TeamAPos_Ingame[_posNum].position;
					m_CharDic[_slotNum].transform.rotation = m_TeamAPos_Ingame[_posNum].rotation;
				}
				else
				{
					m_CharDic[_slotNum].transform.position = m_TeamAPos_Start[_posNum].position;
					m_CharDic[_slotNum].transform.rotation = m_TeamAPos_Start[_posNum].rotation;
				}
			}
			else if(_team == TEAM.TEAM_B)
			{
				if(_isIngamePos)
				{
					m_CharDic[_slotNum].transform.position = m_TeamBPos_Ingame[_posNum].position;
					m_CharDic[_slotNum].transform.rotation = m_TeamBPos_Ingame[_posNum].rotation;
				}
				else
				{
					m_CharDic[_slotNum].transform.position = m_TeamBPos_Start[_posNum].position;
					m_CharDic[_slotNum].transform.rotation = m_TeamBPos_Start[_posNum].rotation;
				}
			}
		}
	}

	private void RecvInit_Bomb(TEAM _bombTeam, TEAM[] _team,
	                           UInt32[] _life,
	                           UInt32[] _user1, UInt32[] _user2, UInt32[] _user3,
	                           UInt32[] _win, UInt32[] _draw, UInt32[] lose)
	{
		// init------------------------------------------------------------------------

		if( m_ending ) return;

		// Takes the first index whose team matches the bomb team and uses that index's _user1
		// entry as holder; with no match the index stays 0. Only state is recorded here;
		// SetGamePos applies it.
		int slotNum = 0;

		for(int i = 0; i < _team.Length; i++)
		{
			if(_team[i] == _bombTeam)
			{
				slotNum = i;
				break;
			}
		}
		m_NowBombUser = _user1[slotNum];
		m_NowBombTeam = _bombTeam;
	}

	private void RecvPersonalScore_Bomb(byte[] _slot, UInt32[] _mission, UInt32[] _score, MISSION_JUDGE[] _judge, UInt32[] _comboCount, bool[] _isJudged)
	{
		// personalscore-----------------------------------------------------------------------------

		if( m_ending ) return;

		// Slots without a controller are skipped. The mission value is stored only on a JUDGE_END
		// judgment, while every judgment is shown over the head.
		for( int i = 0; i < _slot.Length; ++i )
		{
			if( bcx.ContainsKey(_slot[i]) == false )
				continue;
			if( _judge[i] == MISSION_JUDGE.JUDGE_END )
				m_Mission[_slot[i]] = _mission[i];
			bcx[_slot[i]].HeadJudge( _judge[i] );
		}
	}

	private void RecvScoreBoardData_Bomb(byte result, UInt32 _nowBombUser, TEAM _nowBombTeam, byte _nowBombPower, UInt32 _nextBombUser, TEAM _nextBombTeam, byte _nextBombPower, UInt32 teamALife, UInt32 teamBLife)
	{
		if( m_ending ) return;

		// The team is updated and any running swap snapped to its end before the result is
		// handled, so a new swap never starts while an old one still owns MoveDic entries.
		m_NowBombTeam = _nextBombTeam;

		MoveImmediately();

		switch(result)
		{
		case 1: //_nowBombUser = 0, 내 순서. 이전 사용자에게서 폭탄을 뺏고 폭탄을 준다.
			
			// Result 1 clears the current holder first, so SetBomb treats the next user as new and
			// moves them to the front; the camera then follows the next team.
			ResetBomb();
			SetBomb(_nextBombUser, _nextBombTeam, _nextBombPower);
			EventHub.ChangeTeamCamera(_nextBombTeam);
			
			break;
			
		case 2: //_nowBombUser = 나, 진행하던 사용자가 있고 그 사람이 내 팀.
			
			// Result 2 explodes the bomb only if the server's current holder matches the local
			// one, then passes a bomb of power 1; if the next user is that same holder, SetBomb
			// only updates the power.
			if(_nowBombUser == m_NowBombUser)
			{
				Bomb();
			}
			SetBomb(_nextBombUser, _nextBombTeam, 1);
			
			break;
			
		case 3: //_nowBombUser = 나, 진행하던 사용자가 있고 그 사람이 적팀.
			
			// Result 3 plays the shield effect on the next team's other members, then passes the
			// bomb. Any other result only updates the team and snaps moves.
			SetShield(_nextBombTeam, _nextBombUser);
			SetBomb(_nextBombUser, _nextBombTeam, _nextBombPower);
			
			break;
		}
	}


	public void ResetBomb()
	{
		// Returns at once when nobody holds the bomb.
		if( m_NowBombUser == 0 )
			return;

		if( m_CharCtrl_UID.ContainsKey(m_NowBombUser) )
			m_CharCtrl_UID[m_NowBombUser].SetBomb( false, 0, true );
		m_NowBombUser = 0;
	}

	// 상황 발생 시 서버에서 받아서 폭탄맨 세팅
	public void SetBomb(uint _uid, TEAM _team, byte _power)
	{
		// 이미 폭탄을 손에 들고 있는 경우 폭탄의 색만 바꿈
		if(m_NowBombUser == _uid)
		{
			if( m_CharCtrl_UID.ContainsKey(_uid) )
				m_CharCtrl_UID[_uid].SetBombPower(_power);
		}
		else
		{
			// A new holder is moved to the team front first; during dance time only the power is
			// set and DanceTimeEnd shows the bomb later. The UID is recorded even if no controller
			// exists for it.
			ChangeBombPos( _uid, _team );
			
			if(!m_IngameManager.NowDanceTime)
			{
				if( m_CharCtrl_UID.ContainsKey(_uid) )
					m_CharCtrl_UID[_uid].SetBomb( true, _power, true );
			}
			else
			{
				if( m_CharCtrl_UID.ContainsKey(_uid) )
					m_CharCtrl_UID[_uid].SetBombPower(_power);
			}
			m_NowBombUser = _uid;
		}
	}

	// 상황 발생 시 폭탄 넘겨주면서 쉴드 안의 캐릭터 세팅
	private void SetShield(TEAM _nextBombTeam, uint _nextBombUser)
	{
		for(int i = 0; i < m_User.Length; i++)
		{
			// Only characters still present get the effect, and the next holder is excluded.
			if(m_User[i].m_Team == _nextBombTeam && m_User[i].m_UID != _nextBombUser)
			{
				if( m_CharCtrl_UID.ContainsKey(m_User[i].m_UID) )
					m_CharCtrl_UID[m_User[i].m_UID].ShieldEffect();
			}
		}
	}

	// 상활 발생 시 폭탄 터지게
	public void Bomb()
	{
		if( m_NowBombUser != 0 && m_CharCtrl_UID.ContainsKey(m_NowBombUser) )
			m_CharCtrl_UID[m_NowBombUser].Bomb();
	}

	// 춤추는 시간
	public void DanceTime(int[] _winnerSlotList, TEAM _winnerTeam)
	{
		// Finishes any swap before saving each character's position and rotation, so
		// ReturnOwnPosition restores final spots, not mid-move ones.
		MoveImmediately();

		m_PrePosition.Clear();
		m_PreQuaternion.Clear();

		foreach(KeyValuePair<int, CharCtrl_Ingame> _bcx in bcx)
		{
			((CharCtrl_Classic_Bomb)_bcx.Value).DanceTime();
			m_PrePosition.Add(_bcx.Key, _bcx.Value.transform.position);
			m_PreQuaternion.Add(_bcx.Key, _bcx.Value.transform.rotation);
		}


		// The holder's bomb is hidden during the dance; DanceTimeEnd shows it again.
		if(m_NowBombUser != 0 && m_CharCtrl_UID.ContainsKey(m_NowBombUser))
			m_CharCtrl_UID[m_NowBombUser].SetBomb(false, 0, false);

		m_WinnerTeam = _winnerTeam;
		m_WinnerSlotList = _winnerSlotList;
		int winnerLength = m_WinnerSlotList.Length;

		Transform _winnerDummy;
		// Two winners use the twin layout, three the triple, and any other count the solo layout.
		switch(winnerLength)
		{
		case 2:
			_winnerDummy = m_twin;
			break;
		case 3:
			_winnerDummy = m_triple;
			break;
		default:
			_winnerDummy = m_solo;
			break;
		}

		// Winner i goes to the layout's child M_S_Char0(i+1); a winner whose slot has no
		// controller is skipped but keeps its index.
		for(int i = 0; i < winnerLength; i++)
		{
			if(bcx.ContainsKey(m_WinnerSlotList[i]))
			{
				CharCtrl_Classic_Bomb _charCtrl = (CharCtrl_Classic_Bomb)bcx[m_WinnerSlotList[i]];
				
				Transform _position = _winnerDummy.Find("M_S_Char0" + (i + 1));
				_charCtrl.SetPosImmediately(_position);
			}
		}
	}

	public void DanceTimeEnd()
	{
		// Restores saved positions before replaying queued moves, so a swap starts from each
		// character's own spot. The manager must have left dance time by now, or ChangeBombPos
		// would only queue the target again and the reset below would discard it.
		ReturnOwnPosition();

		//춤추는 동안 캐릭터가 폭탄을 뺏어서 이동이 않아오고 있을수도 있으므로 여기서 캐릭터의 폭탄 상황에 따라 세팅해준다
		if( m_NowBombUser != 0 && m_CharCtrl_UID.ContainsKey(m_NowBombUser) )
			m_CharCtrl_UID[m_NowBombUser].SetBomb(true, 0, true);

		//춤추는동안 폭탄을 훔쳐서 팀탑에 대한 이동 데이터가 쌓여있다면 여기서 처리한다
		if(m_TeamATaget != 0)
		{
			ChangeBombPos(m_TeamATaget, TEAM.TEAM_A);
			m_TeamATaget = 0;
		}
		if(m_TeamBTaget != 0)
		{
			ChangeBombPos(m_TeamBTaget, TEAM.TEAM_B);
			m_TeamBTaget = 0;
		}
	}

	// 춤추기 전 팀탑 위치
	private void ReturnOwnPosition()
	{
		// Only characters saved in DanceTime are moved; both dictionaries are read with the same
		// key.
		foreach(KeyValuePair<int, CharCtrl_Ingame> bCX in bcx)
		{
			CharCtrl_Classic_Bomb value = (CharCtrl_Classic_Bomb)bCX.Value;
			
			if(m_PrePosition.ContainsKey(bCX.Key))
			{
				value.SetPosImmediately(m_PrePosition[bCX.Key], m_PreQuaternion[bCX.Key]);
			}
		}
	}

	protected override void AddChar( UserInfo _info, float _bpm )
	{		
		// Registers the new character under its slot in m_CharInfo, m_CharDic, bcx and m_Mission,
		// whose Add calls throw on a repeated slot, and under its UID in m_CharCtrl_UID. Its
		// mission value starts at 0.
		GameObject _tempChar = new GameObject(_info.NickName);
		
		// Head 정보 입력----------------------------------------------------------------
		CharInfo _charInfo = _tempChar.AddComponent<CharInfo>();

		_charInfo.GetComponent<CharRnd>().SetSlotNumber( _info.m_SlotNum );
		_charInfo.m_SlotNum = _info.m_SlotNum;
		m_CharInfo.Add(_info.m_SlotNum, _charInfo);

		CustomFunction.InputCharInfo(_charInfo, _info, true, false);

		// 관리용 스크립트
		CharCtrl_Ingame charCtrl = _tempChar.AddComponent<CharCtrl_Classic_Bomb>();
		charCtrl.m_Slot = _info.m_SlotNum;
		charCtrl.m_Gender = _info.Gender;
		charCtrl.m_Figure = _info.Figure;
		charCtrl.m_BPM = _bpm;
		charCtrl.SetUserInfo( _info );

		m_CharDic.Add(_info.m_SlotNum, _tempChar);
		bcx.Add(_info.m_SlotNum, charCtrl);

		m_Mission.Add(_info.m_SlotNum, 0);

		charCtrl.Init("ClassicDance_Bomb", m_Mode);

		((CharCtrl_Classic_Bomb)charCtrl).SetTeam(_info.m_Team);
		if( m_CharCtrl_UID.ContainsKey(_info.m_UID) )
			m_CharCtrl_UID[_info.m_UID] = ((CharCtrl_Classic_Bomb)charCtrl);
		else
			m_CharCtrl_UID.Add(_info.m_UID, ((CharCtrl_Classic_Bomb)charCtrl));
	}

	//--- 시작, 엔딩 전용 함수
	public void Opening()
	{
		foreach(CharCtrl_Classic_Bomb bcd in m_CharCtrl_UID.Values)
		{
			bcd.Opening();
		}

		// Name tags stay hidden until SetGamePos shows them.
		EventHub.HideNameTag(true);
	}

	public void Ending(TEAM winner)
	{
		// m_ending stops later packets from changing bomb state, and StopAllCoroutines halts any
		// swap animation on this component.
		EventHub.HideNameTag(true);
		m_ending = true;
		StopAllCoroutines();

		// A draw is staged as a team A win.
		if(winner == TEAM.NONE)
		{
			winner = TEAM.TEAM_A;
		}

		foreach(KeyValuePair<uint, CharCtrl_Classic_Bomb> pair in m_CharCtrl_UID)
		{
			pair.Value.Ending(winner);
		}

		Transform _dummy;
		Transform[] _teamBombDummy;

		// Ending spots come from children M_S_Ending01 up to 03 in the six-player prefab or up to
		// 02 in the four-player one, again flattened to y = 0.
		if(m_User.Length > 4)
		{
			_dummy = ((GameObject)Instantiate(Resources.Load("Dummy/M_S_Dummy_BS_Ending6"))).transform;
			m_TeamAPos_Start = new Transform[3];
			_teamBombDummy = new Transform[3];
			
			for(int i = 1; i < 4; ++i)
			{
				_teamBombDummy[i-1] = _dummy.FindChild("M_S_Ending0" + i);
				_teamBombDummy[i-1].position = new Vector3(_teamBombDummy[i-1].position.x , 0.0f, _teamBombDummy[i-1].position.z);
			}
		}
		else
		{
			_dummy = ((GameObject)Instantiate(Resources.Load("Dummy/M_S_Dummy_BS_Ending4"))).transform;
			_teamBombDummy = new Transform[2];
			
			for(int i = 1; i < 3; ++i)
			{
				_teamBombDummy[i-1] = _dummy.FindChild("M_S_Ending0" + i);
				_teamBombDummy[i-1].position = new Vector3(_teamBombDummy[i-1].position.x , 0.0f, _teamBombDummy[i-1].position.z);
			}
		}

		// Only winners are moved, in m_User order; teamNum advances even for a removed character,
		// so its spot stays empty.
		int teamNum = 0;
		for( int i = 0; i < m_User.Length; ++i )
		{
			if(m_User[i].m_Team == winner)
			{
				if( m_CharDic.ContainsKey(m_User[i].m_SlotNum) )
				{
					m_CharDic[m_User[i].m_SlotNum].transform.position = _teamBombDummy[teamNum].position;
					m_CharDic[m_User[i].m_SlotNum].transform.rotation = _teamBombDummy[teamNum].rotation;
				}
				teamNum++;
			}
		}
	}


	//--- 팀탑 처리
	private void ChangeBombPos(uint _uid1,  TEAM _team)
	{
		// While dancing, the target is only stored per team for DanceTimeEnd. Otherwise the team
		// top becomes _uid1 and the old top becomes _uid2; a team other than A or B leaves _uid2
		// at 0 and changes no top.
		uint _uid2 = 0;
		if(m_IngameManager.NowDanceTime)
		{
			if(_team == TEAM.TEAM_A)
			{
				m_TeamATaget = _uid1;
			}
			else
			{
				m_TeamBTaget = _uid1;
			}
			return;
		}
		else
		{
			if(_team == TEAM.TEAM_A)
			{
				_uid2 = TeamATop;
				TeamATop = _uid1;
			}
			else if(_team == TEAM.TEAM_B)
			{
				_uid2 = TeamBTop;
				TeamBTop = _uid1;
			}
			
			if(_uid1 == _uid2)
			{
				return;
			}
			
			bool _uid2Tr = m_CharCtrl_UID.ContainsKey(_uid2);
			bool _uid1Tr = m_CharCtrl_UID.ContainsKey(_uid1);
			
			// With both characters present they trade places; if the old top is gone, the new
			// holder moves to spot 0 of its team. If neither exists, no coroutine starts and the
			// flag stays set until MoveImmediately clears it.
			m_isMoveTop = true;
			if(_uid2Tr && _uid1Tr != false)
			{
				StartCoroutine(ChangePos(m_CharCtrl_UID[_uid2].transform, m_CharCtrl_UID[_uid1].transform));
			}
			else if(_uid1Tr)
			{
				StartCoroutine(ChangePos(m_CharCtrl_UID[_uid1].transform, _team));
			}
		}
	}

	/// <summary>
	/// True while a top swap may be running; MoveDic maps each moving transform to the position it
	/// must end at.
	/// </summary>
	public bool m_isMoveTop;
	private Dictionary<Transform, Vector3> MoveDic = new Dictionary<Transform, Vector3>();

	public void MoveImmediately()
	{
		// Stops every coroutine on this component, not only the swaps, then snaps each
		// still-existing transform to its target; rotation is not touched.
		if(m_isMoveTop)
		{
			StopAllCoroutines();

			foreach(KeyValuePair<Transform, Vector3> _dic in MoveDic)
			{
				if(_dic.Key != null)
				{
					_dic.Key.position = MoveDic[_dic.Key];
				}
			}
			MoveDic.Clear();
			m_isMoveTop = false;
		}


	}

	private IEnumerator ChangePos(Transform _slot1Trans, TEAM _team)
	{
		// Animates a lone character toward the team's first start spot. Each step adds 0.04 to
		// temp, so the loop runs roughly 25 times with Yielders.GetSecond(0.01f) between steps.
		// The x offset grows by 0.5 * 0.02 * 4 = 0.04 per step while temp is at most 0.5 and
		// shrinks afterwards, and the final assignment sets topPos exactly.
		Vector3 topPos = Vector3.zero;
		if(_team == TEAM.TEAM_A)
		{
			topPos = m_TeamAPos_Start[0].position;
		}
		else if(_team == TEAM.TEAM_B)
		{
			topPos = m_TeamBPos_Start[0].position;
		}
		Vector3 minPos = new Vector3(0.5f, 0.0f, 0.0f);
		float temp = 0.0f;
		float speed = 4.0f;//이동 속도

		// Add throws if this transform already has a pending move in MoveDic.
		MoveDic.Add(_slot1Trans, topPos);
		
		while(temp <= 1.0f)
		{
			if(_slot1Trans != null){
				_slot1Trans.position -= topPos * (0.01f) * speed;
				if(temp <= 0.5f)
				{
					_slot1Trans.position += minPos * (0.02f) * speed;
				}
				else
				{
					_slot1Trans.position -= minPos * (0.02f) * speed;
				}
			}
			temp += (0.01f) * speed; 	
			yield return Yielders.GetSecond(0.01f);
		}
		
		if(_slot1Trans != null){
			_slot1Trans.position = topPos;
		}
		MoveDic.Remove(_slot1Trans);
		m_isMoveTop = false;
	}


	private IEnumerator ChangePos(Transform _slot1Trans, Transform _slot2Trans)
	{
		// _slot1Trans, the old top, ends at lowPos, the other's x and z, and _slot2Trans, the new
		// holder, ends at topPos. Each step moves each by 0.04 of the x/z gap: with slot1 at x = 0
		// and slot2 at x = 2, temp1 is -0.08 on x, so slot1 gains 0.08 per step and reaches about
		// 2 after 25 steps.
		float temp = 0.0f;
		float speed = 4.0f;//이동 속도

		Vector3 lowPos = new Vector3(_slot2Trans.position.x, _slot1Trans.position.y, _slot2Trans.position.z);
		Vector3 topPos = new Vector3(_slot1Trans.position.x, _slot2Trans.position.y, _slot1Trans.position.z);
		
		Vector3 diff1 = _slot1Trans.position - _slot2Trans.position;
		Vector3 diff2 = _slot2Trans.position - _slot1Trans.position;
		
		Vector3 temp1 = new Vector3(diff1.x, 0.0f, diff1.z) * (0.01f) * speed;
		Vector3 temp2 = new Vector3(diff2.x, 0.0f, diff2.z) * (0.01f) * speed;
		
		// Opposite x offsets of 0.04 per step bend the two paths to opposite sides in the first
		// half and back in the second.
		Vector3 minPos = new Vector3(0.5f, 0.0f, 0.0f) * (0.02f) * speed;

		MoveDic.Add(_slot1Trans, lowPos);
		MoveDic.Add(_slot2Trans, topPos);


		while(temp <= 1.0f)
		{
			if(_slot1Trans != null){
				_slot1Trans.position -= temp1;
				if(temp <= 0.5f)
				{
					_slot1Trans.position += minPos;
				}
				else
				{
					_slot1Trans.position -= minPos;
				}
			}
			
			if(_slot2Trans != null){
				_slot2Trans.position -= temp2;
				if(temp <= 0.5f)
				{
					_slot2Trans.position -= minPos;
				}
				else
				{
					_slot2Trans.position += minPos;
				}
			}
			
			temp += (0.01f) * speed;
			
			yield return Yielders.GetSecond(0.01f);
		}
		
		// The end positions are set exactly, removing float drift, and only existing transforms
		// are taken out of MoveDic.
		if(_slot1Trans != null){
			_slot1Trans.position = lowPos;
			MoveDic.Remove(_slot1Trans);
		}
		
		if(_slot2Trans != null){
			_slot2Trans.position = topPos;
			MoveDic.Remove(_slot2Trans);
		}
		m_isMoveTop = false;
	} 
}
