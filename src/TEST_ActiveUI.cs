/*
 * Logs an error-level message each time this component is enabled or disabled.
 */
using UnityEngine;

public class TEST_ActiveUI : MonoBehaviour
{

	void OnEnable()
	{
		UnityEngine.Debug.LogError("UISprite Enable");
	}

	void OnDisable()
	{
		UnityEngine.Debug.LogError("UISprite Disable");
	}
}
