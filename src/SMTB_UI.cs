/*
 * Forwards game phases to the audience, board, score and intro views. The intro is shown and then
 * hidden, the board appears shortly after, dance time toggles the board, and the winner call
 * builds the final results screen.
 */
using UnityEngine;

public class SMTB_UI : MonoBehaviour
{
	public SMTB_Audience	m_Audience;
	public SMTB_Board		m_Board;
	public SMTB_Score 		m_Score;
	public SMTB_Intro 		m_Intro;

	public void Intro()
	{
		m_Intro.PlayIntro();
		m_Audience.Audience(true, "smtb_audience_rgb");
	}

	public void IntroHide()
	{
		m_Intro.HideIntro();
		m_Audience.Audience(false, string.Empty);
		// Invoke looks BoardEnable up by name, so renaming that method would stop the board from
		// appearing half a second after the intro hides.
		Invoke("BoardEnable", 0.5f);
	}

	void BoardEnable()
	{
		m_Board.gameObject.SetActive(true);
	}

	public void SetPlayTime(float _time)
	{
		m_Audience.SetPlayTime(_time);
	}

	public void SetMaxTime(float _time)
	{
		m_Audience.SetMaxTime(_time);
	}

	public void SetDanceTimeScaleDuration(float beatTime)
	{
		m_Intro.SetDanceTimeScaleDuration(beatTime);
	}

	public void Init(UserInfo[] _user)
	{
		m_Score.Init(_user);
		// The intro receives the score view only after the score view has been initialised with
		// the users.
		m_Intro.SetScore(m_Score);
	}

	public void TotalWinner(TEAM _team)
	{
		m_Audience.PlayOutro(_team);
		m_Score.gameObject.SetActive(false);

		m_Board.gameObject.SetActive(true);
		// The board is placed at a fixed spot for results, while the score panel and any
		// music-info or shortcut UI are hidden.
		m_Board.transform.localPosition = new Vector3(-100, 300, 0);

		m_Audience.gameObject.SetActive(true);

		m_Intro.EndDanceTime();

		GameObject MusicInfo = UIManager.Inst.UIObj(UITYPE.CLASSIC_MUSICINFO);
		if(MusicInfo != null)
			MusicInfo.SetActive(false);

		GameObject Skip = UIManager.Inst.UIObj(UITYPE.INGAME_SHORTCUT);
		if(Skip != null)
			Skip.SetActive(false);

		SoundManager.Inst.PlaySE(eSoundEffect.SE_SMTB_End);
		// Shows the leading team's beat count on the board that was enabled above.
		m_Board.SetBeat(m_Score.TopTeamBeat());
	}

	public void StartDanceTime()
	{
		m_Intro.StartDanceTime();
		m_Board.SetActive(false);
	}

	public void EndDanceTime()
	{
		m_Intro.EndDanceTime();
		m_Board.SetActive(true);
	}
}
