/*
 * Runs the loading sequence for the bomb variant of classic mode as a coroutine. It loads the
 * stage if needed, then loads the note background particle and the two bomb effects one by one. It
 * requests the classic UI set, the win spot for challenge and title classic modes and the bomb UI,
 * then waits for each and ticks the loading bar. After the seed exchange, which includes a master
 * handoff, it creates a manager object with InGameManager_BombClassic and a camera, and gives it
 * the net scenario. It calls LoadingComplete only after the manager stops loading and half a
 * second has passed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

// 폭탄
public class InGame_Bomb_ClassicSceneCtrl : InGame_ClassicSceneCtrl 
{
	protected override IEnumerator SceneProgress()
	{
		m_loadingObjectCount = 20;
		UIManager.Inst.SetProgressCount(m_loadingObjectCount);

        // The next-master handler must be attached before SendSeed so a handoff during the seed
        // wait is seen; it is removed right after the seed arrives.
        EventHub.Inst.OnNextMaster_Ingame += HandleOnNextMaster_Ingame;

		MailAlert.Inst.HideAlert();

		UIManager.Inst.IncreaseProgress();

		if (PlayerInfo.Inst.m_OnBackground)
		{
			StageLoader.Inst.LoadStage(PlayerPrefs.GetInt("StageID"));
			while (StageLoader.Inst.m_isDone == false) 
			{
				yield return Yielders.EndOfFrame;
			}
		}

		UIManager.Inst.IncreaseProgress();

		// The mode is read once and decides which win effects are built below.
		GAMEMODE gameMode = SceneManager.GameMode;

		// 노트배경 파티클을 생성한다.		
		LoadUI(PlayerInfo.Inst.WowParticle);
		while (UIManager.Inst.Loaded(PlayerInfo.Inst.WowParticle) == false) {
			yield return Yielders.EndOfFrame;
		}

		// UI를 불러온다.
		UIManager.Inst.CreateIndependentUI(UITYPE.BOMB_ENDING_EFFECT);
		while (UIManager.Inst.Loaded(UITYPE.BOMB_ENDING_EFFECT) == false) {
			yield return Yielders.EndOfFrame;
		}

		UIManager.Inst.IncreaseProgress();

		UIManager.Inst.CreateIndependentUI(UITYPE.BOMB_INTRO);
		while (UIManager.Inst.Loaded(UITYPE.BOMB_INTRO) == false) {
			yield return Yielders.EndOfFrame;
		}

		UIManager.Inst.IncreaseProgress();
		LoadUI(UITYPE.CLASSIC_COMBO);
		LoadUI(UITYPE.CLASSIC_JUDGEEFFECT);
		LoadUI(UITYPE.CLASSIC_KEYNOTEBAR);
		LoadUI(UITYPE.CLASSIC_INPUT);
		LoadUI(UITYPE.CLASSIC_MUSICINFO);
		LoadUI(UITYPE.CLASSIC_FEVERTIME);
		LoadUI(UITYPE.FEVER_EFFECT);
		LoadUI(UITYPE.INGAME_SHORTCUT);
		UIManager.Inst.CreateIndependentUI(UITYPE.SPOTLIGHT_TS);
		LoadUI(UITYPE.SHORTCHAT_WINDOW);

		// 시보 이펙트를 만들어 둔다.
		if (gameMode == GAMEMODE.CHALLENGE_CLASSIC)
		{
			// 도전고전
			LoadUI(PlayerInfo.Inst.WinParticle);
			UIManager.Inst.CreateIndependentUI(UITYPE.WIN_SPOT);
			while (UIManager.Inst.Loaded(UITYPE.WIN_SPOT) == false) {
				yield return Yielders.EndOfFrame;
			}
		}
		else if (gameMode == GAMEMODE.TITLE_CLASSIC)
		{
			// 방송고전
			UIManager.Inst.CreateIndependentUI(UITYPE.WIN_SPOT);
			while (UIManager.Inst.Loaded(UITYPE.WIN_SPOT) == false) {
				yield return Yielders.EndOfFrame;
			}
		}

		// 폭탄 이펙트를 만들어 둔다.
		LoadUI(UITYPE.BOMB_UI);
		while (UIManager.Inst.Loaded(UITYPE.BOMB_UI) == false) {
			yield return Yielders.EndOfFrame;
		}

		UIManager.Inst.IncreaseProgress();


		while (UIManager.Inst.Loaded(UITYPE.CLASSIC_COMBO) == false) {
			yield return Yielders.EndOfFrame;
		}
		UIManager.Inst.IncreaseProgress();

		while (UIManager.Inst.Loaded(UITYPE.CLASSIC_JUDGEEFFECT) == false) {
			yield return Yielders.EndOfFrame;
		}
		// The judge effect is told to skip mission judging as soon as it has loaded, before the
		// game manager exists.
		UIManager.Inst.UIObj(UITYPE.CLASSIC_JUDGEEFFECT).GetComponent<JudgeRnd_Classic>().SkipMissionJudge(true);
		UIManager.Inst.IncreaseProgress();

		while (UIManager.Inst.Loaded(UITYPE.CLASSIC_KEYNOTEBAR) == false) {
			yield return Yielders.EndOfFrame;
		}
		UIManager.Inst.IncreaseProgress();

		while (UIManager.Inst.Loaded(UITYPE.CLASSIC_INPUT) == false) {
			yield return Yielders.EndOfFrame;
		}
		UIManager.Inst.IncreaseProgress();

		while (UIManager.Inst.Loaded(UITYPE.CLASSIC_MUSICINFO) == false) {
			yield return Yielders.EndOfFrame;
		}
		UIManager.Inst.IncreaseProgress();

		while (UIManager.Inst.Loaded(UITYPE.CLASSIC_FEVERTIME) == false) {
			yield return Yielders.EndOfFrame;
		}
		UIManager.Inst.IncreaseProgress();

		while (UIManager.Inst.Loaded(UITYPE.FEVER_EFFECT) == false) {
			yield return Yielders.EndOfFrame;
		}
		UIManager.Inst.IncreaseProgress();

		while (UIManager.Inst.Loaded(UITYPE.INGAME_SHORTCUT) == false) {
			yield return Yielders.EndOfFrame;
		}
		UIManager.Inst.IncreaseProgress();

		while (UIManager.Inst.Loaded(UITYPE.SPOTLIGHT_TS) == false) {
			yield return Yielders.EndOfFrame;
		}
		UIManager.Inst.IncreaseProgress();

		while (UIManager.Inst.Loaded(UITYPE.SHORTCHAT_WINDOW) == false) {
			yield return Yielders.EndOfFrame;
		}
		UIManager.Inst.IncreaseProgress();

		// 멀티 이면서 마스터 인 경우
		NetScenario_Ingame Net = GameObject.FindObjectOfType<NetScenario_Ingame>();
		Net.SendSeed();
		// The wait lasts until the seed is received; if this client is named next master
		// meanwhile, it switches to master, clears the flag and resends the seed.
		while (Net.RecvSeed == false) {
			yield return Yielders.EndOfFrame;
			if (m_isNextMaster == true) {
				Net.Master(true);
				m_isNextMaster = false;
				Net.SendSeed();
			}
		}

		EventHub.Inst.OnNextMaster_Ingame -= HandleOnNextMaster_Ingame;
		UIManager.Inst.IncreaseProgress();
		
		// The manager and camera objects are added to m_LoadObj as they are created.
		m_Manager = new GameObject("Classic_Manager");
		m_LoadObj.Add(m_Manager);
		var temp = m_Manager.AddComponent<InGameManager_BombClassic>();		
		UIManager.Inst.IncreaseProgress();

		GameObject CameraObj = Instantiate(Resources.Load("Camera/CameraAni_BS_Classic")) as GameObject;
		// The `as` cast yields null when the loaded asset is not a GameObject; then only a log
		// line is written, the manager gets no camera control, and loading goes on with null added
		// to m_LoadObj.
		if( CameraObj == null ) {
			DEBUG.Log( "카메라 컨트롤 없음" );
		}
		else {
			temp.SetCameraCtrl( CameraObj.GetComponent<CameraCtrl_Classic>() );
		}
		m_LoadObj.Add(CameraObj);

		UIManager.Inst.IncreaseProgress();

		temp.SetNetScenario( Net );
		// The manager's m_NowLoading flag is polled only after it has been given the net scenario.
		while (temp.m_NowLoading == true) {
			yield return Yielders.EndOfFrame;
		}
		UIManager.Inst.IncreaseProgress();
		
		// A fixed half-second pause comes before loading is declared complete.
		yield return new WaitForSeconds(0.5f);

		LoadingComplete();
	}
}
