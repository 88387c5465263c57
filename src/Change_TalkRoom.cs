/*
 * Waits 300 seconds after Start, then switches the room to talk-room mode and destroys its own
 * GameObject. It keeps a copy of the room option from Waitingroom_State: read at once if present,
 * otherwise polled every frame, and refreshed by the update event or by SetRoomOption. In the
 * waiting room scene it calls Talkroom directly; elsewhere it sends an option-change request under
 * a loading indicator and closes when the change event arrives. Game start, going to the lobby or
 * a lost connection destroy it sooner, which also drops the pending Invoke.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Change_TalkRoom : MonoBehaviour 
{
	GameRoomOption				m_RoomOption = null;
	NetComponent_GameRoomOptionChange	m_NetRoomOption;

	Coroutine					m_coroutine = null;

	// Use this for initialization
	void Start () 
	{
		// 받아올 수 있으면 받아온다.
		if( Waitingroom_State.Inst.m_RoomOption != null )
		{
			m_RoomOption = Waitingroom_State.Inst.m_RoomOption;
		}
		else
		{ // 기다렸다가 받아온다.
			// The coroutine is kept so that SetRoomOption can stop it.
			m_coroutine = StartCoroutine( CheckRoomOption() );
		} 

		EventHub.Inst.OnUpdateGameRoomOption += Inst_OnUpdateGameRoomOption;

		EventHub.Inst.OnGameStart += Close;
		EventHub.Inst.OnGotoLobby_Func += Close;
		EventHub.Inst.OnNetConnect += Inst_OnNetConnect;
		SceneManager.Inst.GameObject_AddScene( gameObject );

		// Change runs once, 300 seconds after Start, unless the object is destroyed first.
		Invoke( "Change", 300.0f );
	}

	IEnumerator CheckRoomOption()
	{
		while( Waitingroom_State.Inst.m_RoomOption == null )
			yield return Yielders.EndOfFrame;

		m_RoomOption = Waitingroom_State.Inst.m_RoomOption;
	}

	void OnDestroy()
	{
		EventHub.Inst.OnUpdateGameRoomOption -= Inst_OnUpdateGameRoomOption;

		EventHub.Inst.OnGameStart -= Close;
		EventHub.Inst.OnGotoLobby_Func -= Close;
		EventHub.Inst.OnNetConnect -= Inst_OnNetConnect;
	}

	void Inst_OnNetConnect( bool _isConnect )
	{
		if( _isConnect == false )
			Close();
	}

	void Close()
	{
		// 그냥 종료
		Destroy( gameObject );

	}

	// 게임룸 체인지가 있으면
	void Inst_OnUpdateGameRoomOption ()
	{
		m_RoomOption = Waitingroom_State.Inst.m_RoomOption;
	}

	// 이전에 받은 룸 옵션을 받아놓는 애
	public void SetRoomOption( GameRoomOption _roomOption )
	{
		// 먼저 받아온 녀석이 있으면 그걸로 대체
		m_RoomOption = _roomOption;	
		// stop
		if( m_coroutine != null )
		{
			// Stopping the poll keeps it from later replacing the supplied option with the
			// Waitingroom_State value.
			StopCoroutine( m_coroutine );	
		}
	}

	void Change()
	{
		if( SceneManager.NowScene == SCENE.WAITINGROOM && Waitingroom_State.Inst != null )
		{
			Waitingroom_State.Inst.Talkroom();
			Close();
		}
		else
		{ 
			NetLoading.Inst.StartLoading();

			// The non-waiting-room path reads m_RoomOption, so an option must have arrived by the
			// time this runs.
			m_NetRoomOption = new NetComponent_GameRoomOptionChange();

			// Subscribed before the request is sent; the handler removes itself on the first
			// reply, so only one change is handled.
			EventHub.Inst.OnChangeGameRoomOption += Inst_OnChangeGameRoomOption;

			// 수식 모드인 경우 랜덤화 유지
			if ( CustomFunction.GetModeType( m_RoomOption.m_Mode ) == GAMEMODE_TYPE.CLASSIC )
			{
				// Keeps the existing stage, music, random flags and ranges, and changes only the
				// mode to TALKROOM.
				m_NetRoomOption.ChangeOption( m_RoomOption, GAMEMODE.TALKROOM, m_RoomOption.m_Stage, m_RoomOption.m_isRandomStage, 
						m_RoomOption.m_MusicID, m_RoomOption.m_isRandomMusic, 
						m_RoomOption.m_LevelSection, m_RoomOption.m_MusicBPMSection, m_RoomOption.m_WRType );
			}
			// 개인수식 모드인 경우 BPM/난이도 범위 유지, 곡은 새로 뽑음
			else
			{				
				// 곡을 뽑아서 넣어준다.
				int musicID = CustomFunction.RandomMusic( GAMEMODE.INDIVIDUAL_CLASSIC, m_RoomOption.m_MusicBPMSection, m_RoomOption.m_LevelSection ).ID;
				
				// A new song is drawn within the current BPM and level ranges, and the
				// music-random flag is forced to true.
				m_NetRoomOption.ChangeOption( m_RoomOption, GAMEMODE.TALKROOM, m_RoomOption.m_Stage, m_RoomOption.m_isRandomStage, 
						musicID, true, m_RoomOption.m_LevelSection, m_RoomOption.m_MusicBPMSection, m_RoomOption.m_WRType );
			}
		}
	}

	void Inst_OnChangeGameRoomOption (GameRoomOption _option)
	{
		EventHub.Inst.OnChangeGameRoomOption -= Inst_OnChangeGameRoomOption;
		m_NetRoomOption.Dispose();
		NetLoading.Inst.EndLoading();
		Close();
	}
}
