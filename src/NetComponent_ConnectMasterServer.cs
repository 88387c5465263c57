/*
 * Connects to the master server, asks for the server list once the security key updates, and picks
 * the entry matching this build. The reply is a length-prefixed string of version, IP and type
 * triples separated by '/' and ';'. The first non-IOS entry whose version equals
 * Version.NowBundleCode goes to UpdateInfoDefine and OnGetServerInfo. If none matches, a version
 * error popup appears, and its OK opens a URL taken from LoginText.
 */
using UnityEngine;

/// <summary>
/// 마스터 서버 연결
/// </summary>
public class NetComponent_ConnectMasterServer : EventComponent_SuccessOrFailure
{
    public delegate void onGetServerInfo(int version, string ip, string type);

    public onGetServerInfo OnGetServerInfo;
    /// <summary>
    /// 파싱된 서버정보
    /// </summary>
    private serverInfo[] serverInfos;
    public NetComponent_ConnectMasterServer()
    {
        m_PacketListner.AddPacketProc(PacketType.SC_ANS_MASTERSERVER, new PacketListener.PacketProcedure(RecvMasterServerData));
    }

    bool m_isSetIP;

    public void SetIP(string _ip, int _port)
    {
        NetworkManager.Inst.SetIPAdress(_ip, _port);
        m_isSetIP = true;
    }

    protected override void OnComponent()
    {
        base.OnComponent();

        DEBUG.Log("Login서버");
        // Subscribed before the IP check; RecvConneted removes itself on the first connect event.
        NetworkManager.OnConnectCallback += RecvConneted;

        if (!m_isSetIP)
        {
            Failure();
            return;
        }
        NetworkManager.Inst.Connect();
    }

    void RecvConneted(bool _isConnect)
    {
        NetworkManager.OnConnectCallback -= RecvConneted;

        if (_isConnect)
        {
            EventHub.Inst.OnSecurityKeyUpdate += Login;
            NetworkManager.Inst.UpdateSecurityKey();
        }
        else
        {
            NetworkManager.IsFail = true;
            return;
        }
    }

    //마스터 서버로 서버 정보 요청
    void Login(bool _isConnect)
    {
        // The request is sent whatever the key update result was, and carries only the packet
        // type.
        EventHub.Inst.OnSecurityKeyUpdate -= Login;

        //서버로 서버 정보 요청
        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = 13;
        pac.Send();
        Debug.Log("CS_REQ_MASTERSERVER");
    }

    //구조체
    struct serverInfo
    {
        public int version;
        public string ip;
        public string type;
    }
    private void RecvMasterServerData(Packet _pac)
    {
        Debug.Log("SC_ANS_MASTERSERVER");
        int _len = _pac.ReadAsInt16();
        string _data = _pac.ReadAsString(_len * 2);
        // Splitting on both separators flattens the triples; "3/a/LIVE;4/b/DEV" yields six parts
        // and so two servers.
        string[] _spitString = _data.Split('/', ';');

        int _serverInfoArrayNumber = -1;
        // Integer division drops a trailing partial triple.
        int _serverCount = _spitString.Length / 3;
        serverInfos = new serverInfo[_serverCount];

        for (int i = 0; i < _serverCount; i++)
        {
            // Convert.ToInt16 throws on a non-numeric or out-of-range version field.
            serverInfos[i].version = System.Convert.ToInt16(_spitString[i * 3]);
            serverInfos[i].ip = _spitString[i * 3 + 1];
            serverInfos[i].type = _spitString[i * 3 + 2];

            if (serverInfos[i].type == "IOS")
            {
                continue;
            }

            // The first matching entry wins; a LIVE type also sets PlayerInfo.m_isLive.
            if (serverInfos[i].version == Version.NowBundleCode)
            {
                _serverInfoArrayNumber = i;
                if (serverInfos[i].type == "LIVE")
                {
                    PlayerInfo.Inst.m_isLive = true;
                }
                break;
            }
        }
        if (_serverInfoArrayNumber == -1)
        {
            ErrorPopup.Popup(LoginText.Inst.GetText(LoginTextEnum.Version_Error));
            TouchCtrl.setTouchUI(true);
            EventHub.Inst.OnSquence_PopupOK += Inst_OnSquence_PopupOK;
        }
        else
        {
            UpdateInfoDefine.SetServerInfo(serverInfos[_serverInfoArrayNumber].ip, serverInfos[_serverInfoArrayNumber].type);
            // For server types other than LIVE, RC and IOS, the raw entries are also passed to
            // OutputVersionInfo.
            if (UpdateInfoDefine.TYPE != UpdateInfoDefine.ServerType.LIVE && UpdateInfoDefine.TYPE != UpdateInfoDefine.ServerType.RC && UpdateInfoDefine.TYPE != UpdateInfoDefine.ServerType.IOS)
            {
                OutputVersionInfo.Inst.OutputStart(_data.Split(';'), serverInfos[_serverInfoArrayNumber].type);
            }
            // OnGetServerInfo is called without a null check, so it must be set before the reply
            // arrives.
            OnGetServerInfo(System.Convert.ToInt16(serverInfos[_serverInfoArrayNumber].version), serverInfos[_serverInfoArrayNumber].ip, serverInfos[_serverInfoArrayNumber].type);
        }
    }
    void Inst_OnSquence_PopupOK()
    {
        EventHub.Inst.OnSquence_PopupOK -= Inst_OnSquence_PopupOK;
        Application.OpenURL(LoginText.Inst.GetText(LoginTextEnum.MarKet_Genius));
    }
}
