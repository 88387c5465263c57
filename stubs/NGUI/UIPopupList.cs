// Stand-in for NGUI: a drop-down list of items with data; a tap opens it as child objects (one labelled object per item, tap one to choose it); onChange runs on a new choice; written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public delegate void CustomItemCallBack(UILabel label, object data);
	public delegate void CustomBackGroundCallBack(UISprite background);

	/// <summary>The list whose onChange is running.</summary>
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	/// <summary>Called for each item's label when the list opens, to draw it its own way.</summary>
	public CustomItemCallBack customItemCallBack;
	/// <summary>Called for the background sprite when the list opens.</summary>
	public CustomBackGroundCallBack customBackGroundCallBack;

	readonly List<object> mItemData = new List<object>();
	[SerializeField] string mSelectedItem;
	GameObject mDropDown;

	/// <summary>The chosen item's text. Choosing another one runs onChange.</summary>
	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			UIPopupList before = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = before; }
		}
	}

	/// <summary>The data added with the chosen item.</summary>
	public object data
	{
		get
		{
			int index = items.IndexOf(mSelectedItem);
			return (index >= 0 && index < mItemData.Count) ? mItemData[index] : null;
		}
	}

	public void AddItem(string text, object itemData)
	{
		items.Add(text);
		while (mItemData.Count < items.Count - 1) mItemData.Add(null);
		mItemData.Add(itemData);
	}

	public void Clear()
	{
		items.Clear();
		mItemData.Clear();
	}

	/// <summary>A tap opens the list, or closes it when open.</summary>
	void OnClick()
	{
		if (mDropDown != null) Close();
		else Open();
	}

	void OnDisable()
	{
		Close();
	}

	void Open()
	{
		mDropDown = NGUITools.AddChild(gameObject);
		mDropDown.name = "Drop-down List";
		UISprite background = NGUITools.AddChild(mDropDown).AddComponent<UISprite>();
		background.name = "Background";
		if (customBackGroundCallBack != null) customBackGroundCallBack(background);

		UILabel own = GetComponentInChildren<UILabel>();
		for (int i = 0; i < items.Count; ++i)
		{
			GameObject go = NGUITools.AddChild(mDropDown);
			go.name = items[i];
			go.transform.localPosition = new Vector3(0f, -(i + 1) * ((own != null ? own.fontSize : 16) + 4), 0f);
			UILabel lbl = go.AddComponent<UILabel>();
			lbl.text = items[i];
			if (own != null) lbl.fontSize = own.fontSize;
			string choice = items[i];
			UIEventListener.Get(go).onClick = delegate(GameObject clicked) { Choose(choice); };
			if (customItemCallBack != null) customItemCallBack(lbl, i < mItemData.Count ? mItemData[i] : null);
		}
	}

	void Choose(string item)
	{
		Close();
		value = item;
	}

	void Close()
	{
		if (mDropDown == null) return;
		NGUITools.Destroy(mDropDown);
		mDropDown = null;
	}
}
