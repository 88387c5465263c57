/*
 * On click, asks the scene manager to add the shout window, then waits frame by frame until the UI
 * manager reports it loaded. Nothing runs after the wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChatButton_Shout : MonoBehaviour
{
	void OnClick()
	{
		StartCoroutine(iShowShoutWindow());
	}

	IEnumerator iShowShoutWindow()
	{
		SceneManager.Inst.CreateUI_AddScene( UITYPE.SHOUT_WINDOW );

		while (!UIManager.Inst.Loaded(UITYPE.SHOUT_WINDOW))
			yield return Yielders.EndOfFrame;
	}	
}
