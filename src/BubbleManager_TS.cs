using UnityEngine;
using System.Collections;

/// <summary>
/// Bubble manager of the team modes: the team board (ScoreManager_Classic_TS) takes the place of
/// the classic board, ranks itself as each team score comes in, and gives the result split per
/// team, with the winning team on the result screen. A completed round is followed by a new one
/// (EventHub.NewRound) at the next mission.
/// </summary>
public class BubbleManager_TS : BubbleManager
{
    protected ScoreManager_Classic_TS m_ScoreManager_TS = null;

    bool m_isRoundComplete = false;

    protected override void Awake()
    {
        base.Awake();
        EventHub.Inst.OnRoundComplete += RoundComplete;
    }

    protected override void OnDestroy()
    {
        if (EventHub.Inst != null)
        {
            EventHub.Inst.OnRoundComplete -= RoundComplete;
        }
        base.OnDestroy();
    }

    void RoundComplete()
    {
        m_isRoundComplete = true;
    }

    /// <summary>
    /// The first mission after a completed round starts the new round: the players who were out
    /// come back in.
    /// </summary>
    protected override void StartMission(uint mission)
    {
        if (m_isRoundComplete)
        {
            m_isRoundComplete = false;
            EventHub.NewRound(true);
        }
        base.StartMission(mission);
    }

    public override void SendCrazy()
    {
        m_NetScenario.SendCrazy();
    }

    public override void ReadyBubbleMode(object[] objs)
    {
        m_CharManager = (CharManager_Bubble)objs[0];
        m_NetScenario = (NetScenario_Ingame)objs[1];
        m_CameraCtrl = (CameraCtrl_Base)objs[2];
        m_GameMode = (GAMEMODE)objs[3];

        SetLuckyCoin();
        m_ScoreManager_TS = FindObjectOfType<ScoreManager_Classic_TS>();
        TestBackgroundTouchArea.Inst.SetTouchable(true);
    }

    /// <summary>
    /// The team board ranks on every team score by itself; there is no single top to wait for.
    /// </summary>
    public override void WaitForRecvScore()
    {
        UpdateTopSlot();
    }

    /// <summary>
    /// The leading team's best dancer is the top of the stage.
    /// </summary>
    public override void UpdateTopSlot()
    {
        if (m_ScoreManager_TS == null)
        {
            return;
        }
        int[] winners = m_ScoreManager_TS.GetWinnerSlot();
        if (winners.Length > 0 && SpotlightManager.Inst != null)
        {
            SpotlightManager.Inst.SetTopUserSlot(winners[0]);
        }
    }

    protected virtual TEAM GetWinner()
    {
        return m_ScoreManager_TS.m_WinnerTeam;
    }

    protected override IEnumerator Quit()
    {
        GameResult gameResult = null;
        yield return StartCoroutine(OpenGameResult(() => m_ScoreManager_TS.m_isRecvResult, _result => gameResult = _result));

        uint[] result = ComboManager.Inst.GetNoteResult();
        gameResult.Setting(m_ScoreManager_TS.m_TeamAResult, m_ScoreManager_TS.m_TeamBResult,
            result[1], result[2], result[3], result[4], result[5], result[6], GetWinner());
        GotoNextScene();

        Destroy(m_NetScenario);
        m_NetScenario = null;
    }
}
