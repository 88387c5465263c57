/*
 * Shows crazy counts for two or three teams on a fixed set of three widget groups. SetTeamList
 * must run first: it places the groups and picks a style that OnCrazyCount uses to map each team
 * to a group. Before SetTeamList runs the style is 0, so every count is ignored. Set compares each
 * team with the reported winner and draws win or lose sprites, with the count split into up to
 * three digit bubbles. Inst points to the most recently woken instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class JudgeEffectManager_SMTB : MonoBehaviour
{
    public JudgeEffect_Bubble_TS Team_A_Judge;
    public JudgeEffect_Bubble_TS Team_A_Hundred;
    public JudgeEffect_Bubble_TS Team_A_Ten;
    public JudgeEffect_Bubble_TS Team_A_Unit;
    public JudgeEffect_Bubble_TS Team_B_Judge;
    public JudgeEffect_Bubble_TS Team_B_Hundred;
    public JudgeEffect_Bubble_TS Team_B_Ten;
    public JudgeEffect_Bubble_TS Team_B_Unit;
    public JudgeEffect_Bubble_TS Team_C_Judge;
    public JudgeEffect_Bubble_TS Team_C_Hundred;
    public JudgeEffect_Bubble_TS Team_C_Ten;
    public JudgeEffect_Bubble_TS Team_C_Unit;

    public static JudgeEffectManager_SMTB Inst;

    int m_teamStyle; // 1 : A, B, C
                     // 2 : A, B
                     // 3 : A, C
                     // 4 : B, C

    List<TEAM> m_team = new List<TEAM>();

    private Vector3 m_zero = new Vector3(0, 0, 0);
    private Vector3 m_one = new Vector3(0, 60, 0);
    private Vector3 m_two1 = new Vector3(35, 60, 0);
    private Vector3 m_two2 = new Vector3(-35, 60, 0);
    private Vector3 m_three1 = new Vector3(70, 60, 0);
    private Vector3 m_three2 = new Vector3(0, 60, 0);
    private Vector3 m_three3 = new Vector3(-70, 60, 0);

    private string[] m_winSpriteName =
    {
        "teamsv_win_0",
        "teamsv_win_1",
        "teamsv_win_2",
        "teamsv_win_3",
        "teamsv_win_4",
        "teamsv_win_5",
        "teamsv_win_6",
        "teamsv_win_7",
        "teamsv_win_8",
        "teamsv_win_9"
    };

    private string[] m_loseSpriteName =
    {
        "teamsv_lose_0",
        "teamsv_lose_1",
        "teamsv_lose_2",
        "teamsv_lose_3",
        "teamsv_lose_4",
        "teamsv_lose_5",
        "teamsv_lose_6",
        "teamsv_lose_7",
        "teamsv_lose_8",
        "teamsv_lose_9"
    };

    void Awake()
    {
        Inst = this;
        // A UIPanel at depth 3 is added at runtime so these widgets draw in their own panel.
        UIPanel panel = gameObject.AddComponent<UIPanel>();
        panel.depth = 3;

        EventHub.Inst.OnRecvCrazyCount_SMTB += OnCrazyCount;
    }

    void OnDestroy()
    {
        EventHub.Inst.OnRecvCrazyCount_SMTB -= OnCrazyCount;
    }

    /// <summary>
    /// Three teams use all groups, at x -380, 0 and 380. With two teams, only the A and C groups
    /// are placed, at x -250 and 250. Style 2 is A with B, style 3 is A without B, and any list
    /// lacking A becomes style 4, read as B and C.
    /// </summary>
    public void SetTeamList(List<TEAM> team)
    {
        m_team = team;

        if (team.Count == 3)
        {
            m_teamStyle = 1;
            Team_A_Judge.transform.parent.localPosition = new Vector3(-380.0f, -170.0f, 0.0f);
            Team_B_Judge.transform.parent.localPosition = new Vector3(0.0f, -170.0f, 0.0f);
            Team_C_Judge.transform.parent.localPosition = new Vector3(380.0f, -170.0f, 0.0f);
        }
        else
        {
            Team_A_Judge.transform.parent.localPosition = new Vector3(-250.0f, -170.0f, 0.0f);
            Team_C_Judge.transform.parent.localPosition = new Vector3(250.0f, -170.0f, 0.0f);

            if (team.Contains(TEAM.TEAM_A))
            {
                if (team.Contains(TEAM.TEAM_B))
                    m_teamStyle = 2;
                else
                    m_teamStyle = 3;
            }
            else
            {
                m_teamStyle = 4;
            }
        }
    }

    /// <summary>
    /// In two-team styles the first team always draws in the A group and the second in the C group,
    /// so in style 4 team B uses the A widgets. A zero count is skipped and leaves that group's
    /// previous sprites.
    /// </summary>
    void OnCrazyCount(TEAM winTeam, int teamACrazyCount, int teamBCrazyCount, int teamCCrazyCount)
    {
        switch (m_teamStyle)
        {
            case 1 :
                if(teamACrazyCount != 0)
                    Set(winTeam, TEAM.TEAM_A, teamACrazyCount, Team_A_Judge, Team_A_Hundred, Team_A_Ten, Team_A_Unit);
                if (teamBCrazyCount != 0)
                    Set(winTeam, TEAM.TEAM_B, teamBCrazyCount, Team_B_Judge, Team_B_Hundred, Team_B_Ten, Team_B_Unit);
                if (teamCCrazyCount != 0)
                    Set(winTeam, TEAM.TEAM_C, teamCCrazyCount, Team_C_Judge, Team_C_Hundred, Team_C_Ten, Team_C_Unit);
                break;
            case 2 :
                if (teamACrazyCount != 0)
                    Set(winTeam, TEAM.TEAM_A, teamACrazyCount, Team_A_Judge, Team_A_Hundred, Team_A_Ten, Team_A_Unit);
                if (teamBCrazyCount != 0)
                    Set(winTeam, TEAM.TEAM_B, teamBCrazyCount, Team_C_Judge, Team_C_Hundred, Team_C_Ten, Team_C_Unit);
                break;
            case 3:
                if(teamACrazyCount != 0)
                    Set(winTeam, TEAM.TEAM_A, teamACrazyCount, Team_A_Judge, Team_A_Hundred, Team_A_Ten, Team_A_Unit);
                if (teamCCrazyCount != 0)
                    Set(winTeam, TEAM.TEAM_C, teamCCrazyCount, Team_C_Judge, Team_C_Hundred, Team_C_Ten, Team_C_Unit);
                break;
            case 4:
                if(teamBCrazyCount != 0)
                    Set(winTeam, TEAM.TEAM_B, teamBCrazyCount, Team_A_Judge, Team_A_Hundred, Team_A_Ten, Team_A_Unit);
                if (teamCCrazyCount != 0)
                    Set(winTeam, TEAM.TEAM_C, teamCCrazyCount, Team_C_Judge, Team_C_Hundred, Team_C_Ten, Team_C_Unit);
                break;
        }
    }

    /// <summary>
    /// isWin holds only for the reported winner. Example: 45 splits into 5 and 4 with i 2, so units
    /// go to x 35 and tens to -35, while the hundreds bubble keeps its last sprite and position.
    /// num must be under 1000 to fit the three-slot array. For 0 the digits draw nothing, but the
    /// judge sprite is still set.
    /// </summary>
    void Set(TEAM winTeam, TEAM ourTEAM, int num, JudgeEffect_Bubble_TS effectJudge, JudgeEffect_Bubble_TS hundred, JudgeEffect_Bubble_TS ten, JudgeEffect_Bubble_TS unit)
    {
        bool isWin = (winTeam == ourTEAM);
        eBubbleMissionJudge eType = isWin ? eBubbleMissionJudge.STATE_CARZY : eBubbleMissionJudge.FAIL;
        string sprite = isWin ? "teamsv_win_carzy" : "teamsv_lose_carzy";

        var count = num;
        var i = 0;
        int[] retCount = new int[3] { -1, -1, -1 };
        while (count > 0)
        {
            retCount[i] = count % 10;
            count = count / 10;
            ++i;
        }

        switch (i)
        {
            case 1:
                unit.transform.localPosition = m_one;
                break;
            case 2:
                unit.transform.localPosition = m_two1;
                ten.transform.localPosition = m_two2;
                break;
            case 3:
                unit.transform.localPosition = m_three1;
                ten.transform.localPosition = m_three2;
                hundred.transform.localPosition = m_three3;
                break;
        }

        SetCrazyCount(retCount[0], isWin, unit, eType);
        SetCrazyCount(retCount[1], isWin, ten, eType);
        SetCrazyCount(retCount[2], isWin, hundred, eType);
        effectJudge.SetSprite(sprite);
        effectJudge.SetEffectSprite(eType);
    }


    /// <summary>
    /// Digits outside 0 to 9, including the -1 placeholder, draw nothing.
    /// </summary>
    void SetCrazyCount(int count, bool isWin, JudgeEffect_Bubble_TS effect, eBubbleMissionJudge judge)
    {
        if (count > 9 || count < 0)
            return;

        effect.SetSprite(isWin ? m_winSpriteName[count] : m_loseSpriteName[count]);
        effect.SetEffectSprite(judge);
    }
}
