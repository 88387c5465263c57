/*
 * Switches the network connection to a chosen game server and logs in there to obtain a network
 * key. The caller first sets a ServerInfo. OnComponent then registers handlers, reconnects and
 * saves the address. The connect callback triggers a security-key update whose completion calls
 * Login, which sends a request shaped by login type. RecvNetworkKey decodes the result code,
 * stores the key and restriction details exposed through the properties, reports success or
 * failure and disposes the component. Dispose detaches the connect callback if it is still
 * attached.
 */
using UnityEngine;

/// <summary>
/// 인게임 서버로 연결
/// </summary>
public class NetComponent_ConnectGameServer : EventComponent_SuccessOrFailure
{
    ServerInfo m_ServerInfo;
    int m_Result;
    ulong m_network_key;
    int m_permanent;
    string m_StartDayString;
    string m_EndDayString;
    /// <summary>
    /// Restriction code from the last reply; 6 blocks login in the login scene and only mutes chat
    /// elsewhere.
    /// </summary>
    private int m_RestrictType = 1;
    private string m_Reason = string.Empty;
    bool m_isDuplicationPopup;
    /// <summary>
    /// Guards the OnConnectCallback subscription so repeated OnComponent runs attach RecvConneted
    /// once; cleared when the callback fires or on Dispose.
    /// </summary>
    bool m_isConnecting;

    public NetComponent_ConnectGameServer() { }

    public int Result { get { return m_Result; } }
    public ulong Networkkey { get { return m_network_key; } }
    /// <summary>
    /// Any stored value other than 1 reads as not permanent.
    /// </summary>
    public bool IsPermanent { get { return m_permanent == 1 ? true : false; } }
    public int RestrictType { get { return m_RestrictType; } }
    public string Reason { get { return m_Reason; } }
    public string StartDayString { get { return m_StartDayString; } }
    public string EndDayString { get { return m_EndDayString; } }
    public void SetServerInfo(ServerInfo _info)
    {
        m_ServerInfo = _info;
    }

    protected override void OnComponent()
    {
        base.OnComponent();

        // Without server info nothing connects and no result is reported, though base.OnComponent
        // has already run.
        if (m_ServerInfo == null) return;

        // 사용 패킷 리스닝 등록
        m_PacketListner.AddPacketProc(PacketType.SC_ANS_MSN, new PacketListener.PacketProcedure(RecvMSN));
        // Handlers are registered here, not in the constructor, so they are added on each run,
        // including the rerun from RecvLogin.
        m_PacketListner.AddPacketProc(PacketType.SC_ANS_NETWORKKEY, new PacketListener.PacketProcedure(RecvNetworkKey));

        // 인게임 서버 연결
        NetworkManager.Inst.Disconnect();
        // Runs after Disconnect so the next Connect opens a fresh connection to the game server
        // address.
        NetworkManager.Inst.SetIPAdress(m_ServerInfo.IP, m_ServerInfo.Port);
        if (m_isConnecting == false)
        {
            NetworkManager.OnConnectCallback += RecvConneted;
            m_isConnecting = true;
        }
        NetworkManager.Inst.Connect();

        // Saved as soon as Connect is called, before the connection outcome is known.
        PlayerPrefs.SetString("GameServerIP", m_ServerInfo.IP);
        PlayerPrefs.SetInt("GameServerPort", m_ServerInfo.Port);
    }

    void RecvMSN(Packet _pac)
    {
        // Handled only when no MSNManager exists; sub-type 1 is a login notice.
        if (MSNManager.Inst == null)
        {
            int _type = _pac.ReadAsUInt08();

            switch (_type)
            {
                case 1:
                    RecvLogin(_pac);
                    break;
            }
        }
    }

    void RecvLogin(Packet _pac)
    {
        string _NickName = _pac.ReadAsString(60);
        int _FLAG = _pac.ReadAsUInt08();

        // Flag 2 restarts the whole connect sequence with the same server info.
        if (_FLAG == 2)
        {
            OnComponent();
        }
    }

    /// <summary>
    /// Unsubscribes itself before returning to the logo scene.
    /// </summary>
    private void Inst_Duplication_PopupOK()
    {
        m_isDuplicationPopup = false;
        EventHub.Inst.OnSquence_PopupOK -= Inst_Duplication_PopupOK;
        GotoLogo();
    }

    public void RecvConneted(bool _isConnect)
    {
        // Unsubscribes before branching so a later connect event does not reach this component.
        if (m_isConnecting)
        {
            NetworkManager.OnConnectCallback -= RecvConneted;
            m_isConnecting = false;
        }

        if (_isConnect)
        {
            // Login runs when the security-key update finishes and removes itself from the event.
            EventHub.Inst.OnSecurityKeyUpdate += Login;
            NetworkManager.Inst.UpdateSecurityKey();
        }
        else
        {
            // A failed connect sets the global fail flag and reports Failure; no login packet is
            // sent.
            NetworkManager.IsFail = true;
            Failure();
            return;
        }
    }

