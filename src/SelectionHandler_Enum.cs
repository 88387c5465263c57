/*
 * Fills a child ComboBox with the value names of an enum chosen by this GameObject's name, then
 * writes the selected value into the matching keyboard option. Items are added in Enum.GetValues
 * order, so a selected index maps back through the same array to its enum value.
 */
using UnityEngine;
using System;
using Talmevia.uGUI;



public class SelectionHandler_Enum : MonoBehaviour
{
	private ComboBox comboBox;


	Type EnumType{
		get { 
			// Looks up the type AndroidKeyboard.<name>; when no such type is found,
			// UnityEngine.TouchScreenKeyboardType is used instead, which covers the object named
			// TouchScreenKeyboardType.
			var enumType = Type.GetType("AndroidKeyboard." + this.name);
			if ( null == enumType ) {
				enumType = typeof(UnityEngine.TouchScreenKeyboardType);
			}
			
			return enumType;
		}
	}
	
	
	
	void Start()
	{
		comboBox = GetComponentInChildren<ComboBox>();
		comboBox.ClearItems();
		comboBox.OnSelectionChanged=OnSelectionChanged;

		AddItemsWithEnum(EnumType);
		comboBox.SelectedIndex = 0;
	}
	
	
	protected void AddItemsWithEnum(System.Type type)
	{
		foreach(Enum value in Enum.GetValues(type)){
			AddItem(value.ToString());
		}
	}
	
	private void AddItem(string itemName)
	{                
		ComboBoxItem item = new ComboBoxItem(itemName);
		comboBox.AddItems(new object[]{item});
	}
	
	
	void OnSelectionChanged (int value)
	{
		// This array is recomputed on each change, and the combo box index reads from it; for
		// example, index 2 yields the third value in GetValues order.
		var values = Enum.GetValues(EnumType);

		switch(this.name){
		case "InputAdjustType":
			AndroidKeyboard.AdditionalOptions.softInputMode = (AndroidKeyboard.InputAdjustType) values.GetValue(value);
			break;
		case "TouchScreenKeyboardType":
			TestKeyboard.keyboardType = (TouchScreenKeyboardType) values.GetValue(value);
			break;
		case "TYPE_TEXT_FLAG":
			AndroidKeyboard.AdvancedOptions.textTypeFlag = (AndroidKeyboard.TYPE_TEXT_FLAG) values.GetValue(value);
			break;
		case "TYPE_TEXT_VARIATION":
			AndroidKeyboard.AdvancedOptions.typeTextVariation = (AndroidKeyboard.TYPE_TEXT_VARIATION) values.GetValue(value);
			break;
		}

	}
	
}
