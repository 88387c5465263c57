/*
 * Runs a ranking-match classic round around a result screen. LoadingCheck waits for sound, bcy
 * loading, the network, camera and score manager, and measures latency. It then sets up the
 * RankingMatchResult UI and either ends the match or sends ready and lets the result UI start the
 * game through StartGame. The ranking result event sets m_isInitedMatchingResult, which releases
 * the wait in Quit, while m_isEndedRankingMatch records a forced termination; either flag blocks
 * later ForcedTermination calls.
 */
using UnityEngine;
using System.Collections;

public class InGameManager_RankingMatchClassic : InGameManager_Classic {
    bool m_isInitedMatchingResult;
    bool m_isEndedRankingMatch;

    RankingMatchResult m_RankingMatchResult;

    protected override void Awake() {
        EventHub.Inst.OnSetRankingMatchResult += SetRankingMatchResult;
        base.Awake();
    }

    protected override void OnDestroy() {
        EventHub.Inst.OnSetRankingMatchResult -= SetRankingMatchResult;
        base.OnDestroy();
    }

    /// <summary>
    /// The payload is not read; only its arrival is recorded.
    /// </summary>
    void SetRankingMatchResult(RankingMatchResultInfo[] infoList) {
        m_isInitedMatchingResult = true;
    }

    protected override IEnumerator Quit() {
        EventHub.FeverTime(false);
        SpotlightManager.Inst.OffSpotlightImmediate_WhileShowTime();
        while (!m_isInitedMatchingResult) {
            yield return Yielders.EndOfFrame;
        }

        yield return m_RankingMatchResult.StartCoroutine(m_RankingMatchResult.Result());

        NGUITools.SetActive(UIManager.Inst.UIObj(UITYPE.SOLO_RANK), false);
    }

    protected override IEnumerator LoadingCheck() {
        // 사운드 로드가 끝나기 기다린다
        while (SoundManager.Inst.isLoading) yield return null;
        while (bcy.Loading) yield return null;
        while (m_Net == null) yield return null;

        while (bcy.Loading_Dance) yield return null;
        while (!SoundManager.Inst.IsReadyToPlay()) yield return null;
        while (m_CameraCtrl == null || m_ScoreMgr == null) yield return null;

        m_Net.Ping();
        while (m_latency == null) yield return null;

        // A corrected play time above 1 reports a lost connection and abandons loading without
        // clearing m_NowLoading.
        if (TimeManager.CorrectPlayTime(m_latency) > 1) {
            EventHub.NetConnect(false);
            yield break;
        }

        bcy.ImplementRemoveUser();

        // 배틀 결과 표시
        m_RankingMatchResult = UIManager.Inst.UIObj(UITYPE.RANKING_MATCH_RESULT).GetComponent<RankingMatchResult>();
        m_RankingMatchResult.Init(bcy, m_ScoreMgr, m_CameraCtrl);
        UIManager.Inst.UIObj(UITYPE.SOLO_RANK).GetComponent<SoloRank>().UIHide(true);

        yield return Yielders.GetSecond(0.5f);

        // 무승부이면 소켓이 해소 됨으로 기다려줌
        if (bcy.GetCharInfo().Count == 1) {
            while (!m_isEndedRankingMatch) yield return Yielders.EndOfFrame;
        }

        // True here if termination arrived during any earlier wait; the ForcedTermination call
        // below then returns at once because the flag is already set.
        if (m_isEndedRankingMatch) {
            m_RankingMatchResult.EndVersus(false);
            ForcedTermination();
            m_NowLoading = false;
            yield break;
        }

        // 결과연출의 마지막 텀을 기다린다
        while (TimeManager.Compare(m_latency)) yield return null;

        m_NowLoading = false;
        m_Net.SendReadyToPlay();
        m_RankingMatchResult.SetDisplayTime(6.7f);
        // The round starts from the result UI's callback to StartGame, not from here.
        m_RankingMatchResult.Match(new EventDelegate(StartGame));
    }

    public override void StartGame() {
        SpotlightManager.Inst.StartPosCorrection();
        m_RankingMatchResult.EndVersus(true);
        UIManager.Inst.UIObj(UITYPE.SOLO_RANK).GetComponent<SoloRank>().UIHide(false);

        StartCamera();
        SoundManager.Inst.PlayMusic_Ingame();
        m_PlayStartTime = Time.realtimeSinceStartup;

        m_keystartCoroutine = StartCoroutine(KeyStart());
        m_timelineCoroutine = StartCoroutine(Timeline());
        // EndGame fires after the track's length in seconds, counted from this call.
        Invoke("EndGame", m_NowPlayMusic.Time);

        m_isStartGame = true;
    }

    public override void ForcedTermination() {
        // Keeps the base termination to a single run and skips it once results have arrived.
        if (m_isEndedRankingMatch || m_isInitedMatchingResult) return;

        SpotlightManager.Inst.OffSpotlightImmediate_WhileShowTime();
        m_isEndedRankingMatch = true;
        base.ForcedTermination();
    }
}
