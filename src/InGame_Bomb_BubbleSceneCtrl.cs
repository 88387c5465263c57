/*
 * Runs the loading sequence for the bomb variant of bubble mode as a coroutine, stepping the
 * loading bar once per stage. It loads the stage if needed and sets up music and keynote, then
 * requests every UI at once and waits for each in a fixed order. It adds a BubbleManager_Bomb to
 * the bubble UI, syncs the random seed with the other clients and prepares characters and camera.
 * It then readies bubble mode, gives the bomb UI its user list and waits for a latency reply
 * before starting. It uses the inherited m_latency, m_charMgr and m_isNextMaster, which the base
 * class handlers fill in.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 폭탄 버블.
/// </summary>
public class InGame_Bomb_BubbleSceneCtrl : InGame_BubbleSceneCtrl {
	#region 갱신

	/// <summary>
	/// There are twenty IncreaseProgress calls on the full path, matching the count set here;
	/// adding or removing a stage means changing both.
	/// </summary>
	protected override IEnumerator SceneProgress() {
		m_loadingObjectCount = 20;
		UIManager.Inst.SetProgressCount(m_loadingObjectCount);

        // The handler is attached before the seed exchange so a master handoff announced during
        // loading is caught; it is removed again once the seed has arrived.
        EventHub.Inst.OnNextMaster_Ingame += HandleOnNextMaster_Ingame;

		MailAlert.Inst.HideAlert();

		UIManager.Inst.IncreaseProgress();

		if (PlayerInfo.Inst.m_OnBackground)
		{
			// The stage is reloaded from the saved StageID only when PlayerInfo reports
			// m_OnBackground, and loading waits until the loader reports it is done.
			StageLoader.Inst.LoadStage(PlayerPrefs.GetInt("StageID"));
			while (StageLoader.Inst.m_isDone == false) 
			{
				yield return Yielders.EndOfFrame;
			}
		}

		UIManager.Inst.IncreaseProgress();
        
        // 배경음을 설정한다
		SoundManager.Inst.StopBGM();
        GAMEMODE currentMode = SceneManager.GameMode;
        // The music, difficulty and keynote file all come from the one MusicInfo looked up by the
        // saved bubble music ID and the current mode, so the notes match the BGM.
        MusicInfo musicInfo = SoundManager.MusicInfoTable.GetMusicInfo(PlayerPrefs.GetInt("MusicID_Bubble"), currentMode);
        KeyNoteInfo.Inst.SetLevelOfDifficulty(musicInfo.Difficulty);
        KeyNoteInfo.Inst.LoadFile(musicInfo.Keynote);
        SoundManager.Inst.SetBGM(musicInfo);

        while (SoundManager.Inst.IsReadyToPlay() == false) {
			yield return Yielders.EndOfFrame;
		}

		UIManager.Inst.IncreaseProgress();

		// UI를 불러온다.
		LoadUI(UITYPE.BUBBLE_UI);
		LoadUI(PlayerInfo.Inst.BubbleTouchParticle);
		LoadUI(UITYPE.CLASSIC_MUSICINFO);
		LoadUI(UITYPE.FEVER_EFFECT);
		LoadUI(UITYPE.INGAME_SHORTCUT);
		LoadUI(UITYPE.SHORTCHAT_WINDOW);
		UIManager.Inst.CreateIndependentUI(UITYPE.SPOTLIGHT_TS);
		LoadUI(UITYPE.BOMB_UI);
		UIManager.Inst.CreateIndependentUI(UITYPE.BOMB_INTRO);
		UIManager.Inst.CreateIndependentUI(UITYPE.BOMB_ENDING_EFFECT);


		// All UIs were requested above, so these waits run in request order and later ones may
		// pass at once; each still adds one progress step.
		while (UIManager.Inst.Loaded(UITYPE.BUBBLE_UI) == false) {
			yield return Yielders.EndOfFrame;
		}
		UIManager.Inst.IncreaseProgress();

		while (UIManager.Inst.Loaded(PlayerInfo.Inst.BubbleTouchParticle) == false) {
			yield return Yielders.EndOfFrame;
		}
		UIManager.Inst.IncreaseProgress();

		Transform bubbleUIRootTrans = UIManager.Inst.UIObj(UITYPE.BUBBLE_UI).transform;
		// Transform.Find returns null if the bubble UI has no "Bubble Manager" child, and the next
		// line would then throw.
		Transform bubbleMgrTrans = bubbleUIRootTrans.Find("Bubble Manager");		
		var bubbleMgr = bubbleMgrTrans.gameObject.AddComponent<BubbleManager_Bomb>();		
		var keynoteEffect = UIManager.Inst.UIObj(PlayerInfo.Inst.BubbleTouchParticle).transform;
		// The touch-effect prefab must hold children named "Single Effect" and "Drag Effect" that
		// carry a ParticleSystem, or these lookups fail.
		bubbleMgr.SingleParticle = keynoteEffect.Find("Single Effect").GetComponent<ParticleSystem>();
		bubbleMgr.DragParticle = keynoteEffect.Find("Drag Effect").GetComponent<ParticleSystem>();

		while (UIManager.Inst.Loaded(UITYPE.CLASSIC_MUSICINFO) == false) {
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

		while (UIManager.Inst.Loaded(UITYPE.SHORTCHAT_WINDOW) == false) {
			yield return Yielders.EndOfFrame;
		}
		UIManager.Inst.IncreaseProgress();

		while (UIManager.Inst.Loaded(UITYPE.SPOTLIGHT_TS) == false) {
			yield return Yielders.EndOfFrame;
		}
		UIManager.Inst.IncreaseProgress();

		while (UIManager.Inst.Loaded(UITYPE.BOMB_UI) == false) {
			yield return Yielders.EndOfFrame;
		}
		UIManager.Inst.IncreaseProgress();

		while (UIManager.Inst.Loaded(UITYPE.BOMB_INTRO) == false) {
			yield return Yielders.EndOfFrame;
		}
		UIManager.Inst.IncreaseProgress();

		while (UIManager.Inst.Loaded(UITYPE.BOMB_ENDING_EFFECT) == false) {
			yield return Yielders.EndOfFrame;
		}
		UIManager.Inst.IncreaseProgress();

		// 멀티 이면서 마스터 인 경우 동기화 루틴
		var netScenario = GameObject.FindObjectOfType<NetScenario_Ingame>();
		netScenario.SendSeed();
		while (netScenario.RecvSeed == false) {
			yield return Yielders.EndOfFrame;
			// The flag is checked after each frame; when this client has been named the next
			// master it takes the master role, clears the flag so this runs once, and sends the
			// seed again.
			if (m_isNextMaster == true) {
				netScenario.Master(true);
				m_isNextMaster = false;
				netScenario.SendSeed();
			}
		}

		UIManager.Inst.IncreaseProgress();
		
		EventHub.Inst.OnNextMaster_Ingame -= HandleOnNextMaster_Ingame;
		
		// CharManager 준비한다.
		m_charMgr = GameObject.FindObjectOfType<CharManager_Bubble_Bomb>();
		// Characters are set up only after the seed has arrived, and loading waits first for the
		// characters and then for their dance data.
		m_charMgr.Init(currentMode);
		while (m_charMgr.Loading == true) {
			yield return Yielders.EndOfFrame;
		}

		UIManager.Inst.IncreaseProgress();

		while (m_charMgr.Loading_Dance == true) {
			yield return Yielders.EndOfFrame;
		}

		UIManager.Inst.IncreaseProgress();

		// 카메라 준비
		GameObject cameraObj = Instantiate(Resources.Load("Camera/CameraAni_BS_Bubble")) as GameObject;
		m_LoadObj.Add(cameraObj);

		UIManager.Inst.IncreaseProgress();

		// 다음 씬이 준비하는 것을 알림
		yield return Yielders.EndOfFrame;
        // The order of this array, with the character manager, net scenario, camera control and
        // mode, is the order ReadyBubbleMode receives them in.
        object[] readyParams = new object[]{m_charMgr, netScenario, cameraObj.GetComponent<CameraCtrl_Base>(), currentMode};
		BubbleManager.Inst.ReadyBubbleMode(readyParams);

		var bombMgr = UIManager.Inst.UIObj(UITYPE.BOMB_UI).GetComponent<BombManager>();
		// The user list comes from the character manager, so this must run after it has finished
		// loading; the intro flag is polled afterwards.
		bombMgr.SetUserList(m_charMgr.GetUserInfo());

		while (bombMgr.LoadedIntro == false) {
			yield return Yielders.EndOfFrame;
		}

		UIManager.Inst.IncreaseProgress();
		
		// 시작도 지연 시간 찾기 위한 루틴
		yield return Yielders.EndOfFrame;

		netScenario.Ping();
		// m_latency stays null until NotifyLatency stores the server reply to the ping.
		while (m_latency == null) {
			yield return Yielders.EndOfFrame;
		}

		UIManager.Inst.IncreaseProgress();

		// If the corrected play time is more than one second, the connection is reported lost and
		// the coroutine stops, so LoadingComplete is never called.
		if (TimeManager.CorrectPlayTime(m_latency) > 1f) {
			EventHub.NetConnect(false);
			yield break;
		}

		while (TimeManager.Compare(m_latency) == true) {
			yield return Yielders.EndOfFrame;
		}
		UIManager.Inst.IncreaseProgress();

		yield return Yielders.EndOfFrame;

		// 다음 씬 시작 알림
		BubbleManager.Inst.StartBubbleMode();

		LoadingComplete();
		// Users are removed here only after loading is complete and bubble mode has started.
		m_charMgr.ImplementRemoveUser();
	}
	#endregion
}
