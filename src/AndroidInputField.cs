/*
 * Connects a pair of uGUI Text labels to the Android keyboard plugin. Open registers callbacks on
 * the shared KeyboardMessageReceiver and opens a keyboard using the options in TestKeyboard's
 * static fields. Those callbacks then run Update_AndroidKeyboard, which copies the keyboard text
 * into the label. With hideInput set, UpdateLabel builds the label from the committed text plus
 * the IME composition string, masking it when secure is on. LateUpdate shows the placeholder only
 * while the label text is empty.
 */
using UnityEngine;
using AndroidKeyboard;
using UnityEngine.UI;

public class AndroidInputField : MonoBehaviour
{
	private AndroidKeyboard.TouchScreenKeyboard	mKeyboard;
	public	UnityEngine.UI.Text 			uiText_PlaceHolder;
	public	UnityEngine.UI.Text 			uiText_Main;

	private string							mtextValue;
	/// <summary>
	/// The setter writes uiText_Main only when the value changes, so repeated updates with the same
	/// text cause no UI work.
	/// </summary>
	private string							textValue
	{
		get{
			return mtextValue;
		}
		set{
			if(mtextValue != value){
				mtextValue = value;
				uiText_Main.text = value;
			}
		}
	}

	/// <summary>
	/// Holds the committed keyboard text in hide-input mode, kept apart from the displayed label so
	/// masking and composition can be applied to it.
	/// </summary>
	private string							mValue;
	
	/// <summary>
	/// Stores the last composition string seen, so each update can detect whether the IME text
	/// changed.
	/// </summary>
	string mLastIME = string.Empty;
	
	
	void Start()
	{
		KeyboardMessageReceiver.instance.create();
		AndroidKeyboardManager.Install();
	}
	



	public void Open()
	{
		string s = this.textValue;
		
		// In hide-input mode, leftover composition is cleared and mValue is seeded from the
		// current label, so the first update starts from it.
		if (AndroidKeyboard.TouchScreenKeyboard.hideInput)
		{
			AndroidKeyboardManager.ClearComposition();
			AndroidKeyboard.Input.compositionString = string.Empty;
			mValue = this.textValue;
		}
		
		
		// Both receiver callbacks go to the same handler, and every Open replaces any handlers
		// assigned earlier.
		KeyboardMessageReceiver.instance.actionUpdate 	= (bool executeOnChange) => { Update_AndroidKeyboard(executeOnChange); };
		KeyboardMessageReceiver.instance.actionUpdate2 = (bool executeOnChange) => { Update_AndroidKeyboard(executeOnChange); };
		
		// The options are read from TestKeyboard's statics at the moment of opening, and the
		// placeholder's text is passed along with them.
		mKeyboard = AndroidKeyboard.TouchScreenKeyboard.Open(s,
		                                                            	 TestKeyboard.keyboardType,
		                                                                 TestKeyboard.autocorrection,
		                                                                 TestKeyboard.multiline,
		                                                                 TestKeyboard.secure,
		                                                             	 false,
		                                                                 uiText_PlaceHolder.text);
	}	

	
	
	public void HideInput(){
		AndroidKeyboardManager.SetHideInput(true);
	}
	
	public void HideInputFalse(){
		AndroidKeyboardManager.SetHideInput(false);
	}
	

	
	void Update_AndroidKeyboard(bool executeOnChange)
	{
		if (mKeyboard != null)
		{
			if (AndroidKeyboard.TouchScreenKeyboard.hideInput)
			{
				mValue = mKeyboard.text;
				
				UpdateLabel();
				
				string ime = AndroidKeyboard.Input.compositionString;
				
				if (mLastIME != ime)
				{
					mLastIME = ime;
					UpdateLabel();
				}
			}
			else
			{
				textValue = mKeyboard.text;
			}
			
			// Once the keyboard is no longer active, the reference is dropped, so later callbacks
			// do nothing until Open runs again.
			if (!mKeyboard.active)
			{
				mKeyboard = null;
			}
		}
	}
	
	public void UpdateLabel()
	{
		string val = mValue;
		
		string fullText;
		// This is true when both the committed text and the composition are empty, and in that
		// case the label is cleared.
		bool hasText = string.IsNullOrEmpty(val) && string.IsNullOrEmpty(AndroidKeyboard.Input.compositionString);
		
		if (hasText)
		{
			fullText = string.Empty;
		}
		else
		{
			if (TestKeyboard.secure)
			{
				fullText = string.Empty;
				string pw = "*";
				
				// Falls back to "x" when the label's font has no asterisk glyph; for example, five
				// characters show as "*****" or "xxxxx".
				if (uiText_Main != null && uiText_Main.font != null && !uiText_Main.font.HasCharacter('*'))
				{
					pw = "x";
				}
				
				for (int i = 0, imax = val.Length; i < imax; ++i)
				{
					fullText += pw;
				}
			}
			else
			{
				fullText = val;
			}
			
			// The composition string is appended unmasked, after the committed or masked text.
			fullText += AndroidKeyboard.Input.compositionString;
		}
		
		this.textValue = fullText;

		
	}
	
	/// <summary>
	/// Toggles the placeholder every frame, calling SetActive only when its state has to change.
	/// </summary>
	private void LateUpdate()
	{
		if(this.uiText_PlaceHolder != null)
		{
			if(this.textValue == null || this.textValue.Length == 0)
			{
				if(this.uiText_PlaceHolder.gameObject.activeInHierarchy == false)
				{
					this.uiText_PlaceHolder.gameObject.SetActive(true);
				}
			}
			else
			{
				if(this.uiText_PlaceHolder.gameObject.activeInHierarchy == true)
				{
					this.uiText_PlaceHolder.gameObject.SetActive(false);
				}
			}
		}
		
	}

}
