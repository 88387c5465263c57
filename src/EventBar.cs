/*
 * Shows an animated running total of beats gained during a room event. Awake caches the label
 * format and subscribes to room punching results, which OnDestroy removes; a result of type 2
 * either sets a new target total and counts up toward it, or ends the event with a popup, a room
 * option reload and a reset that hides the bar.
 */
using UnityEngine;
using System.Collections;

public class EventBar : MonoBehaviour
{
    public UILabel BeatLabel;
    
    private uint m_targetBeat;
    private uint m_currentBeat;
    private Coroutine m_coroutine;
    private string m_string = string.Empty;
    
    void Awake()
    {
        m_string = TextManager.Inst.GetText(TextEnum.Gain_Beat_EndEvent);
        
        NetComponent_RoomPunching playerEvent = PlayerInfo.Inst.m_RoomPunching;
        playerEvent.ResultCallback += RoomPunchingEventResult;
    }
    
    void OnEnable()
    {
        BeatLabel.text = string.Format(m_string, m_currentBeat);
    }
    
    /// <summary>
    /// Jumps the shown value to the target, so a re-enabled bar shows the final total rather than
    /// resuming a stopped count.
    /// </summary>
    void OnDisable()
    {
        m_currentBeat = m_targetBeat;
    }
    
    void OnDestroy()
    {
        NetComponent_RoomPunching playerEvent = PlayerInfo.Inst.m_RoomPunching;
        playerEvent.ResultCallback -= RoomPunchingEventResult;
    }
    
    void RoomPunchingEventResult(byte type, Packet packet)
    {
        switch (type)
        {
        case 2:
            // The fields are read in packet order, so each one is read even where its value is not
            // used.
            uint beat = packet.ReadAsUInt32();				// 획득비트
            byte result = packet.ReadAsUInt08();			// 이벤트종료.
            uint cash = packet.ReadAsUInt32();				// 총 구매땜 범위에서 온 캐쉬.
            string eventText = packet.ReadAsString(60);		// 이벤트 하단표시텍스트

            switch (result)
            {
            case 1:
                if (null != m_coroutine)
                    StopCoroutine(m_coroutine);
                
                // Only the room master refreshes cash, hears the sound and sees the popup; every
                // client reloads the room options.
                if (Waitingroom_State.Inst.IsMaster)
                {
                    ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO, true);
                    SoundManager.Inst.PlaySE(eSoundEffect.SE_ItemBuy_02);
                    UIManager.Inst.Popup_Message(TextEnum.Gain_Xbeat, beat);
                }
                
                Waitingroom_State.Inst.LoadRoomOption();
                
                //-------------------------------------------
                // Reset.
                //-------------------------------------------
                BeatLabel.text = string.Empty;
                m_currentBeat = 0;
                m_targetBeat = 0;
                gameObject.SetActive(false);
                break;
            case 2:
                if (null != m_coroutine)
                    StopCoroutine(m_coroutine);
                
                //-------------------------------------------
                // Start.
                //-------------------------------------------
                m_targetBeat = beat;

                // An inactive bar cannot run a coroutine, so the value jumps straight to the
                // target.
                if (gameObject.activeSelf)
                    m_coroutine = StartCoroutine(Co_UpdateBeatLabel());
                else
                    m_currentBeat = m_targetBeat;
                break;
            default:
                UIManager.Inst.Popup_OK(TextEnum.Error_Result, result);
                break;
            }
            break;
        }
    }
    
    private void EndEvent()
    {
        if (null != m_coroutine)
            StopCoroutine(m_coroutine);
        
        UIManager.Inst.Popup_Message(TextEnum.Gain_Xbeat, m_targetBeat);
        
        //-------------------------------------------
        // Reset.
        //-------------------------------------------
        BeatLabel.text = string.Empty;
        m_currentBeat = 0;
        m_targetBeat = 0;
        gameObject.SetActive(false);
    }
    
    private IEnumerator Co_UpdateBeatLabel()
    {
        SoundManager.Inst.PlaySE(eSoundEffect.SE_ItemBuy_02);
        
        // Steps in about 50 increments, at least 1 and never a multiple of 10. Example from 0 to
        // 1000: diff 1000 gives 20, bumped to 21, so the label climbs 21, 42 and so on until the
        // next step would reach 1000, then shows 1000 exactly.
        uint diff = m_targetBeat - m_currentBeat;
        uint plus = diff / 50 != 0 ? diff / 50 : 1;
        plus = (plus % 10 != 0) ? plus : (plus + 1);
        
        while (m_currentBeat + plus < m_targetBeat)
        {
            m_currentBeat += plus;
            BeatLabel.text = string.Format(m_string, m_currentBeat);
            yield return Yielders.GetSecond(0.01f);
        }
        m_currentBeat = m_targetBeat;
        BeatLabel.text = string.Format(m_string, m_currentBeat);
    }
}
