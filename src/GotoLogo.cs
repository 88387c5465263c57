/*
 * Returns to the logo scene, keeping this object alive across the load, and one second later
 * clears the in-game flag, unloads and destroys the asset bundle loader, then destroys itself.
 */
using UnityEngine;

public class GotoLogo : MonoBehaviour
{
	private void Start()
	{
		DontDestroyOnLoad(gameObject);
		UnityEngine.SceneManagement.SceneManager.LoadScene(SceneString.Logo);
		Invoke("OnClear", 1f);
	}

	private void OnClear()
	{
		UIManager.IngamePlaying = false;
		if (AssetBundleLoader.Inst != null)
		{
			AssetBundleLoader.Inst.UnloadALL();
			Destroy(AssetBundleLoader.Inst.gameObject);
		}
		Destroy(gameObject);
	}
}
