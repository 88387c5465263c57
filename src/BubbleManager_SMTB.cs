using UnityEngine;
using System.Collections;

/// <summary>
/// Bubble manager of the show-me-the-beat modes: three teams of two, ranked on the SMTB board
/// (SMTB_Score), whose leading team dances in the show time and whose results, per team, fill
/// the result screen.
/// </summary>
public class BubbleManager_SMTB : BubbleManager
{
    SMTB_Score m_SMTBScore = null;

    public override void ReadyBubbleMode(object[] objs)
    {
        m_CharManager = (CharManager_Bubble)objs[0];
        m_NetScenario = (NetScenario_Ingame)objs[1];
        m_CameraCtrl = (CameraCtrl_Base)objs[2];
        m_GameMode = (GAMEMODE)objs[3];

        SetLuckyCoin();
        GameObject board = GameObject.Find("SMTB_Score");
        m_SMTBScore = board != null ? board.GetComponent<SMTB_Score>() : FindObjectOfType<SMTB_Score>();
        TestBackgroundTouchArea.Inst.SetTouchable(true);
    }

    /// <summary>
    /// The SMTB modes go straight to the song; the board is already laid out.
    /// </summary>
    protected override void PreRunningMethod()
    {
        m_CameraCtrl.StartCamera();
        StartCoroutine(iStartBubbleMode());
    }

    /// <summary>
    /// The board ranks itself on every team score; the leading team's first dancer is the top.
    /// </summary>
    public override void WaitForRecvScore()
    {
        UpdateTopSlot();
    }

    public override void UpdateTopSlot()
    {
        if (m_SMTBScore == null)
        {
            return;
        }
        int[] winners = m_SMTBScore.GetWinnerSlot();
        if (winners != null && winners.Length > 0 && SpotlightManager.Inst != null)
        {
            SpotlightManager.Inst.SetTopUserSlot(winners[0]);
        }
    }

    public override void SendCrazy()
    {
        m_NetScenario.SendCrazy();
    }

    protected override IEnumerator Quit()
    {
        GameResult gameResult = null;
        yield return StartCoroutine(OpenGameResult(() => m_SMTBScore.m_isRecvResult, _result => gameResult = _result));

        uint[] result = ComboManager.Inst.GetNoteResult();
        gameResult.Setting(m_SMTBScore.m_TeamA, m_SMTBScore.m_TeamB, m_SMTBScore.m_TeamC,
            result[1], result[2], result[3], result[4], result[5], result[6], m_SMTBScore.GetTeamRank());
        GotoNextScene();

        Destroy(m_NetScenario);
        m_NetScenario = null;
    }
}
