/*
 * Lays out one shared daily challenge popup in one of three layouts, Retry, OK or YesOrNo, chosen
 * in Start from UIManager.Inst.ChallengePopupType. Awake must find the child widgets first,
 * because Start and SetTimeOver use them. The Reset button also serves as confirm or yes, and
 * Continue serves as no. So each layout clears and rebinds their click handlers, sprites and
 * positions. Start also hooks Close to EventHub.Inst.OnClosePopup, and OnDestroy unhooks it.
 */
using UnityEngine;

public class Popup_DailyChallengeRetry : MonoBehaviour
{
	UILabel m_Label;

	UIButton m_Continue;
	UIButton m_Reset;
	UIButton m_Exit;
	UILabel m_ContinueLabel;
	UILabel m_ResetLabel;

	/// <summary>
	/// Only the Retry layout reads these item counts. Reset and Continue pass whether each count is
	/// above zero, so outside Retry they pass false.
	/// </summary>
	int m_ResetItem, m_ContinueItem;

	/// <summary>
	/// Looks up the children by name; the exit button is the child named Close. If a child is
	/// missing, the GetComponent call on it throws.
	/// </summary>
	void Awake()
	{
		m_Label = transform.FindChild("Label").GetComponent<UILabel>();
		
		m_Continue = transform.FindChild("Continue").GetComponent<UIButton>();
		m_ContinueLabel = m_Continue.transform.FindChild("Label").GetComponent<UILabel>();

		m_Reset = transform.FindChild("Reset").GetComponent<UIButton>();
		m_ResetLabel = m_Reset.transform.FindChild("Label").GetComponent<UILabel>();

		m_Exit = transform.FindChild("Close").GetComponent<UIButton>();
	}

	// Use this for initialization
	void Start () 
	{
		// If a full chat window is open, its keyboard is hidden before the popup is laid out.
		var chat = GameObject.FindObjectOfType<FullChatWindow>();
		if(chat != null)
		{
			if(chat.m_isOpen == true)
			{
				chat.OnHideKeyboard(true);
			}
		}

		switch(UIManager.Inst.ChallengePopupType)
		{
		case ChallengePopupType.Retry:
			m_ResetItem = ItemManager.Inventory.GetItemCount(TABLE_TYPE.GENERAL, GameDefine.DailyChallenge_Reset);
			m_ContinueItem = ItemManager.Inventory.GetItemCount(TABLE_TYPE.GENERAL, GameDefine.DailyChallenge_Continue);

			// Clearing first leaves one handler per button, since every layout rebinds the same
			// buttons.
			m_Continue.onClick.Clear();
			m_Continue.onClick.Add(new EventDelegate(Continue));

			m_Reset.onClick.Clear();
			m_Reset.onClick.Add(new EventDelegate(Reset));
			m_Reset.transform.localPosition = new Vector3(-127f, -110f, 0f);

			m_Label.text = TextManager.Inst.GetText(TextEnum.DailyChallenge_Popup_Retey);

			// With one or more continue items, the item sprites and the count are shown. On stage
			// 1 both branches turn the collider off, so Continue cannot be clicked, and the label
			// stays empty.
			if( m_ContinueItem >= 1 )
			{
				m_Continue.normalSprite = "chlg_popup_btn_round_item";
				m_Continue.pressedSprite = "chlg_popup_btn_round_item_click";
				m_Continue.disabledSprite = "chlg_popup_btn_round_item_closed";

				if(DailyChallengeManager.Inst == null)
				{
					DEBUG.Log("DailyChallengeManager.Inst null");
				}
				if(DailyChallengeManager.Inst.NowStageInfo == null)
				{
					DEBUG.Log("DailyChallengeManager.Inst.NowStageInfo null");
				}
				if( DailyChallengeManager.Inst.NowStageInfo.Stage == 1 )
				{
					m_ContinueLabel.text = string.Empty;
					m_Continue.GetComponent<BoxCollider>().enabled = false;
				}
				else
				{
					m_ContinueLabel.text = m_ContinueItem.ToString();
				}
			}
			else
			{
				m_Continue.normalSprite = "chlg_popup_btn_round";
				m_Continue.pressedSprite = "chlg_popup_btn_round_click";
				m_Continue.disabledSprite = "chlg_popup_btn_round_closed";

				m_ContinueLabel.text = string.Empty;

				if( DailyChallengeManager.Inst.NowStageInfo.Stage == 1 )
				{
					m_Continue.GetComponent<BoxCollider>().enabled = false;
				}
			}

			// Reset shows its item count only when at least one is held; for example, 3 items give
			// the label 3, and 0 leaves it empty.
			if( m_ResetItem >= 1 )
			{
				m_Reset.normalSprite = "chlg_popup_btn_reset_item";
				m_Reset.pressedSprite = "chlg_popup_btn_reset_item_click";
				m_ResetLabel.text = m_ResetItem.ToString();
			}
			else
			{
				m_Reset.normalSprite = "chlg_popup_btn_reset";
				m_Reset.pressedSprite = "chlg_popup_btn_reset_click";
				m_ResetLabel.text = string.Empty;
			}

			NGUITools.SetActive(m_Exit.gameObject, true);
			NGUITools.SetActive(m_Continue.gameObject, true);
			break;
		// OK layout: Reset becomes a confirm button centred at x 0. Exit and Continue are hidden,
		// and Continue loses its handlers.
		case ChallengePopupType.OK:
				m_Label.text = TextManager.Inst.GetText(UIManager.Inst.ChallengePopupText);

			m_Reset.onClick.Clear();
			m_Reset.onClick.Add(new EventDelegate(OkButton));

			m_Continue.onClick.Clear();
			
			m_Reset.normalSprite = "chlg_popup_btn_confirm";	
			m_Reset.pressedSprite = "chlg_popup_btn_confirm_click";
			m_Reset.transform.localPosition = new Vector3(0f, -110f, 0f);
			
			m_ResetLabel.text = string.Empty;
			m_ContinueLabel.text = string.Empty;
			
			NGUITools.SetActive(m_Exit.gameObject, false);
			NGUITools.SetActive(m_Continue.gameObject, false);
			break;

		// Reset moves back to x -127 and becomes yes, and Continue becomes no; Exit is hidden.
		case ChallengePopupType.YesOrNo:
				m_Label.text = TextManager.Inst.GetText(UIManager.Inst.ChallengePopupText);

			m_Reset.onClick.Clear();
			m_Reset.onClick.Add(new EventDelegate(YesButton));

			m_Continue.onClick.Clear();
			m_Continue.onClick.Add(new EventDelegate(NoButton));
			
			m_Reset.normalSprite = "chlg_popup_btn_yes";	
			m_Reset.pressedSprite = "chlg_popup_btn_yes_click";
			m_Reset.transform.localPosition = new Vector3(-127f, -110f, 0f);
			
			m_ResetLabel.text = string.Empty;
			
			m_Continue.normalSprite = "chlg_popup_btn_no";	
			m_Continue.pressedSprite = "chlg_popup_btn_no_click";
			
			m_ContinueLabel.text = string.Empty;
			
			NGUITools.SetActive(m_Exit.gameObject, false);
			NGUITools.SetActive(m_Continue.gameObject, true);
			break;
		}

		EventHub.Inst.OnClosePopup += Close;
	}

