/*
 * Runs the versus screen and result screen of a two-player ranked match. Init fills the left and
 * right slots from the ladder user list and hides in-game UI behind a backdrop prefab and a stage
 * layer; Match shows the panel, then uses Invoke timers to show the versus sprites after one
 * second and start play after m_displayTime. The result event fills m_infoList by UID, which
 * Result reads to decide win, draw or loss and to set sprites, animations, camera and music, then
 * after seven seconds re-enters a room and loads the lobby. Result_Challenge instead takes the
 * outcome as a number and clears the slots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RankingMatchResult : MonoBehaviour
{
	#region Widget
	//1P
	public UISprite LeftRankSprite;
	public UISprite LeftMedalSprite;
	public UISprite LeftGenderSprite;
	public UILabel LeftNameLabel;
	public UILabel LeftScoreLabel;

	//2P
	public UISprite RightRankSprite;
	public UISprite RightMedalSprite;
	public UISprite RightGenderSprite;
	public UILabel RightNameLabel;
	public UILabel RightScoreLabel;

	/// <summary>
	/// VS
	/// </summary>
	public UISprite VShadowSprite;
	public UISprite VSprite;

	/// <summary>
	/// 스피드!
	/// </summary>
	public UISprite SShadowSprite;
	public UISprite SSprite;

	/// <summary>
	/// 승, 무, 패
	/// </summary>
	public UISprite ResultSprite;

	/// <summary>
	/// 경험치
	/// </summary>
	public UISprite GainBackSprite;
	public UILabel GainTextLabel;
	public UILabel GainExpBeatLabel;
	#endregion

	#region Property
	/// <summary>
	/// Panel whose alpha shows or hides the whole screen; Awake starts it at zero.
	/// </summary>
	protected UIPanel m_mainPanel;
	/// <summary>
	/// Backdrop created in Init; it is deactivated when the versus or result ends and destroyed
	/// along with this object.
	/// </summary>
	protected GameObject m_backendUI;
	protected MusicInfo_Classic m_musicInfo;
	protected CharManager_Ingame m_charManager;
	protected ScoreManager_Classic m_scoreManager;
	protected CameraCtrl_Base m_cameraCtrl;
	/// <summary>
	/// Callback passed to Match; StartIngame runs it once and then clears it.
	/// </summary>
	protected EventDelegate m_startIngameDelegate;

	protected SoloRank m_Solo;

	/// <summary>
	/// Result info keyed by UID, filled by SetLadderInfo; Dictionary.Add throws if a UID arrives
	/// twice, for example if the event fires a second time.
	/// </summary>
	protected Dictionary<uint, RankingMatchResultInfo> m_infoList = new Dictionary<uint, RankingMatchResultInfo>();

	/// <summary>
	/// Seconds from Match to StartIngame and NormalFacial; SetDisplayTime must be called before
	/// Match to take effect.
	/// </summary>
	protected float m_displayTime = 6.0f;
	/// <summary>
	/// Both Init overloads set this true; when it stays false, StartIngame also restores the
	/// challenge UI.
	/// </summary>
	protected bool m_RankingMode;
	#endregion

	#region MonoBehaviour
	protected virtual void Awake()
	{
		m_mainPanel = GetComponent<UIPanel>();
		m_mainPanel.alpha = 0.0f;
		// Zero scale keeps the result sprite invisible until SetResultEffect tweens it in or sets
		// full scale.
		ResultSprite.transform.localScale = Vector3.zero;

		// Result reads m_infoList, so this handler must have run before Result starts or its
		// lookups throw.
		EventHub.Inst.OnSetRankingMatchResult += SetLadderInfo;
	}

	protected virtual void OnDestroy()
	{
		EventHub.Inst.OnSetRankingMatchResult -= SetLadderInfo;

		if (m_backendUI != null)
			GameObject.Destroy(m_backendUI);
	}
	#endregion

	#region Event
	/// <summary>
	/// Stores every entry by UID, then shows the local player's gains.
	/// </summary>
	void SetLadderInfo(RankingMatchResultInfo[] infoList)
	{
		for (int i = 0; i < infoList.Length; i++)
			m_infoList.Add(infoList[i].UID, infoList[i]);

		// Throws KeyNotFoundException if the local player's UID is not among the received entries.
		uint addExp = m_infoList[PlayerInfo.Inst.m_UID].AddExp;
		uint addBeat = m_infoList[PlayerInfo.Inst.m_UID].AddBeat;

		// The gain panel appears only when both experience and beat are nonzero; otherwise it
		// keeps whatever state it had.
		if (addExp != 0 && addBeat != 0)
		{
			GainBackSprite.alpha = 1.0f;
			GainTextLabel.text = TextManager.Inst.GetText(TextEnum.GainText);
			GainExpBeatLabel.text = TextManager.Inst.GetText(TextEnum.GainExpBeat, addExp.ToString(), addBeat.ToString());
		}
	}
	#endregion

	#region Function
	/// <summary>
	/// Overload for the bubble character manager, which is stored as CharManager_Ingame; the body
	/// matches the classic overload.
	/// </summary>
	public void Init(CharManager_Bubble charManager, ScoreManager_Classic scoreManager, CameraCtrl_Base cameraCtrl)
	{
		m_charManager = charManager;
		m_scoreManager = scoreManager;
		m_cameraCtrl = cameraCtrl;

		UserInfo[] userInfo = m_charManager.GetUserInfo();

		// Entry 0 fills the left (1P) slot and entry 1 the right, so the list needs at least two
		// entries.
		LadderUserInfo leftInfo = Helper.g_LadderUserInfoList[0];
		LadderUserInfo rightInfo = Helper.g_LadderUserInfoList[1];

		uint myUID = PlayerInfo.Inst.m_UID;
		// StartIngame undoes this with HideAcc(1, false).
		m_charManager.HideAcc(1, true);

		// The local player's slot is registered as own, and every other user's slot as enemy.
		for (int i = 0; i < userInfo.Length; i++)
		{
			if (userInfo[i].m_UID == myUID)
				EventHub.SetOwnSlotNumber(userInfo[i].m_SlotNum);
			else
				EventHub.SetEnemySlotNumber(userInfo[i].m_SlotNum);
		}

		SetMatchingResult(false, leftInfo.NickName, leftInfo.Gender, leftInfo.LadderGrade, leftInfo.LadderScore);
		SetMatchingResult(true, rightInfo.NickName, rightInfo.Gender, rightInfo.LadderGrade, rightInfo.LadderScore);

		// Loads the backdrop from Resources and moves the stage to the HIDEMASK layer; EndVersus
		// or VisibleUI_Challenge later set it back to Default.
		m_backendUI = GameObject.Instantiate(Resources.Load("Prefab/Backend UI")) as GameObject;
		StageLoader.Inst.SetLayer(LayerMask.NameToLayer("HIDEMASK"));
		m_musicInfo = UIManager.Inst.UIObj(UITYPE.CLASSIC_MUSICINFO).GetComponent<MusicInfo_Classic>();
		m_musicInfo.SetVisible(false);
		m_scoreManager.SetVisible(false);

		m_RankingMode = true;
	}

	/// <summary>
	/// Same steps as the bubble overload, for the classic character manager.
	/// </summary>
	public void Init(CharManager_Classic charManager, ScoreManager_Classic scoreManager, CameraCtrl_Base cameraCtrl)
	{
		m_charManager = charManager;
		m_scoreManager = scoreManager;
		m_cameraCtrl = cameraCtrl;

		UserInfo[] userInfo = m_charManager.GetUserInfo();

		LadderUserInfo leftInfo = Helper.g_LadderUserInfoList[0];
		LadderUserInfo rightInfo = Helper.g_LadderUserInfoList[1];

		uint myUID = PlayerInfo.Inst.m_UID;
		m_charManager.HideAcc(1, true);

		for (int i = 0; i < userInfo.Length; i++)
		{
			if (userInfo[i].m_UID == myUID)
				EventHub.SetOwnSlotNumber(userInfo[i].m_SlotNum);
			else
				EventHub.SetEnemySlotNumber(userInfo[i].m_SlotNum);
		}

		SetMatchingResult(false, leftInfo.NickName, leftInfo.Gender, leftInfo.LadderGrade, leftInfo.LadderScore);
		SetMatchingResult(true, rightInfo.NickName, rightInfo.Gender, rightInfo.LadderGrade, rightInfo.LadderScore);

		m_backendUI = GameObject.Instantiate(Resources.Load("Prefab/Backend UI")) as GameObject;
		StageLoader.Inst.SetLayer(LayerMask.NameToLayer("HIDEMASK"));

		m_musicInfo = UIManager.Inst.UIObj(UITYPE.CLASSIC_MUSICINFO).GetComponent<MusicInfo_Classic>();
		m_musicInfo.SetVisible(false);
		m_scoreManager.SetVisible(false);

		m_RankingMode = true;
    }

	public void SetDisplayTime(float time)
	{
		m_displayTime = time;
	}
	
	/// <summary>
	/// Shows the panel with the result sprite hidden and schedules PlayVersus after one second,
	/// then both StartIngame (which runs ed) and NormalFacial after m_displayTime.
	/// </summary>
	public void Match(EventDelegate ed)
	{
		EventHub.HideNameTag(true);

		m_mainPanel.alpha = 1.0f;
		ResultSprite.alpha = 0.0f;

		Invoke("PlayVersus", 1.0f);

		UserInfo[] userInfo = m_charManager.GetUserInfo();
		FIGURE myFigure = FIGURE.F1;
		FIGURE enemyFigure = FIGURE.F1;

		// The master user's figure is passed first to RankCamera and any other user's second; with
		// more than two users, the last non-master is used.
		for (int i = 0; i < userInfo.Length; i++)
		{
			if (userInfo[i].m_isMaster)
				myFigure = userInfo[i].Figure;
			else
				enemyFigure = userInfo[i].Figure;
		}
		m_cameraCtrl.RankCamera(myFigure, enemyFigure);

		m_charManager.ChangeAnimationController(true);
		m_charManager.PlayAni("Provoke", false);

		m_startIngameDelegate = ed;
		// Both timers share the same delay, so the idle animation and the start of play happen
		// together.
		Invoke("StartIngame", m_displayTime);

		Invoke("NormalFacial", m_displayTime);
	}

	void NormalFacial()
	{
		m_charManager.PlayAni();
	}

	/// <summary>
	/// Undoes the versus setup: shows name tags and the accessory, hides the panel, restores the
	/// animation controller and camera, then runs the stored callback.
	/// </summary>
	protected virtual void StartIngame()
	{
		EventHub.HideNameTag(false);
		m_charManager.HideAcc(1, false);

		m_mainPanel.alpha = 0.0f;
		m_charManager.ChangeAnimationController(false);
		m_cameraCtrl.StartCamera();
		// Clear follows Execute so the same callback cannot run again on a later StartIngame.
		m_startIngameDelegate.Execute();
		m_startIngameDelegate.Clear();

		if(!m_RankingMode)
		{
			VisibleUI_Challenge();
		}
	}

	/// <summary>
	/// Invoked from Match one second after the panel appears.
	/// </summary>
	void PlayVersus()
	{
		NGUITools.SetActive(VShadowSprite.gameObject, true);
		NGUITools.SetActive(VSprite.gameObject, true);
	}

	/// <summary>
	/// Shows the second pair of sprites; no method in this class calls it.
	/// </summary>
	public void NextStep()
	{
		NGUITools.SetActive(SShadowSprite.gameObject, true);
		NGUITools.SetActive(SSprite.gameObject, true);
	}

	public void FinishTween()
	{
		DEBUG.Log("Versus!");
	}

	/// <summary>
	/// Removes the backdrop and restores the Default layer; with true it also shows music info and
	/// score again and hands the solo-rank UI to the score manager.
	/// </summary>
	public void EndVersus(bool turnOnSubIngameUI)
	{
		m_backendUI.SetActive(false);
		StageLoader.Inst.SetLayer(LayerMask.NameToLayer("Default"));

		if (turnOnSubIngameUI)
		{
			m_musicInfo.SetVisible(true);
			m_scoreManager.SetVisible(true);

			GameObject soloRank = UIManager.Inst.UIObj(UITYPE.SOLO_RANK);
			m_scoreManager.SetSoloRank(soloRank.GetComponent<SoloRank>());
		}
	}

	void VisibleUI_Challenge()
	{
		m_backendUI.SetActive(false);
		StageLoader.Inst.SetLayer(LayerMask.NameToLayer("Default"));

		m_musicInfo.SetVisible(true);
		m_scoreManager.SetVisible(true);

		m_Solo.UIHide(false);
	}
	#endregion

	#region Result
	/// <summary>
	/// Coroutine for a daily-challenge outcome: _result 3 maps the win to user index 1 and the loss
	/// to index 0, and any other value does the reverse. After seven seconds it hides the result
	/// sprite and removes the challenge result UI.
	/// </summary>
	public IEnumerator Result_Challenge(int _result)
    {
        // Cancels pending Match timers so StartIngame or NormalFacial cannot fire over the result
        // screen.
        CancelInvoke();

		EventHub.SpeechBalloonSkip(true);

        if (m_backendUI != null)
            m_backendUI.SetActive(false);

        UserInfo[] userInfo = m_charManager.GetUserInfo();

        int winIndex = 0;
        int loseIndex = 0;

        // Example: _result 3 plays Win on userInfo[1] and Lose on userInfo[0]; both lookups need
        // at least two users.
        if (_result == 3)
        {
            winIndex = 1;
            loseIndex = 0;
        }
        else
        {
            winIndex = 0;
            loseIndex = 1;
        }

        // Blanks both slots, since no ladder data is shown for a challenge.
        SetMatchingResult();
        SetResult(_result);

        m_charManager.ChangeAnimationController(true);

		m_charManager.PlayAni("Win", false, userInfo[winIndex].m_UID);
		m_charManager.PlayAni("Lose", false, userInfo[loseIndex].m_UID);

        m_charManager.SetResultPosition();
        EventHub.HideNameTag(true);
        m_charManager.FootHoldActive(false);

        m_musicInfo.SetVisible(false);
        m_scoreManager.SetVisible(false);

        m_cameraCtrl.ResultCamera();

        m_mainPanel.alpha = 1.0f;
        ResultSprite.alpha = 1.0f;
        VShadowSprite.alpha = 0.0f;
        VSprite.alpha = 0.0f;
        SShadowSprite.alpha = 0.0f;
        SSprite.alpha = 0.0f;

        SoundManager.Inst.StopResultSE();

        if (_result == 3)
            SoundManager.Inst.PlayResultBGM(true);
        else
            SoundManager.Inst.PlayResultBGM(false);

        // The win spot goes to the slot of the user picked as winner above.
        SetResultEffect(userInfo[winIndex].m_SlotNum, _result);

        yield return new WaitForSeconds(7.0f);

        ResultSprite.alpha = 0;

        UIManager.Inst.Remove(UITYPE.DAILY_CHALLENGE_RESULT); ;
	}

	/// <summary>
	/// Coroutine for the ranked result: reads each user's Result code from m_infoList (1 win, 3
	/// loss), fills both slots with rank, score and score change, then picks the local outcome,
	/// animations and music. After seven seconds it re-enters a room and goes to the lobby on
	/// success.
	/// </summary>
	public IEnumerator Result()
	{
		SoundManager.Inst.StopBGM();
		CancelInvoke();

		EventHub.SpeechBalloonSkip(true);

		if (m_backendUI != null)
			m_backendUI.SetActive(false);

		StageLoader.Inst.SetLayer(LayerMask.NameToLayer("Default"));

		UserInfo[] userInfo = m_charManager.GetUserInfo();

		// uint.MaxValue means no user reported a win; it stays set for a draw.
		uint winerUID = uint.MaxValue;
		int winIndex = 0;
		int loseIndex = 0;

        // Fewer than two users means the opponent left; the later index lookups are wrapped in try
        // blocks for that case.
        if( userInfo.Length != 2 )
        {
            CustomFunction.PrintDebug_InGame("상대 유저가 종료함!");
        }

		// The master user fills the left slot and others the right; every user's UID must be in
		// m_infoList or the lookup throws.
		for (int i = 0; i < userInfo.Length; i++)
		{
			if (userInfo[i].m_isMaster)
			{
				uint userUID = userInfo[i].m_UID;
				switch (m_infoList[userUID].Result)
				{
					// Result codes other than 1 and 3 leave both indexes at 0.
					case 1: winIndex = i; winerUID = userUID; break;
					case 3: loseIndex = i; break;
				}
				SetMatchingResult(false, userInfo[i].NickName, userInfo[i].Gender, m_infoList[userUID].LadderRank, m_infoList[userUID].LadderScore, m_infoList[userUID].AddLadderScore);
			}
			else
			{
				uint userUID = userInfo[i].m_UID;
				switch (m_infoList[userUID].Result)
				{
					case 1: winIndex = i; winerUID = userUID; break;
					case 3: loseIndex = i; break;
				}
				SetMatchingResult(true, userInfo[i].NickName, userInfo[i].Gender, m_infoList[userUID].LadderRank, m_infoList[userUID].LadderScore, m_infoList[userUID].AddLadderScore);
			}
		}

		bool playWinBGM = true;
		int result = 0;

		if (winerUID != uint.MaxValue)
		{
			// Example: a winner UID equal to the local UID gives 1 (win); any other UID gives 3
			// (lose), which also selects the losing music.
			result = (winerUID != PlayerInfo.Inst.m_UID) ? 3 : 1;

			if (result == 3)
				playWinBGM = false;

			SetResult(result);

			m_charManager.ChangeAnimationController(true);

			try
			{
				m_charManager.PlayAni("Win", false, userInfo[winIndex].m_UID);
			}
			catch
			{
				CustomFunction.PrintDebug_InGame("Win user is exited!");
			}
			
			try
			{
				m_charManager.PlayAni("Lose", false, userInfo[loseIndex].m_UID);
			}
			catch
			{
				CustomFunction.PrintDebug_InGame("Lose user is exited!");
			}
		}
		else
		{
			// In a draw both users play the Win animation.
			result = 2;	// draw
			SetResult(result);

			m_charManager.ChangeAnimationController(true);

			try
			{
				m_charManager.PlayAni("Win", false, userInfo[0].m_UID);
			}
			catch
			{
				CustomFunction.PrintDebug_InGame("1st user is exited!");
			}

			try
			{
				m_charManager.PlayAni("Win", false, userInfo[1].m_UID);
			}
			catch
			{
				CustomFunction.PrintDebug_InGame("2nd user is exited!");
			}
		}

		m_charManager.SetResultPosition();
		EventHub.HideNameTag(true);
		m_charManager.FootHoldActive(false);

		m_musicInfo.SetVisible(false);
		m_scoreManager.SetVisible(false);

		m_cameraCtrl.ResultCamera();

		m_mainPanel.alpha = 1.0f;
		ResultSprite.alpha = 1.0f;
		VShadowSprite.alpha = 0.0f;
		VSprite.alpha = 0.0f;
		SShadowSprite.alpha = 0.0f;
		SSprite.alpha = 0.0f;
		
		SoundManager.Inst.StopResultSE();
		SoundManager.Inst.PlayResultBGM(playWinBGM);

		// winIndex stays 0 in a draw, so the win spot goes to the first user.
		try
		{
			SetResultEffect(userInfo[winIndex].m_SlotNum, result);
		}
		catch
		{
			CustomFunction.PrintDebug_InGame("Win user is exited2!");
		}

		yield return new WaitForSeconds(7.0f);

		// The added component performs the room entry; GoToLobby runs only from its success
		// callback.
		NetScenario_EnterRoom netEnterRoom = gameObject.AddComponent<NetScenario_EnterRoom>();
		netEnterRoom.SetRoom(0, string.Empty, ENTER_TYPE.PLAYER, false, true, GAMEMODE.NONE);
		netEnterRoom.SuccessCallback += GoToLobby;
    }

    /// <summary>
    /// Passes an add of zero, so only the score number is shown.
    /// </summary>
    protected void SetMatchingResult(bool isRight, string name, GENDER gender, int rank, int score)
    {
        SetMatchingResult(isRight, name, gender, rank, score, 0);
    }

    /// <summary>
    /// Fills one side. Rank picks the slot frame and the medal: 0 and 1 share the first bronze, 1
    /// to 3 are bronze, 4 to 6 silver, 7 to 9 gold and 10 diamond, and any other rank leaves both
    /// sprites unchanged. Gender picks the tag, and add appends a colored score change.
    /// </summary>
    protected virtual void SetMatchingResult(bool isRight, string name, GENDER gender, int rank, int score, int add)
    {
        if (!isRight)
        {
            switch (rank)
            {
                case 0:
                case 1: LeftRankSprite.spriteName = "rank_slot_1p_01_01bronze"; LeftMedalSprite.spriteName = "ranking_01_brone01"; break;
                case 2: LeftRankSprite.spriteName = "rank_slot_1p_01_01bronze"; LeftMedalSprite.spriteName = "ranking_01_brone02"; break;
                case 3: LeftRankSprite.spriteName = "rank_slot_1p_01_01bronze"; LeftMedalSprite.spriteName = "ranking_01_brone03"; break;
                case 4: LeftRankSprite.spriteName = "rank_slot_1p_01_02silver"; LeftMedalSprite.spriteName = "ranking_01_silver01"; break;
                case 5: LeftRankSprite.spriteName = "rank_slot_1p_01_02silver"; LeftMedalSprite.spriteName = "ranking_01_silver02"; break;
                case 6: LeftRankSprite.spriteName = "rank_slot_1p_01_02silver"; LeftMedalSprite.spriteName = "ranking_01_silver03"; break;
                case 7: LeftRankSprite.spriteName = "rank_slot_1p_01_03gold"; LeftMedalSprite.spriteName = "ranking_01_gold01"; break;
                case 8: LeftRankSprite.spriteName = "rank_slot_1p_01_03gold"; LeftMedalSprite.spriteName = "ranking_01_gold02"; break;
                case 9: LeftRankSprite.spriteName = "rank_slot_1p_01_03gold"; LeftMedalSprite.spriteName = "ranking_01_gold03"; break;
                case 10: LeftRankSprite.spriteName = "rank_slot_1p_01_04diamond"; LeftMedalSprite.spriteName = "ranking_01_diamond01"; break;
            }

            if (gender == GENDER.FEMALE)
                LeftGenderSprite.spriteName = "ranking_tag_female";
            else
                LeftGenderSprite.spriteName = "ranking_tag_male";

            LeftNameLabel.text = name;

            // Example: score 1200 with add 15 gives "1200 [3366ff](+15)", and add -15 gives "1200
            // [cc2929](-15)"; the bracket is NGUI color markup.
            if (add > 0)
                LeftScoreLabel.text = string.Format("{0} [{1}](+{2})", score, "3366ff", add);
            else if (add < 0)
                LeftScoreLabel.text = string.Format("{0} [{1}]({2})", score, "cc2929", add);
            else
                LeftScoreLabel.text = string.Format("{0}", score);
        }
        else
        {
            switch (rank)
            {
                case 0:
                case 1: RightRankSprite.spriteName = "rank_slot_2p_01_01bronze"; RightMedalSprite.spriteName = "ranking_01_brone01"; break;
                case 2: RightRankSprite.spriteName = "rank_slot_2p_01_01bronze"; RightMedalSprite.spriteName = "ranking_01_brone02"; break;
                case 3: RightRankSprite.spriteName = "rank_slot_2p_01_01bronze"; RightMedalSprite.spriteName = "ranking_01_brone03"; break;
                case 4: RightRankSprite.spriteName = "rank_slot_2p_01_02silver"; RightMedalSprite.spriteName = "ranking_01_silver01"; break;
                case 5: RightRankSprite.spriteName = "rank_slot_2p_01_02silver"; RightMedalSprite.spriteName = "ranking_01_silver02"; break;
                case 6: RightRankSprite.spriteName = "rank_slot_2p_01_02silver"; RightMedalSprite.spriteName = "ranking_01_silver03"; break;
                case 7: RightRankSprite.spriteName = "rank_slot_2p_01_03gold"; RightMedalSprite.spriteName = "ranking_01_gold01"; break;
                case 8: RightRankSprite.spriteName = "rank_slot_2p_01_03gold"; RightMedalSprite.spriteName = "ranking_01_gold02"; break;
                case 9: RightRankSprite.spriteName = "rank_slot_2p_01_03gold"; RightMedalSprite.spriteName = "ranking_01_gold03"; break;
                case 10: RightRankSprite.spriteName = "rank_slot_2p_01_04diamond"; RightMedalSprite.spriteName = "ranking_01_diamond01"; break;
            }

            if (gender == GENDER.FEMALE)
                RightGenderSprite.spriteName = "ranking_tag_female";
            else
                RightGenderSprite.spriteName = "ranking_tag_male";

            RightNameLabel.text = name;

            if (add > 0)
                RightScoreLabel.text = string.Format("{0} [{1}](+{2})", score, "3366ff", add);
            else if (add < 0)
                RightScoreLabel.text = string.Format("{0} [{1}]({2})", score, "cc2929", add);
            else
                RightScoreLabel.text = string.Format("{0}", score, add);
        }
	}

    /// <summary>
    /// Blanks names, scores and sprites on both sides.
    /// </summary>
    protected virtual void SetMatchingResult()
    {
        LeftScoreLabel.text = string.Empty;
        LeftNameLabel.text = string.Empty;
        LeftRankSprite.spriteName = null;
        LeftMedalSprite.spriteName = null;
        LeftGenderSprite.spriteName = null;

        RightScoreLabel.text = string.Empty;
        RightNameLabel.text = string.Empty;
        RightRankSprite.spriteName = null;
        RightMedalSprite.spriteName = null;
        RightGenderSprite.spriteName = null;
    }

    /// <summary>
    /// 1 is win, 2 draw and 3 lose; any other value falls back to win. The scale is reset to zero
    /// so that SetResultEffect can reveal the sprite.
    /// </summary>
    protected void SetResult(int result)
	{
		switch (result)
		{
			case 1: ResultSprite.spriteName = "rank_result_win"; break;
			case 2: ResultSprite.spriteName = "rank_result_draw"; break;
			case 3: ResultSprite.spriteName = "rank_result_lose"; break;
			default: ResultSprite.spriteName = "rank_result_win"; break;
		}
		ResultSprite.MakePixelPerfect();
        ResultSprite.transform.localScale = Vector3.zero;
	}

	/// <summary>
	/// Darkens the stage, places the win spot at the given slot's winner position, then reveals
	/// ResultSprite with a scale tween for a win or at full scale at once otherwise.
	/// </summary>
	protected void SetResultEffect(int slotNumber, int result)
	{
		DarkChangeStage(true);

		GameObject obj = UIManager.Inst.UIObj(UITYPE.WIN_SPOT);
		NGUITools.SetActive(obj, true);
		CustomFunction.RefreshShader(obj);

		// Searches the scene for the character manager instead of using m_charManager.
		var charMng = GameObject.FindObjectOfType<CharManager_Ingame>();
		obj.transform.localPosition = charMng.GetWinnerPosition(slotNumber);

		if (result == 1)
			ResultSprite.GetComponent<TweenScale>().enabled = true;
		else
			ResultSprite.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Places the player's chosen win effect at the result sprite and plays all of its particle
	/// systems; nothing happens if that UI object is not found.
	/// </summary>
	public void PlayWinParticle()
	{
		GameObject effectObj = UIManager.Inst.UIObj(PlayerInfo.Inst.WinParticle);

		if (effectObj != null)
		{
			CustomFunction.RefreshShader(effectObj);
			effectObj.transform.localPosition = ResultSprite.transform.localPosition;

			foreach (var render in effectObj.GetComponentsInChildren<Renderer>())
			{
				// Queue 3000 is Unity's Transparent queue, so the effect renders in the
				// transparent pass.
				render.material.renderQueue = 3000;
			}

			foreach (var par in effectObj.GetComponentsInChildren<ParticleSystem>())
			{
				par.Play(true);
			}
		}
	}

	/// <summary>
	/// Returns early unless both the camera and background options are on. true tints every stage
	/// material with a _Color property to 0.2 gray, and false sets white.
	/// </summary>
	protected virtual void DarkChangeStage(bool isDark)
	{
		if (!PlayerInfo.Inst.m_OnCamera || !PlayerInfo.Inst.m_OnBackground)
			return;

		var meshes = StageLoader.Inst.m_Obj.GetComponentsInChildren<MeshRenderer>();
		var skinnedMeshes = StageLoader.Inst.m_Obj.GetComponentsInChildren<SkinnedMeshRenderer>();

		int meshesCount = meshes.Length;
		int skinnedMeshesCount = skinnedMeshes.Length;

		Color color;

		if (isDark)
			color = new Color(0.2f, 0.2f, 0.2f, 1.0f);
		else
			color = Color.white;

		for (int i = 0; i < meshesCount; i++)
		{
			if (meshes[i].material.HasProperty("_Color"))
			{
				Color originalColor = meshes[i].material.color;

				// Only the RGB channels change, because each material's own alpha is copied into
				// the color first.
				color.a = originalColor.a;
				meshes[i].material.color = color;
			}
		}

		for (int i = 0; i < skinnedMeshesCount; i++)
		{
			if (skinnedMeshes[i].material.HasProperty("_Color"))
			{
				color.a = skinnedMeshes[i].material.color.a;
				skinnedMeshes[i].material.color = color;
			}
		}
	}

	/// <summary>
	/// Refreshes base and cash user info, loads the lobby, then destroys the stage.
	/// </summary>
	private void GoToLobby()
	{
		ItemManager.UpdateUserInfo(USERINFO_TYPE.BASE_INFO, true);
		ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO, true);

		SceneManager.Inst.LoadScene(SCENE.LOBBY, true, false);
		StageLoader.Inst.DestroyStage();
	}
	#endregion
}
