using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game-server list (UITYPE.SERVER_LIST): a button per server Server.Inst knows, named after the
/// server and showing its name and players. At server selection a tap connects to that game server and
/// goes on to gender selection for a new account (the login server gave it no level) or to the lobby;
/// from the lobby it moves to that server's lobby (NetScenario_Together).
/// </summary>
public class ServerListUI : MonoBehaviour
{
    public UIGrid m_Grid;

    private readonly List<GameObject> m_Buttons = new List<GameObject>();
    private NetComponent_ConnectGameServer m_Connect;

    void Awake()
    {
        EventHub.Inst.OnServerList += RecvServerList;
    }

    void OnEnable()
    {
        Refresh();
        // The list comes from the server the player is connected to; it is asked for once when none came yet.
        if (Server.Inst.GetServer().Length == 0 && !Server.Inst.IsLoading)
            Server.Inst.RefreshServer();
    }

    void OnDestroy()
    {
        if (EventHub.Inst != null)
            EventHub.Inst.OnServerList -= RecvServerList;
        if (m_Connect != null)
            m_Connect.Dispose();
    }

    // Server keeps the list (it subscribed first); this window only draws it again.
    private void RecvServerList(Dictionary<uint, ServerInfo> _info)
    {
        Refresh();
    }

    private void Refresh()
    {
        for (int i = 0; i < m_Buttons.Count; i++)
            Destroy(m_Buttons[i]);
        m_Buttons.Clear();

        ServerInfo[] servers = Server.Inst.GetServer();
        for (int i = 0; i < servers.Length; i++)
        {
            ServerInfo info = servers[i];
            GameObject button = NGUITools.AddChild(m_Grid.gameObject);
            button.name = info.ServerName;
            button.AddComponent<UILabel>().text = string.Format("{0} ({1})", info.ServerName, info.UserCount);
            button.AddComponent<UIButton>().onClick.Add(new EventDelegate(() => Choose(info)));
            m_Buttons.Add(button);
        }
        m_Grid.Reposition();
    }

    private void Choose(ServerInfo _info)
    {
        if (m_Connect != null)
            return;

        if (SceneManager.NowScene != SCENE.SERVER_SELECT)
        {
            UIManager.Inst.Remove(UITYPE.SERVER_LIST);
            // The lobby's ServerChange started the net loading; staying on this server ends it here.
            if (Server.Inst.m_NowServer != null && Server.Inst.m_NowServer.UID == _info.UID)
            {
                NetLoading.Inst.EndLoading();
                return;
            }
            GameObject together = new GameObject(typeof(NetScenario_Together).ToString());
            together.AddComponent<NetScenario_Together>().GotoMine(_info.UID, 0, string.Empty, null);
            return;
        }

        NetLoading.Inst.StartLoading();
        m_Connect = new NetComponent_ConnectGameServer();
        m_Connect.SetServerInfo(_info);
        m_Connect.SuccessCallback += ConnectSuccess;
        m_Connect.FailureCallback += ConnectFailure;
        m_Connect.OnEvent();
    }

    private void ConnectSuccess()
    {
        NetLoading.Inst.EndLoading();
        m_Connect = null;
        SceneManager.Inst.LoadScene(PlayerInfo.Inst.Level == 0 ? SCENE.SELECTGENDER : SCENE.LOBBY);
    }

    private void ConnectFailure()
    {
        NetLoading.Inst.EndLoading();
        m_Connect.Dispose();
        m_Connect = null;
    }
}
