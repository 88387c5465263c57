/*
 * Fills a child ComboBox with two items and turns each selection into a boolean keyboard option,
 * chosen by this GameObject's name. Index 0 ("True") means true and index 1 means false, so
 * startValue sets which index is selected first.
 */
using UnityEngine;
using Talmevia.uGUI;

public class SelectionHandler_Bool : MonoBehaviour {

	ComboBox comboBox;

	public bool startValue = false;
	
	void Start()
	{
		comboBox = GetComponentInChildren<ComboBox>();
		comboBox.ClearItems();
		comboBox.OnSelectionChanged=OnSelectionChanged;

		ComboBoxItem item_true = new ComboBoxItem("True");
		ComboBoxItem item_false = new ComboBoxItem("false");

		comboBox.AddItems(new object[]{item_true,item_false});

		if(startValue){
			comboBox.SelectedIndex = 0;
		}else{
			comboBox.SelectedIndex = 1;
		}

	}
	
	/// <summary>
	/// The switch keys on the GameObject name, so a name that matches no case changes nothing. For
	/// example, on an object named "secure", picking index 1 sets TestKeyboard.secure to false.
	/// </summary>
	void OnSelectionChanged (int value)
	{
		switch(this.name){
		case "FullScreen":
			AndroidKeyboard.AdditionalOptions.fullScreen = (value == 0);
			break;
		case "hideInput":
			AndroidKeyboard.TouchScreenKeyboard.hideInput = (value == 0);
			break;
		case "NoSuggestion":
			AndroidKeyboard.AdditionalOptions.noSuggestions = (value == 0);
			break;
		case "KeepKeyboardOn":
			AndroidKeyboard.AdditionalOptions.keepKeyboardOn = (value == 0);
			break;

		case "multiline":
			TestKeyboard.multiline = (value == 0);
			break;
		case "autocorrection":
			TestKeyboard.autocorrection = (value == 0);
			break;
		case "secure":
			TestKeyboard.secure = (value == 0);
			break;
		case "alert":
			TestKeyboard.alert = (value == 0);
			break;
		}
	}


}
