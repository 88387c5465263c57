using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The one connection to a server (master, login or game server). Connects through NetworkConnet,
/// does the key exchange (NetComponent_SecurityKey) and ARC4 set-up of NetClient, and every frame
/// flushes NetClient's send queue and hands each received packet to the PacketListeners registered
/// for its type. A game-server connection that drops unasked is reported and ends at the logo.
/// </summary>
public class NetworkManager : MonoBehaviour
{
	private static NetworkManager m_instance = null;
	public static NetworkManager Inst { get { return m_instance; } }

	public delegate void _OnConnectCallback(bool _isConnect);
	public static event _OnConnectCallback OnConnectCallback;

	/// <summary>
	/// The key the server gave at login; every request after login starts with it.
	/// </summary>
	public static ulong Network_Key = 0;

	/// <summary>
	/// Set by the connect components when a connection could not be made; the manager then drops
	/// the half-made connection and tells the listeners of EventHub.NetConnect.
	/// </summary>
	public static bool IsFail = false;

	public static string ServerName = string.Empty;

	/// <summary>
	/// Setting that keeps the game-server session's key beside Network_LastLiveTime, so a session
	/// left behind can be ended at the next start (NetScenario_DisconnectGameServer).
	/// </summary>
	public const string LastKeyPref = "Network_LastKey";

	// Seconds between the alive packets sent once the lobby is reached.
	const float AlivePacketInterval = 30f;
	// Seconds between the stamps of the last time the game server was seen alive.
	const float LiveTimeInterval = 5f;

	public NetClient m_client = null;
	public string IP = string.Empty;
	public int PORT = 0;
	public bool m_isConnecting = false;
	public bool m_isConnectGameServer = false;

	// Kept across managers: a manager made again (a new login scene) serves the components that
	// registered with the one before.
	private static Dictionary<PacketType, List<PacketListener>> m_Listeners = new Dictionary<PacketType, List<PacketListener>>();

	private bool m_isConnectReported = false;
	private bool m_isClosing = false;
	private bool m_isLost = false;
	private bool m_isAlive = false;
	private float m_AliveTime = 0f;
	private float m_LiveTime = 0f;

	private NetComponent_SecurityKey m_SecurityKey = null;
	private NetComponent_ConfirmNetworkKey m_ConfirmKey = null;

	public bool IsConnected
	{
		get { return m_client != null && m_client.IsConnected; }
	}

	void Awake()
	{
		// The last manager made wins, like the other singletons; an older one gives up its
		// connection.
		if (m_instance != null && m_instance != this)
			m_instance.Close();
		m_instance = this;
	}

	void OnDestroy()
	{
		Close();
		if (m_SecurityKey != null)
			m_SecurityKey.Dispose();
		if (m_ConfirmKey != null)
			m_ConfirmKey.Dispose();
		if (m_instance == this)
			m_instance = null;
	}

	#region Connection
	public void SetIPAdress(string _ip, int _port)
	{
		IP = _ip;
		PORT = _port;
	}

	/// <summary>
	/// Connects to the address set by SetIPAdress; OnConnectCallback tells the outcome.
	/// </summary>
	public void Connect()
	{
		Close();

		m_client = new NetClient();
		RegisterProtocals(m_client);
		m_client.OnDisconnected += OnClientDisconnected;

		m_isConnecting = true;
		m_isConnectReported = false;
		m_isLost = false;
		new NetworkConnet(this).Connect();
	}

	/// <summary>
	/// Called by NetworkConnet; a failed attempt may report twice, the listeners hear it once.
	/// </summary>
	public void ConnectCallback(bool _isConnect)
	{
		if (m_isConnectReported)
			return;
		m_isConnectReported = true;

		if (!_isConnect)
			Close();

		if (OnConnectCallback != null)
			OnConnectCallback(_isConnect);
	}

	/// <summary>
	/// Closes the connection on purpose: nothing is reported as lost.
	/// </summary>
	public void Disconnect()
	{
		if (m_isConnectGameServer)
		{
			PlayerPrefs.DeleteKey("Network_LastLiveTime");
			PlayerPrefs.DeleteKey(LastKeyPref);
		}
		Close();
	}

	private void Close()
	{
		m_isConnectGameServer = false;
		m_LiveTime = 0f;
		m_isAlive = false;
		m_isConnecting = false;
		if (m_client != null)
		{
			m_isClosing = true;
			m_client.Close();
			m_client.OnDisconnected -= OnClientDisconnected;
			m_isClosing = false;
			m_client = null;
		}
	}

	private void OnClientDisconnected(NetClient _client)
	{
		if (m_isClosing || _client != m_client)
			return;
		m_isLost = true;
	}

	/// <summary>
	/// Every type but the master-server pair and the key exchange travels ARC4-encrypted, with the
	/// key both sides reach in the exchange.
	/// </summary>
	private static void RegisterProtocals(NetClient _client)
	{
		foreach (PacketType type in Enum.GetValues(typeof(PacketType)))
		{
			switch (type)
			{
				case PacketType.NONE:
				case PacketType.CS_REQ_MASTERSERVER:
				case PacketType.SC_ANS_MASTERSERVER:
				case PacketType.CS_REQ_KEY:
				case PacketType.SC_ANS_INTERIMKEY:
				case PacketType.CS_REQ_INTERIMKEY:
				case PacketType.SC_ANS_KEY:
					continue;
			}
			ProtocalInfo info = new ProtocalInfo();
			info.Name = type.ToString();
			info.Type = (ushort)type;
			info.SecureLevel = 1;
			_client.RegisterProtocal(info);
		}
	}

