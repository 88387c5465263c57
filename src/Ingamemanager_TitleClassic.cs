/*
 * Adds the title match flow to the classic rhythm game manager. The loading coroutine waits for
 * sound, stage, network and dance data in turn. It then opens the title match window, waits for
 * the title ID, hands over StartGame as the start callback, checks latency and starts the spin. At
 * the end of play, voting runs before the end packet is sent, and combo scoring uses its own
 * formula.
 */
using UnityEngine;
using System.Collections;

public class Ingamemanager_TitleClassic : InGameManager_Classic
{
    protected override IEnumerator LoadingCheck()
    {
        //사운드 로딩 끝내기
        while (SoundManager.Inst.isLoading == true)
            yield return null;

        //스테이지 데이터 로드
        while (bcy.Loading == true)
            yield return null;

        // 네트워크 스크립트
        while (m_Net == null)
            yield return null;

        //댄스데이터 로드
        while (bcy.Loading_Dance == true)
            yield return null;

        //게임시작 준비 여부 받아오기
        while (SoundManager.Inst.IsReadyToPlay() == false)
            yield return null;

        //매치씬 생성
        SceneManager.Inst.CreateUI_AddScene(UITYPE.TITLEMATCH_WINDOW);

        //매치씬 생성 여부
        while (UIManager.Inst.Loaded(UITYPE.TITLEMATCH_WINDOW) == false)
            yield return null;

        // 매칩씬 받아오기
        Ingame_TitleModeManager match = UIManager.Inst.UIObj(UITYPE.TITLEMATCH_WINDOW).GetComponent<Ingame_TitleModeManager>();

        //타이틀 불러오기
        match.GetTitleID();

        // The spin can't start until the title ID has arrived, because the spin and the title
        // label both read it.
        while (match.m_isGetTitle == false)
        {
            yield return null;
        }

        // StartGame is handed over as the callback and runs only after the spin stops.
        match.Match(new EventDelegate(StartGame));

        // 레이턴시 검사
        m_Net.Ping();
        // A latency measured over 1 second disconnects the player and ends loading without
        // starting the spin.
        while (m_latency == null)
            yield return null;

        // 내 타임을 맞춰본다.
        if (TimeManager.CorrectPlayTime(m_latency, 0) > 1f)
        {
            //타임 오버됐으면 튕기기
            EventHub.NetConnect(false);
            yield break;
        }

        // 타임 매니저 상태 받아오면 진행
        while (TimeManager.Compare(m_latency) == true)
            yield return null;

        // Removals queued during loading are applied before the spin starts.
        bcy.ImplementRemoveUser();

        match.SpinStart();
        m_NowLoading = false;
    }

    // 끝
    public override void EndGame()
    {
        // Ending play opens voting first, and the end packet is only sent when the ceremony calls
        // back.
        RemoveIngameUI();
        Ingame_TitleModeManager match = UIManager.Inst.UIObj(UITYPE.TITLEMATCH_WINDOW).GetComponent<Ingame_TitleModeManager>();
        match.StartVote(new EventDelegate(SendEndPacket));
    }
    // 시작
    public override void StartGame()
    {
        base.StartGame();
    }

    // 결과 받았음.
    IEnumerator Quit()
    {
        // Waits for the result UI to load and become active, and for the score result to arrive,
        // before filling it in and moving to the next scene.
        UIManager.Inst.CreateUI(UITYPE.GAMERESULT);
        while (UIManager.Inst.Loaded(UITYPE.GAMERESULT) == false)
        {
            yield return Yielders.EndOfFrame;
        }

        GameResult temp = UIManager.Inst.UIObj(UITYPE.GAMERESULT).GetComponent<GameResult>();
        temp.SetMode(GAMEMODE.TITLE_CLASSIC);

        while (temp.IsActive == false)
        {
            yield return Yielders.EndOfFrame;
        }
        while (m_ScoreMgr.m_isRecvResult == false)
        {
            yield return Yielders.EndOfFrame;
        }
        temp.Setting(m_ScoreMgr.m_Result, m_Wow, m_Cool, m_Normal, m_Bad, m_Miss, m_MaxCombo);
        GotoNextScene();
    }

    // 오버라이드
    protected override void AddCombo()
    {
        m_Combo++;

        if (m_Combo > m_MaxCombo)
        {
            m_MaxCombo = m_Combo;
        }

        // Combo 1 adds 0. Combo 11 adds 2000*10/61, close to 328, and the amount approaches 2000
        // as the combo grows.
        PlayerScore += (2000 * (m_Combo - 1)) / (m_Combo + 50);

        EventHub.InputSuccess(m_Combo);
    }
}
