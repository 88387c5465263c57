/*
 * Plays the opening intro tween and sound, then the team-colored "Dance Time" pop-up.
 * StartDanceTime reads the winner from the SMTB_Score passed to SetScore, so SetScore must be
 * called first. Start and EndDanceTime hide the pop-up by scaling it to zero.
 */
using UnityEngine;

public class SMTB_Intro : MonoBehaviour {
	public UITweener m_IntroTween;
    public UISprite DanceTimeSprite;
    public TweenScale DanceTimeScale;
	SMTB_Score m_score;

	void Start() {
        DanceTimeSprite.transform.localScale = Vector3.zero;
	}

	public void SetScore(SMTB_Score score) {
		m_score = score;
	}

	public void PlayIntro () {
		m_IntroTween.enabled = true;
		PlayIntroSound();
	}

	void PlayIntroSound() {
		SoundManager.Inst.PlaySE (eSoundEffect.SE_SMTB_Intro);
	}

	public void HideIntro() {
		m_IntroTween.gameObject.SetActive (false);
	}

	void SetWinnerTeam(TEAM winner) {
		switch(winner) {
			case TEAM.TEAM_A: DanceTimeSprite.spriteName = "Dance_Time_red"; break;
			case TEAM.TEAM_B: DanceTimeSprite.spriteName = "Dance_Time_blue"; break;
			case TEAM.TEAM_C: DanceTimeSprite.spriteName = "Dance_Time_green"; break;
		}
	}

    public void SetDanceTimeScaleDuration(float beatTime)
    {
        DanceTimeScale.duration = beatTime;
    }

    public void StartDanceTime() {
		SetWinnerTeam (m_score.GetWinnerTeam ());
        // The scale rises from 0 to an overshoot of 1.5 at 80% of the duration set by
        // SetDanceTimeScaleDuration, then settles at 1.
        DanceTimeScale.animationCurve = new AnimationCurve(
        new Keyframe(0, 0, 0, 0),
        new Keyframe(0.8f, 1.5f, 5, -5),
        new Keyframe(1, 1, 0, 0));
        DanceTimeScale.ResetToBeginning();
        DanceTimeScale.enabled = true;
    }

    public void EndDanceTime()
    {
        DanceTimeSprite.transform.localScale = Vector3.zero;
    }
}
