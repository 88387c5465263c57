/*
 * Asks the server for the reward list of one game mode and passes it on through
 * EventHub.RewardList. ReqReward stores the mode before the component runs. OnComponent sends kind
 * 3 on the request type that play data also uses, and the reply arrives on the play-data packet,
 * so RecvReward ignores replies of any other kind.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetComponent_ReqReward : EventComponent_SuccessOrFailure
{
    private GAMEMODE m_Mode;

    public PlayData PlayData;

    public NetComponent_ReqReward()
        : base()
    {
        this.m_PacketListner.AddPacketProc(PacketType.SC_ANS_PLAYDATA, this.RecvReward);

    }

    protected override void OnComponent()
    {
        base.OnComponent();

        Packet pac = new Packet();

        pac.Refresh();
        pac.Type = 381;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)3);
        pac.Write((uint)m_Mode);
        pac.Send();
    }

    public void ReqReward(GAMEMODE _mode)
    {
        this.m_Mode = _mode;
    }

    private void RecvReward(Packet _pac)
    {
        int packetType = _pac.ReadAsUInt08();

        if(packetType != 3)
        {
            return;
        }

        int result = _pac.ReadAsUInt08();

        if(result == 2)
        {
            Failure();
            return;
        }

        // Each item record holds three 32-bit values, and the middle one is read and discarded.
        // Item IDs are the dictionary keys, so a repeated ID makes Add throw.
        Dictionary<int, int> dic = new Dictionary<int, int>();
        GAMEMODE eMode = (GAMEMODE)_pac.ReadAsUInt32();
        int itemCount = (int)_pac.ReadAsUInt32();
        for (int i = 0; i < itemCount; ++i)
        {
            int itemID = (int)_pac.ReadAsUInt32();
            _pac.ReadAsUInt32();
            int count = (int)_pac.ReadAsUInt32();
            dic.Add(itemID, count);
        }
        EventHub.RewardList(dic, eMode);
    }
}
