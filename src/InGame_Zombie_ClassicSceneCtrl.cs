/*
 * Loads a zombie classic scene as a coroutine. It optionally reloads the stage and loads the
 * classic UI set, with win effects chosen by game mode. It then adds the zombie in-game UI and,
 * optionally, a SOLO_RANK panel, and runs a seed exchange with the master. Last it creates an
 * IngameManager_Zombie with a camera and the network scenario. Eighteen ticks are given on every
 * path that completes, and LoadingComplete follows the manager's loading flag and a half-second
 * pause.
 */
using System.Collections;
using UnityEngine;

public class InGame_Zombie_ClassicSceneCtrl : InGame_ClassicSceneCtrl
{
    protected override IEnumerator SceneProgress()
    {
        // Eighteen matches the IncreaseProgress calls; the tick after the optional SOLO_RANK load
        // fires either way, so the total does not change.
        m_loadingObjectCount = 18;
        UIManager.Inst.SetProgressCount(m_loadingObjectCount);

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

        this.LoadUI(PlayerInfo.Inst.WowParticle);
        while (!UIManager.Inst.Loaded(PlayerInfo.Inst.WowParticle))
            yield return Yielders.EndOfFrame;

        // All requests go out first; the waits below then take them one type at a time, giving one
        // tick each in this fixed order.
        this.LoadUI(UITYPE.CLASSIC_COMBO);
        this.LoadUI(UITYPE.CLASSIC_JUDGEEFFECT);

        this.LoadUI(UITYPE.CLASSIC_KEYNOTEBAR);
        this.LoadUI(UITYPE.CLASSIC_INPUT);
        this.LoadUI(UITYPE.CLASSIC_MUSICINFO);
        this.LoadUI(UITYPE.CLASSIC_FEVERTIME);
        this.LoadUI(UITYPE.FEVER_EFFECT);
        this.LoadUI(UITYPE.INGAME_SHORTCUT);
        UIManager.Inst.CreateIndependentUI(UITYPE.SPOTLIGHT);

        this.LoadUI(UITYPE.SHORTCHAT_WINDOW);

        // Only CHALLENGE_CLASSIC also loads the win particle, and it waits on WIN_SPOT alone.
        // TITLE_CLASSIC gets WIN_SPOT only, and any other mode gets neither. None of these waits
        // gives a tick.
        if (gameMode == GAMEMODE.CHALLENGE_CLASSIC)
        {
            this.LoadUI(PlayerInfo.Inst.WinParticle);
            UIManager.Inst.CreateIndependentUI(UITYPE.WIN_SPOT);
            while (!UIManager.Inst.Loaded(UITYPE.WIN_SPOT))
                yield return Yielders.EndOfFrame;
        }

        else if (gameMode == GAMEMODE.TITLE_CLASSIC)
        {
            UIManager.Inst.CreateIndependentUI(UITYPE.WIN_SPOT);

            while (!UIManager.Inst.Loaded(UITYPE.WIN_SPOT))
                yield return Yielders.EndOfFrame;
        }

        while (!UIManager.Inst.Loaded(UITYPE.CLASSIC_COMBO))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("");

        while (!UIManager.Inst.Loaded(UITYPE.CLASSIC_JUDGEEFFECT))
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
        // The exit entry of the in-game shortcut is turned off for this mode as soon as it is
        // loaded.
        UIManager.Inst.UIObj(UITYPE.INGAME_SHORTCUT).GetComponent<Ingame_Shortcut>().SetActive_Exit(false);
        UIManager.Inst.IncreaseProgress("");

        while (!UIManager.Inst.Loaded(UITYPE.SPOTLIGHT))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("");

        while (!UIManager.Inst.Loaded(UITYPE.SHORTCHAT_WINDOW))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("");

        // ZOMBIE_INGAME_UI is requested only after all earlier UI has finished, so it loads on its
        // own.
        this.LoadUI(UITYPE.ZOMBIE_INGAME_UI);

        while (!UIManager.Inst.Loaded(UITYPE.ZOMBIE_INGAME_UI))
            yield return Yielders.EndOfFrame;
        UIManager.Inst.IncreaseProgress("");

        // SOLO_RANK is loaded only when the ShadowPlayer preference is exactly 1; a missing key
        // reads as 0 and skips it.
        if (PlayerPrefs.GetInt("ShadowPlayer") == 1)
        {
            this.LoadUI(UITYPE.SOLO_RANK);
            while (!UIManager.Inst.Loaded(UITYPE.SOLO_RANK))
                yield return Yielders.EndOfFrame;
        }

        UIManager.Inst.IncreaseProgress("");

        // If the master changes while waiting, this client becomes master and clears
        // m_isNextMaster so the switch happens once.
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
        m_Manager = new GameObject("Classic_Manager");
        // Tracked in m_LoadObj together with the camera created below.
        m_LoadObj.Add(m_Manager);

        var temp = m_Manager.AddComponent<IngameManager_Zombie>();
        UIManager.Inst.IncreaseProgress("");

        // If the cast gives null, only a debug line is written and the manager keeps no camera
        // controller; the object is still added to m_LoadObj.
        GameObject CameraObj = Instantiate(Resources.Load("Camera/CameraAni_Zombie_Classic")) as GameObject;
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
