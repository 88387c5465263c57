/*
 * Replays a recorded classic-mode run in this slot. Each ShadowPlayerScore call sends the next
 * recorded score, judge, fever and combo to EventHub and shows the signed gap to the incoming
 * score. SetData must run first; it also saves TopPlayer as 1 or 0.
 */
using UnityEngine;

public class ShadowPlayer_Classic : ShadowPlayer
{
    protected PlayData_Classic PlayData;

    //초기화함수
    public void SetData(PlayData_Classic _data)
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
            EventHub.RecvScore(_mission, PlayData.PlayDataArray[m_Mission].Score, Slot, PlayData.PlayDataArray[m_Mission].Judge, PlayData.PlayDataArray[m_Mission].Fever, PlayData.PlayDataArray[m_Mission].Combo);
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
            EventHub.RecvScore(_mission, PlayData.PlayDataArray[m_Mission - 1].Score, Slot, MISSION_JUDGE.MISS, PlayData.PlayDataArray[m_Mission - 1].Fever, 0);
            if(_score >= PlayData.PlayDataArray[m_Mission - 1].Score) {
                SetScoreBoard(((int)(_score - PlayData.PlayDataArray[m_Mission - 1].Score)), _mission);
            }
            else {
                SetScoreBoard(-((int)(PlayData.PlayDataArray[m_Mission - 1].Score - _score)), _mission);
            }
        }
    }
}
