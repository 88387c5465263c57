/*
 * Runs a match of the team classic mode from loading to results. Awake derives tempo values,
 * builds the pattern keys with random per-measure numbers and sets up CharManager_SMTBClassic with
 * Init and then SetFoothold. LoadingCheck waits for every loader, configures the UI and teams,
 * checks latency and schedules StartGame. MissionJudge grades each mission and sends the score.
 * DanceTime and EndDanceTime move the winners to the center and back through hub events. Quit
 * waits for the result before showing the winning team and the result screen.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class IngameManager_SMTBClassic : InGameManager_Classic
{
	uint PreScore;
    /// <summary>
    /// Mission counter sent with each score. It starts at 1 and rises after every judgement.
    /// </summary>
    uint m_SendMission = 1;

	SMTB_UI m_UIScript = null;
    /// <summary>
    /// Set only through the SetCameraCtrl overload that takes CameraCtrl_SMTB; the base-type
    /// overload ignores its argument.
    /// </summary>
    protected CameraCtrl_SMTB m_CameraCtrl_SMTB;

    protected override void Awake()
	{
		m_isActiveDanceTime = true;

        m_SetDanceTimeCount = 10;
        m_SetDanceTimeSkipCount = 2;

        m_Mode = SceneManager.GameMode;
		m_isInputEnd = true;
        m_Keynote = FindObjectOfType<KeynoteBar_Classic>();
        m_Ready = FindObjectOfType<Ready_Classic>();
        m_patternManager = new PatternManager_Classic(PlayerPrefs.GetInt("MusicID"));
        m_LuckyCoinContainMissionList = m_patternManager.GetLuckyCoinContainMission();

        m_NowPlayMusic = SoundManager.MusicInfoTable.GetMusicInfo(m_patternManager.m_Keynote.ID, GAMEMODE.INDIVIDUAL_CLASSIC); 
        SoundManager.Inst.SetBGM(m_NowPlayMusic);

		m_BPM = m_patternManager.m_Keynote.BPM;

        // Camera speed follows BPM around 140. Above 140 it is 1 + d/200, capped at 2 once BPM
        // passes 340. Below 140 it is 1 + d/140, with a floor of 0.5 under 70. Example: 180 BPM
        // gives 1.2, and 105 BPM gives 0.75.
        float temgBPM = m_BPM - 140;

        if (temgBPM > 0)
        {
            if (temgBPM > 140 + 60)
            {
                m_CamSpeed = 2f;
            }
            else
            {
                m_CamSpeed = 1.0f + temgBPM / 200f;
            }
        }
        else if (temgBPM < 0)
        {
            if (temgBPM < -(140 - 70))
            {
                m_CamSpeed = 0.5f;
            }
            else
            {
                m_CamSpeed = 1.0f + temgBPM / 140f;
            }
        }
        else
        {
            m_CamSpeed = 1.0f;
        }

        DEBUG.Log("CamSpeed" + m_CamSpeed);


		// The BPM is clamped to at least 2 before the beat length is derived, so 60/BPM stays
		// finite. At 120 BPM the beat is 0.5 s.
		m_BPMLevel += m_BPM / 120.0f; 
		if (m_BPM < 2) m_BPM = 2;			
		m_BeatTerm = 60f / m_BPM;
		EventHub.SetBPM(m_BPM, m_BPMLevel);
        
		m_DanceNum = new int[m_patternManager.m_Keynote.Count];
        m_SuccessNum = new int[m_patternManager.m_Keynote.Count];
        m_FailNum = new int[m_patternManager.m_Keynote.Count];

        // Random.Range with integers excludes the upper bound, so dance and success numbers are 1
        // to 10 and fail numbers are 1 or 2.
        m_DanceNum[0] = UnityEngine.Random.Range(1, 11);
        m_SuccessNum[0] = UnityEngine.Random.Range(1, 11);
        m_FailNum[0] = UnityEngine.Random.Range(1, 3);

		m_Key.Add(0, PatternUpdate(0));
		for(uint i=1; i< m_patternManager.m_Keynote.Count; ++i)
		{
            m_Key.Add(i, PatternUpdate(i));
            // Each measure's dance and success numbers are redrawn until they differ from the
            // previous measure's; fail numbers may repeat.
            do
            {
                m_DanceNum[i] = UnityEngine.Random.Range(1, 11);
            } while (m_DanceNum[i] == m_DanceNum[i - 1]);

            do
            {
                m_SuccessNum[i] = UnityEngine.Random.Range(1, 11);
            } while (m_SuccessNum[i] == m_SuccessNum[i - 1]);

            m_FailNum[i] = UnityEngine.Random.Range(1, 3);
		}

		// The character manager receives the fail numbers, and footholds are laid only after Init
		// has built the characters.
		m_CharManager = FindObjectOfType<CharManager_SMTBClassic>();
        m_CharManager.Init(PatternManager, m_FailNum);
        ((CharManager_SMTBClassic)m_CharManager).SetFoothold();

        m_ScoreMgr = FindObjectOfType<ScoreManager_Classic>();
        EventHub.Inst.OnNotifyLatency += NotifyLatency;
        EventHub.Inst.OnSetChallengeResult += ChallengeResult;

		StartCoroutine (LoadingCheck ());
        m_IsTotalScore = false;
	}

	protected override IEnumerator LoadingCheck()
	{
		// Waits in order for sound, characters, the network object, dance data and playback
		// readiness before touching the UI.
		while( SoundManager.Inst.isLoading == true)
			yield return null;	
		
		while(m_CharManager.Loading == true)
			yield return null;
		
		while(m_Net == null)
			yield return null;
		
		while(m_CharManager.Loading_Dance == true)
			yield return null;
		
		while(!SoundManager.Inst.IsReadyToPlay())
			yield return null;		

        m_UIScript = UIManager.Inst.UIObj(UITYPE.SMTB_UI).GetComponent<SMTB_UI>();
        UserInfo[] user = m_CharManager.GetUserInfo();
        m_UIScript.Init(user);

        // The dance-time scale lasts one beat and the max time four beats; at 120 BPM these are
        // 0.5 s and 2 s.
        m_UIScript.SetDanceTimeScaleDuration(60.0f / m_BPM);
        MissionJudgeEffect_SMTBClassic judge = FindObjectOfType<MissionJudgeEffect_SMTBClassic>();
        // The teams present are passed to the judge effect in A, B, C order.
        bool teamA = false;
        bool teamB = false;
        bool teamC = false;
        for (int i = 0; i < user.Length; ++i) 
        {
            if (user[i].m_Team == TEAM.TEAM_A)
            {
                teamA = true;
            }
            else if (user[i].m_Team == TEAM.TEAM_B) 
            {
                teamB = true;
            }
            else if (user[i].m_Team == TEAM.TEAM_C)
            {
                teamC = true; 
            }
        }

        List<TEAM> teams = new List<TEAM>();

        if (teamA)
        {
            teams.Add(TEAM.TEAM_A);
        }

        if (teamB)
        {
            teams.Add(TEAM.TEAM_B);
        }
        
        if (teamC)
        {
            teams.Add(TEAM.TEAM_C);
        }

        judge.SetTeam(teams);
        

        m_UIScript.SetPlayTime(0.2f);
        m_UIScript.SetMaxTime(240.0f / m_BPM);

        // After the ping reply, a corrected play time above one second reports a failed connection
        // and ends the coroutine, so the game never starts.
        m_Net.Ping();
        while(m_latency == null)
        {
            yield return null;
        }

        if (TimeManager.CorrectPlayTime(m_latency, 0f) > 1.0f)
        {
	        EventHub.NetConnect(false);
            yield break;
        }

		while(TimeManager.Compare(m_latency))
		{
			yield return null;
		}

        // Pending user removals are applied before StartGame runs two seconds later.
        m_CharManager.ImplementRemoveUser();
		Invoke ("StartGame", 2.0f);
	}

	public override void StartGame()
	{
		base.StartGame();
		Invoke("Intro", 1.0f);
		// The intro is hidden eight beats before the pattern's start delay; a 6 s delay at 120 BPM
		// hides it at 2 s.
		Invoke ("HideIntro", m_patternManager.m_Keynote.StartDelay - m_BeatTerm * 8);
	}

    void Intro()
    {
        m_UIScript.Intro();
    }

	void HideIntro()
	{
        if (m_EndGame)
        {
            return;
        }
		m_Net.ReqSMTB_FirstBeat();
	}

    /// <summary>
    /// The beat total becomes a percentage of the maximum, using eight keys for a double mission
    /// and four otherwise. Only exactly 100 counts as WOW, and lower values fall through the Cool,
    /// Normal and Bad thresholds to MISS. Example: a single mission totalling 4 * KeySuccessValue
    /// scores 100 and also runs LuckyCoin.
    /// </summary>
    protected override void MissionJudge(bool _isDouble)
    {
        if (m_EndGame)
        {
            return;
        }

        float temp;

        if (_isDouble)
        {
            temp = ((float)m_Beat_Total_Value / (8 * ClassicDefine.KeySuccessValue)) * 100.0f;
        }
        else
        {
            temp = ((float)m_Beat_Total_Value / (4 * ClassicDefine.KeySuccessValue)) * 100.0f;
        }

        if (temp == 100.0f)
        {
            m_Net.SendScore(m_SendMission, PlayerScore, MISSION_JUDGE.WOW, m_FeverCount, m_Combo);
            EventHub.MissionJudge(MISSION_JUDGE.WOW);
            LuckyCoin();
            m_Wow++;
            EventHub.Judge_Wow();
        }
        else if (temp >= ClassicDefine.Cool)
        {
            m_Net.SendScore(m_SendMission, PlayerScore, MISSION_JUDGE.COOL, m_FeverCount, m_Combo);
            EventHub.MissionJudge(MISSION_JUDGE.COOL);
            m_Cool++;
        }
        else if (temp >= ClassicDefine.Normal)
        {
            m_Net.SendScore(m_SendMission, PlayerScore, MISSION_JUDGE.NORMAL, m_FeverCount, m_Combo);
            EventHub.MissionJudge(MISSION_JUDGE.NORMAL);
            m_Normal++;
        }
        else if (temp >= ClassicDefine.Bad)
        {
            m_Net.SendScore(m_SendMission, PlayerScore, MISSION_JUDGE.BAD, m_FeverCount, m_Combo);
            EventHub.MissionJudge(MISSION_JUDGE.BAD);
            m_Bad++;
        }
        else
        {
            m_Net.SendScore(m_SendMission, PlayerScore, MISSION_JUDGE.MISS, m_FeverCount, m_Combo);
            EventHub.MissionJudge(MISSION_JUDGE.MISS);
            m_Miss++;
        }
        // The beat total always resets, and the player's score resets unless total-score mode is
        // on, so each send carries one mission's points.
        m_Beat_Total_Value = 0;

        if (!m_IsTotalScore)
        {
            PlayerScore = 0;
        }

        m_SendMission++;

        int isDouble = m_patternManager.m_Keynote.Length[m_NowMission];
        HideKeynotePanel();
    }

    protected override void DanceTime()
    {
        base.DanceTime();

        // Spotlights go to GetWinnerSlot's slots. The first two entries of GetWinnerSlot2 are
        // raised through the hub so the character manager moves them to the center.
        m_CameraCtrl_SMTB.StartDanceCamera();
        int[] tempslot = m_UIScript.m_Score.GetWinnerSlot();
        SpotlightManager.Inst.SetSpotlightUserSlot(tempslot);

        tempslot = m_UIScript.m_Score.GetWinnerSlot2();
        EventHub.SetOwnSlotNumbers(tempslot[0], tempslot[1]);

        SpotlightManager.Inst.ShowFeverEffect();

        SpotlightManager.Inst.OnSpotLight();

        m_UIScript.StartDanceTime();
    }

    protected override void EndDanceTime()
    {
        base.EndDanceTime();
        m_CameraCtrl_SMTB.EndDanceCamera();

        SpotlightManager.Inst.OffSpotlight();
        // Raising ReturnOwnPosition puts the centered characters back where they stood.
        EventHub.ReturnOwnPosition();

        m_UIScript.EndDanceTime();
    }

    protected override IEnumerator Quit()
    {
        // Setting m_EndGame stops HideIntro and MissionJudge from acting after this point.
        m_EndGame = true;

        EventHub.FeverTime(false);

        SMTB_Score sc = m_UIScript.m_Score;

        while (!sc.m_isRecvResult)
        {
            yield return Yielders.EndOfFrame;
        }

        Dictionary<TEAM, int>.Enumerator dic = sc.GetTeamRank().GetEnumerator();
        TEAM winnerTeam = TEAM.NONE;

        // The first team ranked 1 plays the win animation; if none is found, the winner stays
        // TEAM.NONE.
        while (dic.MoveNext())
        {
            if (dic.Current.Value == 1)
            {
                winnerTeam = dic.Current.Key;
                ((CharManager_SMTBClassic)m_CharManager).ChangeAnimationController(true);
                m_CharManager.PlayAni("CoupleWin", false, dic.Current.Key);

                break;
            }
        }

        m_CameraCtrl_SMTB.ResultCamera();
        m_UIScript.TotalWinner(winnerTeam);

        CustomFunction.DarkChangeStage(true);

        SpotlightManager.Inst.TurnOnSpotlight(ColorEnum.WHITE);

        // After five seconds the result UI is created. The coroutine waits until the UI is loaded
        // and active, then fills it and moves to the next scene.
        yield return Yielders.GetSecond(5.0f);

        UIManager.Inst.CreateUI(UITYPE.GAMERESULT);

        while (!UIManager.Inst.Loaded(UITYPE.GAMERESULT))
        {
            yield return Yielders.EndOfFrame;
        }

        GameResult temp = UIManager.Inst.UIObj(UITYPE.GAMERESULT).GetComponent<GameResult>();
        temp.SetMode(m_Mode);
        while (!temp.IsActive)
        {
            yield return Yielders.EndOfFrame;
        }

        temp.Setting(sc.m_TeamA, sc.m_TeamB, sc.m_TeamC, m_Wow, m_Cool, m_Normal, m_Bad, m_Miss, m_MaxCombo, sc.GetTeamRank());
        
        GotoNextScene();
    }

    public void SetCameraCtrl(CameraCtrl_SMTB _ctrl)
    {
        m_CameraCtrl_SMTB = _ctrl;
    }

    /// <summary>
    /// Ignores the base camera type, so only the SMTB camera set above is used.
    /// </summary>
    public override void SetCameraCtrl(CameraCtrl_Classic _ctrl)
    {
    }

    protected override void StartCamera()
    {
        
    }
}
