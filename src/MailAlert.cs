/*
 * Keeps a stack of at most 30 alert buttons cloned from a prefab, with the newest at index 0 of
 * m_ButtonList and the oldest at the end, and m_Count tracking the live entries. The public Alert*
 * methods and AddTradeAlert all go through CreateButton, which drops the oldest entry at the
 * limit, moves every existing button up one step and inserts the new one at the front. CloseAlert
 * removes one entry and moves the buttons behind it down. HideAlert, ShowAlert and the layer event
 * from EventHub decide whether the root object is shown and raised to the top layer.
 */
using UnityEngine;
using System.Collections.Generic;
using TimeSpan = System.TimeSpan;

public class MailAlert : MonoBehaviour
{
	/// <summary>
	/// Reaching this count makes CreateButton first close the entry at index 29, which is the
	/// oldest.
	/// </summary>
	private const int LIMIT_INDEX = 30;

	private static MailAlert m_Inst;

	/// <summary>
	/// Newest first, because CreateButton always inserts at 0.
	/// </summary>
	private List<AlertButton> m_ButtonList = new List<AlertButton>();
	private Vector3 m_DefaultPos;
	private int m_Count;
	/// <summary>
	/// A counter appended to each clone's name; it only increases, and InitAlert does not reset it.
	/// </summary>
	private int m_Name;
	private GameObject m_Origin;
	/// <summary>
	/// Set by HideAlert; while true, new buttons are still created but do not reactivate the root
	/// object.
	/// </summary>
	private bool m_isHide;
	private bool m_isFirst;

	private bool m_isOptionHide;
	/// <summary>
	/// True while the menu state is SCREENSHOT_UI, which stops CreateButton and ShowAlert from
	/// raising the object to the top layer.
	/// </summary>
	private bool m_dontChangeLayer;

	public static MailAlert Inst 
	{
		get
		{
			// Falls back to the UIManager's MAIL_ALERT object when accessed before Awake has
			// stored the instance.
			if (m_Inst == null)
			{
				m_Inst = UIManager.Inst.UIObj(UITYPE.MAIL_ALERT).GetComponent<MailAlert>();
			}

			return m_Inst;
		}
	}

	public bool IsOptionHide
	{
		get
		{
			return m_isOptionHide;
		}

		set
		{
			m_isOptionHide = value;
		}
	}

	void Awake() 
	{
		m_Inst = this;

		m_Origin = Resources.Load("Prefab/Origin") as GameObject;

		GameObject obj = Instantiate(m_Origin, 
									 Vector3.zero, 
									 Quaternion.identity);

		Destroy(obj);

		// Every new button starts at the prefab's own local position.
		m_DefaultPos = m_Origin.transform.localPosition;

		EventHub.Inst.OnChangeUILayer += ChangeLayer;

		// Starts hidden; CreateButton shows it when the first alert arrives.
		NGUITools.SetActive(gameObject, false);
	}

	void OnDestroy()
	{
		EventHub.Inst.OnChangeUILayer -= ChangeLayer;
	}
	private AlertButton CreateButton()
	{
        if (m_dontChangeLayer == false)
        {
            CustomFunction.ChangeTopLayer(gameObject);
        }

        // With 30 buttons, the alert carrying the oldest entry's mail index is closed, leaving 29,
        // and the new button brings the count back to 30.
        if (m_Count >= LIMIT_INDEX)
		{
			CloseAlert(m_ButtonList[LIMIT_INDEX - 1].GetMailIndex());
		}

		for (int i = 0; i < m_Count; ++i)
		{
			m_ButtonList[i].UpStair();
		}

		GameObject obj = Instantiate(m_Origin, 
									 Vector3.zero, 
									 Quaternion.identity);

		obj.transform.parent = transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = m_DefaultPos;
		obj.name = (++m_Name).ToString();

		AlertButton button = obj.GetComponent<AlertButton>();

		// m_Count is incremented right after the insert so that it stays equal to the list length.
		m_ButtonList.Insert(0, button);
		++m_Count;

		if (!m_isHide)
		{
			NGUITools.SetActive(gameObject, true);
		}

		return button;
	}

