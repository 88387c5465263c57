/*
 * Runs a weekly attendance reward window. It hides its panel, requests attendance data and fills
 * each day slot from the reward table, then shows the panel once the server's check-in flags
 * arrive in SetInfo(bool[]). If today is unchecked, it checks in automatically, and
 * SuccessAttendance marks each checked day and checks the bonus slot at seven days. Buying a
 * missed day and spending stamps both go through the shared yes/no popup event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AttendanceRewardUI : MonoBehaviour
{
    /// <summary>
    /// Indexed both by DayOfWeek cast to int and by eAttendanceDay.Bonus, so the array must hold a
    /// slot at each of those positions.
    /// </summary>
    public AttendanceSlot[] m_DaySlot;
	public GameObject m_Focus;
	public UILabel m_StampLabel;

	private NetComponent_AttendanceReward	m_Net;
	private Dictionary<DayOfWeek, AttendanceInfo>	m_Info;
	private DayOfWeek TempDayOfWeek;
	/// <summary>
	/// Number of checked days; reaching exactly 7 marks the bonus slot.
	/// </summary>
	private int m_AttendanceCount;

	public GameObject m_Help;
	private int m_UseStampCount;
	/// <summary>
	/// Set while UseStampSquence is subscribed, so OnDestroy can detach it if the window closes
	/// before the popup is answered.
	/// </summary>
	private bool m_isYesEventHub;

	void Awake()
	{
		NetLoading.Inst.StartLoading();
		m_Info = BinaryDataReader.AttandanceList;
		m_Net = new NetComponent_AttendanceReward();

		// Kept invisible until the server's attendance flags arrive in SetInfo(bool[]), which sets
		// alpha back to 1.
		GetComponent<UIPanel>().alpha = 0f;

		ReqAttendanceData();
		EventHub.Inst.OnReconnect += Close;
		EventHub.Inst.OnChangeStamp += SetStamp;

		OffHelp();
	}

	void Start()
	{
		SetInfo();
	}

	void OnDestroy()
	{
		EventHub.Inst.OnReconnect -= Close;
		EventHub.Inst.OnChangeStamp -= SetStamp;
		m_Net.Dispose();

		if(m_isYesEventHub)
        {
			m_isYesEventHub = false;
			EventHub.Inst.OnYesOrNoSquence -= UseStampSquence;
		}
	}

	// Network Method

	void ReqAttendanceData()
	{
		m_Net.SetType((int)eAttendanceType.GetData, DayOfWeek.ALL);
		m_Net.OnEvent();
	}

	// ----------------------------------

	// UI Method

	void SetInfo()
	{
		var iter = m_Info.Values.GetEnumerator();
		while(iter.MoveNext())
		{
			m_DaySlot[(int)iter.Current.DayOfWeek].SetInfo(iter.Current);
		}

		PlayerPrefs.SetInt(PlayerInfo.Inst.m_UID + "AttendanceDay", TimeManager.GetDay());
		SetStamp();
	}

	public void SetInfo(bool[] _AttendanceInfo)
	{
		m_AttendanceCount = 0;

		GetComponent<UIPanel>().alpha = 1f;

		//출석 정보 셋팅
		for (int i = 0; i < _AttendanceInfo.Length; i++)
		{
			m_DaySlot[i].SetAttendance(_AttendanceInfo[i]);

			if (_AttendanceInfo[i] == true)
				++m_AttendanceCount;
		}

		//현재날짜의 출석을 하지 않았을 경우
		if (_AttendanceInfo[(int)TimeManager.GetDayOfWeek()] == false)
		{
			m_Focus.transform.position = m_DaySlot[(int)TimeManager.GetDayOfWeek()].transform.position;
            StartCoroutine(ActiveAttendance());
		}
        else
        {
            NGUITools.SetActive(m_Focus, false);
        }

		// Example: flags with all seven days true give a count of 7 and a checked bonus slot; six
		// true days leave it unchecked.
		if(m_AttendanceCount == 7)
        {
			m_DaySlot[(int)eAttendanceDay.Bonus].SetAttendance(true);
		}
        else
        {
			m_DaySlot[(int)eAttendanceDay.Bonus].SetAttendance(false);
		}

		NetLoading.Inst.EndLoadingImmediately();
	}

    IEnumerator ActiveAttendance()
    {
        // Waits for any scene load to finish and then half a second more before the check-in
        // request is sent.
        while(SceneManager.Inst.Loading)
            yield return null;
      
        yield return new WaitForSeconds(0.5f);
        Attendance();
    }

	public void Attendance()
	{
		m_Net.SetType((int)eAttendanceType.Success, TimeManager.GetDayOfWeek());
		m_Net.OnEvent();
	}

	public void AdditionalAttendance(DayOfWeek _day)
	{
		TempDayOfWeek = _day;
		// The handler is added before the popup opens and removes itself on the first answer, so
		// each call handles one reply.
		EventHub.Inst.OnYesOrNoSquence += HandleOnYesOrNoSquence;
		
		if(m_Info[_day].PriceType == PRICE_TYPE.GAMEMONEY)
		{
			UIManager.Inst.Popup_YesOrNo(TextEnum.Attendance_Additional_Beat, m_Info[_day].Price.ToString());
		}
		else if(m_Info[_day].PriceType == PRICE_TYPE.CASH)
		{
			UIManager.Inst.Popup_YesOrNo(TextEnum.Attendance_Additional_Cash, m_Info[_day].Price.ToString());
		}
	}

	void HandleOnYesOrNoSquence (bool _isYes)
	{
		EventHub.Inst.OnYesOrNoSquence -= HandleOnYesOrNoSquence;
		
		if(_isYes == true)
		{
			m_Net.SetType((int)eAttendanceType.BuyOtherDay, TempDayOfWeek);
			m_Net.OnEvent();
		}
	}

	public void SuccessAttendance(DayOfWeek _day)
	{
		m_DaySlot[(int)_day].Attendance();

		// Example: with six days already checked, a bought seventh day brings the count to 7 and
		// checks the bonus slot as well.
		++m_AttendanceCount;

		if(_day == TimeManager.GetDayOfWeek() && m_Focus.activeSelf == true)
		{
			NGUITools.SetActive(m_Focus, false);
		}

		if(m_AttendanceCount == 7)
		{
			m_DaySlot[(int)eAttendanceDay.Bonus].Attendance();
		}
	}

	public void Close()
	{
		UIManager.Inst.Remove(UITYPE.ATTENDANCE_REWORD);
	}

	public void UseStamp(int _count)
	{
		// Refuses and shows a message when the player holds fewer stamps than asked; nothing is
		// subscribed in that case.
		if(PlayerInfo.Inst.Stamp < _count)
		{
			UIManager.Inst.Popup_Message(TextEnum.Attendance_Stamp02);
			return;
		}

		m_UseStampCount = _count;
		UIManager.Inst.Popup_YesOrNo(TextEnum.Attendance_Stamp01, _count.ToString());

		EventHub.Inst.OnYesOrNoSquence += UseStampSquence;
		m_isYesEventHub = true;
	}

	void UseStampSquence (bool _isYes)
	{
		EventHub.Inst.OnYesOrNoSquence -= UseStampSquence;
		m_isYesEventHub = false;

		if(_isYes == true)
		{
			m_Net.SetStamp(m_UseStampCount);
			m_Net.OnEvent();
		}
	}

	public void OnHelp()
    {
		m_Help.SetActive(true);
	}

	public void OffHelp()
    {
		m_Help.SetActive(false);
	}

	void SetStamp()
	{
		m_StampLabel.text = PlayerInfo.Inst.Stamp.ToString();
	}

	void SetStamp(uint _stampCount)
	{
		m_StampLabel.text = _stampCount.ToString();
	}

}
