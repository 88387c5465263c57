/*
 * Measures round-trip time with seven pings sent one after another, each only after the previous
 * reply. Their integer average, in milliseconds, goes into ping.
 */
using UnityEngine;

public class NetComponent_Ping : EventComponent_OneWay
{
    int m_Count;
    long _tick;
    private int[] time = new int[7];
    public int ping;
    public bool m_CheckComplete = false;

    public NetComponent_Ping()
    {
        m_PacketListner.AddPacketProc(PacketType.CS_REQ_PING, RecvPing);
    }
    public override void Dispose()
    {
        m_PacketListner.RemovePacketProc(PacketType.CS_REQ_PING, RecvPing);
        base.Dispose();
    }

    void Ping()
    {
        // Example: samples 40, 42, 41, 39, 45, 40 and 43 sum to 290, and integer division by 7
        // gives 41.
        if(m_Count >= 7)
        {
            ping = 0;
            for(int i = 0; i < 7; i++)
            {
                ping += time[i];
            }
            ping /= 7;
            m_CheckComplete = true;
			return;
        }

		OnComponent();

        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (ushort)PacketType.CS_REQ_PING;
        _tick = TimeManager.GetTick();
        pac.Send();
    }

    public void PingCheck()
    {
        m_Count = 0;
        Ping();
    }
    void RecvPing(Packet _pac)
    {
        // A reply that arrives after all seven slots are filled is ignored.
        if(time.Length > m_Count)
        {
            // Elapsed seconds since _tick, scaled by 1000.
            time[m_Count] = (int)(TimeManager.GetCalculationSecond(_tick) * 1000);
        }

        else
        {
            return;
        }

        m_Count += 1;
        Ping();
    }
}
