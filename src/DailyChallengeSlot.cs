/*
 * Drives one daily-challenge slot. Awake caches the child widgets and the scene's
 * DailyChallengeUI, SetInfo sets the DJ icon, and SetState changes the button's sprites, position,
 * icon and clickability to match the slot's state. ClickButton then acts on the stored state,
 * either starting the challenge or opening the retry popup.
 */
using UnityEngine;

public class DailyChallengeSlot : MonoBehaviour {

	/// <summary>
	/// Passed to DailyChallengeUI.Challenge when the button is clicked in the PROGRESS state.
	/// </summary>
	public int		m_StageID;

	
	private DailyChallengeInfo			m_Info;
	private UISprite					m_DJChar;
	private UIButton					m_Button;
	private BoxCollider					m_Coll;
	
	private DailyChallenge_State		m_State;
	private DailyChallengeUI			m_UI;
	private BoxCollider					m_BoxCollider;
	
	/// <summary>
	/// Needs children named DJChar and Button; the collider that SetState toggles is the one on
	/// Button.
	/// </summary>
	void Awake()
	{
		Transform ttrans = transform;
		m_DJChar		= ttrans.FindChild("DJChar").GetComponent<UISprite>();
		m_Button		= ttrans.FindChild("Button").GetComponent<UIButton>();
		m_BoxCollider 	= m_Button.GetComponent<BoxCollider>();
		
		m_Button.pixelSnap = true;

		m_UI			= GameObject.FindObjectOfType<DailyChallengeUI>();
	}
	
	public void SetInfo( DailyChallengeInfo _info)
	{
		m_Info = _info;
		
		m_DJChar.spriteName = ResourcesFileDefine.DailyChallenge.GetDJIcon(m_Info.DJ.ID,false);
	}
	
	
	public void SetState( DailyChallenge_State _state)
	{
		m_State = _state;
		// SetInfo must run first, since every case except UNACTIVE reads m_Info.DJ.ID. SUCCESS and
		// UNACTIVE disable the collider so the button cannot be clicked.
		switch ( m_State )
		{
		case DailyChallenge_State.PROGRESS:
			m_Button.normalSprite		= "chlg_btn_versus";
			m_Button.pressedSprite		= "chlg_btn_versus_click";
			m_Button.transform.localPosition = new Vector3(2.0f,-258.0f,0.0f);
			m_DJChar.spriteName	= ResourcesFileDefine.DailyChallenge.GetDJIcon(m_Info.DJ.ID,false);
			m_BoxCollider.enabled	= true;
			break;
			
		case DailyChallenge_State.SUCCESS:
			m_Button.normalSprite		= "chlg_btn_passed";
			m_Button.pressedSprite		= "chlg_btn_passed";
			m_Button.transform.localPosition = new Vector3(2.0f,-250.0f,0.0f);
			m_DJChar.spriteName	= ResourcesFileDefine.DailyChallenge.GetDJIcon(m_Info.DJ.ID, true );
			m_BoxCollider.enabled	= false;
			break;
			
		case DailyChallenge_State.FAILURE:
			m_Button.normalSprite		= "chlg_btn_retry";
			m_Button.pressedSprite		= "chlg_btn_retry_click";
			m_Button.transform.localPosition = new Vector3(2.0f,-258.0f,0.0f);
			m_DJChar.spriteName	= ResourcesFileDefine.DailyChallenge.GetDJIcon(m_Info.DJ.ID, false );
			m_BoxCollider.enabled	= true;
			break;
			
		case DailyChallenge_State.UNACTIVE:
			m_Button.normalSprite		= "chlg_btn_versus_closed";
			m_Button.pressedSprite		= "chlg_btn_versus_closed";
			m_Button.transform.localPosition = new Vector3(2.0f,-250.0f,0.0f);
			m_BoxCollider.enabled	= false;
			break;
		}
	}
	
	// BUTTON
	public void ClickButton()
	{
		// Only PROGRESS and FAILURE respond; in other states the click does nothing.
		switch ( m_State )
		{
			case DailyChallenge_State.PROGRESS:
				m_UI.Challenge( m_StageID );
				break;
			case DailyChallenge_State.FAILURE:
				UIManager.Inst.PopupUI(UITYPE.POPUP_DAILY_CHALLENGE_RETRY);
				break;
		}
	}
}
