/*
 * Asks the server for its current time and passes the result, with a latency estimate, to the
 * OnServerTime delegate. The reply handler unregisters itself, so each request gets one callback.
 */
using UnityEngine;

//서버 시간을 불러오는 class
public class NetComponent_GetServerTime : EventComponent
{
    //delegate 선언
    //delegate 함수에 함수 넣어주기
    public delegate void _OnServerTime(int _year, int _month, int _day, int _hour, int _minute, int _second, int _millisecond, long _revise);
    public NetComponent_GetServerTime._OnServerTime OnServerTime;

    long m_Time;        //로컬시간 (패킷에 쏴준 시간)
    bool m_isSend;      //내가 패킷을 보냈었는지 체크

    void ServerTime(int _year, int _month, int _day, int _hour, int _minute, int _second, int _millisecond, long _revise)
    {
        // With no subscriber, the received time is discarded.
        if (OnServerTime != null)
            OnServerTime(_year, _month, _day, _hour, _minute, _second, _millisecond, _revise);
    }

    protected override void OnComponent()
    {
        base.OnComponent();
        // The handler is registered on every request, because RecvTime removes it after one reply.
        m_PacketListner.AddPacketProc(PacketType.SC_ANS_STANDARDTIME, RecvTime);

        Packet SendBuffer = new Packet();
        SendBuffer.Type = (ushort)PacketType.CS_REQ_STANDARDTIME;
        SendBuffer.Write(NetworkManager.Network_Key);

        // The tick count is taken just before sending so the reply can measure the round trip. A
        // reply 2,000,000 ticks (0.2 s) later yields a correction of 1,000,000 ticks.
        m_Time = System.DateTime.Now.Ticks;
        SendBuffer.Send();
    }

    void RecvTime(Packet _pac)
    {
        //넌상태가 되면 PacketProc안에 있는 RctTime 함수 제거.
        m_PacketListner.RemovePacketProc(PacketType.SC_ANS_STANDARDTIME, RecvTime);

        int year = _pac.ReadAsInt32();
        int month = _pac.ReadAsInt32();
        int Day = _pac.ReadAsInt32();
        int Hour = _pac.ReadAsInt32();
        int Min = _pac.ReadAsInt32();
        int Sec = _pac.ReadAsInt32();
        int Milisec = _pac.ReadAsInt32();

        //왕복 시간의 절반 (보정값)
        long revise = (System.DateTime.Now.Ticks - m_Time) / 2;

        //delegate 호출
        ServerTime(year, month, Day, Hour, Min, Sec, Milisec, revise);
    }
}
