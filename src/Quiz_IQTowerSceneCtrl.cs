/*
 * Builds the tower quiz scene in a fixed order, advancing the progress bar at each stage. It loads
 * the stage bundle and finds its manager, creates the player character and loads the playlist
 * controller and tower UI. It then initializes the UI with the manager and the manager with the
 * UI, waits for the manager to finish, and completes loading.
 */
using UnityEngine;
using System.Collections;

public class Quiz_IQTowerSceneCtrl : SceneCtrl
{
    private IQTowerManager iqtowerMgr;

    protected override IEnumerator SceneProgress()
    {
        MailAlert.Inst.HideAlert();
        UIManager.Inst.SetProgressCount(11);

        // The stage always comes from row 1 of the tower table.
        IQTOERINFO table = TableManager.Inst.m_IQTowerTable[1];
        GameObject stage = null;

        AssetBundleLoader.Inst.LoadAsset(table.StageInfo, table.ID, (GameObject go, int id) =>
        {
            stage = go;
            iqtowerMgr = stage.GetComponentInChildren<IQTowerManager>();
        });

        // Waits until the load callback has found a manager, and if the stage has no
        // IQTowerManager this loop never ends.
        while(iqtowerMgr == null)
        {
            yield return null;
        }

        AddObj(stage);

        // The character is created before the UI is initialized, because IQTowerUI.Initialize
        // reads the manager's character controller.
        yield return StartCoroutine(CreateCharacter());


        UIManager.Inst.IncreaseProgress(string.Empty);
        LoadUI(UITYPE.PLAYLIST_CONTROLLER);

        while (UIManager.Inst.Loaded(UITYPE.PLAYLIST_CONTROLLER) == false)
        {
            yield return Yielders.EndOfFrame;
        }

        UIManager.Inst.IncreaseProgress(string.Empty);
        LoadUI(UITYPE.IQTOWER_UI);

        while (UIManager.Inst.Loaded(UITYPE.IQTOWER_UI) == false)
        {
            yield return Yielders.EndOfFrame;
        }
        IQTowerUI iqtowerUI = UIManager.Inst.UIObj(UITYPE.IQTOWER_UI).GetComponent<IQTowerUI>();
        iqtowerUI.Initialize(iqtowerMgr);


        UIManager.Inst.IncreaseProgress(string.Empty);
        iqtowerMgr.Initialize(iqtowerUI);
        while (iqtowerMgr.isInitialize == false)
        {
            yield return Yielders.EndOfFrame;
        }

        UIManager.Inst.IncreaseProgress(string.Empty);
        yield return new WaitForSeconds(0.5f);

        LoadingComplete();
    }

    public IEnumerator CreateCharacter()
    {
        UserInfo userInfo = PlayerInfo.Inst.GetUserInfo();

        GameObject charObj = new GameObject(userInfo.NickName);
        CharInfo charInfo = charObj.AddComponent<CharInfo>();
        CharCtrl charCtrl = charObj.AddComponent<CharCtrl>();

        CustomFunction.InputCharInfo(charInfo, userInfo, true, false);

        // The character is handed to the manager only after its info has finished loading.
        while (charInfo.NowLoading == true)
        {
            yield return null;
        }

        iqtowerMgr.SetCharcter(charInfo, charCtrl);
        AddObj(charObj);
    }
}
