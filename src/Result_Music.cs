/*
 * Shows the current track's title and singer and steps the difficulty sprite up to the track's
 * level. Start reads the music ID from PlayerPrefs by mode type and hides the whole object in quiz
 * mode.
 */
using UnityEngine;

public class Result_Music : MonoBehaviour
{
	private MoveLabel m_Title;
	private UISprite m_Difficulty;

	private int m_Level;
	private int m_Temp;

	void Awake () {
		Transform m_TR = transform;
		m_Title = m_TR.FindChild("Title").GetComponent<MoveLabel>();
		m_Difficulty = m_TR.FindChild("Difficulty").GetComponent<UISprite>();
	}
	
	void Start ()
	{
		GAMEMODE _mode = SceneManager.GameMode;
		int index = 0;
		switch (CustomFunction.GetModeType(_mode))
		{
		case GAMEMODE_TYPE.CLASSIC:
			index = PlayerPrefs.GetInt("MusicID");
			break;
		case GAMEMODE_TYPE.BUBBLE:
			index = PlayerPrefs.GetInt("MusicID_Bubble");
			break;
		case GAMEMODE_TYPE.QUIZ:
			gameObject.SetActive(false);
			return;
		// Unknown mode types fall back to the classic music ID.
		default:
			DEBUG.Log("해당하는 모드가 없습니다.(클래식/버블)");
			index = PlayerPrefs.GetInt("MusicID");
			break;
		}
		MusicInfo info = SoundManager.MusicInfoTable.GetMusicInfo(index, _mode);
		m_Title.text = string.Format("{0} - {1}", info.Title, info.Singer);
		m_Level = info.Level;
		m_Temp = 0;
		LevelDisplay();
	}

	/// <summary>
	/// Each call moves the shown level up by one and schedules itself 0.2 s later until m_Temp
	/// equals m_Level, so level 3 shows sprites 1, 2 and 3 over 0.4 s.
	/// </summary>
	void LevelDisplay()
	{
		m_Temp++;
		m_Difficulty.spriteName = ResourcesFileDefine.Ingame_Result.GetMusicLevelString(m_Temp);

		if (m_Temp != m_Level)
		{
			Invoke("LevelDisplay", 0.2f);
		}
	}
}
