/// <summary>
/// Asks the gender of a player by nickname, before a crafted item is sent as a gift. The answer
/// goes to NextCallbackResult: 1 no such player, 2 male, 3 female.
/// </summary>
public class NetComponent_ReqGender : EventComponent_OneWay
{
	public const byte GENDER_CHECK = 4;

	public NetComponent_ReqGender()
	{
		m_ExistPacket = true;
		m_PacketListner.AddPacketProc(PacketType.SC_ANS_DIYITEM, RecvGender);
	}

	public void ReqGender(string _name)
	{
		OnComponent();

		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = (ushort)PacketType.CS_REQ_DIYITEM;
		pac.Write(NetworkManager.Network_Key);
		pac.Write(GENDER_CHECK);
		pac.Write(_name, 60);
		pac.Send();
	}

	void RecvGender(Packet _pac)
	{
		if (_pac.ReadAsUInt08() != GENDER_CHECK || Complete)
			return;
		Next(_pac.ReadAsUInt08());
	}
}
