using UnityEngine;

/// <summary>
/// Asks the master server (its address from the settings, see Server) which login server and
/// update address serve this version; when the answer is in, the master connection is closed and
/// delSuccessServerconnect is called. ServerConnect may be called again to retry.
/// </summary>
public class NetScenario_MasterServer : NetScenario
{
	public delegate void DelSuccessServerconnect();
	public DelSuccessServerconnect delSuccessServerconnect;

	NetComponent_ConnectMasterServer m_Master;

	void OnDestroy()
	{
		if (m_Master != null)
			m_Master.Dispose();
	}

	public void ServerConnect()
	{
		if (m_Master != null)
			m_Master.Dispose();

		m_Master = new NetComponent_ConnectMasterServer();
		m_Master.OnGetServerInfo = RecvServerInfo;
		m_Master.SetIP(Server.Inst.MasterServerIP, Server.Inst.MasterServerPort);
		m_Master.OnEvent();
	}

	void RecvServerInfo(int _version, string _ip, string _type)
	{
		m_Master.Dispose();
		m_Master = null;
		NetworkManager.Inst.Disconnect();

		CallSuccess();
		if (delSuccessServerconnect != null)
			delSuccessServerconnect();
	}
}
