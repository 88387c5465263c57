/// <summary>
/// Notices the users of a waiting room pass to each other through the server
/// (CS_REQ_NOTIFYROOM / SC_BROADCAST_NOTIFYROOM, a sub-type byte first): connection strength,
/// titles, room messages and the ranking-room timer. What comes back goes to EventHub.
/// </summary>
public class NetComponent_WaitingRoomNotify : EventComponent_OneWay
{
	const byte STRENGTH = 1;
	const byte REQ_STRENGTH = 2;
	const byte TITLE = 3;
	const byte MESSAGE = 4;
	const byte REQ_RANKING_TIME = 5;
	const byte RANKING_TIME = 6;

	public NetComponent_WaitingRoomNotify()
	{
		m_PacketListner.AddPacketProc(PacketType.SC_BROADCAST_NOTIFYROOM, RecvNotify);
	}

	public void SendStrength(int _slotNumber, int _strength)
	{
		Packet pac = Begin(STRENGTH);
		pac.Write((byte)_slotNumber);
		pac.Write(_strength);
		pac.Send();
	}

	/// <summary>
	/// Asks the others of the room for their connection strength.
	/// </summary>
	public void ReqStrength()
	{
		Begin(REQ_STRENGTH).Send();
	}

	public void SendChangeTitle(uint _uid, int _title1, int _title2, int _title3)
	{
		Packet pac = Begin(TITLE);
		pac.Write(_uid);
		pac.Write(_title1);
		pac.Write(_title2);
		pac.Write(_title3);
		pac.Send();
	}

	/// <summary>
	/// A room message, to one user (by name) or, with no name, to all.
	/// </summary>
	public void SendWaitingRoomMessage(string _message, string _targetUser)
	{
		Packet pac = Begin(MESSAGE);
		pac.Write(_targetUser ?? string.Empty, 60);
		pac.Write((ushort)_message.Length);
		pac.Write(_message);
		pac.Send();
	}

	/// <summary>
	/// Asks the others of the room for the ranking-room timer.
	/// </summary>
	public void RequestRankingRoomTime()
	{
		Begin(REQ_RANKING_TIME).Send();
	}

	public void SendRankingRoomTime(uint[] _uidArray, uint _times)
	{
		Packet pac = Begin(RANKING_TIME);
		pac.Write((byte)_uidArray.Length);
		for (int i = 0; i < _uidArray.Length; i++)
			pac.Write(_uidArray[i]);
		pac.Write(_times);
		pac.Send();
	}

	Packet Begin(byte _type)
	{
		OnComponent();

		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = (ushort)PacketType.CS_REQ_NOTIFYROOM;
		pac.Write(NetworkManager.Network_Key);
		pac.Write(_type);
		return pac;
	}

	void RecvNotify(Packet _pac)
	{
		byte type = _pac.ReadAsUInt08();
		uint sender = _pac.ReadAsUInt32();
		switch (type)
		{
			case STRENGTH:
				{
					int slot = _pac.ReadAsUInt08();
					int strength = _pac.ReadAsInt32();
					EventHub.RoomNotifyNetStrength(slot, strength);
				}
				break;
			case REQ_STRENGTH:
				EventHub.RoomReqAnsStrength();
				break;
			case TITLE:
				{
					uint uid = _pac.ReadAsUInt32();
					int title1 = _pac.ReadAsInt32();
					int title2 = _pac.ReadAsInt32();
					int title3 = _pac.ReadAsInt32();
					EventHub.ChangeTitle(uid, title1, title2, title3);
				}
				break;
			case MESSAGE:
				{
					_pac.ReadAsString(60);
					int length = _pac.ReadAsUInt16();
					EventHub.RecvWaitingRoomMessage(_pac.ReadAsString(length * 2));
				}
				break;
			case REQ_RANKING_TIME:
				EventHub.StockRequestRankingRoomTime(sender);
				break;
			case RANKING_TIME:
				{
					int count = _pac.ReadAsUInt08();
					uint[] uids = new uint[count];
					for (int i = 0; i < count; i++)
						uids[i] = _pac.ReadAsUInt32();
					uint times = _pac.ReadAsUInt32();
					EventHub.ChangeRankingRoomTime(uids, times);
				}
				break;
		}
		Next();
	}
}