	/// <summary>
	/// First removes any existing alert from the same user, shifting later entries down as
	/// CloseAlert does. It then adds the new alert like the parameterless overload, except that it
	/// does not raise the top layer.
	/// </summary>
	private AlertButton CreateButton(TradeInfo _info)
	{
		bool isUpdate = false;
		for(int i = 0; i < m_Count; i++)
		{
			if(isUpdate==true)
			{
				m_ButtonList[i].DownStair();
				m_ButtonList[i - 1] = m_ButtonList[i];
				m_ButtonList[i] = null;
			}
			else if(m_ButtonList[i].GetUserName() == _info.Name)
			{
				Destroy(m_ButtonList[i].gameObject);
				m_ButtonList[i] = null;
				isUpdate = true;
			}
		}
		if(isUpdate)
		{
			--m_Count;
			// After the shift the last slot holds null, so removing at the new m_Count drops it.
			m_ButtonList.RemoveAt(m_Count);
		}


		if (m_Count >= LIMIT_INDEX)
		{
			CloseAlert(m_ButtonList[LIMIT_INDEX - 1].GetMailIndex());
		}

		for (int i = 0; i < m_Count; ++i)
		{
			m_ButtonList[i].UpStair();
		}

		GameObject obj = Instantiate(m_Origin, 
			Vector3.zero, 
			Quaternion.identity);

		obj.transform.parent = transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = m_DefaultPos;
		obj.name = (++m_Name).ToString();

		AlertButton button = obj.GetComponent<AlertButton>();

		m_ButtonList.Insert(0, button);
		++m_Count;

		if (!m_isHide)
		{
			NGUITools.SetActive(gameObject, true);
		}
		return button;
	}

	private bool CheckExistMail(long _mailIndex)
	{
		for (int i = 0; i < m_Count; ++i)
		{
			if (m_ButtonList[i].GetMailIndex() == _mailIndex)
			{
				return true;
			}
		}

		return false;
	}

	private void ChangeLayer(MenuState state)
	{
		if (state != MenuState.SCREENSHOT_UI)
		{
            if(gameObject.activeSelf)
            {
                CustomFunction.ChangeTopLayer(gameObject);
            }       
            m_dontChangeLayer = false;  
		}
		else
		{
			m_dontChangeLayer = true;
		}
	}

	public void InitAlert()
	{
		// The count is copied because m_Count is decremented inside the loop, which ends it at
		// zero.
		int cnt = m_Count;
		for (int i = 0; i < cnt; ++i)
		{
			Destroy(m_ButtonList[i].gameObject);
			--m_Count;
		}
		
		m_ButtonList.Clear();
		NGUITools.SetActive(gameObject, false);
	}

	public void OptionDeleteAlert()
	{
		// i is stepped back because CloseAlert shifts the next entry into the current slot, and
		// the loop bound re-reads the shrinking list Count.
		for (int i = 0; i < m_ButtonList.Count; ++i)
		{
			AlertButton alert = m_ButtonList[i];

			switch (alert.GetButtonType())
			{
			case eMailMenuButtons.Tab_Gift:
			case eMailMenuButtons.Tab_Letter:
			case eMailMenuButtons.Tab_Pester:
				CloseAlert(alert.gameObject);
				--i;
				break;
			}
		}
	}

	public void AlertGift(long _mailIndex, string _sender)
	{
		// Gift, letter and pester alerts are skipped when PlayerInfo.Inst.m_OnMail is false; a
		// mail index that is already shown is ignored.
		if (!PlayerInfo.Inst.m_OnMail)
		{
			return;
		}

		if (CheckExistMail(_mailIndex))
		{
			return;
		}

		AlertButton button = CreateButton();
		button.SetButtonType(eMailMenuButtons.Tab_Gift, _mailIndex, _sender);
	}

	public void AlertLetter(long _mailIndex, string _sender)
	{
		if (!PlayerInfo.Inst.m_OnMail)
		{
			return;
		}

		if (CheckExistMail(_mailIndex))
		{
			return;
		}

		AlertButton button = CreateButton();
		button.SetButtonType(eMailMenuButtons.Tab_Letter, _mailIndex, _sender);
	}