    public void Login(bool _isConnect)
    {
        EventHub.Inst.OnSecurityKeyUpdate -= Login;

        if (!_isConnect)
        {
            NetworkManager.IsFail = true;
            Failure();
            return;
        }

        //서버로 네트워크 키 요청
        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = 301;
        pac.Write((byte)4);

        // Guests send an empty email and unique string with the device UDID; account logins send
        // email and unique string with an empty UDID; each field has a fixed width with the
        // version last. Any other login type sends nothing, so no reply or result follows.
        switch (PlayerInfo.Inst.LoginType)
        {
            case LOGIN_TYPE.GUEST:
                {
                    pac.Write(string.Empty, 200);
                    pac.Write(PlayerInfo.Inst.m_UDID, 200);
                    pac.Write(string.Empty, 200);
                    pac.Write(Version.NowVersion, 100);
                    pac.Send();
                }
                break;
            case LOGIN_TYPE.GOOGLE:
            case LOGIN_TYPE.FACEBOOK:
            case LOGIN_TYPE.GAMECENTER:
                {
                    pac.Write(PlayerInfo.Inst.m_Email, 200);
                    pac.Write(string.Empty, 200);
                    pac.Write(PlayerInfo.Inst.m_UniqueStr, 200);
                    pac.Write(Version.NowVersion, 100);
                    pac.Send();
                }
                break;
        }
    }

