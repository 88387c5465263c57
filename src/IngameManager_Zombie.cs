/*
 * Runs the zombie game mode's flow on top of the classic in-game manager. Co_Start plays the NPC
 * intro for 5 seconds before the music, key and timeline coroutines start, and it schedules
 * EndGame for the song's length. A ForcedQuit event, raised when everyone is a zombie, cuts the
 * song short. It counts the unplayed missions as misses and sends the end packet 3 seconds later.
 * Quit then shows the character result, waits for the result UI and the server result, and fills
 * them in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IngameManager_Zombie : InGameManager_Classic
{
    protected override void Awake()
    {     
        base.Awake();

        EventHub.Inst.OnForcedQuit += ForcedQuit;

        m_isSendMissionOn = true;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        EventHub.Inst.OnForcedQuit -= ForcedQuit;
    }

    public override void StartGame()
    {
        StartCoroutine(Co_Start());
    }

    IEnumerator Co_Start()
    {
        m_NowLoading = false;
        SpotlightManager.Inst.StartPosCorrection();
        StartCamera();

        (m_CharMgr as CharManager_Zombie_Classic).ZombieNPC_Intro();

        ZombieIngameUI.Inst.OnIntro();
        yield return Yielders.GetSecond(5f);

        SoundManager.Inst.PlayMusic_Ingame();

        m_PlayStartTime = Time.realtimeSinceStartup;

        m_keystartCoroutine = StartCoroutine(KeyStart());
        m_timelineCoroutine = StartCoroutine(Timeline());

        // EndGame runs once the song's length has passed, unless ForcedQuit cancels it first.
        Invoke("EndGame", m_NowPlayMusic.Time);    

        m_isStartGame = true;
    }

    void ForcedQuit()
    {
        // Ignored once the game has already ended, so a late event cannot end it twice.
        if (m_EndGame)
            return;
        EventHub.FeverTime(false);
        CancelInvoke("EndGame");
        // Every mission not yet reached counts as a miss and clears the all flag. For example, 40
        // keys with 25 done adds 15 misses.
        uint TotalMissionCount = (uint)m_Key.Count;
        if (TotalMissionCount != m_NowMission)
        {
            uint number = TotalMissionCount - m_NowMission;
            m_Miss += number;
            m_isAll = false;
        }

        RemoveIngameUI();

        // Cancels every remaining Invoke on this object, not only EndGame, before PlayResult is
        // scheduled below.
        CancelInvoke();
        SoundManager.Inst.StopBGM();
        m_isJudgeComplete = true;
        EventHub.IngameEnd();
        HideKeynotePanel();
        Invoke("PlayResult", 3f);
    }

    void PlayResult()
    {
        SendEndPacket();
    }

    public override void EndGame()
    {
        RemoveIngameUI();
        SendEndPacket();
    }

    protected override void FirstMissionStart()
    {
        base.FirstMissionStart();
        (m_CharMgr as CharManager_Zombie_Classic).ZombieNPC_Mission();       
    }

    protected override IEnumerator Quit()
    {
        (m_CharMgr as CharManager_Zombie_Classic).Result(ZombieIngameUI.Inst.IsAlive);

        m_CameraCtrl.ResultCamera();
        yield return Yielders.GetSecond(5f);

        UIManager.Inst.CreateUI(UITYPE.GAMERESULT);
        
        // The waits run in order: the result UI must load, then become active, then the score
        // result must arrive from the server. Only after that are the judge counts filled in.
        while (!UIManager.Inst.Loaded(UITYPE.GAMERESULT))
        {
            yield return Yielders.EndOfFrame;
        }

        GameResult temp = UIManager.Inst.UIObj(UITYPE.GAMERESULT).GetComponent<GameResult>();
        temp.SetMode(GAMEMODE.INDIVIDUAL_CLASSIC);
        while (!temp.IsActive)
        {
            yield return Yielders.EndOfFrame;
        }

        while (!m_ScoreMgr.m_isRecvResult)
        {
            yield return Yielders.EndOfFrame;
        }

        temp.Setting(m_ScoreMgr.m_Result, m_Wow, m_Cool, m_Normal, m_Bad, m_Miss, m_MaxCombo);

        GotoNextScene();
    }
}