	/// <summary>
	/// A second login of the same account elsewhere: this one is closed and sent to the logo.
	/// </summary>
	public void Connect_Duplication()
	{
		Disconnect();
		EventHub.NetConnect(false);
		EventHub.Inst.OnSquence_PopupOK += GotoLogo_PopupOK;
		UIManager.Inst.Popup_OK(TextEnum.Login_Error_Duplication, (int)UIManager._PopupType.Network_DisconntPopup, 10000);
	}

	private void GotoLogo_PopupOK()
	{
		EventHub.Inst.OnSquence_PopupOK -= GotoLogo_PopupOK;
		CustomFunction.GotoLogo();
	}
	#endregion

	#region Key exchange
	/// <summary>
	/// Runs the key exchange; EventHub.SecurityKeyUpdate tells the outcome.
	/// </summary>
	public void UpdateSecurityKey()
	{
		if (m_SecurityKey == null)
		{
			m_SecurityKey = new NetComponent_SecurityKey();
			m_SecurityKey.SuccessCallback += SecurityKeySuccess;
			m_SecurityKey.FailureCallback += SecurityKeyFailure;
		}
		m_SecurityKey.OnEvent();
	}

	private void SecurityKeySuccess()
	{
		EventHub.SecurityKeyUpdate(true);
	}

	private void SecurityKeyFailure()
	{
		EventHub.SecurityKeyUpdate(false);
	}

	public Int64 CreateInterimKey(Int64 _generator, Int64 _modulus)
	{
		return m_client.CreateInterimKey(_generator, _modulus);
	}

	public Int64 CreateSecureKey(Int64 _recvInterimKey)
	{
		return m_client.CreateSecureKey(_recvInterimKey);
	}

	public void ARCFourInit()
	{
		m_client.ARCFourInit();
	}

	public byte[] GetSecurityHash()
	{
		return m_client.GetSecurityHash();
	}

	public void SetKey(ulong _key)
	{
		Network_Key = _key;
	}

	public void SetServerName(string _name)
	{
		ServerName = _name;
	}

	/// <summary>
	/// Once in the lobby the game server hears an alive packet (the network key) now and then.
	/// </summary>
	public void EnterLobby(bool _isEnter)
	{
		m_isAlive = _isEnter;
		m_AliveTime = 0f;
		if (_isEnter && m_ConfirmKey == null)
			m_ConfirmKey = new NetComponent_ConfirmNetworkKey();
	}
	#endregion

	#region Packets
	public void Send(Packet _packet)
	{
		if (m_client == null)
			return;
		m_client.SendQueue.Enqueue(_packet);
	}

	public void AddListener(PacketType _type, PacketListener _listener)
	{
		List<PacketListener> list;
		if (!m_Listeners.TryGetValue(_type, out list))
		{
			list = new List<PacketListener>();
			m_Listeners.Add(_type, list);
		}
		if (!list.Contains(_listener))
			list.Add(_listener);
	}

	public void RemoveListener(PacketType _type, PacketListener _listener)
	{
		List<PacketListener> list;
		if (m_Listeners.TryGetValue(_type, out list))
			list.Remove(_listener);
	}

	/// <summary>
	/// Drops a listener from every type, for a component that is disposed.
	/// </summary>
	public void RemoveListener(PacketListener _listener)
	{
		foreach (List<PacketListener> list in m_Listeners.Values)
			list.Remove(_listener);
	}

	void Update()
	{
		if (IsFail)
		{
			IsFail = false;
			Close();
			EventHub.NetConnect(false);
		}

		if (m_client == null)
			return;

		m_client.Update();

		// Packets that came before a loss are still handed on.
		while (m_client != null && m_client.RecvQueue.Count > 0)
			Dispatch(m_client.RecvQueue.Dequeue());

		if (m_isLost)
		{
			Lost();
			return;
		}

		if (m_isConnectGameServer)
		{
			m_LiveTime -= Time.deltaTime;
			if (m_LiveTime <= 0f)
			{
				m_LiveTime = LiveTimeInterval;
				PlayerPrefs.SetString("Network_LastLiveTime", DateTime.Now.ToBinary().ToString());
				PlayerPrefs.SetString(LastKeyPref, Network_Key.ToString());
			}
		}

		if (m_isAlive && m_ConfirmKey != null)
		{
			m_AliveTime += Time.deltaTime;
			if (m_AliveTime >= AlivePacketInterval)
			{
				m_AliveTime = 0f;
				m_ConfirmKey.OnEvent();
			}
		}
	}

	private void Dispatch(Packet _packet)
	{
		List<PacketListener> list;
		if (!m_Listeners.TryGetValue((PacketType)_packet.Type, out list) || list.Count == 0)
			return;

		// A handler may add or drop listeners, so the ones present now are served from a copy.
		PacketListener[] listeners = list.ToArray();
		for (int i = 0; i < listeners.Length; i++)
		{
			// One handler that fails does not keep the packet from the others.
			try
			{
				listeners[i].ProcessPacket(_packet);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}

	/// <summary>
	/// The server closed the connection. Only a lost game server ends the session: the
	/// disconnect popup, then the logo.
	/// </summary>
	private void Lost()
	{
		bool isGameServer = m_isConnectGameServer;
		Close();
		EventHub.NetConnect(false);

		if (!isGameServer || SceneManager.NowScene == SCENE.LOGO || SceneManager.NowScene == SCENE.LOGIN)
			return;

		if (NetLoading.Inst != null)
			NetLoading.Inst.EndLoadingImmediately(false);
		EventHub.Inst.OnSquence_PopupOK += GotoLogo_PopupOK;
		UIManager.Inst.Popup_OK(TextEnum.Network_Diconnect, (int)UIManager._PopupType.Network_DisconntPopup, 10000);
	}
	#endregion
}
