/*
 * Drives one mail or trade alert button. SetButtonType sets it up for a mail: it picks the icon
 * from the mail tab and stores the mail index and sender. SetTradeInfo sets it up for a trade. On
 * a click, a registered callback runs first. Otherwise a trade button loads and opens the
 * trade-buy window in a coroutine, and a mail button switches the mail list tab and opens the
 * stored mail. UpStair and DownStair shift the button by its own sprite height, and SetDestroyTime
 * closes it through MailAlert after a delay.
 */
using System.Collections;
using UnityEngine;

public class AlertButton : MonoBehaviour
{
    public UISprite ButtonSprite;
    public UILabel ButtonLabel;
    public delegate void DelegateClick();

    private eMailMenuButtons m_ButtonType;
    private long m_MailIndex;
    private Transform m_ButtonTrans;
    /// <summary>
    /// Step size for UpStair and DownStair, cached in Awake from the sprite height, so a
    /// 60-pixel-high sprite moves 60 units per call.
    /// </summary>
    private int m_Distance;
    private TradeInfo m_info;
    private bool m_isTrade;
	/// <summary>
	/// Blocks a second iItemDeal from starting while the trade window is still loading.
	/// </summary>
	private bool m_isLoading;
    private IEnumerator iTimerDestoryButton;
    private DelegateClick callbackClick;

	private string m_doggebiSender = string.Empty;

	private void Awake() {
        m_ButtonTrans = transform;
        m_Distance = ButtonSprite.height;
    }

    void OnClick() {
        // A registered callback overrides both the trade and the mail handling below, and the
        // alert is closed before the callback runs.
        if (callbackClick != null) {            
            MailAlert.Inst.CloseAlert(gameObject);
            callbackClick();
            return;
        }
        if (m_isTrade) {
			if (!m_isLoading)
				StartCoroutine(iItemDeal());
        }
        else {
            // Breakup mails are shown in the letter tab of the mail list.
            if (m_ButtonType == eMailMenuButtons.Tab_Breakup) {
                MailManager.Inst.MailListScript.SetList(eMailMenuButtons.Tab_Letter);
            }
            else {
                MailManager.Inst.MailListScript.SetList(m_ButtonType);
            }

            // OpenItem gets an extra true argument whenever the UI menu state is anything other
            // than NONE.
            if (UIManager.Inst.m_State == MenuState.NONE) {
                MailManager.Inst.MailListScript.OpenItem(m_MailIndex);
            }
            else {
                MailManager.Inst.MailListScript.OpenItem(m_MailIndex, true);
            }
        }
    }

    IEnumerator iItemDeal() {
		NetLoading.Inst.StartLoading ();
		m_isLoading = true;

        SceneManager.Inst.CreateUI_AddScene (UITYPE.TRADE_BUY_WINDOW);
		// Waits one end-of-frame per pass until UIManager reports the window loaded, so the
		// TradeBuyWindow component below exists when fetched.
		while (!UIManager.Inst.Loaded (UITYPE.TRADE_BUY_WINDOW))
			yield return Yielders.EndOfFrame;

        TradeBuyWindow window = UIManager.Inst.UIObj(UITYPE.TRADE_BUY_WINDOW).GetComponent<TradeBuyWindow>();
        window.Open(m_info);

		m_isLoading = false;
		// The button is removed through DeleteTradeAlert once the window has opened, after the
		// loading flag is cleared.
		MailAlert.Inst.DeleteTradeAlert(gameObject);
    }

    /// <summary>
    /// 참조하는 메일 타입 설정
    /// </summary>
    public void SetButtonType(eMailMenuButtons _type, long _mailIndex, string _sender) {
        m_ButtonType = _type;
        m_MailIndex = _mailIndex;
        // A tab type with no case here keeps whatever sprite name the button already had.
        switch (m_ButtonType) {
            case eMailMenuButtons.Tab_Breakup:                
                ButtonSprite.spriteName = "mail_instant_farewell";
                break;
            case eMailMenuButtons.Tab_Gift:
                ButtonSprite.spriteName = "mail_instant_gift";
                break;
            case eMailMenuButtons.Tab_Letter:
                ButtonSprite.spriteName = "mail_instant_letter";
                break;
            case eMailMenuButtons.Tab_Pester:
                ButtonSprite.spriteName = "mail_instant_pester";
                break;
			case eMailMenuButtons.Doggebi:
				ButtonSprite.spriteName = "mail_instant_willothewisp";
				break;
        }
        ButtonLabel.text = _sender;
		m_doggebiSender = _sender;
        // Clears the trade flag so that a reused button sends clicks down the mail path.
        m_isTrade = false;
    }

	/// <summary>
	/// 대실 정보 확인
	/// </summary>
	public void SetTradeInfo(TradeInfo _info)
	{
        m_info = _info;
        ButtonSprite.spriteName = "mail_instant_trade";
        ButtonLabel.text = _info.Name;
        m_isTrade = true;
		// Resets the loading flag so that a reused button accepts a new deal click.
		m_isLoading = false;
	}

    public void SetClickCallback(DelegateClick callback) {
        callbackClick = callback;
    }

    /// <summary>
    /// 대실 정보 체크
    /// </summary>
	public bool IsTradeObject()
	{
        return m_isTrade;
    }

    /// <summary>
    /// 참조하는 메일의 타입
    /// </summary>
    public eMailMenuButtons GetButtonType() {
        return m_ButtonType;
    }
    
    /// <summary>
    /// 참조하는 메일 인덱스
    /// </summary>
    public long GetMailIndex() {
        return m_MailIndex;
    }

    public string GetUserName() {
        return m_info.Name;
    }

	public string GetDoggebiSender() {
		return m_doggebiSender;
	}

    /// <summary>
    /// 현재 위치의 한칸 위로 이동
    /// </summary>
    public void UpStair() {
        Vector3 _v = m_ButtonTrans.localPosition;
        _v.y += m_Distance;
        m_ButtonTrans.localPosition = _v;
    }

    /// <summary>
    /// 현재 위치의 한칸 아래로 이동
    /// </summary>
    public void DownStair() {
        Vector3 _v = m_ButtonTrans.localPosition;
        _v.y -= m_Distance;
        m_ButtonTrans.localPosition = _v;
    }

    /// <summary>
    /// 일정 시간 후 파괴 시킨다
    /// </summary>
    public void SetDestroyTime(float time) {
        // Restarts the timer: a pending close coroutine is stopped first, so only the latest delay
        // applies. Calling with 3 and then 5 closes the button 5 seconds after the second call.
        if (iTimerDestoryButton != null) {
            StopCoroutine(iTimerDestoryButton);
            iTimerDestoryButton = null;
        }

        iTimerDestoryButton = TimerDestoryButton(time);
        StartCoroutine(iTimerDestoryButton);
    }

    IEnumerator TimerDestoryButton(float time) {
        yield return new WaitForSeconds(time);
        MailAlert.Inst.CloseAlert(gameObject);
    }
}
