using UnityEngine;

/// <summary>
/// The bomb mode's board: each team's lives, who holds the bomb and who gets it next, and the
/// danger blink while the bomb is strong. Lives come with the bomb init and every score board
/// (EventHub.RecvInit_Bomb, RecvScoreBoardData_Bomb); PlayNext hands the bomb to the announced
/// next holder. The winner is the team the server names, or else the one with more lives (on a
/// tie, the team without the bomb).
/// </summary>
public class BombManager : MonoBehaviour
{
    const byte DANGER_POWER = 3;
    const float BLINK_TERM = 0.25f;

    public UILabel m_TeamALife;
    public UILabel m_TeamBLife;
    public UILabel m_BombUser;
    public UISprite m_Danger;

    UserInfo[] m_Users = new UserInfo[0];
    InGameManager_BombClassic m_IngameMgr;

    uint m_LifeA = 0;
    uint m_LifeB = 0;
    TEAM m_RecvWinner = TEAM.NONE;

    uint m_NowBombUser = 0;
    TEAM m_NowBombTeam = TEAM.NONE;
    byte m_NowBombPower = 0;
    uint m_NextBombUser = 0;
    TEAM m_NextBombTeam = TEAM.NONE;
    byte m_NextBombPower = 0;

    bool m_isPauseDanger = false;
    float m_BlinkTime = 0f;

    void Awake()
    {
        EventHub.Inst.OnRecvInit_Bomb += RecvInit_Bomb;
        EventHub.Inst.OnRecvScoreBoardData_Bomb += RecvScoreBoardData_Bomb;
        EventHub.Inst.OnWinnerTeam += WinnerTeam;
        SetDanger(false);
    }

    void OnDestroy()
    {
        if (EventHub.Inst == null)
        {
            return;
        }
        EventHub.Inst.OnRecvInit_Bomb -= RecvInit_Bomb;
        EventHub.Inst.OnRecvScoreBoardData_Bomb -= RecvScoreBoardData_Bomb;
        EventHub.Inst.OnWinnerTeam -= WinnerTeam;
    }

    public void SetUserList(UserInfo[] _users)
    {
        m_Users = _users;
    }

    /// <summary>
    /// The intro screen has to be loaded before it is played.
    /// </summary>
    public bool LoadedIntro
    {
        get { return UIManager.Inst.Loaded(UITYPE.BOMB_INTRO); }
    }

    /// <summary>
    /// The board stays hidden through the opening; the classic manager is kept for the end.
    /// </summary>
    public void Disable(InGameManager_BombClassic _mgr)
    {
        m_IngameMgr = _mgr;
        gameObject.SetActive(false);
    }

    public void StartIntro()
    {
        GameObject intro = UIManager.Inst.UIObj(UITYPE.BOMB_INTRO);
        if (intro != null)
        {
            intro.SetActive(true);
        }
    }

    public void EndIntro()
    {
        GameObject intro = UIManager.Inst.UIObj(UITYPE.BOMB_INTRO);
        if (intro != null)
        {
            intro.SetActive(false);
        }
        gameObject.SetActive(true);
        UpdateBoard();
    }

    /// <summary>
    /// The ending: the danger blink stops and the board shows the final lives.
    /// </summary>
    public void StartOutro()
    {
        PauseDangerEffect(true);
        m_NowBombUser = 0;
        m_NowBombTeam = TEAM.NONE;
        UpdateBoard();
    }

    public void PlayNext()
    {
        if (m_IngameMgr != null && m_IngameMgr.isEndGame)
        {
            return;
        }
        m_NowBombUser = m_NextBombUser;
        m_NowBombTeam = m_NextBombTeam;
        m_NowBombPower = m_NextBombPower;
        UpdateBoard();
    }

    public void PauseDangerEffect(bool _pause)
    {
        m_isPauseDanger = _pause;
        if (_pause)
        {
            SetDanger(false);
        }
    }

    public TEAM GetWinner()
    {
        if (m_RecvWinner == TEAM.TEAM_A || m_RecvWinner == TEAM.TEAM_B)
        {
            return m_RecvWinner;
        }
        if (m_LifeA != m_LifeB)
        {
            return m_LifeA > m_LifeB ? TEAM.TEAM_A : TEAM.TEAM_B;
        }
        return m_NowBombTeam == TEAM.TEAM_A ? TEAM.TEAM_B : TEAM.TEAM_A;
    }

    void RecvInit_Bomb(TEAM _bombTeam, TEAM[] _team, uint[] _life, uint[] _user1, uint[] _user2, uint[] _user3, uint[] _win, uint[] _draw, uint[] _lose)
    {
        for (int i = 0; i < _team.Length && i < _life.Length; i++)
        {
            if (_team[i] == TEAM.TEAM_A)
            {
                m_LifeA = _life[i];
            }
            else if (_team[i] == TEAM.TEAM_B)
            {
                m_LifeB = _life[i];
            }
            // The first bomb is held by its team's first player.
            if (_team[i] == _bombTeam)
            {
                m_NowBombUser = _user1[i];
                m_NextBombUser = _user1[i];
            }
        }
        m_NowBombTeam = _bombTeam;
        m_NextBombTeam = _bombTeam;
        UpdateBoard();
    }

    void RecvScoreBoardData_Bomb(byte _result, uint _nowBombUser, TEAM _nowBombTeam, byte _nowBombPower, uint _nextBombUser, TEAM _nextBombTeam, byte _nextBombPower, uint _teamALife, uint _teamBLife)
    {
        m_NowBombUser = _nowBombUser;
        m_NowBombTeam = _nowBombTeam;
        m_NowBombPower = _nowBombPower;
        m_NextBombUser = _nextBombUser;
        m_NextBombTeam = _nextBombTeam;
        m_NextBombPower = _nextBombPower;
        m_LifeA = _teamALife;
        m_LifeB = _teamBLife;
        UpdateBoard();
    }

    void WinnerTeam(TEAM _team)
    {
        m_RecvWinner = _team;
    }

    void UpdateBoard()
    {
        if (m_TeamALife != null)
        {
            m_TeamALife.text = m_LifeA.ToString();
        }
        if (m_TeamBLife != null)
        {
            m_TeamBLife.text = m_LifeB.ToString();
        }
        if (m_BombUser != null)
        {
            m_BombUser.text = GetName(m_NowBombUser);
        }
    }

    string GetName(uint _uid)
    {
        for (int i = 0; i < m_Users.Length; i++)
        {
            if (m_Users[i].m_UID == _uid)
            {
                return m_Users[i].NickName;
            }
        }
        return string.Empty;
    }

    void Update()
    {
        if (m_isPauseDanger || m_NowBombPower < DANGER_POWER)
        {
            SetDanger(false);
            return;
        }
        m_BlinkTime += Time.deltaTime;
        SetDanger(((int)(m_BlinkTime / BLINK_TERM)) % 2 == 0);
    }

    void SetDanger(bool _on)
    {
        if (m_Danger != null)
        {
            m_Danger.alpha = _on ? 1f : 0f;
        }
    }
}
