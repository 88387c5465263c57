using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The result screen after a game. SetMode opens it for a mode; once it has opened (IsActive)
/// the manager fills it with Setting: the player's own row (score, judgements, best combo and,
/// in team modes, the winner), one board row per result line in rank order, and the item won.
/// m_Wait stays true until the player's row has finished its animation, so the waiting room
/// does not load under it.
/// </summary>
public class GameResult : MonoBehaviour
{
    const float OPEN_TIME = 0.5f;

    public Result_Player m_Player;
    public Result_GetItem m_GetItem;
    public GameResult_LevelUP m_LevelUp;
    public Result_QuizMenu m_QuizMenu;

    Result_Bar[] m_Bars = new Result_Bar[0];
    bool m_isActive = false;

    void Awake()
    {
        m_Bars = GetComponentsInChildren<Result_Bar>(true);
    }

    public bool IsActive { get { return m_isActive; } }

    public bool m_Wait
    {
        get { return m_Player != null && m_Player.m_Wait; }
    }

    public void SetMode(GAMEMODE _mode)
    {
        m_isActive = false;
        if (m_Player != null)
        {
            m_Player.SetGameMode(_mode);
        }
        if (m_QuizMenu != null)
        {
            m_QuizMenu.gameObject.SetActive(_mode == GAMEMODE.QUIZ_KING || _mode == GAMEMODE.QUIZ_TEAM);
        }
        StartCoroutine(Open());
    }

    IEnumerator Open()
    {
        yield return Yielders.GetSecond(OPEN_TIME);
        m_isActive = true;
    }

    /// <summary>
    /// Individual modes: the lines come in rank order.
    /// </summary>
    public void Setting(ResultSlot[] _result, uint _wow, uint _cool, uint _normal, uint _bad, uint _miss, uint _combo)
    {
        ResultSlot mine = FindPlayer(_result);
        if (m_Player != null)
        {
            if (mine != null)
            {
                m_Player.SetInfo(mine, _wow, _cool, _normal, _bad, _miss, _combo);
            }
            else
            {
                m_Player.SetInfo_Observer(_wow, _cool, _normal, _bad, _miss, _combo);
            }
        }
        SetBars(_result, null);
        SetItem(mine);
    }

    /// <summary>
    /// Two-team modes (bomb): the winning team's rows carry the trophy.
    /// </summary>
    public void Setting(ResultSlot[] _teamA, ResultSlot[] _teamB, uint _wow, uint _cool, uint _normal, uint _bad, uint _miss, uint _combo, TEAM _winner)
    {
        List<ResultSlot> all = new List<ResultSlot>(_teamA);
        all.AddRange(_teamB);
        ResultSlot[] lines = all.ToArray();
        SetTeamPlayer(lines, _wow, _cool, _normal, _bad, _miss, _combo, _winner);
        SetBars(lines, _winner == TEAM.TEAM_A ? _teamA : (_winner == TEAM.TEAM_B ? _teamB : null));
        SetItem(FindPlayer(lines));
    }

    /// <summary>
    /// Three-team modes (show me the beat): teams listed by their rank, the first-ranked team wins.
    /// </summary>
    public void Setting(ResultSlot[] _teamA, ResultSlot[] _teamB, ResultSlot[] _teamC, uint _wow, uint _cool, uint _normal, uint _bad, uint _miss, uint _combo, Dictionary<TEAM, int> _teamRank)
    {
        Dictionary<TEAM, ResultSlot[]> teams = new Dictionary<TEAM, ResultSlot[]>();
        teams.Add(TEAM.TEAM_A, _teamA ?? new ResultSlot[0]);
        teams.Add(TEAM.TEAM_B, _teamB ?? new ResultSlot[0]);
        teams.Add(TEAM.TEAM_C, _teamC ?? new ResultSlot[0]);

        List<TEAM> order = new List<TEAM>(teams.Keys);
        order.Sort((x, y) => Rank(_teamRank, x).CompareTo(Rank(_teamRank, y)));

        List<ResultSlot> all = new List<ResultSlot>();
        for (int i = 0; i < order.Count; i++)
        {
            all.AddRange(teams[order[i]]);
        }
        ResultSlot[] lines = all.ToArray();
        TEAM winner = order.Count > 0 && Rank(_teamRank, order[0]) == 1 ? order[0] : TEAM.NONE;
        SetTeamPlayer(lines, _wow, _cool, _normal, _bad, _miss, _combo, winner);
        SetBars(lines, winner != TEAM.NONE ? teams[winner] : null);
        SetItem(FindPlayer(lines));
    }

    /// <summary>
    /// Quiz modes: the board rows and the player's quiz record.
    /// </summary>
    public void Setting(ResultSlot[] _result, QuizResultData _quizResult)
    {
        ResultSlot mine = FindPlayer(_result);
        if (m_QuizMenu != null && mine != null)
        {
            m_QuizMenu.SetInfo(mine, _quizResult);
        }
        SetBars(_result, null);
        SetItem(mine);
    }

    static int Rank(Dictionary<TEAM, int> _teamRank, TEAM _team)
    {
        int rank;
        return _teamRank != null && _teamRank.TryGetValue(_team, out rank) ? rank : int.MaxValue;
    }

    void SetTeamPlayer(ResultSlot[] _lines, uint _wow, uint _cool, uint _normal, uint _bad, uint _miss, uint _combo, TEAM _winner)
    {
        if (m_Player == null)
        {
            return;
        }
        ResultSlot mine = FindPlayer(_lines);
        if (mine != null)
        {
            m_Player.SetInfo(mine, _wow, _cool, _normal, _bad, _miss, _combo, _winner);
        }
        else
        {
            m_Player.SetInfo_Observer(_wow, _cool, _normal, _bad, _miss, _combo);
        }
    }

    static ResultSlot FindPlayer(ResultSlot[] _lines)
    {
        if (_lines == null)
        {
            return null;
        }
        for (int i = 0; i < _lines.Length; i++)
        {
            if (_lines[i] != null && _lines[i].IsPlayer)
            {
                return _lines[i];
            }
        }
        return null;
    }

    void SetBars(ResultSlot[] _lines, ResultSlot[] _winners)
    {
        int count = _lines != null ? _lines.Length : 0;
        for (int i = 0; i < m_Bars.Length; i++)
        {
            if (i < count && _lines[i] != null)
            {
                m_Bars[i].SetInfo(_lines[i], m_GetItem);
                if (_winners != null && System.Array.IndexOf(_winners, _lines[i]) >= 0)
                {
                    m_Bars[i].SetWinner();
                }
            }
            else
            {
                m_Bars[i].Empty();
            }
        }
    }

    void SetItem(ResultSlot _mine)
    {
        if (m_GetItem == null)
        {
            return;
        }
        if (_mine != null)
        {
            // The level-up effect plays first (at the level that the level-up notice gave); the item waits on it.
            if (_mine.Flag[(int)Result_SlotFlag.IsLevelUp])
                m_LevelUp.LevelUP(PlayerInfo.Inst.Level);
            m_GetItem.SetInfo(_mine, m_LevelUp);
        }
        else
        {
            m_GetItem.m_Wait = false;
        }
    }
}
