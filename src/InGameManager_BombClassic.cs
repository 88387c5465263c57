/*
 * Runs the bomb-team variant of the classic dance game on top of the classic manager. LoadingCheck
 * waits for sound, character and network readiness, asks the server for bomb init, and waits until
 * RecvInit_Bomb reports the starting bomb team. It then checks latency, plays the opening, and
 * starts the game. Each Mission coroutine times the beats against PlayLength and hands off to
 * MissionJudge, which scores the mission and sends it to the server. Score-board events update
 * m_BombTeam, which steers the team camera. A forced termination requested during the intro is
 * held in m_isForcedTermination until StartGame runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InGameManager_BombClassic : InGameManager_Classic
{
  /// <summary>
  /// Set by RecvInit_Bomb. LoadingCheck polls it every frame after ReqBomb_Init, so loading cannot
  /// continue until the server's bomb init reply arrives.
  /// </summary>
  private bool m_isRecvInit = false;
  private uint PreScore;

  // 폭탄 UI
  private BombManager m_BombUI;

  /// <summary>
  /// Makes SetIngameDummyPos run only on the first Mission call.
  /// </summary>
  private bool m_isDummyChange = false;

  private ScoreManager_Classic_TS m_ScoreMgr_TS;

  // 폭탄팀
  private TEAM m_BombTeam;

  /// <summary>
  /// True from the start of Mission until MissionJudge finishes. RecvScoreBoardData_Bomb only moves
  /// the camera while it is set.
  /// </summary>
  public bool m_isPlayMission = false;

  /// <summary>
  /// Set once LoadingCheck has finished the opening. Before that, ForcedTermination only records
  /// the request.
  /// </summary>
  private bool m_isEndIntro = false;

  /// <summary>
  /// When set, LoadingCheck calls StartGame immediately instead of after 2 seconds, and StartGame
  /// then runs ForcedTermination.
  /// </summary>
  private bool m_isForcedTermination = false;

  public uint NowMission
  {
    get { return m_NowDanceMission; }
  }

  public bool isEndGame
  {
    get
    {
      // Reports the end once m_NowMission reaches the keynote count. For example, with 10 keynote
      // entries the game ends when m_NowMission is 10.
      if (m_NowMission < m_patternManager.m_Keynote.Count)
      {
        return false;
      }
      else
      {
        return true;
      }
    }
  }

  // ///////////////////////////////////////////////
  /// 초기 셋팅
  // ///////////////////////////////////////////////
  private void Start()
  {
    m_isActiveDanceTime = true;
    m_SetDanceTimeCount = 10;
    m_SetDanceTimeSkipCount = 2;

    // These subscriptions are removed again in OnDestroy, so EventHub stops calling this object
    // after it is destroyed.
    EventHub.Inst.OnRecvInit_Bomb += RecvInit_Bomb;
    EventHub.Inst.OnRecvScoreBoardData_Bomb += RecvScoreBoardData_Bomb;

    // Used later for the winner slots in DanceTime and for the team results that Quit waits for.
    m_ScoreMgr_TS = FindObjectOfType<ScoreManager_Classic_TS>();

    // With this false, MissionJudge resets PlayerScore to 0 after every mission, so each SendScore
    // call carries a single mission's score.
    m_IsTotalScore = false;
  }

  protected override void OnDestroy()
  {
    base.OnDestroy();
    EventHub.Inst.OnRecvInit_Bomb -= RecvInit_Bomb;
    EventHub.Inst.OnRecvScoreBoardData_Bomb -= RecvScoreBoardData_Bomb;
  }

  protected override IEnumerator LoadingCheck()
  {
    // Each loop yields until that subsystem is ready. m_Net must be non-null before ReqBomb_Init
    // below.
    while (SoundManager.Inst.isLoading) { yield return null; }
    while (bcy.Loading) { yield return null; }
    while (m_Net == null) { yield return null; }
    while (bcy.Loading_Dance) { yield return null; }
    while (!SoundManager.Inst.IsReadyToPlay()) { yield return null; }

    m_BombUI = UIManager.Inst.UIObj(UITYPE.BOMB_UI).GetComponent<BombManager>();
    m_BombUI.SetUserList(bcy.GetUserInfo());

    m_BombUI.Disable(this);

    // The reply raises OnRecvInit_Bomb, and RecvInit_Bomb sets m_isRecvInit to end the wait below.
    m_Net.ReqBomb_Init(m_Mode);

    while (!m_isRecvInit)
    {
      yield return Yielders.EndOfFrame;
    }

    m_Net.Ping();
    while (m_latency == null) { yield return null; }

    bcy.ImplementRemoveUser();

    // If CorrectPlayTime for the measured latency exceeds 1, a lost connection is reported and the
    // coroutine ends without starting the game.
    if (TimeManager.CorrectPlayTime(m_latency) > 1f)
    {
      EventHub.NetConnect(false);
      yield break;
    }

    // FAMBOMB_CLASSIC waits for the intro assets, plays the bomb intro, and waits on Compare with
    // an extra 5. Other modes only run the opening and wait on Compare without that extra value.
    if (m_Mode == GAMEMODE.FAMBOMB_CLASSIC)
    {
      while (!m_BombUI.LoadedIntro) { yield return null; }

      // 대큐브
      StartOpening();
      m_BombUI.StartIntro();
      m_NowLoading = false;

      // 오프닝 끝 일때까지 대기
      while (TimeManager.Compare(m_latency, 5f))
      {
        yield return null;
      }
    }
    // 일반 아이템전
    else
    {
      StartOpening();
      while (TimeManager.Compare(m_latency)) { yield return null; }
    }

    // From here on, ForcedTermination runs normally instead of being deferred.
    m_isEndIntro = true;

    // 강제 종료일 경우 바로 게임시작 후 강제 종료 시킴
    if (m_isForcedTermination)
    {
      StartGame();
    }
    // 일반적이 셋팅
    else
    {
      // 게임 시작
      Invoke("StartGame", 2f);
    }
  }

  public override void StartGame()
  {
    base.StartGame();

    // Undoes StartOpening's layer, camera and hidden UI, and also moves the characters to their
    // game positions.
    EndOpening();

    // 강제 종료일 경우 바로 게임 종료
    if (m_isForcedTermination)
    {
      // Carries out the termination that was requested during the intro.
      ForcedTermination();
    }
  }

  private void StartOpening()
  {
    // HIDEMASK is set here and reset to Default in EndOpening. Both methods must stay paired.
    StageLoader.Inst.SetLayer(LayerMask.NameToLayer("HIDEMASK"));
    ((CameraCtrl_BS_Classic)m_CameraCtrl).OpeningCam(true);

    ((CharManager_Bomb_Classic)bcy).Opening();

    UIManager.Inst.UIObj(UITYPE.INGAME_SHORTCUT).SetActive(false);
    UIManager.Inst.UIObj(UITYPE.CLASSIC_MUSICINFO).SetActive(false);
  }

  private void EndOpening()
  {
    StageLoader.Inst.SetLayer(LayerMask.NameToLayer("Default"));
    m_BombUI.EndIntro();
    ((CameraCtrl_BS_Classic)m_CameraCtrl).OpeningCam(false);
    ((CharManager_Bomb_Classic)bcy).SetGamePos();

    UIManager.Inst.UIObj(UITYPE.INGAME_SHORTCUT).SetActive(true);
    UIManager.Inst.UIObj(UITYPE.CLASSIC_MUSICINFO).SetActive(true);
    UIManager.Inst.UIObj(UITYPE.BOMB_INTRO).SetActive(false);
  }

  public void ForcedTermination_Delay()
  {
    DEBUG.Log("여기로!!");
    // m_EndGame blocks a second call from starting another Delay. RemoveIngameUI inside Delay also
    // sets it.
    if (m_EndGame) return;
    StartCoroutine(Delay());
    m_EndGame = true;
  }

  public override void ForcedTermination()
  {
    // 인트로 동작 중에는 강제 종료 할 수 없음
    if (!m_isEndIntro)
    {
      // Deferred: LoadingCheck sees the flag after the intro and triggers StartGame, which calls
      // this again.
      m_isForcedTermination = true;
      return;
    }

    base.ForcedTermination();
  }

  IEnumerator Delay()
  {
    // Stops any scheduled EndGame, because this path ends the game through SendEndPacket instead.
    CancelInvoke("EndGame");



    // Missions never reached count as misses. With 12 keys and m_NowMission at 9, m_Miss rises by
    // 3 and m_isAll is cleared.
    uint missCount = (uint)m_Key.Count;
    if (missCount != m_NowMission)
    {
      uint MissCount = missCount - m_NowMission;
      m_Miss += MissCount;
      m_isAll = false;
    }
    RemoveIngameUI();
    // With no arguments, CancelInvoke cancels every pending Invoke on this component, including a
    // scheduled StartGame.
    CancelInvoke();

    SoundManager.Inst.StopBGM();
    m_isJudgeComplete = true;
    EventHub.IngameEnd();
    HideKeynotePanel();

    // Waits two seconds after stopping the music before sending the end packet.
    yield return Yielders.GetSecond(2f);
    SendEndPacket();
  }

  /// <summary>
  /// m_TempSycn is an absolute play-time target that moves forward in multiples of m_BeatTerm. Each
  /// while loop yields until PlayLength reaches it, so every step's timing depends on the steps
  /// before it.
  /// </summary>
  protected override IEnumerator Mission()
  {

    // 폭탄팀과 겹치지 않도록 슬롯 셋팅 재 배치
    if (!m_isDummyChange)
    {
      ((CharManager_Bomb_Classic)bcy).SetIngameDummyPos();
      m_isDummyChange = true;
    }

    EventHub.ChangeTeamCamera(m_BombTeam);
    m_BombUI.PlayNext();

    m_isPlayMission = true;
    // The keynote bar appears one beat after the mission starts, unless m_PauseSkip is set.
    m_TempSycn += m_BeatTerm;
    while (PlayLength < m_TempSycn)
    {
      yield return null;
    }

    if (!m_PauseSkip)
    {
      m_Keynote.EnableKeynoteBar(true);
    }

    // Dancing starts 2.7 beats later, at 3.7 beats.
    m_TempSycn += m_BeatTerm * 2.7f;
    while (PlayLength < m_TempSycn)
    {
      yield return null;
    }

    bcy.Dance(m_NowDouble, m_DanceNum[m_NowMission]);

    // 한박자
    for (int i = 0; i < 4; i++)
    {
      m_isInputEnd = false;

      // The 0.3 on the first pass brings the first input to exactly 4 beats (1 + 2.7 + 0.3). Later
      // passes add Pre_InputTime instead.
      if (i == 0)
      {
        m_TempSycn += m_BeatTerm * 0.3f;
      }
      else
      {
        m_TempSycn += m_BeatTerm * Pre_InputTime;
      }

      while (PlayLength < m_TempSycn)
      {
        yield return null;
      }

      // Input for the slot opens here and closes at EndBeat, Revision_InputTime beats later.
      m_Keynote.StartBeat(m_NowSlot, m_KeyPattern[m_NowSlot].IsSpace);
      if (m_NowDouble)
      {
        // In a double mission, the key 4 slots ahead is shown at the same time as the current one.
        m_Keynote.NextKeynote(m_NowSlot, m_KeyPattern[m_NowSlot + 4]); // 더블형식일 경우 뒤에 나올 쿼터키도 같이 출력해준다
      }

      m_TempSycn += m_BeatTerm * Revision_InputTime;
      while (PlayLength < m_TempSycn)
      {
        yield return null;
      }
      EndBeat();
    }

    // 더블형식일 경우 추가로한번 돌린다
    if (m_NowDouble)
    {
      // A second run of 4 beats makes 8 in total, which matches the divisor of 8 that MissionJudge
      // uses for double missions.
      for (int i = 0; i < 4; i++)
      {
        m_isInputEnd = false;
        m_TempSycn += m_BeatTerm * Pre_InputTime;
        while (PlayLength < m_TempSycn)
        {
          yield return null;
        }

        m_Keynote.StartBeat(m_NowSlot, m_KeyPattern[m_NowSlot].IsSpace);

        m_TempSycn += m_BeatTerm * Revision_InputTime;
        while (PlayLength < m_TempSycn)
        {
          yield return null;
        }
        EndBeat();
      }

      m_TempSycn += m_BeatTerm * Pre_InputTime;
      while (PlayLength < m_TempSycn)
      {
        yield return null;
      }
      // Input is closed before judging.
      m_isInputEnd = true;

      MissionJudge(m_NowDouble);
    }
    else
    {
      m_TempSycn += m_BeatTerm * Pre_InputTime;
      while (PlayLength < m_TempSycn)
      {
        yield return null;
      }
      m_isInputEnd = true;

      MissionJudge(m_NowDouble);
    }
  }


  private void RecvInit_Bomb(TEAM _bombTeam, TEAM[] _team, uint[] _life, uint[] _user1, uint[] _user2, uint[] _user3, uint[] _win, uint[] _draw, uint[] lose)
  {
    // 맨 처음 폭탄 어느 팀에게 있는가
    m_BombTeam = _bombTeam;

    // Only the bomb team is taken from this message; the other arrays are not read here.
    m_isRecvInit = true;
  }

  private void RecvScoreBoardData_Bomb(byte result, uint _nowBombUser, TEAM _nowBombTeam, byte _nowBombPower, uint _nextBombUser, TEAM _nextBombTeam, byte _nextBombPower, uint teamALife, uint teamBLife)
  {
    // The next bomb holder's team becomes the current bomb team.
    m_BombTeam = _nextBombTeam;

    // 폭탄 팀에게 카메라 전환
    if (!NowDanceTime && m_isPlayMission)
    {
      EventHub.ChangeTeamCamera(m_BombTeam);
    }
      
  }

  /// <summary>
  /// The mission score is a percentage of the maximum, which is 4 or 8 beats times KeySuccessValue.
  /// A single mission whose total equals 3 × KeySuccessValue scores 75.
  /// </summary>
  protected override void MissionJudge(bool _isDouble)
  {
    // Missions that finish after the game has ended are neither scored nor sent.
    if (m_EndGame) return;

    float JudgeSuccess = 0;
    if (_isDouble)
    {
      // 파인 , 쿨 , 노멀 , 배드 , 미스
      JudgeSuccess = ((float)m_Beat_Total_Value / ((float)(8f * (int)ClassicDefine.KeySuccessValue))) * 100f;
    }
    else
    {
      JudgeSuccess = ((float)m_Beat_Total_Value / ((float)(4f * (int)ClassicDefine.KeySuccessValue))) * 100f;
    }

    // 판정
    if (JudgeSuccess == 100f)
    {
      // Only an exact 100 gives WOW, which also triggers LuckyCoin.
      m_Net.SendScore(bda, PlayerScore, MISSION_JUDGE.WOW, m_FeverCount, m_Combo);

      EventHub.MissionJudge(MISSION_JUDGE.WOW);

      LuckyCoin();

      m_Wow++;

      EventHub.Judge_Wow();
    }
    else
    {

      // Thresholds are checked from highest to lowest, and the first one met decides the grade.
      if (JudgeSuccess >= ClassicDefine.Cool)
      {
        m_Net.SendScore(bda, PlayerScore, MISSION_JUDGE.COOL, m_FeverCount, m_Combo);
        EventHub.MissionJudge(MISSION_JUDGE.COOL);
        m_Cool++;
      }
      else if (JudgeSuccess >= ClassicDefine.Normal)
      {
        m_Net.SendScore(bda, PlayerScore, MISSION_JUDGE.NORMAL, m_FeverCount, m_Combo);
        EventHub.MissionJudge(MISSION_JUDGE.NORMAL);
        m_Normal++;
      }
      else if (JudgeSuccess >= ClassicDefine.Bad)
      {
        m_Net.SendScore(bda, PlayerScore, MISSION_JUDGE.BAD, m_FeverCount, m_Combo);
        EventHub.MissionJudge(MISSION_JUDGE.BAD);
        m_Bad++;
      }
      else
      {
        m_Net.SendScore(bda, PlayerScore, MISSION_JUDGE.MISS, m_FeverCount, m_Combo);
        EventHub.MissionJudge(MISSION_JUDGE.MISS);
        m_Miss++;

      }
    }

    if (!m_IsTotalScore)
    {
      PlayerScore = 0;
    }
    m_Beat_Total_Value = 0;
    // bda, passed first to SendScore, goes up by one for each judged mission.
    bda++;

    int MissionNoteNum = m_patternManager.m_Keynote.Length[m_NowMission];
    HideKeynotePanel();

    // Stops score-board events from moving the camera until the next Mission starts.
    m_isPlayMission = false;
  }


  protected override void DanceTime()
  {
    base.DanceTime();

    // The winning team comes from the bomb UI, and the score manager supplies its slots for the
    // characters and the spotlights.
    TEAM winTeam = m_BombUI.GetWinner();

    // 우승한 팀원 3명의 IDX 가져옴
    int[] winSlot = m_ScoreMgr_TS.GetWinnerSlot(winTeam);
    ((CharManager_Bomb_Classic)bcy).DanceTime(winSlot, winTeam);

    //Spotlight셋팅
    SpotlightManager.Inst.SetSpotlightUserSlot(winSlot);

    // 밤무대 보여주고
    SpotlightManager.Inst.ShowFeverEffect();

    // 스팟라이트 On
    SpotlightManager.Inst.OnSpotLight();

    // 폭탄 깜빡임 종료
    m_BombUI.PauseDangerEffect(true);

    // 카메라 셋팅
    m_CameraCtrl.StartDanceCamera();
  }

  /// <summary>
  /// Stops the key, timeline and mission coroutines if they are running, marks the game ended, and
  /// closes input.
  /// </summary>
  protected override void RemoveIngameUI()
  {
    if (m_keystartCoroutine != null)
    {
      StopCoroutine(m_keystartCoroutine);
    }

    if (m_timelineCoroutine != null)
    {
      StopCoroutine(m_timelineCoroutine);
    }

    if (m_missionCoroutine != null)
    {
      StopCoroutine(m_missionCoroutine);
    }

    m_EndGame = true;



    // Reseeds Unity's Random from the product of the player UID and the current tick, cast to int.
    Random.seed = (int)(PlayerInfo.Inst.m_UID * TimeManager.GetTick());
    m_isInputEnd = true;
  }

  /// <summary>
  /// Restores the danger effect and the bomb-team camera. The characters leave dance time only if
  /// more missions remain, and OffSpotlight is told whether the game continues.
  /// </summary>
  protected override void EndDanceTime()
  {
    base.EndDanceTime();

    m_BombUI.PauseDangerEffect(false);

    m_CameraCtrl.EndDanceCamera();
    EventHub.ChangeTeamCamera(m_BombTeam);

    if(!isEndGame)
    {
      ((CharManager_Bomb_Classic)bcy).DanceTimeEnd();
    }

    SpotlightManager.Inst.OffSpotlight(!isEndGame);
  }

  protected override IEnumerator Quit()
  {
    // Waits frame by frame until the result has arrived.
    while (!m_ScoreMgr_TS.m_isRecvResult)
    {
      yield return Yielders.EndOfFrame;
    }

    // The outro sequence plays only in FAMBOMB_CLASSIC. Other modes go straight to the result
    // screen.
    if (m_Mode == GAMEMODE.FAMBOMB_CLASSIC)
    {
      if (NowDanceTime) EndDanceTime();
      m_BombUI.PauseDangerEffect(true);

      m_CameraCtrl.EndingCam();
      EventHub.HideNameTag(true);
      CustomFunction.DarkChangeStage(true);

      UIManager.Inst.UIObj(UITYPE.BOMB_INTRO).SetActive(false);
      UIManager.Inst.UIObj(UITYPE.INGAME_SHORTCUT).SetActive(false);
      UIManager.Inst.UIObj(UITYPE.CLASSIC_MUSICINFO).SetActive(false);

      TEAM winTeam = m_BombUI.GetWinner();

      m_BombUI.StartOutro();
      ((CharManager_Bomb_Classic)bcy).Ending(winTeam);

      GameObject particle = UIManager.Inst.UIObj(UITYPE.BOMB_ENDING_EFFECT);
      CustomFunction.RefreshShader(particle);
      particle.SetActive(true);

      SpotlightManager.Inst.TurnOnSpotlight(ColorEnum.WHITE);

      SoundManager.Inst.PlaySE(eSoundEffect.SE_BS_Outro);

      yield return Yielders.GetSecond(2.5f);
      // Turning the effect off and on again makes it play a second time.
      particle.SetActive(false);
      particle.SetActive(true);

      yield return Yielders.GetSecond(2.5f);
    }

    // The result UI is created, then the code waits for it to load and become active before
    // filling it.
    UIManager.Inst.CreateUI(UITYPE.GAMERESULT);
    while (!UIManager.Inst.Loaded(UITYPE.GAMERESULT))
    {
      yield return Yielders.EndOfFrame;
    }

    GameResult temp = UIManager.Inst.UIObj(UITYPE.GAMERESULT).GetComponent<GameResult>();
    // BOMB_CLASSIC is passed in both modes.
    temp.SetMode(GAMEMODE.BOMB_CLASSIC);
    while (!temp.IsActive)
    {
      yield return Yielders.EndOfFrame;
    }
    temp.Setting(m_ScoreMgr_TS.m_TeamAResult, m_ScoreMgr_TS.m_TeamBResult, m_Wow, m_Cool, m_Normal, m_Bad, m_Miss, m_MaxCombo, m_BombUI.GetWinner());

    GotoNextScene();
  }
}
