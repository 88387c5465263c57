/*
 * Loads the meeting variant of the classic scene, reusing the inherited manager field, next-master
 * flag and handler while replacing the whole loading sequence. It swaps the classic score for the
 * meeting UI and meeting score panels and uses the TS spotlight. It always loads WIN_SPOT and adds
 * no shadow-player panel. After some UI loads, it adjusts those objects: mission judging is
 * switched off and the spotlight's manager component is replaced with the meeting one. The seed
 * exchange and next-master handling match the base class, and the manager and camera are the
 * meeting types.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InGame_Meeting_ClassicSceneCtrl : InGame_ClassicSceneCtrl{

	/// <summary>
	/// This override does not call the base SceneProgress, so every step of the base sequence that
	/// is wanted here is repeated in this method.
	/// </summary>
	protected override IEnumerator SceneProgress()
	{
		m_loadingObjectCount = 20;
		UIManager.Inst.SetProgressCount(m_loadingObjectCount);
		EventHub.Inst.OnNextMaster_Ingame += HandleOnNextMaster_Ingame;
		MailAlert.Inst.HideAlert();

		UIManager.Inst.IncreaseProgress();
		
		if(PlayerInfo.Inst.m_OnBackground )
		{
             StageLoader.Inst.LoadStage(PlayerPrefs.GetInt("StageID"));
			
			
			while(!StageLoader.Inst.m_isDone)
			{
				yield return Yielders.EndOfFrame;
			}
		}

		UIManager.Inst.IncreaseProgress();

        GAMEMODE gameMode = SceneManager.GameMode;

        LoadUI(PlayerInfo.Inst.WowParticle);
		
		while(!UIManager.Inst.Loaded( PlayerInfo.Inst.WowParticle ) )
		{
			yield return Yielders.EndOfFrame;
		}
		
		LoadUI(UITYPE.CLASSIC_COMBO);
		
        LoadUI(UITYPE.CLASSIC_JUDGEEFFECT);

        // These two meeting panels take the place of CLASSIC_SCORE in the base sequence.
        LoadUI(UITYPE.MEETING_UI);

        LoadUI(UITYPE.MEETING_SCORE);
        
        LoadUI(UITYPE.CLASSIC_KEYNOTEBAR);
		
        LoadUI(UITYPE.CLASSIC_INPUT);

        LoadUI(UITYPE.CLASSIC_MUSICINFO);

        LoadUI(UITYPE.FEVER_EFFECT);

        LoadUI(UITYPE.INGAME_SHORTCUT);
	
		LoadUI(UITYPE.CLASSIC_FEVERTIME);

        //Spot	
        UIManager.Inst.CreateIndependentUI(UITYPE.SPOTLIGHT_TS, true);
        LoadUI(UITYPE.SHORTCHAT_WINDOW);

        // WIN_SPOT is created and fully waited for here, in every game mode, before the waits on
        // the other requested UI begin.
        UIManager.Inst.CreateIndependentUI(UITYPE.WIN_SPOT, true);

        while (!UIManager.Inst.Loaded(UITYPE.WIN_SPOT))
        {
            yield return Yielders.EndOfFrame;
        }


		while(!UIManager.Inst.Loaded( UITYPE.CLASSIC_COMBO ) )
		{
			yield return Yielders.EndOfFrame;
		}
		
		UIManager.Inst.IncreaseProgress();
		

		while(!UIManager.Inst.Loaded( UITYPE.CLASSIC_JUDGEEFFECT ) )
		{
			yield return Yielders.EndOfFrame;
		}

        // This has to follow the load wait because it reads the judge object from UIManager; it
        // turns off mission judging on the judge-effect UI.
        UIManager.Inst.UIObj(UITYPE.CLASSIC_JUDGEEFFECT).GetComponent<JudgeRnd_Classic>().SkipMissionJudge(true);

		UIManager.Inst.IncreaseProgress();

        while (!UIManager.Inst.Loaded(UITYPE.MEETING_UI))
        {
			yield return Yielders.EndOfFrame;
		}

		UIManager.Inst.IncreaseProgress();
		
		while(!UIManager.Inst.Loaded( UITYPE.MEETING_SCORE ) )
		{
			yield return Yielders.EndOfFrame;
		}


		UIManager.Inst.IncreaseProgress();
		
		
		while(!UIManager.Inst.Loaded( UITYPE.CLASSIC_KEYNOTEBAR ) )
		{
			yield return Yielders.EndOfFrame;
		}

		UIManager.Inst.IncreaseProgress();
		
		while(!UIManager.Inst.Loaded( UITYPE.CLASSIC_INPUT ) )
		{
			yield return Yielders.EndOfFrame;
		}

		UIManager.Inst.IncreaseProgress();
		
		while(!UIManager.Inst.Loaded( UITYPE.CLASSIC_MUSICINFO ) )
		{
			yield return Yielders.EndOfFrame;
		}
		
		UIManager.Inst.IncreaseProgress();

        while (!UIManager.Inst.Loaded(UITYPE.CLASSIC_FEVERTIME))
        {
            yield return Yielders.EndOfFrame;
        }

		UIManager.Inst.IncreaseProgress();
		
		while(!UIManager.Inst.Loaded( UITYPE.FEVER_EFFECT ) )
		{
			yield return Yielders.EndOfFrame;
		}
		
		
		UIManager.Inst.IncreaseProgress();
		
		while(!UIManager.Inst.Loaded( UITYPE.INGAME_SHORTCUT ) )
		{
			yield return Yielders.EndOfFrame;
		}
		
		//스팟라이트가 로드 된건지 체크
		UIManager.Inst.IncreaseProgress();


        while (!UIManager.Inst.Loaded(UITYPE.SPOTLIGHT_TS))
        {
            yield return Yielders.EndOfFrame;
        }

        // Once the TS spotlight exists, its SpotlightManager_TS is destroyed and a
        // SpotlightManager_Meeting is added, so the same object runs under the meeting logic.
        GameObject obj = UIManager.Inst.UIObj(UITYPE.SPOTLIGHT_TS);
        SpotlightManager_TS script = obj.GetComponent<SpotlightManager_TS>();
        Destroy(script);
        obj.AddComponent<SpotlightManager_Meeting>();

        UIManager.Inst.IncreaseProgress();

        while (!UIManager.Inst.Loaded(UITYPE.SHORTCHAT_WINDOW))
        {
            yield return Yielders.EndOfFrame;
        }

		UIManager.Inst.IncreaseProgress();
		
		NetScenario_Ingame Net = FindObjectOfType( typeof(NetScenario_Ingame) ) as NetScenario_Ingame;
		
		Net.SendSeed();
		
		// This is the same seed handshake as in the base class, driven by the inherited handler
		// that was subscribed at the start.
		while(!Net.RecvSeed)
		{
			yield return Yielders.EndOfFrame;
			if( m_isNextMaster )
			{
				Net.Master(true);
				m_isNextMaster = false;
				Net.SendSeed();
			}
		}

		EventHub.Inst.OnNextMaster_Ingame -= HandleOnNextMaster_Ingame;
		
		UIManager.Inst.IncreaseProgress();
        m_Manager = new GameObject("MeetingClassic_Manager");
        m_LoadObj.Add(m_Manager);

        // The manager must receive its camera control and Net before m_NowLoading is polled.
        IngameManager_MeetingClassic temp = m_Manager.AddComponent<IngameManager_MeetingClassic>();
		
		UIManager.Inst.IncreaseProgress();

        // A null cast result only writes a debug log, and the manager then has no camera control.
        GameObject CameraObj = Instantiate(Resources.Load("Camera/CameraAni_Meeting")) as GameObject;

        if (CameraObj == null)
        {
            DEBUG.Log("카메라 컨트롤 없음");
        }
        else
        {
            temp.SetCameraCtrl(CameraObj.GetComponent<CameraCtrl_Meeting>());
        }
		
        m_LoadObj.Add(CameraObj);

		UIManager.Inst.IncreaseProgress();
		
		temp.SetNetScenario(Net);
		
		while(temp.m_NowLoading)
		{
			yield return Yielders.EndOfFrame;
		}

		UIManager.Inst.IncreaseProgress();
		
		yield return new WaitForSeconds(0.5f);
		
		LoadingComplete();
	}
}
