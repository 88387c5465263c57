/// <summary>
/// Hears the survival-quiz event news the server sends (SC_ANS_EVENT): keeps it in PlayerInfo and
/// raises EventHub.QuizEventInfo, also for news PlayerInfo already holds: a lobby loaded again starts with none.
/// </summary>
public class NetComponent_RecvQuizEventInfo : EventComponent_OneWay
{
	public NetComponent_RecvQuizEventInfo()
	{
		m_PacketListner.AddPacketProc(PacketType.SC_ANS_EVENT, RecvEventInfo);
	}

	void RecvEventInfo(Packet _pac)
	{
		QuizEventInfo info = new QuizEventInfo();
		info.State = (EventRoomState)_pac.ReadAsUInt08();
		info.Day = _pac.ReadAsUInt08();
		info.EventTime = TimeManager.ConvertDateTime(_pac.ReadAsString(60));
		info.Minutes = _pac.ReadAsInt32();
		info.NowUser = _pac.ReadAsUInt32();
		info.RewardType = (eItemType)_pac.ReadAsUInt08();
		info.TotalReward = _pac.ReadAsUInt32();
		info.Prize = _pac.ReadAsUInt32();

		PlayerInfo.Inst.QuizEventInfo = info;
		EventHub.QuizEventInfo(info);
	}
}
