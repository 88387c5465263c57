/*
 * Loads the TS classic mode. It requests the classic UI set, waits for each piece, and then adds
 * ScoreManager_Classic_TS to the score UI. After a seed exchange, it creates a game object holding
 * InGameManager_Classic_TS, gives it the TS camera control and the network scenario, and waits
 * until the manager reports it has finished loading. The private handler sets a flag when this
 * client is named next master, and the seed loop then acts on it. A half-second pause comes before
 * LoadingComplete.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 무대 Classic 인게임 로딩 씬 컨트롤러
/// </summary>
public class InGame_TS_ClassicSceneCtrl : SceneCtrl
{
	/// <summary>
	/// Holds the object that carries InGameManager_Classic_TS; it is also added to m_LoadObj.
	/// </summary>
	private GameObject m_Manager;
	/// <summary>
	/// Set only by HandleOnNextMaster_Ingame and cleared by the seed loop once the master role has
	/// been taken.
	/// </summary>
	private bool m_isNextMaster;

	protected override IEnumerator SceneProgress()
	{   // 로드 해야하는 오브젝트 갯수 계산 ( 카메라 / BMG 포함 )
		// 로드 프로그래스 계산을 위해 사용 됨 !!
		m_loadingObjectCount = 15;

		// The 15 IncreaseProgress calls below match this count, and the first one runs right away,
		// before any wait.
		UIManager.Inst.SetProgressCount( m_loadingObjectCount );
        UIManager.Inst.IncreaseProgress();
        EventHub.Inst.OnNextMaster_Ingame += HandleOnNextMaster_Ingame;
        MailAlert.Inst.HideAlert();

        //--------------------------------------------------------------------------------------------
        // ※ 올 클리어 판단은 백그라운드에서 인게임 넘어감에 체크해줘야한다
        //    (Finish 함수로 넘어가면 클라이언트 게임 종료도 함께 처리되기 때문)
        if ( PlayerInfo.Inst.m_OnBackground )
		{
		    var stageID = PlayerPrefs.GetInt("StageID");
			StageLoader.Inst.LoadStage( PlayerPrefs.GetInt( "StageID" ) );
			
			while( !StageLoader.Inst.m_isDone )
			{
				yield return Yielders.EndOfFrame;	
			}
		}
        UIManager.Inst.IncreaseProgress();
        //---------------------------------------------------------------------------------------------

        LoadUI( PlayerInfo.Inst.WowParticle );

		while( !UIManager.Inst.Loaded( PlayerInfo.Inst.WowParticle ) )
		{
			yield return Yielders.EndOfFrame;	
		}

		// All remaining UI is requested at once and then awaited one by one, with one progress
		// step each.
		LoadUI( UITYPE.CLASSIC_COMBO );
		LoadUI( UITYPE.CLASSIC_JUDGEEFFECT );

		LoadUI( UITYPE.TS_CLASSIC_SCORE );
        LoadUI(UITYPE.CLASSIC_KEYNOTEBAR);
        LoadUI(UITYPE.CLASSIC_INPUT);

        LoadUI(UITYPE.CLASSIC_MUSICINFO);
        LoadUI(UITYPE.INGAME_SHORTCUT);

        LoadUI(UITYPE.TEAMJUDGE);
        LoadUI(UITYPE.SHORTCHAT_WINDOW);

        while ( !UIManager.Inst.Loaded( UITYPE.CLASSIC_COMBO ) )
		{
			yield return Yielders.EndOfFrame;	
		}
        UIManager.Inst.IncreaseProgress();

		while ( !UIManager.Inst.Loaded( UITYPE.CLASSIC_JUDGEEFFECT ) )
		{
			yield return Yielders.EndOfFrame;	
		}
        UIManager.Inst.IncreaseProgress();

        while ( !UIManager.Inst.Loaded( UITYPE.TS_CLASSIC_SCORE ) )
		{
			yield return Yielders.EndOfFrame;	
		}
        UIManager.Inst.IncreaseProgress();

        while (!UIManager.Inst.Loaded(UITYPE.CLASSIC_KEYNOTEBAR))
        {
            yield return Yielders.EndOfFrame;
        }
        UIManager.Inst.IncreaseProgress();

        while (!UIManager.Inst.Loaded(UITYPE.CLASSIC_INPUT))
        {
            yield return Yielders.EndOfFrame;
        }
        UIManager.Inst.IncreaseProgress();

        while (!UIManager.Inst.Loaded(UITYPE.CLASSIC_MUSICINFO))
        {
            yield return Yielders.EndOfFrame;
        }
        UIManager.Inst.IncreaseProgress();

        while (!UIManager.Inst.Loaded(UITYPE.TEAMJUDGE))
        {
            yield return Yielders.EndOfFrame;
        }
        UIManager.Inst.IncreaseProgress();

        while (!UIManager.Inst.Loaded(UITYPE.SHORTCHAT_WINDOW))
        {
            yield return Yielders.EndOfFrame;
        }
        UIManager.Inst.IncreaseProgress();

        var scoreObj = UIManager.Inst.UIObj( UITYPE.TS_CLASSIC_SCORE );
		scoreObj.AddComponent<ScoreManager_Classic_TS>();
		UIManager.Inst.IncreaseProgress();

		var Net = FindObjectOfType<NetScenario_Ingame>();
		// 클래식 모드이므로, 응답을 수신한 후에 시간 파악을 시작한다.
		Net.SendSeed();

		// If this client becomes master while waiting, it takes the master role, clears the flag,
		// and sends its seed again.
		while( !Net.RecvSeed )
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

		// 매니저를 붙일 오브젝트 생성
		m_Manager = new GameObject( "Classic_Manager" );
        
        m_LoadObj.Add( m_Manager );
		
		// 매니저 코어 붙임 ( 인게임의 모든 로직은 여기서 돌아간다 )
		InGameManager_Classic_TS temp = m_Manager.AddComponent<InGameManager_Classic_TS>();
		
		UIManager.Inst.IncreaseProgress();

		// If the camera prefab does not load, only a log is written and the manager gets no camera
		// control.
		GameObject CameraObj = Instantiate( Resources.Load( "Camera/CameraAni_TS" ) ) as GameObject;
		if( CameraObj == null )
			DEBUG.Log("카메라 컨트롤 없음");
		else
			temp.SetCameraCtrl( CameraObj.GetComponent<CameraCtrl_TS>() );
		m_LoadObj.Add( CameraObj );
		
		UIManager.Inst.IncreaseProgress();

		// 매니저 초기화 
		temp.SetNetScenario( Net );

		// The manager is handed the network scenario first, and m_NowLoading is then polled every
		// frame until it is false.
		while( temp.m_NowLoading )
		{
			yield return Yielders.EndOfFrame;	
		}
		
		UIManager.Inst.IncreaseProgress();

        yield return Yielders.GetSecond(0.5f);

        LoadingComplete();
		
		yield break;
	}

	/// <summary>
	/// Only notices carrying this player's UID set the flag, and the master switch itself happens
	/// later inside the coroutine's seed loop.
	/// </summary>
	private void HandleOnNextMaster_Ingame( uint _uid )
	{
		if( _uid == PlayerInfo.Inst.m_UID )
		{
			m_isNextMaster = true;
		}
	}
}
