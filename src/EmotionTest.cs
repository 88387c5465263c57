/*
 * A click opens the on-screen keyboard; Update waits until it is done, writes its text and a
 * running count to the label, then forgets the keyboard.
 */
using UnityEngine;

public class EmotionTest : MonoBehaviour 

{
	
	public UILabel textLabel;
	
	
	
	private int count;
	
	private TouchScreenKeyboard keyboard;
	
	
	
	void Update()
	
	{
		
		if (keyboard != null && keyboard.done)
		
		{
			
			textLabel.text = string.Format("{0} {1}", keyboard.text, count);
			
			count++;
			
			keyboard = null;
			
		}
		
	}
	
	
	
	void OnClick()
	
	{
		
		keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default);
		
	}

	

}
