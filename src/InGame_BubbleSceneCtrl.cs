/*
 * Controls loading and start-up of a bubble-mode scene and serves as the base for the bomb bubble
 * scene. Awake and OnDestroy attach and detach a latency listener that stores the server's reply
 * in m_latency. HandleOnNextMaster_Ingame raises m_isNextMaster, which the seed loop in
 * SceneProgress uses and clears. SceneProgress loads music, UI, seed sync, characters and camera
 * in order, waits on latency, and then starts bubble mode. DestroyScene also removes the character
 * manager object that loading located.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 버블모드 장면싱글을 관리한다
/// 1로딩
/// 2택타이밍(카운트) 보정
/// 3리드타임 대기
/// </summary>
public class InGame_BubbleSceneCtrl : SceneCtrl {
	
	// 서버로 부터 받은 지연 시간
	protected string m_latency;	
	/// <summary>
	/// Found by type during loading; a subclass may store a CharManager_Bubble_Bomb here, and
	/// DestroyScene destroys its GameObject.
	/// </summary>
	protected CharManager_Bubble m_charMgr;
    /// <summary>
    /// Set by HandleOnNextMaster_Ingame and cleared by the seed loop after this client takes the
    /// master role.
    /// </summary>
    protected bool m_isNextMaster = false;

	/// <summary>
	/// Overrides must call base, or latency replies are never stored and the ping wait in
	/// SceneProgress never ends.
	/// </summary>
	protected virtual void Awake()
	{
		EventHub.Inst.OnNotifyLatency += NotifyLatency;		
	}

	/// <summary>
	/// Detaches the latency listener attached in Awake so the hub holds no handler for a destroyed
	/// scene.
	/// </summary>
	protected virtual void OnDestroy()
	{
		EventHub.Inst.OnNotifyLatency -= NotifyLatency;
	}
	#region 갱신	
	
	/// <summary>
	/// The twenty IncreaseProgress calls on the full path match the count set here.
	/// </summary>
	protected override IEnumerator SceneProgress() {
		m_loadingObjectCount = 20;
		UIManager.Inst.SetProgressCount(m_loadingObjectCount);

        EventHub.Inst.OnNextMaster_Ingame += HandleOnNextMaster_Ingame;

		MailAlert.Inst.HideAlert();

		UIManager.Inst.IncreaseProgress();
		yield return Yielders.EndOfFrame;

		if (PlayerInfo.Inst.m_OnBackground)
		{
			StageLoader.Inst.LoadStage(PlayerPrefs.GetInt("StageID"));
			while (StageLoader.Inst.m_isDone == false) 
			{
				yield return Yielders.EndOfFrame;
			}
		}

		UIManager.Inst.IncreaseProgress();
        
        //배경음을 설정한다
		SoundManager.Inst.StopBGM();
        GAMEMODE currentMode = SceneManager.GameMode;
        MusicInfo musicInfo = SoundManager.MusicInfoTable.GetMusicInfo(PlayerPrefs.GetInt("MusicID_Bubble"), currentMode);
        KeyNoteInfo.Inst.SetLevelOfDifficulty(musicInfo.Difficulty);
        KeyNoteInfo.Inst.LoadFile(musicInfo.Keynote);
        SoundManager.Inst.SetBGM(musicInfo);
        // The coroutine waits until the sound manager reports the BGM ready to play before loading
        // any UI.
        while (SoundManager.Inst.IsReadyToPlay() == false) {
			yield return Yielders.EndOfFrame;
		}

		UIManager.Inst.IncreaseProgress();

		// 노트배경 파티클을 로드한다.
		LoadUI(PlayerInfo.Inst.WowParticle);
		while (UIManager.Inst.Loaded(PlayerInfo.Inst.WowParticle) == false) {
			yield return Yielders.EndOfFrame;
		}

		// UI를 불러온다.
		LoadUI(UITYPE.BUBBLE_UI);
		LoadUI(PlayerInfo.Inst.BubbleTouchParticle);
		LoadUI(UITYPE.CLASSIC_SCORE);
		LoadUI(UITYPE.CLASSIC_MUSICINFO);
		LoadUI(UITYPE.FEVER_EFFECT );
		LoadUI(UITYPE.INGAME_SHORTCUT);
		LoadUI(UITYPE.SHORTCHAT_WINDOW);
		UIManager.Inst.CreateIndependentUI(UITYPE.SPOTLIGHT);

		// Rank matches load the result UI, solo rank UI, win particle and win spot, wait for all
		// but the result UI (that wait comes later), and hide the solo rank UI once it exists.
		if (currentMode == GAMEMODE.RANK_BUBBLE) {
			// 랭킹매치는 결과 UI, 솔로랭킹 UI,이긴 파티클을 각각 로딩해오고 인게임 베이스에서 보여준다.
			LoadUI(UITYPE.RANKING_MATCH_RESULT);
			LoadUI(UITYPE.SOLO_RANK);
			LoadUI(PlayerInfo.Inst.WinParticle);
			UIManager.Inst.CreateIndependentUI(UITYPE.WIN_SPOT);
			
			while(UIManager.Inst.Loaded(UITYPE.WIN_SPOT) == false) {
				yield return Yielders.EndOfFrame;
			}

			while (UIManager.Inst.Loaded(UITYPE.SOLO_RANK) == false) {
				yield return Yielders.EndOfFrame;
			}
			while(UIManager.Inst.Loaded(PlayerInfo.Inst.WinParticle) == false) {
				yield return Yielders.EndOfFrame;
			}

			UIManager.Inst.UIObj(UITYPE.SOLO_RANK).GetComponent<SoloRank>().UIHide(true);
		}
		else if (PlayerPrefs.GetInt("ShadowPlayer") == 1 || currentMode == GAMEMODE.CHALLENGE_BUBBLE)
		{
			LoadUI(UITYPE.SOLO_RANK);
			while (UIManager.Inst.Loaded(UITYPE.SOLO_RANK) == false) {
				yield return Yielders.EndOfFrame;
			}
		}
		UIManager.Inst.IncreaseProgress();

		while (UIManager.Inst.Loaded(UITYPE.BUBBLE_UI) == false) {
			yield return Yielders.EndOfFrame;
		}
		UIManager.Inst.IncreaseProgress();

		while (UIManager.Inst.Loaded(PlayerInfo.Inst.BubbleTouchParticle) == false) {
			yield return Yielders.EndOfFrame;
		}
		UIManager.Inst.IncreaseProgress();

		Transform bubbleUIRootTrans = UIManager.Inst.UIObj(UITYPE.BUBBLE_UI).transform;
		Transform bubbleMgrTrans = bubbleUIRootTrans.Find("Bubble Manager");		
		// A plain BubbleManager is attached here; the bomb scene adds BubbleManager_Bomb instead.
		var bubbleMgr = bubbleMgrTrans.gameObject.AddComponent<BubbleManager>();		
		var keynoteEffect = UIManager.Inst.UIObj(PlayerInfo.Inst.BubbleTouchParticle).transform;
		bubbleMgr.SingleParticle = keynoteEffect.Find("Single Effect").GetComponent<ParticleSystem>();
		bubbleMgr.DragParticle = keynoteEffect.Find("Drag Effect").GetComponent<ParticleSystem>();

		while (UIManager.Inst.Loaded(UITYPE.CLASSIC_SCORE) == false) {
			yield return Yielders.EndOfFrame;
		}
		UIManager.Inst.IncreaseProgress();

		
		while (UIManager.Inst.Loaded(UITYPE.CLASSIC_MUSICINFO) == false) {
			yield return Yielders.EndOfFrame;
		}
		UIManager.Inst.IncreaseProgress();


		while (UIManager.Inst.Loaded(UITYPE.FEVER_EFFECT ) == false) {
			yield return Yielders.EndOfFrame;
		}
		UIManager.Inst.IncreaseProgress();

		
		while (UIManager.Inst.Loaded(UITYPE.INGAME_SHORTCUT) == false) {
			yield return Yielders.EndOfFrame;
		}
		UIManager.Inst.IncreaseProgress();

		
		while (UIManager.Inst.Loaded(UITYPE.SPOTLIGHT) == false) {
			yield return Yielders.EndOfFrame;
		}
		UIManager.Inst.IncreaseProgress();

		
		while (UIManager.Inst.Loaded(UITYPE.SHORTCHAT_WINDOW) == false) {
			yield return Yielders.EndOfFrame;
		}
		UIManager.Inst.IncreaseProgress();

		// The result UI requested only in rank mode is waited for here, but the progress step
		// counts in every mode.
		if (currentMode == GAMEMODE.RANK_BUBBLE) {
			while (UIManager.Inst.Loaded(UITYPE.RANKING_MATCH_RESULT) == false) {
				yield return Yielders.EndOfFrame;
			}
		}
		UIManager.Inst.IncreaseProgress();

		// 멀티 이면서 마스터 인 경우 동기화 루틴
		var netScenario = GameObject.FindObjectOfType<NetScenario_Ingame>();
		netScenario.SendSeed();
		// After each frame, if this client has been named next master, it becomes master, clears
		// the flag and sends the seed again; the loop ends only once a seed is received.
		while (netScenario.RecvSeed == false) {
			yield return Yielders.EndOfFrame;
			if (m_isNextMaster == true) {
				netScenario.Master(true);
				m_isNextMaster = false;
				netScenario.SendSeed();
			}
		}

		UIManager.Inst.IncreaseProgress();
		

		EventHub.Inst.OnNextMaster_Ingame -= HandleOnNextMaster_Ingame;
		// CharManager 준비한다.
		m_charMgr = GameObject.FindObjectOfType<CharManager_Bubble>();
		m_charMgr.Init(currentMode);
		while (m_charMgr.Loading == true) {
			yield return Yielders.EndOfFrame;
		}
		UIManager.Inst.IncreaseProgress();

		while (m_charMgr.Loading_Dance == true) {
			yield return Yielders.EndOfFrame;
		}
		
		// When the character display option is off, characters are loaded but made inactive.
		if (PlayerInfo.Inst.m_OnCharacterOnOff == false)
			m_charMgr.InactiveCharacters();

		UIManager.Inst.IncreaseProgress();

		// 버블모드 카메라 준비
		GameObject CameraObj = Instantiate(Resources.Load("Camera/CameraAni_Bubble")) as GameObject;
		m_LoadObj.Add(CameraObj);

		UIManager.Inst.IncreaseProgress();

		// 다음 씬이 준비하는 것을 알림
		yield return Yielders.EndOfFrame;
        object[] readyParams = new object[]{m_charMgr, netScenario, CameraObj.GetComponent<CameraCtrl_Base>(), currentMode};
		BubbleManager.Inst.ReadyBubbleMode(readyParams);
		UIManager.Inst.IncreaseProgress();

		yield return Yielders.EndOfFrame;

		// 시작도 지연 시간 찾기 위한 루틴
		m_charMgr.ImplementRemoveUser();
		
		netScenario.Ping();
		// These waits yield null and resume on the next frame; m_latency stays null until
		// NotifyLatency runs.
		while (m_latency == null) {
			yield return null;
		}
		
		// A corrected play time above one second reports a lost connection and ends loading
		// without calling LoadingComplete.
		if (TimeManager.CorrectPlayTime(m_latency) > 1f) { // 1초 이상 딜레이
			EventHub.NetConnect(false);
			yield break;
		}
		
		while (TimeManager.Compare(m_latency) == true) {
			yield return null;
		}
		UIManager.Inst.IncreaseProgress();


		// Challenge mode plays its intro BGM and waits for the bubble manager's challenge init
		// coroutine to finish, rank mode plays its intro BGM and waits 0.5 s, and other modes wait
		// one frame.
		if (currentMode == GAMEMODE.CHALLENGE_BUBBLE) {
			// 도전모드라면 다이얼로그가 종료될 때까지 기다린다.
			SoundManager.Inst.PlayChallengeIntroBGM();
			yield return bubbleMgr.StartCoroutine(bubbleMgr.iChallengeMode_Init());
		}
		else if (currentMode == GAMEMODE.RANK_BUBBLE)
		{
			SoundManager.Inst.PlayRankingIntroBGM();
			yield return Yielders.GetSecond(0.5f);
		}
		else {
			yield return Yielders.EndOfFrame;
		}
		UIManager.Inst.IncreaseProgress();
	

		// Every mode waits another half second before bubble mode starts.
		yield return Yielders.GetSecond(0.5f);
		// 다음 씬 시작 알림
		BubbleManager.Inst.StartBubbleMode();

		LoadingComplete();
	}

	#endregion

    /// <summary>
    /// Only an announcement for this player's own UID sets the flag; other UIDs are ignored.
    /// </summary>
    protected void HandleOnNextMaster_Ingame(uint _uid) {
        if (_uid == PlayerInfo.Inst.m_UID) {
            m_isNextMaster = true;
        }
    }

	protected void NotifyLatency(string _latency)
	{
		// The reply is stored as received; any non-null value ends the ping wait in SceneProgress.
		m_latency = _latency;
	}

	public override void DestroyScene()
	{

		// The base cleanup runs first; then the character manager's object is destroyed if it
		// still exists, and Unity's null comparison treats already destroyed objects as null.
		base.DestroyScene();		

		if (m_charMgr != null && m_charMgr.gameObject != null) {
			Destroy(m_charMgr.gameObject);
		}
		
	}
}
