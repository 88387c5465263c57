using UnityEngine;

/// <summary>
/// A day of the attendance window (or its seven-day bonus): shows its check mark once checked in; a tap on a
/// day not checked asks to buy it (AttendanceRewardUI.AdditionalAttendance), the server telling whether it may.
/// </summary>
public class AttendanceSlot_Day : AttendanceSlot
{
	public GameObject m_Check;

	private bool m_IsCheck;

	public override void SetAttendance(bool _isCheck)
	{
		m_IsCheck = _isCheck;
		NGUITools.SetActive(m_Check, _isCheck);
	}

	public override void Attendance()
	{
		SetAttendance(true);
	}

	void OnClick()
	{
		AttendanceRewardUI ui = NGUITools.FindInParents<AttendanceRewardUI>(gameObject);
		int day = System.Array.IndexOf(ui.m_DaySlot, this);
		if (m_IsCheck == false && day >= 0 && day < (int)eAttendanceDay.Bonus)
			ui.AdditionalAttendance((DayOfWeek)day);
	}
}
