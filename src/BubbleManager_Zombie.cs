/*
 * Runs the zombie version of the bubble dance round. ReadyBubbleMode takes the shared managers.
 * StartBubbleMode plays a timed intro before the base round starts, and the first keynote sets the
 * zombie NPC dancing. The round ends either normally through EndBubbleMode or early through
 * FailZombieMode once every player counts as a zombie, and both paths return at once when
 * m_EndGame is set. Quit stages the ending, then waits for the result UI, the server score result
 * and the note results before moving to the next scene.
 */
using UnityEngine;
using System.Collections;

public class BubbleManager_Zombie : BubbleManager
{
    /// <summary>
    /// Set on the first DrawKeynote, so the NPC mission dance is started once per round.
    /// </summary>
    private bool m_attaked = false;

	public override void ReadyBubbleMode(object[] objs)
	{
		// objs must hold, in this order, the character manager, the network scenario, the camera
		// controller and the game mode; any other order fails these casts.
		m_CharManager = (CharManager_Bubble)objs[0];
		m_NetScenario = (NetScenario_Ingame)objs[1];
		m_CameraCtrl = (CameraCtrl_Base)objs[2];
		m_GameMode = (GAMEMODE)objs[3];

		SetLuckyCoin();
		m_ScoreManager = FindObjectOfType<ScoreManager_Classic>();
        TestBackgroundTouchArea.Inst.SetTouchable(true);
	}

    public override void StartBubbleMode()
    {
        StartCoroutine(Co_Intro());
    }

    IEnumerator Co_Intro()
    {
        m_CameraCtrl.FixedCamera();
        m_CameraCtrl.DefaultCamera(6);
        yield return Yielders.EndOfFrame;

        ZombieIngameUI.Inst.OnIntro();
        (m_CharManager as CharManager_Zombie_Bubble).ZombieNPC_Intro();

        // Waits on wall-clock time, so the 2-second intro does not follow Time.timeScale.
        System.DateTime targetTime = System.DateTime.Now.AddSeconds(2);
        while (System.DateTime.Now < targetTime)
        {
            yield return Yielders.EndOfFrame;
        }

        m_CameraCtrl.StartCamera();
        StartCoroutine(iStartBubbleMode());
    }

    protected override void DrawKeynote(uint mission)
    {
        if (m_attaked == false)
        {
            m_attaked = true;
            (m_CharManager as CharManager_Zombie_Bubble).ZombieNPC_Mission();
        }

        base.DrawKeynote(mission);
    }

    public override void StartShowTime()
    {
        ZombieIngameUI.Inst.OnDanceTime(true);

        base.StartShowTime();
    }

	public override void EndShowTime()
	{
        ZombieIngameUI.Inst.OnDanceTime(false);

        EventHub.MoveTop(0, true);
		m_CameraCtrl.EndDanceCamera();
		MissionManager.Inst.EndDanceTime();
	}

    public override void EndBubbleMode()
    {
        if (m_EndGame)
            return;

        EndBubble();
        SendEndPacket();
    }

    protected override IEnumerator Quit()
    {
		// The ending runs for 5 wall-clock seconds before the result UI is requested.
		SpotlightManager.Inst.OffSpotlightImmediate_WhileShowTime();
        m_CameraCtrl.ResultCamera();
        (m_CharManager as CharManager_Zombie_Bubble).Result(ZombieIngameUI.Inst.IsAlive);

        System.DateTime targetTime = System.DateTime.Now.AddSeconds(5);
        while (System.DateTime.Now < targetTime)
        {
            yield return Yielders.EndOfFrame;
        }

        UIManager.Inst.CreateUI(UITYPE.GAMERESULT);
        while (!UIManager.Inst.Loaded(UITYPE.GAMERESULT))
        { yield return Yielders.EndOfFrame; }

        GameResult gameResult = UIManager.Inst.UIObj(UITYPE.GAMERESULT).GetComponent<GameResult>();
        gameResult.SetMode(m_GameMode);
        while (!gameResult.IsActive)
        { yield return Yielders.EndOfFrame; }
        // The result UI is filled only after the score manager reports that the server result has
        // arrived.
        while (!m_ScoreManager.m_isRecvResult) { yield return Yielders.EndOfFrame; }
        uint[] _result = ComboManager.Inst.GetNoteResult();
        gameResult.Setting(
            m_ScoreManager.m_Result,
            _result[1], _result[2],
            _result[3], _result[4],
            _result[5], _result[6]);
        GotoNextScene();

		Destroy(m_NetScenario);
		m_NetScenario = null;
    }

    public void FailZombieMode()
    {
        if (m_EndGame)
            return;

        // ForcedEnd runs at once, and SendEndPacket follows after a 2-second wall-clock wait in
        // Co_FailZombieMode.
        ForcedEnd(false);
        StartCoroutine(Co_FailZombieMode());
    }

    System.Collections.IEnumerator Co_FailZombieMode()
    {
        System.DateTime targetTime = System.DateTime.Now.AddSeconds(2);
        while (System.DateTime.Now < targetTime)
        {
            yield return Yielders.EndOfFrame;
        }

        SendEndPacket();
    }

    public override void UpdateScore() { }
}
