/*
 * Manages all characters in the meeting classic mode. It creates one CharCtrl_Meeting per user
 * keyed by slot number, seats them when meeting init completes, and routes local and partner
 * scores to proposal animations or failure results. It also rotates male seats with a short
 * animated hop, moves characters to showtime markers and back, and hides everyone but the local
 * player and partner by layer. Mgr is found only in RecvMeetingInitComplete, so scoring relies on
 * that event having fired first, and DanceTimeEnd relies on DanceTime having saved poses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharManager_MeetingClassic : CharManager_Classic 
{
	/// <summary>
	/// True while any ChangePos coroutine is running, since each one raises count at its start and
	/// lowers it when it finishes.
	/// </summary>
	public bool MovingChar
	{ 
		get { 
			if(count == 0) {
				return false;
			} else {
				return true;		
			}
		}
	}

	IngameManager_MeetingClassic Mgr;
	/// <summary>
	/// Positions and rotations saved by DanceTime per slot key, and restored by DanceTimeEnd.
	/// </summary>
	Dictionary<int, Vector3> PrePos = new Dictionary<int, Vector3>();
	Dictionary<int, Quaternion> PreRot = new Dictionary<int, Quaternion>();

	Transform m_DanceTimeDummy;

	int count = 0;
	bool m_isWaitingMove;
	/// <summary>
	/// Scratch holder for the UID being compared in DrawCharacter.
	/// </summary>
	uint m_TempUID;

	/// <summary>
	/// Subscribes to three EventHub events and creates the showtime marker object whose children
	/// DanceTime uses as spots; OnDestroy undoes both.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		EventHub.Inst.OnRecvMeetingInitComplete += RecvMeetingInitComplete;
		EventHub.Inst.OnRecvPartnerScore += RecvPartnerScore;
		EventHub.Inst.OnMeetingMode_CharacterDraw += DrawCharacter;

		m_DanceTimeDummy = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Dummy/M_S_Meeting_Showtime"))).transform;
	}

	protected override void OnDestroy() 
	{
		base.OnDestroy();

		EventHub.Inst.OnRecvMeetingInitComplete -= RecvMeetingInitComplete;
		EventHub.Inst.OnRecvPartnerScore -= RecvPartnerScore;
		EventHub.Inst.OnMeetingMode_CharacterDraw -= DrawCharacter;

		if(m_DanceTimeDummy != null)
		{
			Destroy(m_DanceTimeDummy.gameObject);
		}
	}	

	void RecvMeetingInitComplete()
	{
		for(int i = 0; i< m_User.Length; i++)
		{
			// Each user's slot number is used as the bcx key, matching how AddChar stores controllers.
			if(bcx.ContainsKey(m_User[i].m_SlotNum))
			{
				SetPos(m_User[i].m_SlotNum, (int)MeetingMode_UI.Inst.GetType(m_User[i].m_SlotNum));
				((CharCtrl_Meeting)bcx[m_User[i].m_SlotNum]).NowPos = MeetingMode_UI.Inst.GetType(m_User[i].m_SlotNum);
			}
		}
		Mgr = FindObjectOfType<IngameManager_MeetingClassic>();
	}
	/// <summary>
	/// Builds the dance table at the song's BPM, then requires 1 to 6 users before creating the
	/// meeting seat markers. Marker heights are flattened to 0 and characters are created in m_User
	/// order. LoadDance runs only after every controller exists, so SetMeetingAni can reach each
	/// one.
	/// </summary>
	public override void Init(PatternManager_Classic _pattern, int[] _fail)
	{
		m_FailNum = _fail;
		m_DanceTableObj = new GameObject("DanceTable");
		m_DanceTable = m_DanceTableObj.AddComponent<DanceTable>( );
		float _bpm = _pattern.m_Keynote.BPM;
		m_DanceTable.LoadTable(_bpm, m_Mode);

		if(m_User.Length < 1 || m_User.Length > 6)
		{
			Debug.LogError("CharManager_MeetingClassic.Init(), m_User.Length : " + m_User.Length);
		}
		else
		{
			m_DummyTr = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Dummy/M_S_Dummy_Meeting"))).transform;
			DummyCount = m_User.Length;
		}

		m_CharPos = new Transform[m_DummyTr.childCount];
		for(int i = 0; i< m_CharPos.Length; i++)
		{
			m_CharPos[i] = m_DummyTr.GetChild(i);
			m_CharPos[i].position = new Vector3(m_CharPos[i].position.x, 0, m_CharPos[i].position.z);
		}

		for(int i = 0; i< m_User.Length; i++)
		{
			AddChar(m_User[i], _bpm);
		}
		LoadDance();
		StartCoroutine(CheckLoading());
	}
	/// <summary>
	/// Registers the character under its slot number in m_CharInfo, m_CharDic, bcx and m_Mission;
	/// Dictionary.Add throws if two users share a slot. The controller gets its BPM and user info
	/// before Init, which builds its animator.
	/// </summary>
	protected override void AddChar(UserInfo _info, float _bpm)
	{
		GameObject _oGameObj = new GameObject(_info.NickName);
		CharInfo _scInfo = _oGameObj.AddComponent<CharInfo>();
		_scInfo.GetComponent<CharRnd>().SetSlotNumber(_info.m_SlotNum);
		_scInfo.m_SlotNum = _info.m_SlotNum;
		m_CharInfo.Add(_info.m_SlotNum, _scInfo);
		CustomFunction.InputCharInfo(_scInfo, _info, true, false);

		CharCtrl_Meeting _scContoller = _oGameObj.AddComponent<CharCtrl_Meeting>();
		_scContoller.m_Slot = _info.m_SlotNum;
		_scContoller.m_Gender = _info.Gender;
		_scContoller.m_Figure = _info.Figure;
		
		_scContoller.m_BPM = _bpm;
		_scContoller.SetUserInfo(_info);
		m_CharDic.Add(_info.m_SlotNum, _oGameObj);
		bcx.Add(_info.m_SlotNum, _scContoller);
		m_Mission.Add(_info.m_SlotNum, 0);

		_scContoller.Init(m_Mode);
	}
	/// <summary>
	/// Rotates only male seats, one step each: Male1 goes to marker 1, Male2 to marker 2, and Male3
	/// back to marker 0, so m_CharPos needs at least three entries. Female seats have no case and
	/// stay put. NowPos changes at once while the move is still animating.
	/// </summary>
	public void MoveNext()
	{
		for(int n = 0; n< m_User.Length; n++)
		{
			int i = m_User[n].m_SlotNum;
			if(bcx.ContainsKey(i))
			{
				MeetingGenderType _nowType = ((CharCtrl_Meeting)bcx[i]).NowPos;
				switch(_nowType)
				{
				case MeetingGenderType.Male1:
					MovePos(bcx[i].transform, m_CharPos[1].position);
					((CharCtrl_Meeting)bcx[i]).NowPos = MeetingGenderType.Male2;
					break;
				case MeetingGenderType.Male2:
					MovePos(bcx[i].transform, m_CharPos[2].position);
					((CharCtrl_Meeting)bcx[i]).NowPos = MeetingGenderType.Male3;
					break;
				case MeetingGenderType.Male3:
					MovePos(bcx[i].transform, m_CharPos[0].position);
					((CharCtrl_Meeting)bcx[i]).NowPos = MeetingGenderType.Male1;
					break;
				}
			}
		}
	}

	void MovePos(Transform _target, Vector3 _pos)
	{
		StartCoroutine(ChangePos(_target, _pos));
	}

	/// <summary>
	/// Moves in fixed steps of 0.04 of the horizontal gap per tick (0.01 times speed 4), for about
	/// 25 ticks. During the first half it also pushes +0.04 on world x, and -0.04 during the second
	/// half, making a sideways arc that cancels out. The final snap to lowPos keeps the starting
	/// height and removes rounding left by the steps.
	/// </summary>
	IEnumerator ChangePos(Transform _targe, Vector3 _pos)
	{
		float temp = 0;
		float speed = 4f;

		Vector3 lowPos = new Vector3(_pos.x, _targe.position.y, _pos.z);
		Vector3 diff1 = _targe.position - _pos;
		Vector3 temp1 = new Vector3(diff1.x, 0, diff1.z) * 0.01f * speed;
		Vector3 minPos = new Vector3(0.5f, 0f, 0) * 0.02f * speed;

		count++;
		while(temp <= 1f)
		{
			_targe.position -= temp1;
			if(temp <= 0.5f)
			{
				_targe.position += minPos;	
			}
			else
			{
				_targe.position -= minPos;
			}

			temp += 0.01f * speed;
			yield return Yielders.GetSecond(0.01f);
		}
		_targe.position = lowPos;
		
		count--;
	}

	/// <summary>
	/// Handles the local score for the current mission only. In the My or Propose_Female turn the
	/// scoring character proposes. In other turns a NONE judge triggers a failed Result with the
	/// current m_FailNum entry and records the mission. m_FailIndex wraps to 0 once past the array
	/// and advances only for the local player's own slot.
	/// </summary>
	protected override void Score(uint _mission, uint _score, int _slot, MISSION_JUDGE _judge, int _feverCount, uint _combo)
	{
		if(m_FailNum.Length <= m_FailIndex)
		{
			m_FailIndex = 0;
		}

		if(Mgr.m_NowMissionIndex == _mission)
		{
			if(bcx.ContainsKey(_slot))
			{
				if(MeetingMode_UI.Inst.m_NowTurn == MeetingTurn.My  ||
				   MeetingMode_UI.Inst.m_NowTurn == MeetingTurn.Propose_Female)
				{
					((CharCtrl_Meeting)bcx[_slot]).Propose(true, _judge);
				}
				else
				{
					if(_judge == MISSION_JUDGE.NONE)
					{
						bcx[_slot].Result(false, m_FailNum[m_FailIndex]);
						if(m_Mission.ContainsKey(_slot))
						{
							m_Mission[_slot] = _mission;
						}
						else
						{
							Debug.LogError("CharManager_Meeting.Score() m_Mission not contains key : " + _slot);
						}
					}
				}

				bcx[_slot].HeadJudge(_judge);
			}
		}
		if(_slot == PlayerInfo.Inst.SlotNumber)
			m_FailIndex += 1;
	}

	/// <summary>
	/// Mirrors Score for a partner's result, except that the character plays the receiving reaction
	/// instead of proposing.
	/// </summary>
	void RecvPartnerScore(uint targetUID, uint _mission, uint _score, int _slot, MISSION_JUDGE _judge)
	{
		if(m_FailNum.Length <= m_FailIndex)
		{
			m_FailIndex = 0;
		}

		if(Mgr.m_NowMissionIndex == _mission)
		{
			if(bcx.ContainsKey(_slot))
			{
				if(MeetingMode_UI.Inst.m_NowTurn == MeetingTurn.My  ||
				   MeetingMode_UI.Inst.m_NowTurn == MeetingTurn.Propose_Female)
				{
					((CharCtrl_Meeting)bcx[_slot]).Propose(false, _judge);
				}
				else
				{
					if(_judge == MISSION_JUDGE.NONE)
					{
						bcx[_slot].Result(false, m_FailNum[m_FailIndex]);
						if(m_Mission.ContainsKey(_slot))
						{
							m_Mission[_slot] = _mission;			
						}
						else
						{
							Debug.LogError("CharManager_Meeting.RecvPartnerScore() m_Mission not contains key : " + _slot);
						}
					}
				}		
				bcx[_slot].HeadJudge(_judge);
			}
		}
		if(_slot == PlayerInfo.Inst.SlotNumber)
			m_FailIndex += 1;
	}
	/// <summary>
	/// Saves every character's pose and moves all of them to (50000000, 0, 0). It then places the
	/// listed slots on the showtime markers: the i-th entry of _slot goes to marker child i, so the
	/// marker object needs at least as many children as entries. Because SetPosImmediately keeps
	/// the current height, placed characters end at height 0.
	/// </summary>
	public void DanceTime(int[] _slot)
	{
		PrePos.Clear();
		PreRot.Clear();

		var enumer = m_CharDic.GetEnumerator();
		while(enumer.MoveNext())
		{
			PrePos.Add(enumer.Current.Key, enumer.Current.Value.transform.position);
			PreRot.Add(enumer.Current.Key, enumer.Current.Value.transform.rotation);

			enumer.Current.Value.transform.position = new Vector3(50000000f, 0f, 0f);
		}

		for(int i = 0; i< _slot.Length; i++)
		{
			if(bcx.ContainsKey(_slot[i]))
			{
				CharCtrl_Meeting _meeting = (CharCtrl_Meeting)bcx[_slot[i]];
				Transform _pos = m_DanceTimeDummy.GetChild(i);

				_meeting.SetPosImmediately(_pos);
			}	
		}
	}

	/// <summary>
	/// Restores each character from the saved pose; a key missing from the saved maps keeps its
	/// current pose and logs an error.
	/// </summary>
	public void DanceTimeEnd()
	{
		var enumer = m_CharDic.GetEnumerator();
		while(enumer.MoveNext())
		{
			if(PrePos.ContainsKey(enumer.Current.Key))
			{
				enumer.Current.Value.transform.position = PrePos[enumer.Current.Key];
			}
			else
			{
				Debug.LogError("이전 위치값이 없습니다.(CharManager_MeetingClassic.EndDanceTime) : " + enumer.Current.Key);
			}
			if(PreRot.ContainsKey(enumer.Current.Key))
			{
				enumer.Current.Value.transform.rotation = PreRot[enumer.Current.Key];
			}
			else
			{
				Debug.LogError("이전 회전값이 없습니다.(CharManager_MeetingClassic.EndDanceTime) : " + enumer.Current.Key);
			}
		}		
	}
	/// <summary>
	/// With _isAll, every character goes to the Default layer. Otherwise only the local player and
	/// the current partner stay on Default, and everyone else goes to HIDEMASK.
	/// </summary>
	public void DrawCharacter(bool _isAll)
	{
		if(_isAll)
		{
			var enumer = m_CharInfo.GetEnumerator();
			while(enumer.MoveNext())
			{
				CustomFunction.ChangeLayer(enumer.Current.Value.gameObject, "Default");
			}
		}
		else
		{
			var enumer = m_CharInfo.GetEnumerator();
			while(enumer.MoveNext())
			{
				m_TempUID = enumer.Current.Value.m_UID;
				if(m_TempUID == PlayerInfo.Inst.m_UID || m_TempUID == MeetingMode_UI.Inst.GetUID(MeetingMode_UI.Inst.m_NowPartnerType))
				{
					CustomFunction.ChangeLayer(enumer.Current.Value.gameObject, "Default");
				}
				else
				{
					CustomFunction.ChangeLayer(enumer.Current.Value.gameObject, "HIDEMASK");
				}
			}
		}
	}
	/// <summary>
	/// Runs the base load first, then sets each controller's meeting speed from its BPM.
	/// </summary>
	protected override void LoadDance()
	{
		base.LoadDance();

		for(int i = 0; i< m_User.Length; i++)
		{
			if(bcx.ContainsKey(m_User[i].m_SlotNum))
			{
				((CharCtrl_Meeting)bcx[m_User[i].m_SlotNum]).SetMeetingAni();
			}
		}
	}
}
