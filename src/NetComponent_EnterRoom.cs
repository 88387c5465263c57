/// <summary>
/// Enters a room (room 0 is the lobby). On success the room number is kept in Server; a failure
/// shows its message unless MessageSkip(true), and Result tells which failure it was.
/// </summary>
public class NetComponent_EnterRoom : EventComponent_SuccessOrFailure
{
	int m_RoomNum;
	string m_Password = string.Empty;
	ENTER_TYPE m_Type = ENTER_TYPE.PLAYER;
	bool m_isMessageSkip;
	RESULT m_Result = RESULT.NONE;

	public RESULT Result { get { return m_Result; } }

	public NetComponent_EnterRoom()
	{
		m_ExistPacket = true;
		m_PacketListner.AddPacketProc(PacketType.SC_ANS_ENTERROOM, RecvEnterRoom);
	}

	public void SetRoom(int _roomNum, string _password, ENTER_TYPE _type)
	{
		m_RoomNum = _roomNum;
		m_Password = _password ?? string.Empty;
		m_Type = _type;
	}

	public void MessageSkip(bool _isSkip)
	{
		m_isMessageSkip = _isSkip;
	}

	protected override void OnComponent()
	{
		base.OnComponent();
		m_Result = RESULT.NONE;
		NetLoading.Inst.StartLoading();

		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = (ushort)PacketType.CS_REQ_ENTERROOM;
		pac.Write(NetworkManager.Network_Key);
		pac.Write((uint)m_RoomNum);
		pac.Write(m_Password, 20);
		pac.Write((byte)m_Type);
		pac.Send();
	}

	void RecvEnterRoom(Packet _pac)
	{
		// One answer per request; one that comes with none pending is someone else's.
		if (Complete)
			return;

		m_Result = (RESULT)_pac.ReadAsUInt08();
		int roomNum = (int)_pac.ReadAsUInt32();
		NetLoading.Inst.EndLoading();

		if (m_Result == RESULT.SUCCESS)
		{
			Server.Inst.m_RoomNum = roomNum;
			Server.Inst.m_RoomPassword = m_Password;
			PlayerInfo.Inst.EnterType = m_Type;
			Success();
			return;
		}

		if (!m_isMessageSkip)
			UIManager.Inst.Popup_Message(ErrorText(m_Result));
		Failure((int)m_Result);
	}

	static TextEnum ErrorText(RESULT _result)
	{
		switch (_result)
		{
			case RESULT.ENTER_ROOM_FULL: return TextEnum.EnterRoom_Error_1;
			case RESULT.ENTER_ROOM_HALT: return TextEnum.EnterRoom_Error_2;
			case RESULT.ENTER_ROOM_PASSWORD: return TextEnum.EnterRoom_Error_3;
			case RESULT.ENTER_ROOM_MAX_PLAYER: return TextEnum.EnterRoom_Error_4;
			case RESULT.NOT_PROPER_ENTER_TYPE: return TextEnum.EnterRoom_Error_5;
			case RESULT.SEEING_USER: return TextEnum.EnterRoom_Error_6;
		}
		return TextEnum.Popup_Room_Error_EnterRoom;
	}
}
