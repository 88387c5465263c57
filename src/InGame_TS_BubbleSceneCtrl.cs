/*
 * Loads the TS bubble mode. The order is: optional stage reload, keynote and BGM setup, UI
 * prefabs, attaching BubbleManager_TS, replacing the mission judge effect, adding the score
 * manager, the seed exchange, character and dance loading, the camera, and a latency check. Any
 * failed step ends the coroutine without LoadingComplete; this happens on a false keynote load or
 * on too high a latency. The master-change handler is subscribed only until the seed arrives.
 * After the latency wait and a half-second pause, bubble mode starts through BubbleManager.Inst.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 무대 Bubble 인게임 로딩 씬 컨트롤러
/// </summary>
public class InGame_TS_BubbleSceneCtrl : InGame_BubbleSceneCtrl
{
	protected override IEnumerator SceneProgress()
	{   // 로드 해야하는 오브젝트 갯수 계산 ( 카메라 / BMG 포함 )
		// 로드 프로그래스 계산을 위해 사용 됨 !!
        m_loadingObjectCount = 19;

		// The 19 IncreaseProgress calls below match this count, so the steps and this number have
		// to change together.
		UIManager.Inst.SetProgressCount( m_loadingObjectCount );
        EventHub.Inst.OnNextMaster_Ingame += HandleOnNextMaster_Ingame;
        MailAlert.Inst.HideAlert();

        UIManager.Inst.IncreaseProgress();

		yield return Yielders.EndOfFrame;

		//--------------------------------------------------------------------------------------------
		// ※ 올 클리어 판단은 백그라운드에서 인게임 넘어감에 체크해줘야한다
		//    (Finish 함수로 넘어가면 클라이언트 게임 종료도 함께 처리되기 때문)
		
		if( PlayerInfo.Inst.m_OnBackground )
		{
			StageLoader.Inst.LoadStage( PlayerPrefs.GetInt( "StageID" ) );
			
			while( !StageLoader.Inst.m_isDone )
			{
				yield return Yielders.EndOfFrame;	
			}
		}
        UIManager.Inst.IncreaseProgress();
		//---------------------------------------------------------------------------------------------

		//-------------------------------------------------------------------
		// 음원 오브젝트 부착, 분석 등은 여기서
        SoundManager.Inst.StopBGM();

        var currentMode = SceneManager.GameMode;
        var musicInfo = SoundManager.MusicInfoTable.GetMusicInfo(PlayerPrefs.GetInt("MusicID_Bubble"), currentMode);
        KeyNoteInfo.Inst.SetLevelOfDifficulty(musicInfo.Difficulty);
        // The return value of LoadFile is read as success. When it is false, the coroutine ends
        // here, before the BGM is set, and loading never completes.
        var isFail = KeyNoteInfo.Inst.LoadFile(musicInfo.Keynote);
        if (!isFail)
        {
            yield break;
        }
        SoundManager.Inst.SetBGM(musicInfo);
        
        while (!SoundManager.Inst.IsReadyToPlay())
        {
            yield return Yielders.EndOfFrame;
        }
        UIManager.Inst.IncreaseProgress();
        //-------------------------------------------------------------------
        // 와우 이펙트 로드
		LoadUI( PlayerInfo.Inst.WowParticle );

		while( !UIManager.Inst.Loaded( PlayerInfo.Inst.WowParticle ) )
		{
			yield return Yielders.EndOfFrame;	
		}

        //-------------------------------------------------------------------
        // 버블 UI 로드
		LoadUI( UITYPE.BUBBLE_UI );
		// Everything except the wow particle is requested together and then awaited in turn, and
		// each wait counts one progress step.
		LoadUI( PlayerInfo.Inst.BubbleTouchParticle );
		LoadUI( UITYPE.MISSION_JUDGE_EFFECT_TS );
		LoadUI( UITYPE.CLASSIC_MUSICINFO );
		LoadUI( UITYPE.FEVER_EFFECT );
		LoadUI( UITYPE.INGAME_SHORTCUT );
		LoadUI( UITYPE.SHORTCHAT_WINDOW );
		LoadUI( UITYPE.TS_CLASSIC_SCORE );
        UIManager.Inst.CreateIndependentUI(UITYPE.SPOTLIGHT_TS);

        while ( !UIManager.Inst.Loaded( UITYPE.BUBBLE_UI ) )
		{
			yield return Yielders.EndOfFrame;	
		}
        UIManager.Inst.IncreaseProgress();

        while ( !UIManager.Inst.Loaded( PlayerInfo.Inst.BubbleTouchParticle ) )
		{
			yield return Yielders.EndOfFrame;	
		}
        UIManager.Inst.IncreaseProgress();

		// BubbleManager 부착
		var bubbleUIRootTrans = UIManager.Inst.UIObj( UITYPE.BUBBLE_UI ).transform;
		var bubbleMgrTrans = bubbleUIRootTrans.Find( "Bubble Manager" );
		// BubbleManager_TS is added to the child named "Bubble Manager", so the bubble UI and the
		// touch particle must both be loaded before it gets its particles.
		var bubbleMgr = bubbleMgrTrans.gameObject.AddComponent<BubbleManager_TS>();
        
		var keynoteEffect = UIManager.Inst.UIObj( PlayerInfo.Inst.BubbleTouchParticle ).transform;
		bubbleMgr.SingleParticle = keynoteEffect.Find( "Single Effect" ).GetComponent<ParticleSystem>();
		bubbleMgr.DragParticle = keynoteEffect.Find( "Drag Effect" ).GetComponent<ParticleSystem>();

        // 오브젝트 로드는 되어있으며, 인게임 들어가서 LoadUI 를 통해 로드 UI 창 갯수 증가 ( DestoryBubbleUI에서 해제 )
        Destroy( MissionManager.Inst.JudgeEffect.gameObject );
        // In Unity, Destroy takes effect at the end of the frame, so the reference is cleared
        // right away and MissionManager keeps no handle to the object.
        MissionManager.Inst.JudgeEffect = null;
        
        UIManager.Inst.IncreaseProgress();
        while ( !UIManager.Inst.Loaded( UITYPE.MISSION_JUDGE_EFFECT_TS ) )
		{
			yield return Yielders.EndOfFrame;	
		}
        UIManager.Inst.IncreaseProgress();
        while ( !UIManager.Inst.Loaded( UITYPE.CLASSIC_MUSICINFO ) )
		{
			yield return Yielders.EndOfFrame;	
		}
        UIManager.Inst.IncreaseProgress();
        while ( !UIManager.Inst.Loaded( UITYPE.FEVER_EFFECT ) )
		{
			yield return Yielders.EndOfFrame;	
		}
        UIManager.Inst.IncreaseProgress();
        while ( !UIManager.Inst.Loaded( UITYPE.INGAME_SHORTCUT ) )
		{
			yield return Yielders.EndOfFrame;	
		}
        UIManager.Inst.IncreaseProgress();
        while ( !UIManager.Inst.Loaded( UITYPE.SHORTCHAT_WINDOW ) )
		{
			yield return Yielders.EndOfFrame;	
		}
        UIManager.Inst.IncreaseProgress();
        while ( !UIManager.Inst.Loaded( UITYPE.TS_CLASSIC_SCORE ) )
		{
			yield return Yielders.EndOfFrame;	
		}

        var scoreObj = UIManager.Inst.UIObj( UITYPE.TS_CLASSIC_SCORE );
        // The score manager is attached only once the TS score UI object has finished loading.
        scoreObj.AddComponent<ScoreManager_Classic_TS>();
        UIManager.Inst.IncreaseProgress();

        while ( !UIManager.Inst.Loaded( UITYPE.SPOTLIGHT_TS ) )
        {
            yield return Yielders.EndOfFrame;
        }
        UIManager.Inst.IncreaseProgress();
		
	    var netScenario = FindObjectOfType<NetScenario_Ingame>();
		// 클래식 모드가 아니므로, RecvSeed 절차가 끝나고 동기화 시간 체크를 시작한다.
	    netScenario.SendSeed();

		// While no seed has arrived, a master handover to this client makes it take the master
		// role, clears the flag, and resends the seed.
		while( !netScenario.RecvSeed )
		{
			yield return Yielders.EndOfFrame;

			if( m_isNextMaster )
			{
                netScenario.Master(true);
				m_isNextMaster = false;

				netScenario.SendSeed();
			}
		}

		EventHub.Inst.OnNextMaster_Ingame -= HandleOnNextMaster_Ingame;

		UIManager.Inst.IncreaseProgress();

        m_charMgr = FindObjectOfType<CharManager_Bubble_TS>();
        m_charMgr.Init(currentMode);

        while (m_charMgr.Loading)
        {
            yield return Yielders.EndOfFrame;
        }
        UIManager.Inst.IncreaseProgress();
        //--------------------------------------------------------------------------------------//
        // 댄스 로드 
        //--------------------------------------------------------------------------------------//
		while( m_charMgr.Loading_Dance )
		{
			yield return Yielders.EndOfFrame;	
		}

        UIManager.Inst.IncreaseProgress();

        //--------------------------------------------------------------------------------------//
        // 카메라 로드
        //--------------------------------------------------------------------------------------//
        var cameraObj = Instantiate(Resources.Load("Camera/CameraAni_TS_Bubble")) as GameObject;
        m_LoadObj.Add(cameraObj);
		
		UIManager.Inst.IncreaseProgress();

		//-------------------------------------------------------------------

        object[] readyParams = new object[] { m_charMgr, netScenario, cameraObj.GetComponent<CameraCtrl_Base>(), currentMode };
		// Ready and start go through BubbleManager.Inst, not the local bubbleMgr. The parameter
		// array is passed in the order character manager, network scenario, camera control, game
		// mode.
		BubbleManager.Inst.ReadyBubbleMode( readyParams );

		UIManager.Inst.IncreaseProgress();
        m_charMgr.ImplementRemoveUser();

		netScenario.Ping();

		// These latency waits use yield return null, which resumes on the next frame, where the
		// other waits in this method resume at the end of the frame.
		while( m_latency == null )
		{
			yield return null;	
		}
		
		// If the play time corrected by latency is above 1, the connection is reported as lost and
		// loading stops here.
		if( TimeManager.CorrectPlayTime( m_latency ) > 1 ) 
		{
			EventHub.NetConnect(false);
			yield break;
		}
		
		while( TimeManager.Compare( m_latency ) )
		{
			yield return null;	
		}
		
		UIManager.Inst.IncreaseProgress();
        // A half-second pause after the latency wait comes before bubble mode starts.
        yield return Yielders.GetSecond(0.5f);

        BubbleManager.Inst.StartBubbleMode();
        LoadingComplete();

		yield break;
	}
}
