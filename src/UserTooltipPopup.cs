/*
 * Popup of per-user actions: character info, play together, add friend, mail, emotion, trade,
 * block and whisper. Init with only a name asks the server for the UID under a loading indicator;
 * success runs SetButtons and failure closes the popup with an error. Init with a UID skips the
 * request. The panel stays transparent until SetButtons sets each button's sprite and collider
 * from self, friend, login, block and waiting-room state. Friend and block requests subscribe to
 * OnSuccessSquence_Popup, and m_addedEventHub records the pending handler so OnDestroy can remove
 * it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UserTooltipPopup : Popup_Base 
{
	private UIPanel				m_MainPanel	= null;
	private UILabel				m_UserInfoLabel	= null;

	private CustomButtonSingle[]	m_CustomButtons = null;
	
	private NetComponent_ReqUID m_NetComponentReqUID;
	
	private string				m_UserName = null;
	private uint				m_UID = 0;
	
	private bool				m_NetLoading = false;
	
	/// <summary>
	/// 0 means none pending, 1 means AddFriendResult and 2 means BlockUserResult.
	/// </summary>
	private int					m_addedEventHub = 0;
	
	
	void Awake()
	{
		m_MainPanel = GetComponent<UIPanel>();
		// Kept invisible until SetButtons sets alpha to 1.
		m_MainPanel.alpha = 0;
		m_UserInfoLabel = GetComponentInChildren<UILabel>();
		
		// Indices follow child order: 0 and 1 close the popup and 2 to 9 are the actions, so at
		// least ten buttons are needed.
		m_CustomButtons = GetComponentsInChildren<CustomButtonSingle>();
		// Sprite index ii belongs to button ii+2: ii 0 is character info on button 2 and ii 7 is
		// whisper on button 9, matching the indices used in SetButtons.
		for( int ii = 0; ii < 8; ++ii )
		{
			m_CustomButtons[ii+2].SetSprite( ResourcesFileDefine.Tooltip.OnSprite( ii ), ResourcesFileDefine.Tooltip.PressSprite( ii ) );
		}
		
		m_CustomButtons[0].AddEvent( new EventDelegate( Close ) );
		m_CustomButtons[1].AddEvent( new EventDelegate( Close ) );
		m_CustomButtons[2].AddEvent( new EventDelegate( OpenCharacterInfo ));
		m_CustomButtons[3].AddEvent( new EventDelegate( PlayTogether ) );
		m_CustomButtons[4].AddEvent( new EventDelegate( AddFriend ) );
		m_CustomButtons[5].AddEvent( new EventDelegate( OpenSendMailPopup ) );
		m_CustomButtons[6].AddEvent( new EventDelegate( OnEmotion ) );
		m_CustomButtons[7].AddEvent( new EventDelegate( TradeWith ) );
		m_CustomButtons[8].AddEvent( new EventDelegate( BlockUser ) );
		m_CustomButtons[9].AddEvent( new EventDelegate( Whisper ) );
		
		m_NetComponentReqUID = new NetComponent_ReqUID();
		m_NetComponentReqUID.SuccessCallback += SuccessGetUID;
		m_NetComponentReqUID.FailureCallback += FailGetUID;
		
		EventHub.Inst.OnClosePopup += Close;
	}
	
	void OnDestroy()
	{
		EventHub.Inst.OnClosePopup -= Close;
		
		m_NetComponentReqUID.Dispose();
		// If no UID reply came before destruction, the loading indicator started in Init is ended
		// here.
		if( m_NetLoading == true && NetLoading.Inst.Count > 0 )
			NetLoading.Inst.EndLoadingImmediately( false );
		
		switch( m_addedEventHub )
		{
		case 1:
			EventHub.Inst.OnSuccessSquence_Popup -= AddFriendResult;
			break;
			
		case 2:
			EventHub.Inst.OnSuccessSquence_Popup -= BlockUserResult;
			break;
		}
	}
	
	
	public void Init( string _userName )
	{
		m_UserName = _userName;
		m_UserInfoLabel.text = _userName;
		
		// The reply arrives through SuccessGetUID or FailGetUID, which end the loading and clear
		// m_NetLoading.
		m_NetComponentReqUID.ReqUID( _userName );
		m_NetComponentReqUID.OnEvent();
		
		// When the UI camera's culling mask is exactly the UpperUI layer, the popup is moved under
		// the upper UI root.
		if( UICamera.mainCamera.cullingMask == LayerMask.GetMask( "UpperUI" ) )
		{
			CustomFunction.MoveUpperUIRoot( gameObject.transform, true, Vector3.zero );
		}
		
		NetLoading.Inst.StartLoading();
		m_NetLoading = true;
	}
	
	public void Init( string userName, uint uid )
	{
		m_UserName = userName;
		m_UserInfoLabel.text = userName;
		
		if( UICamera.mainCamera.cullingMask == LayerMask.GetMask( "UpperUI" ) )
		{
			CustomFunction.MoveUpperUIRoot( gameObject.transform, true, Vector3.zero );
		}
		
		// With the UID already known there is no request and no loading indicator, so buttons are
		// set at once.
		m_UID = uid;
		SetButtons();
	}
	
	
	void Close()
	{
		UIManager.Inst.PopupClose( UITYPE.POPUP_USERTOOLTIP );
	}
	
	
	void SuccessGetUID()
	{
		NetLoading.Inst.EndLoadingImmediately( false );
		m_NetLoading = false;
		
		m_UID = m_NetComponentReqUID.UID;
		SetButtons();
	}
	
	void FailGetUID()
	{
		NetLoading.Inst.EndLoadingImmediately( false );
		m_NetLoading = false;
		
		// The popup closes before the error message is shown.
		Close();
		
		UIManager.Inst.Popup_Message( TextEnum.Popup_ReqUID_Error );
	}
	
	
	void SetButtons()
	{
		// 캐릭터 정보
		m_CustomButtons[2].GetComponent<UISprite>().spriteName = ResourcesFileDefine.Tooltip.OnSprite( 0 );
		
		// 자기 자신은 불가능한 것
		if( PlayerInfo.Inst.NickName == m_UserName )
		{
			// 같이 플레이
			m_CustomButtons[3].GetComponent<UISprite>().spriteName = ResourcesFileDefine.Tooltip.OffSprite( 1 );
			
			// 친구 추가
			m_CustomButtons[4].GetComponent<UISprite>().spriteName = ResourcesFileDefine.Tooltip.OffSprite( 2 );
			
			// 메모
			m_CustomButtons[5].GetComponent<UISprite>().spriteName = ResourcesFileDefine.Tooltip.OffSprite( 3 );
			
			// 차단
			m_CustomButtons[8].GetComponent<UISprite>().spriteName = ResourcesFileDefine.Tooltip.OffSprite( 6 );
			
			// 귓속말
			m_CustomButtons[9].GetComponent<UISprite>().spriteName = ResourcesFileDefine.Tooltip.OffSprite( 7 );
			
			
			m_CustomButtons[3].GetComponent<BoxCollider>().enabled = false;
			m_CustomButtons[4].GetComponent<BoxCollider>().enabled = false;
			m_CustomButtons[5].GetComponent<BoxCollider>().enabled = false;
			m_CustomButtons[8].GetComponent<BoxCollider>().enabled = false;
			m_CustomButtons[9].GetComponent<BoxCollider>().enabled = false;
		}
		// 타인일 경우
		else
		{
			// 친구 여부 확인
			bool isFriend = MSNManager.Inst.CheckIsFriend( m_UserName );
			
			// 로그인 여부 확인
			if( isFriend == true && MSNManager.Inst.CheckIsLogin( m_UserName ) == false )
			{
				m_CustomButtons[3].GetComponent<UISprite>().spriteName = ResourcesFileDefine.Tooltip.OffSprite( 1 );
				m_CustomButtons[3].GetComponent<BoxCollider>().enabled = false;
			}
			else
			{
				m_CustomButtons[3].GetComponent<UISprite>().spriteName = ResourcesFileDefine.Tooltip.OnSprite( 1 );
				m_CustomButtons[3].GetComponent<BoxCollider>().enabled = true;
			}
			
			// 차단 여부 확인
			if( MSNManager.Inst.CheckListBlock( m_UserName ) == true )
			{
				m_CustomButtons[8].GetComponent<UISprite>().spriteName = ResourcesFileDefine.Tooltip.OffSprite( 6 );
				m_CustomButtons[8].GetComponent<BoxCollider>().enabled = false;
			}
			
			// 친구일 경우
			if( isFriend == true )
			{
				m_CustomButtons[4].GetComponent<UISprite>().spriteName = ResourcesFileDefine.Tooltip.OffSprite( 2 );
				m_CustomButtons[4].GetComponent<BoxCollider>().enabled = false;
			}
			else
			{
				m_CustomButtons[4].GetComponent<UISprite>().spriteName = ResourcesFileDefine.Tooltip.OnSprite( 2 );
				m_CustomButtons[4].GetComponent<BoxCollider>().enabled = true;
			}
			
			// Mail is always enabled for other users.
			m_CustomButtons[5].GetComponent<UISprite>().spriteName = ResourcesFileDefine.Tooltip.OnSprite( 3 );
			m_CustomButtons[5].GetComponent<BoxCollider>().enabled = true;
		}
		
		// 동일 대기실인지 확인
		if( SceneManager.NowScene == SCENE.WAITINGROOM && Waitingroom_State.Inst.InWaitingRoom( m_UID ) == true )
		{
			// 감정표현
			if( Waitingroom_State.Inst.InWaitingRoom_Player( m_UID ) == true && PlayerInfo.Inst.IsObserver == false )
			{
				m_CustomButtons[6].GetComponent<UISprite>().spriteName = ResourcesFileDefine.Tooltip.OnSprite( 4 );
				m_CustomButtons[6].GetComponent<BoxCollider>().enabled = true;
			}
			else
			{
				m_CustomButtons[6].GetComponent<UISprite>().spriteName = ResourcesFileDefine.Tooltip.OffSprite( 4 );
				m_CustomButtons[6].GetComponent<BoxCollider>().enabled = false;
			}
			
			// 교류하기
			if( PlayerInfo.Inst.NickName != m_UserName )
			{
				m_CustomButtons[7].GetComponent<UISprite>().spriteName = ResourcesFileDefine.Tooltip.OnSprite( 5 );
				m_CustomButtons[7].GetComponent<BoxCollider>().enabled = true;
			}
			else
			{
				m_CustomButtons[7].GetComponent<UISprite>().spriteName = ResourcesFileDefine.Tooltip.OffSprite( 5 );
				m_CustomButtons[7].GetComponent<BoxCollider>().enabled = false;
			}
		}
		else
		{
			m_CustomButtons[6].GetComponent<UISprite>().spriteName = ResourcesFileDefine.Tooltip.OffSprite( 4 );
			m_CustomButtons[6].GetComponent<BoxCollider>().enabled = false;
			m_CustomButtons[7].GetComponent<UISprite>().spriteName = ResourcesFileDefine.Tooltip.OffSprite( 5 );
			m_CustomButtons[7].GetComponent<BoxCollider>().enabled = false;
		}
		
		// The panel is shown only after every button state is set.
		m_MainPanel.alpha = 1;
	}
	
	
	
	void OpenCharacterInfo()
	{
		// The mail popup is closed before character info opens for the UID.
		MailManager.Inst.MailPopupScript.Close();
		CharacterInfo_UI.Inst.Open( m_UID );
		Close();
	}
	
	// 같이 게임하기 
	void PlayTogether()
	{
		// 익명모드일 경우 못들어감
		if( PlayerInfo.Inst.IsAnonymousMode == true )
			return;

		// 랭크매치룸이면 못들어감
		if (PlayerInfo.Inst.InRankingMatchRoom == true)
			return;

		UIManager.Inst.CloseSlideMenu();
		
		// The NetScenario_Together component lives on a new GameObject handed to SceneManager and
		// looks up the user by name.
		GameObject sceneobj = new GameObject("Together");
		SceneManager.Inst.AddObject = sceneobj;
		NetScenario_Together together = sceneobj.AddComponent<NetScenario_Together>();
		together.FindUser( m_UserName );
		
		Close();
	}
	
	// 친구추가
	void AddFriend()
	{
		// Subscribed before the request so the result reaches AddFriendResult; flag 1 lets
		// OnDestroy remove it if the popup is destroyed first.
		EventHub.Inst.OnSuccessSquence_Popup += AddFriendResult;
		m_addedEventHub = 1;
		MSNManager.Inst.AddFriend( m_UserName );
	}
	
	void AddFriendResult( bool isSuccess )
	{
		// Closes whether or not the request succeeded.
		EventHub.Inst.OnSuccessSquence_Popup -= AddFriendResult;
		m_addedEventHub = 0;
		
		Close();
	}
	
	// 쪽지보내기
	void OpenSendMailPopup()
	{
		Close();
		MailManager.Inst.MailPopupScript.SendMail( m_UserName );
	}
	
	// 감정표현
	void OnEmotion()
	{
		// Observers and a local player whose MyVIPSlot is not -1 cannot send emotions; the popup
		// stays open.
		if( PlayerInfo.Inst.IsObserver == true || Singleton<WaitingRoomState>.Inst.MyVIPSlot != -1 )
			return;
		
		UIManager.Inst.CloseSlideMenu();
		Close();
		
		// Checked after closing; if the target is no longer a waiting-room player, only a message
		// is shown.
		if( Waitingroom_State.Inst.InWaitingRoom_Player( m_UID ) == false )
		{
			UIManager.Inst.Popup_Message( TextEnum.User_NotFind_WaitingRoom );
			return;
		}

		UIManager.Inst.OpenEmotionWindow( m_UserName, m_UID );
	}
	
	// 교류하기
	void TradeWith()
	{
		// 레벨 체크
		if( PlayerInfo.Inst.Level < 5 )
		{
			UIManager.Inst.Popup_Message( TextEnum.Trade_Msg_SellLevelLimit );
			return;
		}

		UIManager.Inst.CloseSlideMenu();
		StartCoroutine( iOpenTradeWindow() );
	}
	IEnumerator iOpenTradeWindow()
	{
		// 열기
		SceneManager.Inst.CreateUI_AddScene( UITYPE.TRADE_SELL_WINDOW );

		// The trade window is set up only after it reports loaded, and the popup closes after
		// that.
		while( UIManager.Inst.Loaded( UITYPE.TRADE_SELL_WINDOW ) == false )
			yield return Yielders.EndOfFrame;

		// 설정
		TradeSellWindow tradeWindow = UIManager.Inst.UIObj( UITYPE.TRADE_SELL_WINDOW ).GetComponent<TradeSellWindow>();
		tradeWindow.Open( m_UserName, m_UID );

		Close();
	}
	
	// 차단
	void BlockUser()
	{
		// Same pattern as AddFriend, with flag 2 marking BlockUserResult as pending.
		EventHub.Inst.OnSuccessSquence_Popup += BlockUserResult;
		m_addedEventHub = 2;
		MSNManager.Inst.AddBlock( m_UserName );
	}
	
	void BlockUserResult( bool isSuccess )
	{
		EventHub.Inst.OnSuccessSquence_Popup -= BlockUserResult;
		m_addedEventHub = 0;
		
		// A message appears only on failure; the popup closes either way.
		if( isSuccess == false )
		{
			UIManager.Inst.Popup_Message( TextEnum.Popup_MSN_Error_AddBLock );
		}
		
		Close();
	}
	
	// 귓속말
	void Whisper()
	{
		// Opens the full chat window directed at this user's name, then closes the popup.
		FullChatWindow window = UIManager.Inst.UIObj( UITYPE.FULLCHAT_WINDOW ).GetComponent<FullChatWindow>();
		window.OpenFullChatWindow( m_UserName );
		Close();
	}
}
