/*
 * Requests the server list and collects entries with UIDs from 1000 to 1099, keyed by UID.
 * OnComponent starts the loading indicator and sends the request. RecvServerData reads a 16-bit
 * count and then that many entries. A reply whose count is zero ends loading, publishes the
 * collected dictionary and moves to the next step.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetComponent_ReqServerList : EventComponent_OneWay
{
    /// <summary>
    /// Never cleared, so it keeps entries across replies; a later entry with the same UID replaces
    /// the earlier one.
    /// </summary>
    private Dictionary<uint, ServerInfo> m_Server = new Dictionary<uint, ServerInfo>();

    public NetComponent_ReqServerList()
        : base ()
    {
        this.m_PacketListner.AddPacketProc(PacketType.SC_ANS_SERVERLIST, this.RecvServerData);
    }

    protected override void OnComponent()
    {
        base.OnComponent();

        NetLoading.Inst.StartLoading();
        DEBUG.Log("서버목록 요청");

        Packet pac = new Packet();
        
        pac.Refresh();
        pac.Type = 103;
        pac.Write(NetworkManager.Network_Key);
        pac.Send();
    }

    private void RecvServerData(Packet _pac)
    {
        DEBUG.Log("서버목록 받음");
        int serverCount = (int)_pac.ReadAsUInt16();
        if (serverCount == 0)
        {
            NetLoading.Inst.EndLoading();
            EventHub.ServerList(m_Server);
            Next();
            return;
        }

        for (int i = 0; i < serverCount; ++i)
        {
            ServerInfo info = new ServerInfo
            {
                UID = _pac.ReadAsUInt32(),
                ServerName = _pac.ReadAsString(100),
                IP = _pac.ReadAsString(200),
                Port = _pac.ReadAsInt16(),
                UserCount = _pac.ReadAsInt32()
            };

            // Out-of-range entries are still read in full, which keeps the packet position aligned
            // for the next entry, and then skipped.
            if (info.UID < 1000 || info.UID >= 1100)
                continue;

            info.Type = CustomFunction.GetServerType(info.UID);

            if (m_Server.ContainsKey(info.UID))
                m_Server[info.UID] = info;
            else
                m_Server.Add(info.UID, info);
        }
    }
}
