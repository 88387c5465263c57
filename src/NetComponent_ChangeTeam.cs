/// <summary>
/// Asks for a team in the waiting room; the server tells every user of the room who moved to
/// which team (SC_NOTIFY_TEAM) and the waiting room follows.
/// </summary>
public class NetComponent_ChangeTeam : EventComponent_OneWay
{
	public NetComponent_ChangeTeam()
	{
		m_PacketListner.AddPacketProc(PacketType.SC_NOTIFY_TEAM, RecvTeam);
	}

	public void ChangeTeam(TEAM _team)
	{
		OnComponent();

		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = (ushort)PacketType.CS_REQ_TEAM;
		pac.Write(NetworkManager.Network_Key);
		pac.Write((byte)_team);
		pac.Send();
	}

	void RecvTeam(Packet _pac)
	{
		uint uid = _pac.ReadAsUInt32();
		TEAM team = (TEAM)_pac.ReadAsUInt08();
		if (Waitingroom_State.Inst != null)
			Waitingroom_State.Inst.NotifyChangeTeam(team, uid);
		Next();
	}
}
