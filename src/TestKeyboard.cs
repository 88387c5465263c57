/*
 * Holds the keyboard options as static fields shared between the selection handlers, which write
 * them, and AndroidInputField.Open, which reads them. Start installs the keyboard manager with
 * logging turned on.
 */
using UnityEngine;
using UnityEngine.UI;
using AndroidKeyboard;

public class TestKeyboard : MonoBehaviour
{
        
	public		static UnityEngine.TouchScreenKeyboardType	keyboardType;
	public		static bool 				autocorrection;
	public		static bool 				multiline = false;
	public		static bool 				secure = false;
	public		static bool 				alert  = false;
	
	private AndroidKeyboard.TouchScreenKeyboard mKeyboard;
	
	
	void Start()
	{
		KeyboardMessageReceiver.instance.create();
		AndroidKeyboardManager.Install();
		AndroidKeyboardManager.EnableLogging(true);
	}

}
