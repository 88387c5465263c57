/*
 * Runs, as a coroutine, the loading sequence for the meeting bubble mode and advances a loading
 * bar one step at each stage. It loads the stage (only in background mode), the music and keynote
 * data, and the UI objects, then swaps in meeting-specific components on the bubble and spotlight
 * objects. After that it exchanges a seed over the network, readies characters, camera and bubble
 * manager, and syncs with the measured latency. Only then does it start bubble mode and call
 * LoadingComplete. The next-master handler is subscribed only for the duration of the seed
 * exchange.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class Ingame_Meeting_BubbleScenectrl : InGame_BubbleSceneCtrl {

	protected override IEnumerator SceneProgress()    {

		//========================Step Counter for Loading Bar =========================	
        m_loadingObjectCount = 20;
        
        // The count of 20 matches the twenty IncreaseProgress calls below, so adding or removing a
        // step means changing this number too.
        UIManager.Inst.SetProgressCount(m_loadingObjectCount);
        
        //==============================Game Lobby===========================
        EventHub.Inst.OnNextMaster_Ingame += HandleOnNextMaster_Ingame;
        
		MailAlert.Inst.HideAlert();
		UIManager.Inst.IncreaseProgress(string.Empty);

		// When m_OnBackground is set, the stage stored under StageID is loaded, and the coroutine
		// waits a frame at a time until StageLoader reports m_isDone.
		if (PlayerInfo.Inst.m_OnBackground) {
			StageLoader.Inst.LoadStage(PlayerPrefs.GetInt("StageID"));
			while (!StageLoader.Inst.m_isDone) {
				yield return Yielders.EndOfFrame;
			}
		}
		
		UIManager.Inst.IncreaseProgress(string.Empty);


        //==============================Load MusicInfo=======================
		SoundManager.Inst.StopBGM();
		
		GAMEMODE currentMode = SceneManager.GameMode;
		// The saved music ID and the current mode together select the MusicInfo, which supplies
		// the difficulty, the keynote file and the BGM.
		int musicID = PlayerPrefs.GetInt("MusicID_Bubble");
		MusicInfo musicInfo = SoundManager.MusicInfoTable.GetMusicInfo(musicID, currentMode);
		
		//Key note
		KeyNoteInfo.Inst.SetLevelOfDifficulty(musicInfo.Difficulty);
		KeyNoteInfo.Inst.LoadFile(musicInfo.Keynote);
		
		SoundManager.Inst.SetBGM(musicInfo);
		// Each wait here yields until end of frame, so loading spreads over frames instead of
		// blocking.
		while (!SoundManager.Inst.IsReadyToPlay())
			yield return Yielders.EndOfFrame;
		
		UIManager.Inst.IncreaseProgress(string.Empty);

        //=============================WOW Particle==========================

        LoadUI(PlayerInfo.Inst.WowParticle);
        while (!UIManager.Inst.Loaded(PlayerInfo.Inst.WowParticle))
            yield return Yielders.EndOfFrame;
        
        UIManager.Inst.IncreaseProgress(string.Empty);
        
        //=============================Load UI==========================
		LoadUI(UITYPE.BUBBLE_UI);
        // Every load below is requested first and then awaited one by one, so each completed wait
        // credits exactly one progress step.
        LoadUI(PlayerInfo.Inst.BubbleTouchParticle);
        
        LoadUI(UITYPE.MEETING_UI);
        LoadUI(UITYPE.MEETING_SCORE);
        LoadUI(UITYPE.CLASSIC_MUSICINFO);
		LoadUI(UITYPE.FEVER_EFFECT);
		LoadUI(UITYPE.INGAME_SHORTCUT);
		LoadUI(UITYPE.SHORTCHAT_WINDOW);

        // These two UIs are created through CreateIndependentUI, not LoadUI, but are still awaited
        // with Loaded further down.
        UIManager.Inst.CreateIndependentUI(UITYPE.SPOTLIGHT_TS, true);
        UIManager.Inst.CreateIndependentUI(UITYPE.WIN_SPOT, true);

        while (!UIManager.Inst.Loaded(UITYPE.BUBBLE_UI))
            yield return Yielders.EndOfFrame;

        UIManager.Inst.IncreaseProgress(string.Empty);

        while (!UIManager.Inst.Loaded(PlayerInfo.Inst.BubbleTouchParticle))
            yield return Yielders.EndOfFrame;

        //Bubble UI Manager
        Transform bubbleUIRootTrans = UIManager.Inst.UIObj(UITYPE.BUBBLE_UI).transform;
        Transform bubbleMgrTrans = bubbleUIRootTrans.Find("Bubble Manager");
        // Find returns null if the child named Bubble Manager is absent, and the gameObject access
        // would then throw.
        BubbleManager_Meeting bubbleMgr = bubbleMgrTrans.gameObject.AddComponent<BubbleManager_Meeting>();

        //Keynote effect
        Transform keynoteEffect = UIManager.Inst.UIObj(PlayerInfo.Inst.BubbleTouchParticle).transform;
        // Both particle lookups depend on the BubbleTouchParticle object awaited just above.
        bubbleMgr.SingleParticle = keynoteEffect.Find("Single Effect").GetComponent<ParticleSystem>();
        bubbleMgr.DragParticle = keynoteEffect.Find("Drag Effect").GetComponent<ParticleSystem>();

        UIManager.Inst.IncreaseProgress(string.Empty);
        
        while (!UIManager.Inst.Loaded(UITYPE.MEETING_UI))
            yield return Yielders.EndOfFrame;
        
        UIManager.Inst.IncreaseProgress(string.Empty);
        
        while (!UIManager.Inst.Loaded(UITYPE.MEETING_SCORE))
            yield return Yielders.EndOfFrame;
        
        UIManager.Inst.IncreaseProgress(string.Empty);

        while (!UIManager.Inst.Loaded(UITYPE.CLASSIC_MUSICINFO))
            yield return Yielders.EndOfFrame;
        
        UIManager.Inst.IncreaseProgress(string.Empty);
        
        while (!UIManager.Inst.Loaded(UITYPE.FEVER_EFFECT))
            yield return Yielders.EndOfFrame;
        
        UIManager.Inst.IncreaseProgress(string.Empty);
        
        while (!UIManager.Inst.Loaded(UITYPE.INGAME_SHORTCUT))
            yield return Yielders.EndOfFrame;
        
        UIManager.Inst.IncreaseProgress(string.Empty);
        
        while (!UIManager.Inst.Loaded(UITYPE.SHORTCHAT_WINDOW))
            yield return Yielders.EndOfFrame;
       
        UIManager.Inst.IncreaseProgress(string.Empty);
        
        while(!UIManager.Inst.Loaded(UITYPE.SPOTLIGHT_TS))
            yield return Yielders.EndOfFrame;

        //Spotlight Manager
        GameObject obj = UIManager.Inst.UIObj(UITYPE.SPOTLIGHT_TS);
        SpotlightManager_TS script = obj.GetComponent<SpotlightManager_TS>();
        // Unity's Destroy removes the component at the end of the frame, so for this frame the
        // object briefly carries both spotlight scripts.
        UnityEngine.Object.Destroy(script);
        obj.AddComponent<SpotlightManager_Meeting>();
        
        UIManager.Inst.IncreaseProgress(string.Empty);
        
        while (!UIManager.Inst.Loaded(UITYPE.WIN_SPOT))
            yield return Yielders.EndOfFrame;
        
        UIManager.Inst.IncreaseProgress(string.Empty);

        //============================Waiting loading event for network===============================
        NetScenario_Ingame netScenario = UnityEngine.Object.FindObjectOfType<NetScenario_Ingame>();
        netScenario.SendSeed();
        // While waiting for the seed, a raised m_isNextMaster makes this client take the master
        // role, clear the flag and send the seed again. The loop exits only once RecvSeed is true.
        while (!netScenario.RecvSeed) {

            yield return Yielders.EndOfFrame;

            if (m_isNextMaster) {
                netScenario.Master(true);
                m_isNextMaster = false;
                netScenario.SendSeed();
            }
        }
        // After the seed arrives, next-master events no longer reach this coroutine.
        EventHub.Inst.OnNextMaster_Ingame -= HandleOnNextMaster_Ingame;
        UIManager.Inst.IncreaseProgress(string.Empty);


        //==============================CharManager===========================
        m_charMgr = UnityEngine.Object.FindObjectOfType<CharManager_Bubble>();
        m_charMgr.Init(currentMode);
        
        // The character manager credits two steps, one when Loading clears and one when
        // Loading_Dance clears.
        while (m_charMgr.Loading)
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress(string.Empty);
        
        while(m_charMgr.Loading_Dance)
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress(string.Empty);

        //========================Load Camera Animation==============================

        GameObject CameraObj =  Instantiate(Resources.Load( "Camera/CameraAni_Meeting" )) as GameObject;
        m_LoadObj.Add( CameraObj );

        //========================Bubble Manager Init ==============================
        object[] readyParams = { m_charMgr, netScenario, CameraObj.GetComponent<CameraCtrl_Meeting>(), currentMode };
        // The parameters travel as a positional object array: character manager, network scenario,
        // camera controller, mode.
        BubbleManager.Inst.ReadyBubbleMode(readyParams);
        
        // The cast relies on BubbleManager.Inst being a BubbleManager_Meeting; any other type
        // throws InvalidCastException.
        BubbleManager_Meeting meetingMgr = (BubbleManager_Meeting)BubbleManager.Inst;
        while (!meetingMgr.InitedMeetingMode) yield return null;

        UIManager.Inst.IncreaseProgress(string.Empty);

        //===============================Sync=====================================
        m_charMgr.ImplementRemoveUser();
        netScenario.Ping();
        while (m_latency == null) yield return null;
        UIManager.Inst.IncreaseProgress(string.Empty);
        
        // If the corrected play time exceeds 1.0, the connection is reported as lost and the
        // coroutine ends without calling LoadingComplete.
        if (TimeManager.CorrectPlayTime(m_latency, 0.0f) > 1.0f) {
            EventHub.NetConnect(false);
            yield break;
        }
        // The coroutine keeps yielding for as long as Compare returns true for the measured
        // latency.
        while (TimeManager.Compare(m_latency))
            yield return null;

        UIManager.Inst.IncreaseProgress(string.Empty);

        //==========================Game Started=================================
        BubbleManager.Inst.StartBubbleMode(); 
		// The loading screen completes only after bubble mode has started.
		LoadingComplete();
	}
}
