/*
 * Drives the popup of emotions aimed at another user, with six tabs that each pair a button sprite
 * with a grid holding an EmotionTap. Open records the target's UID and name, refreshes the tab
 * lists and sets up the dual ride button; slots call back into PlayEmotion, PlayGroupEmotion or
 * PlayFunction, which close the popup and then send the request for the stored UID. Visibility is
 * controlled through panel alpha, so Close leaves the object active.
 */
using UnityEngine;

public class EmotionUI : MonoBehaviour
{
	public UIButton General;
	public UIButton Group;
	public UIButton Special;
	public UIButton Together;
	public UIButton Function;
	public UIButton Shop;
	public GameObject GeneralGrid;
	public GameObject GroupGrid;
	public GameObject SpecialGrid;
	public GameObject TogetherGrid;
	public GameObject FunctionGrid;
	public GameObject ShopGrid;
	public UILabel UserLabel;
	public bool m_isOpen;
	public UIButton m_DualRideButton;


	UIPanel m_Panel;
	uint m_UID;

	EMOTION_TYPE m_State = (EMOTION_TYPE)(-1); // no tab yet, so Init's GeneralButton opens the general tab

	EmotionTap GeneralTap;
	EmotionTap GroupTap;
	EmotionTap SpecialTap;
	EmotionTap TogetherTap;
	EmotionTap FunctionTap;
	EmotionTap ShopTap;

	/// <summary>
	/// Init runs after the tab components are fetched and leaves the popup hidden at alpha 0 with
	/// the general tab selected.
	/// </summary>
	void Awake()
	{
		m_Panel = GetComponent<UIPanel>();

		GeneralTap = GeneralGrid.GetComponent<EmotionTap>();
		GroupTap = GroupGrid.GetComponent<EmotionTap>();
		SpecialTap = SpecialGrid.GetComponent<EmotionTap>();
		TogetherTap = TogetherGrid.GetComponent<EmotionTap>();
		FunctionTap = FunctionGrid.GetComponent<EmotionTap>();
		ShopTap = ShopGrid.GetComponent<EmotionTap>();

		Init();
	}

	void Init()
	{
		General.normalSprite = "emotion_tab_01general_off" ;
		Group.normalSprite = "emotion_tab_06group_off" ;		
		Special.normalSprite = "emotion_tab_02special_off" ;
		Together.normalSprite = "emotion_tab_03together_off" ;
		Function.normalSprite = "emotion_tab_04utility_off" ;
		Shop.normalSprite = "emotion_tab_05store_off" ;

		NGUITools.SetActive( GeneralGrid, false );
		NGUITools.SetActive( GroupGrid, false );
		NGUITools.SetActive( SpecialGrid, false );
		NGUITools.SetActive( TogetherGrid, false );
        NGUITools.SetActive(FunctionGrid, false);
		NGUITools.SetActive( ShopGrid, false );
		m_Panel.alpha = 0;

		GeneralButton();
	}

