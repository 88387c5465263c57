using UnityEngine;

/// <summary>
/// Moves the player into a room (room 0 is the lobby). SetRoom leaves the room the player is in
/// first, EnterRoom enters straight away. With _isLoadScene the scene of the room follows a
/// success (lobby, waiting room, or the survival quiz); with _isMessage a failure shows its
/// message. The outcome goes to SuccessCallback / FailureCallback(Result) either way.
/// </summary>
public class NetScenario_EnterRoom : NetScenario
{
	NetComponent_LeaveRoom m_Leave;
	NetComponent_EnterRoom m_Enter;

	int m_RoomNum;
	string m_Password;
	ENTER_TYPE m_Type;
	bool m_isLoadScene;
	bool m_isMessage;
	GAMEMODE m_Mode;

	void OnDestroy()
	{
		End();
	}

	public void SetRoom(int _roomNum, string _password, ENTER_TYPE _type, bool _isLoadScene, bool _isMessage, GAMEMODE _mode = GAMEMODE.NONE)
	{
		Set(_roomNum, _password, _type, _isLoadScene, _isMessage, _mode);

		End();
		m_Leave = new NetComponent_LeaveRoom();
		m_Leave.SuccessCallback += Enter;
		m_Leave.FailureCallback += FailureLeave;
		m_Leave.OnEvent();
	}

	public void EnterRoom(int _roomNum, string _password, ENTER_TYPE _type, bool _isLoadScene, bool _isMessage)
	{
		Set(_roomNum, _password, _type, _isLoadScene, _isMessage, GAMEMODE.NONE);

		End();
		Enter();
	}

	void Set(int _roomNum, string _password, ENTER_TYPE _type, bool _isLoadScene, bool _isMessage, GAMEMODE _mode)
	{
		m_RoomNum = _roomNum;
		m_Password = _password;
		m_Type = _type;
		m_isLoadScene = _isLoadScene;
		m_isMessage = _isMessage;
		m_Mode = _mode;
	}

	void Enter()
	{
		if (m_Enter != null)
			m_Enter.Dispose();
		m_Enter = new NetComponent_EnterRoom();
		m_Enter.SetRoom(m_RoomNum, m_Password, m_Type);
		m_Enter.MessageSkip(!m_isMessage);
		m_Enter.SuccessCallback += SuccessEnter;
		m_Enter.FailureCallbackResult += FailureEnter;
		m_Enter.OnEvent();
	}

	void FailureLeave()
	{
		End();
		if (m_isMessage)
			UIManager.Inst.Popup_Message(TextEnum.Popup_Room_Error_ExitRoom);
		CallFailure(0);
	}

	void SuccessEnter()
	{
		End();

		if (m_isLoadScene)
		{
			if (m_RoomNum == 0)
			{
				SceneManager.Inst.LoadScene(SCENE.LOBBY, true, false);
			}
			else
			{
				PlayerInfo.Inst.m_isEnterRoom = true;
				SceneManager.Inst.LoadScene(m_Mode == GAMEMODE.QUIZ_SURVIVAL ? SCENE.QUIZ_SURVIVAL : SCENE.WAITINGROOM, true, false);
			}
		}
		CallSuccess();
	}

	void FailureEnter(int _result)
	{
		End();
		CallFailure(_result);
	}

	void End()
	{
		if (m_Leave != null)
		{
			m_Leave.Dispose();
			m_Leave = null;
		}
		if (m_Enter != null)
		{
			m_Enter.Dispose();
			m_Enter = null;
		}
	}
}
