/*
 * Keeps the mailbox's three mail lists (gifts, letters, pester mails) loaded from MailManager and
 * shows the list of the selected tab through MailListWarpScript. It also drives the "new" badge
 * sprites and the global mail notify flag. Bulk receive and bulk delete run as coroutines that
 * send one request per mail and wait until m_IsSuccess turns true before sending the next. Lists
 * are ordered newest first by RegistDay, then unreceived or unopened mails are moved ahead of the
 * rest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MailList : MonoBehaviour
{
	#region Unity Editor

	public MailSystem MailSystemScript;
	public MailListWrap MailListWarpScript;
	public UISprite GiftTabSprite;
	public UISprite LetterTabSprite;
	public UISprite PesterTabSprite;
	public UISprite NewGiftSprite;
	public UISprite NewLetterSprite;
	public UISprite NewPesterSprite;

	#endregion

	#region Mail List

	/// <summary>
	/// Sums all three lists, whatever tab is selected.
	/// </summary>
	public int GetMailListCount
	{
		get { return m_GiftList.Count + m_LetterList.Count + m_PesterList.Count; }
	}

	/// <summary>
	/// RefreshList and SortList replace these lists with new instances, so the wrap must be handed
	/// the current list again after either call.
	/// </summary>
	private List<MailItemInfo> m_GiftList = new List<MailItemInfo>();
	private List<MailItemInfo> m_LetterList = new List<MailItemInfo>();
	private List<MailItemInfo> m_PesterList = new List<MailItemInfo>();

	/// <summary>
	/// SetList returns early when asked for the tab already stored here, so picking the gift tab
	/// first does nothing.
	/// </summary>
	private eMailMenuButtons m_CurrentTab = eMailMenuButtons.Tab_Gift;
	private MailPopup m_MailPopup;
	private MailItemInfo m_openItemInfo;
	private UIScrollView m_mailListScrollView;

	/// <summary>
	/// Both sequence coroutines clear this and then wait for it to become true after each request;
	/// nothing in this class sets it true, so whoever handles the server response must.
	/// </summary>
	public bool m_IsSuccess = false;
	private bool m_endRecvAll = true;
	/// <summary>
	/// False only while a delete-all sequence is running; OnDisable reads it to decide whether the
	/// coroutine must be stopped.
	/// </summary>
	private bool m_endDeleteAll = true;

	private Coroutine m_deleteAllMailCoroutine;
	private Coroutine m_RecvAllItemSequenceCoroutine;

	#endregion

	void Awake()
	{
		// The scroll view is looked up on the parent of the wrap's transform; SetList uses it on
		// every call.
		m_mailListScrollView = MailListWarpScript.transform.parent.GetComponent<UIScrollView>();
	}

	private void OnDisable()
	{
		// Before the manager is initialised there is no delete state to end.
		if (!MailManager.Inst.IsInited)
		{
			return;
		}

		// if MailList Popup close while DeleteAll Sequence
		// don't wait result, just call EndDeleteAll()
		if (m_endDeleteAll)
		{
			MailManager.Inst.EndDeleteAll();
		}
		else
		{
			// cancel delete all sequence (mail list delete flag to false, coroutine also stop)
			StopDeleteAll();
		}
	}

	public void Init(MailPopup _mailPopup)
	{
		m_MailPopup = _mailPopup;
	}

	/// <summary>
	/// Badges: gift is new if any gift is not IsGot; letter and pester are new if any mail is not
	/// IsOpened. For example, all gifts received and one unopened letter gives gift alpha 0, letter
	/// alpha 1 and MailNotifyOn true.
	/// </summary>
	public void RefreshList()
	{
		m_GiftList = MailManager.Inst.GetGiftlist();
		m_LetterList = MailManager.Inst.GetLetterlist();
		m_PesterList = MailManager.Inst.GetPesterlist();

		int count = m_GiftList.Count;

		bool isBeforeNew = false;
		bool isNew = false;

		for (int i = 0; i < count; ++i)
		{
			if (!m_GiftList[i].IsGot)
			{
				isNew = true;
				break;
			}
		}

		if (isNew)
		{
			NewGiftSprite.alpha = 1f;

			isBeforeNew = true;
		}
		else
		{
			NewGiftSprite.alpha = 0f;
		}

		count = m_LetterList.Count;
		isNew = false;

		for (int i = 0; i < count; ++i)
		{
			if (!m_LetterList[i].IsOpened)
			{
				isNew = true;
				break;
			}
		}

		if (isNew)
		{
			NewLetterSprite.alpha = 1f;
			isBeforeNew = true;
		}
		else
		{
			NewLetterSprite.alpha = 0f;
		}

		count = m_PesterList.Count;
		isNew = false;

		for (int i = 0; i < count; ++i)
		{
			if (!m_PesterList[i].IsOpened)
			{
				isNew = true;
				break;
			}
		}

		if (isNew)
		{
			NewPesterSprite.alpha = 1f;
			isBeforeNew = true;
		}
		else
		{
			NewPesterSprite.alpha = 0f;
		}

		if (isBeforeNew)
		{
			UIManager.Inst.MailNotifyOn = true;
		}
		else
		{
			UIManager.Inst.MailNotifyOn = false;
		}

		// Called after MailNotifyOn has been set.
		EventHub.RefreshNew();
		// Sorting comes before SetItemInfo, because SortList swaps in new list instances that the
		// wrap must receive.
		SortList();

		switch (m_CurrentTab)
		{
			case eMailMenuButtons.Tab_Gift:
				MailListWarpScript.SetItemInfo(m_GiftList);
				break;

			case eMailMenuButtons.Tab_Letter:
				MailListWarpScript.SetItemInfo(m_LetterList);
				break;

			case eMailMenuButtons.Tab_Pester:
				MailListWarpScript.SetItemInfo(m_PesterList);
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// Only ever hides a badge, never shows one. The mail type picks the badge: Gift and Gift2 use
	/// the gift badge; Letter, NoticeBreakup and SuggestBreakup use the letter badge. The notify
	/// flag is then worked out again from the three badge alphas. The row is always updated by its
	/// unique ID.
	/// </summary>
	public void RefreshItem(MailItemInfo _info)
	{
		bool haveNew = MailManager.Inst.IsContainNewItem(_info.MailType);

		if (!haveNew)
		{
			switch (_info.MailType)
			{
				case eMailType.Mail_Gift:
				case eMailType.Mail_Gift2:
					NewGiftSprite.alpha = 0f;
					break;

				case eMailType.Mail_Letter:
				case eMailType.Mail_NoticeBreakup:
				case eMailType.Mail_SuggestBreakup:
					NewLetterSprite.alpha = 0f;
					break;

				case eMailType.Mail_Pester:
					NewPesterSprite.alpha = 0f;
					break;

				default:
					break;
			}

			if (NewGiftSprite.alpha == 0f && NewLetterSprite.alpha == 0f && NewPesterSprite.alpha == 0f)
			{
				UIManager.Inst.MailNotifyOn = false;
			}
			else
			{
				UIManager.Inst.MailNotifyOn = true;
			}

			EventHub.RefreshNew();
		}

		MailListWarpScript.SetItemInfo(_info.MailUniqueID);
	}

	/// <summary>
	/// The coroutine reference is not cleared, but ending the manager's delete mode happens every
	/// time.
	/// </summary>
	private void StopDeleteAll()
	{
		if (m_deleteAllMailCoroutine != null)
		{
			StopCoroutine(m_deleteAllMailCoroutine);
		}

		MailManager.Inst.EndDeleteAll();
	}

	public void ShowDeleteAllPopup()
	{
		EventHub.Inst.OnYesOrNoSquence += DeleteAllMail;
		UIManager.Inst.Popup_YesOrNo(TextEnum.Msg_Delete, null, YesNoPopup_ButtonType.Normal);
	}

	/// <summary>
	/// Does nothing unless a receive sequence was started. Clearing the reference makes a second
	/// call do nothing.
	/// </summary>
	public void CancelRecvAllItemSequence()
	{
		if (m_RecvAllItemSequenceCoroutine != null)
		{
			StopCoroutine(m_RecvAllItemSequenceCoroutine);
			m_RecvAllItemSequenceCoroutine = null;

			MailManager.Inst.EndRecvAllItem();
			m_endRecvAll = true;
		}
	}

	/// <summary>
	/// Only the gift tab builds a list. On any other tab the coroutine gets an empty list: count is
	/// 0, the loop is skipped and EndRecvAllItem is called at once.
	/// </summary>
	public void ShowRecvAllItemPopup()
	{
		m_endRecvAll = false;
		MailManager.Inst.StartSuccessiveSequence();

		List<MailItemInfo> recvItemList = new List<MailItemInfo>();
		int count, i;

		switch (m_CurrentTab)
		{
			case eMailMenuButtons.Tab_Gift:
				// only recv all item!
				count = m_GiftList.Count;
				for (i = 0; i < count; ++i)
				{
					if (m_GiftList[i].IsGot)
					{
						continue;
					}

					// limited day return check
					if (m_GiftList[i].DayType == DAY.UNLIMITED || m_GiftList[i].DayType == DAY.Day_1)
					{
						recvItemList.Add(m_GiftList[i]);
					}
					else
					{
						// For other day types only the item types listed below go into the bulk
						// receive; the rest stay for single receipt.
						switch (m_GiftList[i].ItemType)
						{
							// can receive all
							case eItemType.Item_Exp:
							case eItemType.Item_Love:
							case eItemType.Item_Cash:
							case eItemType.Item_FamBeat:
							case eItemType.Item_FamCash:
							case eItemType.Item_LuckyCoin:
							case eItemType.Item_Gold:
							case eItemType.Item_Fam:
							case eItemType.Item_Couple:
							case eItemType.Item_None:
								recvItemList.Add(m_GiftList[i]);
								break;

							default:
								break;
						}
					}
				}


				break;

			default:
				break;
		}

		m_RecvAllItemSequenceCoroutine = StartCoroutine(RecvAllItemSequence(recvItemList));
	}

	/// <summary>
	/// DisableSpring runs even when the tab is unchanged. After that the old tab's sprite is turned
	/// off, the lists are sorted, and the new list and its "on" sprite are shown.
	/// </summary>
	public void SetList(eMailMenuButtons _type)
	{
		m_mailListScrollView.DisableSpring();

		if (m_CurrentTab == _type)
		{
			return;
		}

		switch (m_CurrentTab)
		{
			case eMailMenuButtons.Tab_Gift:
				GiftTabSprite.spriteName = "mail_tab_01gift_off";
				break;

			case eMailMenuButtons.Tab_Letter:
				LetterTabSprite.spriteName = "mail_tab_02letter_off";
				break;

			case eMailMenuButtons.Tab_Pester:
				PesterTabSprite.spriteName = "mail_tab_03pester_off";
				break;
		}

		m_CurrentTab = _type;

		SortList();

		switch (m_CurrentTab)
		{
			case eMailMenuButtons.Tab_Gift:
				MailListWarpScript.SetItemInfo(m_GiftList);
				GiftTabSprite.spriteName = "mail_tab_01gift_on";
				break;

			case eMailMenuButtons.Tab_Letter:
				MailListWarpScript.SetItemInfo(m_LetterList);
				LetterTabSprite.spriteName = "mail_tab_02letter_on";
				break;

			case eMailMenuButtons.Tab_Pester:
				MailListWarpScript.SetItemInfo(m_PesterList);
				PesterTabSprite.spriteName = "mail_tab_03pester_on";
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// Searches the current tab's list for the ID without stopping at the first match. An unopened
	/// mail is kept in m_openItemInfo and passed to ReadMail. An opened breakup mail opens the
	/// couple popup with mode 1 (suggest) or 2 (notice). Any other opened mail opens the mail popup
	/// and closes its alert.
	/// </summary>
	public void OpenItem(long _mailIndex, bool _noneParent = false)
	{
		List<MailItemInfo> tmpList = null;

		switch (m_CurrentTab)
		{
			case eMailMenuButtons.Tab_Gift:
				tmpList = m_GiftList;
				break;

			case eMailMenuButtons.Tab_Letter:
				tmpList = m_LetterList;
				break;

			case eMailMenuButtons.Tab_Pester:
				tmpList = m_PesterList;
				break;

			default:
				break;
		}

		int count = tmpList.Count;

		for (int i = 0; i < count; ++i)
		{
			if (tmpList[i].MailUniqueID == _mailIndex)
			{
				if (tmpList[i].IsOpened == false)
				{
					m_openItemInfo = tmpList[i];
					MailManager.Inst.ReadMail(m_openItemInfo, _noneParent);
				}
				else
				{
					if (tmpList[i].MailType == eMailType.Mail_SuggestBreakup)
					{
						MailManager.Inst.CoupleMailPopupScript.Open(1, tmpList[i]);
					}
					else if (tmpList[i].MailType == eMailType.Mail_NoticeBreakup)
					{
						MailManager.Inst.CoupleMailPopupScript.Open(2, tmpList[i]);
					}
					else
					{
						m_MailPopup.Open(tmpList[i], _noneParent);
					}

					MailAlert.Inst.CloseAlert(_mailIndex);
				}
			}
		}
	}

	public void OpenMailSystem()
	{
		MailSystemScript.Open();
	}

	public void CloseMailSystem()
	{
		MailSystemScript.Close();
	}

	/// <summary>
	/// Puts the new mail at the front without sorting, and refreshes the wrap only when the gift
	/// tab is showing; the next sort puts it in order.
	/// </summary>
	public void AddGiftItem(MailItemInfo info)
	{
		m_GiftList.Insert(0, info);

		if (m_CurrentTab == eMailMenuButtons.Tab_Gift)
		{
			MailListWarpScript.SetItemInfo(m_GiftList);
		}
	}

	public void AddLetterItem(MailItemInfo info)
	{
		m_LetterList.Insert(0, info);

		if (m_CurrentTab == eMailMenuButtons.Tab_Letter)
		{
			MailListWarpScript.SetItemInfo(m_LetterList);
		}
	}

	public void AddPesterItem(MailItemInfo info)
	{
		m_PesterList.Insert(0, info);

		if (m_CurrentTab == eMailMenuButtons.Tab_Pester)
		{
			MailListWarpScript.SetItemInfo(m_PesterList);
		}
	}

	public eMailMenuButtons GetCurrentTab()
	{
		return m_CurrentTab;
	}

	/// <summary>
	/// Does the same as StopDeleteAll, for callers outside the class.
	/// </summary>
	public void FailDeleteSequence()
	{
		if (m_deleteAllMailCoroutine != null)
		{
			StopCoroutine(m_deleteAllMailCoroutine);
		}

		MailManager.Inst.EndDeleteAll();
	}

	/// <summary>
	/// The handler unsubscribes itself before anything else, so each Yes/No answer is handled once.
	/// A "no" answer starts nothing.
	/// </summary>
	private void DeleteAllMail(bool flag)
	{
		EventHub.Inst.OnYesOrNoSquence -= DeleteAllMail;

		if (!flag)
		{
			return;
		}

		m_endDeleteAll = false;
		MailManager.Inst.StartSuccessiveSequence();

		List<MailItemInfo> deleteItemList = new List<MailItemInfo>();
		int count = 0;

		switch (m_CurrentTab)
		{
			case eMailMenuButtons.Tab_Gift:
				// On the gift tab only gifts already received are deleted.
				count = m_GiftList.Count;
				for (int i = 0; i < count; ++i)
				{
					if (m_GiftList[i].IsGot)
					{
						deleteItemList.Add(m_GiftList[i]);
					}
				}

				break;

			case eMailMenuButtons.Tab_Letter:
				count = m_LetterList.Count;
				for (int i = 0; i < count; ++i)
				{
					// SuggestBreakup letters are never bulk deleted; every other letter is.
					if (m_LetterList[i].MailType == eMailType.Mail_SuggestBreakup)
					{
						continue;
					}
					else
					{
						deleteItemList.Add(m_LetterList[i]);
					}
				}

				break;

			case eMailMenuButtons.Tab_Pester:
				count = m_PesterList.Count;
				for (int i = 0; i < count; ++i)
				{
					deleteItemList.Add(m_PesterList[i]);
				}

				break;

			default:
				break;
		}

		m_deleteAllMailCoroutine = StartCoroutine(DeleteAllMailSequence(deleteItemList));
	}

	/// <summary>
	/// Sorts by date, newest first, then runs a stable OrderBy on the flag, which puts false first.
	/// For example, gifts A (day 2, got), B (day 1, not got) and C (day 3, not got) become C, A, B
	/// after Sort and C, B, A after OrderBy.
	/// </summary>
	private void SortList()
	{
		IComparer<MailItemInfo> comparator = new Comparator();

		m_GiftList.Sort(comparator);
		m_GiftList = m_GiftList.OrderBy(x => x.IsGot).ToList();

		m_LetterList.Sort(comparator);
		m_LetterList = m_LetterList.OrderBy(x => x.IsOpened).ToList();

		m_PesterList.Sort(comparator);
		m_PesterList = m_PesterList.OrderBy(x => x.IsOpened).ToList();
	}

	/// <summary>
	/// Sends one delete at a time, waiting a frame between checks until m_IsSuccess is true. If no
	/// success ever arrives it waits until stopped by StopDeleteAll, FailDeleteSequence or
	/// OnDisable.
	/// </summary>
	private IEnumerator DeleteAllMailSequence(List<MailItemInfo> itemList)
	{
		int count = itemList.Count;
		m_IsSuccess = false;

		for (int i = 0; i < count; ++i)
		{
			MailManager.Inst.DeleteMail(itemList[i]);

			while (!m_IsSuccess)
			{
				yield return Yielders.EndOfFrame;
			}

			m_IsSuccess = false;
		}

		MailManager.Inst.EndDeleteAll();
		m_endDeleteAll = true;
	}

	/// <summary>
	/// Same handshake as the delete sequence; CancelRecvAllItemSequence is the way to stop it.
	/// </summary>
	private IEnumerator RecvAllItemSequence(List<MailItemInfo> itemList)
	{
		int count = itemList.Count;
		m_IsSuccess = false;

		for (int i = 0; i < count; ++i)
		{
			MailManager.Inst.ReceiveItem(itemList[i]);

			while (!m_IsSuccess)
			{
				yield return Yielders.EndOfFrame;
			}

			m_IsSuccess = false;
		}

		MailManager.Inst.EndRecvAllItem();
		m_endRecvAll = true;
	}

	/// <summary>
	/// Orders by the IsGot flag for gift types and by the IsOpened flag for Letter and Pester,
	/// falses first. For any other type of o1 it returns 1.
	/// </summary>
	public class Comparator2 : IComparer<MailItemInfo>
	{
		public int Compare(MailItemInfo o1, MailItemInfo o2)
		{
			switch (o1.MailType)
			{
				case eMailType.Mail_Gift:
				case eMailType.Mail_Gift2:
					return ReadOrGotCompare(o1.IsGot, o2.IsGot);

				case eMailType.Mail_Letter:
				case eMailType.Mail_Pester:
					return ReadOrGotCompare(o1.IsOpened, o2.IsOpened);

				default:
					break;
			}

			return 1;
		}

		/// <summary>
		/// (true, false) gives 1, so the received or opened mail sorts after the other one; equal
		/// flags give 0.
		/// </summary>
		private int ReadOrGotCompare(bool obtain1, bool obtain2)
		{
			if (obtain1 && !obtain2)
			{
				return 1;
			}
			else if (!obtain1 && obtain2)
			{
				return -1;
			}

			return 0;
		}
	}

	/// <summary>
	/// Compares RegistDay strings in descending order, so later dates sort first.
	/// </summary>
	public class Comparator : IComparer<MailItemInfo>
	{
		public int Compare(MailItemInfo o1, MailItemInfo o2)
		{
			return TimeCompare(o1.RegistDay, o2.RegistDay, false);
		}

		/// <summary>
		/// Splits on "-", "/" and ":" and compares the fields as integers in order; the first field
		/// that differs decides. With isAscending false, fields 5,3 against 5,7 return 1, putting
		/// the later one first. The loop count comes from day1, so both strings need the same
		/// number of numeric fields.
		/// </summary>
		private int TimeCompare(string day1, string day2, bool isAscending)
		{
			string[] separator = { "-", "/", ":" };
			string[] tmp_time1 = day1.Split(separator, StringSplitOptions.RemoveEmptyEntries);
			string[] tmp_time2 = day2.Split(separator, StringSplitOptions.RemoveEmptyEntries);

			int timeLength = tmp_time1.Length;
			for (int i = 0; i < timeLength; ++i)
			{
				if (int.Parse(tmp_time1[i]) < int.Parse(tmp_time2[i]))
				{
					return isAscending ? -1 : 1;
				}
				else if (int.Parse(tmp_time1[i]) > int.Parse(tmp_time2[i]))
				{
					return isAscending ? 1 : -1;
				}
			}

			return 0;
		}
	}
}
