/*
 * Shows a minutes-and-seconds countdown for ranking match rooms and raises IsTimeOver when it
 * reaches zero. The remaining seconds live in m_times. The countdown decrements it, and the
 * EventHub handlers either report it to others or overwrite it with a time sent for this player.
 */
using UnityEngine;
using System.Collections;

public class RoomTimeWatchUI : MonoBehaviour
{
    public UIWidget TimeWatchWidget;
    public UISprite MinutesSprite;
    public UISprite TenthDigitSprite;
    public UISprite UnitsDigitSprite;

    [HideInInspector] public bool IsTimeOver = false;
    private System.DateTime m_startTime;

    private string[] m_numberList = new string[]
    {
        "loading_main_num0", "loading_main_num1", "loading_main_num2", "loading_main_num3", "loading_main_num4",
        "loading_main_num5", "loading_main_num6", "loading_main_num7", "loading_main_num8", "loading_main_num9",
    };

    private uint m_times = 300;

    private void Awake()
    {
        EventHub.Inst.OnReceiveRequestRankingRoomTime += ReceiveRequestRankingRoomTime;
        EventHub.Inst.OnChangeRankingRoomTime += ChangeRankingRoomTime;
    }

    private void OnDestroy()
    {
        EventHub.Inst.OnReceiveRequestRankingRoomTime -= ReceiveRequestRankingRoomTime;
        EventHub.Inst.OnChangeRankingRoomTime -= ChangeRankingRoomTime;
    }

    public void DisableTimeWatch()
    {
        TimeWatchWidget.alpha = 0;
    }

    public void RunTimeWatch()
    {
        // Players not marked live count down from 60 seconds; everyone else uses the current
        // m_times, which is 300 unless changed.
        if (!PlayerInfo.Inst.m_isLive)
        {
            m_times = 60;
        }

        StartCoroutine(IRunTimeWatch());
    }

    private IEnumerator IRunTimeWatch()
    {
        m_startTime = System.DateTime.Now;

        while (m_times > 0)
        {
            System.DateTime targetTime = m_startTime.AddSeconds(1);

            while (System.DateTime.Now < targetTime)
            {
                yield return null;
            }

            // Advancing by exactly one second, rather than reading the clock again, keeps late
            // frames from adding drift.
            m_startTime = targetTime;

            // ChangeRankingRoomTime can set m_times to 0 during the wait; this check keeps the
            // unsigned value from wrapping.
            if (m_times != 0)
            {
                --m_times;
            }

            // For example, 125 seconds gives 2 minutes, tenth digit 0 and units digit 5, shown as
            // 2:05.
            uint minutes = m_times / 60;
            uint seconds = m_times % 60;

            uint tenthDigit = seconds / 10;
            uint unitsDigit = seconds % 10;

            MinutesSprite.spriteName = m_numberList[minutes];
            TenthDigitSprite.spriteName = m_numberList[tenthDigit];
            UnitsDigitSprite.spriteName = m_numberList[unitsDigit];
        }

        IsTimeOver = true;
    }

    public void ReceiveRequestRankingRoomTime(uint[] uidArray)
    {
        EventHub.SendRankingRoomTime(uidArray, m_times);
    }

    private void ChangeRankingRoomTime(uint[] uidArray, uint times)
    {
        for (int i = 0, max = uidArray.Length; i < max; ++i)
        {
            if (PlayerInfo.Inst.m_UID == uidArray[i])
            {
                m_times = times;
                break;
            }
        }
    }
}
