/// <summary>
/// Creates a room with the player as its master; on success the player is in it (Server keeps
/// its number, name and password).
/// </summary>
public class NetComponent_CreateRoom : EventComponent_SuccessOrFailure
{
	string m_RoomName = string.Empty;
	string m_Password = string.Empty;
	GAMEMODE m_Mode;

	public NetComponent_CreateRoom()
	{
		m_ExistPacket = true;
		m_PacketListner.AddPacketProc(PacketType.SC_ANS_CREATEROOM, RecvCreateRoom);
	}

	public void SetRoom(string _name, string _password, GAMEMODE _mode)
	{
		// A null name or password becomes empty. Call this before the component runs, since
		// OnComponent sends what is stored here.
		m_RoomName = _name ?? string.Empty;
		m_Password = _password ?? string.Empty;
		m_Mode = _mode;
	}

	protected override void OnComponent()
	{
		base.OnComponent();
		NetLoading.Inst.StartLoading();

		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = (ushort)PacketType.CS_REQ_CREATEROOM;
		pac.Write(NetworkManager.Network_Key);
		// The name and password are written into fixed 60-byte and 20-byte fields.
		pac.Write(m_RoomName, 60);
		pac.Write(m_Password, 20);
		pac.Write((uint)m_Mode);
		pac.Send();
	}

	void RecvCreateRoom(Packet _pac)
	{
		// Answers that arrive after completion are ignored.
		if (Complete)
			return;

		byte result = _pac.ReadAsUInt08();
		// The room number is always read, and the loading indicator ends on both the success and
		// failure paths.
		int roomNum = (int)_pac.ReadAsUInt32();
		NetLoading.Inst.EndLoading();

		if (result != 1)
		{
			Failure(result);
			return;
		}

		Server.Inst.m_RoomNum = roomNum;
		// Server keeps the name and password as they were sent; the answer does not echo them.
		Server.Inst.m_RoomName = m_RoomName;
		Server.Inst.m_RoomPassword = m_Password;
		PlayerInfo.Inst.EnterType = ENTER_TYPE.PLAYER;
		PlayerInfo.Inst.m_isEnterRoom = true;
		Success();
	}
}
