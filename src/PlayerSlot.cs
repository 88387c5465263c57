/*
 * Drives one player slot. Awake finds its child widgets by name, takes its slot index from the
 * GameObject name, and subscribes to EventHub's slot-reduce event. SetData and SlotEmpty fill or
 * clear it, and the ready and master marks are switched through alpha. The community button passes
 * the slot index to the parent SlotUI, but only while the slot is occupied.
 */
using System.Collections.Generic;

using UnityEngine;

public class PlayerSlot : MonoBehaviour
{
	#region Serialize Field
	#endregion

	#region Private Field
	private int m_SlotID;
	private UILabel m_NameLabel;
	private UILabel m_LevelLabel;

	private UISprite m_ReadySprite;
	private UISprite m_MasterSprite;

	private UISprite m_CommunityButton;

	private UIWidget m_LargePanel;
	private UIWidget m_SmallPanel;
	private SlotUI m_SlotUI;

	// Set Data 후에 지속가능한 변수
	private bool m_Empty = true;
	#endregion

	#region Property Field
	public bool Empty
	{
		get
		{
			return m_Empty;
		}
	}



	#endregion

	#region Unity Animation Event Field
	#endregion

	#region Unity Event Field
	void Awake()
	{
		// OnDestroy removes this handler, so the hub does not keep calling a destroyed slot.
		EventHub.Inst.OnReduceSlot += ReduceSlot;

		Transform slot = transform;
		// The direct parent must carry a SlotUI, because OnCommunity calls it.
		m_SlotUI = slot.parent.GetComponent<SlotUI>();
		
		// Find Components
		m_NameLabel = slot.FindChild("NameLabel").GetComponent<UILabel>();
		m_LevelLabel = slot.FindChild("LevelLabel").GetComponent<UILabel>();

		m_LargePanel = slot.FindChild("LargePanel").GetComponent<UIWidget>();
		m_SmallPanel = slot.FindChild("SmallPanel").GetComponent<UIWidget>();

		m_ReadySprite = slot.FindChild("Ready").GetComponent<UISprite>();
		m_MasterSprite = slot.FindChild("Master").GetComponent<UISprite>();

		m_CommunityButton = m_LargePanel.transform.FindChild("CommunityButton").GetComponent<UISprite>();

		// Init
		m_SlotID = int.Parse(gameObject.name.Remove(0, 6)) - 1;
		m_SmallPanel.alpha = 0;
		m_ReadySprite.alpha = 0;
		m_MasterSprite.alpha = 0;
		m_Empty = true;
	}

	void OnDestroy()
	{
		EventHub.Inst.OnReduceSlot -= ReduceSlot;
	}

	#endregion


	#region Public Funcitons

	public void SetData(UserInfo _info)
	{
		m_NameLabel.text = _info.NickName;
		m_LevelLabel.text = string.Format("Lv. {0}", _info.Level);
		// Marks the slot as occupied. Empty gates OnCommunity.
		m_Empty = false;
	}

	/// <summary>
	/// Clears the text and marks but leaves the large and small panels as they are.
	/// </summary>
	public void SlotEmpty()
	{
		m_NameLabel.text = null;
		m_LevelLabel.text = null;
		m_ReadySprite.alpha = 0;
		m_MasterSprite.alpha = 0;
		m_Empty = true;
	}

	public void SetReadyOn()
	{
		m_ReadySprite.alpha = 1;
	}

	public void SetReadyOff()
	{
		m_ReadySprite.alpha = 0;
	}

	public void SetMaster()
	{
		m_MasterSprite.alpha = 1;
		// The master mark replaces the ready mark.
		m_ReadySprite.alpha = 0;
	}

	#endregion

	#region Private Functions

	/// <summary>
	/// Moves the labels 50 units up when reducing and 50 units back down otherwise. The events must
	/// alternate, because two reduces in a row would move them 100.
	/// </summary>
	void ReduceSlot(bool _isReduce)
	{
		if(_isReduce)
		{
			m_NameLabel.transform.localPosition += new Vector3(0f, 50f);
			m_LevelLabel.transform.localPosition += new Vector3(0f, 50f);
			m_LargePanel.alpha = 0;
			m_SmallPanel.alpha = 1;
		}
		else
		{
			m_NameLabel.transform.localPosition -= new Vector3(0f, 50f);
			m_LevelLabel.transform.localPosition -= new Vector3(0f, 50f);
			m_LargePanel.alpha = 1;
			m_SmallPanel.alpha = 0;
		}
	}

	public void OnInfo()
	{

	}

	public void OnCommunity()
	{
		if(Empty)
			return;

		m_SlotUI.PopCommunityPanel(m_SlotID);
	}

	public void CommunityActive(bool _isActive)
	{
		if(_isActive)
			m_CommunityButton.spriteName = "wait_slot_btn_communication_on";
		else
			m_CommunityButton.spriteName = "wait_slot_btn_communication_off";
	}
	#endregion
}
