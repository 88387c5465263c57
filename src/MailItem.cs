/*
 * Fills one mail list row from a MailItemInfo: the sender, a one-line preview of the body, a
 * localized time-to-expiry label, and a button sprite that reflects whether the item was received
 * or the mail was opened. Init does the full fill. GetItem checks a row against a mail ID and
 * refreshes only its sprite, and DisableItem clears the row and makes it invisible. getWordByByte
 * cuts the preview by its UTF-16 byte length.
 */
using UnityEngine;
using System.Text;
using System;

public class MailItem : MonoBehaviour 
{
	public UIWidget      ItemWidget;
	public UILabel       UserNameLabel;
	public UILabel       ContextLabel;
	public UILabel       LimitTimeLabel;
	public UISprite      ButtonSprite;
	public MailMenuButton ButtonScript;

	[HideInInspector]
	public MailItemInfo  MailInfo;

	public void Init(MailItemInfo _info)
	{
		// 우편을 不透明처리
		MailInfo = _info;
		// Full opacity undoes the 0 alpha that DisableItem sets.
		ItemWidget.alpha = 1.0f;

		// 닉네임을 설정하고 본문을 설정
		UserNameLabel.text = _info.Sender;

		string context = string.Empty;

		// 커플 관련된 부분은 별로도 텍스트를 뽑아냄
		if (_info.MailType == eMailType.Mail_SuggestBreakup)
		{
			context = string.Format(TextManager.Inst.GetText (TextEnum.Couple_BreakUp_Suggestion_Mail), _info.Sender);
		}
		else if (_info.MailType == eMailType.Mail_NoticeBreakup)
		{
			context = string.Format(TextManager.Inst.GetText (TextEnum.Couple_BreakUp_Mail), _info.Sender);
		}
		else
		{
			context = _info.Context;
		}

		bool isOverLength = false;
		// 40 UTF-16 bytes is 20 characters, so a 25-character body becomes its first 20 characters
		// and is flagged as over length.
		context = getWordByByte(context, 40, out isOverLength);
		// Only the first line is kept, and any cut, whether by length or by newline, gets an
		// ellipsis appended.
		if( context.Contains("\n") )
		{
			context = context.Split( '\n') [0];
			isOverLength = true;
		}
		if( isOverLength)
		{
			context = string.Format ("{0}...", context);
		}

		ContextLabel.text  = context;
		// 만료 기간을 계산
		TimeSpan span       = TimeManager.Expiration(_info.DeleteDay);
		// The largest positive unit decides the label, using singular and plural templates. A
		// deadline that has already passed has no positive component, so it falls into the expired
		// branch, which disables the button collider so the button cannot be pressed.
		if (span.Days > 0)
		{
			if (span.Days == 1)
				LimitTimeLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.Expiration_Day), span.Days);
			else LimitTimeLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.Expiration_Days), span.Days);
			ButtonSprite.GetComponent<BoxCollider>().enabled = true;
		}
		else if (span.Hours > 0)
		{
			if (span.Hours == 1)
				LimitTimeLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.Expiration_Hour), span.Hours);
			else LimitTimeLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.Expiration_Hours), span.Hours);
			ButtonSprite.GetComponent<BoxCollider>().enabled = true;
		}
		else if (span.Minutes > 0)
		{
			if (span.Minutes == 1)
				LimitTimeLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.Expiration_Minute), span.Minutes);
			else LimitTimeLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.Expiration_Minutes), span.Minutes);
			ButtonSprite.GetComponent<BoxCollider>().enabled = true;
		}
		else if (span.Milliseconds > 0)
		{
			LimitTimeLabel.text = TextManager.Inst.GetText(TextEnum.Expiration_UnderMinute);
			ButtonSprite.GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			LimitTimeLabel.text = TextManager.Inst.GetText(TextEnum.Expiration_Over);
			ButtonSprite.GetComponent<BoxCollider>().enabled = false;
		}

		ButtonSprite.spriteName = GetButtonString();
		ButtonScript.SetButtonType( _info.ButtonType);
		ButtonScript.SetIsOpened(_info.IsOpened);
	}

	public bool GetItem(long _uniduqID)
	{
		if (MailInfo == null || MailInfo.MailUniqueID != _uniduqID)
		{
			return false;
		}

		// Refreshes the sprite so that a changed IsGot or IsOpened shows up without a full Init.
		ButtonSprite.spriteName = GetButtonString();
		
		return true;
	}

	public void DisableItem()
	{
		MailInfo = null;
		// The row stays in place but becomes invisible; Init must run again before
		// GetButtonString, which reads MailInfo.
		ItemWidget.alpha = 0.0f;
	}

	private string GetButtonString()
	{
		string str = string.Empty;

		// Reward slots switch to the off sprite once IsGot is set, while letter, pester and
		// breakup slots switch once IsOpened is set. Any other button type logs an error and
		// returns an empty name.
		switch (MailInfo.ButtonType)
		{
		case eMailMenuButtons.Slot_Beat: 	if (MailInfo.IsGot) str = "mail_slot_btn_beat_off";
											else				str = "mail_slot_btn_beat_on";
											break;
		case eMailMenuButtons.Slot_Cash:	if (MailInfo.IsGot) str = "mail_slot_btn_cash_off";
											else				str = "mail_slot_btn_cash_on";
											break;
		case eMailMenuButtons.Slot_Exp:		if (MailInfo.IsGot) str = "mail_slot_btn_exp_off";
											else				str = "mail_slot_btn_exp_on";
											break;
		case eMailMenuButtons.Slot_Love: 	if (MailInfo.IsGot) str = "mail_slot_btn_lovepoint_off";
											else				str = "mail_slot_btn_lovepoint_on";
											break;
		case eMailMenuButtons.Slot_LuckyCoin: if (MailInfo.IsGot) str = "mail_slot_btn_lucky_off";
											else				str = "mail_slot_btn_lucky_on";
											break;
		case eMailMenuButtons.Slot_Gift:	if (MailInfo.IsGot) str = "mail_slot_btn_gift_off";
											else				str = "mail_slot_btn_gift_on";
											break;
		case eMailMenuButtons.Slot_Letter:	if (MailInfo.IsOpened) str = "mail_slot_btn_letter_off";
											else				   str = "mail_slot_btn_letter_on";
											break;
		case eMailMenuButtons.Slot_Pester:	if (MailInfo.IsOpened) str = "mail_slot_btn_pester_off";
											else				   str = "mail_slot_btn_pester_on";
											break;
		case eMailMenuButtons.Slot_Breakup:	if (MailInfo.IsOpened) str = "mail_slot_btn_farewell_off";
											else				   str = "mail_slot_btn_farewell_on";
											break;
		case eMailMenuButtons.Slot_Fam_Cash:if (MailInfo.IsGot) str = "mail_slot_btn_famcash_off";
											else				str = "mail_slot_btn_famcash_on";
											break;
		case eMailMenuButtons.Slot_Fam_Beat:if (MailInfo.IsGot) str = "mail_slot_btn_fambeat_off";
											else				str = "mail_slot_btn_fambeat_on";
											break;
		case eMailMenuButtons.Slot_Gold:   if (MailInfo.IsGot) str = "mail_slot_btn_gold_off";
											else				str = "mail_slot_btn_gold_on";
											break;
		default:							Debug.LogError("sended wrong menu button info"); 
											break;
		}

		return str;
	}
	//============================================================================================
	/// 입력된 문자열을 바이트만큼 자름
	//============================================================================================
	private string getWordByByte (string src, int byteCount, out bool isOverLength)
	{
		// Encoding.Unicode is UTF-16 little endian, two bytes per code unit, so byteCount covers
		// half as many characters.
		Encoding encoding = Encoding.Unicode;

		byte[] bytes = encoding.GetBytes (src);

		// 문자열의 길이가 지정한 크기보다 클 경우 지정한 바이트 만큼 잘라서 출력
		if (bytes.Length > byteCount)
		{
			isOverLength = true;
			// Decodes only the first byteCount bytes back to text; input within the limit is
			// returned unchanged.
			return encoding.GetString (bytes, 0, byteCount);
		}
		else
		{
			isOverLength = false;
			return src;
		}
	}
}