	/// <summary>
	/// Does nothing while MyVIPSlot holds anything other than -1.
	/// </summary>
	public void Open( string _name, uint _uid)
	{
		if( Singleton<WaitingRoomState>.Inst.MyVIPSlot != -1 )
			return;


		CustomFunction.ChangeTopLayer( gameObject );

		m_UID = _uid;
		UserLabel.text = CustomFunction.GetAnonymousNickName(_name);
		m_Panel.alpha = 1;

		// In the two quiz scenes only the general tab is refreshed and the other five tab buttons
		// are hidden.
		if( SceneManager.NowScene != SCENE.INGAME_QUIZ_KING && SceneManager.NowScene != SCENE.INGAME_QUIZ_TEAM )
		{
			GeneralTap.UpdateList();
			GroupTap.UpdateList();
			SpecialTap.UpdateList(); 
			TogetherTap.UpdateList();
			FunctionTap.UpdateList();
			ShopTap.UpdateList();
		}
		else
		{
			GeneralTap.UpdateList();
			Group.gameObject.SetActive( false );
			Special.gameObject.SetActive( false );
			Together.gameObject.SetActive( false );
			Function.gameObject.SetActive( false );
			Shop.gameObject.SetActive( false );
		}

		m_isOpen = true;

		// The dual ride button appears only when the local player is the dual ride master and the
		// target is someone else: it offers ride when no passenger is set, land when the target is
		// the current passenger, and is hidden for any other target.
		if( PlayerInfo.Inst.m_isDualRideMaster && PlayerInfo.Inst.m_UID != _uid )
		{
			if( PlayerInfo.Inst.m_DualRideSlaveUID == 0 )
			{
				m_DualRideButton.gameObject.SetActive( true );
				m_DualRideButton.normalSprite = "emotion_popup_btn_ride";
				m_DualRideButton.pressedSprite = "emotion_popup_btn_ride_click";
			}
			else if( PlayerInfo.Inst.m_DualRideSlaveUID == _uid )
			{
				m_DualRideButton.gameObject.SetActive( true );
				m_DualRideButton.normalSprite = "emotion_popup_btn_land";
				m_DualRideButton.pressedSprite = "emotion_popup_btn_land_click";
			}
			else
				m_DualRideButton.gameObject.SetActive( false );
		}
		else
			m_DualRideButton.gameObject.SetActive( false );
	}

	public void Close()
	{
		m_Panel.alpha = 0;
		m_isOpen = false;
	}

	public void PlayEmotion( EmotionInfo _info )
	{
		Close();

		DEBUG.Log( string.Format( "이모션 시작 \n대상 : {0} 동작 : {1}", m_UID, _info.EmotionName ) );
		EmotionManager.Inst.PlayEmotion( m_UID, _info.ID );
	}

	public void PlayFunction( EmotionInfo info )
	{
		Close();

		// ID 10 sends a couple request after a yes/no popup, the listed IDs play like ordinary
		// emotions, and any other ID only closes the popup.
		switch( info.ID )
		{
		case 10 : // 커플 신청
			DEBUG.Log( "커플 신청 : " + m_UID );
			if(  null == CoupleManager.Inst  )
			{
				UIManager.Inst.Popup_Message( string.Format( TextManager.Inst.GetText( TextEnum.ErrorCode ),  510501 )
				                             + PacketType.CS_REQ_COUPLE );
				return;
			}
			else
			{
				// The handler is attached just before the popup and detaches itself on the first
				// answer, so each request handles one reply.
				EventHub.Inst.OnYesOrNoSquence += CoupleReqYesOrNoSequence;
				UIManager.Inst.Popup_YesOrNo( string.Format( TextManager.Inst.GetText( TextEnum.Couple_Request ), UserLabel.text ), null );
			}
			break;
		case 14:
		case 15:
		case 16:
		case 50:
		case 51:
			PlayEmotion( info );
			break;
		}
	}

	public void PlayGroupEmotion( EmotionInfo _info )
	{
		Close();
		EmotionManager.Inst.SendGroupEmotionProposal( m_UID, _info );
	}

	/// <summary>
	/// A no answer ends here; a yes first leaves any current dual ride, then requests the couple
	/// with the stored UID.
	/// </summary>
	void CoupleReqYesOrNoSequence( bool isYes )
	{
		EventHub.Inst.OnYesOrNoSquence -= CoupleReqYesOrNoSequence;

		if( isYes == false )
			return;

		if( PlayerInfo.Inst.m_isDualRide )
		{
			EmotionManager.Inst.SendDualRide_Unload();
		}

		CoupleManager.Inst.Net.ReqCouple( m_UID );
	}


	/// <summary>
	/// Each tab button ignores a press on the tab already shown.
	/// </summary>
	public void GeneralButton()
	{
		if( m_State == EMOTION_TYPE.GENERAL )
			return;
		ActiveTap( EMOTION_TYPE.GENERAL );
	}

