/// <summary>
/// Turns the room-list news on or off: once on, the server sends every room of the lobby and then
/// each change as SC_NOTIFY_ROOMLIST (NetComponent_NotifyRoomList).
/// </summary>
public class NetComponent_ReqRoomList : EventComponent_SuccessOrFailure
{
	bool m_isSubscription;

	public NetComponent_ReqRoomList()
	{
		m_ExistPacket = true;
		m_PacketListner.AddPacketProc(PacketType.SC_ANS_ROOMLIST, RecvRoomList);
	}

	public void Subscription(bool _isSub)
	{
		m_isSubscription = _isSub;
	}

	protected override void OnComponent()
	{
		base.OnComponent();

		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = (ushort)PacketType.CS_REQ_ROOMLIST;
		pac.Write(NetworkManager.Network_Key);
		pac.Write(m_isSubscription);
		pac.Send();
	}

	void RecvRoomList(Packet _pac)
	{
		int result = _pac.ReadAsUInt08();
		if (result == 1)
			Success();
		else
			Failure(result);
	}
}
