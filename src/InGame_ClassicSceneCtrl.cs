/*
 * Loads the classic rhythm-game scene as a coroutine and reports each finished step to the shared
 * progress bar. It optionally reloads the stage, then requests the classic UI set and waits for
 * each piece in a fixed order. Next it runs a seed exchange through NetScenario_Ingame and builds
 * the manager object and camera. It waits for the manager to stop loading before calling
 * LoadingComplete. The next-master handler only raises a flag, which the seed loop reads, so the
 * handler must be subscribed before that loop starts and is removed right after it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class InGame_ClassicSceneCtrl : SceneCtrl{

	/// <summary>
	/// Holds the GameObject that carries the in-game manager; it is created late in SceneProgress
	/// and registered in m_LoadObj along with the camera.
	/// </summary>
	protected GameObject m_Manager;
	
	/// <summary>
	/// Set by HandleOnNextMaster_Ingame and cleared by the seed loop once it has acted on it, so
	/// each event triggers one re-send.
	/// </summary>
	protected bool m_isNextMaster;
	
	protected override IEnumerator SceneProgress()
	{
		// The 18 matches the number of IncreaseProgress calls in this method, counting one for
		// each step, so adding or removing a step means changing this count.
		m_loadingObjectCount = 18;
		UIManager.Inst.SetProgressCount(m_loadingObjectCount);
		// Subscribed this early so that a next-master event arriving during the UI loads is still
		// caught as a flag before the seed exchange begins.
		EventHub.Inst.OnNextMaster_Ingame += HandleOnNextMaster_Ingame;
		MailAlert.Inst.HideAlert();

		UIManager.Inst.IncreaseProgress();

		// Only when the player is flagged as on background is the stage reloaded from the StageID
		// saved in PlayerPrefs, and loading blocks until StageLoader reports done.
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

        // The wow particle is the only UI fully loaded before the others are requested.
        LoadUI(PlayerInfo.Inst.WowParticle);
		
		while(!UIManager.Inst.Loaded( PlayerInfo.Inst.WowParticle ) )
		{
			yield return Yielders.EndOfFrame;
		}
		
		// Every UI below is requested before any wait, and the waits further down then poll them
		// one by one in this same order.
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

        // Challenge mode also needs the win particle and WIN_SPOT, and title mode needs WIN_SPOT
        // only; WIN_SPOT is waited for right here in both modes.
        if (gameMode == GAMEMODE.CHALLENGE_CLASSIC)
        {
            LoadUI(PlayerInfo.Inst.WinParticle);
            UIManager.Inst.CreateIndependentUI(UITYPE.WIN_SPOT, true);

            while (!UIManager.Inst.Loaded(UITYPE.WIN_SPOT))
            {
                yield return Yielders.EndOfFrame;
            }
        }
        else if (gameMode == GAMEMODE.TITLE_CLASSIC)
        {
            UIManager.Inst.CreateIndependentUI(UITYPE.WIN_SPOT, true);

            while (!UIManager.Inst.Loaded(UITYPE.WIN_SPOT))
            {
                yield return Yielders.EndOfFrame;
            }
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

        while (!UIManager.Inst.Loaded(UITYPE.SHORTCHAT_WINDOW))
        {
            yield return Yielders.EndOfFrame;
        }

        UIManager.Inst.IncreaseProgress();

        if (gameMode == GAMEMODE.CHALLENGE_CLASSIC)
        {
            while (!UIManager.Inst.Loaded(PlayerInfo.Inst.WinParticle))
            {
                yield return Yielders.EndOfFrame;
            }

            while (!UIManager.Inst.Loaded(UITYPE.WIN_SPOT))
            {
                yield return Yielders.EndOfFrame;
            }
        }

		// The shadow-player rank panel is loaded only when the ShadowPlayer pref equals 1, and it
		// adds no progress step of its own.
		if( PlayerPrefs.GetInt("ShadowPlayer") == 1 )
		{
			LoadUI( UITYPE.SOLO_RANK );
			
			while( !UIManager.Inst.Loaded( UITYPE.SOLO_RANK ) ) yield return Yielders.EndOfFrame;
		}

		UIManager.Inst.IncreaseProgress();
		
		// The network scenario object must already exist in the scene, since Net is used without a
		// check.
		NetScenario_Ingame Net = FindObjectOfType( typeof(NetScenario_Ingame) ) as NetScenario_Ingame;
		
		Net.SendSeed();
		
		// The loop yields a frame before each check; if this client was named next master, it
		// takes the master role and sends its seed again, then keeps waiting for RecvSeed.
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

        m_Manager = new GameObject("Classic_Manager");
        m_LoadObj.Add(m_Manager);
        // The manager needs its camera control and Net set before m_NowLoading is polled below.
        InGameManager_Classic temp = m_Manager.AddComponent<InGameManager_Classic>();
		
		UIManager.Inst.IncreaseProgress();

        GameObject CameraObj = Instantiate(Resources.Load("Camera/CameraAni_Classic")) as GameObject;

        // When the loaded camera prefab does not cast to GameObject, only a debug log is written
        // and the manager gets no camera control.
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
		
		// A fixed half-second pause runs after the manager finishes loading and before
		// LoadingComplete.
		yield return new WaitForSeconds(0.5f);
		
		LoadingComplete();
	}

	/// <summary>
	/// Only events naming this player's own UID raise the flag; the seed loop does the actual
	/// switch to master.
	/// </summary>
	protected void HandleOnNextMaster_Ingame( uint _uid )
	{
		if( _uid == PlayerInfo.Inst.m_UID )
		{
			m_isNextMaster = true;
		}
	}
}
