/*
 * Loads the ranking-match version of the classic scene, following the base sequence with changes
 * for ranked play. The win particle, WIN_SPOT and solo-rank panel are always loaded, whatever the
 * game mode or prefs. A ranking result panel is added as well. The manager is
 * InGameManager_RankingMatchClassic, driven through the base InGameManager_Classic type. The
 * ranking intro music starts just before the final half-second pause.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InGame_RankingMatchClassicSceneCtrl : InGame_ClassicSceneCtrl{

	protected override IEnumerator SceneProgress()
	{
		// The 20 here matches the number of IncreaseProgress calls in this method, counting the
		// solo-rank and ranking-result steps that the base sequence does not have.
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

		LoadUI(UITYPE.CLASSIC_SCORE);
		
		LoadUI(UITYPE.CLASSIC_KEYNOTEBAR);
		
		LoadUI(UITYPE.CLASSIC_INPUT);
		
		LoadUI(UITYPE.CLASSIC_MUSICINFO);
	
		LoadUI(UITYPE.CLASSIC_FEVERTIME);

		LoadUI(UITYPE.FEVER_EFFECT);
		
		LoadUI(UITYPE.INGAME_SHORTCUT);

		
		//Spot	
		UIManager.Inst.CreateIndependentUI( UITYPE.SPOTLIGHT , true);
        LoadUI(UITYPE.SHORTCHAT_WINDOW);

        // The win particle is loaded and waited for before WIN_SPOT is created, and both waits
        // finish before the classic UI waits below.
        LoadUI(PlayerInfo.Inst.WinParticle);

        while (!UIManager.Inst.Loaded(PlayerInfo.Inst.WinParticle))
        {
            yield return Yielders.EndOfFrame;
        }

        UIManager.Inst.IncreaseProgress();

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
		UIManager.Inst.IncreaseProgress();

		while(!UIManager.Inst.Loaded( UITYPE.CLASSIC_SCORE ) )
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
		
		while(!UIManager.Inst.Loaded( UITYPE.CLASSIC_FEVERTIME ) )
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
		
		while(!UIManager.Inst.Loaded( UITYPE.SPOTLIGHT ) )
		{
			yield return Yielders.EndOfFrame;
		}

		UIManager.Inst.IncreaseProgress();
		
		while(!UIManager.Inst.Loaded( UITYPE.SHORTCHAT_WINDOW ) )
		{
			yield return Yielders.EndOfFrame;
		}

		UIManager.Inst.IncreaseProgress();
		
		// Unlike the base class, the solo-rank panel is loaded here without checking the
		// ShadowPlayer pref.
		LoadUI( UITYPE.SOLO_RANK );
		
		while( !UIManager.Inst.Loaded( UITYPE.SOLO_RANK ) ) yield return Yielders.EndOfFrame;
		
		UIManager.Inst.IncreaseProgress();

		// The result panel is fully loaded before the seed exchange starts.
		LoadUI( UITYPE.RANKING_MATCH_RESULT );

		while( !UIManager.Inst.Loaded( UITYPE.RANKING_MATCH_RESULT ) ) yield return Yielders.EndOfFrame;

		UIManager.Inst.IncreaseProgress();
		
		NetScenario_Ingame Net = FindObjectOfType( typeof(NetScenario_Ingame) ) as NetScenario_Ingame;
		
		Net.SendSeed();
		
		// As in the base class, a next-master event flagged during this wait makes this client
		// take the master role and send its seed again.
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

        m_Manager = new GameObject("InGameManager_RankingMatchClassic");
        m_LoadObj.Add(m_Manager);
        // The ranking manager is stored in a variable of type InGameManager_Classic, so it must
        // derive from that class; the calls below go through the base type.
        InGameManager_Classic temp = m_Manager.AddComponent<InGameManager_RankingMatchClassic>();
		
		UIManager.Inst.IncreaseProgress();

        // It uses the same classic camera prefab as the base scene, and a failed cast only writes
        // a debug log.
        GameObject CameraObj = Instantiate(Resources.Load("Camera/CameraAni_Classic")) as GameObject;

        if (CameraObj == null)
        {
            DEBUG.Log("카메라 컨트롤 없음");
        }
        else
        {
            temp.SetCameraCtrl(CameraObj.GetComponent<CameraCtrl_Classic>());
        }
		
        m_LoadObj.Add(CameraObj);
		UIManager.Inst.IncreaseProgress();
		
		temp.SetNetScenario(Net);
		
		while(temp.m_NowLoading)
		{
			yield return Yielders.EndOfFrame;
		}

        UIManager.Inst.IncreaseProgress();

		// The intro music starts after the manager finishes loading, so it plays during the
		// half-second pause before LoadingComplete.
		SoundManager.Inst.PlayRankingIntroBGM();

		yield return new WaitForSeconds(0.5f);
		
		LoadingComplete();
	}

	
}
