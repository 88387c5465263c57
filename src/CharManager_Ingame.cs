/*
 * Tracks the characters of a match by slot number and drives them as a group. SetInfo fills the
 * user array, mode subclasses add characters through the virtual hooks, and the CheckLoading
 * coroutine waits for them to load. LoadDance then gives every character the same dance sequence.
 * Removal events from EventHub are queued until ImplementRemoveUser runs and are then applied,
 * each removal clearing a slot from all three per-slot dictionaries. Other methods pass animation,
 * facial, position and visibility calls on to the characters, and OnDestroy destroys the objects
 * the manager holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharManager_Ingame : MonoBehaviour
{
	/// <summary>
	/// CheckLoading clears this once every CharInfo has loaded; it clears Loading_Dance later,
	/// after the controllers and their generic animations have loaded too.
	/// </summary>
	public bool Loading = true;

	public bool Loading_Dance = true;

	public int DummyCount;

	/// <summary>
	/// The three per-slot dictionaries share the slot number as key, and RemoveUser drops a slot
	/// from all of them together so they stay in step.
	/// </summary>
	protected Dictionary<int, GameObject> m_CharDic = new Dictionary<int, GameObject>();

	protected Dictionary<int, CharInfo> m_CharInfo = new Dictionary<int, CharInfo>();

	protected Dictionary<int, CharCtrl_Ingame> m_CharCtrl = new Dictionary<int, CharCtrl_Ingame>();
	// Other names the mode managers use for m_CharCtrl.
	protected Dictionary<int, CharCtrl_Ingame> bcx { get { return m_CharCtrl; } }
	protected Dictionary<int, CharCtrl_Ingame> m_CharCtrlDic { get { return m_CharCtrl; } }
	protected Dictionary<int, CharCtrl_Ingame> m_CtrlIngameList { get { return m_CharCtrl; } }
	protected Dictionary<int, CharCtrl_Ingame> m_Chars { get { return m_CharCtrl; } }

	protected NetComponent_NotifyUserList m_NotifyUser;

	protected Dictionary<int, uint> m_Mission = new Dictionary<int, uint>();

	protected UserInfo[] m_User;

	protected Transform[] m_CharPos;

	protected GameObject m_DanceTableObj;

	protected DanceTable m_DanceTable;

	protected Transform m_DummyTr;

	/// <summary>
	/// Slot numbers of users already removed, exposed through DisconnectArray.
	/// </summary>
	protected List<int> m_DisconnetUser = new List<int>();

	protected int[] m_FailNum;

	protected GameObject m_footHold;

	protected Transform m_footHoldTrans;

	/// <summary>
	/// False until ImplementRemoveUser runs; while false, removal events only mark users
	/// disconnected and queue their UIDs in m_disconnectUIDList.
	/// </summary>
	protected bool m_implementRemoveUser;

	protected List<uint> m_disconnectUIDList = new List<uint>();

	/// <summary>
	/// Last number sent to the controllers by Dance: the given number, or that number plus 10 for a
	/// double dance.
	/// </summary>
	protected int m_NowDanceNum;

	/// <summary>
	/// Slime models spawned by InactiveCharacters, kept so OnDestroy can destroy them.
	/// </summary>
	private List<GameObject> m_slimeList = new List<GameObject>();

	public int PlayerSlotNum
	{
		get
		{
			// Linear search for the local player's UID; if no character matches, it logs and falls
			// back to slot 1.
			foreach (CharInfo item in m_CharInfo.Values)
			{
				if (item.m_UID == PlayerInfo.Inst.m_UID)
				{
					return item.m_SlotNum;
				}
			}
			DEBUG.Log("플레이어 슬롯 정보 불명");
			return 1;
		}
	}

	public int PlayerPosIndex
	{
		get
		{
			// PosIndex is the 1-based order assigned by CheckLoading; falls back to 1 when the
			// local player has no character.
			foreach (CharInfo item in m_CharInfo.Values)
			{
				if (item.m_UID == PlayerInfo.Inst.m_UID)
				{
					return item.PosIndex;
				}
			}
			DEBUG.Log("플레이어 위치 정보 불명");
			return 1;
		}
	}

	public int[] DisconnectArray
	{
		get
		{
			// Returns a copy, so callers can't change the list through it.
			int[] array = new int[m_DisconnetUser.Count];
			m_DisconnetUser.CopyTo(array, 0);
			return array;
		}
		set
		{
			// Assigning null clears the list; any other value is ignored.
			if (value == null)
			{
				m_DisconnetUser.Clear();
			}
		}
	}

	protected virtual void Awake()
	{
		// Paired with the unsubscribe in OnDestroy, so the hub stops calling this manager once it
		// is gone.
		EventHub.Inst.OnRemoveUser += HandleOnRemoveUser;
		m_NotifyUser = new NetComponent_NotifyUserList();
	}

	protected virtual void OnDestroy()
	{
		EventHub.Inst.OnRemoveUser -= HandleOnRemoveUser;
		UnityEngine.Object.Destroy(m_DanceTableObj);
		if (m_DummyTr != null)
		{
			UnityEngine.Object.Destroy(m_DummyTr.gameObject);
		}
		// Characters are copied out of the dictionary, then destroyed one by one.
		GameObject[] array = new GameObject[m_CharDic.Count];
		m_CharDic.Values.CopyTo(array, 0);
		for (int i = 0; i < array.Length; i++)
		{
			UnityEngine.Object.Destroy(array[i]);
		}
		m_NotifyUser.Dispose();
		if (m_footHold != null)
		{
			UnityEngine.Object.Destroy(m_footHold);
		}
		for (int j = 0; j < m_slimeList.Count; j++)
		{
			if (m_slimeList[j] != null)
			{
				UnityEngine.Object.Destroy(m_slimeList[j]);
			}
		}
	}

	protected void HandleOnRemoveUser(uint _uid)
	{
		// Before ImplementRemoveUser the character stays in the scene; only the user entry is
		// marked and the UID is queued for later removal.
		if (!m_implementRemoveUser)
		{
			m_disconnectUIDList.Add(_uid);
			for (int i = 0; i < m_User.Length; i++)
			{
				if (m_User[i].m_UID != _uid)
				{
					continue;
				}
				m_User[i].m_isConnected = false;
				// A leaving master passes the role to the first still-connected user in m_User
				// order, and the leaver, marked disconnected just above, can't be picked. Example:
				// A (master, leaving), B, C makes B master with one NextMaster_Ingame event.
				if (m_User[i].m_isMaster)
				{
					m_User[i].m_isMaster = false;
					for (int j = 0; j < m_User.Length; j++)
					{
						if (m_User[j].m_isConnected)
						{
							m_User[j].m_isMaster = true;
							EventHub.NextMaster_Ingame(m_User[j].m_UID);
							break;
						}
					}
				}
			}
		}
		else
		{
			RemoveUser(_uid);
		}
	}

	public void HideAcc(int _type, bool _isHide)
	{
		foreach (CharInfo value in m_CharInfo.Values)
		{
			value.HideAcc(_type, _isHide);
		}
	}

	protected virtual void RemoveUser(uint _uid)
	{
		for (int i = 0; i < m_User.Length; i++)
		{
			if (m_User[i].m_UID == _uid)
			{
				// The slot number keys all per-slot dictionaries, so the character object, its
				// info and its controller are removed together.
				int num = m_User[i].m_SlotNum;
				m_DisconnetUser.Add(num);
				EventHub.DisconnectUser(num);
				UnityEngine.Object.Destroy(m_CharDic[num]);
				m_CharDic.Remove(num);
				m_CharCtrl.Remove(num);
				m_CharInfo.Remove(num);
			}
		}
		// Classic mode refreshes its top slot display after a removal; when no such manager exists
		// this step is skipped.
		InGameManager_Classic inGameManager_Classic = UnityEngine.Object.FindObjectOfType<InGameManager_Classic>();
		if (inGameManager_Classic != null)
		{
			inGameManager_Classic.UpdateTopSlot();
		}
		// With one character left and a local player who isn't observing, the exit shortcut is
		// shown.
		if (m_CharDic.Count == 1 && !PlayerInfo.Inst.IsObserver)
		{
			GameObject gameObject = UIManager.Inst.UIObj(UITYPE.INGAME_SHORTCUT);
			if ((bool)gameObject)
			{
				gameObject.GetComponent<Ingame_Shortcut>().SetActive_Exit(true);
			}
		}
	}

	public void ImplementRemoveUser()
	{
		int count = m_disconnectUIDList.Count;
		if (count > 0)
		{
			// Replays each queued removal in arrival order; the flag is set afterwards so later
			// events remove at once.
			for (int i = 0; i < count; i++)
			{
				RemoveUser(m_disconnectUIDList[i]);
			}
			m_disconnectUIDList.Clear();
		}
		m_implementRemoveUser = true;
	}

	public UserInfo[] GetUserInfo()
	{
		// Returns a new array; reordering or replacing its elements leaves m_User untouched.
		UserInfo[] array = new UserInfo[m_User.Length];
		m_User.CopyTo(array, 0);
		return array;
	}

	public virtual void FootHoldActive(bool isActive)
	{
		if (m_footHold != null)
		{
			m_footHold.SetActive(isActive);
		}
	}

	public void SetFootHoldPos(Vector3 pos)
	{
		if (m_footHold != null)
		{
			// The position is written through m_footHoldTrans under the check on m_footHold, so
			// both are expected to be set together.
			m_footHoldTrans.position = pos;
		}
	}

	public FIGURE GetFigure(int slotNumber)
	{
		if (!m_CharInfo.ContainsKey(slotNumber))
		{
			DEBUG.Log(string.Format("존재하지 않는 슬롯 넘버 : {0} - IsKidFigure()", base.name));
			// Unknown slots fall back to M1.
			return FIGURE.M1;
		}
		return m_CharInfo[slotNumber].Figure;
	}

	public bool IsKidFigure(int slotNumber)
	{
		if (!m_CharInfo.ContainsKey(slotNumber))
		{
			DEBUG.Log(string.Format("존재하지 않는 슬롯 넘버 : {0} - IsKidFigure()", base.name));
			return false;
		}
		switch (m_CharInfo[slotNumber].Figure)
		{
		// M3 and F3 count as kid figures; every other figure, and any unknown slot, gives false.
		case FIGURE.M3:
		case FIGURE.F3:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// The waits run one after another, so each stage ends once its slowest item is done. Example:
	/// characters loading for 2, 5 and 1 frames clear Loading after about 5 frames.
	/// </summary>
	protected virtual IEnumerator CheckLoading()
	{
		CharInfo[] charInfos = new CharInfo[m_CharInfo.Count];
		m_CharInfo.Values.CopyTo(charInfos, 0);
		for (int i = 0; i < charInfos.Length; i++)
		{
			// PosIndex is 1-based, follows the dictionary's value order, and is set before waiting
			// on that character.
			charInfos[i].PosIndex = i + 1;
			while (charInfos[i].NowLoading)
			{
				yield return Yielders.EndOfFrame;
			}
		}
		Loading = false;
		CharCtrl_Ingame[] charCtrls = new CharCtrl_Ingame[m_CharCtrl.Count];
		m_CharCtrl.Values.CopyTo(charCtrls, 0);
		for (int j = 0; j < charCtrls.Length; j++)
		{
			while (charCtrls[j].NowLoading)
			{
				yield return Yielders.EndOfFrame;
			}
		}
		// Generic animations start only after every controller has finished its own load; this
		// hook is empty here.
		LoadGenericAnimation();
		for (int k = 0; k < charCtrls.Length; k++)
		{
			while (charCtrls[k].NowLoadingGeneric)
			{
				yield return Yielders.EndOfFrame;
			}
		}
		Loading_Dance = false;
	}

	/// <summary>
	/// Picks ten dance indices for DANCE1 (numbers 1 to 10) and ten for DANCE2 (numbers 11 to 20),
	/// with no repeats until the pool runs out. Every user gets the same index per number, so all
	/// characters dance in sync. The used-index list is cleared before the second loop, so each
	/// pool starts with no used indices. With a
	/// pool of zero, Random.Range(0, 0) returns 0 forever, so the retry loop never ends.
	/// </summary>
	protected virtual void LoadDance()
	{
		int num = 0;
		List<int> list = new List<int>();
		num = m_DanceTable.DanceCount(DANCETYPE.DANCE1);
		for (int i = 0; i < 10; i++)
		{
			int num2;
			do
			{
				num2 = UnityEngine.Random.Range(0, num);
			}
			while (list.Contains(num2));
			list.Add(num2);
			// Example with a pool of 4: draws 1 to 4 are distinct, the list clears after the
			// fourth, and draw 5 starts a fresh cycle that may repeat draw 4.
			if (list.Count == num)
			{
				list.Clear();
			}
			for (int j = 0; j < m_User.Length; j++)
			{
				if (m_CharCtrl.ContainsKey(m_User[j].m_SlotNum))
				{
					// Dance and success clips get the same index and number, so each dance stays
					// paired with its success animation.
					m_CharCtrl[m_User[j].m_SlotNum].SetDance(DANCETYPE.DANCE1, "Dance" + (i + 1), num2, i + 1);
					m_CharCtrl[m_User[j].m_SlotNum].SetDance(DANCETYPE.SUCCESS1, "Success" + (i + 1), num2, i + 1);
				}
			}
		}
		num = m_DanceTable.DanceCount(DANCETYPE.DANCE2);
		list.Clear();
		for (int k = 0; k < 10; k++)
		{
			int num3;
			do
			{
				num3 = UnityEngine.Random.Range(0, num);
			}
			while (list.Contains(num3));
			list.Add(num3);
			if (list.Count == num)
			{
				list.Clear();
			}
			for (int l = 0; l < m_User.Length; l++)
			{
				if (m_CharCtrl.ContainsKey(m_User[l].m_SlotNum))
				{
					m_CharCtrl[m_User[l].m_SlotNum].SetDance(DANCETYPE.DANCE2, "Dance" + (k + 11), num3, k + 11);
					m_CharCtrl[m_User[l].m_SlotNum].SetDance(DANCETYPE.SUCCESS2, "Success" + (k + 11), num3, k + 11);
				}
			}
		}
	}

	protected virtual void LoadGenericAnimation()
	{
	}

	/// <summary>
	/// A double dance adds 10, so number 3 becomes 13, matching the 11 to 20 numbering LoadDance
	/// uses for DANCE2. m_NowDanceNum is written only inside the loop, so with no controllers it
	/// keeps its old value.
	/// </summary>
	public virtual void Dance(bool _isDouble, int _danceNum)
	{
		foreach (CharCtrl_Ingame value in m_CharCtrl.Values)
		{
			if (_isDouble)
			{
				m_NowDanceNum = _danceNum + 10;
				value.Dance(m_NowDanceNum);
			}
			else
			{
				m_NowDanceNum = _danceNum;
				value.Dance(m_NowDanceNum);
			}
		}
	}

	public void ChangeAnimationController(bool isGeneric)
	{
		for (int i = 0; i < m_User.Length; i++)
		{
			if (m_CharCtrl.ContainsKey(m_User[i].m_SlotNum))
			{
				m_CharCtrl[m_User[i].m_SlotNum].ChangeAnimationController(isGeneric);
			}
		}
	}

	public void PlayAni(string name, bool isTrigger)
	{
		// Looping over m_User reaches only listed users, and the ContainsKey check skips slots
		// whose character was removed.
		for (int i = 0; i < m_User.Length; i++)
		{
			if (m_CharCtrl.ContainsKey(m_User[i].m_SlotNum))
			{
				m_CharCtrl[m_User[i].m_SlotNum].PlayAni(name, isTrigger, false);
			}
		}
	}

	/// <summary>
	/// Empty here; subclasses can override it.
	/// </summary>
	public virtual void PlayAni(string name, bool isTrigger, TEAM team)
	{
	}

	/// <summary>
	/// Despite the shared name, this overload only returns each character's face to normal.
	/// </summary>
	public void PlayAni()
	{
		for (int i = 0; i < m_User.Length; i++)
		{
			if (m_CharCtrl.ContainsKey(m_User[i].m_SlotNum))
			{
				m_CharCtrl[m_User[i].m_SlotNum].FacialNormal();
			}
		}
	}

	/// <summary>
	/// Matches by UID, so only characters of users with that UID play the animation.
	/// </summary>
	public void PlayAni(string name, bool isTrigger, uint uid)
	{
		for (int i = 0; i < m_User.Length; i++)
		{
			if (m_User[i].m_UID == uid && m_CharCtrl.ContainsKey(m_User[i].m_SlotNum))
			{
				m_CharCtrl[m_User[i].m_SlotNum].PlayAni(name, isTrigger, false);
			}
		}
	}

	public void PlayAni(string name, bool isTrigger, int slot)
	{
		if (m_CharCtrl.ContainsKey(slot))
		{
			m_CharCtrl[slot].PlayAni(name, isTrigger, false);
		}
	}

	public void SetResultPosition()
	{
		// Needs m_DummyTr to be set; the current dummy is replaced by the result layout, whose
		// children become the positions in child order.
		UnityEngine.Object.Destroy(m_DummyTr.gameObject);
		m_DummyTr = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Dummy/M_S_Dummy_Ranking Match Result")).transform;
		m_CharPos = new Transform[m_DummyTr.childCount];
		for (int i = 0; i < m_CharPos.Length; i++)
		{
			m_CharPos[i] = m_DummyTr.GetChild(i);
			m_CharPos[i].position = new Vector3(m_CharPos[i].position.x, m_CharPos[i].position.y, m_CharPos[i].position.z);
		}
		// The master goes to the first result position and every other user to the second, so the
		// prefab needs at least two children.
		for (int j = 0; j < m_User.Length; j++)
		{
			if (m_User[j].m_isMaster)
			{
				SetPos(m_User[j].m_SlotNum, 0);
			}
			else
			{
				SetPos(m_User[j].m_SlotNum, 1);
			}
		}
	}

	public Vector3 GetWinnerPosition(int slotNumber)
	{
		if (m_CharDic.ContainsKey(slotNumber))
		{
			return m_CharDic[slotNumber].transform.position;
		}
		// Unknown slots give the world origin, which callers can't tell apart from a character
		// standing there.
		return Vector3.zero;
	}

	/// <summary>
	/// Empty here; subclasses override it.
	/// </summary>
	protected virtual void AddChar(UserInfo _info, float _bpm)
	{
	}

	/// <summary>
	/// Slots with no character are ignored; _posNum must index m_CharPos.
	/// </summary>
	protected virtual void SetPos(int _slotNum, int _posNum)
	{
		if (m_CharDic.ContainsKey(_slotNum))
		{
			m_CharDic[_slotNum].transform.position = m_CharPos[_posNum].position;
			m_CharDic[_slotNum].transform.rotation = m_CharPos[_posNum].rotation;
		}
	}

	public virtual void SetInfo(Dictionary<uint, UserInfo> _UserDic)
	{
		// m_User follows the dictionary's value order, which sets the master hand-over order and
		// the per-user loops; this must run before any method that reads m_User.
		m_User = new UserInfo[_UserDic.Count];
		_UserDic.Values.CopyTo(m_User, 0);
	}

	public Dictionary<int, CharInfo> GetCharInfo()
	{
		// Returns the live dictionary, not a copy, so changes by the caller reach this manager.
		return m_CharInfo;
	}

	public Dictionary<int, CharCtrl_Ingame> GetCharCtrl()
	{
		return m_CharCtrl;
	}

	public CharCtrl_Ingame GetCharCtrl(int _slot)
	{
		if (m_CharCtrl.ContainsKey(_slot))
		{
			return m_CharCtrl[_slot];
		}
		// Null when the slot has no controller.
		return null;
	}

	public string GetAnonymousNickName(string name)
	{
		// A meeting room takes precedence over a rotation room; a match outside both keeps the
		// search going, and without a usable match the result stays string.Empty.
		string text = string.Empty;
		for (int i = 0; i < m_User.Length; i++)
		{
			if (m_User[i].OriginalNickName == name)
			{
				if (PlayerInfo.Inst.InMeetingRoom)
				{
					text = m_User[i].MeetingNickName;
					break;
				}
				if (PlayerInfo.Inst.InRotationRoom)
				{
					text = m_User[i].RotationRoomNickName;
					break;
				}
			}
		}
		return text;
	}

	public int GetMeetingGender(string name)
	{
		for (int i = 0; i < m_User.Length; i++)
		{
			if (m_User[i].OriginalNickName == name)
			{
				return m_User[i].MeetingGender;
			}
		}
		// 0 when no user has that name.
		return 0;
	}

	public void InactiveCharacters()
	{
		// The mode comes from PlayerPrefs; only the two individual ranked modes swap characters
		// for slimes.
		GAMEMODE gameMode = (GAMEMODE)PlayerPrefs.GetInt("GameMode");
		switch (gameMode)
		{
		case GAMEMODE.RANK_INDIVIDUAL_BUBBLE:
		case GAMEMODE.RANK_INDIVIDUAL_CLASSIC:
		{
			Dictionary<int, CharInfo>.Enumerator enumerator = m_CharInfo.GetEnumerator();
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, CharInfo> current = enumerator.Current;
				// Every character except the local player's has its items hidden and a slime
				// attached.
				if (current.Value.m_UID != PlayerInfo.Inst.m_UID)
				{
					current.Value.InactiveItems();
					Transform transform = current.Value.transform;
					GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("SpecialModel/Slime"));
					m_slimeList.Add(gameObject);
					if (current.Value.Gender == GENDER.MALE)
					{
						// Reading material gives this slime its own material instance, so the
						// texture change affects only this slime; male characters get the blue
						// texture and all others pink.
						Material material = gameObject.GetComponent<MeshRenderer>().material;
						material.SetTexture("_MainTex", Resources.Load<Texture>("SpecialModel/Blueslime"));
					}
					else
					{
						Material material2 = gameObject.GetComponent<MeshRenderer>().material;
						material2.SetTexture("_MainTex", Resources.Load<Texture>("SpecialModel/Pinkslime"));
					}
					// Parenting and zeroing localPosition put the slime at the character's origin;
					// rotation is reset in world space, then turned -90 and 180 degrees around the
					// slime's own axes.
					gameObject.transform.parent = transform;
					gameObject.transform.localPosition = Vector3.zero;
					gameObject.transform.rotation = Quaternion.identity;
					gameObject.transform.Rotate(new Vector3(-90f, 180f, 0f));
				}
			}
			break;
		}
		}
	}
}
