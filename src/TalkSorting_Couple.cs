/*
 * Lists couple talks or guest book entries of the kind set in TalkType, kept in sync through
 * EventHub add and remove events. Reposition sorts the entries by Day in descending order and
 * stacks them downward from y 620, with 5-unit gaps. It stores the last entry's UID on CoupleUI
 * and shows the read button once there are at least 10 entries. ReadOldTalk hides that button and
 * asks CoupleUI for older entries of the matching kind.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

public class TalkSorting_Couple : TalkSorting
{
	public TALK_TYPE TalkType;
	
	private CoupleUI m_couple = null;
	
	/// <summary>
	/// If the scroll object has no CustomSpringPanel, Finish is never hooked up.
	/// </summary>
	protected override void Start()
	{
		EventHub.Inst.OnRemoveCoupleTalk += RemoveInfo;
		EventHub.Inst.OnAddCoupleTalk += AddTalk;
		
		Sp = m_ScrollTR.gameObject.GetComponent<CustomSpringPanel>();
		if(null != Sp)
		{
			Sp.onCustomFinished += Finish;
		}
		
		Reposition();	
	}
	/// <summary>
	/// Both event handlers and the spring callback are unsubscribed, so nothing calls back into a
	/// destroyed list.
	/// </summary>
	protected override void OnDestroy()
	{
		EventHub.Inst.OnRemoveCoupleTalk -= RemoveInfo;
		EventHub.Inst.OnAddCoupleTalk -= AddTalk;
		
		if(null != Sp)
		{
			Sp.onCustomFinished -= Finish;
		}
	}
	
	/// <summary>
	/// Raised for every couple talk read; only this list's type is added.
	/// </summary>
	private void AddTalk(TalkInfo _info)
	{
		if(_info.Type == TalkType)
			AddInfo(_info);
	}

	private void RemoveInfo(ulong _UID)
	{
		// An unknown UID is only logged, and the list stays unchanged.
		if(false == m_Talk.ContainsKey(_UID))
		{
			DEBUG.Log("없는 방명록입니다");
			return;
		}
		
		DestroyImmediate(m_Talk[_UID].gameObject);
		m_Talk.Remove(_UID);
		
		// This is invoked by its method name as a string, so renaming RepositionReadButton
		// silently stops the relayout.
		Invoke("RepositionReadButton", 0.1f);
	}
	
	public override void ReadOldTalk()
	{		
		// A hidden button blocks repeat requests until Reposition shows it again.
		if(false == m_ReadButton.activeSelf)
		{
			return;
		}
		
		Count = 0;
		
		m_ReadButton.SetActive(false);
		
		// CoupleUI is looked up once and then cached; if none exists, the calls below throw
		// NullReferenceException.
		if(null == m_couple)
		{
			m_couple = GameObject.FindObjectOfType<CoupleUI>();
		}
		
		// A guest book passes true and a couple talk passes false; any other TalkType only hides
		// the button.
		if(TALK_TYPE.COUPLE_GUEST_BOOK == TalkType)
		{
			m_couple.ReadOldTalk(true);
		}
		else if(TALK_TYPE.COUPLE_TALK == TalkType)
		{
			m_couple.ReadOldTalk(false);
		}	
	}
	
	/// <summary>
	/// This uses the same stacking as Reposition, but without sorting, and it places the read
	/// button whether or not it is active.
	/// </summary>
	protected override void RepositionReadButton()
	{
		float accY = 620.0f;	
		int btnIdx = 0;
		
		foreach(var btn in m_Talk.Values)
		{			
			var btnBounds = NGUIMath.CalculateRelativeWidgetBounds(btn.transform);
			// For example, an entry 100 tall is centred at 620 - (50 + 5) = 565 and leaves accY at
			// 515; a next entry 60 tall is centred at 515 - 35 = 480.
			accY -= ((btnBounds.max.y - btnBounds.min.y) / 2.0f + 5.0f);		
			
			if(accY != btn.transform.localPosition.y)
			{
				btn.transform.localPosition = new Vector3(0.0f , accY);
			}
			
			accY -= ((btnBounds.max.y - btnBounds.min.y) / 2.0f);
			btnIdx++;
			
			// This is true only for the final entry, so with an empty list no UID is stored.
			if(btnIdx == m_Talk.Count)
			{			
				if(null == m_couple)
				{
					m_couple = GameObject.FindObjectOfType<CoupleUI>();
				}
				
				if(TALK_TYPE.COUPLE_TALK == TalkType)
				{
					m_couple.LastCoupleTalkUID = btn.UID;
				}
				else if(TALK_TYPE.COUPLE_GUEST_BOOK == TalkType)
				{
					m_couple.LastGuestBookUID = btn.UID;
				}	
			}
		}
		
		var btnBtyes = NGUIMath.CalculateRelativeWidgetBounds(m_ReadButton.transform);
		accY -= ((btnBtyes.max.y - btnBtyes.min.y) / 2.0f + 5.0f);
		m_ReadButton.transform.localPosition = new Vector3(0.0f , accY);	
	}
	//위치 정항
	public override void Reposition()
	{
		float accY = 620.0f;
		
		// The dictionary is rebuilt in descending Day order so the loop below places higher Day
		// values first.
		m_Talk = m_Talk.OrderByDescending(x => x.Value.Day).ToDictionary(x => x.Key, x => x.Value);
		
		int btnIdx = 0;
		
		foreach(var btn in m_Talk.Values)
		{			
			var btnBounds = NGUIMath.CalculateRelativeWidgetBounds(btn.transform);
			accY -= ((btnBounds.max.y - btnBounds.min.y) / 2.0f + 5.0f);		
			
			if(accY != btn.transform.localPosition.y)
			{
				btn.transform.localPosition = new Vector3(0.0f , accY);
			}
			
			accY -= ((btnBounds.max.y - btnBounds.min.y) / 2.0f);
			btnIdx++;
			
			if(btnIdx == m_Talk.Count)
			{			
				if(null == m_couple)
				{
					m_couple = GameObject.FindObjectOfType<CoupleUI>();
				}
				
				if(TALK_TYPE.COUPLE_TALK == TalkType)
				{
					m_couple.LastCoupleTalkUID = btn.UID;
				}
				else if(TALK_TYPE.COUPLE_GUEST_BOOK == TalkType)
				{
					m_couple.LastGuestBookUID = btn.UID;
				}	
			}
		}
		
		// With fewer than 10 entries, the button keeps its current visibility and is only moved if
		// it is already active.
		if(10 <= btnIdx)// 다음말뭉치 버튼
		{
			m_ReadButton.SetActive(true);
			var btnBtyes = NGUIMath.CalculateRelativeWidgetBounds(m_ReadButton.transform);
			accY -= ((btnBtyes.max.y - btnBtyes.min.y) / 2.0f + 5.0f);
			m_ReadButton.transform.localPosition = new Vector3(0.0f , accY);
		}
		else if(m_ReadButton.activeSelf)
		{
			var btnBtyes = NGUIMath.CalculateRelativeWidgetBounds(m_ReadButton.transform);	
			accY -= ((btnBtyes.max.y - btnBtyes.min.y) / 2.0f + 5.0f);
			m_ReadButton.transform.localPosition = new Vector3(0.0f , accY);
		}
	}
}
