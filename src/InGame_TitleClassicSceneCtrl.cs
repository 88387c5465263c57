/*
 * Runs loading of a title classic scene as a coroutine. It optionally reloads the stage, loads the
 * classic UI set and runs a seed exchange with the room master. It then creates an
 * Ingamemanager_TitleClassic and gives it a camera and the network scenario. Each finished step
 * gives one progress tick, and LoadingComplete is called only after the manager stops loading and
 * a half-second pause.
 */
using System.Collections;
using UnityEngine;

public class InGame_TitleClassicSceneCtrl : InGame_ClassicSceneCtrl
{
    protected override IEnumerator SceneProgress()
    {
        // Seventeen equals the IncreaseProgress calls in this method; the wow particle and
        // WIN_SPOT waits add no tick.
        m_loadingObjectCount = 17;
        UIManager.Inst.SetProgressCount(m_loadingObjectCount);

        // Subscribed here and removed as soon as RecvSeed turns true, so master changes are only
        // handled during the seed wait.
        EventHub.Inst.OnNextMaster_Ingame += HandleOnNextMaster_Ingame;
        MailAlert.Inst.HideAlert();
        UIManager.Inst.IncreaseProgress("");

        if (PlayerInfo.Inst.m_OnBackground)
        {
            StageLoader.Inst.LoadStage(PlayerPrefs.GetInt("StageID"));
            while (!StageLoader.Inst.m_isDone)
            {
                yield return Yielders.EndOfFrame;
            }
        }
        UIManager.Inst.IncreaseProgress("");

        var gameMode = SceneManager.GameMode;

        // The wow particle is awaited before any other UI request is issued.
        this.LoadUI(PlayerInfo.Inst.WowParticle);
        while (!UIManager.Inst.Loaded(PlayerInfo.Inst.WowParticle))
            yield return Yielders.EndOfFrame;

        // All requests go out first; the waits below then take them one type at a time, giving one
        // tick each in this fixed order.
        this.LoadUI(UITYPE.CLASSIC_COMBO);
        this.LoadUI(UITYPE.CLASSIC_JUDGEEFFECT);
        this.LoadUI(UITYPE.CLASSIC_SCORE);
        this.LoadUI(UITYPE.CLASSIC_KEYNOTEBAR);
        this.LoadUI(UITYPE.CLASSIC_INPUT);
        this.LoadUI(UITYPE.CLASSIC_MUSICINFO);
        this.LoadUI(UITYPE.CLASSIC_FEVERTIME);
        this.LoadUI(UITYPE.FEVER_EFFECT);
        this.LoadUI(UITYPE.INGAME_SHORTCUT);

        UIManager.Inst.CreateIndependentUI(UITYPE.SPOTLIGHT);

        this.LoadUI(UITYPE.SHORTCHAT_WINDOW);
        UIManager.Inst.CreateIndependentUI(UITYPE.WIN_SPOT);

        // WIN_SPOT must finish before the ordered waits begin, but it gives no tick.
        while (!UIManager.Inst.Loaded(UITYPE.WIN_SPOT))
            yield return Yielders.EndOfFrame;

        while (!UIManager.Inst.Loaded(UITYPE.CLASSIC_COMBO))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("");
        
        while (!UIManager.Inst.Loaded(UITYPE.CLASSIC_JUDGEEFFECT))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("");
        
        while (!UIManager.Inst.Loaded(UITYPE.CLASSIC_SCORE))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("");

        while (!UIManager.Inst.Loaded(UITYPE.CLASSIC_KEYNOTEBAR))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("");

        while (!UIManager.Inst.Loaded(UITYPE.CLASSIC_INPUT))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("");

        while (!UIManager.Inst.Loaded(UITYPE.CLASSIC_MUSICINFO))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("");

        while (!UIManager.Inst.Loaded(UITYPE.CLASSIC_FEVERTIME))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("");
        
        while (!UIManager.Inst.Loaded(UITYPE.FEVER_EFFECT))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("");
        
        while (!UIManager.Inst.Loaded(UITYPE.INGAME_SHORTCUT))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("");

        while (!UIManager.Inst.Loaded(UITYPE.SPOTLIGHT))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("");

        while (!UIManager.Inst.Loaded(UITYPE.SHORTCHAT_WINDOW))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("");

        // If the master changes while waiting, this client becomes master, clears m_isNextMaster
        // so the switch happens once, and resends its seed.
        var Net = FindObjectOfType<NetScenario_Ingame>();
        Net.SendSeed();
        while (!Net.RecvSeed)
        {
            yield return Yielders.EndOfFrame;
            if (m_isNextMaster)
            {
                Net.Master(true);
                m_isNextMaster = false;

                Net.SendSeed(); // 나와 방장의 시드가 다를수가 있다. 방장이 재선출이 됐으니 방장 시드를 다시 받아야함 
            }
        }
        EventHub.Inst.OnNextMaster_Ingame -= HandleOnNextMaster_Ingame;
        UIManager.Inst.IncreaseProgress("");

        // 그리고 매니저 셋팅
        m_Manager = new GameObject("TitleClassic_Manager");
        // Tracked in m_LoadObj together with the camera created below.
        m_LoadObj.Add(m_Manager);

        var temp = m_Manager.AddComponent<Ingamemanager_TitleClassic>();
        UIManager.Inst.IncreaseProgress("");

        // If the cast gives null, only a debug line is written and the manager keeps no camera
        // controller; the object is still added to m_LoadObj.
        GameObject CameraObj = Instantiate(Resources.Load("Camera/CameraAni_Classic")) as GameObject;
        if (CameraObj == null)
            DEBUG.Log("카메라 컨트롤 없음");
        else
            temp.SetCameraCtrl(CameraObj.GetComponent<CameraCtrl_Classic>());
        m_LoadObj.Add(CameraObj);
        UIManager.Inst.IncreaseProgress("");

        // The network scenario is handed over last, then the coroutine waits for the manager's
        // m_NowLoading flag to clear before the final tick.
        temp.SetNetScenario(Net);

        while (temp.m_NowLoading)
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("");

        yield return new WaitForSeconds(0.5f);
        LoadingComplete();
    }
}
