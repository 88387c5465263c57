/// <summary>
/// 로그인 서버 연결
/// </summary>
public class NetComponent_ConnectLoginServer : EventComponent_SuccessOrFailure
{
    /// <summary>
    /// Set by SetIP; without it OnComponent reports Failure instead of connecting.
    /// </summary>
    bool m_isSetIP;
    int m_Result;
    public int Result { get { return m_Result; } }

    public NetComponent_ConnectLoginServer()
    {
        m_PacketListner.AddPacketProc(PacketType.SC_ANS_LOGIN, new PacketListener.PacketProcedure(RecvLoginData));
    }

    public void SetIP(string _ip, int _port)
    {
        NetworkManager.Inst.SetIPAdress(_ip, _port);
        m_isSetIP = true;
    }

    protected override void OnComponent()
    {
        base.OnComponent();

        // Subscribed before the IP check, so it stays attached even when Failure returns early.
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
            // A failed connect sets the global fail flag but reports neither Success nor Failure
            // from here.
            NetworkManager.IsFail = true;
            return;
        }
    }

    //로그인 서버로 로그인 데이터 요청
    void Login(bool _isConnect)
    {
        EventHub.Inst.OnSecurityKeyUpdate -= Login;

        // A failed key update ends here with no request and no result.
        if (!_isConnect)
        {
            return;
        }

        //서버로 로그인 요청
        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = 101;
        pac.Write((byte)2);
        pac.Write(PlayerInfo.Inst.m_Email, 200);
        pac.Write(PlayerInfo.Inst.m_UDID, 200);
        pac.Write(PlayerInfo.Inst.m_UniqueStr, 200);
        pac.Write("Android", 200);
        pac.Write(PlayerInfo.Inst.m_LoginPlatform, 200);
        pac.Write(PlayerInfo.Inst.m_DeviceUDID, 200);
        // The last field joins two values from CustomFunction into one string of 1000 width.
        pac.Write(CustomFunction.GetHashKey() + CustomFunction.GetDexCrc(), 1000);
        pac.Send();
    }

    //로그인 서버로 부터 로그인 데이터를 받아옴
    void RecvLoginData(Packet _pac)
    {
        // Only sub-type 2, matching the request, is handled.
        byte pac_type = _pac.ReadAsUInt08();
        if (pac_type != 2)
            return;

        m_Result = _pac.ReadAsUInt08();

        switch (m_Result)
        {
            case 1: //성공
                uint _uid = _pac.ReadAsUInt32();
                PlayerInfo.Inst.m_UID = _uid;
                // The level follows the UID and key only when the packet size exceeds 14;
                // otherwise level 0 is used.
                NetworkManager.Inst.SetKey(_pac.ReadAsUInt64()); // 네트워크 키 설정
                                                                 // Int32로 캐릭터 레벨 데이터 읽어오기 (신규 유저면 값이 안 들어 옴 - null을 그대로 읽어오기에 오류 발생)
                if (_pac.Size > 14)
                {
                    PlayerInfo.Inst.Level = (int)_pac.ReadAsUInt32();
                }
                else
                //신규 유저 레벨 설정
                {
                    PlayerInfo.Inst.Level = 0;
                }
                Success();
                break;
            // Every code other than 1 reports a bare Failure; the reason is available only through
            // Result.
            case 2: //계정이없음
                Failure();
                break;
            case 3: //비번틀림
                Failure();
                break;
            case 4: //계정 잠김
                Failure();
                break;
            case 5: //맞지않는 테이블?
                Failure();
                break;
            case 6: //db fail
                Failure();
                break;
            case 7: //무결성 처리
                Failure();
                break;
            case 8: //업데이트 중
                Failure();
                break;
            case 9:
                Failure();
                break;
            case 10:
                Failure();
                break;
            default:
                Failure();
                break;
        }

        // In the login scene the loading indicator closes for every handled reply.
        if (SceneManager.NowScene == SCENE.LOGIN)
        {
            NetLoading.Inst.EndLoadingImmediately(false);
        }
    }
}
