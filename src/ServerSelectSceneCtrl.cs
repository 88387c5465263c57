/*
 * Removes any NetConnect object, hides mail and shout alerts, loads the server list UI and reports
 * completion half a second after that UI has loaded.
 */
using UnityEngine;
using System.Collections;

public class ServerSelectSceneCtrl : SceneCtrl
{
    protected override IEnumerator SceneProgress()
    {
        GameObject netconnect = GameObject.Find("NetConnect");
        if (netconnect != null)
        {
            Destroy(netconnect);
        }

        MailAlert.Inst.HideAlert();
        EventHub.HideShoutPopup();

        LoadUI(UITYPE.SERVER_LIST);

        while (!UIManager.Inst.Loaded(UITYPE.SERVER_LIST))
        {
            yield return Yielders.EndOfFrame;
        }
        yield return new WaitForSeconds(0.5f);

        LoadingComplete();
    }
}
