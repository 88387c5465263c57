/*
 * Shows the per-round result banner (a draw judge, or a team-colored win judge with the beat
 * count) over a team-colored audience strip, then the final winner outro. Play is driven by the
 * win-team event, shows a banner and schedules Hide after m_Duration + m_MaxTime. Hide and
 * PlayOutro reverse whichever banner m_isDraw says is up. Once PlayOutro has run, m_playOutro
 * blocks every later Play.
 */
using UnityEngine;

public class SMTB_Audience : MonoBehaviour {
	public TweenPosition	m_AudienceTween;
	public UISprite			m_AudienceSprite;

	public TweenPosition	m_DrawTween;
	public UISprite			m_DrawJudgeSprite;
	public UILabel			m_DrawAddBeat;

	public UISprite			m_WinJudgeSprite;
	public TweenPosition	m_WinJudgeTween;
	public UILabel			m_WinAddBeat;

	public TweenPosition	m_WinnerTeamTween;
	public UISprite			m_WinnerTeamSprite;

	private float m_MaxTime;
	private float m_Duration;
	/// <summary>
	/// True while a delayed Hide is scheduled, so it can be cancelled before a new banner or the
	/// outro is shown.
	/// </summary>
	bool m_isInvoke = false;
	bool m_isDraw = false;
	bool m_playOutro = false;

	void Start() {
		m_DrawTween.method = UITweener.Method.BounceIn;
		m_AudienceTween.ResetToBeginning();
		m_DrawJudgeSprite.alpha = 0;
		m_DrawTween.enabled = false;
		SetPlayTime(0.5f);
		m_DrawAddBeat.text = string.Empty;
		m_WinAddBeat.text = string.Empty;

		EventHub.Inst.OnRecvWinTeam_SMTB += Play;

		switch (Helper.CurrentGameMode) {
			case GAMEMODE.SHOWMETHEBEAT_BUBBLE:
			case GAMEMODE.ROTATION_SMTB_BUBBLE:
				// In bubble modes this panel sits at depth 2, above the score panel that
				// SMTB_Score puts at depth 1.
				GetComponent<UIPanel>().depth = 2;
				break;
		}

		m_WinnerTeamTween.ResetToBeginning();
		m_WinnerTeamSprite.alpha = 0;
		// This runs after SetPlayTime, so the audience tween ends up with the bounce settings and
		// a 0.5 s duration.
		SetBouncePosition();
	}

	void OnDestroy() {
		EventHub.Inst.OnRecvWinTeam_SMTB -= Play;
	}

	public void PlayOutro(TEAM _team) {
		SoundManager.Inst.PlaySE (eSoundEffect.SE_SMTB_Win);
		SoundManager.Inst.PlaySE (eSoundEffect.SE_SMTB_Roll);
		// A pending Hide would reverse the banner a second time, so it is cancelled and the banner
		// is reversed here instead.
		if (m_isInvoke) {
			CancelInvoke("Hide");
			m_isInvoke = false;
			if (m_isDraw) {
				m_DrawTween.PlayReverse();
			}
			else {
				m_WinJudgeTween.PlayReverse();
			}
		}
		m_playOutro= true;
		switch(_team) {
			case TEAM.TEAM_A: m_WinnerTeamSprite.spriteName = "smtb_result_red"; m_AudienceSprite.spriteName = "smtb_audience_red"; break;
			case TEAM.TEAM_B: m_WinnerTeamSprite.spriteName = "smtb_result_blue"; m_AudienceSprite.spriteName = "smtb_audience_blue"; break;
			case TEAM.TEAM_C: m_WinnerTeamSprite.spriteName = "smtb_result_green"; m_AudienceSprite.spriteName = "smtb_audience_green"; break;
		}
		m_WinnerTeamTween.PlayForward();
		// The bounce settings must be applied before PlayForward, so the strip ping-pongs between
		// y -249 and -269 every 0.5 s instead of sliding in.
		SetBouncePosition();
		m_AudienceTween.PlayForward();
		m_WinnerTeamSprite.alpha = 1;
	}

	void SetBouncePosition() {
		m_AudienceTween.@from = new Vector3(0, -249, 0);
		m_AudienceTween.to = new Vector3(0, -269, 0);
		m_AudienceTween.style = UITweener.Style.PingPong;
		m_AudienceTween.duration = 0.5f;
	}

	void SetUpDownPosition() {
		m_AudienceTween.@from = new Vector3(0, -574, 0);
		m_AudienceTween.to = new Vector3(0, -249, 0);
		m_AudienceTween.style = UITweener.Style.Once;
		m_AudienceTween.duration = 0.2f;

	}

	public void SetPlayTime(float _time) {
		m_AudienceTween.duration = _time;
		m_DrawTween.duration = _time;
		m_WinJudgeTween.duration = _time;
		m_Duration = _time;
	}

	public void SetMaxTime(float _time) {
		m_MaxTime = _time;
	}

	public void Play(TEAM _team, int _beat) {

		// After the outro starts, later round results are ignored so the winner display stays up.
		if (m_playOutro) {
			return;
		}

		if (m_isInvoke)
		{
			CancelInvoke("Hide");
			m_isInvoke = false;
		}

		switch (_team) {
			case TEAM.NONE2:		Draw(_beat);			break;
			default:				Win(_team, _beat);		break;
		}

		m_isInvoke = true;
		// Example: with SetPlayTime(0.5f) and SetMaxTime(1f), the banner hides 1.5 s after it
		// appeared; a new Play before then cancels the timer and starts it again.
		Invoke("Hide", m_Duration + m_MaxTime);
	}

	void Draw(int _beat) {
		SoundManager.Inst.PlaySE (eSoundEffect.SE_SMTB_Roll);
		m_DrawJudgeSprite.alpha = 1;
		m_DrawTween.PlayForward();
		m_DrawAddBeat.text = _beat.ToString ();
		m_isDraw = true;
	}

	void Win(TEAM _team, int _beat) {
		switch (_team) {
			case TEAM.TEAM_A: m_AudienceSprite.spriteName = "smtb_audience_red";	m_WinJudgeSprite.spriteName = "smtb_judge_red";			break;	
			case TEAM.TEAM_B: m_AudienceSprite.spriteName = "smtb_audience_blue";	m_WinJudgeSprite.spriteName = "smtb_judge_blue";		break;	
			case TEAM.TEAM_C: m_AudienceSprite.spriteName = "smtb_audience_green";	m_WinJudgeSprite.spriteName = "smtb_judge_green";		break;	
		}
		m_AudienceTween.PlayForward();
		m_WinJudgeTween.PlayForward();
		m_WinAddBeat.text = _beat.ToString ();
		m_isDraw = false;
		SoundManager.Inst.PlaySE (eSoundEffect.SE_SMTB_Win);
	}

	public void Hide() {

		if (m_isInvoke)
		{
			CancelInvoke("Hide");
			m_isInvoke = false;
		}

		// m_isDraw is set by Draw or Win, so this reverses the banner that was actually shown.
		if (m_isDraw) {
			m_DrawTween.PlayReverse();
		}
		else {
			m_WinJudgeTween.PlayReverse();
		}
		m_AudienceTween.PlayReverse();
	}

	public void Audience(bool _isActive, string _name) {
		if (_isActive) {
			m_AudienceSprite.spriteName = _name;
			m_AudienceTween.ResetToBeginning();
			m_AudienceTween.PlayForward();
		}
		else {
			// With the slide-in settings, reversing moves the strip from y -249 down to -574 in
			// 0.2 s.
			SetUpDownPosition();
			m_AudienceTween.PlayReverse();
		}
	}

}
