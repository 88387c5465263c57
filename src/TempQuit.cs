/*
 * A click sends the message IngameQuit to the first InGameManager_Classic found in the scene.
 */
using UnityEngine;

public class TempQuit : MonoBehaviour {

	void OnClick()
	{
		FindObjectOfType<InGameManager_Classic>().SendMessage("IngameQuit");
	}
}
