/*
 * Fetches the secret-shop item list and hands it to one callback. ShopSecretData is a read-only
 * record of one entry's sale window, ID, type and sale flag. The request component registers its
 * reply handler only when it runs and removes it on the first reply. It clears OnRecvData after
 * one call and then disposes itself, so each run delivers at most one list.
 */
using UnityEngine;
using System.Collections.Generic;

public struct ShopSecretData
{
    /// <summary>
    /// 아이템 판매 시작 시간
    /// </summary>
    public long startTick
    {
        get;
        private set;
    }

    /// <summary>
    /// 아이템 판매 종료 시간
    /// </summary>
    public long endTick
    {
        get;
        private set;
    }

    /// <summary>
    /// 아이템 ID
    /// </summary>
    public uint id
    {
        get;
        private set;
    }

    /// <summary>
    /// 아이템 종류
    /// 1 : 의상
    /// 2 : 악세사리
    /// 5 : 일반 아이템
    /// </summary>
    public byte type
    {
        get;
        private set;
    }

    /// <summary>
    /// 현재 아이템이 판매 중 여부
    /// </summary>
    public bool isSell
    {
        get;
        private set;
    }

    public ShopSecretData(
        long _startTick, long _endTick,
        uint _id, byte _type, bool _isSell)
    {
        startTick = _startTick;
        endTick = _endTick;
        id = _id;
        type = _type;
        isSell = _isSell;
    }
}

public class NetComponent_ReqShopSecret : EventComponent
{
    public delegate void _RecvData(List<ShopSecretData> datas);
    /// <summary>
    /// Set before running; it is called at most once per reply and then cleared, so it must be
    /// assigned again before Refresh.
    /// </summary>
    public _RecvData OnRecvData;

    public NetComponent_ReqShopSecret()
        : base()
    { }

    protected override void OnComponent()
    {
        base.OnComponent();

        // Registered here rather than in the constructor, so each run adds the handler that
        // RecvSecretList later removes.
        m_PacketListner.AddPacketProc(PacketType.SC_ANS_SECRETUPDATE, RecvSecretList);

        Packet pac = new Packet();
        pac.Type = 426;
        pac.Write(NetworkManager.Network_Key);
        pac.Send();
    }

    void RecvSecretList(Packet _pac)
    {
        m_PacketListner.RemovePacketProc(PacketType.SC_ANS_SECRETUPDATE, RecvSecretList);

        // Without a callback the reply is not parsed, but the handler is still removed and the
        // component is still disposed.
        if (OnRecvData != null)
        {
            var datas = new List<ShopSecretData>();

            var count = _pac.ReadAsUInt16();
            for (int i = 0; i < count; ++i)
            {
                // Entry layout: start ticks, end ticks, type byte, ID, then a sell byte where only
                // 1 means on sale; the constructor takes ID before type.
                var startTick = _pac.ReadAsDateTimeTicks();
                var endTick = _pac.ReadAsDateTimeTicks();
                var type = _pac.ReadAsUInt08();
                var id = _pac.ReadAsUInt32();
                var isSell = _pac.ReadAsUInt08() == 1;
                datas.Add(new ShopSecretData(startTick, endTick, id, type, isSell));
            }

            OnRecvData(datas);

            OnRecvData = null;
        }

        Dispose();
    }

    /// <summary>
    /// Sends the request again through OnComponent, which also registers the reply handler again.
    /// </summary>
    public void Refresh()
    {
        OnComponent();
    }
}
