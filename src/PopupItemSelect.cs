/*
 * A popup that lays out one ItemSelectSlot per entry in a grid and turns slot clicks into a
 * callback. Init clears the previous slots and applies the layout for the popup type. It then
 * instantiates a slot for each entry with its list index, sets the title, and enables scrolling
 * only when there are more than four entries. Slots call ClickItem with their index, which reaches
 * OnCallClickItem only when the touch type is Touch; Close raises OnCallClose.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupItemSelect : MonoBehaviour
{

	#region public - Field

	public GameObject m_ItemSlot;
	public UIGrid m_Grid;
	public UILabel m_Label;
	public UIScrollView m_ScrollView;
	public UISprite m_BaseSprite;
	public UIPanel m_Panel;
	public Transform m_CloseButton;

	public delegate void _OnCallClickItem(int _slot);
	public delegate void _OnCallClose();

	/// <summary>
	/// Until SetTouchType is called, this holds the enum's default value; ClickItem forwards clicks
	/// only when it is Touch.
	/// </summary>
	private ItemSelectTouchType Type;

	public _OnCallClickItem OnCallClickItem;
	public _OnCallClose OnCallClose;

	#endregion

	#region protected - Field

	/// <summary>
	/// The slot objects this popup instantiated; Clear destroys them all and empties the list.
	/// </summary>
	protected List<GameObject> m_ObjList = new List<GameObject>();

	#endregion
	
	#region protected - Func
	
	/// <summary>
	/// Both Call methods check for a listener first, so a click or close with no subscriber does
	/// nothing.
	/// </summary>
	void CallClickItem(int _slot)
	{
		if (OnCallClickItem != null)
			OnCallClickItem (_slot);
	}
	
	void CallClose()
	{
		if (OnCallClose != null)
			OnCallClose ();
	}
	
	void OnDestroy()
	{
		// Dropping the delegates on destroy releases this popup's references to its subscribers.
		OnCallClose = null;
		OnCallClickItem = null;
	}

	#endregion

	#region public - Functions

	public void SetTouchType(ItemSelectTouchType _type)
	{
		Type = _type;
	}
	
	public void Init(List<BoxItemInfo> _infoList, string _label, ItemSelectPopupType _type = ItemSelectPopupType.Normal)
	{
		Clear ();
		SetBase (_type);

		for (int i = 0; i < _infoList.Count;i++)
		{ 
			// The loop index becomes the slot number that ClickItem later passes back, so a caller
			// can use it as an index into _infoList.
			AddSlot (_infoList [i], i);
		}

		m_Label.text = _label;
		// Scrolling is enabled only for more than four slots: five entries turn it on, four leave
		// it off.
		m_ScrollView.enabled = (_infoList.Count > 4);
	}

	public void Init(List<ItemInfo> _infoList, string _label, ItemSelectPopupType _type = ItemSelectPopupType.Normal)
	{
		Clear ();
		SetBase (_type);

		for (int i = 0; i < _infoList.Count;i++)
		{ 
			AddSlot (_infoList [i], i);
		}

		m_Label.text = _label;
		m_ScrollView.enabled = (_infoList.Count > 4);
	}

	private void SetBase(ItemSelectPopupType _type)
	{
		// The three box types share one layout and differ only in the background sprite; a type
		// not listed here leaves the previous layout in place.
		switch (_type) {
		case ItemSelectPopupType.Normal:
		{
			m_BaseSprite.spriteName = "popup_item_select";
			m_BaseSprite.SetDimensions(806, 328);
			m_Panel.transform.localPosition = new Vector3(-24, -19, 0);
			m_Panel.baseClipRegion = new Vector4(23, 0, 768, 250);
			m_Label.gameObject.transform.localPosition = new Vector3(0, 130, 0);
			m_CloseButton.localPosition = new Vector3(374, 134, 0);
			break;
		}
		case ItemSelectPopupType.RandomBox:
		{
			m_BaseSprite.spriteName = "rndbox_popup_random_preview";
			m_BaseSprite.SetDimensions(808, 385);
			m_Panel.transform.localPosition = new Vector3(0, -38, 0);
			m_Panel.baseClipRegion = new Vector4(0, 0, 722, 250);
			m_Label.gameObject.transform.localPosition = new Vector3(0, 160, 0);
			m_CloseButton.localPosition = new Vector3(373, 161, 0);
			break;
		}
		case ItemSelectPopupType.PackageBox:
		{
			m_BaseSprite.spriteName = "rndbox_popup_package_preview";
			m_BaseSprite.SetDimensions(808, 385);
			m_Panel.transform.localPosition = new Vector3(0, -38, 0);
			m_Panel.baseClipRegion = new Vector4(0, 0, 722, 250);
			m_Label.gameObject.transform.localPosition = new Vector3(0, 160, 0);
			m_CloseButton.localPosition = new Vector3(373, 161, 0);
			break;
		}
		case ItemSelectPopupType.SelectBox:
		{
			m_BaseSprite.spriteName = "rndbox_popup_select_preview";
			m_BaseSprite.SetDimensions(808, 385);
			m_Panel.transform.localPosition = new Vector3(0, -38, 0);
			m_Panel.baseClipRegion = new Vector4(0, 0, 722, 250);
			m_Label.gameObject.transform.localPosition = new Vector3(0, 160, 0);
			m_CloseButton.localPosition = new Vector3(373, 161, 0);
			break;
		}
		}
	}

	public void ClickItem(int _slot)
	{
		// Any touch type other than Touch ignores the click.
		switch (Type) {
		case ItemSelectTouchType.Touch:
		{
			CallClickItem(_slot);
			break;
		}
		}
	}

	protected void AddSlot(ItemInfo _info, int _slot)
	{
		// Each copy is activated explicitly before it is filled, so the slot shows even when the
		// template object is inactive.
		GameObject tempObj = GameObject.Instantiate (m_ItemSlot);
		tempObj.SetActive (true);
		ItemSelectSlot tempScript = tempObj.GetComponent<ItemSelectSlot> ();
		tempScript.SetInfo (_info, _slot, this);
		m_ObjList.Add (tempObj);
		// The scale is reset after AddChild so the slot ends up at unit scale under the grid.
		m_Grid.AddChild (tempObj.transform);
		tempObj.transform.localScale = Vector3.one;
	}

	protected void AddSlot(BoxItemInfo _info, int _slot)
	{
		GameObject tempObj = GameObject.Instantiate (m_ItemSlot);
		tempObj.SetActive (true);
		ItemSelectSlot tempScript = tempObj.GetComponent<ItemSelectSlot> ();
		tempScript.SetInfo (_info, _slot, this);
		m_ObjList.Add (tempObj);
		m_Grid.AddChild (tempObj.transform);
		tempObj.transform.localScale = Vector3.one;
	}

	public void Clear()
	{
		for (int i = 0; i < m_ObjList.Count; i++) 
		{
			// DestroyImmediate removes the old slots at once, before Init adds the new ones to the
			// grid.
			DestroyImmediate(m_ObjList[i]);
		}

		m_ObjList.Clear ();
	}

	public void Close()
	{
		CallClose ();
	}

	#endregion
}
