/*
 * Drives the characters on the bubble dance stage: it places one character per user on dummy
 * spots, gives every character the same random sequence of ten dances, and reacts to hub events
 * for scores, top-spot swaps and temporary moves. Init(GAMEMODE) must run first, since it fills
 * the random tables, the spot transforms and the per-slot dictionaries that the event handlers
 * read. A hidden "NoneStop" controller plays the same sequence as the users. It keeps a reference
 * timeline that ResumeDance falls back to. SetCurrentMission starts the dancing on its first call
 * and afterwards resumes characters that failed the previous mission.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharManager_Bubble : CharManager_Ingame
{
	/// <summary>
	/// Set by MoveTop when a character is lifted to spot 2, so the return call can put that same
	/// slot back where it was.
	/// </summary>
	protected Vector3 m_TempPos;
	protected int m_TempSlot;
	protected float m_BPM;

	GameObject m_noneStopAnimationObject;
	CharCtrl_Ingame m_noneStopAniCtrl;

	protected GAMEMODE m_gameMode;
	protected uint m_currentMission;
	protected bool m_nowDanceMission;

	protected int m_SuccessDance1Count;
	protected int m_SuccessDance2Count;
	protected int[] m_SuccessDance1Array;
	protected int[] m_SuccessDance2Array;

	protected bool m_isReturn;
	/// <summary>
	/// Slots whose character played a fail animation since the last mission change; ResumeDance
	/// brings them back in sync and empties the list.
	/// </summary>
	protected List<int> m_failUserSlotList = new List<int>(); 

	protected bool m_isFirstDance = true;

	bool m_isInited;

	/// <summary>
	/// The hub handlers are subscribed here and removed in OnDestroy, so the hub never keeps
	/// calling a destroyed manager.
	/// </summary>
	protected override void Awake()
	{
		EventHub.Inst.OnRecvScore += ShowHeadJudge;
		EventHub.Inst.OnChangeTop += ChangeTopUser;
		EventHub.Inst.OnMoveTop += MoveTop;
		
		base.Awake();
	}
	
	protected override void OnDestroy()
	{
		EventHub.Inst.OnRecvScore -= ShowHeadJudge;
		EventHub.Inst.OnChangeTop -= ChangeTopUser;
		EventHub.Inst.OnMoveTop -= MoveTop;

		Destroy(m_noneStopAnimationObject);
		base.OnDestroy();
	}

	/// <summary>
	/// Every user with this uid is marked disconnected, and their character is removed from all
	/// three slot dictionaries. The top slot is then recomputed.
	/// </summary>
	protected override void RemoveUser( uint _uid )
	{
		for(int i =0; i < m_User.Length ; i ++)
		{
			if(m_User[i].m_UID == _uid)
			{
				int _slot = m_User[i].m_SlotNum;			

				m_DisconnetUser.Add(_slot);
				EventHub.DisconnectUser(_slot);

				if(m_CharDic.ContainsKey(_slot)) 
				{
					Destroy(m_CharDic[_slot]);
					m_CharDic.Remove(_slot);
					bcx.Remove(_slot);
					m_CharInfo.Remove(_slot);		
				}
			}
		}

		BubbleManager.Inst.UpdateTopSlot();

		// One character left means the match can't go on: ranked bubble reserves a quit, while
		// other modes show the exit shortcut to non-observers.
		if(m_CharDic.Count == 1)
		{
			if(m_gameMode == GAMEMODE.RANK_BUBBLE)
			{
				BubbleManager.Inst.ReserveQuitGame();
			}
			else
			{
				if(PlayerInfo.Inst.IsObserver == false)
				{
					GameObject ShortcutObject = UIManager.Inst.UIObj(UITYPE.INGAME_SHORTCUT);
					
					if(ShortcutObject)
						ShortcutObject.GetComponent<Ingame_Shortcut>().SetActive_Exit(true);
				}
			}
		}
	}

	/// <summary>
	/// Mission 0 is ignored entirely. Past missions still show the head judge but cause no fail
	/// dance.
	/// </summary>
	protected virtual void ShowHeadJudge( uint mission , uint score, int slot, MISSION_JUDGE judge, int _feverCount, uint _combo)
	{
		if(mission == 0)
			return;
		
		if(bcx.ContainsKey(slot))
			bcx[slot].HeadJudge(judge);

		if(mission < m_currentMission)
			return;

		if(judge == MISSION_JUDGE.MISS || judge == MISSION_JUDGE.BAD)
		{
			if(m_nowDanceMission == false)
			{
				if(m_FailNum == null)
				{
					Debug.LogError("CharManager_Bubble.ShowHeadJudge(), " + m_isInited);
					return;
				}

				// Wraps the mission number into m_FailNum's range. With length 2, mission 5 gives
				// 5 - 2*2 = 1, and mission 1 stays 1.
				uint temp = (uint)m_FailNum.Length;

				if(temp <= mission)
				{
					uint temp2 = mission / temp;

					mission -= temp * temp2;
				}

				FailDance(slot, m_FailNum[mission]);
			}
		}
	}

	/// <summary>
	/// If slot1 has a character, both characters swap places. Otherwise only slot2's character
	/// moves to the top spot.
	/// </summary>
	protected virtual void ChangeTopUser(int slot1, int slot2)
	{
		if(m_CharDic.ContainsKey(slot1))
        {
			StartCoroutine(ChangePos(m_CharDic[slot1].transform, m_CharDic[slot2].transform));
        }
		else if(m_CharDic.ContainsKey(slot2))
        {
			StartCoroutine(ChangePos(m_CharDic[slot2].transform));
        }
	}

	protected virtual void MoveTop(int _slot1 , bool _isReturn)
	{
		if(_isReturn)
		{
			if(m_isReturn == false)
				return;

			if(m_CharDic.ContainsKey(m_TempSlot))
			{
				m_CharDic[m_TempSlot].transform.position = m_TempPos;

			}

			m_isReturn = false;
		}
		else
		{
			// Spot index 2 is only read when exactly three spots exist.
			if(m_CharDic.ContainsKey(_slot1) && m_CharPos.Length == 3)
			{
				m_isReturn = true;

				m_TempSlot = _slot1;
				m_TempPos = m_CharDic[m_TempSlot].transform.position;

				m_CharDic[m_TempSlot].transform.position = m_CharPos[2].position;

			}
		}
	}

	/// <summary>
	/// Each step adds 0.04 to temp and waits 0.01s, so the move takes roughly 25 steps. The x
	/// offset grows in the first half and shrinks in the second, which gives a sideways arc. The
	/// final line snaps the character onto the top spot, whatever drift the steps left.
	/// </summary>
	IEnumerator ChangePos(Transform _slot1Trans)
    {
		float temp = 0.0f;
		Vector3 topPos = m_CharPos[0].position;
		Vector3 minPos = new Vector3(0.5f, 0, 0);
		float speed = 4.0f;

		while(temp <= 1)
		{
			_slot1Trans.position -= topPos * 0.01f * speed;

			if(temp <= 0.5f)
			{
				_slot1Trans.position += minPos * 0.02f * speed;
			}
			else
			{
				_slot1Trans.position -= minPos * 0.02f * speed;
			}

			temp += 0.01f * speed;

			yield return Yielders.GetSecond(0.01f);
		}

		_slot1Trans.position = topPos;
	}	
	IEnumerator ChangePos(Transform _slot1Trans, Transform _slot2Trans)
    {
		float temp = 0.0f;
		float speed = 4.0f;
		// Each character ends at the other's x and z but keeps its own height.
		Vector3 lowPos = new Vector3(_slot2Trans.position.x, _slot1Trans.position.y, _slot2Trans.position.z); 
		Vector3 topPos = new Vector3(_slot1Trans.position.x, _slot2Trans.position.y, _slot1Trans.position.z);

		Vector3 diff1 = _slot1Trans.position - _slot2Trans.position;
		Vector3 diff2 = _slot2Trans.position - _slot1Trans.position;
		// At 0.04 of the horizontal gap per step for about 25 steps, each character covers the
		// full distance to the other's spot. The two get opposite arc offsets so they pass side by
		// side.
		Vector3 temp1 = new Vector3(diff1.x, 0, diff1.z) * 0.01f * speed;
		Vector3 temp2 = new Vector3(diff2.x, 0, diff2.z) * 0.01f * speed;
		Vector3 minPos = new Vector3(0.5f, 0, 0) * 0.02f * speed;

		while(temp <= 1)
		{
			_slot1Trans.position -= temp1;
			_slot2Trans.position -= temp2;

			if(temp <= 0.5f)
			{
				_slot1Trans.position += minPos;
				_slot2Trans.position -= minPos;
			}
			else
			{
				_slot1Trans.position -= minPos;
				_slot2Trans.position += minPos;
			}

			temp += 0.01f * speed;

			yield return Yielders.GetSecond(0.01f);
		}

		_slot1Trans.position = lowPos;
		_slot2Trans.position = topPos;
	}

	protected override void AddChar( UserInfo _info, float _bpm )
	{
		GameObject temp = new GameObject(_info.NickName);

		CharInfo tempCI = temp.AddComponent<CharInfo>();
		// The slot number is stored on CharRnd, on CharInfo and in every slot-keyed dictionary.
		// Later lookups by slot depend on all of these agreeing.
		tempCI.GetComponent<CharRnd>().SetSlotNumber(_info.m_SlotNum);
		tempCI.m_SlotNum = _info.m_SlotNum;
		m_CharInfo.Add(_info.m_SlotNum, tempCI);

		CustomFunction.InputCharInfo(tempCI, _info, true, false);

		CharCtrl_Ingame tempCC = temp.AddComponent<CharCtrl_Ingame>();
		tempCC.m_Slot = _info.m_SlotNum;
		tempCC.m_Gender = _info.Gender;
		tempCC.m_Figure = _info.Figure;
		tempCC.m_BPM = _bpm;
		m_CharDic.Add(_info.m_SlotNum, temp);
		bcx.Add(_info.m_SlotNum, tempCC);

		// Each new slot starts at mission 0.
		m_Mission.Add(_info.m_SlotNum, 0);

		tempCC.SetUserInfo(_info);
		tempCC.Init("BubbleDance", m_gameMode);
		tempCC.SetGameMode(true);
	}

	protected override void LoadGenericAnimation()
	{
		SpotlightManager.Inst.Init(StageLoader.Inst.m_Obj, m_CharDic, true, StageLoader.Inst.CurrentStageInfo.InactiveAnimator);
		for (int i = 0; i < m_User.Length; i++)
		{
			if(bcx.ContainsKey(m_User[i].m_SlotNum))
				bcx[m_User[i].m_SlotNum].LoadGenericAnimation(m_gameMode, m_User[i].m_isMaster);
		}
	}
	
	protected override IEnumerator CheckLoading()
	{
		// The order of the values fixes PosIndex, starting at 1. Loading is cleared only after
		// every CharInfo has finished loading.
		CharInfo[] temp = new CharInfo[m_CharInfo.Count];
		m_CharInfo.Values.CopyTo(temp, 0);
		
		for (int i = 0; i < temp.Length; i++)
		{
            temp[i].PosIndex = i + 1;
            while (temp[i].NowLoading)
                yield return Yielders.EndOfFrame;
        }
        Loading = false;

		CharCtrl_Ingame[] temp2 = new CharCtrl_Ingame[bcx.Count];
		bcx.Values.CopyTo(temp2, 0);
		
		for (int i = 0; i < temp2.Length; i++)
		{
			while (temp2[i].NowLoading)
				yield return Yielders.EndOfFrame;
        }
        // Generic animations load only after every controller reports its base loading done.
        LoadGenericAnimation();

        for (int i = 0; i < temp2.Length; i++)
        {
            while (temp2[i].NowLoadingGeneric)
                yield return Yielders.EndOfFrame;
        }
        // Ranked, challenge and fambomb bubble modes leave the Ready call to something else. Other
        // modes ready every controller here before Loading_Dance is cleared.
        switch(m_gameMode)
        {
            case GAMEMODE.RANK_BUBBLE:
            case GAMEMODE.CHALLENGE_BUBBLE:
            case GAMEMODE.FAMBOMB_BUBBLE:
                break;

            default:
                for (int i = 0; i < temp2.Length; i++)
                    temp2[i].Ready();
                break;
        }
        Loading_Dance = false;
	}

	public Vector3 GetTopUserPos()
	{
		return m_CharPos[0].position;
	}

	protected virtual void Init()
	{
		// -1 marks that no success dance has been counted yet.
		m_SuccessDance1Count = -1;
		m_SuccessDance2Count = -1;
		m_SuccessDance1Array = new int[10];
		m_SuccessDance2Array = new int[10];
		m_FailNum = new int[2];

		m_isInited = true;

		List<int> temp1 = new List<int>();
		List<int> temp2 = new List<int>();
		// Unity's integer Random.Range excludes its maximum. Rejecting repeats therefore makes
		// m_SuccessDance1Array a shuffle of 1..10 and m_SuccessDance2Array a shuffle of 11..20.
		for(int i=0; i<10; i++)
		{
			do{
				m_SuccessDance1Array[i] = Random.Range(1, 11);
			} while(temp1.Contains(m_SuccessDance1Array[i]));
			temp1.Add(m_SuccessDance1Array[i]);

			do{
				m_SuccessDance2Array[i] = Random.Range(11, 21);
			} while(temp2.Contains(m_SuccessDance2Array[i]));
			temp2.Add(m_SuccessDance2Array[i]);
		}

		List<int> temp3 = new List<int>();
		// The same rejection makes m_FailNum a shuffle of {1, 2}.
		for (int i = 0; i < 2; i++)
        {
            do
            {
                m_FailNum[i] = Random.Range(1, 3);
            }
            while (temp3.Contains(m_FailNum[i]));

            temp3.Add(m_FailNum[i]);
        }

		m_DanceTableObj = new GameObject("DanceTable");
		m_DanceTable = m_DanceTableObj.AddComponent<DanceTable>();
		m_DanceTable.LoadTable(KeyNoteInfo.Inst.GetBPM(), m_gameMode);
	}

	public virtual void Init(GAMEMODE gameMode)
	{
        m_gameMode = gameMode;

        Init();



        GameObject tempGO;
		// Shadow-player and ranked modes use a single dummy layout with DummyCount 99. Other modes
		// load the dummy prefab numbered by the user count, which must be 1 to 6.
		bool shadowPlayerMode = PlayerPrefs.GetInt("ShadowPlayer") == 1;

		if(shadowPlayerMode || m_gameMode == GAMEMODE.RANK_BUBBLE)
		{
			m_DummyTr = ((GameObject)Instantiate(Resources.Load("Dummy/M_S_Dummy_Single"))).transform;
			DummyCount = 99;
		}
		else
		{
			if(m_User.Length <1 || m_User.Length >6)
			{
				Debug.LogError("CharManager_Bubble.Init(), m_User.Length : " + m_User.Length);
			}
			else
			{
				m_DummyTr = ((GameObject)Instantiate(Resources.Load("Dummy/M_S_Dummy0" +m_User.Length))).transform;
				DummyCount = m_User.Length;
			}
		}

		// Each child of the dummy becomes a spot, flattened to y = 0.
		m_CharPos = new Transform[m_DummyTr.childCount];
		
		for(int i=0; i<m_CharPos.Length; i++)
		{
			m_CharPos[i] = m_DummyTr.GetChild(i);
			m_CharPos[i].position = new Vector3(m_CharPos[i].position.x, 0, m_CharPos[i].position.z);
		}

		m_BPM = KeyNoteInfo.Inst.GetBPM();

		for (int i = 0; i < m_User.Length; i++)
		{
			AddChar(m_User[i], m_BPM);

			// In shadow mode the local player takes spot 0 and everyone else spot 1. In ranked
			// mode the master takes spot 0. Otherwise users fill spots in array order.
			if(shadowPlayerMode)
			{
				if(m_User[i].m_UID == PlayerInfo.Inst.m_UID)
				{		
					SetPos(m_User[i].m_SlotNum, 0);
				}
				else
				{
					SetPos(m_User[i].m_SlotNum, 1);
				}
			}
			else
			{
				if(m_gameMode == GAMEMODE.RANK_BUBBLE)
				{
					if(m_User[i].m_isMaster)
					{
						SetPos(m_User[i].m_SlotNum, 0);
					}
					else
					{
						SetPos(m_User[i].m_SlotNum, 1);
					}
				}
				else
				{
					SetPos(m_User[i].m_SlotNum, i);
				}
			}
		}

		// LoadDance has to run after every AddChar, because it assigns dances to the controllers
		// already in bcx.
		LoadDance();
		StartCoroutine(CheckLoading());

		// With a single user no foothold is placed under the top spot.
		if(m_User.Length == 1)
			return;

		tempGO = Resources.Load("Prefab/foothold_1st") as GameObject;

		Vector3 dummyPos = GetTopUserPos();
		dummyPos.y = tempGO.transform.position.y;

		m_footHold = Instantiate<GameObject>(tempGO);
		m_footHoldTrans = m_footHold.transform;
		m_footHoldTrans.position = dummyPos;
		m_footHoldTrans.localScale = new Vector3(1.5f, 1.5f, 1.5f);
	}

	protected override void LoadDance()
	{
		int totalDataCount = 0;

		List<int> tempList = new List<int>();

		m_noneStopAnimationObject = new GameObject("NoneStop Animation");		
		m_noneStopAnimationObject.AddComponent<Animator>();
		m_noneStopAniCtrl = m_noneStopAnimationObject.AddComponent<CharCtrl_Ingame>();
		m_noneStopAniCtrl.InitNoneStopAnimator("BubbleDance", m_gameMode);
		m_noneStopAniCtrl.m_BPM = m_BPM;

		totalDataCount = m_DanceTable.DanceCount(DANCETYPE.DANCE2);
		
		// Picks ten indices from the DANCE2 table without repeats. Once every index has been used
		// the list is cleared, so a table with fewer than ten dances repeats them. Every user and
		// the none-stop controller get identical assignments, which keeps them in step.
		for (int i = 0; i < 10; i++)
		{
			int danceRandom;
			
			do{
				danceRandom = Random.Range(0, totalDataCount);
			}while(tempList.Contains(danceRandom));
			
			tempList.Add(danceRandom);
			
			if(tempList.Count == totalDataCount)
				tempList.Clear();

			m_noneStopAniCtrl.SetDance(DANCETYPE.DANCE2, "Dance"+ (i+1), danceRandom, i+1);
			m_noneStopAniCtrl.SetDance(DANCETYPE.SUCCESS2, "Success"+ (i+1), danceRandom, i+1);

			for (int j = 0; j < m_User.Length; j++)
			{
				if(bcx.ContainsKey(m_User[j].m_SlotNum))
				{
					bcx[m_User[j].m_SlotNum].SetDance(DANCETYPE.DANCE2, "Dance"+ (i+1), danceRandom, i+1);
					bcx[m_User[j].m_SlotNum].SetDance(DANCETYPE.SUCCESS2, "Success"+ (i+1), danceRandom, i+1);
				}
			}
		}
	}

	public virtual void Dance()
	{
		Dictionary<int, CharCtrl_Ingame>.Enumerator it1 = bcx.GetEnumerator();
		
		while (it1.MoveNext())
			it1.Current.Value.Dance();

		// The none-stop controller dances alongside the users so ResumeDance always has a
		// reference timeline.
		m_noneStopAniCtrl.Dance();
	}

	public void ResumeDance()
	{
		Dictionary<int, CharCtrl_Ingame>.Enumerator it1 = bcx.GetEnumerator();
		object[] tempInfo = null;

		// In individual ranked bubble with characters switched off, users are skipped and the
		// timing comes from the none-stop controller. Otherwise the first character that didn't
		// fail is used.
		if(m_gameMode != GAMEMODE.RANK_INDIVIDUAL_BUBBLE || 
            PlayerInfo.Inst.m_OnCharacterOnOff == true)
		{
			while(it1.MoveNext())
			{
				if(m_failUserSlotList.Contains(it1.Current.Key))
					continue;

				tempInfo = it1.Current.Value.GetCurrentDanceInfo();
				break;
			}
		}

		if(tempInfo == null)
		{
			tempInfo = m_noneStopAniCtrl.GetCurrentDanceInfo();
		}

		// Element 0 is read as the current dance index and element 1 as the time within it. Failed
		// characters are resumed at exactly that point.
		int i2 = (int)tempInfo[0];
		float f = (float)tempInfo[1];

		for(int j = 0; j < m_failUserSlotList.Count; j++)
		{
			if(bcx.ContainsKey(m_failUserSlotList[j]))
				bcx[m_failUserSlotList[j]].ResumeDance(i2, f);
		}

		m_failUserSlotList.Clear();
	}

	public void FailDance(int slot, int failDanceNumber)
	{
		if(bcx.ContainsKey(slot))
		{
			// The character plays fail animation failDanceNumber. The slot is recorded so the next
			// ResumeDance brings it back in sync.
			bcx[slot].Result(false, failDanceNumber);
			m_failUserSlotList.Add(slot);
		}
	}

	public virtual void SetCurrentMission(uint missionNumber, bool isDanceMission)
	{
		m_currentMission = missionNumber;
		m_nowDanceMission = isDanceMission;

		// Only the first mission starts the dance. Later missions resume the characters that
		// failed.
		if(m_isFirstDance)
		{
			m_isFirstDance = false;
			Dance();
		}
		else
		{
			ResumeDance();
		}
	}

	public void DisableCharacters()
	{
		Dictionary<int, CharInfo>.ValueCollection.Enumerator it = m_CharInfo.Values.GetEnumerator();
		
		while(it.MoveNext()) 
			it.Current.gameObject.SetActive(false);
	}

	/// <summary>
	/// Empty hooks below for subclasses; the base class does nothing in them.
	/// </summary>
	public virtual void Opening()
	{
		
	}

	public virtual void Ending(TEAM team)
	{
		
	}

	public virtual void SetGamePos()
	{
	
	}

	public virtual void SetBombManager(BombManager mgr)
	{
		
	}
}
