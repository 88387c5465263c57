/// <summary>
/// The slots of a waiting room: the master closes (1), opens (2) or empties by kicking (3) a
/// player or watcher slot (CS_REQ_SLOT), and a user sits in (1) or leaves (2) a VIP seat
/// (CS_REQ_VIPSLOT). What the server tells the room goes to EventHub and PlayerInfo.
/// </summary>
public class NetComponent_WaitingRoomSlot : EventComponent_OneWay
{
	const int KICK = 3;

	public NetComponent_WaitingRoomSlot()
	{
		m_PacketListner.AddPacketProc(PacketType.SC_BROADCAST_SLOT, RecvSlot);
		m_PacketListner.AddPacketProc(PacketType.SC_ANS_VIPSLOT, RecvVIPSlot);
	}

	/// <summary>
	/// _slotKind 1 is a player slot, 2 a watcher slot.
	/// </summary>
	public void Req(int _type, int _slotNumber, int _slotKind)
	{
		OnComponent();

		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = (ushort)PacketType.CS_REQ_SLOT;
		pac.Write(NetworkManager.Network_Key);
		pac.Write((byte)_type);
		pac.Write((byte)_slotNumber);
		pac.Write((byte)_slotKind);
		pac.Send();
	}

	public void Req_VIP(byte _type, byte _slot)
	{
		OnComponent();

		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = (ushort)PacketType.CS_REQ_VIPSLOT;
		pac.Write(NetworkManager.Network_Key);
		pac.Write(_type);
		pac.Write(_slot);
		pac.Send();
	}

	void RecvSlot(Packet _pac)
	{
		int type = _pac.ReadAsUInt08();
		int slotNumber = _pac.ReadAsUInt08();
		ENTER_TYPE enterType = _pac.ReadAsUInt08() == 2 ? ENTER_TYPE.OBSERVER : ENTER_TYPE.PLAYER;

		if (type == KICK)
			PlayerInfo.Inst.Banished(slotNumber, enterType);
		else
			EventHub.ChangeSlot(type, slotNumber, enterType);
		Next();
	}

	void RecvVIPSlot(Packet _pac)
	{
		byte type = _pac.ReadAsUInt08();
		byte slot = _pac.ReadAsUInt08();
		uint uid = _pac.ReadAsUInt32();
		EventHub.ChangeVIPSlot(type, slot, uid);
		Next();
	}
}
