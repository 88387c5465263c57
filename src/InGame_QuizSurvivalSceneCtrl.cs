/*
 * Loads the quiz survival scene in five progress steps. While the UI, manager, camera and
 * character load, it requests the room options. It waits for the option event to supply a stage ID
 * and only then loads the stage. The option subscription and network component are released either
 * when the option event arrives or in DestroyScene, whichever comes first.
 */
using UnityEngine;
using System.Collections;


public class InGame_QuizSurvivalSceneCtrl : SceneCtrl
{
	/// <summary>
	/// The value -1 means that no room option has arrived yet, and the coroutine waits until
	/// ChangeGameRoomOption replaces it.
	/// </summary>
	int StageID = -1;

	/// <summary>
	/// True while the option subscription and m_NetRoomOption are still live, so DestroyScene knows
	/// whether it must release them itself.
	/// </summary>
	private bool m_isAddRoom;
	private NetComponent_GameRoomOptionChange m_NetRoomOption;

	protected override IEnumerator SceneProgress()
	{
		m_NetRoomOption = new NetComponent_GameRoomOptionChange();
		
		EventHub.Inst.OnChangeGameRoomOption += ChangeGameRoomOption;
		
		m_isAddRoom = true;
		
		m_NetRoomOption.ReqRoomOption();
		MailAlert.Inst.HideAlert();
		
		UIManager.Inst.SetProgressCount(5);
			   
		LoadUI(UITYPE.INGAMEQUIZSURVIVAL_UI);
		
		while( !UIManager.Inst.Loaded( UITYPE.INGAMEQUIZSURVIVAL_UI ) )
		{
			yield return Yielders.EndOfFrame;
		}
		
		UIManager.Inst.IncreaseProgress();
		
		GameObject mgrObj = new GameObject("IngameManager_QuizSurvival");
		IngameManager_QuizSurvival mgr = mgrObj.AddComponent<IngameManager_QuizSurvival>();

		m_LoadObj.Add(mgrObj);

		GameObject Camera = Instantiate( Resources.Load( "Camera/M_S_Camera_Quiz_survival" ) ) as GameObject;		

		GameObject dummy = Instantiate( Resources.Load( "Dummy/M_S_Dummy_QS" ) ) as GameObject;
		
		m_LoadObj.Add(Camera);
		m_LoadObj.Add(dummy);

		mgr.SetCamera(Camera);

        // For F3 and M3 figures, the camera is moved to a fixed local position.
        if (PlayerInfo.Inst.Figure == FIGURE.F3 || PlayerInfo.Inst.Figure == FIGURE.M3)
        {
            Camera.transform.localPosition = new Vector3(0, 0.7f, -7.57f);
        }

		LoadUI( UITYPE.PLAYLIST_CONTROLLER );
		
		while( !UIManager.Inst.Loaded( UITYPE.PLAYLIST_CONTROLLER ) )
		{
			yield return Yielders.EndOfFrame;
		}
		
		UIManager.Inst.IncreaseProgress();
		
		GameObject charobj = mgr.AddChar();

		// The character is placed on the dummy's position and rotation only after rendering
		// finishes.
		while(mgr.CharRndering)
		{
			yield return Yielders.EndOfFrame;
		}
		
		charobj.transform.position = dummy.transform.position;
		charobj.transform.rotation = dummy.transform.rotation;
		
		mgr.ShoesHeight();
		
		UIManager.Inst.IncreaseProgress();
		
		// If the option event never arrives, or it carries -1, the scene waits here with no limit.
		while( StageID == -1 )
		{
			yield return Yielders.EndOfFrame;
		}

		UIManager.Inst.IncreaseProgress();
		
		StageLoader.Inst.LoadStage(StageID);
		while(!StageLoader.Inst.m_isDone)
		{
			yield return Yielders.EndOfFrame;
		}

		UIManager.Inst.IncreaseProgress();

		LoadingComplete();
	}

	/// <summary>
	/// Stores the stage, unsubscribes, disposes the network component and clears m_isAddRoom, so
	/// DestroyScene does not release them a second time.
	/// </summary>
	private void ChangeGameRoomOption( GameRoomOption _option )
	{
		StageID = _option.m_Stage;
		
		EventHub.Inst.OnChangeGameRoomOption -= ChangeGameRoomOption;
		m_NetRoomOption.Dispose();
		m_isAddRoom = false;
	}
	
	public override void DestroyScene()
	{
		if( m_isAddRoom )
		{
			EventHub.Inst.OnChangeGameRoomOption -= ChangeGameRoomOption;
			m_NetRoomOption.Dispose();
		}
		
		base.DestroyScene();
	}
}
