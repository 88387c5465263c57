using UnityEngine;

/// <summary>
/// The daily challenge's versus intro and result: the ranked match screen with the player on the
/// left and the challenge DJ on the right, without ladder ranks or scores. When the intro ends the
/// challenge UI (music info, score, solo rank) comes back; a run that scored nothing is shown as
/// invalid and the player returns to the lobby.
/// </summary>
public class DailyChallengeResult : RankingMatchResult
{
	public void Init_Challenge(CharManager_Bubble charManager, ScoreManager_Classic scoreManager, CameraCtrl_Base cameraCtrl)
	{
		InitChallenge(charManager, scoreManager, cameraCtrl);
	}

	public void Init_Challenge(CharManager_Classic charManager, ScoreManager_Classic scoreManager, CameraCtrl_Base cameraCtrl)
	{
		InitChallenge(charManager, scoreManager, cameraCtrl);
	}

	private void InitChallenge(CharManager_Ingame charManager, ScoreManager_Classic scoreManager, CameraCtrl_Base cameraCtrl)
	{
		m_charManager = charManager;
		m_scoreManager = scoreManager;
		m_cameraCtrl = cameraCtrl;

		UserInfo[] userInfo = m_charManager.GetUserInfo();
		uint myUID = PlayerInfo.Inst.m_UID;
		m_charManager.HideAcc(1, true);

		SetMatchingResult();
		for (int i = 0; i < userInfo.Length; i++)
		{
			bool isMine = userInfo[i].m_UID == myUID;
			if (isMine)
				EventHub.SetOwnSlotNumber(userInfo[i].m_SlotNum);
			else
				EventHub.SetEnemySlotNumber(userInfo[i].m_SlotNum);

			SetChallenger(!isMine, userInfo[i].NickName, userInfo[i].Gender);
		}

		m_backendUI = GameObject.Instantiate(Resources.Load("Prefab/Backend UI")) as GameObject;
		StageLoader.Inst.SetLayer(LayerMask.NameToLayer("HIDEMASK"));

		m_musicInfo = UIManager.Inst.UIObj(UITYPE.CLASSIC_MUSICINFO).GetComponent<MusicInfo_Classic>();
		m_musicInfo.SetVisible(false);
		m_scoreManager.SetVisible(false);

		// Hidden during the intro; shown again with the rest of the challenge UI when the game starts.
		GameObject soloRank = UIManager.Inst.UIObj(UITYPE.SOLO_RANK);
		m_Solo = soloRank != null ? soloRank.GetComponent<SoloRank>() : null;
		if (m_Solo != null)
			m_Solo.UIHide(true);

		m_RankingMode = false;
	}

	/// <summary>
	/// Name and gender only: a challenge has no ladder grade or score to show.
	/// </summary>
	private void SetChallenger(bool isRight, string name, GENDER gender)
	{
		string genderSprite = gender == GENDER.FEMALE ? "ranking_tag_female" : "ranking_tag_male";
		if (isRight)
		{
			RightNameLabel.text = name;
			RightGenderSprite.spriteName = genderSprite;
		}
		else
		{
			LeftNameLabel.text = name;
			LeftGenderSprite.spriteName = genderSprite;
		}
	}

	/// <summary>
	/// The run scored nothing: no win or lose is shown. The intro is closed, the stage restored, and
	/// after the notice the player goes back to the lobby.
	/// </summary>
	public void Invalidity()
	{
		CancelInvoke();

		EventHub.HideNameTag(false);
		if (m_backendUI != null)
			m_backendUI.SetActive(false);
		StageLoader.Inst.SetLayer(LayerMask.NameToLayer("Default"));

		m_mainPanel.alpha = 0.0f;
		if (m_musicInfo != null)
			m_musicInfo.SetVisible(false);
		if (m_scoreManager != null)
			m_scoreManager.SetVisible(false);

		SoundManager.Inst.StopBGM();
		UIManager.Inst.Popup_OK(TextEnum.DailyChallenge_Error01, ReturnToLobby);
	}

	private void ReturnToLobby()
	{
		NetScenario_EnterRoom enterRoom = gameObject.AddComponent<NetScenario_EnterRoom>();
		enterRoom.SetRoom(0, string.Empty, ENTER_TYPE.PLAYER, false, true, GAMEMODE.NONE);
		enterRoom.SuccessCallback += GoToLobby;
	}

	private void GoToLobby()
	{
		SceneManager.Inst.LoadScene(SCENE.LOBBY, false, false);
		StageLoader.Inst.DestroyStage();
		UIManager.Inst.Remove(UITYPE.DAILY_CHALLENGE_RESULT);
	}
}
