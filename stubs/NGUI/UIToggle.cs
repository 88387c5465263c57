// Stand-in for NGUI: an on/off toggle; toggles of one group (non-zero) act as radio buttons; onChange runs on every change; written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	static readonly List<UIToggle> mList = new List<UIToggle>();

	/// <summary>The toggle whose onChange is running.</summary>
	public static UIToggle current;

	/// <summary>Toggles sharing a non-zero group: turning one on turns the others off.</summary>
	public int group = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] bool mIsActive = false;

	/// <summary>Set in the prefab: the toggle turns on at its start (in a group, the others go off), its onChange told.</summary>
	public bool startsActive = false;

	public bool value
	{
		get { return mIsActive; }
		set { Set(value); }
	}

	void OnEnable() { if (!mList.Contains(this)) mList.Add(this); }

	void OnDisable() { mList.Remove(this); }

	void Start() { if (startsActive) Set(true); }

	/// <summary>A tap turns a toggle over; in a group it only turns it on.</summary>
	void OnClick()
	{
		if (!enabled) return;
		value = (group != 0) ? true : !mIsActive;
	}

	void Set(bool state)
	{
		if (mIsActive == state) return;
		if (state && group != 0)
		{
			UIToggle[] others = mList.ToArray();
			for (int i = 0; i < others.Length; ++i)
				if (others[i] != this && others[i] != null && others[i].group == group) others[i].Set(false);
		}
		mIsActive = state;
		UIToggle before = current;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = before; }
	}
}
