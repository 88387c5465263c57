/*
 * Treats the Escape key as a back button. Each press walks an ordered chain of checks and closes
 * or exits only the first matching window, popup or scene. Awake and OnDestroy set and clear the
 * static instance, screens register IBack handlers through AddBackEvent, and Update runs the chain
 * once per key press. Earlier checks take precedence, so moving a branch changes which window
 * closes first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoftKey : MonoBehaviour
{
	//싱글톤
	private static SoftKey _instance;
	public static SoftKey instance
	{
		get
		{
			return _instance;
		}
	}

	void Awake()
	{
		// The last SoftKey to wake becomes the instance, and OnDestroy sets it to null whichever
		// object currently holds it.
		_instance = this;
	}

	void OnDestroy()
	{
		_instance = null;
	}

	//IBack을 담을 Stack
	private Stack<IBack> statckBackEvent = new Stack<IBack>();
	//Event를 받을 IBack 할당
	public void AddBackEvent(IBack back)
	{
		// The most recently added handler runs first, and an entry is removed when it is used, so
		// each handler runs at most once.
		statckBackEvent.Push(back);
	}

	void Update()
	{
		// esc 누른다면
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Event();
		}
	}

	// 스택 조사 후 실행
	private void Event()
	{	
		// 네트워크 로딩중이라면 리턴
		if(NetLoading.Inst == null || UIManager.Inst == null || SceneManager.Inst == null)
		{
			return;
		}
		// Together with the check above, Escape is ignored while a scene or network load runs or
		// while TouchCtrl disables the UI, and it needs all three managers to exist.
		if(SceneManager.Inst.Loading)
		{
			return;
		}
		if( NetLoading.m_isNowLoading ) // 인게임 진입 시 초대에 응하면 esc 키 짧게 누르면 발동되는 문제 수정
		{
			return;
		}
		if(TouchCtrl.EnableUI == false )
		{
			return;
		}
		// The trade, account and buying windows, the staff roll and the sync case each consume the
		// press and return before popups or the back stack are considered.
		if( UIManager.Inst.Loaded(UITYPE.TRADE_SELL_WINDOW) )
		{
			
			UIManager.Inst.UIObj_Debug(UITYPE.TRADE_SELL_WINDOW).GetComponent<TradeSellWindow>().Close();
			return;
		}
		if( UIManager.Inst.Loaded(UITYPE.TRADE_BUY_WINDOW) )
		{
			UIManager.Inst.UIObj_Debug(UITYPE.TRADE_BUY_WINDOW).GetComponent<TradeBuyWindow>().Refuse();
			return;
		}
		if( UIManager.Inst.Loaded(UITYPE.ACCOUNT_UI) )
		{
			UIManager.Inst.UIObj_Debug(UITYPE.ACCOUNT_UI).GetComponent<AccountChanger>().CloseArea();
			return;
		}
		if( UIManager.Inst.Loaded(UITYPE.BUYINGOPTION_COMMON) )
		{
			UIManager.Inst.UIObj_Debug(UITYPE.BUYINGOPTION_COMMON).GetComponent<BuyingOptionCommon>().Close();
			return;
		}
		if(UIManager.Inst.Loaded(UITYPE.STAFF_ROLL))
		{
			UIManager.Inst.Remove(UITYPE.STAFF_ROLL);
			return;
		}
		//동기화 관련 튜토리얼 UI를 제거한다
		if( UIManager.Inst.Loaded(UITYPE.SYNC_UI) )
		{
			UIManager.Inst.Remove(UITYPE.TUTORIAL_UI);
			return;
		}
		if(UIManager.Inst.IsPopupOpen)
		{
			// Any open popup is closed before registered back handlers run.
			EventHub.ClosePopup();
			return;
		}
		// From this branch on, the checks form a single else-if chain, so only the first true
		// condition acts.
		if(statckBackEvent.Count > 0)
		{
			// Null entries are popped and skipped, and the first non-null handler gets BackClose
			// and ends the press; if only nulls were left, the stack is now empty and the
			// recursive call falls through to the window checks.
			while(statckBackEvent.Count > 0)
			{
				IBack back = statckBackEvent.Pop();

				if(back != null)
				{
					back.BackClose();
					return;
				}
			}

			//스택이 비워졌다면 다시 자동으로 레벨 돌아가기
			Event();
		}
		else if(UIManager.Inst.Loaded(UITYPE.MACRO_WINDOW))
		{
			UIManager.Inst.UIObj_Debug(UITYPE.MACRO_WINDOW).GetComponent<MacroPopup>().CloseMacroPopup();
		}
		else if(UIManager.Inst.Loaded(UITYPE.BLUEPRINT_POPUP))
		{
			Blueprint UI_Blueprint = UIManager.Inst.UIObj_Debug(UITYPE.BLUEPRINT_POPUP).GetComponent<Blueprint>();
			// While a blueprint is being created, Escape does nothing.
			if(UI_Blueprint.NowCreating == false)
				UI_Blueprint.Exit();
		}
		//비밀도면 관리 창
		else if(UIManager.Inst.Loaded(UITYPE.BLUEPRINT_MANAGER))
		{
			UIManager.Inst.UIObj_Debug(UITYPE.BLUEPRINT_MANAGER).GetComponent<BlueprintManager>().OnCloseButton();
		}
		//캐시 충전 팝업
		else if(UIManager.Inst.Loaded(UITYPE.CHARGE_CASH))
		{
			ChargeCashUI m_CashUI = UIManager.Inst.UIObj_Debug(UITYPE.CHARGE_CASH).GetComponent<ChargeCashUI>();
			// The cash window closes only when m_isPossibleClose allows it; otherwise the press is
			// swallowed.
			if(m_CashUI.m_isPossibleClose)
				m_CashUI.Close();
		}
		//이모션 팝업
		else if(UIManager.Inst.Loaded(UITYPE.EMOTION)
			&& UIManager.Inst.UIObj_Debug(UITYPE.EMOTION).GetComponent<EmotionUI>().m_isOpen)
		{
			UIManager.Inst.UIObj_Debug(UITYPE.EMOTION).GetComponent<EmotionUI>().Close();
		}
        //미디어 매니저
		else if(FindObjectOfType<MediaManager>() != null)
		{
			// FindObjectOfType searches the scene on every call, so branches like this one search
			// it up to twice.
			FindObjectOfType<MediaManager>().Close();
		}
		//상점에 구매창이 나와있을 때
		else if(SceneManager.NowScene == SCENE.SHOP
			&& FindObjectOfType<BuyingOption>() != null
			&& FindObjectOfType<BuyingOption>().gameObject.activeSelf)
		{
			// Inside the shop's buy window, an open shop mail popup is closed first instead of the
			// window itself.
			if(FindObjectOfType<MailPopup_Shop>() == null)
				FindObjectOfType<BuyingOption>().Close();
			else 
				FindObjectOfType<MailPopup_Shop>().OnClickCloseArea();
		}
		//상점에 마법장 첸지일 때
		else if(SceneManager.NowScene == SCENE.SHOP
			&& UIManager.Inst.Loaded(UITYPE.MENUBAR_SHOP)
			&& MenuBar_Shop.GetShopState() == NOWSHOPSTATE.MAGICCLOSET)
		{
				UIManager.Inst.UIObj(UITYPE.MENUBAR_SHOP).GetComponent<MenuBar_Shop>().MagicCloset_Close();
		}
		//상점에 브로치 실험실일 때
		else if(SceneManager.NowScene == SCENE.SHOP
			&& UIManager.Inst.Loaded(UITYPE.MENUBAR_SHOP)
			&& MenuBar_Shop.GetShopState() == NOWSHOPSTATE.BROOCH_LAB)
		{
			UIManager.Inst.UIObj(UITYPE.MENUBAR_SHOP).GetComponent<MenuBar_Shop>().CloseBroochLab();
		}
		//아이큐 타워 일 때
		else if(SceneManager.NowScene == SCENE.QUIZ_IQTOWER && UIManager.Inst.Loaded(UITYPE.IQTOWER_UI))
		{
			UIManager.Inst.UIObj(UITYPE.IQTOWER_UI).GetComponent<IQTowerUI>().OnClickExit();
		}
		//랜덤박스UI 일 때
		else if(UIManager.Inst.Loaded(UITYPE.RANDOMBOX) && UIManager.Inst.UIObj_Debug(UITYPE.RANDOMBOX).GetComponent<RandomBoxUI>().m_isUIPopup)
		{
			// While m_isSelectAccept is false the press is ignored; otherwise an open item view is
			// closed before the box UI is reset.
			RandomBoxUI m_RBUI = UIManager.Inst.UIObj_Debug(UITYPE.RANDOMBOX).GetComponent<RandomBoxUI>();
			
			//선택중일 때 리턴
			if(m_RBUI.m_isSelectAccept == false)
				return;
			
			//아이템뷰가 열려 있을 경우
			if(m_RBUI.m_isViewOpen)
				m_RBUI.CloseItemView();
			else
				m_RBUI.SetInit();
		}
		//패키지박스UI 일 때
		else if(UIManager.Inst.Loaded(UITYPE.PACKAGEBOX) && UIManager.Inst.UIObj_Debug(UITYPE.PACKAGEBOX).GetComponent<PackageBoxUI>().m_isUIPopup)
		{
			// Uses the same order as the random box, item view first, but without the selection
			// check.
			PackageBoxUI m_PBUI = UIManager.Inst.UIObj_Debug(UITYPE.PACKAGEBOX).GetComponent<PackageBoxUI>();
			
			//아이템뷰가 열려 있을 경우
			if(m_PBUI.m_isViewOpen)
				m_PBUI.CloseItemView();
			else
				m_PBUI.SetInit();

		}
		//대기실 방설정 창이 켜져있을 때
		else if(SceneManager.NowScene == SCENE.WAITINGROOM
			&& FindObjectOfType<ModeSetting>() != null
			&& FindObjectOfType<ModeSetting>().m_isOpen)
		{
			FindObjectOfType<ModeSetting>().Close();
		}
		//메일 팝업
		else if(FindObjectOfType<MailPopup>() != null)
		{
			FindObjectOfType<MailPopup>().Close();
		}
		// 하단메뉴UI 닫기 등등
		else if(UIManager.Inst.OtherUI)
		{
			UIManager.Inst.CloseOtherUI();
		}
		// 프로필,메일 등 풀사이드 채팅창이 나왔을 때
		else if(UIManager.Inst.m_State == MenuState.FULLSCREEN_CHAT)
		{
			GameObject obj = UIManager.Inst.UIObj_Debug(UITYPE.FULLCHAT_WINDOW);
			if(obj != null)
				obj.GetComponent<FullChatWindow>().CloseFullChatWindow();
		}
		// 전체 메뉴 21,22가 보이고 있을 때
		else if(UIManager.Inst.FullSizeMenu || UIManager.Inst.HalfSizeMenu)
		{
			UIManager.Inst.CloseSlideMenu();
		}
		// UI감추기 상태이고, 대기실에 있을 때
		else if(SceneManager.NowScene == SCENE.WAITINGROOM
			&& UIManager.Inst.Loaded(UITYPE.MENU_BAR_WAITINGROOM)
			&& UIManager.Inst.UIObj_Debug(UITYPE.MENU_BAR_WAITINGROOM).GetComponent<MenuBar_Waitingroom>().GetHideUI())
		{
			UIManager.Inst.UIObj_Debug(UITYPE.MENU_BAR_WAITINGROOM).GetComponent<MenuBar_Waitingroom>().RestoreUI();
		}
		// 인게임 일시정지메뉴가 켜져있다면
		else if(SceneManager.IsIngame
			&& UIManager.Inst.Loaded(UITYPE.INGAME_SHORTCUT))
		{
			// m_isSingleGame games exit at once; other games call UIManager's Popup_Exit.
			Ingame_Shortcut ingameshortcut = UIManager.Inst.UIObj_Debug(UITYPE.INGAME_SHORTCUT).GetComponent<Ingame_Shortcut>();
			//자유연습모드는 바로 로비로 나가기
			if(ingameshortcut.m_isSingleGame)
				ingameshortcut.ExitButton_Click();
			else
				UIManager.Inst.Popup_Exit();
		}
		//랭킹 매치 팝업이 나와있을 때
		else if(UIManager.Inst.Loaded(UITYPE.RANKING_MATCH_POPUP))
		{
			//아무것도 하지 않는다
		}
		//플레이리스트
		else if(UIManager.Inst.Loaded(UITYPE.PLAYLIST_UI))
		{
			PlayListWindow playlistUI = UIManager.Inst.UIObj(UITYPE.PLAYLIST_UI).GetComponent<PlayListWindow>();
			playlistUI.OnCancel();
		}
		// 씬에서 예외씬 처리하기
		else
		{
			if(SceneManager.Inst.Loading == false)
			{
				// Falls back by scene: login, gender select, the lobby and any unlisted scene call
				// Popup_Exit, the shop loads the previous scene, and the waiting room uses its
				// menu bar's exit.
				switch(SceneManager.NowScene)
				{
					// 전역팝업 띄우기
					case SCENE.LOGIN:
					case SCENE.SELECTGENDER:
					case SCENE.LOBBY:
						UIManager.Inst.Popup_Exit();
						break;
                    // 대기실 처리
					case SCENE.WAITINGROOM:
						// Anonymous mode or a ranking match room makes the press do nothing.
						if(PlayerInfo.Inst.IsAnonymousMode || PlayerInfo.Inst.InRankingMatchRoom)
							break;
						if(UIManager.Inst.Loaded(UITYPE.MENU_BAR_WAITINGROOM) == false) 
							break;
							// 일시정지 메뉴
						MenuBar_Waitingroom ui = UIManager.Inst.UIObj_Debug(UITYPE.MENU_BAR_WAITINGROOM).GetComponent<MenuBar_Waitingroom>();
						ui.ExitButton();
						break;
					//상점 처리 로비로
					case SCENE.SHOP:
						// Returns to SceneManager.PreScene rather than to a fixed scene.
						SceneManager.Inst.LoadScene(SceneManager.PreScene, true, false);
						break;
					//기타처리 전역팝업
					default:
						UIManager.Inst.Popup_Exit();
						break;
				}
			}
		}
	}
}
