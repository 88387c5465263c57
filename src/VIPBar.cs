/*
 * Fills each VIP seat label with the nickname of the user whose UID WaitingRoomState's VIPSlot
 * holds at that index, looked up in Waitingroom_State's user dictionary.
 */
using UnityEngine;

/// <summary>
/// Bar of a VIP waiting room: who holds each VIP seat.
/// </summary>
public class VIPBar : MonoBehaviour
{
    public UILabel[] m_SeatLabels;
    public string m_EmptyText = "-";

    public void UpdateUI()
    {
        uint[] seats = Singleton<WaitingRoomState>.Inst.VIPSlot;
        for (int i = 0; i < m_SeatLabels.Length; i++)
        {
            string text = m_EmptyText;
            UserInfo info;
            // A seat UID of 0, a seat past the VIPSlot array, or an unknown UID keeps m_EmptyText.
            if (seats != null && i < seats.Length && seats[i] != 0
                && Waitingroom_State.Inst != null && Waitingroom_State.Inst.m_UserDic.TryGetValue(seats[i], out info))
                text = info.NickName;
            m_SeatLabels[i].text = text;
        }
    }
}
