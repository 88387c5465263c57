// Stand-in for NGUI: a text field keeping its value, shown on its label (or the default text when empty), with onChange and onSubmit (Enter in the field a tap selected); written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	/// <summary>The input whose onChange or onSubmit is running.</summary>
	public static UIInput current;

	/// <summary>The input that has the focus.</summary>
	static UIInput selection;

	UILabel mLabel;
	public Color activeTextColor = Color.white;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	[SerializeField] string mValue = "";
	[SerializeField] string mDefaultText = "";
	Color mDefaultColor = Color.white;

	/// <summary>The typed text. Setting a new value updates the label and runs onChange.</summary>
	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if (v == mValue) return;
			mValue = v;
			UpdateLabel();
			Run(onChange);
		}
	}

	/// <summary>Shown in the label while the value is empty.</summary>
	public string defaultText
	{
		get { return mDefaultText; }
		set { mDefaultText = value ?? ""; UpdateLabel(); }
	}

	public bool isSelected
	{
		get { return selection == this; }
		set
		{
			if (value == isSelected) return;
			if (value && selection != null) selection.isSelected = false;
			selection = value ? this : null;
			if (mLabel != null) mLabel.color = value ? activeTextColor : mDefaultColor;
			UpdateLabel();
		}
	}

	void Awake()
	{
		if (mLabel == null) mLabel = GetComponentInChildren<UILabel>(true);
		if (mLabel != null)
		{
			mDefaultColor = mLabel.color;
			// The label's own text is what it shows while nothing is typed.
			if (string.IsNullOrEmpty(mDefaultText)) mDefaultText = mLabel.text;
		}
		UpdateLabel();
	}

	void OnDisable()
	{
		if (selection == this) selection = null;
	}

	/// <summary>A tap on the field gives it the focus; Enter then submits it.</summary>
	void OnClick()
	{
		isSelected = true;
	}

	void Update()
	{
		if (isSelected && Input.GetKeyDown(KeyCode.Return)) Submit();
	}

	/// <summary>What pressing Enter in the field does: runs onSubmit with current set to this input.</summary>
	public void Submit()
	{
		Run(onSubmit);
	}

	void Run(List<EventDelegate> list)
	{
		UIInput before = current;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = before; }
	}

	void UpdateLabel()
	{
		if (mLabel == null) return;
		mLabel.text = (string.IsNullOrEmpty(mValue) && !isSelected) ? mDefaultText : mValue;
	}
}
