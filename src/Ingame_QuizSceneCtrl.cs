/*
 * Builds the quiz scene step by step while advancing the loading progress. It creates the quiz
 * manager, waits for each UI to load, and wires the chat window into the quiz UI. It reloads the
 * stage after a return from the background, then initializes characters, the camera and the ending
 * effect. It then follows the manager's network start states one at a time. Loading finishes and
 * the opening starts only after the last state passes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ingame_QuizSceneCtrl : SceneCtrl
{
    protected bool m_isNextMaster = false;

    protected override IEnumerator SceneProgress()
    {
        MailAlert.Inst.HideAlert();
        UIManager.Inst.SetProgressCount(11);
        // The manager object and the camera are both added to m_LoadObj.
        GameObject goManager = new GameObject("Quiz_Manager");
        m_LoadObj.Add(goManager);
        InGameManager_Quiz ingameManager = goManager.AddComponent<InGameManager_Quiz>();

        LoadUI( UITYPE.INGAMEQUIZ_UI );
        while (!UIManager.Inst.Loaded(UITYPE.INGAMEQUIZ_UI))
            yield return Yielders.EndOfFrame;

        // The component is read only after the loaded check passes.
        IngameQuizUI quizUi = UIManager.Inst.UIObj(UITYPE.INGAMEQUIZ_UI).GetComponent<IngameQuizUI>();
        ingameManager.ingameUI = quizUi;

		LoadUI( UITYPE.CHATWINDOW_WAITINGROOM );
        while (!UIManager.Inst.Loaded(UITYPE.CHATWINDOW_WAITINGROOM))
            yield return Yielders.EndOfFrame;
        
        LoadUI(UITYPE.EMOTION);
        while (!UIManager.Inst.Loaded(UITYPE.EMOTION))
            yield return Yielders.EndOfFrame;

		LoadUI(UITYPE.PLAYLIST_CONTROLLER);
		while (!UIManager.Inst.Loaded(UITYPE.PLAYLIST_CONTROLLER))
			yield return Yielders.EndOfFrame;

        UIManager.Inst.IncreaseProgress();

        GameObject goChatwindow = UIManager.Inst.UIObj(UITYPE.CHATWINDOW_WAITINGROOM);
        // The game info bar inside the chat window is hidden for this scene.
        goChatwindow.GetComponentInChildren<GameInfoBar>().gameObject.SetActive(false);

        // The quiz UI toggles this window in several phases, so it must be set before any phase
        // runs.
        quizUi.goChatwindow = goChatwindow;

        UIManager.Inst.IncreaseProgress();

        GAMEMODE gameMode = SceneManager.GameMode;

        if (PlayerInfo.Inst.m_OnBackground)
        {
            // The stage ID is read from PlayerPrefs.
            StageLoader.Inst.LoadStage(PlayerPrefs.GetInt("StageID"));
            while (!StageLoader.Inst.m_isDone)
            {
                yield return Yielders.EndOfFrame;
            }
        }

        UIManager.Inst.IncreaseProgress();

        CharManager_Quiz m_charMgr = FindObjectOfType<CharManager_Quiz>();
        // The character manager is assigned before the rewards are set and before CheckUserCount.
        // CheckUserCount reads the user count and so runs only after loading ends.
        m_charMgr.Init(gameMode, quizUi.uiAtlas);
        ingameManager.charManager = m_charMgr;
        ingameManager.SetQuizReward();

        while (m_charMgr.Loading)
            yield return Yielders.EndOfFrame;

        quizUi.CheckUserCount();

        UIManager.Inst.IncreaseProgress();

        GameObject CameraObj = Instantiate(Resources.Load("Camera/Quiz_CameraCtrl")) as GameObject;
        CameraCtrl_Quiz camCtrl = CameraObj.GetComponent<CameraCtrl_Quiz>();
        // The camera and the manager each hold a reference to the other.
        camCtrl.quizManager = ingameManager;
        ingameManager.cameraCtrl = camCtrl;

        m_LoadObj.Add(CameraObj);

        UIManager.Inst.IncreaseProgress();

		UIManager.Inst.CreateIndependentUI( UITYPE.BOMB_ENDING_EFFECT, true );
		while (!UIManager.Inst.Loaded(UITYPE.BOMB_ENDING_EFFECT))
			yield return Yielders.EndOfFrame;

        UIManager.Inst.IncreaseProgress();

        // The network start moves through RandomSeed, QuizInfo, ImageDownload, Latendcy and StartTime. Each
        // loop waits for one phase, so these loops must stay in this order.
        ingameManager.IngameNetStart();
        while (ingameManager.currentNetState == InGameManager_Quiz.QuizStartNetState.None)
        {
            yield return Yielders.EndOfFrame;
        }

        while (ingameManager.currentNetState == InGameManager_Quiz.QuizStartNetState.RandomSeed)
        {
            yield return Yielders.EndOfFrame;
        }

        while (ingameManager.currentNetState == InGameManager_Quiz.QuizStartNetState.QuizInfo)
        {
            yield return Yielders.EndOfFrame;
        }

        UIManager.Inst.IncreaseProgress();

        while (ingameManager.currentNetState == InGameManager_Quiz.QuizStartNetState.ImageDownload)
        {
            yield return Yielders.EndOfFrame;
        }

        UIManager.Inst.IncreaseProgress();

        while (ingameManager.currentNetState == InGameManager_Quiz.QuizStartNetState.Latendcy)
        {
            yield return Yielders.EndOfFrame;
        }

        UIManager.Inst.IncreaseProgress();


        while (ingameManager.currentNetState == InGameManager_Quiz.QuizStartNetState.StartTime)
        {
            yield return Yielders.EndOfFrame;
        }

        UIManager.Inst.IncreaseProgress();

        yield return Yielders.EndOfFrame;
        // The opening starts only after loading is reported complete.
        LoadingComplete();
        ingameManager.StartOpening();
    }
}
