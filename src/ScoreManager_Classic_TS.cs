using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Score board of the team modes (team, bomb): two team boards (TS_Score_Team children, team A
/// then team B) fed with the room's users. It keeps every player's score from
/// EventHub.RecvScore_TS, takes the winning team from EventHub.WinnerTeam (or, until that comes,
/// the team with more rounds won on the boards of EventHub.RecvTeamScore_TS, then the higher
/// total), and splits the end-of-game result per team. Where the board has a count row
/// (TS_Score_Count, team survival's), each score shows there too.
/// </summary>
public class ScoreManager_Classic_TS : MonoBehaviour
{
    public bool m_isRecvResult = false;
    public ResultSlot[] m_TeamAResult = null;
    public ResultSlot[] m_TeamBResult = null;

    Dictionary<int, UserInfo> m_User = new Dictionary<int, UserInfo>();
    Dictionary<int, uint> m_SlotScore = new Dictionary<int, uint>();
    TEAM m_RecvWinner = TEAM.NONE;
    int[] m_TeamScore = new int[2];
    TS_Score_Count m_Count;
    TS_Score_Team[] m_Boards;

    void Start()
    {
        EventHub.Inst.OnRecvScore_TS += RecvScore_TS;
        EventHub.Inst.OnDisconnectUser += Disconnect;
        EventHub.Inst.OnWinnerTeam += WinnerTeam;
        EventHub.Inst.OnRecvTeamScore_TS += RecvTeamScore_TS;
        EventHub.Inst.OnRoundComplete += RoundComplete;

        CharManager_Ingame charManager = FindObjectOfType<CharManager_Ingame>();
        if (charManager == null)
        {
            return;
        }
        UserInfo[] users = charManager.GetUserInfo();
        List<UserInfo> teamA = new List<UserInfo>();
        List<UserInfo> teamB = new List<UserInfo>();
        for (int i = 0; i < users.Length; i++)
        {
            if (m_User.ContainsKey(users[i].m_SlotNum))
            {
                continue;
            }
            m_User.Add(users[i].m_SlotNum, users[i]);
            m_SlotScore.Add(users[i].m_SlotNum, 0);
            if (users[i].m_Team == TEAM.TEAM_A)
            {
                teamA.Add(users[i]);
            }
            else if (users[i].m_Team == TEAM.TEAM_B)
            {
                teamB.Add(users[i]);
            }
        }
        int[] disconnected = charManager.DisconnectArray;
        for (int i = 0; i < disconnected.Length; i++)
        {
            Disconnect(disconnected[i]);
        }

        // The count row (team survival's board; the bomb's has none).
        TS_Score_Count[] counts = GetComponentsInChildren<TS_Score_Count>(true);
        m_Count = counts.Length > 0 ? counts[0] : null;
        TS_Score_Team[] boards = GetComponentsInChildren<TS_Score_Team>(true);
        m_Boards = boards;
        if (boards.Length > 0)
        {
            boards[0].SetUserInfo(teamA);
        }
        if (boards.Length > 1)
        {
            boards[1].SetUserInfo(teamB);
        }
    }

    void OnDestroy()
    {
        if (EventHub.Inst != null)
        {
            EventHub.Inst.OnRecvScore_TS -= RecvScore_TS;
            EventHub.Inst.OnDisconnectUser -= Disconnect;
            EventHub.Inst.OnWinnerTeam -= WinnerTeam;
            EventHub.Inst.OnRecvTeamScore_TS -= RecvTeamScore_TS;
            EventHub.Inst.OnRoundComplete -= RoundComplete;
        }
    }

    /// <summary>
    /// Keeps each player's score; the count row shows each team's players still in, its total and the trophy on
    /// the team ahead, and the judged mission's crazies of each team go to the judge effect (EventHub.TeamCrazy).
    /// </summary>
    void RecvScore_TS(bool _isComplete, int _count, uint[] _mission, uint[] _score, byte[] _slot, MISSION_JUDGE[] _judge, uint[] _combo, bool[] _isOut, bool[] _isJudged)
    {
        int countA = 0, countB = 0;
        for (int i = 0; i < _count; i++)
        {
            if (m_SlotScore.ContainsKey(_slot[i]))
            {
                m_SlotScore[_slot[i]] = _score[i];
                if (!_isOut[i] && m_User[_slot[i]].m_Team == TEAM.TEAM_A)
                {
                    countA++;
                }
                else if (!_isOut[i] && m_User[_slot[i]].m_Team == TEAM.TEAM_B)
                {
                    countB++;
                }
            }
        }
        if (m_Count != null)
        {
            m_Count.SetCount(countA, countB, (int)GetTeamScore(TEAM.TEAM_A), (int)GetTeamScore(TEAM.TEAM_B), m_WinnerTeam);
            EventHub.TeamCrazy(m_Boards[0].GetCrazyCount(), m_Boards[1].GetCrazyCount());
        }
    }

    /// <summary>
    /// A round's end brings every row back in (TS_Score_Slot.RoundComplete): the count row shows each team's players
    /// still connected, as the rows do, not those the round's last board left in.
    /// </summary>
    void RoundComplete()
    {
        if (m_Count != null)
        {
            m_Count.SetCount(GetWinnerSlot(TEAM.TEAM_A).Length, GetWinnerSlot(TEAM.TEAM_B).Length, (int)GetTeamScore(TEAM.TEAM_A), (int)GetTeamScore(TEAM.TEAM_B), m_WinnerTeam);
        }
    }

    /// <summary>
    /// The teams' values of each board: rounds won by team A and team B first. In team bubble, the team whose rounds
    /// won grew is the round's winner, named to the judge effect's banner (EventHub.WinnerTeam), not taken as the
    /// game's winner here.
    /// </summary>
    void RecvTeamScore_TS(bool _isComplete, params int[] _score)
    {
        TEAM recvWinner = m_RecvWinner;
        if (BubbleManager.Inst != null && _score[0] > m_TeamScore[0])
        {
            EventHub.WinnerTeam(TEAM.TEAM_A);
        }
        else if (BubbleManager.Inst != null && _score[1] > m_TeamScore[1])
        {
            EventHub.WinnerTeam(TEAM.TEAM_B);
        }
        m_RecvWinner = recvWinner;
        m_TeamScore = _score;
    }

    void Disconnect(int _slotNum)
    {
        m_SlotScore.Remove(_slotNum);
    }

    void WinnerTeam(TEAM _team)
    {
        m_RecvWinner = _team;
    }

    /// <summary>
    /// The team the server named, or else the one with more rounds won, or else the one with the
    /// higher total (no team on a tie: a draw).
    /// </summary>
    public TEAM m_WinnerTeam
    {
        get
        {
            if (m_RecvWinner == TEAM.TEAM_A || m_RecvWinner == TEAM.TEAM_B)
            {
                return m_RecvWinner;
            }
            if (m_TeamScore[0] != m_TeamScore[1])
            {
                return m_TeamScore[1] > m_TeamScore[0] ? TEAM.TEAM_B : TEAM.TEAM_A;
            }
            uint a = GetTeamScore(TEAM.TEAM_A), b = GetTeamScore(TEAM.TEAM_B);
            return a == b ? TEAM.NONE : (b > a ? TEAM.TEAM_B : TEAM.TEAM_A);
        }
    }

    uint GetTeamScore(TEAM _team)
    {
        uint score = 0;
        foreach (KeyValuePair<int, uint> pair in m_SlotScore)
        {
            if (m_User[pair.Key].m_Team == _team)
            {
                score += pair.Value;
            }
        }
        return score;
    }

    public int[] GetWinnerSlot()
    {
        return GetWinnerSlot(m_WinnerTeam);
    }

    /// <summary>
    /// Slots of the team's players still in the game, best score first.
    /// </summary>
    public int[] GetWinnerSlot(TEAM _team)
    {
        return m_SlotScore.Where(x => m_User[x.Key].m_Team == _team)
            .OrderByDescending(x => x.Value).ThenBy(x => x.Key)
            .Select(x => x.Key).ToArray();
    }

    public void SetResult(ResultSlot[] _result)
    {
        List<ResultSlot> teamA = new List<ResultSlot>();
        List<ResultSlot> teamB = new List<ResultSlot>();
        for (int i = 0; i < _result.Length; i++)
        {
            UserInfo info;
            if (!m_User.TryGetValue(_result[i].Slot, out info))
            {
                continue;
            }
            _result[i].Name = info.NickName;
            _result[i].Level = info.Level;
            _result[i].IsPlayer = info.IsPlayer;
            if (info.m_Team == TEAM.TEAM_A)
            {
                teamA.Add(_result[i]);
            }
            else if (info.m_Team == TEAM.TEAM_B)
            {
                teamB.Add(_result[i]);
            }
        }
        m_TeamAResult = teamA.OrderBy(x => x.Rank).ToArray();
        m_TeamBResult = teamB.OrderBy(x => x.Rank).ToArray();
        // Set last, so readers see both complete arrays.
        m_isRecvResult = true;
    }
}
