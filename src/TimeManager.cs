using System;
using System.Globalization;

/// <summary>
/// The game's clock: the local clock moved by the difference to the server's time, which
/// ReloadTime fetches (NetComponent_GetServerTime, corrected by half the round trip). Times on the
/// wire and in tables are strings like "2026/12/13-14:30:00:000".
/// </summary>
public class TimeManager
{
	public const string TimeFormat = "yyyy/MM/dd-HH:mm:ss:fff";

	private static readonly string[] Formats = new string[]
	{
		TimeFormat, "yyyy/MM/dd-HH:mm:ss", "yyyy-MM-dd HH:mm:ss.fff", "yyyy-MM-dd HH:mm:ss",
		"yyyy/MM/dd HH:mm:ss", "yyyy-MM-dd", "yyyy/MM/dd", "yyyyMMddHHmmss"
	};

	private static TimeManager m_instance = null;
	public static TimeManager Inst
	{
		get
		{
			if (m_instance == null)
				m_instance = new TimeManager();
			return m_instance;
		}
	}

	// Server time minus local time.
	private static TimeSpan m_Revise = TimeSpan.Zero;
	private static NetComponent_GetServerTime m_Net = null;

	public static bool NowLoading { get; private set; }

	/// <summary>
	/// Asks the server for its time; NowLoading holds until the answer has moved the clock.
	/// </summary>
	public static void ReloadTime()
	{
		if (m_Net == null)
		{
			m_Net = new NetComponent_GetServerTime();
			m_Net.OnServerTime = RecvServerTime;
		}
		NowLoading = true;
		m_Net.OnEvent();
	}

	/// <summary>
	/// Entering a waiting room sets the clock again, since the in-room start times come from the
	/// server's clock.
	/// </summary>
	public void Waitingroom()
	{
		ReloadTime();
	}

	private static void RecvServerTime(int _year, int _month, int _day, int _hour, int _minute, int _second, int _millisecond, long _revise)
	{
		try
		{
			DateTime server = new DateTime(_year, _month, _day, _hour, _minute, _second, _millisecond).AddTicks(_revise);
			m_Revise = server - DateTime.Now;
		}
		catch (ArgumentOutOfRangeException)
		{
			// A time that is no date leaves the clock as it was.
		}
		NowLoading = false;
	}

	public static DateTime GetDateTime()
	{
		return DateTime.Now + m_Revise;
	}

	public static long GetTick()
	{
		return GetDateTime().Ticks;
	}

	/// <summary>
	/// Seconds from the given tick (of GetTick) until now.
	/// </summary>
	public static float GetCalculationSecond(long _tick)
	{
		return (float)((GetTick() - _tick) / (double)TimeSpan.TicksPerSecond);
	}

	public static int GetDay()
	{
		return GetDateTime().Day;
	}

	public static DayOfWeek GetDayOfWeek()
	{
		return (DayOfWeek)(int)GetDateTime().DayOfWeek;
	}

	public static DateTime ConvertDateTime(string _time)
	{
		DateTime result;
		if (string.IsNullOrEmpty(_time))
			return DateTime.MinValue;
		_time = _time.Trim();
		if (DateTime.TryParseExact(_time, Formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
			return result;
		if (DateTime.TryParse(_time, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
			return result;
		return DateTime.MinValue;
	}

	/// <summary>
	/// True while the given time is still ahead (moved by _addSecond seconds).
	/// </summary>
	public static bool Compare(string _time, float _addSecond = 0f)
	{
		return GetDateTime() < ConvertDateTime(_time).AddSeconds(_addSecond);
	}

	/// <summary>
	/// Seconds since the given time (moved by _addSecond); negative while it is still ahead.
	/// </summary>
	public static float CorrectPlayTime(string _time, float _addSecond = 0f)
	{
		return CorrectPlayTime(ConvertDateTime(_time), _addSecond);
	}

	public static float CorrectPlayTime(DateTime _time, float _addSecond = 0f)
	{
		return (float)(GetDateTime() - _time.AddSeconds(_addSecond)).TotalSeconds;
	}

	/// <summary>
	/// Time left until the given time.
	/// </summary>
	public static TimeSpan Expiration(string _time)
	{
		return ConvertDateTime(_time) - GetDateTime();
	}

	public static string Expiration_Str(string _time)
	{
		return Expiration_Str(Expiration(_time));
	}

	/// <summary>
	/// The largest unit left: days, hours or minutes, then under a minute, then over.
	/// </summary>
	public static string Expiration_Str(TimeSpan _span)
	{
		if (_span.Days > 0)
			return string.Format(TextManager.Inst.GetText(_span.Days != 1 ? TextEnum.Expiration_Days : TextEnum.Expiration_Day), _span.Days);
		if (_span.Hours > 0)
			return string.Format(TextManager.Inst.GetText(_span.Hours != 1 ? TextEnum.Expiration_Hours : TextEnum.Expiration_Hour), _span.Hours);
		if (_span.Minutes > 0)
			return string.Format(TextManager.Inst.GetText(_span.Minutes != 1 ? TextEnum.Expiration_Minutes : TextEnum.Expiration_Minute), _span.Minutes);
		if (_span.Seconds > 0)
			return TextManager.Inst.GetText(TextEnum.Expiration_UnderMinute);
		return TextManager.Inst.GetText(TextEnum.Expiration_Over);
	}

	/// <summary>
	/// Whether the hour now lies in [_startHour, _endHour); a window may run past midnight.
	/// </summary>
	public static bool IsTime(uint _startHour, uint _endHour)
	{
		uint hour = (uint)GetDateTime().Hour;
		if (_startHour < _endHour)
			return hour >= _startHour && hour < _endHour;
		return hour >= _startHour || hour < _endHour;
	}
}