    void RecvNetworkKey(Packet _pac)
    {
        _pac.Refresh();

        byte pac_type = _pac.ReadAsByte();
        // Only sub-type 4, the reply to Login, is handled here.
        if (pac_type != 4)
            return;
        m_Result = _pac.ReadAsByte();

        // Codes 1, 2, 7 and 8 apply the key and mark the game server connected; 5 and 6 read the
        // same fields without applying them; 3, 4 and unknown codes show a popup; 9 reads nothing
        // more.
        switch (m_Result)
        {
            case 1: // 로그인 성공
                m_network_key = _pac.ReadAsUInt64();
                NetworkManager.Inst.SetKey(m_network_key);
                NetworkManager.Inst.SetServerName(m_ServerInfo.ServerName);
                Server.Inst.m_NowServer = m_ServerInfo;
                NetworkManager.Inst.m_isConnectGameServer = true;
                // After the key, the field order is fixed: permanent flag, two 60-byte day
                // strings, restriction type and a 1000-byte reason.
                m_permanent = _pac.ReadAsByte();
                m_StartDayString = _pac.ReadAsString(60);
                m_EndDayString = _pac.ReadAsString(60);
                m_RestrictType = _pac.ReadAsByte();
                m_Reason = _pac.ReadAsString(1000);
                // Failure(1) hands code 1 to the failure handler, while Result itself still holds
                // 1.
                if (SceneManager.NowScene == SCENE.LOGIN && m_RestrictType == 6) // 계정 제한 중
                {
                    Failure(1);
                    Debug.LogError("NetComponent_ConnectGameServer.RecvNetworkKey(), case : 1");
                }
                else if (m_RestrictType == 6) // 계정 제한 - 채팅 금지
                {
                    PlayerInfo.Inst.m_isBlockChatting = true;
                    Success();
                }
                else // 문제 없음
                {
                    PlayerInfo.Inst.m_isBlockChatting = false;
                    Success();
                }
                break;
            case 2: // 점검 중
                m_network_key = _pac.ReadAsUInt64();
                NetworkManager.Inst.SetKey(m_network_key);
                NetworkManager.Inst.SetServerName(m_ServerInfo.ServerName);
                Server.Inst.m_NowServer = m_ServerInfo;
                NetworkManager.Inst.m_isConnectGameServer = true;
                m_permanent = _pac.ReadAsByte();
                m_StartDayString = _pac.ReadAsString(60);
                m_EndDayString = _pac.ReadAsString(60);
                m_RestrictType = _pac.ReadAsByte();
                m_Reason = _pac.ReadAsString(1000);
                // Maintenance still reports Success; Result then holds 2.
                Success();
                break;
            case 3: // unknown
                UIManager.Inst.Popup_Message(TextEnum.UnKnown_Error);
                Failure();
                Debug.LogError("NetComponent_ConnectGameServer.RecvNetworkKey(), case : 3");
                break;
            case 4: // 버전이 다름
                UIManager.Inst.Popup_Message(TextEnum.Version_Error);
                Failure();
                Debug.LogError("NetComponent_ConnectGameServer.RecvNetworkKey(), case : 4");
                break;
            case 5: // 이미 접속중(중복)
                // The key is read but not applied, so the current connection state stays as it
                // was.
                m_network_key = _pac.ReadAsUInt64();
                m_permanent = _pac.ReadAsByte();
                m_StartDayString = _pac.ReadAsString(60);
                m_EndDayString = _pac.ReadAsString(60);
                m_RestrictType = _pac.ReadAsByte();
                m_Reason = _pac.ReadAsString(1000);
                if (SceneManager.NowScene == SCENE.LOGIN) // 로그인 씬에서는 재로그인 시도가능하도록 실패처리만 해줌
                {
                    Failure(m_Result);
                }
                else // 다른 씬에서는 강제로 로고로 돌려보냄
                {
                    Debug.LogError(System.Environment.StackTrace);
                    GotoLogo();
                }
                break;
            case 6: // 정지된 계정
                m_network_key = _pac.ReadAsUInt64();
                m_permanent = _pac.ReadAsByte();
                m_StartDayString = _pac.ReadAsString(60);
                m_EndDayString = _pac.ReadAsString(60);
                m_RestrictType = _pac.ReadAsByte();
                m_Reason = _pac.ReadAsString(1000);
                if (SceneManager.NowScene == SCENE.LOGIN) // 로그인 씬에서는 재로그인 시도가능하도록 실패처리만 해줌
                {
                    Failure(m_Result);
                }
                else // 다른 씬에서는 강제로 로고로 돌려보냄
                {
                    Debug.LogError(System.Environment.StackTrace);
                    GotoLogo();
                }
                break;
            // Unlike 5 and 6, this code and 8 apply the key and server state before failing or
            // returning to the logo.
            case 7: // 개인별시간제한 계정
                m_network_key = _pac.ReadAsUInt64();
                NetworkManager.Inst.SetKey(m_network_key);
                NetworkManager.Inst.SetServerName(m_ServerInfo.ServerName);
                Server.Inst.m_NowServer = m_ServerInfo;
                NetworkManager.Inst.m_isConnectGameServer = true;
                m_permanent = _pac.ReadAsByte();
                m_StartDayString = _pac.ReadAsString(60);
                m_EndDayString = _pac.ReadAsString(60);
                m_RestrictType = _pac.ReadAsByte();
                m_Reason = _pac.ReadAsString(1000);
                if (SceneManager.NowScene == SCENE.LOGIN) // 로그인 씬에서는 재로그인 시도가능하도록 실패처리만 해줌
                {
                    Failure(m_Result);
                }
                else // 다른 씬에서는 강제로 로고로 돌려보냄
                {
                    Debug.LogError(System.Environment.StackTrace);
                    GotoLogo();
                }
                break;
            case 8: // 플레이 방지 시스템 - 피로도로 인한 자정까지 접속 제한
                m_network_key = _pac.ReadAsUInt64();
                NetworkManager.Inst.SetKey(m_network_key);
                NetworkManager.Inst.SetServerName(m_ServerInfo.ServerName);
                Server.Inst.m_NowServer = m_ServerInfo;
                NetworkManager.Inst.m_isConnectGameServer = true;
                m_permanent = _pac.ReadAsByte();
                m_StartDayString = _pac.ReadAsString(60);
                m_EndDayString = _pac.ReadAsString(60);
                m_RestrictType = _pac.ReadAsByte();
                m_Reason = _pac.ReadAsString(1000);
                if (SceneManager.NowScene == SCENE.LOGIN) // 로그인 씬에서는 재로그인 시도가능하도록 실패처리만 해줌
                {
                    Failure(m_Result);
                }
                else // 다른 씬에서는 강제로 로고로 돌려보냄
                {
                    Debug.LogError(System.Environment.StackTrace);
                    GotoLogo();
                }
                break;
            case 9: // 규제 서버 이동
                // Only the result code is read; Result returns 9.
                Failure(m_Result);
                break;
            default: // unknown
                UIManager.Inst.Popup_Message(TextEnum.UnKnown_Error);
                Failure();
                Debug.LogError("NetComponent_ConnectGameServer.RecvNetworkKey(), case : " + m_Result);
                break;
        }

        // Every sub-type 4 reply ends the component, whatever the result.
        Dispose();
    }

    void GotoLogo()
    {
        CustomFunction.GotoLogo();
    }
    public override void Dispose()
    {
        base.Dispose();

        // Both unsubscriptions are guarded by flags, so Dispose can run after the callbacks have
        // already removed themselves.
        if (m_isDuplicationPopup && EventHub.Inst != null)
        {
            EventHub.Inst.OnSquence_PopupOK -= Inst_Duplication_PopupOK;
        }

        if (m_isConnecting)
        {
            NetworkManager.OnConnectCallback -= RecvConneted;
            m_isConnecting = false;
        }
    }
}
