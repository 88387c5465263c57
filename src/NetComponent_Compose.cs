/// <summary>
/// 합성 이벤트용
/// </summary>
public class NetComponent_Compose : EventComponent_Result
{
    public NetComponent_Compose()
    {
        m_PacketListner.AddPacketProc(PacketType.SC_ANS_COMPOSE, new PacketListener.PacketProcedure(ReceiveResult));
    }

    //합성 요청
    public void RequestCompose(int accssorySlotNumber, params int[] materialUID)
    {
        // Starts the event before the request goes out, so the answer is always matched to an open
        // event.
        OnEvent();

        Packet packet = new Packet();
        packet.Refresh();
        packet.Type = 440;
        packet.Write(NetworkManager.Network_Key);
        packet.Write((byte)1);//요청 구분
        packet.Write((uint)accssorySlotNumber);//합성할 악세서리 컨테이너 UID
        // The material count goes out in one byte, so more than 255 materials wrap the count and
        // no longer match the UIDs written.
        packet.Write((byte)materialUID.Length);//재료 개수
        for (int i = 0; i < materialUID.Length; i++)
        {
            packet.Write((uint)materialUID[i]);//재료 컨테이너 UID
        }
        packet.Send();
    }

    void ReceiveResult(Packet pac)
    {
        byte _succ = pac.ReadAsUInt08();//0:실패 1:성공
        Result(_succ, pac);
    }
}
