using UnityEngine;

/// <summary>
/// Logs in to the login server (the address the master server gave, the port of the settings).
/// SuccessCallback on a login, FailureCallbackResult with the server's result code otherwise.
/// </summary>
public class NetScenario_ConnectLoginServer : NetScenario
{
	NetComponent_ConnectLoginServer m_Login;

	void OnDestroy()
	{
		if (m_Login != null)
			m_Login.Dispose();
	}

	public void ServerConnect()
	{
		if (m_Login != null)
			m_Login.Dispose();

		m_Login = new NetComponent_ConnectLoginServer();
		m_Login.SuccessCallback += Success;
		m_Login.FailureCallback += Failure;
		m_Login.SetIP(Server.Inst.LoginServerIP, Server.Inst.LoginServerPort);
		m_Login.OnEvent();
	}

	void Success()
	{
		CallSuccess();
	}

	void Failure()
	{
		CallFailure(m_Login.Result);
	}
}
