/*
 * Runs the ranking-match flow: registering for a match, receiving the matched users, creating or
 * joining a secret room, and handling cancellation or time-window checks. SetLadderInfoType picks
 * a request type and fires the event, and OnComponent writes a packet for that type. Every answer
 * comes back through RecvLadder, which dispatches on a leading sub-type byte. Once the user list
 * arrives, the master player creates a room with a random four-digit password, while the others
 * wait for an invite that names a server, room and password, and may reconnect to another server
 * first. Helper.g_LadderUserInfoList is shared state that several methods reset to null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public class LadderUserInfo
{
	public uint UID;

	public int LadderGrade;

	public int LadderScore;

	public GENDER Gender;

	public string NickName;

	public int NowRank;

	public int LadderGroup;
}

public class NetComponent_Ladder : EventComponent_SuccessOrFailure
{
	private int m_type;

	private uint m_masterUID;

	private int m_musicNumber;

	private MusicInfo m_musicInfo;

	/// <summary>
	/// UIDs of the matched users other than the master, in packet order; index i lines up with
	/// m_readyUserList[i].
	/// </summary>
	private uint[] m_inviteUserUIDList;

	/// <summary>
	/// Has one slot per matched user. The last slot has no entry in the invite list, so
	/// RecvUserListInfo presets it to true.
	/// </summary>
	private bool[] m_readyUserList;

	private int m_roomNumber;

	private string m_password;

	private ServerInfo m_serverInfo;

	private NetComponent_Disconnect m_netDisconnect;

	private NetComponent_ConnectGameServer m_netConnect;

	private RankingMatchPopup m_rankingMatchPopup;

	private RoomListUI m_roomList;

	private Dictionary<uint, UserInfo> m_userInfoList = new Dictionary<uint, UserInfo>();

	/// <summary>
	/// Guards against a second registration answer (sub-type 1). It is cleared only when a new
	/// type-1 request is set.
	/// </summary>
	private bool m_registed;

	public NetComponent_Ladder()
	{
		this.m_PacketListner.AddPacketProc(PacketType.SC_ANS_LADDER, new PacketListener.PacketProcedure(this.RecvLadder));
		this.m_roomList = UnityEngine.Object.FindObjectOfType<RoomListUI>();
	}

	public void SetLadderInfoType(int type)
	{
		// Type 1 starts a fresh registration, so the duplicate-registration guard is reset before
		// the request goes out.
		if (type == 1)
		{
			this.m_registed = false;
		}
		this.m_type = type;
		this.OnEvent();
	}

	protected override void OnComponent()
	{
		base.OnComponent();
		Packet packet = new Packet();
		packet.Refresh();
		packet.Type = 402;
		packet.Write(NetworkManager.Network_Key);
		packet.Write((byte)this.m_type);
		switch (this.m_type)
		{
		// Type 1 drops the previous match's user list, so AddUser ignores arrivals until
		// RecvUserListInfo stores the new one.
		case 1:
			Helper.g_LadderUserInfoList = null;
			packet.Write((uint)PlayerInfo.Inst.RankingMode);
			break;
		// Type 3 sends only the first invitee, with this client's server UID, room number and the
		// stored password in a 20-character field.
		case 3:
			packet.Write(PlayerInfo.Inst.m_UID);
			packet.Write(this.m_inviteUserUIDList[0]);
			packet.Write(Server.Inst.m_NowServer.UID);
			packet.Write((uint)Server.Inst.m_RoomNum);
			packet.Write(PlayerPrefs.GetString("RoomPassword"), 20);
			break;
		// Type 5 sends nothing beyond the type byte; the loading indicator stays until
		// RecvCancalMatching ends it.
		case 5:
			NetLoading.Inst.StartLoading();
			break;
		}
		packet.Send();
	}

	public void SetRankingMatchPopup(RankingMatchPopup popup)
	{
		this.m_rankingMatchPopup = popup;
	}

	/// <summary>
	/// On success, builds a secret room option from the ranking mode, a random stage, the matched
	/// music, and the password and name stored in PlayerPrefs. ChangedRoomOption then moves the
	/// popup to waiting once the option change is reported. On failure, it cancels the match and
	/// shows the registration-failure message.
	/// </summary>
	public void ResultCreateRoom(bool isSuccess)
	{
		if (isSuccess)
		{
			GameRoomOption gameRoomOption = new GameRoomOption();
			gameRoomOption.m_Mode = PlayerInfo.Inst.RankingMode;
			gameRoomOption.m_Stage = StageLoader.Inst.GetRandomStage();
			gameRoomOption.m_isRandomStage = false;
			gameRoomOption.m_MusicID = this.m_musicNumber;
			gameRoomOption.m_isRandomMusic = false;
			gameRoomOption.m_LevelSection = LevelSection.NONE;
			gameRoomOption.m_MusicBPMSection = MusicBPMSection.NONE;
			gameRoomOption.m_isSecret = true;
			gameRoomOption.m_Password = PlayerPrefs.GetString("RoomPassword");
			gameRoomOption.m_RoomName = PlayerPrefs.GetString("RoomName");
			Helper.SetGameRoomOption(gameRoomOption);
			EventHub.Inst.OnChangeGameRoomOption += new EventHub._OnChangeGameRoomOption(this.ChangedRoomOption);
			this.m_rankingMatchPopup.ChangeRoomOption(gameRoomOption);
		}
		else
		{
			Debug.LogError("at NetComponent_Ladder.FailureCreateRoom");
			this.m_rankingMatchPopup.CancelRankingMatch();
			UIManager.Inst.Popup_Message(TextEnum.RankingMatch_FailRegistMatching, new object[0]);
		}
	}

	/// <summary>
	/// Accepts only users whose UID matches entry 0 or 1 of the global ladder list, and does
	/// nothing while that list is null. A duplicate UID is not added again. Only the master's
	/// client tells the popup that another player entered.
	/// </summary>
	public void AddUser(UserInfo info)
	{
		uint m_UID = info.m_UID;
		if (Helper.g_LadderUserInfoList == null)
		{
			return;
		}
		if (Helper.g_LadderUserInfoList[0].UID != m_UID)
		{
			if (Helper.g_LadderUserInfoList[1].UID != m_UID)
			{
				return;
			}
		}
		if (!this.m_userInfoList.ContainsKey(m_UID))
		{
			this.m_userInfoList.Add(m_UID, info);
		}
		if (PlayerInfo.Inst.m_UID == this.m_masterUID)
		{
			this.m_rankingMatchPopup.EnterAnotherPlayer(this.m_musicInfo.ABInfo);
		}
	}

	/// <summary>
	/// Ignores the local player and any UID not recorded by AddUser. A recorded opponent leaving
	/// breaks off the match through DisconnectMatching.
	/// </summary>
	public void RemoveUser(uint uid)
	{
		if (uid == PlayerInfo.Inst.m_UID)
		{
			return;
		}
		if (!this.m_userInfoList.ContainsKey(uid))
		{
			return;
		}
		this.DisconnectMatching();
	}

	public void Ready(uint uid, bool isReady)
	{
		for (int i = 0; i < this.m_inviteUserUIDList.Length; i++)
		{
			if (this.m_inviteUserUIDList[i] == uid)
			{
				this.m_readyUserList[i] = isReady;
			}
		}
	}

	public void EnterMatchingRoom()
	{
		if (this.m_rankingMatchPopup == null)
		{
			Debug.LogError("NetComponent_Ladder.EnterMatchingRoom(), m_rankingMatchPopup is null");
			return;
		}
		if (this.m_musicInfo == null)
		{
			Debug.LogError("NetComponent_Ladder.EnterMatchingRoom(), m_musicInfo is null");
			return;
		}
		this.m_rankingMatchPopup.EnterMatchingRoom(this.m_musicInfo.ABInfo);
	}

	/// <summary>
	/// Returns false at the first slot that is not ready. Example: with two users and the invitee
	/// not ready, slots [false, true] give false.
	/// </summary>
	public bool AllUserReadied()
	{
		bool result = true;
		for (int i = 0; i < this.m_readyUserList.Length; i++)
		{
			if (!this.m_readyUserList[i])
			{
				result = false;
				break;
			}
		}
		return result;
	}

	public Dictionary<uint, UserInfo> GetUserInfoList()
	{
		return this.m_userInfoList;
	}

	public void DisconnectMatching()
	{
		// Clearing the global list makes AddUser reject any later arrivals for this match.
		Helper.g_LadderUserInfoList = null;
		this.m_roomList.LeaveRoom(this);
	}

	public void SuccessLeaveRoom()
	{
		this.BreakMatching(TextEnum.RankingMatch_DisconnectPlayer);
	}

	/// <summary>
	/// A stored RankingMatchState of 1 or 2 replaces errorText with a music-related cancel message;
	/// any other value shows errorText.
	/// </summary>
	public void BreakMatching(TextEnum errorText)
	{
		this.m_userInfoList.Clear();
		SceneManager.Inst.RemoveUI_AddScene(UITYPE.RANKING_MATCH_POPUP);
		switch (PlayerPrefs.GetInt("RankingMatchState"))
		{
		case 1:
			UIManager.Inst.Popup_Message(TextEnum.RankingMatch_CancelCauseMusic, new object[0]);
			break;
		case 2:
			UIManager.Inst.Popup_Message(TextEnum.RankingMatch_CancelCauseEmenyMusic, new object[0]);
			break;
		default:
			UIManager.Inst.Popup_Message(errorText, new object[0]);
			break;
		}
	}

	/// <summary>
	/// Sub-types: 1 is the registration result, 2 the user list, 3 an invite, 5 a cancel and 8 the
	/// time window; any other value is ignored.
	/// </summary>
	private void RecvLadder(Packet _pac)
	{
		byte b = _pac.ReadAsUInt08();
		byte b2 = b;
		if (b2 != 1)
		{
			if (b2 != 2)
			{
				if (b2 != 3)
				{
					if (b2 != 5)
					{
						if (b2 == 8)
						{
							this.RecvRankingMatchingTime(_pac);
						}
					}
					else
					{
						this.RecvCancalMatching(_pac);
					}
				}
				else
				{
					this.RecvInviteRoom(_pac);
				}
			}
			else
			{
				this.RecvUserListInfo(_pac);
			}
		}
		else
		{
			// A second type-1 answer while already registered is logged and dropped, so Success is
			// not raised twice.
			if (this.m_registed)
			{
				Debug.LogError("랭킹 매치가 이미 등록된 상태인데 다시 등록됨");
				return;
			}
			this.m_registed = true;
			this.RecvRegistRankingMatch(_pac);
		}
	}

	private void RecvRegistRankingMatch(Packet _pac)
	{
		// Result 1 means success; any other value goes to FailureCallbackResult.
		int num = (int)_pac.ReadAsUInt08();
		int num2 = num;
		if (num2 != 1)
		{
			this.FailureCallbackResult(num);
		}
		else
		{
			this.Success();
		}
	}

	/// <summary>
	/// Reads, in order: master UID, game mode, music number, a user-count byte, then for each user
	/// the UID, grade, score, gender byte and 60-character nickname. A zero music number, or one
	/// with no entry for the ranking mode, cancels the match before the user list is read.
	/// </summary>
	private void RecvUserListInfo(Packet _pac)
	{
		if (this.m_rankingMatchPopup == null)
		{
			return;
		}
		this.m_masterUID = _pac.ReadAsUInt32();
		GAMEMODE gAMEMODE = (GAMEMODE)_pac.ReadAsUInt32();
		this.m_musicNumber = (int)_pac.ReadAsUInt32();
		if (this.m_musicNumber == 0)
		{
			Debug.LogError("at NetComponent_Ladder.m_musicNumber is zero");
			this.m_rankingMatchPopup.CancelRankingMatch();
			UIManager.Inst.Popup_Message(TextEnum.RankingMatch_FailRegistMatching, new object[0]);
			return;
		}
		this.m_musicInfo = SoundManager.MusicInfoTable.GetMusicInfo(this.m_musicNumber, PlayerInfo.Inst.RankingMode);
		if (this.m_musicInfo == null)
		{
			Debug.LogError(string.Concat(new object[]
			{
				"at NetComponent_Ladder.m_musicNumber is null : ",
				this.m_musicNumber,
				", ",
				PlayerInfo.Inst.RankingMode
			}));
			this.m_rankingMatchPopup.CancelRankingMatch();
			UIManager.Inst.Popup_Message(TextEnum.RankingMatch_FailRegistMatching, new object[0]);
			return;
		}
		// Starts loading the track's audio without playing it when its bundle is not yet
		// downloaded.
		if (!MyAssetBundleManager.Inst.CheckDownloaded(this.m_musicInfo.ABInfo))
		{
			AssetBundleLoader.Inst.LoadAudioClip_NoPlay(this.m_musicInfo, this.m_musicInfo.Title);
		}
		byte b = _pac.ReadAsUInt08();
		// Example with count 2: the user array holds 2 entries, the invite list 1 and the ready
		// list 2, with ready[1] preset to true.
		LadderUserInfo[] array = new LadderUserInfo[(int)b];
		this.m_inviteUserUIDList = new uint[b - 1];
		this.m_readyUserList = new bool[(int)b];
		this.m_readyUserList[b - 1] = true;
		int num = 0;
		for (int i = 0; i < (int)b; i++)
		{
			array[i] = new LadderUserInfo();
			array[i].UID = _pac.ReadAsUInt32();
			array[i].LadderGrade = (int)_pac.ReadAsUInt32();
			array[i].LadderScore = (int)_pac.ReadAsUInt32();
			array[i].Gender = (GENDER)_pac.ReadAsUInt08();
			array[i].NickName = _pac.ReadAsString(60);
			if (array[i].UID != this.m_masterUID)
			{
				this.m_inviteUserUIDList[num++] = array[i].UID;
			}
		}
		Helper.g_LadderUserInfoList = array;
		// Only the master creates the room; everyone else waits for the type-3 invite.
		if (PlayerInfo.Inst.m_UID == this.m_masterUID)
		{
			// Builds four digits, each from 1 to 9, into a number. Example: digits 3, 7, 1, 9 give
			// 3000 + 700 + 10 + 9 = 3719, so the password is always four digits and never contains
			// 0.
			int num2 = NetComponent_Ladder.RandomDigit() * 1000;
			int num3 = NetComponent_Ladder.RandomDigit() * 100;
			int num4 = NetComponent_Ladder.RandomDigit() * 10;
			int num5 = NetComponent_Ladder.RandomDigit();
			string password = (num2 + num3 + num4 + num5).ToString();
			this.m_rankingMatchPopup.CreateRoom();
			this.m_roomList.CreateRoom_FromLadder(this, password);
		}
		else
		{
			this.m_rankingMatchPopup.WaitForInvite();
		}
		this.Complete = true;
	}

	/// <summary>
	/// Uses rejection sampling. Bytes 252–255 are redrawn because 252 = 28 × 9, so the values 0–251
	/// map evenly onto 1–9. Example: byte 100 gives 100 % 9 = 1, plus 1 = 2.
	/// </summary>
	private static int RandomDigit()
	{
		byte[] buffer = new byte[1];
		using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
		{
			do
			{
				rng.GetBytes(buffer);
			}
			while (buffer[0] >= 252);
		}
		return buffer[0] % 9 + 1;
	}

	/// <summary>
	/// The first two uint values are read only to move past them; the third is the UID of the
	/// room's server. If it matches the current server, the room is entered directly. Otherwise the
	/// client disconnects and SuccessDisconnect reconnects to the matching server. If no server
	/// matches, only Complete is set.
	/// </summary>
	private void RecvInviteRoom(Packet _pac)
	{
		if (this.m_rankingMatchPopup == null)
		{
			return;
		}
		this.m_rankingMatchPopup.StopWaitForInvite();
		uint num = _pac.ReadAsUInt32();
		uint num2 = _pac.ReadAsUInt32();
		uint num3 = _pac.ReadAsUInt32();
		this.m_roomNumber = (int)_pac.ReadAsUInt32();
		this.m_password = _pac.ReadAsString(20);
		if (num3 == Server.Inst.m_NowServer.UID)
		{
			this.m_roomList.SetRoom(this.m_roomNumber, this.m_password, ENTER_TYPE.PLAYER, this);
		}
		else
		{
			ServerInfo[] server = Server.Inst.GetServer();
			for (int i = 0; i < server.Length; i++)
			{
				if (server[i].UID == num3)
				{
					this.m_serverInfo = server[i];
					Server.Inst.m_isChangeServer = true;
					this.m_netDisconnect = new NetComponent_Disconnect();
					NetComponent_Disconnect expr_10E = this.m_netDisconnect;
					expr_10E.NextCallback = (EventComponent_OneWay.Callback)Delegate.Combine(expr_10E.NextCallback, new EventComponent_OneWay.Callback(this.SuccessDisconnect));
					this.m_netDisconnect.OnEvent();
				}
			}
		}
		this.Complete = true;
	}

	/// <summary>
	/// Chains the server change: once the disconnect finishes, it connects to the stored server
	/// with this object's success and failure handlers.
	/// </summary>
	private void SuccessDisconnect()
	{
		this.m_netDisconnect.Dispose();
		this.m_netConnect = new NetComponent_ConnectGameServer();
		NetComponent_ConnectGameServer expr_25 = this.m_netConnect;
		expr_25.SuccessCallback = (EventComponent_SuccessOrFailure.Callback)Delegate.Combine(expr_25.SuccessCallback, new EventComponent_SuccessOrFailure.Callback(this.SuccessConnect));
		NetComponent_ConnectGameServer expr_4C = this.m_netConnect;
		expr_4C.FailureCallback = (EventComponent_SuccessOrFailure.Callback)Delegate.Combine(expr_4C.FailureCallback, new EventComponent_SuccessOrFailure.Callback(this.FailConnect));
		this.m_netConnect.SetServerInfo(this.m_serverInfo);
		this.m_netConnect.OnEvent();
	}

	/// <summary>
	/// Result 1 enters the invited room through the room list's coroutine; Result 2 loads gender
	/// selection. Either way, the connect component is disposed afterwards.
	/// </summary>
	private void SuccessConnect()
	{
		if (this.m_netConnect.Result == 1)
		{
			object[] value = new object[]
			{
				this.m_roomNumber,
				this.m_password,
				ENTER_TYPE.PLAYER,
				this
			};
			this.m_roomList.StartCoroutine(this.m_roomList.UpdateAndEnterRoom(value));
		}
		else if (this.m_netConnect.Result == 2)
		{
			SceneManager.Inst.LoadScene(SCENE.SELECTGENDER, false, false);
		}
		this.m_netConnect.Dispose();
	}

	private void FailConnect()
	{
		this.m_netConnect.Dispose();
		EventHub.Inst.OnSquence_PopupOK += new EventHub._OnSquence_PopupOK(this.RetryConnectServer);
		UIManager.Inst.CreateUI(UITYPE.POPUP_OK);
	}

	/// <summary>
	/// Polls at each end of frame until the OK popup has loaded, then sets its retry text.
	/// </summary>
	private IEnumerator WaitForOkPopup()
	{
		while (!UIManager.Inst.Loaded(UITYPE.POPUP_OK))
		{
			yield return Yielders.EndOfFrame;
		}
		OkPopup popup = UIManager.Inst.UIObj(UITYPE.POPUP_OK).GetComponent<OkPopup>();
		popup.SetText(TextManager.Inst.GetText(TextEnum.RetryConnectServer));
		yield break;
	}

	private void RetryConnectServer()
	{
		// Unsubscribes first, so one OK press triggers exactly one retry with fresh handlers on a
		// new component.
		EventHub.Inst.OnSquence_PopupOK -= new EventHub._OnSquence_PopupOK(this.RetryConnectServer);
		this.m_netConnect.Dispose();
		this.m_netConnect = new NetComponent_ConnectGameServer();
		NetComponent_ConnectGameServer expr_30 = this.m_netConnect;
		expr_30.SuccessCallback = (EventComponent_SuccessOrFailure.Callback)Delegate.Combine(expr_30.SuccessCallback, new EventComponent_SuccessOrFailure.Callback(this.SuccessConnect));
		NetComponent_ConnectGameServer expr_57 = this.m_netConnect;
		expr_57.FailureCallback = (EventComponent_SuccessOrFailure.Callback)Delegate.Combine(expr_57.FailureCallback, new EventComponent_SuccessOrFailure.Callback(this.FailConnect));
		this.m_netConnect.SetServerInfo(this.m_serverInfo);
		this.m_netConnect.OnEvent();
	}

	/// <summary>
	/// The global list is cleared whatever the result. Code 1 closes the popup, code 2 also shows a
	/// cancel-failed message, and any other code shows an unknown error. Every path ends loading
	/// and reports Failure.
	/// </summary>
	private void RecvCancalMatching(Packet _pac)
	{
		Helper.g_LadderUserInfoList = null;
		byte b = _pac.ReadAsUInt08();
		byte b2 = b;
		if (b2 != 1)
		{
			if (b2 != 2)
			{
				UIManager.Inst.Popup_Message(TextEnum.UnKnown_Error, new object[0]);
			}
			else
			{
				SceneManager.Inst.RemoveUI_AddScene(UITYPE.RANKING_MATCH_POPUP);
				UIManager.Inst.Popup_Message(TextEnum.RankingMatch_FailCancelMatch, new object[0]);
			}
		}
		else
		{
			SceneManager.Inst.RemoveUI_AddScene(UITYPE.RANKING_MATCH_POPUP);
		}
		NetLoading.Inst.EndLoadingImmediately(false);
		this.Failure();
	}

	/// <summary>
	/// Two uint values bound the allowed time. Equal values mean inspection; otherwise
	/// TimeManager.IsTime decides, and on refusal both values are shown in the message.
	/// </summary>
	private void RecvRankingMatchingTime(Packet _pac)
	{
		uint num = _pac.ReadAsUInt32();
		uint num2 = _pac.ReadAsUInt32();
		if (num == num2)
		{
			UIManager.Inst.Popup_Message(TextEnum.Ranking_Inspection, new object[0]);
			this.Failure();
		}
		else
		{
			bool flag = TimeManager.IsTime(num, num2);
			if (flag)
			{
				this.Success();
			}
			else
			{
				UIManager.Inst.Popup_Message(TextEnum.Ranking_AccessTime2, new object[]
				{
					num,
					num2
				});
				this.Failure();
			}
		}
	}

	private void ChangedRoomOption(GameRoomOption option)
	{
		// Unsubscribes itself, so the handler added in ResultCreateRoom runs once.
		EventHub.Inst.OnChangeGameRoomOption -= new EventHub._OnChangeGameRoomOption(this.ChangedRoomOption);
		this.m_rankingMatchPopup.WaitForAnotherPlayer();
	}

	public void PrintChannelShift()
	{
		this.m_rankingMatchPopup.SetWaitForChannelShiftText();
	}
}
