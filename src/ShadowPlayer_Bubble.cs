/*
 * Replays a recorded bubble-mode run in this slot. Each ShadowPlayerScore call sends the next
 * recorded score, judge and combo to EventHub with 0 in the place the classic version uses for
 * fever, and shows the signed gap to the incoming score. SetData must run first; it also saves
 * TopPlayer as 1 or 0.
 */
using UnityEngine;

public class ShadowPlayer_Bubble : ShadowPlayer
{
    protected PlayData_Bubble PlayData;

    public bool IsTopPlayer
    {
        get{ return PlayData.IsTopRecord;}
    }

    //초기화함수
    public void SetData(PlayData_Bubble _data)
    {
        PlayData = _data;
        if (_data.IsTopRecord)
        {
            PlayerPrefs.SetInt("TopPlayer", 1);
        }
        else
        {
            PlayerPrefs.SetInt("TopPlayer", 0);
        }
    }

    protected override void ShadowPlayerScore(uint _mission, uint _score) {
        if (PlayData.PlayDataArray.Length > m_Mission) {
            EventHub.RecvScore(_mission, PlayData.PlayDataArray[m_Mission].Score, Slot, PlayData.PlayDataArray[m_Mission].Judge, 0, PlayData.PlayDataArray[m_Mission].Combo);
            // The uint values are compared before subtracting, so the smaller is taken from the
            // larger; an incoming 900 against a recorded 1000 shows -100, not a wrapped value.
            if (_score >= PlayData.PlayDataArray[m_Mission].Score) {
                SetScoreBoard(((int)(_score - PlayData.PlayDataArray[m_Mission].Score)), _mission);
            }
            else {
                SetScoreBoard(-((int)(PlayData.PlayDataArray[m_Mission].Score - _score)), _mission);
            }
            m_Mission++;
        }
        else {
            EventHub.RecvScore(_mission, PlayData.PlayDataArray[m_Mission - 1].Score, Slot, MISSION_JUDGE.MISS, 0, 0);
            if(_score >= PlayData.PlayDataArray[m_Mission - 1].Score) {
                SetScoreBoard(((int)(_score - PlayData.PlayDataArray[m_Mission - 1].Score)), _mission);
            }
            else {
                SetScoreBoard(-((int)(PlayData.PlayDataArray[m_Mission - 1].Score - _score)), _mission);
            }
        }
    }
}
