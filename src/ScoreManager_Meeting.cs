using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Score board of the meeting mode. Each meeting score names a player's slot and score and, when
/// the player has a partner, the partner's slot and score (EventHub.RecvScore followed by
/// EventHub.RecvPartnerScore). A couple scores the sum of both; the leading couple (or single
/// player) is the winner that the dance time and the spotlight show.
/// </summary>
public class ScoreManager_Meeting : MonoBehaviour
{
    public bool m_isRecvResult = false;
    public ResultSlot[] m_Result = null;

    Dictionary<int, uint> m_SlotScore = new Dictionary<int, uint>();
    Dictionary<int, int> m_Partner = new Dictionary<int, int>();
    int m_LastSlot = -1;

    void Awake()
    {
        EventHub.Inst.OnRecvScore += RecvScore;
        EventHub.Inst.OnRecvPartnerScore += RecvPartnerScore;
        EventHub.Inst.OnDisconnectUser += Disconnect;
    }

    void OnDestroy()
    {
        if (EventHub.Inst != null)
        {
            EventHub.Inst.OnRecvScore -= RecvScore;
            EventHub.Inst.OnRecvPartnerScore -= RecvPartnerScore;
            EventHub.Inst.OnDisconnectUser -= Disconnect;
        }
    }

    void RecvScore(uint _mission, uint _score, int _slot, MISSION_JUDGE _judge, int _feverCount, uint _combo)
    {
        m_SlotScore[_slot] = _score;
        m_LastSlot = _slot;
        // Until a partner score says otherwise, the player dances alone.
        m_Partner.Remove(_slot);
    }

    void RecvPartnerScore(uint _targetUID, uint _mission, uint _score, int _slot, MISSION_JUDGE _judge)
    {
        m_SlotScore[_slot] = _score;
        if (m_LastSlot >= 0 && m_LastSlot != _slot)
        {
            m_Partner[m_LastSlot] = _slot;
            m_Partner[_slot] = m_LastSlot;
        }
    }

    void Disconnect(int _slotNum)
    {
        m_SlotScore.Remove(_slotNum);
        int partner;
        if (m_Partner.TryGetValue(_slotNum, out partner))
        {
            m_Partner.Remove(partner);
            m_Partner.Remove(_slotNum);
        }
    }

    uint CoupleScore(int _slot)
    {
        uint score = m_SlotScore[_slot];
        int partner;
        uint partnerScore;
        if (m_Partner.TryGetValue(_slot, out partner) && m_SlotScore.TryGetValue(partner, out partnerScore))
        {
            score += partnerScore;
        }
        return score;
    }

    /// <summary>
    /// Slots of the leading couple, the better scorer first; a single slot when the leader has no
    /// partner, none before any score came.
    /// </summary>
    public int[] GetWinnerSlot()
    {
        if (m_SlotScore.Count == 0)
        {
            return new int[0];
        }
        int top = m_SlotScore.Keys
            .OrderByDescending(x => CoupleScore(x))
            .ThenByDescending(x => m_SlotScore[x])
            .ThenBy(x => x)
            .First();
        int partner;
        if (m_Partner.TryGetValue(top, out partner) && m_SlotScore.ContainsKey(partner))
        {
            return new int[] { top, partner };
        }
        return new int[] { top };
    }

    public void SetResult(ResultSlot[] _result)
    {
        CharManager_Ingame charManager = FindObjectOfType<CharManager_Ingame>();
        UserInfo[] users = charManager != null ? charManager.GetUserInfo() : new UserInfo[0];
        for (int i = 0; i < _result.Length; i++)
        {
            for (int j = 0; j < users.Length; j++)
            {
                if (users[j].m_SlotNum == _result[i].Slot)
                {
                    _result[i].Name = users[j].NickName;
                    _result[i].Level = users[j].Level;
                    _result[i].IsPlayer = users[j].IsPlayer;
                }
            }
        }
        m_Result = _result.OrderBy(x => x.Rank).ToArray();
        m_isRecvResult = true;
    }
}