	public void AlertPester(long _mailIndex, string _sender)
	{
		if (!PlayerInfo.Inst.m_OnMail)
		{
			return;
		}

		if (CheckExistMail(_mailIndex))
		{
			return;
		}

		AlertButton button = CreateButton();
		button.SetButtonType(eMailMenuButtons.Tab_Pester, _mailIndex, _sender);
	}

	public void AlertBreakup(long _mailIndex, string _sender)
	{
		// Unlike the other mail alerts, this one does not check PlayerInfo.Inst.m_OnMail.
		if (CheckExistMail(_mailIndex))
		{
			return;
		}

		AlertButton button = CreateButton();
		button.SetButtonType(eMailMenuButtons.Tab_Breakup, _mailIndex, _sender);
	}

	public void AlertDoggebi(string _sender, AlertButton.DelegateClick callback)
	{
		for (int i = 0; i < m_Count; ++i)
		{
			if (m_ButtonList[i].GetDoggebiSender() == _sender)
			{
				CloseAlert(m_ButtonList[i].gameObject);
			}
		}

		AlertButton button = CreateButton();
		// Uses mail index 0 and a 60-second destroy time, and forwards clicks to the given
		// callback.
		button.SetButtonType(eMailMenuButtons.Doggebi, 0, _sender);
		button.SetDestroyTime(60.0f);
		button.SetClickCallback(callback);
	}

	public void CloseAlert(long _mailIndex)
	{
		bool isUpdate = false;

		// Example: with [A, B, C, D] and B matching, B is destroyed, then C and D each move down
		// with DownStair, leaving [A, C, D, null]. The trailing null is removed below and m_Count
		// becomes 3; only the first match is removed.
		for (int i = 0; i < m_Count; ++i)
		{
			if (isUpdate)
			{
				m_ButtonList[i].DownStair();
				m_ButtonList[i - 1] = m_ButtonList[i];
				m_ButtonList[i]     = null;
			}
			else if (m_ButtonList[i].GetMailIndex() == _mailIndex)
			{
				Destroy(m_ButtonList[i].gameObject);

                m_ButtonList[i] = null;
				isUpdate        = true;
			}
		}

		if (isUpdate)
		{
			--m_Count;
			m_ButtonList.RemoveAt(m_Count);
		}

		// Hides the root object once no alerts remain.
		if (m_Count <= 0)
		{
			NGUITools.SetActive(gameObject, false);
		}
	}

	/// <summary>
	/// Works the same way as the mail-index overload but matches the button's GameObject.
	/// </summary>
	public void CloseAlert(GameObject _obj)
	{
		bool isUpdate = false;

		for (int i = 0; i < m_Count; ++i)
		{
			if (isUpdate)
			{
				m_ButtonList[i].DownStair();
				m_ButtonList[i - 1] = m_ButtonList[i];
				m_ButtonList[i]     = null;
			}
			else if (m_ButtonList[i].gameObject == _obj)
			{
				Destroy(m_ButtonList[i].gameObject);

                m_ButtonList[i] = null;
				isUpdate        = true;
			}
		}

		if (isUpdate)
		{
			--m_Count;
			m_ButtonList.RemoveAt(m_Count);
		}

		if (m_Count <= 0)
		{
			NGUITools.SetActive(gameObject, false);
		}
	}



	public void HideAlert()
	{
		NGUITools.SetActive(gameObject, false);
		m_isHide = true;
	}
	
	public void ShowAlert()
	{
        // Reactivates only when there is something to show, but clears the hidden flag either way
        // so that later alerts can show the object.
        if (m_Count > 0)
        {
            NGUITools.SetActive(gameObject, true);

            if (m_dontChangeLayer == false)
            {
                CustomFunction.ChangeTopLayer(gameObject);
            }
        }

		m_isHide = false;
	}

	public void AddTradeAlert(TradeInfo _info)
	{

		AlertButton button = CreateButton(_info);
		button.SetTradeInfo(_info);
	}
	public void DeleteTradeAlert(GameObject _obj)
	{
		CloseAlert(_obj);
	}
}
