/*
 * Sends the client's measured ping to the server and passes the server's 60-character text reply
 * to EventHub. Latency calls base.OnComponent itself instead of going through an event.
 */
using System;

public class NetComponent_Latency : EventComponent_OneWay
{
	public NetComponent_Latency()
	{
		this.m_PacketListner.AddPacketProc(PacketType.SC_NOTIFY_LATENCY, new PacketListener.PacketProcedure(this.RecvLatency));
	}

	public override void Dispose()
	{
		this.m_PacketListner.RemovePacketProc(PacketType.SC_NOTIFY_LATENCY, new PacketListener.PacketProcedure(this.RecvLatency));
		base.Dispose();
	}

	public void Latency(int _ping)
	{
		base.OnComponent();
		Packet packet = new Packet();
		packet.Refresh();
		packet.Type = 355;
		packet.Write(NetworkManager.Network_Key);
		packet.Write((uint)_ping);
		packet.Send();
	}

	private void RecvLatency(Packet _pac)
	{
		string str = _pac.ReadAsString(60);
		EventHub.NotifyLatency(str);
		// Disposing removes the notify handler, so each instance handles only one reply.
		this.Dispose();
	}
}
