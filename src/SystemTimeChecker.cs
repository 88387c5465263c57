/*
 * Measures elapsed local clock time from the DateTime.Now value stored by TimerStart; calling
 * GetDeltaTime before TimerStart measures from DateTime.MinValue.
 */
using System;

public class SystemTimeChecker : Singleton<SystemTimeChecker>
{
	private DateTime oldTime;

	public void TimerStart()
	{
		oldTime = DateTime.Now;
	}

	// OS시간으로 부터 경과한  TimeSpan 값 반환
	public TimeSpan GetDeltaTime()
	{
		TimeSpan checkTime = DateTime.Now - oldTime;
		return checkTime;
	}

	public void Endtimer()
	{
		UnityEngine.Object.Destroy(this);
	}
}
