/// <summary>
/// Ready and start of a room's game: the player's ready state, the master's start (Go), and what
/// the server tells the room (who is ready, whether the start was taken, the game starting),
/// raised through EventHub.
/// </summary>
public class NetComponent_Ready : EventComponent_OneWay
{
	public NetComponent_Ready()
	{
		m_PacketListner.AddPacketProc(PacketType.SC_NOTIFY_READY, RecvReady);
		m_PacketListner.AddPacketProc(PacketType.SC_ANS_GO, RecvGo);
		m_PacketListner.AddPacketProc(PacketType.SC_NOTIFY_START, RecvStart);
	}

	public void Ready(bool _isReady)
	{
		OnComponent();

		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = (ushort)PacketType.CS_REQ_READY;
		pac.Write(NetworkManager.Network_Key);
		pac.Write(_isReady);
		pac.Send();
	}

	/// <summary>
	/// The room master starts the game.
	/// </summary>
	public void Go()
	{
		OnComponent();

		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = (ushort)PacketType.CS_REQ_GO;
		pac.Write(NetworkManager.Network_Key);
		pac.Send();
	}

	void RecvReady(Packet _pac)
	{
		uint uid = _pac.ReadAsUInt32();
		bool isReady = _pac.ReadAsBoolean();
		EventHub.Ready(uid, isReady);
	}

	/// <summary>
	/// The start was refused (not everyone ready) or taken; a taken start is followed by the start
	/// notice to everyone in the room.
	/// </summary>
	void RecvGo(Packet _pac)
	{
		bool isSuccess = _pac.ReadAsUInt08() == 1;
		EventHub.Go(isSuccess);
		Next(isSuccess ? 1 : 0);
	}

	void RecvStart(Packet _pac)
	{
		EventHub.GameStart();
	}
}