	public void GroupButton()
	{
		if( m_State == EMOTION_TYPE.GROUP )
			return;
		ActiveTap( EMOTION_TYPE.GROUP );
	}

	public void SpecialButton()
	{
		if( m_State == EMOTION_TYPE.SPECIAL )
			return;
		ActiveTap( EMOTION_TYPE.SPECIAL );
	}

	public void TogetherButton()
	{
		if( m_State == EMOTION_TYPE.TOGETHER )
			return;
		ActiveTap( EMOTION_TYPE.TOGETHER );
	}

	public void FunctionButton()
	{
		if( m_State == EMOTION_TYPE.FUNCTION )
			return;
		ActiveTap( EMOTION_TYPE.FUNCTION );
	}

	public void ShopButton()
	{
		if( m_State == EMOTION_TYPE.SHOP )
			return;
		ActiveTap( EMOTION_TYPE.SHOP );
	}

	/// <summary>
	/// Turns off the previous tab's grid and sprite, then turns on the new one. With m_State at its
	/// initial -1 the first switch matches no case, so nothing is turned off.
	/// </summary>
	void ActiveTap( EMOTION_TYPE _state )
	{
		switch( m_State )
		{
		case EMOTION_TYPE.GENERAL :
			NGUITools.SetActive( GeneralGrid, false );
			General.normalSprite = "emotion_tab_01general_off";
			break;
		case EMOTION_TYPE.GROUP : 
			NGUITools.SetActive( GroupGrid, false );
			Group.normalSprite = "emotion_tab_06group_off";
			break;
		case EMOTION_TYPE.SPECIAL : 
			NGUITools.SetActive( SpecialGrid, false );
			Special.normalSprite ="emotion_tab_02special_off" ;
			break;
		case EMOTION_TYPE.TOGETHER : 
			NGUITools.SetActive( TogetherGrid, false );
			Together.normalSprite = "emotion_tab_03together_off";
			break;
		case EMOTION_TYPE.FUNCTION : 
			NGUITools.SetActive( FunctionGrid, false );
			Function.normalSprite = "emotion_tab_04utility_off";
			break;
		case EMOTION_TYPE.SHOP : 
			NGUITools.SetActive( ShopGrid, false );
			Shop.normalSprite = "emotion_tab_05store_off";
			break;
		}

		switch( _state )
		{
		case EMOTION_TYPE.GENERAL :
			NGUITools.SetActive( GeneralGrid, true );
			General.normalSprite = "emotion_tab_01general_on";

			break;
		case EMOTION_TYPE.GROUP : 
			NGUITools.SetActive( GroupGrid, true );
			Group.normalSprite = "emotion_tab_06group_on";
			break;
		case EMOTION_TYPE.SPECIAL : 
			NGUITools.SetActive( SpecialGrid, true );
			Special.normalSprite = "emotion_tab_02special_on";
			break;
		case EMOTION_TYPE.TOGETHER : 
			NGUITools.SetActive( TogetherGrid, true );
			Together.normalSprite = "emotion_tab_03together_on";
			break;
		case EMOTION_TYPE.FUNCTION : 
			NGUITools.SetActive( FunctionGrid, true );
			Function.normalSprite = "emotion_tab_04utility_on";
			break;
		case EMOTION_TYPE.SHOP : 
			NGUITools.SetActive( ShopGrid, true );
			Shop.normalSprite = "emotion_tab_05store_on";
			break;
		}

		m_State = _state;
	}

	/// <summary>
	/// Mirrors the button states set up in Open: no passenger sends a ride suggestion, the target
	/// as passenger sends an unload, and any other case leaves the popup open.
	/// </summary>
	public void OnDualRide()
	{
		if( PlayerInfo.Inst.m_DualRideSlaveUID == 0 )
		{
			EmotionManager.Inst.SendDualRideSuggestion( m_UID );
			Close();
		}
		else if( PlayerInfo.Inst.m_DualRideSlaveUID == m_UID )
		{
			EmotionManager.Inst.SendDualRide_Unload();
			Close();
		}
	}
}
