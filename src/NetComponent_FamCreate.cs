/*
 * Sends a family-creation request and reports the server's answer as Success or Failure.
 * SetFamName must run before OnComponent, which resets Result, starts the loading indicator and
 * sends the stored name in a 60-byte field under command byte 1.
 */
using UnityEngine;

public class NetComponent_FamCreate : EventComponent_SuccessOrFailure
{
    //============================================
    // 패킷을 보낼때는 key 값, 게임 방에서 팜을 만들수 없게! 
    public int Result = 0;      // 결과 값
    string m_FamName = string.Empty;


    public NetComponent_FamCreate()
    {
        m_PacketListner.AddPacketProc(PacketType.SC_ANS_GUILD, RecvResult);
    }

    //============================================
    protected override void OnComponent()
    {
        base.OnComponent();
        Result = 0;

        Packet SendBuffer = new Packet();
        SendBuffer.Refresh();
        SendBuffer.Type = (int)PacketType.CS_REQ_GUILD;
        SendBuffer.Write(NetworkManager.Network_Key);

        SendBuffer.Write((byte)1);					// 패밀리 생성 명령 코드 => 1의 경우는 생성
        SendBuffer.Write(m_FamName, 60);

        NetLoading.Inst.StartLoading();
        SendBuffer.Send();
    }

    //============================================
    public void SetFamName( string _famName )
    {
        m_FamName = _famName;
    }

    //============================================
    // 서버에서 받을 패킷의 처리
    void RecvResult( Packet _pac )
    {
        // Replies whose command byte is not 1 are ignored. Otherwise the trailing 32-bit value and
        // 60-byte string are read past before loading closes.
        if( _pac.ReadAsUInt08() != 1 )   return;

        Result = _pac.ReadAsUInt08();
        _pac.ReadAsUInt32();
        _pac.ReadAsString(60);

        NetLoading.Inst.EndLoadingImmediately( false );

        if( Result == 1 )
        {
            // On result 1 the general inventory info is refreshed before Success fires.
            ItemManager.UpdateUserInfo ( USERINFO_TYPE.GENERAL_INVEN, true);
            Success();
        }
        else
        {
            Failure();
        }
    }
}
