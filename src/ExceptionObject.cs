/*
 * Clicking the Error button reads a missing object's name; Find returns null, so this throws.
 */
using UnityEngine;

public class ExceptionObject : MonoBehaviour
{
	void OnGUI()
	{
		if( GUI.Button( new Rect( 10,10, 100, 100), "Error") )
		{
			GameObject None = GameObject.Find("NONE OBJECT");
			string name = None.name;
		}
	}
}
