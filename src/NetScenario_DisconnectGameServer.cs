using UnityEngine;

/// <summary>
/// Ends a game-server session the app left behind (it was stopped while still logged in): connects
/// to the game server last joined, sends the logout with that session's key, and calls
/// delSuccessGameServerServerDisconnect once the session is gone. A server that cannot be reached
/// keeps no session either.
/// </summary>
public class NetScenario_DisconnectGameServer : NetScenario
{
	public delegate void DelSuccessServerconnect();
	public DelSuccessServerconnect delSuccessGameServerServerDisconnect;

	NetComponent_Disconnect m_Disconnect;
	bool m_isConnecting;

	void OnDestroy()
	{
		End();
	}

	public void ServerConnect()
	{
		End();

		if (!PlayerPrefs.HasKey("GameServerIP") || !PlayerPrefs.HasKey(NetworkManager.LastKeyPref))
		{
			Done();
			return;
		}

		NetworkManager.OnConnectCallback += RecvConnected;
		m_isConnecting = true;
		NetworkManager.Inst.SetIPAdress(PlayerPrefs.GetString("GameServerIP"), PlayerPrefs.GetInt("GameServerPort"));
		NetworkManager.Inst.Connect();
	}

	void RecvConnected(bool _isConnect)
	{
		NetworkManager.OnConnectCallback -= RecvConnected;
		m_isConnecting = false;

		if (!_isConnect)
		{
			Done();
			return;
		}
		EventHub.Inst.OnSecurityKeyUpdate += Logout;
		NetworkManager.Inst.UpdateSecurityKey();
	}

	void Logout(bool _isSuccess)
	{
		EventHub.Inst.OnSecurityKeyUpdate -= Logout;
		if (!_isSuccess)
		{
			NetworkManager.Inst.Disconnect();
			return;
		}

		// The session to end is the one of the key kept at its last sign of life.
		ulong key;
		if (ulong.TryParse(PlayerPrefs.GetString(NetworkManager.LastKeyPref), out key))
			NetworkManager.Inst.SetKey(key);

		m_Disconnect = new NetComponent_Disconnect();
		m_Disconnect.NextCallback += Done;
		m_Disconnect.OnEvent();
	}

	void Done()
	{
		End();
		NetworkManager.Inst.SetKey(0);
		PlayerPrefs.DeleteKey("Network_LastLiveTime");
		PlayerPrefs.DeleteKey(NetworkManager.LastKeyPref);

		CallSuccess();
		if (delSuccessGameServerServerDisconnect != null)
			delSuccessGameServerServerDisconnect();
	}

	void End()
	{
		if (m_isConnecting)
		{
			NetworkManager.OnConnectCallback -= RecvConnected;
			m_isConnecting = false;
		}
		if (EventHub.Inst != null)
			EventHub.Inst.OnSecurityKeyUpdate -= Logout;
		if (m_Disconnect != null)
		{
			m_Disconnect.Dispose();
			m_Disconnect = null;
		}
	}
}
