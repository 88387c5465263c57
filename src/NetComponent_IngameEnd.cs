/*
 * Tells the server the game has ended by sending packet type 323 with the network key, and handles
 * its stop and quit notices. RecvStop forwards a time value to EventHub. RecvQuit ends play and
 * shows the shout popup outside QUIZ_SURVIVAL, then calls Next.
 */
using System;

public class NetComponent_IngameEnd : EventComponent_OneWay
{
	public NetComponent_IngameEnd()
	{
		this.m_PacketListner.AddPacketProc(PacketType.SC_NOTIFY_STOP, new PacketListener.PacketProcedure(this.RecvStop));
		this.m_PacketListner.AddPacketProc(PacketType.SC_NOTIFY_QUIT, new PacketListener.PacketProcedure(this.RecvQuit));
	}

	public override void Dispose()
	{
		this.m_PacketListner.RemovePacketProc(PacketType.SC_NOTIFY_STOP, new PacketListener.PacketProcedure(this.RecvStop));
		this.m_PacketListner.RemovePacketProc(PacketType.SC_NOTIFY_QUIT, new PacketListener.PacketProcedure(this.RecvQuit));
		base.Dispose();
	}

	protected override void OnComponent()
	{
		base.OnComponent();
		Packet packet = new Packet();
		packet.Refresh();
		packet.Type = 323;
		packet.Write(NetworkManager.Network_Key);
		packet.Send();
	}

	public void Stop()
	{
		SceneManager.Inst.IsEndIngame = true;
		// IsEndIngame is set even for observers, who return without sending except in
		// QUIZ_SURVIVAL.
		if (PlayerInfo.Inst.IsObserver && SceneManager.NowScene != SCENE.QUIZ_SURVIVAL)
		{
			return;
		}
		this.OnComponent();
	}

	private void RecvStop(Packet _pac)
	{
		uint time = _pac.ReadAsUInt32();
		EventHub.RecvStop(time);
	}

	private void RecvQuit(Packet _pac)
	{
		UIManager.IngamePlaying = false;
		EventHub.RecvIngameQuit();
		if (SceneManager.NowScene != SCENE.QUIZ_SURVIVAL)
		{
			EventHub.ShowShoutPopup();
		}
		this.Next();
	}
}
