/*
 * Keeps the waiting room's six character slots in step with the room's user list, ready flags, VIP
 * slots, movement and dual rides. Awake subscribes to the user-list and movement network
 * components and to EventHub, takes the player and observer dictionaries it shares with
 * Waitingroom_State, then calls StartRnd(true) to build one Char_WaitingRoom holder per slot. Each
 * UserInfo's m_SlotNum indexes those holders, so every slot number seen here must lie in 0..5.
 * Ready flags that arrive before their user is known wait in m_ReadyDic and are replayed when the
 * user is added. OnDestroy undoes every subscription and destroys the objects this component
 * created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UserInfo_Room : MonoBehaviour
{
	private NetComponent_NotifyUserList m_NetInfo;

	public NetComponent_CharMove m_NetMove;

	/// <summary>
	/// Same instance as Waitingroom_State.Inst.m_UserDic (assigned in Awake), so adding or removing
	/// entries here changes the shared state as well.
	/// </summary>
	private Dictionary<uint, UserInfo> m_UserDic;

	private Dictionary<uint, UserInfo> m_ObserverDic;

	/// <summary>
	/// Buffers ready flags for uids not yet in m_UserDic; AddUser_Player replays and removes an
	/// entry when that uid joins as a player.
	/// </summary>
	private Dictionary<uint, bool> m_ReadyDic = new Dictionary<uint, bool>();

	private TagetCamera targetCamera;

	private CharCtrl m_PlayerCtrl;

	private Animation currentAnimator;

	/// <summary>
	/// One holder per slot, filled only when StartRnd(true) runs; a slot number is used directly as
	/// the index.
	/// </summary>
	private Char_WaitingRoom[] m_Char_WR = new Char_WaitingRoom[6];

	/// <summary>
	/// Slot anchors, taken as children 0..5 of the "Dummy" object; ClearVIPSlot uses them to put a
	/// character back in its normal slot.
	/// </summary>
	private Transform[] m_CharPos;

	public bool m_isRnd;

	public SlotUI_Side m_SlotSide;

	private StartButtonUI m_StartButton;

	/// <summary>
	/// Exists only while the local player is an observer; AddUser creates it, and AddUser or
	/// OnDestroy destroys it.
	/// </summary>
	private GameObject m_ObserverTaget;

	/// <summary>
	/// The uid must already be in m_UserDic, because the indexer is used without a ContainsKey
	/// check.
	/// </summary>
	public bool IsCharacterLoaded(uint uid)
	{
		return m_Char_WR[m_UserDic[uid].m_SlotNum].m_Ctrl != null;
	}

	public CharAni GetCharAni(int _slotNum)
	{
		if (m_Char_WR[_slotNum].m_Ctrl != null)
		{
			return m_Char_WR[_slotNum].m_Ctrl.m_AniCtrl;
		}
		return null;
	}

	/// <summary>
	/// Moves the user's character to the VIP slot, using the slot transforms StageLoader returns
	/// for the user's Figure, and plays that slot's animation. A zero uid or one that is not a
	/// known player does nothing.
	/// </summary>
	public void SetVIPSlot(uint uid, byte vipslot, Action acSetSlotComplet)
	{
		if (uid != 0 && m_UserDic != null && m_UserDic.ContainsKey(uid))
		{
			m_Char_WR[m_UserDic[uid].m_SlotNum].SetVIPSlot(vipslot, StageLoader.Inst.GetVIPSlots(m_UserDic[uid].Figure)[vipslot], acSetSlotComplet);
			if (StageLoader.Inst.VIPSlotAnimation[vipslot] != null)
			{
				// Rewinding first makes the animation start from its beginning rather than resume
				// where it stopped.
				if (Singleton<WaitingRoomState>.Inst.NeedEmotionAnimationReset)
				{
					StageLoader.Inst.VIPSlotAnimation[vipslot].Rewind();
				}
				StageLoader.Inst.VIPSlotAnimation[vipslot].Play();
			}
			// The camera switches to VIP mode only when the slot being filled is the local
			// player's own VIP slot.
			if (Singleton<WaitingRoomState>.Inst.MyVIPSlot == vipslot)
			{
				if (targetCamera == null)
				{
					targetCamera = GameObject.FindObjectOfType<TagetCamera>();
				}
				if (targetCamera != null)
				{
					GameObject.FindObjectOfType<TagetCamera>().SetVIPSlotCamera(true);
				}
			}
		}
	}

	public void ClearVIPSlot(uint uid, byte slot)
	{
		if (m_UserDic != null && m_UserDic.ContainsKey(uid))
		{
			// The character goes back to the normal slot anchor of the user's own slot number.
			m_Char_WR[m_UserDic[uid].m_SlotNum].ClearVIPSlot(m_CharPos[m_UserDic[uid].m_SlotNum]);
			// The animation is rewound now and stopped about one frame later through Invoke;
			// currentAnimator carries that animation to StopAnimation.
			if (StageLoader.Inst.VIPSlotAnimation[slot] != null)
			{
				StageLoader.Inst.VIPSlotAnimation[slot].Rewind();
				currentAnimator = StageLoader.Inst.VIPSlotAnimation[slot];
				Invoke("StopAnimation", Time.deltaTime);
			}
			// MyVIPSlot of -1 means the local player holds no VIP slot, so the normal camera comes
			// back.
			if (Singleton<WaitingRoomState>.Inst.MyVIPSlot == -1)
			{
				if (targetCamera == null)
				{
					targetCamera = GameObject.FindObjectOfType<TagetCamera>();
				}
				if (targetCamera != null)
				{
					targetCamera.SetVIPSlotCamera(false);
				}
			}
		}
	}

	/// <summary>
	/// Same rewind and delayed stop as ClearVIPSlot, without moving any character.
	/// </summary>
	public void StopSlotAnimation(byte vipslot)
	{
		if (StageLoader.Inst.VIPSlotAnimation[vipslot] != null)
		{
			StageLoader.Inst.VIPSlotAnimation[vipslot].Rewind();
			currentAnimator = StageLoader.Inst.VIPSlotAnimation[vipslot];
			Invoke("StopAnimation", Time.deltaTime);
		}
	}

	/// <summary>
	/// Returns every player whose slot holder's uid is still registered in a VIP slot, then resets
	/// the camera if the local player holds none.
	/// </summary>
	public void ClearVIPSlot()
	{
		foreach (KeyValuePair<uint, UserInfo> user in m_UserDic)
		{
			if (Singleton<WaitingRoomState>.Inst.IsVIPSlot(m_Char_WR[user.Value.m_SlotNum].m_UID))
			{
				m_Char_WR[user.Value.m_SlotNum].ClearVIPSlot(m_CharPos[user.Value.m_SlotNum]);
			}
		}
		if (Singleton<WaitingRoomState>.Inst.MyVIPSlot == -1)
		{
			TagetCamera tagetCamera = UnityEngine.Object.FindObjectOfType<TagetCamera>();
			if (tagetCamera != null)
			{
				UnityEngine.Object.FindObjectOfType<TagetCamera>().SetVIPSlotCamera(false);
			}
		}
	}

	private void StopAnimation()
	{
		if (currentAnimator != null)
		{
			currentAnimator.Stop();
		}
	}

	/// <summary>
	/// True only when all six holders report m_isComplete; the first incomplete holder breaks out
	/// of the loop and gives false.
	/// </summary>
	public bool IsLoadingComplete
	{
		get
		{
			int num = 0;
			while (true)
			{
				if (num < m_Char_WR.Length)
				{
					if (!m_Char_WR[num].m_isComplete)
					{
						break;
					}
					num++;
					continue;
				}
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// False only if a holder showing the local uid is incomplete; when no holder has the local uid
	/// the result is true.
	/// </summary>
	public bool OwnLoadingComplete
	{
		get
		{
			for (int i = 0; i < m_Char_WR.Length; i++)
			{
				if (m_Char_WR[i].m_UID == PlayerInfo.Inst.m_UID && !m_Char_WR[i].m_isComplete)
				{
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// For each VVIP holder, a new ParticleCtrl is registered under the current
	/// ParticleManager.ParticleID and given that character's MaxHeight as both sender and receiver
	/// height.
	/// </summary>
	public void ShowVvipEffect()
	{
		for (int i = 0; i < m_Char_WR.Length; i++)
		{
			if (!(m_Char_WR[i].m_Info != null) || m_Char_WR[i].m_Info.VipGrade != VIP_Grade.VVIP)
			{
				continue;
			}
			int particleID = ParticleManager.ParticleID;
			ParticleCtrl particleCtrl = new GameObject("ParticleCtrl").AddComponent<ParticleCtrl>();
			ParticleManager.ParticleList.Add(particleID, particleCtrl);
			particleCtrl.ParticleID = particleID;
			particleCtrl.Particle = PARTICLE_TYPE.SuccessLove;
			particleCtrl.SenderHeight = m_Char_WR[i].m_Info.MaxHeight;
			particleCtrl.ReceiverHeight = m_Char_WR[i].m_Info.MaxHeight;
		}
	}

	/// <summary>
	/// The order matters: the holders must exist before Start calls Reload, because AddUser writes
	/// into m_Char_WR.
	/// </summary>
	private void Awake()
	{
		m_NetInfo = new NetComponent_NotifyUserList();
		// Delegate.Combine here is the same as +=; OnDestroy removes it with Delegate.Remove.
		m_NetInfo.OnAddUser = (NetComponent_NotifyUserList._OnAddUser)Delegate.Combine(m_NetInfo.OnAddUser, new NetComponent_NotifyUserList._OnAddUser(AddUser));
		m_NetInfo.OnAlterRoom = (NetComponent_NotifyUserList._OnAlterRoom)Delegate.Combine(m_NetInfo.OnAlterRoom, new NetComponent_NotifyUserList._OnAlterRoom(AlterRoom));
		m_NetMove = new NetComponent_CharMove();
		m_NetMove.OnCharMove += CharMove;
		m_UserDic = Waitingroom_State.Inst.m_UserDic;
		m_ObserverDic = Waitingroom_State.Inst.m_ObserverDic;
		EventHub.Inst.OnRemoveUser += RemoveUser;
		EventHub.Inst.OnReady += OnReady;
		EventHub.Inst.OnSelectTeamMode += SelectTeamMode;
		EventHub.Inst.OnRecvWaitingRoomMessage += WaitingRoomMessage;
		EventHub.Inst.OnDualRide += DualRide;
		StartRnd(true);
	}

	private void SelectTeamMode(GAMEMODE_TEAM teamMode)
	{
	}

	private void Start()
	{
		CharInfoRefresh();
	}

	public void CharInfoRefresh()
	{
		m_NetInfo.Reload();
	}

	/// <summary>
	/// Disposes the user-list component early; OnDestroy calls Dispose on it again.
	/// </summary>
	public void Exit()
	{
		m_NetInfo.Dispose();
	}

	private void OnDestroy()
	{
		NetComponent_NotifyUserList netComponent_NotifyUserList = m_NetInfo;
		netComponent_NotifyUserList.OnAddUser = (NetComponent_NotifyUserList._OnAddUser)Delegate.Remove(netComponent_NotifyUserList.OnAddUser, new NetComponent_NotifyUserList._OnAddUser(AddUser));
		NetComponent_NotifyUserList netComponent_NotifyUserList2 = m_NetInfo;
		netComponent_NotifyUserList2.OnAlterRoom = (NetComponent_NotifyUserList._OnAlterRoom)Delegate.Remove(netComponent_NotifyUserList2.OnAlterRoom, new NetComponent_NotifyUserList._OnAlterRoom(AlterRoom));
		m_NetMove.OnCharMove -= CharMove;
		EventHub.Inst.OnRemoveUser -= RemoveUser;
		EventHub.Inst.OnReady -= OnReady;
		EventHub.Inst.OnSelectTeamMode -= SelectTeamMode;
		EventHub.Inst.OnRecvWaitingRoomMessage -= WaitingRoomMessage;
		EventHub.Inst.OnDualRide -= DualRide;
		m_NetInfo.Dispose();
		m_NetMove.Dispose();
		// Destroys the per-slot objects built by StartRnd; null entries occur when StartRnd(true)
		// never ran.
		for (int i = 0; i < m_Char_WR.Length; i++)
		{
			if (m_Char_WR[i] != null)
			{
				UnityEngine.Object.Destroy(m_Char_WR[i].gameObject);
			}
		}
		if (m_ObserverTaget != null)
		{
			UnityEngine.Object.Destroy(m_ObserverTaget);
			m_ObserverTaget = null;
		}
	}

	private void WaitingRoomMessage(string message)
	{
		EventHub.SystemMessage(message);
	}

	/// <summary>
	/// Known players get the flag and the slot UI update at once; for unknown uids the latest flag
	/// is stored or overwritten in m_ReadyDic.
	/// </summary>
	private void OnReady(uint _uid, bool _isReady)
	{
		if (m_UserDic.ContainsKey(_uid))
		{
			m_UserDic[_uid].m_isReady = _isReady;
			m_SlotSide.SetReady(m_UserDic[_uid].m_SlotNum, _isReady);
		}
		else if (m_ReadyDic.ContainsKey(_uid))
		{
			m_ReadyDic[_uid] = _isReady;
		}
		else
		{
			m_ReadyDic.Add(_uid, _isReady);
		}
		// The master refreshes the start button for anyone's change. Any other client reacts only
		// to its own change, which also sets "ShadowPlayer" and "SingleGame" to 0. StartButtonUI
		// is found lazily and cached, and without one the method returns.
		if (Waitingroom_State.Inst.IsMaster)
		{
			if (m_StartButton == null)
			{
				m_StartButton = UnityEngine.Object.FindObjectOfType<StartButtonUI>();
				if (m_StartButton == null)
				{
					return;
				}
			}
			m_StartButton.RefrashStartButton();
			return;
		}
		if (_uid == PlayerInfo.Inst.m_UID)
		{
			if (m_StartButton == null)
			{
				m_StartButton = UnityEngine.Object.FindObjectOfType<StartButtonUI>();
				if (m_StartButton == null)
				{
					return;
				}
			}
			m_StartButton.OnReadyOn(_isReady);
			PlayerPrefs.SetInt("ShadowPlayer", 0);
			PlayerPrefs.SetInt("SingleGame", 0);
		}
	}

	/// <summary>
	/// Caches the controller of the first holder marked m_Player. If that holder has no controller
	/// yet, null is cached and the search runs again on the next call.
	/// </summary>
	public CharCtrl GetPlayerCtrl()
	{
		if (m_PlayerCtrl != null)
		{
			return m_PlayerCtrl;
		}
		for (int i = 0; i < m_Char_WR.Length; i++)
		{
			if (m_Char_WR[i].m_Player)
			{
				m_PlayerCtrl = m_Char_WR[i].m_Ctrl;
				break;
			}
		}
		return m_PlayerCtrl;
	}

	/// <summary>
	/// A player turning observer goes through EventHub.RemoveUser. An observer turning player has
	/// its observer slot opened and its entry dropped. The observer count and list are refreshed in
	/// every case.
	/// </summary>
	private void AlterRoom(uint _uid, ENTER_TYPE _enter)
	{
		if (_enter == ENTER_TYPE.OBSERVER)
		{
			if (m_UserDic.ContainsKey(_uid))
			{
				EventHub.RemoveUser(_uid);
			}
		}
		else if (_enter == ENTER_TYPE.PLAYER && m_ObserverDic.ContainsKey(_uid))
		{
			Waitingroom_State.Inst.ChangeUserInfo(SlotState.Open, m_ObserverDic[_uid].m_SlotNum, ENTER_TYPE.OBSERVER);
			m_ObserverDic.Remove(_uid);
		}
		EventHub.Observer_Count(m_ObserverDic.Count);
		EventHub.UpdateObserver();
	}

	private void AddUser(UserInfo _info)
	{
		// Without room options the info is not stored at all: room options are requested and this
		// notification is dropped.
		if (Waitingroom_State.Inst.m_RoomOption == null)
		{
			Waitingroom_State.Inst.ReqRoomOption();
			return;
		}
		if (_info.m_EnterType == ENTER_TYPE.PLAYER)
		{
			AddUser_Player(_info);
		}
		else if (_info.m_EnterType == ENTER_TYPE.OBSERVER)
		{
			AddUser_Observer(_info);
		}
		// Only for the local user: record the enter type, notify master and enter type, then set
		// up the observer target or the ready button.
		if (_info.m_UID == PlayerInfo.Inst.m_UID)
		{
			PlayerInfo.Inst.EnterType = _info.m_EnterType;
			EventHub.RefreshMaster();
			EventHub.PlayerEnterType(_info.m_EnterType);
			if (_info.m_EnterType == ENTER_TYPE.OBSERVER)
			{
				if (m_ObserverTaget == null)
				{
					m_ObserverTaget = new GameObject("ObserverTaget");
					m_ObserverTaget.AddComponent<ObserverTaget>();
					m_ObserverTaget.AddComponent<TagetCamera>();
				}
			}
			else
			{
				if (m_ObserverTaget != null)
				{
					UnityEngine.Object.Destroy(m_ObserverTaget);
					m_ObserverTaget = null;
				}
				if (m_StartButton == null)
				{
					m_StartButton = UnityEngine.Object.FindObjectOfType<StartButtonUI>();
					if (m_StartButton == null)
					{
						// Returning here also skips the slot-state update by gender below.
						return;
					}
				}
				m_StartButton.OnReadyOn(_info.m_isReady);
			}
		}
		// Users whose Gender is neither FEMALE nor MALE leave their slot state unchanged.
		if (_info.Gender == GENDER.FEMALE)
		{
			Waitingroom_State.Inst.ChangeUserInfo(SlotState.Female, _info.m_SlotNum, _info.m_EnterType);
		}
		else if (_info.Gender == GENDER.MALE)
		{
			Waitingroom_State.Inst.ChangeUserInfo(SlotState.Male, _info.m_SlotNum, _info.m_EnterType);
		}
	}

	/// <summary>
	/// A new uid is stored and placed in its slot. A known uid gets its info replaced and its
	/// holder updated through Change.
	/// </summary>
	private void AddUser_Player(UserInfo _info)
	{
		if (!m_UserDic.ContainsKey(_info.m_UID))
		{
			m_UserDic.Add(_info.m_UID, _info);
			m_Char_WR[_info.m_SlotNum].Add(_info);
			if (_info.m_UID == PlayerInfo.Inst.m_UID)
			{
				// First arrival of the local player takes one branch. The RankingChallenge key
				// wins; next, a CreateRoom value of 1 sends room info and resets the key.
				// Otherwise a master not coming from the shop sends random info once, guarded by
				// m_isInitMusicChange.
				if (PlayerPrefs.HasKey("RankingChallenge"))
				{
					Waitingroom_State.Inst.RankingChallenge();
				}
				else if (PlayerPrefs.GetInt("CreateRoom") == 1)
				{
					Waitingroom_State.Inst.m_isInitMusicChange = true;
					Waitingroom_State.Inst.SendRoomInfo();
					PlayerPrefs.SetInt("CreateRoom", 0);
				}
				else if (SceneManager.PreScene != SCENE.SHOP && _info.m_isMaster && !Waitingroom_State.Inst.m_isInitMusicChange)
				{
					if (CustomFunction.CheckTalkRoom())
					{
						GameObject gameObject = new GameObject("TalkCheck");
						gameObject.AddComponent<Change_TalkRoom>();
					}
					Waitingroom_State.Inst.m_isInitMusicChange = true;
					Waitingroom_State.Inst.SendRandomInfo();
				}
			}
			// OnReady now finds the uid in m_UserDic, so it updates the slot UI instead of
			// buffering again.
			if (m_ReadyDic.ContainsKey(_info.m_UID))
			{
				OnReady(_info.m_UID, m_ReadyDic[_info.m_UID]);
				m_ReadyDic.Remove(_info.m_UID);
			}
			EventHub.AddRotationRoomUser(_info.MeetingGender, _info.m_UID);
		}
		else
		{
			// The new UserInfo would reset m_isDownComplete, so the previous value is copied onto
			// it.
			bool isDownComplete = m_UserDic[_info.m_UID].m_isDownComplete;
			m_UserDic[_info.m_UID] = _info;
			m_UserDic[_info.m_UID].m_isDownComplete = isDownComplete;
			// Uses the slot number from the new info; if the slot changed, the holder at the old
			// index is not touched here.
			m_Char_WR[_info.m_SlotNum].Change(_info);
			if (_info.m_isMaster && _info.m_UID == PlayerInfo.Inst.m_UID && CustomFunction.CheckTalkRoom())
			{
				GameObject gameObject2 = new GameObject("TalkCheck");
				gameObject2.AddComponent<Change_TalkRoom>();
			}
		}
		if (Waitingroom_State.Inst.IsTeamMode)
		{
			EventHub.ChangeTeam(_info.m_Team, _info.m_SlotNum);
		}
	}

	private void AddUser_Observer(UserInfo _info)
	{
		// Re-sent observers only get their info replaced; the random-info setup below runs on
		// first arrival only.
		if (m_ObserverDic.ContainsKey(_info.m_UID))
		{
			m_ObserverDic[_info.m_UID] = _info;
		}
		else
		{
			m_ObserverDic.Add(_info.m_UID, _info);
			if (_info.m_UID == PlayerInfo.Inst.m_UID && SceneManager.PreScene != SCENE.SHOP && _info.m_isMaster && !Waitingroom_State.Inst.m_isInitMusicChange)
			{
				if (CustomFunction.CheckTalkRoom())
				{
					GameObject gameObject = new GameObject("TalkCheck");
					gameObject.AddComponent<Change_TalkRoom>();
				}
				Waitingroom_State.Inst.m_isInitMusicChange = true;
				Waitingroom_State.Inst.SendRandomInfo();
			}
		}
		// The second argument is true while the user's download is still incomplete.
		EventHub.DownloadMusic_Ani(_info.m_UID, !_info.m_isDownComplete);
		EventHub.Observer_Count(m_ObserverDic.Count);
		EventHub.UpdateObserver();
	}

	private void RemoveUser(uint _uid)
	{
		// VIP cleanup comes first, because ClearVIPSlot looks the uid up in m_UserDic, which is
		// emptied further down.
		if (Singleton<WaitingRoomState>.Inst.IsVIPSlot(_uid))
		{
			int num = Singleton<WaitingRoomState>.Inst.FindSlot(_uid);
			if (num != -1)
			{
				ClearVIPSlot(_uid, (byte)num);
			}
		}
		if (m_UserDic.ContainsKey(_uid))
		{
			// In ROOM_PUNCHING mode, a master leaving makes the room options load again.
			if (Waitingroom_State.Inst != null && Waitingroom_State.Inst.m_SelectMode == GAMEMODE.ROOM_PUNCHING && m_UserDic[_uid].m_isMaster)
			{
				Waitingroom_State.Inst.LoadRoomOption();
			}
			// Slot UI, emotion, slot state and rotation count are all updated before the entry is
			// removed, since each of them reads it.
			EventHub.ChangeSlot(2, m_UserDic[_uid].m_SlotNum, ENTER_TYPE.PLAYER);
			EventHub.EmotionWaitingRemoveUser(_uid);
			Waitingroom_State.Inst.ChangeUserInfo(SlotState.Open, m_UserDic[_uid].m_SlotNum, ENTER_TYPE.PLAYER);
			EventHub.RemoveRotationRoomUser(m_UserDic[_uid].MeetingGender);
			m_UserDic.Remove(_uid);
		}
		else if (m_ObserverDic.ContainsKey(_uid))
		{
			if (Waitingroom_State.Inst != null && Waitingroom_State.Inst.m_SelectMode == GAMEMODE.ROOM_PUNCHING && m_ObserverDic[_uid].m_isMaster)
			{
				Waitingroom_State.Inst.LoadRoomOption();
			}
			EventHub.ChangeSlot(2, m_ObserverDic[_uid].m_SlotNum, ENTER_TYPE.OBSERVER);
			Waitingroom_State.Inst.ChangeUserInfo(SlotState.Open, m_ObserverDic[_uid].m_SlotNum, ENTER_TYPE.OBSERVER);
			m_ObserverDic.Remove(_uid);
			EventHub.Observer_Count(m_ObserverDic.Count);
			EventHub.UpdateObserver();
		}
		// Forgets the local player's dual-ride partner if that partner is the one who left.
		if (PlayerInfo.Inst.m_DualRideSlaveUID == _uid)
		{
			PlayerInfo.Inst.m_DualRideSlaveUID = 0u;
		}
	}

	public void ChangeAlterRoom(ENTER_TYPE _type)
	{
		m_NetInfo.AlterRoom(_type);
	}

	/// <summary>
	/// Only true builds anything. It needs a scene object named "Dummy" with at least six children,
	/// and it registers each new "Char i" object with SceneManager.
	/// </summary>
	public void StartRnd(bool _isRnd)
	{
		m_isRnd = _isRnd;
		if (_isRnd)
		{
			m_CharPos = new Transform[6];
			m_SlotSide = UnityEngine.Object.FindObjectOfType<SlotUI_Side>();
			Transform transform = GameObject.Find("Dummy").transform;
			for (int i = 0; i < 6; i++)
			{
				m_CharPos[i] = transform.GetChild(i);
				GameObject gameObject = new GameObject($"Char {i}");
				SceneManager.Inst.AddObject = gameObject;
				m_Char_WR[i] = gameObject.AddComponent<Char_WaitingRoom>();
				m_Char_WR[i].Init(m_SlotSide, m_CharPos[i], m_NetMove);
			}
		}
	}

	private void AddChar(UserInfo _info)
	{
		m_Char_WR[_info.m_SlotNum].Add(_info);
	}

	/// <summary>
	/// Every holder gets every movement message; matching it to the right uid is left to
	/// Char_WaitingRoom.CharMove.
	/// </summary>
	private void CharMove(int _type, ulong _uid, Vector3 _nowpos, Vector3 _direction, long _timeTick)
	{
		for (int i = 0; i < 6; i++)
		{
			m_Char_WR[i].CharMove(_type, _uid, _nowpos, _direction, _timeTick);
		}
	}

	/// <summary>
	/// Observers move their view locally through EventHub; players send a type-1 move through
	/// m_NetMove.
	/// </summary>
	public void PlayerInfoMove(Vector3 _pos, Vector3 _vec)
	{
		if (PlayerInfo.Inst.IsObserver)
		{
			EventHub.PlayerObserverMove(_vec);
		}
		else
		{
			m_NetMove.SetMove(1, _pos, _vec);
		}
	}

	/// <summary>
	/// GetPlayerCtrl fills the m_PlayerCtrl cache first; without a controller no stop is sent.
	/// </summary>
	public void PlayerStop()
	{
		if (PlayerInfo.Inst.IsObserver)
		{
			EventHub.PlayerObserverMoveStop();
		}
		else
		{
			if (GetPlayerCtrl() == null)
			{
				return;
			}
			m_NetMove.SetStop(1, m_PlayerCtrl.transform.position, m_PlayerCtrl.m_Rot);
		}
	}

	/// <summary>
	/// True as soon as any listed known player's animator is changing animation. Unknown uids and
	/// characters without a controller or animator count as not changing.
	/// </summary>
	public bool CheckAniChange(List<uint> uidList)
	{
		for (int i = 0; i < uidList.Count; i++)
		{
			if (m_UserDic.ContainsKey(uidList[i]) && m_Char_WR[m_UserDic[uidList[i]].m_SlotNum].m_Ctrl != null && m_Char_WR[m_UserDic[uidList[i]].m_SlotNum].m_Ctrl.m_AniCtrl != null && m_Char_WR[m_UserDic[uidList[i]].m_SlotNum].m_Ctrl.m_AniCtrl.NowChagingAnimation)
			{
				return true;
			}
		}
		return false;
	}

	public bool CheckAniChange(uint uid)
	{
		if (m_UserDic.ContainsKey(uid) && m_Char_WR[m_UserDic[uid].m_SlotNum].m_Ctrl != null && m_Char_WR[m_UserDic[uid].m_SlotNum].m_Ctrl.m_AniCtrl != null && m_Char_WR[m_UserDic[uid].m_SlotNum].m_Ctrl.m_AniCtrl.NowChagingAnimation)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Keeps both riders on the "HIDEMASK" layer while their dual-ride animations load, polling
	/// every 0.1 s. Then it plays IdleStart on both, waits 0.2 s and restores "Default". If one
	/// rider is destroyed while waiting, only the other is restored.
	/// </summary>
	private IEnumerator CheckDualAniLoading(CharAni master, CharAni slave)
	{
		if (master == null || slave == null)
		{
			yield break;
		}
		CustomFunction.ChangeLayer(master.gameObject, "HIDEMASK");
		CustomFunction.ChangeLayer(slave.gameObject, "HIDEMASK");
		while (true)
		{
			if (master != null && slave != null)
			{
				if (master.DualRideAniLoading || slave.DualRideAniLoading)
				{
					yield return Yielders.GetSecond(0.1f);
					continue;
				}
				master.PlayAni(AniState.IdleStart, true, true);
				slave.PlayAni(AniState.IdleStart, true, true);
				yield return Yielders.GetSecond(0.2f);
				CustomFunction.ChangeLayer(master.gameObject, "Default");
				CustomFunction.ChangeLayer(slave.gameObject, "Default");
			}
			else if (master != null)
			{
				CustomFunction.ChangeLayer(master.gameObject, "Default");
			}
			else if (slave != null)
			{
				CustomFunction.ChangeLayer(slave.gameObject, "Default");
			}
			break;
		}
	}

	/// <summary>
	/// Single-rider form of the same wait-hide-restore sequence, used after a ride is unloaded.
	/// </summary>
	private IEnumerator CheckDualAniLoading(CharAni _charAni)
	{
		if (_charAni == null)
		{
			yield break;
		}
		CustomFunction.ChangeLayer(_charAni.gameObject, "HIDEMASK");
		while (true)
		{
			if (_charAni != null)
			{
				if (_charAni.DualRideAniLoading)
				{
					yield return Yielders.GetSecond(0.1f);
					continue;
				}
				_charAni.PlayAni(AniState.IdleStart, true, true);
				yield return Yielders.GetSecond(0.2f);
				CustomFunction.ChangeLayer(_charAni.gameObject, "Default");
			}
			break;
		}
	}

	private void DualRide(uint _matserUID, uint _slaveUID, bool _isRide)
	{
		if (_isRide)
		{
			if (!m_UserDic.ContainsKey(_matserUID) || !m_UserDic.ContainsKey(_slaveUID))
			{
				return;
			}
			// A pair already linked both ways is skipped, so a repeated ride notification does not
			// rebuild the ride.
			if (m_Char_WR[m_UserDic[_matserUID].m_SlotNum].DualRideSlaveUID != _slaveUID || m_Char_WR[m_UserDic[_slaveUID].m_SlotNum].DualRideMaterUID != _matserUID)
			{
				string dualRideName = m_UserDic[_matserUID].m_DualRideName;
				// Each side flags a mixed kid and adult pair from its own view. With a kid master
				// and an adult slave, the master gets true and the slave false; with an adult
				// master and a kid slave, it is the other way around.
				bool isAdult_Kid = CustomFunction.IsKid(m_UserDic[_matserUID].Figure) && !CustomFunction.IsKid(m_UserDic[_slaveUID].Figure);
				bool isAdult_Kid2 = !CustomFunction.IsKid(m_UserDic[_matserUID].Figure) && CustomFunction.IsKid(m_UserDic[_slaveUID].Figure);
				m_Char_WR[m_UserDic[_matserUID].m_SlotNum].DualRide_Master(m_Char_WR[m_UserDic[_slaveUID].m_SlotNum].m_Ctrl.m_AniCtrl, _matserUID, _slaveUID, dualRideName, isAdult_Kid);
				m_Char_WR[m_UserDic[_slaveUID].m_SlotNum].DualRide_Slave(m_Char_WR[m_UserDic[_matserUID].m_SlotNum].m_Ctrl.transform, _matserUID, _slaveUID, dualRideName, isAdult_Kid2);
				StartCoroutine(CheckDualAniLoading(m_Char_WR[m_UserDic[_matserUID].m_SlotNum].m_Ctrl.m_AniCtrl, m_Char_WR[m_UserDic[_slaveUID].m_SlotNum].m_Ctrl.m_AniCtrl));
			}
		}
		else
		{
			// Each side is unloaded on its own, so the remaining rider is still reset when the
			// other has already left.
			if (m_UserDic.ContainsKey(_matserUID))
			{
				m_Char_WR[m_UserDic[_matserUID].m_SlotNum].DualRide_Unload();
				StartCoroutine(CheckDualAniLoading(m_Char_WR[m_UserDic[_matserUID].m_SlotNum].m_Ctrl.m_AniCtrl));
			}
			if (m_UserDic.ContainsKey(_slaveUID))
			{
				m_Char_WR[m_UserDic[_slaveUID].m_SlotNum].DualRide_Unload();
				StartCoroutine(CheckDualAniLoading(m_Char_WR[m_UserDic[_slaveUID].m_SlotNum].m_Ctrl.m_AniCtrl));
			}
		}
	}
}
