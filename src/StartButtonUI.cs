/*
 * Drives one button that acts as start for the room master, as a ready toggle for other players
 * and as a spectate indicator for observers. RefrashStartButton picks the sprite from
 * Waitingroom_State and runs at Awake and on the master and refresh events. OnStartButton repeats
 * the checks, shows a popup for the first one that fails, and otherwise starts the game through
 * Net_WaitingRoom. Non-master players flip a local ready flag and send it to the network, while
 * OnReadyOn sets that flag and the ready sprite from outside.
 */
using UnityEngine;

public class StartButtonUI : MonoBehaviour {
	
	private Net_WaitingRoom m_Net;
	private bool m_isReady;

	private UIButton m_Button;

	void Awake(){
		m_Button = GetComponentInChildren<UIButton>();
		EventHub.Inst.OnMaster += OnMaster;
		EventHub.Inst.OnRefreshMaster += RefrashStartButton;
		RefrashStartButton();
	}
	void OnDestroy(){
		EventHub.Inst.OnMaster -= OnMaster;
		EventHub.Inst.OnRefreshMaster -= RefrashStartButton;
	}
	private void OnMaster(bool _isMaster){
		if( _isMaster ){
			RefrashStartButton();
		}
		else{
			// Losing master status resets the ShadowPlayer and SingleGame preferences to 0.
			PlayerPrefs.SetInt("ShadowPlayer",0);
			PlayerPrefs.SetInt("SingleGame",0);
		}
	}
	public void RefrashStartButton(){
		
		// Nothing changes while either state singleton is missing. Players who are neither master
		// nor observer get no change here, because their sprite comes from OnReadyOn.
		if(PlayerInfo.Inst == null || Waitingroom_State.Inst == null){
			return;
		}

		if(PlayerInfo.Inst.IsObserver && !Waitingroom_State.Inst.IsMaster){
			m_Button.normalSprite = "wait_btn_spectate";
		}
		else if(Waitingroom_State.Inst.IsMaster){
			// The start sprite can light only if everyone is ready and has downloaded and at least
			// one user is present; each mode then adds its own team-size rule.
			if(Waitingroom_State.Inst.AllReady && Waitingroom_State.Inst.AllDown && Waitingroom_State.Inst.UserCount !=0 ){
				switch(Waitingroom_State.Inst.m_SelectMode){
				case GAMEMODE.INDIVIDUAL_CLASSIC:
				case GAMEMODE.INDIVIDUAL_BUBBLE:
				case GAMEMODE.QUIZ_KING:
				case GAMEMODE.ROTATION_INDIVIDUAL_CLASSIC:
				case GAMEMODE.ROTATION_INDIVIDUAL_BUBBLE:
				case GAMEMODE.RANK_INDIVIDUAL_BUBBLE:
				case GAMEMODE.RANK_INDIVIDUAL_CLASSIC:
					OnStartOn(true);
					break;
				case GAMEMODE.TEAM_CLASSIC:
				case GAMEMODE.TEAM_BUBBLE:
				case GAMEMODE.ROTATION_TEAM_CLASSIC:
				case GAMEMODE.ROTATION_TEAM_BUBBLE:
					// Two-team modes need equal A and B counts, so 3 against 3 lights the button
					// and 3 against 2 does not.
					if(Waitingroom_State.Inst.CountTeamA == Waitingroom_State.Inst.CountTeamB ){
						OnStartOn(true);
					}
					else{
						OnStartOn(false);
					}
					break;
				case GAMEMODE.SHOWMETHEBEAT_CLASSIC:
				case GAMEMODE.SHOWMETHEBEAT_BUBBLE:
				case GAMEMODE.ROTATION_SMTB_CLASSIC:
				case GAMEMODE.ROTATION_SMTB_BUBBLE:
				case GAMEMODE.QUIZ_TEAM:
					// These modes need pairs: all three teams hold 2, or exactly two teams hold 2
					// and the third is empty. For example, A 2, B 0, C 2 lights the button, but A
					// 2, B 1, C 2 does not.
					if(Waitingroom_State.Inst.CountTeamA == 2 && Waitingroom_State.Inst.CountTeamB == 2 && Waitingroom_State.Inst.CountTeamC == 2 ){
						OnStartOn(true);
					}
					else if(Waitingroom_State.Inst.CountTeamA == 2 && Waitingroom_State.Inst.CountTeamB == 2 && Waitingroom_State.Inst.CountTeamC == 0 ){
						OnStartOn(true);
					}
					else if(Waitingroom_State.Inst.CountTeamA == 2 && Waitingroom_State.Inst.CountTeamB == 0 && Waitingroom_State.Inst.CountTeamC == 2 ){
						OnStartOn(true);
					}
					else if(Waitingroom_State.Inst.CountTeamA == 0 && Waitingroom_State.Inst.CountTeamB == 2 && Waitingroom_State.Inst.CountTeamC == 2 ){
						OnStartOn(true);
					}
					else{
						OnStartOn(false);
					}
					break;
				case GAMEMODE.TALKROOM:
				case GAMEMODE.ROOM_PUNCHING:
					
					OnStartOn(false);
					break;
				case GAMEMODE.TITLE_CLASSIC:
				case GAMEMODE.TITLE_BUBBLE:
					// Title matches need at least two users.
					if(Waitingroom_State.Inst.UserCount < 2){
						OnStartOn(false);
					}
					else{
						OnStartOn(true);
					}
					break;
				case GAMEMODE.BOMB_BUBBLE : // basic bomb
				case GAMEMODE.BOMB_CLASSIC :
				case GAMEMODE.ROTATION_BOMB_CLASSIC:
				case GAMEMODE.ROTATION_BOMB_BUBBLE:
					// Because && binds tighter than ||, this reads as 2 against 2 or 3 against 3.
					if(Waitingroom_State.Inst.CountTeamA == 2 && Waitingroom_State.Inst.CountTeamB == 2 || 
					   Waitingroom_State.Inst.CountTeamA == 3 && Waitingroom_State.Inst.CountTeamB == 3){
						OnStartOn(true);
					}
					else{
						OnStartOn(false);
					}
					break;
				case GAMEMODE.FAMBOMB_BUBBLE : // fam bomb
				case GAMEMODE.FAMBOMB_CLASSIC :

					// Family bomb adds the family matching check before applying the same 2v2 or
					// 3v3 rule.
					if(Waitingroom_State.Inst.CheckFamMatching()){
						
						if(Waitingroom_State.Inst.CountTeamA == 2 && Waitingroom_State.Inst.CountTeamB == 2 || 
						   Waitingroom_State.Inst.CountTeamA == 3 && Waitingroom_State.Inst.CountTeamB == 3){
							OnStartOn(true);
						}
						else{
							OnStartOn(false);
						}
					}
					else{
						OnStartOn(false);
					}
					break;
				// Any mode not listed lights the button once the common conditions hold.
				default :
					OnStartOn(true);
					break;
				}
			}
			else{
				OnStartOn(false);
			}
		}
	}

	
	private void OnStartOn(bool _isOn){
		if( _isOn ){
			m_Button.normalSprite = "wait_btn_start_on";
		}
		else{
			m_Button.normalSprite = "wait_btn_start_off";
		}
	}
	public void OnReadyOn(bool _isOn){
		m_isReady = _isOn;
		if( _isOn ){
			m_Button.normalSprite = "wait_btn_ready_on";
		}
		else{
			m_Button.normalSprite = "wait_btn_ready_off";
		}
	}
		
