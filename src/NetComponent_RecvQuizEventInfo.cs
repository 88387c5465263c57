/// <summary>
/// Hears the survival-quiz event news the server sends (SC_ANS_EVENT): keeps it in PlayerInfo and
/// raises EventHub.QuizEventInfo once for each piece of news, however many of these listen.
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

		if (Same(PlayerInfo.Inst.QuizEventInfo, info))
			return;

		PlayerInfo.Inst.QuizEventInfo = info;
		EventHub.QuizEventInfo(info);
	}

	static bool Same(QuizEventInfo _a, QuizEventInfo _b)
	{
		return _a != null && _a.State == _b.State && _a.Day == _b.Day && _a.EventTime == _b.EventTime
			&& _a.Minutes == _b.Minutes && _a.NowUser == _b.NowUser && _a.RewardType == _b.RewardType
			&& _a.TotalReward == _b.TotalReward && _a.Prize == _b.Prize;
	}
}
