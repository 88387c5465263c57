using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The servers the client knows: the master server's address and the asset address (both from
/// the settings), the game-server list the server sends (EventHub.ServerList), the game server
/// now joined and the room the player is in.
/// </summary>
public class Server : MonoBehaviour
{
	private static Server m_instance = null;
	public static Server Inst { get { return m_instance; } }

	// Setting names (PlayerPrefs) of the addresses.
	public const string MasterServerIPKey = "MasterServerIP";
	public const string MasterServerPortKey = "MasterServerPort";
	public const string LoginServerPortKey = "LoginServerPort";
	public const string AssetURLKey = "AssetURL";
	public const string LogServerIPKey = "LogServerIP";
	public const string LogServerPortKey = "LogServerPort";

	public ServerInfo m_NowServer = null;
	public int m_RoomNum = -1;
	public string m_RoomName = string.Empty;
	public string m_RoomPassword = string.Empty;
	public bool m_isChangeServer = false;

	private Dictionary<uint, ServerInfo> m_ServerList = new Dictionary<uint, ServerInfo>();
	private NetComponent_ReqServerList m_ReqServerList = null;
	private bool m_isLoading = false;

	public bool IsLoading { get { return m_isLoading; } }

	public string MasterServerIP { get { return PlayerPrefs.GetString(MasterServerIPKey, string.Empty); } }
	public int MasterServerPort { get { return PlayerPrefs.GetInt(MasterServerPortKey, 0); } }

	/// <summary>
	/// The login server stands at the host of the address the master server gives (which may
	/// carry the asset server's port), on the port of the settings.
	/// </summary>
	public string LoginServerIP { get { return (UpdateInfoDefine.IP ?? string.Empty).Split(':')[0]; } }
	public int LoginServerPort { get { return PlayerPrefs.GetInt(LoginServerPortKey, 0); } }

	/// <summary>
	/// Where tables and bundles are downloaded from: the setting, or else the address the master
	/// server gave.
	/// </summary>
	public string AssetURL
	{
		get
		{
			string url = PlayerPrefs.GetString(AssetURLKey, string.Empty);
			if (string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(UpdateInfoDefine.IP))
				url = "http://" + UpdateInfoDefine.IP;
			return url.TrimEnd('/');
		}
	}

	public ServerType currentServer
	{
		get { return m_NowServer != null ? m_NowServer.Type : ServerType.Normal; }
	}

	void Awake()
	{
		m_instance = this;
	}

	void Start()
	{
		if (EventHub.Inst != null)
			EventHub.Inst.OnServerList += RecvServerList;
	}

	void OnDestroy()
	{
		if (EventHub.Inst != null)
			EventHub.Inst.OnServerList -= RecvServerList;
		if (m_ReqServerList != null)
			m_ReqServerList.Dispose();
	}

	/// <summary>
	/// Asks the connected server for the game-server list; IsLoading holds until it has come.
	/// </summary>
	public void RefreshServer()
	{
		if (m_ReqServerList != null)
			m_ReqServerList.Dispose();
		m_ReqServerList = new NetComponent_ReqServerList();
		m_ReqServerList.NextCallback += EndRefresh;
		m_isLoading = true;
		m_ReqServerList.OnEvent();
	}

	private void EndRefresh()
	{
		m_isLoading = false;
	}

	private void RecvServerList(Dictionary<uint, ServerInfo> _list)
	{
		m_ServerList = new Dictionary<uint, ServerInfo>(_list);
		// The server now joined keeps its entry up to date (its user count).
		if (m_NowServer != null && m_ServerList.ContainsKey(m_NowServer.UID))
			m_NowServer = m_ServerList[m_NowServer.UID];
		m_isLoading = false;
	}

	public ServerInfo[] GetServer()
	{
		ServerInfo[] list = new ServerInfo[m_ServerList.Count];
		m_ServerList.Values.CopyTo(list, 0);
		System.Array.Sort(list, (a, b) => a.UID.CompareTo(b.UID));
		return list;
	}

	public ServerInfo GetServer(uint _uid)
	{
		ServerInfo info;
		if (m_ServerList.TryGetValue(_uid, out info))
			return info;
		return null;
	}

	/// <summary>
	/// The name of a listed server, or an empty string for one not known.
	/// </summary>
	public string GetServerName(uint _uid)
	{
		ServerInfo info = GetServer(_uid);
		return info != null ? info.ServerName : string.Empty;
	}
}
