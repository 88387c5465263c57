/// <summary>
/// Raises the count of a quest the player is doing (its slot) by some steps. Success when the
/// server has counted them; EventHub.AddQuestCount tells who shows quests.
/// </summary>
public class NetComponent_QuestCount : EventComponent_SuccessOrFailure
{
	int m_ID;
	int m_SlotID;
	int m_Count;

	public NetComponent_QuestCount()
	{
		m_ExistPacket = true;
		m_PacketListner.AddPacketProc(PacketType.SC_ANS_QUEST, RecvCount);
	}

	public void Count(int _id, int _slotID, int _count)
	{
		m_ID = _id;
		m_SlotID = _slotID;
		m_Count = _count;
	}

	protected override void OnComponent()
	{
		base.OnComponent();

		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = (ushort)PacketType.CS_REQ_QUEST;
		pac.Write(NetworkManager.Network_Key);
		pac.Write((byte)PROTOCOL_MISSION.CS_COUNT_MISSION);
		pac.Write(m_SlotID);
		pac.Write(m_ID);
		pac.Write(m_Count);
		pac.Send();
	}

	void RecvCount(Packet _pac)
	{
		// The quest answer also carries hand-ins, which are someone else's.
		if (_pac.ReadAsUInt08() != (byte)PROTOCOL_MISSION.SC_COUNT_MISSION || Complete)
			return;

		int result = _pac.ReadAsUInt08();
		if (result == 1)
		{
			EventHub.AddQuestCount(m_ID, m_SlotID, m_Count);
			Success();
		}
		else
		{
			Failure(result);
		}
	}
}
