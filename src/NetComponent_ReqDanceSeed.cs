/// <summary>
/// The seed every player of a game shares: each player asks with one (CS_REQ_DANCESEED), the server
/// answers with the master's (SC_NOTIFY_DANCESEED), and callback gets it.
/// </summary>
public class NetComponent_ReqDanceSeed : EventComponent_OneWay
{
	public delegate void _Callback(int _seed);
	public _Callback callback;

	public bool m_isSeed = false;

	public NetComponent_ReqDanceSeed()
	{
		m_PacketListner.AddPacketProc(PacketType.SC_NOTIFY_DANCESEED, RecvSeed);
	}

	public void SendSeed(int _seed)
	{
		OnComponent();

		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = (ushort)PacketType.CS_REQ_DANCESEED;
		pac.Write(NetworkManager.Network_Key);
		pac.Write(_seed);
		pac.Send();
	}

	void RecvSeed(Packet _pac)
	{
		int seed = _pac.ReadAsInt32();
		m_isSeed = true;
		if (callback != null)
			callback(seed);
		Next();
	}
}
