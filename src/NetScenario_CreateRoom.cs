using UnityEngine;

/// <summary>
/// Creates a room, leaving the room the player is in first when asked to. FailureCallbackResult
/// tells the step that failed: 0 leaving, 1 creating.
/// </summary>
public class NetScenario_CreateRoom : NetScenario
{
	NetComponent_LeaveRoom m_Leave;
	NetComponent_CreateRoom m_Create;

	void OnDestroy()
	{
		End();
	}

	public void CreateRoom(string _name, string _password, GAMEMODE _mode, bool _isLeave)
	{
		End();

		m_Create = new NetComponent_CreateRoom();
		m_Create.SetRoom(_name, _password, _mode);
		m_Create.SuccessCallback += SuccessCreate;
		m_Create.FailureCallback += FailureCreate;

		if (_isLeave)
		{
			m_Leave = new NetComponent_LeaveRoom();
			m_Leave.SuccessCallback += Create;
			m_Leave.FailureCallback += FailureLeave;
			m_Leave.OnEvent();
		}
		else
		{
			Create();
		}
	}

	void Create()
	{
		m_Create.OnEvent();
	}

	void FailureLeave()
	{
		End();
		CallFailure(0);
	}

	void SuccessCreate()
	{
		End();
		CallSuccess();
	}

	void FailureCreate()
	{
		End();
		CallFailure(1);
	}

	void End()
	{
		if (m_Leave != null)
		{
			m_Leave.Dispose();
			m_Leave = null;
		}
		if (m_Create != null)
		{
			m_Create.Dispose();
			m_Create = null;
		}
	}
}
