/*
 * Click handler that loads the IQ tower quiz scene.
 */
using UnityEngine;


public class IQTowerConnectButton : MonoBehaviour 
{
    public void OnClickIQTower()
	{
        SceneManager.Inst.LoadScene(SCENE.QUIZ_IQTOWER, true, false);
    }
}
