/*
 * Loads the SMTB classic mode. After the optional stage reload, it requests the classic UI set and
 * waits for each piece, then exchanges a seed with the network scenario. Next it builds a game
 * object holding IngameManager_SMTBClassic, gives it a camera control and the network scenario,
 * and waits for the manager to finish loading. The master-change handler is active only during the
 * seed exchange; a handover there makes this client master and resend its seed. A half-second
 * pause comes before LoadingComplete.
 */
using System.Collections;
using UnityEngine;
public class InGame_SMTB_ClassicSceneCtrl : InGame_ClassicSceneCtrl
{
    protected override IEnumerator SceneProgress()
    {
        m_loadingObjectCount = 17;
        UIManager.Inst.SetProgressCount(m_loadingObjectCount);

        EventHub.Inst.OnNextMaster_Ingame += HandleOnNextMaster_Ingame;

        MailAlert.Inst.HideAlert();
        UIManager.Inst.IncreaseProgress();

        //--------------------------------------------------------------------------------------------
        // ※ 올 클리어 판단은 백그라운드에서 인게임 넘어감에 체크해줘야한다
        //    (Finish 함수로 넘어가면 클라이언트 게임 종료도 함께 처리되기 때문)

        if (PlayerInfo.Inst.m_OnBackground)
        {
            StageLoader.Inst.LoadStage(PlayerPrefs.GetInt("StageID"));
            while (!StageLoader.Inst.m_isDone)
            {
                yield return Yielders.EndOfFrame;
            }
        }
        UIManager.Inst.IncreaseProgress();
        //---------------------------------------------------------------------------------------------

        GAMEMODE gameMode = SceneManager.GameMode;

        LoadUI(PlayerInfo.Inst.WowParticle);
        while (!UIManager.Inst.Loaded(PlayerInfo.Inst.WowParticle))
        {
            yield return Yielders.EndOfFrame;
        }

        // The judge effect is awaited on its own right after the wow particle, and neither wait
        // advances the progress bar.
        LoadUI(UITYPE.JUDGEEFFECT_SMTBClassic);
        while (!UIManager.Inst.Loaded(UITYPE.JUDGEEFFECT_SMTBClassic))
        {
            yield return Yielders.EndOfFrame;
        }

        LoadUI(UITYPE.CLASSIC_COMBO);
        LoadUI(UITYPE.CLASSIC_JUDGEEFFECT);

        LoadUI(UITYPE.SMTB_UI);
        LoadUI(UITYPE.CLASSIC_KEYNOTEBAR);
        LoadUI(UITYPE.CLASSIC_INPUT);

        LoadUI(UITYPE.CLASSIC_MUSICINFO);
        LoadUI(UITYPE.FEVER_EFFECT);
        LoadUI(UITYPE.INGAME_SHORTCUT);

        // SPOTLIGHT_TS and WIN_SPOT are made with CreateIndependentUI instead of LoadUI, but both
        // are still awaited through Loaded.
        UIManager.Inst.CreateIndependentUI(UITYPE.SPOTLIGHT_TS);
        LoadUI(UITYPE.SHORTCHAT_WINDOW);

        UIManager.Inst.CreateIndependentUI(UITYPE.WIN_SPOT);

        // WIN_SPOT and the combo UI share one progress step.
        while (!UIManager.Inst.Loaded(UITYPE.WIN_SPOT))
        {
            yield return Yielders.EndOfFrame;
        }

        while (!UIManager.Inst.Loaded(UITYPE.CLASSIC_COMBO))
        {
            yield return Yielders.EndOfFrame;
        }
        UIManager.Inst.IncreaseProgress();

        while (!UIManager.Inst.Loaded(UITYPE.CLASSIC_JUDGEEFFECT))
        {
            yield return Yielders.EndOfFrame;
        }
        // Mission judging is turned off on the classic judge effect as soon as that object exists.
        UIManager.Inst.UIObj(UITYPE.CLASSIC_JUDGEEFFECT).GetComponent<JudgeRnd_Classic>().SkipMissionJudge();
        UIManager.Inst.IncreaseProgress();

        while (!UIManager.Inst.Loaded(UITYPE.SMTB_UI))
        {
            yield return Yielders.EndOfFrame;
        }
        UIManager.Inst.IncreaseProgress();

        while (!UIManager.Inst.Loaded(UITYPE.CLASSIC_KEYNOTEBAR))
        {
            yield return Yielders.EndOfFrame;
        }
        UIManager.Inst.IncreaseProgress();
        while (!UIManager.Inst.Loaded(UITYPE.CLASSIC_INPUT))
        {
            yield return Yielders.EndOfFrame;
        }
        UIManager.Inst.IncreaseProgress();

        while (!UIManager.Inst.Loaded(UITYPE.CLASSIC_MUSICINFO))
        {
            yield return Yielders.EndOfFrame;
        }
        UIManager.Inst.IncreaseProgress();

        while (!UIManager.Inst.Loaded(UITYPE.FEVER_EFFECT))
        {
            yield return Yielders.EndOfFrame;
        }
        UIManager.Inst.IncreaseProgress();

        while (!UIManager.Inst.Loaded(UITYPE.INGAME_SHORTCUT))
        {
            yield return Yielders.EndOfFrame;
        }
        UIManager.Inst.IncreaseProgress();
        
        while (!UIManager.Inst.Loaded(UITYPE.SPOTLIGHT_TS))
        {
            yield return Yielders.EndOfFrame;
        }
        UIManager.Inst.IncreaseProgress();

        while (!UIManager.Inst.Loaded(UITYPE.SHORTCHAT_WINDOW))
        {
            yield return Yielders.EndOfFrame;
        }
        UIManager.Inst.IncreaseProgress();

        NetScenario_Ingame Net = FindObjectOfType<NetScenario_Ingame>();
        Net.SendSeed();

        // While no seed has arrived, a master handover to this client makes it take the master
        // role, clears the flag, and resends the seed.
        while (!Net.RecvSeed)
        {
            yield return Yielders.EndOfFrame;
            if (m_isNextMaster)
            {
                Net.Master(true);
                m_isNextMaster = false;
                Net.SendSeed();
            }
        }

        // No handover after this point is acted on by this controller.
        EventHub.Inst.OnNextMaster_Ingame -= HandleOnNextMaster_Ingame;

        UIManager.Inst.IncreaseProgress();

        // The manager object is put in m_LoadObj along with the camera, which records both among
        // the objects this scene loaded.
        m_Manager = new GameObject("SMTBClassic_Manager");
        m_LoadObj.Add(m_Manager);
        IngameManager_SMTBClassic temp = m_Manager.AddComponent<IngameManager_SMTBClassic>();
        UIManager.Inst.IncreaseProgress();

        GameObject CameraObj = Instantiate(Resources.Load("Camera/CameraAni_SMTB")) as GameObject;
        // If the camera prefab does not load, a log line is written and the manager gets no camera
        // control, but the result is still added to m_LoadObj.
        if (CameraObj == null)
            DEBUG.Log("카메라 컨트롤 없음");
        else
            temp.SetCameraCtrl(CameraObj.GetComponent<CameraCtrl_SMTB>());
        m_LoadObj.Add(CameraObj);

        UIManager.Inst.IncreaseProgress();

        // The network scenario is handed over first, and then m_NowLoading is polled every frame
        // until the manager clears it.
        temp.SetNetScenario(Net);

        while (temp.m_NowLoading)
        {
            yield return Yielders.EndOfFrame;
        }
        UIManager.Inst.IncreaseProgress();

        yield return new WaitForSeconds(0.5f);

        LoadingComplete();
        yield break;
    }
}
