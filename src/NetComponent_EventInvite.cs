/// <summary>
/// The friend-invite event: names the player who invited this one. Result 1 succeeds; 2 no such
/// player, 3 oneself, 4 the event already done; each failure shows its message.
/// </summary>
public class NetComponent_EventInvite : EventComponent_SuccessOrFailure
{
	string m_Name = string.Empty;

	public NetComponent_EventInvite()
	{
		m_ExistPacket = true;
		m_PacketListner.AddPacketProc(PacketType.SC_ANS_EVENT_INVITE, RecvInvite);
	}

	public void InviteUser(string _name)
	{
		m_Name = _name ?? string.Empty;
	}

	protected override void OnComponent()
	{
		base.OnComponent();
		NetLoading.Inst.StartLoading();

		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = (ushort)PacketType.CS_REQ_EVENT_INVITE;
		pac.Write(NetworkManager.Network_Key);
		pac.Write(PlayerInfo.Inst.m_UID);
		pac.Write(m_Name, 60);
		pac.Send();
	}

	void RecvInvite(Packet _pac)
	{
		if (Complete)
			return;

		int result = _pac.ReadAsUInt08();
		switch (result)
		{
			case 1:
				Success();
				return;
			case 2:
				UIManager.Inst.Popup_Message(TextEnum.User_Error_NotFind);
				break;
			case 3:
				UIManager.Inst.Popup_Message(TextEnum.Invite_UserError_Personally);
				break;
			case 4:
				UIManager.Inst.Popup_Message(TextEnum.Invite_CompleteEvent);
				break;
			default:
				UIManager.Inst.Popup_Message(TextEnum.UnKnown_Error);
				break;
		}
		Failure(result);
	}
}
