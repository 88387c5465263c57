/*
 * Manages one character slot in the waiting room. Add, Change and Remove requests go into a queue,
 * and FixedUpdate runs them one at a time; m_isWaiting holds back the next request until the
 * current AddChar/ChangeChr coroutine or Delete finishes. AddChar builds the character object with
 * CharInfo and CharCtrl, registers it in Waitingroom_State.m_UserObj and updates the side slot UI.
 * For the local player it restores the position that OnDestroy saved to PlayerPrefs. Event
 * handlers subscribed in Start act only on the character whose UID or nickname matches, and for
 * removals Delete does that check. The VIP-slot and dual-ride methods reparent the control or
 * record the partner UIDs.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

public class Char_WaitingRoom : MonoBehaviour
{
	/// <summary>
	/// Added by AddChar and cleared by Delete; AddChar refuses to run while it is non-null, so a
	/// slot holds at most one character.
	/// </summary>
	public CharInfo				m_Info;
	public CharCtrl				m_Ctrl;

	// 뭔지 알고 싶으면 각 클래스 해당하는 곳의 InputCharInfo함수 부분 보면 됨. 이거 User의 Data임. 접속,끊김, 준비 할 때 Data 변조.
	public UserInfo				m_User;

	/// <summary>
	/// Zero when the slot is empty; EmotionAtCenter returns at once in that case.
	/// </summary>
	public uint					m_UID			= 0;
	public GameObject			m_Obj;
	public bool					m_Player		= false;
	/// <summary>
	/// Set when FixedUpdate starts a request and reset on every exit path of AddChar, ChangeChr and
	/// Delete; a new early return that skips the reset would stall the queue for good.
	/// </summary>
	private bool				m_isWaiting		= false;
	/// <summary>
	/// Set after emotion 11 or 10 has already detached the character from its VIP seat;
	/// coClearVIPSlot consumes it once and skips its own reset.
	/// </summary>
	private bool				m_isCoupleSuccessMotion = false;
	
	public SlotUI_Side			m_SlotSide;
	public Transform			m_Pos;

	private NetComponent_CharMove m_NetMove;

	public bool					m_Deleting		= false;
	
	/// <summary>
	/// Kept parallel to m_Queue_Info: each Add/Change/Remove enqueues one state and one payload, so
	/// the two queues stay aligned.
	/// </summary>
	private Queue<WR_CHAR_STATE>	m_Queue_State	= new Queue<WR_CHAR_STATE>();
	/// <summary>
	/// Holds a UserInfo for ADD and CHANGE and a boxed uint for REMOVE; FixedUpdate casts each one
	/// back by the matching state.
	/// </summary>
	private Queue<System.Object>	m_Queue_Info	= new Queue<System.Object>();

	/// <summary>
	/// Dual-ride partner UIDs, where 0 means not paired; Remove unloads the ride when the leaving
	/// UID matches either one.
	/// </summary>
	private uint m_Master = 0;
	private uint m_Slave = 0;

	/// <summary>
	/// Captured by coSetVIPSlot and applied later in the WaitingForSetVIPEmotion callback.
	/// </summary>
	private int currentSlot;
	private Vector3 vVipSlotLocalPosition = Vector3.zero;
	private Quaternion qVipSlotLocalRotation = Quaternion.identity;
	private Transform transVipSlot;
	private TagetCamera targetCamera;
	private System.Action SetSlotComplet;
	/// <summary>
	/// Lets a newer SetVIPSlot or ClearVIPSlot stop a pending slot coroutine.
	/// </summary>
	private Coroutine coWaitControlSlot;

	public bool m_isComplete
	{
		get
		{
			// Does not read m_isWaiting; a request that is still running counts as incomplete only
			// through NowLoading.
			return (m_Queue_State.Count == 0 && (m_Info == null || !m_Info.NowLoading));
		}
	}

	public uint DualRideMaterUID
	{
		get
		{
			return m_Master;
		}
	}

	public uint DualRideSlaveUID
	{
		get
		{
			return m_Slave;
		}
	}

	void Start()
	{
		// Remove is subscribed directly, so every OnRemoveUser event enqueues a removal here
		// whatever the UID.
		EventHub.Inst.OnReady			+= Ready;
		EventHub.Inst.OnRemoveUser		+= Remove;
		EventHub.Inst.OnEmotion			+= Emotion;
		EventHub.Inst.OnPublicEmotion	+= PublicEmotion;
		EventHub.Inst.OnEmotionAtCenter += EmotionAtCenter;
		EventHub.Inst.OnGroupEmotionPlayAnim += GroupEmotionPlay;
	}

	void OnDestroy()
	{
		StopAllCoroutines();

		if (EventHub.Inst != null)
		{
			EventHub.Inst.OnReady			-= Ready;
			EventHub.Inst.OnRemoveUser		-= Remove;
			EventHub.Inst.OnEmotion			-= Emotion;
			EventHub.Inst.OnPublicEmotion	-= PublicEmotion;
			EventHub.Inst.OnEmotionAtCenter -= EmotionAtCenter;
			EventHub.Inst.OnGroupEmotionPlayAnim -= GroupEmotionPlay;
		}
		// 플레이어의 자리를 기억함
		if (m_User != null && m_User.IsPlayer && m_Obj!= null )
		{
			// Saves the forward vector, not the Euler angles, under Ros_X/Ros_Z; AddChar reads the
			// same four keys back.
			Transform tr = m_Obj.transform;
			PlayerPrefs.SetFloat("Pos_X", tr.position.x);
			PlayerPrefs.SetFloat("Pos_Z", tr.position.z);
			Vector3 rot = tr.forward;
			PlayerPrefs.SetFloat("Ros_X", rot.x);
			PlayerPrefs.SetFloat("Ros_Z", rot.z);
		}
	}

	/// <summary>
	/// Must run before the first ADD is processed, because AddChar uses m_Pos, m_SlotSide and
	/// m_NetMove.
	/// </summary>
	public void Init(SlotUI_Side _slotSide, Transform _pos, NetComponent_CharMove _net)
	{
		m_SlotSide = _slotSide;
		m_Pos = _pos;
		m_NetMove = _net;
	}

	// 순차적으로 캐릭터를 Add/Change/Remove 하기 위해 큐에 담아놓고 시행
	void FixedUpdate()
	{
		// At most one request starts per fixed step, and none while the previous one is still
		// running.
		if (m_isWaiting == true) return;

		if (m_Queue_State.Count != 0)
		{
			switch (m_Queue_State.Dequeue())
			{
				case WR_CHAR_STATE.ADD: m_isWaiting = true; StartCoroutine(AddChar(m_Queue_Info.Dequeue() as UserInfo)); break;
				case WR_CHAR_STATE.CHANGE: m_isWaiting = true; StartCoroutine(ChangeChr(m_Queue_Info.Dequeue() as UserInfo)); break;
				// REMOVE runs synchronously, and Delete clears m_isWaiting itself.
				case WR_CHAR_STATE.REMOVE: m_isWaiting = true; Delete((uint)m_Queue_Info.Dequeue()); break;
			}
		}
	}
	
	// 입력받은 UserInfo에 맞추어 캐릭터를 변경 
	public void Add(UserInfo _info)
	{
		m_Queue_State.Enqueue(WR_CHAR_STATE.ADD);
		m_Queue_Info.Enqueue(_info);
	}

	public void Change(UserInfo _info)
	{
		m_Queue_State.Enqueue(WR_CHAR_STATE.CHANGE);
		m_Queue_Info.Enqueue(_info);
	}


	public void Remove(uint _uid)
	{
		m_Queue_State.Enqueue(WR_CHAR_STATE.REMOVE);
		m_Queue_Info.Enqueue(_uid);

		// The dual-ride state is cleared at once, before the queued deletion runs; only one of the
		// two PlayerInfo fields is cleared per call.
		if (_uid == PlayerInfo.Inst.m_DualRideMasterUID)
			PlayerInfo.Inst.m_DualRideMasterUID = 0;
		else if (_uid == PlayerInfo.Inst.m_DualRideSlaveUID)
			PlayerInfo.Inst.m_DualRideSlaveUID = 0;

		if (m_Master == _uid || m_Slave == _uid)
		{
			DualRide_Unload();
		}
	}
	
	
	// 장비/aniset/획득한 이미티콘 세팅 & 생성 & 저장
	private IEnumerator AddChar(UserInfo _info)
	{
		// A second ADD that arrives without a REMOVE in between is dropped.
		if (_info == null || m_Info != null)
		{
			m_isWaiting = false;

			yield break;
		}

		m_User = _info;
		m_UID = _info.m_UID;

		m_Obj = new GameObject(_info.NickName);
		m_Obj.transform.parent = transform;
		m_Obj.transform.rotation = m_Pos.rotation;
		// The 0.05 lift is temporary; the final height is set once loading has finished.
		m_Obj.transform.position = m_Pos.position+new Vector3(0, 0.05f, 0);

		// 캐릭터가 추가되면 UserObj에 캐릭터 정보 등록함
		if (Waitingroom_State.Inst.m_UserObj.ContainsKey(_info.m_UID))
			Waitingroom_State.Inst.m_UserObj[_info.m_UID] = m_Obj;
		else
			Waitingroom_State.Inst.m_UserObj.Add(_info.m_UID, m_Obj);
		
		m_Info = m_Obj.AddComponent<CharInfo>();
		m_Info.SetCollder(true);
		m_Info.m_isWaitingroomChar = true;

		m_Ctrl = m_Obj.AddComponent<CharCtrl>();
		// AddChar passes true,true here and ChangeChr passes true,false; the second flag is the
		// only difference between the two calls.
		CustomFunction.InputCharInfo(m_Info, _info, true, true);
		m_Info.m_SlotNum = _info.m_SlotNum;
		m_Info.m_isMaster = _info.m_isMaster;

		switch (m_Info.VipGrade)
		{
			case VIP_Grade.VIP:
				EventHub.SystemMessage(string.Format(TextManager.Inst.GetText(TextEnum.SystemMsg_EnterVip), _info.NickName));
				break;
			case VIP_Grade.VVIP:
				EventHub.SystemMessage(string.Format(TextManager.Inst.GetText(TextEnum.SystemMsg_EnterVvip), _info.NickName));
				break;
		}

		if (m_Info.m_isMaster)
		{
			m_SlotSide.SetMaster(_info.m_SlotNum);
		}
		else
		{
			m_Info.m_isReady = _info.m_isReady;

			m_SlotSide.SetReady(_info.m_SlotNum, _info.m_isReady);
		}

		m_SlotSide.SetSlot(_info.m_SlotNum, _info);
		// The second argument is true while the user's download is not yet complete.
		EventHub.DownloadMusic_Ani(_info.m_UID, !_info.m_isDownComplete);

		//플레이어 정보 저장
		if (_info.m_UID == PlayerInfo.Inst.m_UID)
		{
			m_Player = true;
			
			EventHub.Master(_info.m_isMaster);
			m_Obj.AddComponent<TagetCamera>();
			
			// On first entry the spawn pose is used and the flag is cleared. Later loads use the
			// saved values, and GetFloat returns 0 for missing keys, so with nothing saved the
			// position is the origin and the direction is zero.
			if (PlayerInfo.Inst.m_isEnterRoom)
			{
				m_NetMove.ReLoad(m_Obj.transform.position, m_Obj.transform.localEulerAngles);
				PlayerInfo.Inst.m_isEnterRoom = false;
			}
			else
			{
				// 캐릭터가 자기 이동한 곳에서 만들어짐			
				float X = PlayerPrefs.GetFloat("Pos_X");
				float Z = PlayerPrefs.GetFloat("Pos_Z");
				float Rx = PlayerPrefs.GetFloat("Ros_X");
				float Rz = PlayerPrefs.GetFloat("Ros_Z");
				Vector3 pos = new Vector3(X, 0, Z);
				Vector3 Rot = new Vector3(Rx, 0, Rz);
				m_NetMove.ReLoad(pos, Rot);
			}

			EventHub.SetPlayer(m_Obj);
		}

		// Polls each fixed step and stops if m_Info has been destroyed or cleared while waiting.
		while (m_Info.NowLoading == true)
		{
			yield return Yielders.FixedUpdate;

			if (m_Info == null)
			{
				m_isWaiting = false;
				yield break;
			}
		}

		if (m_Obj == null || m_Pos == null)
		{
			m_isWaiting = false;
			yield break;
		}

		// With no ride (-1) the character stands ShoesHeight above the slot; with a ride it sits
		// at the slot height itself.
		if (m_Info.GetCurrentRideID() == -1)//ID 값이 없으면 생성된 캐릭터의 위치 뛰울 신발 높이만큼 조절
			m_Obj.transform.position = m_Pos.position + new Vector3(0, m_Info.ShoesHeight, 0);
		else
			m_Obj.transform.position = m_Pos.position;

		if (Waitingroom_State.Inst.IsMaster)
		{
			EventHub.RefreshMaster();
		}

		// Released before the effect and scale code, which still runs in this same step, so the
		// next request starts no earlier than the next FixedUpdate.
		m_isWaiting = false;

		//VVIP입장시 성공 연출
		if (SceneManager.Inst.Loading == false && m_Info.VipGrade == VIP_Grade.VVIP)
		{
			int _particle = ParticleManager.ParticleID;
			ParticleCtrl particle = new GameObject("ParticleCtrl").AddComponent<ParticleCtrl>();
			// The particle is registered under the ID taken from ParticleManager.ParticleID; both
			// of its heights use this character's MaxHeight.
			ParticleManager.ParticleList.Add(_particle, particle);

			particle.ParticleID = _particle;
			particle.Particle = PARTICLE_TYPE.SuccessLove;
			particle.SenderHeight = m_Info.MaxHeight;
			particle.ReceiverHeight = m_Info.MaxHeight;
		}

		// The container, not m_Obj, is scaled. If both accessories are worn, SMALL is checked last
		// and wins (0.5).
		this.transform.localScale = Vector3.one;
		if (m_Info.IsEventAcc(EVENT_TYPE_ACC.BIG))//큰 핸드폰 아이템을 착용했을 경우
		{
			this.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		}
		if (m_Info.IsEventAcc(EVENT_TYPE_ACC.SMALL))//작은 핸드폰 아이템을 착용했을 경우
		{
			this.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		}

		m_Obj.transform.localScale = Vector3.one;
	}

	private IEnumerator ChangeChr(UserInfo _info)
	{
		// Only updates a character that already exists with the same UID.
		if (_info == null || m_Info == null || m_Info.m_UID != _info.m_UID || m_SlotSide == null)
		{
			m_isWaiting = false;

			yield break;
		}

		m_Info.SetCollder(true);

		CustomFunction.InputCharInfo(m_Info, _info, true, false);

		if (_info.m_isMaster)
		{
			m_SlotSide.SetMaster(_info.m_SlotNum);
		}
		else
		{
			m_Info.m_isReady = _info.m_isReady;

			m_SlotSide.SetReady(_info.m_SlotNum, _info.m_isReady);
		}

		m_SlotSide.SetSlot(_info.m_SlotNum, _info);

		if (_info.m_UID == PlayerInfo.Inst.m_UID)
		{
			m_Player = true;

			// Becoming master while not yet marked as master sets MyRoomMaster and resets the room
			// options unless the mode is ROOM_PUNCHING. Losing master clears the flag, and staying
			// master changes nothing.
			if (_info.m_isMaster && !Singleton<WaitingRoomState>.Inst.MyRoomMaster)
			{
				Singleton<WaitingRoomState>.Inst.MyRoomMaster = true;

				if (Waitingroom_State.Inst.m_SelectMode != GAMEMODE.ROOM_PUNCHING)
				{
					Waitingroom_State.Inst.ChangeRoomOption_DefaultWaitingRoom();
				}
			}
			else if (!_info.m_isMaster)
			{
				Singleton<WaitingRoomState>.Inst.MyRoomMaster = false;
			}

			EventHub.Master(_info.m_isMaster);
		}

		if (m_Obj == null)
		{
			m_isWaiting = false;

			yield break;
		}

		while (m_Info.NowLoading)
		{
			yield return Yielders.FixedUpdate;

			if (m_Info == null)
			{
				m_isWaiting = false;

				yield break;
			}
		}

		if (Waitingroom_State.Inst.IsMaster)
		{
			EventHub.RefreshMaster();
		}

		m_isWaiting	= false;

		this.transform.localScale = Vector3.one;
		if(m_Info.IsEventAcc(EVENT_TYPE_ACC.BIG))
		{
			this.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		}
		if (m_Info.IsEventAcc(EVENT_TYPE_ACC.SMALL))
		{
			this.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		}

		m_Obj.transform.localScale = Vector3.one;
	}
	
	private void Delete(uint _uid)
	{
		// Runs for any UID, before the ownership check; since every instance receives Remove, each
		// one clears the slot and refreshes the VIP UI.
		int slotIndex = Singleton<WaitingRoomState>.Inst.FindSlot(_uid);

		if (-1 != slotIndex) // 슬롯에서 유저정보 제거
			Singleton<WaitingRoomState>.Inst.SetSlot((byte)slotIndex, 0);

		EventHub.UpdateVIPUI();

		if (m_UID != _uid)
		{
			m_isWaiting = false;

			return;
		}

		if (m_User == null)
		{
			m_isWaiting = false;

			Debug.LogError("존재하지 않는 유저를 삭제 시도 : " + _uid);

			return;
		}

		// Clears the UI slot and the m_UserObj entry, destroys the object and resets every field,
		// including the dual-ride UIDs, so AddChar's m_Info == null check passes for the next
		// user.
		m_SlotSide.EmptySlot(m_User.m_SlotNum);
		
		if (Waitingroom_State.Inst.m_UserObj.ContainsKey(m_UID))
			Waitingroom_State.Inst.m_UserObj.Remove(m_UID);



		Destroy(m_Obj);
		m_Info	= null;
		m_User	= null;

		m_Ctrl	= null;

		m_Obj		= null;
		m_Player	= false;
		m_UID		= 0;

		m_Master	= 0;
		m_Slave		= 0;

		if (Waitingroom_State.Inst.IsMaster)
		{
			EventHub.RefreshMaster();
		}

		m_isWaiting = false;
	}

	private void Ready(uint _uid, bool _isReady)
	{
		if (m_UID != _uid)
			return;

		// Only the UserInfo flag changes; no slot UI is touched here.
		m_User.m_isReady = _isReady;
	}

	string[] GetVIPAniName(string waitingroomname, byte slot)
	{
		// Example: name "Room" with slot 0 gives "Room_P1_01"; the slot is zero-based and the name
		// is one-based.
		return new string[] { waitingroomname + "_P" + (slot + 1) + "_01" };
	}

	/// <summary>
	/// Runs as the SetVIPEmotion callback. It moves the character under the VIP seat using the
	/// stored local pose and moves the camera when the seat is the local player's own. The camera
	/// is looked up once and cached, and the completion action fires once and is then cleared.
	/// </summary>
	void WaitingForSetVIPEmotion()	//여기 들어온다면 캐릭터 이모션이 재생되지 않은 상태.
	{
		m_Ctrl.transform.parent = transVipSlot;
		m_Ctrl.transform.localPosition = vVipSlotLocalPosition;
		m_Ctrl.transform.localRotation = qVipSlotLocalRotation;

		// Vip 슬롯에 등록중이던 유저가 나였다면 카메라 위치도 바꿔준다.
		if (currentSlot == Singleton<WaitingRoomState>.Inst.MyVIPSlot)
		{
			if (targetCamera == null)
				targetCamera = FindObjectOfType<TagetCamera>();

			targetCamera.SetCameraPosition(m_Ctrl.transform.position);
		}

		if (SetSlotComplet != null) SetSlotComplet();
		SetSlotComplet = null;
	}

	public void SetVIPSlot(byte slot, Transform t, System.Action acSetSlotcomplet)
	{
		// Only the latest request applies; any earlier request still waiting on loading is
		// cancelled.
		if (coWaitControlSlot != null) StopCoroutine(coWaitControlSlot);
		coWaitControlSlot = StartCoroutine(coSetVIPSlot(slot, t, acSetSlotcomplet));
	}

	private IEnumerator coSetVIPSlot(byte slot, Transform t, System.Action acSetSlotcomplet)
	{
		while (m_Info.NowLoading) yield return null;

		currentSlot = slot;
		transVipSlot = t;
		vVipSlotLocalPosition = Vector3.zero;
		qVipSlotLocalRotation = Quaternion.Euler(0f, 0f, -1f);

		string[] aniname = GetVIPAniName(StageLoader.Inst.VIPName(), slot);
		int[] emotionids = new int[aniname.Length];

		for (int i = 0; i < aniname.Length; i++)
			emotionids[i] = EmotionManager.Inst.GetEmotionAniInfo(aniname[i], m_Info.Figure).ID;

		m_Ctrl.CompulsionStop();
		m_Ctrl.SetVIPEmotion(emotionids, m_Info.NickName, WaitingForSetVIPEmotion);

		// Stored for WaitingForSetVIPEmotion, which invokes it and then clears it.
		SetSlotComplet = acSetSlotcomplet;
		coWaitControlSlot = null;
	}

	public void ClearVIPSlot(Transform t)
	{
		if (coWaitControlSlot != null) StopCoroutine(coWaitControlSlot);
		// This coroutine is not stored in coWaitControlSlot, so a later SetVIPSlot does not stop
		// it.
		StartCoroutine(coClearVIPSlot(t));
	}

	private IEnumerator coClearVIPSlot(Transform t)
	{
		while (m_Info.NowLoading) yield return null;

		// The character was already detached by a couple emotion, so only the flag is consumed.
		if (m_isCoupleSuccessMotion)
		{
			m_isCoupleSuccessMotion = false;
			yield break;
		}

		m_Ctrl.transform.parent = transform;
		m_Ctrl.transform.localPosition = Vector3.zero;
		m_Ctrl.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

		// Places the character at t's position facing t.forward, with tick 0.
		m_Ctrl.SetPos(t.position, t.forward, 0L);
		m_Ctrl.EndVIPEmotion();
		coWaitControlSlot = null;
	}

	public void CharMove(int _type, ulong _uid, Vector3 _nowpos, Vector3 _direction, long _timeTick)
	{
		// The VIP-seat check runs before the UID check, so it is evaluated for every call on every
		// instance.
		if (Singleton<WaitingRoomState>.Inst.IsVIPSlot((uint)_uid)) return;

		if (m_Ctrl != null && m_Ctrl.m_AniCtrl.isGroupAnimationState)
			return;

		// Moves for other UIDs, or while Delivery or IsRareAni is set, are ignored.
		if (m_UID != _uid || m_Info.Delivery || m_Info.IsRareAni)
			return;

		if (_type == (int)NET_CHAR_CTRL.INPUT_Stop)
		{
			// A tick of 0 means stop at the given position; otherwise the character keeps moving
			// in the given direction.
			if (_timeTick == 0L)
			{
				m_Ctrl.SetStop(_nowpos);
			}
			else
			{
				m_Ctrl.SetMove(_direction);
			}
		}
		else if (_type == (int)NET_CHAR_CTRL.INPUT_Move)
		{
			if (_timeTick == 0L)
			{
				m_Ctrl.SetPos(_nowpos, _direction, _timeTick);
			}
			else
			{
				m_Ctrl.SetPos(_nowpos, _direction, _timeTick);
				m_Ctrl.SetMove(_direction);
			}
		}
		else if (_type == (int)NET_CHAR_CTRL.MOVE_POS && _uid != (ulong)PlayerInfo.Inst.m_UID)
		{
			if (_timeTick == 0L)
			{
				m_Ctrl.MovePos(_nowpos, _direction, _timeTick);
			}
			else
			{
				m_Ctrl.MovePos(_nowpos, _direction, _timeTick);
				m_Ctrl.SetMove(_direction);
			}
		}
	}



	/// <summary>
	/// Checks again at the end of each frame and then re-enters Emotion with the same arguments;
	/// Emotion can schedule this again if an animation change has started once more.
	/// </summary>
	private IEnumerator Emotion_Delay(int _emotionID, uint _PlayUser, uint _targetUser)
	{
		while (m_Ctrl.m_AniCtrl.NowChagingAnimation)
		{
			yield return Yielders.EndOfFrame;
		}

		Emotion(_emotionID, _PlayUser, _targetUser);
	}

	private void PublicEmotion(int _emotionID, string _userName)
	{
		if (m_Info == null || m_Ctrl == null)
			return;

		// Matched by nickname, not UID; the delayed path goes through Emotion with m_UID as the
		// player and 0 as the target.
		if (m_Info.NickName == _userName)
		{
			if (m_Info.NowLoading)
			{
				return;
			}

			if (m_Ctrl.m_AniCtrl.NowChagingAnimation)
			{
				StartCoroutine(Emotion_Delay(_emotionID, m_UID, 0));
			}
			else
			{
				m_Ctrl.SetEmotion_Single(_emotionID, _userName);
			}
		}
	}

	private void Emotion(int _emotionID, uint _PlayUser, uint _targetUser)
	{
		if (m_Info == null || m_Ctrl == null)
			return;

		// Used only to format the system messages.
		UserInfo UIPlayUser	= Waitingroom_State.Inst.GetUserInfo(_PlayUser);
		
		// For emotion 11 the player's character leaves its VIP seat first and sets
		// m_isCoupleSuccessMotion, so a later ClearVIPSlot skips its reset.
		if (_emotionID == 11 && m_UID == _PlayUser)
		{
			PlayerInfo.Inst.OutMyVIPSlot();

			m_isCoupleSuccessMotion = true;

			m_Ctrl.transform.parent = transform;
			m_Ctrl.transform.localPosition = Vector3.zero;
			m_Ctrl.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
			m_Ctrl.EndVIPEmotion();
		}

		if (m_UID == _PlayUser)
		{
			if (m_Info.NowLoading)
			{
				return;
			}

			if (m_Ctrl.m_AniCtrl.NowChagingAnimation)
			{
				StartCoroutine(Emotion_Delay(_emotionID, _PlayUser, _targetUser));
			}
			else
			{
				// Targeted emotions face the target's position and format the message with both
				// nicknames; self emotions format it with the player's name only; emotion 11 posts
				// no message.
				if (_PlayUser != _targetUser)
				{
					m_Ctrl.SetEmotion_Single(_emotionID, m_Info.NickName, Waitingroom_State.Inst.GetCharPos(_targetUser));

					if (_emotionID != 11)
					{
						UserInfo UIOthers = Waitingroom_State.Inst.GetUserInfo(_targetUser);

						if (UIOthers != null)
						{
							string	str = string.Format(EmotionManager.Inst.GetEmotionInfo(_emotionID).Chat_Single_Taget, UIPlayUser.NickName, UIOthers.NickName);
							EventHub.SystemMessage(str);
						}
					}
				}
				else
				{
					m_Ctrl.SetEmotion_Single(_emotionID, m_Info.NickName);

					if (_emotionID != 11)
					{
						string str = string.Format(EmotionManager.Inst.GetEmotionInfo(_emotionID).Chat_Single, UIPlayUser.NickName);
						EventHub.SystemMessage(str);
					}
				}
			}
		}
		else if (m_UID == _targetUser)
		{
			if (m_Info.NowLoading)
			{
				return;
			}

			m_Ctrl.SetEmotion_Target(_emotionID);
		}
	}

	private void GroupEmotionPlay(int _emotionID, int _groupAnimID, List<uint> ids, List<Transform> trans)
	{
		EmotionInfo emotionInfo = EmotionManager.Inst.GetEmotionInfo(_emotionID);
		// Non-couple: this character's index in ids picks its transform in trans, and the last
		// match wins if the UID repeats.
		if (!emotionInfo.isCouplePose)
		{
			int myIndex = -1;
			for (int i = 0; i < ids.Count; i++)
			{
				if (ids[i] == m_UID)
				{
					myIndex = i;
				}
			}
			if (myIndex == -1)
			{
				return;
			}
			m_Ctrl.CompulsionStop();
			m_Ctrl.SetEmotion_Group(_groupAnimID, myIndex, trans[myIndex]);
		}
		else
		{
			if (!ids.Contains(m_UID))
			{
				return;
			}
			m_Ctrl.CompulsionStop();

			// ids[0] is the master. The master uses its own position, and the slave uses the
			// master's position; nothing plays if the partner's UserInfo is missing.
			bool isMaster = (m_UID == ids[0]);

			UserInfo other = Waitingroom_State.Inst.GetUserInfo(ids[isMaster == true ? 1 : 0]);

			Vector3 otherVec = m_Obj.transform.position;
			if (other != null)
			{
				if (!isMaster)
					otherVec = Waitingroom_State.Inst.GetCharPos(ids[0]);
			}
			else
				return;

			m_Ctrl.SetEmotion_Couple(_emotionID, other.Figure, isMaster, otherVec);
		}
	}

	private void EmotionAtCenter(int emotionID, uint senderUID, string senderName, uint receiverUID, string receiverName, int particleID)
	{
		// An empty slot (UID 0) never reacts.
		if (m_UID == 0) return;

		//결혼이모션 성공시 좌석에스서 내려주기.
		if (emotionID == 10)
		{
			if (m_UID == senderUID || m_UID == receiverUID)
			{
				PlayerInfo.Inst.OutMyVIPSlot();

				m_Ctrl.transform.parent = transform;
				m_Ctrl.EndVIPEmotion();

				m_isCoupleSuccessMotion = true;
			}
		}

		if (m_UID == senderUID)
		{
			// The pose is set before the loading check, so it changes even when the emotion is
			// skipped.
			m_Ctrl.m_TR.localPosition = new Vector3(0, 0, -1);
			m_Ctrl.m_TR.localRotation = new Quaternion(0, -180, 0, 1);

			if (m_Info.NowLoading == true)
				return;

			m_Ctrl.SetEmotion_IEM(emotionID, senderName, true);

			EventHub.SystemMessage(string.Format(EmotionManager.Inst.GetEmotionInfo(emotionID).Chat_Single_Taget, senderName, receiverName));

			// particleID must already exist in ParticleList, otherwise the indexer throws.
			ParticleManager.ParticleList[particleID].SenderHeight = m_Info.MaxHeight;
		}
		else if (m_UID == receiverUID)
		{
			m_Ctrl.m_TR.localPosition	= new Vector3(0, 0, -1);
			m_Ctrl.m_TR.localRotation	= new Quaternion(0, -180, 0, 1);

			if (m_Info.NowLoading == true)
				return;

			m_Ctrl.SetEmotion_IEM(emotionID, receiverName, false);

			ParticleManager.ParticleList[particleID].ReceiverHeight = m_Info.MaxHeight;
		}
	}

	private void GotoLobby()
	{
		// Unsubscribes itself first, so one popup OK leads to at most one lobby transition.
		EventHub.Inst.OnSquence_PopupOK -= GotoLobby;
		CustomFunction.GotoLobby();
	}

	// Master 용.
	public void DualRide_Master(CharAni _ani, uint _masterUID, uint _SlaveUID, string _dualRideName, bool _isKid)
	{
		// Skips repeat calls for the same slave; m_Slave is recorded only after the control has
		// set up the ride.
		if (m_Slave == _SlaveUID)	// 이미 되어있는 거라면
			return;

		m_Ctrl.DualRide_Master(_ani, _masterUID, _SlaveUID, _dualRideName, _isKid, this);
		m_Slave = _SlaveUID;
	}

	// Slave 용.
	public void DualRide_Slave(Transform _masterTR, uint _masterUID, uint _SlaveUID, string _dualRideName, bool _isKid)
	{
		// 이미 되어있는 거라면
		if (m_Master == _masterUID)
			return;

		// The same repeat check as the master side, keyed on the master UID.
		m_Ctrl.DualRide_Slave(_masterTR, _SlaveUID, _dualRideName, _isKid);
		m_Master = _masterUID;
	}

	public void DualRide_Unload()
	{
		m_Ctrl.StartWalk(false);

		if (m_Ctrl != null)
		{
			m_Ctrl.DualRide_Unload();
		}

		// Both partner UIDs go back to 0, so the next DualRide_Master/Slave call with any UID is
		// applied.
		m_Slave	= 0;
		m_Master = 0;
	}
}
