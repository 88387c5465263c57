/*
 * Unity component that subscribes to score, quit and reconnect events on Awake and unsubscribes on
 * OnDestroy. A derived class can override the empty score handler and pass results to
 * SetScoreBoard. SetScoreBoard updates the rank board and, in challenge mode with a nonzero
 * mission, plays a throttled ment. Quit or reconnect destroys the object.
 */
using UnityEngine;

public class ShadowPlayer : MonoBehaviour
{
    // 자기자신 역시 이 클래스를 받는다.
    protected uint	m_Mission = 0;
    public int Slot;
    protected SoloRank m_SoloRank = null;
    protected PlayData bim = null;

	private float MentTime = 0;
	private bool m_IsChallengeMode = false;

    void Awake() {
        EventHub.Inst.OnReqShadowPlayerScore += this.ShadowPlayerScore;
        EventHub.Inst.OnRecvIngameQuit += this.IngameQuit;
        EventHub.Inst.OnReconnect += this.IngameQuit;
    }

    void OnDestroy() {
        EventHub.Inst.OnReqShadowPlayerScore -= this.ShadowPlayerScore;
        EventHub.Inst.OnRecvIngameQuit -= this.IngameQuit;
        EventHub.Inst.OnReconnect -= this.IngameQuit;

        // Clears both flags whenever the object goes away, including through IngameQuit.
        PlayerPrefs.SetInt("SingleGame", 0);
        PlayerPrefs.SetInt("ShadowPlayer", 0);
    }

	public void SetChallengeMode(bool _isChallengeMode) {
		m_IsChallengeMode = _isChallengeMode;
	}

    // 서버로 부터 자신의 눈앞에 있는 사람의 점수를 받는다.
    protected virtual void ShadowPlayerScore(uint _mission, uint _score)
	{	}

    // 내가 누구냐? char를 어떻게 만드냐?
    public FigureChar GetFigureChar() {
        return this.bim.Costume;
    }

    // 수신된 점수값으로 score 보드를 갱신한다.
	protected void SetScoreBoard(int _score, uint _mission)
	{
		// Looks up the SoloRank once and caches it; if none exists, it logs and stops before any
		// ment logic.
		if( null == m_SoloRank )
		{
			m_SoloRank = GameObject.FindObjectOfType<SoloRank>();
			if( null == m_SoloRank ) { DEBUG.Log("SoloRank 없음"); return; }
		}

		// 수신된 점수값으로 score 보드를 갱신한다.
		m_SoloRank.SetScore(_score);

		if (!m_IsChallengeMode) return;

		if (_mission == 0) return;

		DjMent(_score);
	}

	private void DjMent(int _score) {
		float time = Time.realtimeSinceStartup;
		// Uses real time, so the pause ignores time scale. For example, with a ment at 10s, a call
		// at 15s is skipped and one at 17.5s plays. MentTime starts at 0, so calls in the first 7
		// seconds are skipped too.
		if (time - MentTime < 7) return;
		MentTime = time;

		// A zero or positive score plays ScoreLow, and a negative one plays ScoreHigh.
		if (_score >= 0) {
		    DailyChallengeManager.Inst.Ment(MentType.ScoreLow, 0f);
		}
		else {
			DailyChallengeManager.Inst.Ment(MentType.ScoreHigh, 0f);
		}
	}

    // 붙어 있을 필요가 없어졌다. 자신이 날아간다.
    private void IngameQuit()
	{
		GameObject.Destroy(this.gameObject);
	}
}