	/// <summary>
	/// Unhooks Close so that EventHub no longer calls into the destroyed popup.
	/// </summary>
	void OnDestroy()
	{
		EventHub.Inst.OnClosePopup -= Close;
	}

	/// <summary>
	/// Same layout as the OK case, but it shows the time-over text instead of UIManager's popup
	/// text.
	/// </summary>
	void SetTimeOver()
	{
		m_Label.text = TextManager.Inst.GetText(TextEnum.DailyChallenge_Popup_TimeOver);

		m_Reset.onClick.Clear();
		m_Reset.onClick.Add(new EventDelegate(OkButton));

		m_Continue.onClick.Clear();
		
		m_Reset.normalSprite = "chlg_popup_btn_confirm";	
		m_Reset.pressedSprite = "chlg_popup_btn_confirm_click";
		m_Reset.transform.localPosition = new Vector3(0f, -110f, 0f);
		
		m_ResetLabel.text = string.Empty;
		m_ContinueLabel.text = string.Empty;
		
		NGUITools.SetActive(m_Exit.gameObject, false);
		NGUITools.SetActive(m_Continue.gameObject, false);
	}

	/// <summary>
	/// Also runs when EventHub raises OnClosePopup. It cancels the continue step before closing
	/// this popup type through UIManager.
	/// </summary>
	public void Close()
	{
		EventHub.ChallengeContinue_Cancel();
		
		UIManager.Inst.PopupClose(UITYPE.POPUP_DAILY_CHALLENGE_RETRY);
	}
	
	/// <summary>
	/// The coroutine is started on DailyChallengeManager, so its lifetime follows that component
	/// and not this popup.
	/// </summary>
	public void Reset()
	{
		DailyChallengeManager.Inst.StartCoroutine(
			DailyChallengeManager.Inst.ResetChallenge(m_ResetItem > 0) );
	}
	
	public void Continue()
	{
		DailyChallengeManager.Inst.StartCoroutine(
			DailyChallengeManager.Inst.Continue(m_ContinueItem > 0) );
	}	

	public void OkButton()
	{
		EventHub.Squence_PopupOK();
	}

	public void YesButton()
	{
		EventHub.YesOrNoSquence(true);
	}

	public void NoButton()
	{
		EventHub.YesOrNoSquence(false);
	}
}
