using System;

/// <summary>
/// The quiz survival event as the server announces it: its state, the day of the event, when it
/// starts, minutes left to enter, how many users are in, and the reward (kind, total, the prize).
/// </summary>
public class QuizEventInfo
{
	public EventRoomState State;
	public int Day;
	public DateTime EventTime;
	public int Minutes;
	public uint NowUser;
	public eItemType RewardType;
	public uint TotalReward;
	public uint Prize;
}
