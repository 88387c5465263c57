using UnityEngine;

/// <summary>
/// The attendance event: the week's check-ins, today's check-in, buying a missed day and spending
/// stamps. Answers go to the open attendance window (AttendanceRewardUI) and to PlayerInfo.
/// </summary>
public class NetComponent_AttendanceReward : EventComponent_OneWay
{
	const int DayCount = 7;

	eAttendanceType m_Type = eAttendanceType.GetData;
	DayOfWeek m_Day = DayOfWeek.ALL;
	int m_StampCount;

	public NetComponent_AttendanceReward()
	{
		m_ExistPacket = true;
		m_PacketListner.AddPacketProc(PacketType.SC_ANS_EVENT_ATTENDANCE, RecvAttendance);
	}

	public void SetType(int _type, DayOfWeek _day)
	{
		m_Type = (eAttendanceType)_type;
		m_Day = _day;
	}

	public void SetStamp(int _count)
	{
		m_Type = eAttendanceType.UseStamp;
		m_StampCount = _count;
	}

	protected override void OnComponent()
	{
		base.OnComponent();

		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = (ushort)PacketType.CS_REQ_EVENT_ATTENDANCE;
		pac.Write(NetworkManager.Network_Key);
		pac.Write((byte)m_Type);
		if (m_Type == eAttendanceType.UseStamp)
			pac.Write((uint)m_StampCount);
		else
			pac.Write((byte)m_Day);
		pac.Send();
	}

	void RecvAttendance(Packet _pac)
	{
		eAttendanceType type = (eAttendanceType)_pac.ReadAsUInt08();
		byte result = _pac.ReadAsUInt08();
		AttendanceRewardUI ui = Object.FindObjectOfType<AttendanceRewardUI>();

		if (result != 1)
		{
			NetLoading.Inst.EndLoadingImmediately();
			UIManager.Inst.Popup_Message(type == eAttendanceType.UseStamp ? TextEnum.Attendance_Stamp03 : TextEnum.Attendance_Error01);
			Next((int)result);
			return;
		}

		switch (type)
		{
			case eAttendanceType.GetData:
				{
					bool[] info = new bool[DayCount];
					for (int i = 0; i < DayCount; i++)
						info[i] = _pac.ReadAsBoolean();
					PlayerInfo.Inst.Stamp = _pac.ReadAsUInt32();
					if (ui != null)
						ui.SetInfo(info);
				}
				break;
			case eAttendanceType.Success:
			case eAttendanceType.BuyOtherDay:
				{
					DayOfWeek day = (DayOfWeek)_pac.ReadAsUInt08();
					// The day's reward, and a bought day's price, change the purse, so it is fetched again.
					ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO, true);
					if (ui != null)
						ui.SuccessAttendance(day);
				}
				break;
			case eAttendanceType.UseStamp:
				PlayerInfo.Inst.Stamp = _pac.ReadAsUInt32();
				break;
		}
		Next((int)result);
	}
}
