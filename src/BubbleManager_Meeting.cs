using UnityEngine;
using System.Collections;

/// <summary>
/// Bubble manager of the meeting mode: before the song it asks the server for the meeting
/// (who stands where and who is partnered with whom) and reports InitedMeetingMode once the
/// server has answered. The meeting board (ScoreManager_Meeting) ranks the couples and gives
/// the result. As in the meeting classic, the missions take the turns in order (the men propose,
/// the women propose, two couple missions, then the men move on) and the song ends in the vote.
/// </summary>
public class BubbleManager_Meeting : BubbleManager
{
    ScoreManager_Meeting m_ScoreManager_Meeting = null;
    int m_TurnCount = 0;

    public bool InitedMeetingMode { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        EventHub.Inst.OnRecvMeetingInitComplete += RecvMeetingInitComplete;
    }

    protected override void OnDestroy()
    {
        if (EventHub.Inst != null)
        {
            EventHub.Inst.OnRecvMeetingInitComplete -= RecvMeetingInitComplete;
        }
        base.OnDestroy();
    }

    public override void ReadyBubbleMode(object[] objs)
    {
        m_CharManager = (CharManager_Bubble)objs[0];
        m_NetScenario = (NetScenario_Ingame)objs[1];
        m_CameraCtrl = (CameraCtrl_Base)objs[2];
        m_GameMode = (GAMEMODE)objs[3];

        SetLuckyCoin();
        GameObject board = UIManager.Inst.UIObj(UITYPE.MEETING_SCORE);
        m_ScoreManager_Meeting = board != null ? board.GetComponent<ScoreManager_Meeting>() : null;
        TestBackgroundTouchArea.Inst.SetTouchable(true);

        InitedMeetingMode = false;
        m_NetScenario.ReqMeetingInit();
    }

    void RecvMeetingInitComplete()
    {
        InitedMeetingMode = true;
        if (m_ScoreManager_Meeting != null && SpotlightManager.Inst is SpotlightManager_Meeting)
        {
            ((SpotlightManager_Meeting)SpotlightManager.Inst).SetMeetingMode(m_ScoreManager_Meeting);
        }
    }

    /// <summary>
    /// The leading couple is the top of the stage.
    /// </summary>
    public override void WaitForRecvScore()
    {
        UpdateTopSlot();
    }

    public override void UpdateTopSlot()
    {
        if (m_ScoreManager_Meeting == null)
        {
            return;
        }
        int[] winners = m_ScoreManager_Meeting.GetWinnerSlot();
        if (winners.Length > 0 && SpotlightManager.Inst != null)
        {
            SpotlightManager.Inst.SetTopUserSlot(winners[0]);
        }
    }

    protected override void StartMission(uint mission)
    {
        base.StartMission(mission);
        MeetingTurn turn = (MeetingTurn)(m_TurnCount % 4);
        // After the second couple mission the men move on to the next partner.
        if (m_TurnCount++ > 0 && turn == MeetingTurn.Propose_Male)
        {
            ((CharManager_MeetingBubble)m_CharManager).MoveNext();
            MeetingMode_UI.Inst.MoveNext();
        }
        MeetingMode_UI.Inst.m_NowTurn = turn;
        MeetingMode_UI.Inst.SetMissionCount(mission);
        MeetingMode_UI.Inst.SetTurnLabelState(turn == MeetingTurn.Propose_Male ? MeetingModeLabelType.Propose_Male
            : turn == MeetingTurn.Propose_Female ? MeetingModeLabelType.Propose_Female : MeetingModeLabelType.CoupleMissin);
    }

    /// <summary>
    /// The end packet goes once the vote has ended, as in the meeting classic.
    /// </summary>
    public override void EndBubbleMode()
    {
        if (m_EndGame)
        {
            return;
        }
        EndBubble();
        MeetingMode_UI.Inst.StartVote(_end => SendEndPacket());
    }

    protected override IEnumerator Quit()
    {
        GameResult gameResult = null;
        yield return StartCoroutine(OpenGameResult(() => m_ScoreManager_Meeting.m_isRecvResult, _result => gameResult = _result));

        uint[] result = ComboManager.Inst.GetNoteResult();
        gameResult.Setting(m_ScoreManager_Meeting.m_Result, result[1], result[2], result[3], result[4], result[5], result[6]);
        GotoNextScene();

        Destroy(m_NetScenario);
        m_NetScenario = null;
    }
}