	public void OnStartButton(){
		// Only the first failing check is reported, in this order: no users, talk room, event
		// room, player downloads, observer downloads, then ready state.
		if( Waitingroom_State.Inst.IsMaster ) {
			if(Waitingroom_State.Inst.UserCount == 0){
				UIManager.Inst.Popup_Message(TextEnum.obserb_nouser, new object[0]);
			}
			else if(Waitingroom_State.Inst.m_SelectMode == GAMEMODE.TALKROOM){
				UIManager.Inst.Popup_Message(TextEnum.StartGame_Error_TalkRoom, new object[0]);
			}
			else if(Waitingroom_State.Inst.m_SelectMode == GAMEMODE.ROOM_PUNCHING){
				UIManager.Inst.Popup_Message(TextEnum.Error_CannotUseAtEvent, new object[0]);
			}
			else if(!Waitingroom_State.Inst.AllDown_Player){
				UIManager.Inst.Popup_Message(TextEnum.StartGame_Error_Download, new object[0]);
			}
			else if(!Waitingroom_State.Inst.AllDown_Observer){
				UIManager.Inst.Popup_Message(TextEnum.StartGame_Error_Download_Observer, new object[0]);
			}
			else if(!Waitingroom_State.Inst.AllReady ){
				UIManager.Inst.Popup_Message(TextEnum.StartGame_Error_AllReady, new object[0]);
			}
			else{
				if(Waitingroom_State.Inst.m_SelectMode == GAMEMODE.FAMBOMB_CLASSIC 
					|| Waitingroom_State.Inst.m_SelectMode == GAMEMODE.FAMBOMB_BUBBLE){
					//모두 패밀리가 있는지 확인
					if(! Waitingroom_State.Inst.CheckFamMatching()){
						//패밀리로 게임하려면 모두 패밀리가 있어야 함
						UIManager.Inst.Popup_Message(TextEnum.StartGame_Error_Fam, new object[0]);
						return;
					}
				}
				if(Waitingroom_State.Inst.IsTeamMode){ 

					if(Waitingroom_State.Inst.m_SelectMode == GAMEMODE.MEETING_BUBBLE 
						|| Waitingroom_State.Inst.m_SelectMode == GAMEMODE.MEETING_CLASSIC){

						// Meeting modes in team mode need at least six users instead of balanced
						// teams.
						if(Waitingroom_State.Inst.UserCount < 6){

							UIManager.Inst.Popup_Message(TextEnum.StartGame_Error_TeamCount, new object[0]);
							return;
						}

					}else if(Waitingroom_State.Inst.GetTeamMode == GAMEMODE_TEAM.TEAM){

						DEBUG.Log("a팀 수 "+Waitingroom_State.Inst.CountTeamA);
						DEBUG.Log("b팀 수 "+Waitingroom_State.Inst.CountTeamB);
						if(Waitingroom_State.Inst.CountTeamA != Waitingroom_State.Inst.CountTeamB){
							//같은 팀이 아닌경우 반환
							UIManager.Inst.Popup_Message(TextEnum.StartGame_Error_TeamCount, new object[0]);
							return;
						}
					}
					else if(Waitingroom_State.Inst.GetTeamMode == GAMEMODE_TEAM.TRIPLE){

						DEBUG.Log("a팀 수 "+Waitingroom_State.Inst.CountTeamA);
						DEBUG.Log("b팀 수 "+Waitingroom_State.Inst.CountTeamB);
						DEBUG.Log("c팀 수 "+Waitingroom_State.Inst.CountTeamC);
						// Triple mode allows one empty team, but then the other two must each hold
						// exactly 2; with no empty team, all three must hold 2. For example, A 0,
						// B 2, C 2 passes and A 0, B 3, C 3 fails.
						if(Waitingroom_State.Inst.CountTeamA == 0){
							if(Waitingroom_State.Inst.CountTeamB != Waitingroom_State.Inst.CountTeamC || Waitingroom_State.Inst.CountTeamB!=2){
								//같은 팀이 아닌경우 반환
								UIManager.Inst.Popup_Message(TextEnum.StartGame_Error_TeamCount, new object[0]);
								return;
							}
						}
						else if(Waitingroom_State.Inst.CountTeamB == 0){
							if(Waitingroom_State.Inst.CountTeamA != Waitingroom_State.Inst.CountTeamC || Waitingroom_State.Inst.CountTeamA!=2){
								//같은 팀이 아닌경우 반환
								UIManager.Inst.Popup_Message(TextEnum.StartGame_Error_TeamCount, new object[0]);
								return;
							}
						}
						else if(Waitingroom_State.Inst.CountTeamC == 0){
							if(Waitingroom_State.Inst.CountTeamA != Waitingroom_State.Inst.CountTeamB || Waitingroom_State.Inst.CountTeamA!=2){
								//같은 팀이 아닌경우 반환
								UIManager.Inst.Popup_Message(TextEnum.StartGame_Error_TeamCount, new object[0]);
								return;
							}
						}
						else if(Waitingroom_State.Inst.CountTeamA != 2 || Waitingroom_State.Inst.CountTeamB!=2 || Waitingroom_State.Inst.CountTeamC!=2){
							//같은 팀이 아닌경우 반환
							UIManager.Inst.Popup_Message(TextEnum.StartGame_Error_TeamCount, new object[0]);
							return;
						}
					}
				}
				else{ // 개인전일때


					if((Waitingroom_State.Inst.m_SelectMode == GAMEMODE.TITLE_CLASSIC
					   || Waitingroom_State.Inst.m_SelectMode == GAMEMODE.TITLE_BUBBLE) 
					   ){
						//타이틀매치는 플레이어는 인원 제한 있음
						if(Waitingroom_State.Inst.UserCount == 1){
							UIManager.Inst.Popup_Message(TextEnum.TitleMatch_Error01, new object[0]);
							return;
						}
					}

				}

				// start game!
				if(m_Net == null){
					// Net_WaitingRoom is looked up on first use and then kept.
					m_Net = GameObject.FindObjectOfType<Net_WaitingRoom>();
				}

				// ShadowPlayer becomes 1 only outside single mode with exactly one user and no
				// observers; any other start resets it to 0.
				if(!OptionManager.Inst.IsSingleMode && Waitingroom_State.Inst.UserCount == 1 && Waitingroom_State.Inst.ObserverCount ==0){
					PlayerPrefs.SetInt("ShadowPlayer",1);
				}
				else{
					PlayerPrefs.SetInt("ShadowPlayer",0);
				}
				m_Net.Go();
			}
		}
		else{ // 일반
			// An observer who is not master cannot ready up.
			if(PlayerInfo.Inst.IsObserver){
				return;
			}
			else{
				// The flag is flipped locally before sending, so each press sends the opposite of
				// the last known state, including a state set by OnReadyOn.
				m_isReady = !m_isReady;
				
				if(m_Net == null){
					m_Net = GameObject.FindObjectOfType<Net_WaitingRoom>();
				}
				
				m_Net.Ready(m_isReady);
			}
		}
	}
}
