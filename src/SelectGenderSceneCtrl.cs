/*
 * Ensures one NetConnect object exists under UI Root, creating it from Prefab/NetConnect at unit
 * scale and the origin, then loads the character-creation UI and reports completion once that UI
 * has loaded.
 */
using UnityEngine;
using System.Collections;

public class SelectGenderSceneCtrl : SceneCtrl
{
    protected override IEnumerator SceneProgress()
    {
        if (GameObject.Find("NetConnect") == null)
        {
            GameObject netconnect = (GameObject)Instantiate(Resources.Load("Prefab/NetConnect"));
            netconnect.name = "NetConnect";
            netconnect.transform.parent = GameObject.Find("UI Root").transform;
            netconnect.transform.localScale = Vector3.one;
            netconnect.transform.localPosition = Vector3.zero;
        }

        LoadUI(UITYPE.CREATE_CHARACTER);

        while (!UIManager.Inst.Loaded(UITYPE.CREATE_CHARACTER))
        {
            yield return null;
        }

        LoadingComplete();
    }
}
