/*
 * Drives the on-screen flow of a quiz round as a chain of coroutines: mini map, then question or
 * chance roulette, then the answer reveal, then back to the mini map, with one mid-game ranking
 * view after the sixth quiz and an ending animation. Each phase records itself in currentState and
 * restarts processTimer, which counts the seconds spent in that phase. ApplicationPause uses that
 * timer to restart the current phase with its elapsed time. A phase given a nonzero time while
 * already in the same state skips its setup and waits only for what remains. StopProcess halts
 * every coroutine, including the timer, so each hand-off calls it before starting the next phase.
 * Flags such as isSettingQuizInfo, isRightAnswer and isQuizChanceState carry progress between the
 * phases and the manager's network callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class IngameQuizUI : QuizUIBase
{


    /// <summary>
    /// ApplicationPause resumes MiniMap, Question, RightAnswer, Chance and RankingView. Ending has
    /// an explicit empty case, and None and Opening have no case, so pausing in those states
    /// restarts nothing.
    /// </summary>
    public enum QuizState
    {
        None = 0,
        MiniMap,
        Question,
        RightAnswer,
        Chance,
        RankingView,
        Ending,
        Opening,
    }
    /// <summary>
    /// Set once an answer is submitted and reset in the Question setup. It blocks a second
    /// submission and decides whether the question timeout still has to send a result.
    /// </summary>
    private bool isRightAnswer;
    /// <summary>
    /// Set when the question countdown ends with no answer. SetQuizResult clears it.
    /// </summary>
    private bool isLoadingRightAnswer;

    /// <summary>
    /// Keeps OnClickChance from sending more than one chance request. Each mini map pass clears it.
    /// </summary>
    private bool isClickChance;
    /// <summary>
    /// isButtonChanceState becomes true once anyone claims a chance this round and keeps the button
    /// disabled on the next map. isMyChanceActive starts true and is cleared for good when the
    /// local player claims a chance or one user or fewer remain.
    /// </summary>
    private bool isButtonChanceState,isMyChanceActive = true;

    /// <summary>
    /// Zero means the round has no chance. SettingQuizInfo sets these, and QuizResultProcess clears
    /// them after the reveal.
    /// </summary>
    private uint currentChnaceID;
    private uint currentChnaceUID;
    
    /// <summary>
    /// True while QuizChanceProcess is running. It stops StartQuiz and StartChanceSpin from
    /// starting that phase a second time. The mini map clears it.
    /// </summary>
    private bool isQuizChanceState;
    /// <summary>
    /// Set when question data is ready and cleared by SetQuizResult. The mini map waits on it
    /// before starting the quiz and only requests a new quiz while it is false.
    /// </summary>
    private bool isSettingQuizInfo;
    /// <summary>
    /// Set once the mid-game ranking has been shown or skipped. It also shifts the map index by one
    /// from slot 6 onward.
    /// </summary>
    private bool isRanking;
    private bool isStartSpin;
    /// <summary>
    /// Result of comparing the observer's local pick with the server answer.
    /// SettingQuizInfoComplete resets it to false.
    /// </summary>
    private bool isObserverRightAnswer;
   
  
    /// <summary>
    /// The answer an observer picked. It is stored locally because observers do not send their
    /// answer through QuizResult.
    /// </summary>
    private string observerAnswer = string.Empty;
    public QuizState currentState = QuizState.None;

    public QUIZDATA currentQuizData { get; set; }

    public GameObject goNonTouch;
    [HideInInspector]
    public GameObject goChatwindow;
    public GameObject goEnding;
    public UIButton btChance;
    public UIAtlas uiAtlas;

    public QuizQuestionPanel quizQuestionPanel;
    public QuizRightAnswerPanel quizRightAnswerPanel;
    public QuizMapPanel quizMapPanel;
    public QuizChancePanel quizChancePanel;
    public QuizRanking quizRanking;

    public Transform[] tfEndingLable;
    public Transform[] tfEndingPosition_End;
    public Transform tfEndingPosition_Start;

   
   
    protected override void Awake()
    {
        base.Awake();
       
        // Paired with the unsubscribe in OnDestroy. Each removed user triggers a user-count check.
        EventHub.Inst.OnRemoveUser += RemoveUser;
      
        // The answer panel reports the picked answer through RightAnswer.
        quizRightAnswerPanel.delegateRightAnswer = RightAnswer;
        goNonTouch.SetActive(false);
        btChance.gameObject.SetActive(false);
        goEnding.SetActive(false);
    }

    void OnDestroy()
    {
       
        EventHub.Inst.OnRemoveUser -= RemoveUser;
    }

    private void RemoveUser(uint _uid)
    {
        CheckUserCount();
    }

    /// <summary>
    /// StopAllCoroutines also stops the phase timer and any running phase. Callers start the next
    /// phase only after this call.
    /// </summary>
    public void StopProcess()
    {
        
        StopAllCoroutines();
        btChance.gameObject.SetActive(false);
        quizRanking.Hide();
        quizMapPanel.HideMap();
        quizQuestionPanel.ImmediatelyHide();
        quizRightAnswerPanel.ImmediatelyHide();
        quizChancePanel.Hide();
    }

    /// <summary>
    /// Once one user or fewer remain, the chance button is hidden and never shown again for the
    /// local player.
    /// </summary>
    public void CheckUserCount()
    {
        if (InGameManager_Quiz.instance.charManager.UserCount <= 1)
        {
            btChance.gameObject.SetActive(false);
            isMyChanceActive = false;
        }
    }

    /// <summary>
    /// Seconds spent in the current phase. CheckProccesTime can seed it, and IeCheckProccesTime
    /// adds frame time to it.
    /// </summary>
    float processTimer;
	IEnumerator ieCheckProccesTime;
    public void StartMiniMap( float time = 0.0f )
    {
        // A count above 6 means the mid-game ranking slot has already passed, so it is marked as
        // done. The mini map then neither shows it nor misplaces the map index.
        if (InGameManager_Quiz.instance.QuizCount > 6)
        {
            isRanking = true;
        }

        StartCoroutine(QuizMiniMapProcess(time));
    }

    public void SettingQuizInfo(uint quizID)
    {
        SettingQuizInfo(quizID, 0, 0);
    }

    /// <summary>
    /// A chance with ID 0, or a chance entry whose isQuestion is false, leaves currentQuizData
    /// null, so the round has no question. An unknown chance ID returns before completion, so
    /// isSettingQuizInfo stays false and the mini map keeps waiting.
    /// </summary>
    public void SettingQuizInfo(uint quizID, uint chanceID,uint chanceUID)
    {
        currentChnaceID = chanceID;
        currentChnaceUID = chanceUID;
        currentQuizData = null;
        observerAnswer = string.Empty;

        if (quizID != 0)
        {
            if (TableManager.Inst.m_QuizTable.ContainsKey((int)quizID))
            {
                currentQuizData = TableManager.Inst.m_QuizTable[(int)quizID];

                if (chanceUID != 0)//찬스
                {
                    if (chanceID != 0)
                    {
                        if (TableManager.Inst.m_QuizChanceTable.ContainsKey((int)chanceID))
                        {
                            QUIZ_CHANCE_DATA _data = TableManager.Inst.m_QuizChanceTable[(int)chanceID];
                            if (!_data.isQuestion)
                                currentQuizData = null;
                        }

                        else
                        {
                            ErrorPopup.Popup("SettingQuizInfo QuizChanceTable Not ID : " + chanceID);
                            return;
                        }
                    }
                    else
                    {
                        currentQuizData = null;
                    }

                    // The roulette target is set for every chance round, including chanceID 0.
                    quizChancePanel.rouletteController.SettingTarget(chanceID);
                    quizChancePanel.rouletteController.ReadyRotation();
                }

                if (currentQuizData != null)
                {
                    quizRightAnswerPanel.SettingRightAnswer(currentQuizData);
                }
            }
            else
            {
                UnityEngine.Debug.LogError("QuizTable Not ID : " + quizID);
            }

            // When the quiz has an image, completion is deferred to the download callback.
            if (currentQuizData != null && currentQuizData.Image != null)
            {
                InGameManager_Quiz.instance.DownLoadImage(currentQuizData.ID, SettingQuizInfoComplete);
            }
            else
            {
                SettingQuizInfoComplete();
            }
        }
        else
        {
            // Quiz ID 0 only logs, so completion never runs.
            UnityEngine.Debug.LogError("QuizTable Not ID : " + quizID);
        }
    }

    private void SettingQuizInfoComplete()
    {
        if (currentQuizData != null)
        {
            
            // A chance question shows order -1. A normal quiz shows the running QuizCount.
            int order = currentChnaceID != 0 ? -1 : InGameManager_Quiz.instance.QuizCount;
            quizQuestionPanel.SettingQuestion(currentQuizData, order);
        }

        isObserverRightAnswer = false;
        // Setting this releases the wait loop in QuizMiniMapProcess.
        isSettingQuizInfo = true;
        isButtonChanceState = false;
    }

    /// <summary>
    /// Players send the pick to the manager. Observers keep it locally and only play a sound. The
    /// isRightAnswer check makes the first call win.
    /// </summary>
    private void RightAnswer( string rightAnswer )
    {
        if (isRightAnswer)
            return;

        HideRightAnswerPanel();

        if (!PlayerInfo.Inst.IsObserver)
        {
            InGameManager_Quiz.instance.QuizResult( rightAnswer );
        }
        else
        {
            observerAnswer = rightAnswer;
            PlaySound("QZ_Choose", false, false, true);
        }

        isRightAnswer = true;
    }

    /// <summary>
    /// Observers are scored here by string comparison with the server answer. Players are recorded
    /// on the map only for non-chance rounds. Clearing isSettingQuizInfo lets the next mini map
    /// request a new quiz.
    /// </summary>
    public void SetQuizResult(string answer, bool isSuccess, bool isChance)
    {
        if (isLoadingRightAnswer)
        {
            isLoadingRightAnswer = false;
        }

        if (currentQuizData != null)
		{
           if( PlayerInfo.Inst.IsObserver )
            {
                isObserverRightAnswer = answer == observerAnswer;

                InGameManager_Quiz.instance.MyQuizResultData.EndTime();
                InGameManager_Quiz.instance.MyQuizResultData.SetQuizState(InGameManager_Quiz.instance.QuizCount, isObserverRightAnswer, currentQuizData.Type);
                quizMapPanel.SetQuizState(InGameManager_Quiz.instance.QuizCount, isObserverRightAnswer);
            }
        }

        if (!isChance && currentQuizData != null && !PlayerInfo.Inst.IsObserver)
        {
            InGameManager_Quiz.instance.MyQuizResultData.SetQuizState(InGameManager_Quiz.instance.QuizCount, isSuccess, currentQuizData.Type);
            quizMapPanel.SetQuizState(InGameManager_Quiz.instance.QuizCount, isSuccess);
        }
        isSettingQuizInfo = false;
    }

    public void QuizResult(string answer, bool isChance, float time = 0.0f)
    {
       
        // The observer sound relies on isObserverRightAnswer from SetQuizResult for this round.
        // Without that call it is still false from SettingQuizInfoComplete.
        if (!isChance && currentQuizData != null && PlayerInfo.Inst.IsObserver)
		{
            if (!isRightAnswer)
			{
                HideRightAnswerPanel();
            }
			
            PlaySound(isObserverRightAnswer ? "QZ_Result_Correct" : "QZ_Result_Wrong", false, false, true);
        }

        StopProcess();
        StartCoroutine(QuizResultProcess(answer, time));
    }

    /// <summary>
    /// The ranking lasts 8 s. Resuming at 3 waits 5 s. Resuming at 10 skips the wait and passes 2 s
    /// on to the mini map. A resumed run skips setup, so both rank entries stay null and the name
    /// tags are not restored here.
    /// </summary>
    private IEnumerator RankingViewTime(float time = 0.0f)
    {
        CharManager_Quiz.CharData firstCharData = null;
        CharManager_Quiz.CharData secondCharData = null;

        if (time == 0 || currentState != QuizState.RankingView)
        {
            currentState = QuizState.RankingView;
            CheckProccesTime(time);

            PlaySound("QZ_MiddleRanking", false, false, true);

            InGameManager_Quiz.instance.cameraCtrl.SetEmotionActive(false);
            InGameManager_Quiz.instance.charManager.SetEmotionEnable(false);
            goChatwindow.SetActive(false);

            firstCharData = InGameManager_Quiz.instance.charManager.GetRank(1);
            secondCharData = InGameManager_Quiz.instance.charManager.GetRank(2);
            // King mode focuses the camera on the top two players and shows their gold. Other
            // modes show the first-ranked user's team.
            if (SceneManager.NowScene == SCENE.INGAME_QUIZ_KING)
            {
                Transform tfFist = firstCharData.tableUI.mainObj.transform;
                Transform tfSecond = secondCharData.tableUI.mainObj.transform;
                InGameManager_Quiz.instance.cameraCtrl.SetRanking(tfFist, tfSecond, firstCharData.userInfo.Figure, secondCharData.userInfo.Figure);

                quizRanking.SettingShow(firstCharData.userInfo.NickName, (int)firstCharData.amountGold, secondCharData.userInfo.NickName, (int)secondCharData.amountGold);
               
                firstCharData.nameTag.Hide(true);
                secondCharData.nameTag.Hide(true);
                firstCharData.charCtrl.m_AniCtrl.PlayEmotion("Fun", -1, 0.95f);
                secondCharData.charCtrl.m_AniCtrl.PlayEmotion("Second",-1, 0.95f);
            }
            else
            {
                quizRanking.SettingShow(firstCharData.userInfo.m_Team);
                InGameManager_Quiz.instance.cameraCtrl.SetTeamRanking();
                InGameManager_Quiz.instance.charManager.FirstUserCenterFocusUser(false);
            }
        }

        float rankingTime = 0;
        if (8.0f > time)
        {
            yield return new WaitForSeconds(8.0f - time);
        }
        else
        {
            rankingTime = time - 8.0f;
        }

        if (SceneManager.NowScene == SCENE.INGAME_QUIZ_TEAM)
        {
            InGameManager_Quiz.instance.charManager.ReturnUser();
        }
        if (firstCharData != null)
        {
            firstCharData.nameTag.Hide(false);
        }
        if (secondCharData != null)
        {
            secondCharData.nameTag.Hide(false);
        }
        quizRanking.Hide();

        goChatwindow.SetActive(true);
        InGameManager_Quiz.instance.cameraCtrl.SetDefault();
        InGameManager_Quiz.instance.cameraCtrl.SetEmotionActive(true);
        InGameManager_Quiz.instance.charManager.SetEmotionEnable(true);
        StopProcess();
        StartCoroutine(QuizMiniMapProcess(rankingTime));
    }

    private IEnumerator QuizMiniMapProcess(float time = 0.0f)
	{
		quizQuestionPanel.ImmediatelyHide();
		int index = InGameManager_Quiz.instance.QuizCount;
		// A fresh entry, or a resume from another state, runs the setup and restarts the timer. A
		// resume within the mini map keeps the accumulated time.
		if (time == 0 || currentState != QuizState.MiniMap)
		{
			currentState = QuizState.MiniMap;
			CheckProccesTime(time);

			InGameManager_Quiz.instance.charManager.SettingTableHide();
			goChatwindow.SetActive(true);
		}

		// The button appears only for quiz indices below 12. It is enabled unless a chance was
		// claimed this round, and its enabled state is left alone if the local player already
		// clicked this pass.
		if (isMyChanceActive && !PlayerInfo.Inst.IsObserver)
		{
			if (index < 12)
			{
				btChance.gameObject.SetActive(true);
			}

			if (!isClickChance)
			{
				btChance.isEnabled = !isButtonChanceState;
			}

			isClickChance = false;
		}


		// After the ranking, map slot 6 belongs to it. With QuizCount 6 and isRanking false, index
		// 6 triggers the ranking. On the next pass isRanking is true and index becomes 7.
		if (index >= 6 && isRanking)
		{
			index++;
		}


		float mapTime = quizMapPanel.ShowMap(index, time);
		while (!quizMapPanel.isDone)
		{
			yield return null;
		}
		btChance.gameObject.SetActive(false);
		if (index == 6 && !isRanking)
		{
			StopProcess();
			isRanking = true;

            // A ranking needs at least two users. Otherwise the map replays with isRanking already
            // set, so the next pass moves on.
            if (1 < InGameManager_Quiz.instance.charManager.UserCount)
            {
                StartCoroutine(RankingViewTime(mapTime));
            } 
            else 
            {
                StartCoroutine(QuizMiniMapProcess(mapTime));
            }

            yield break;
        }

        isQuizChanceState = false;
        // Only asks for a quiz when none is prepared, then waits for SettingQuizInfoComplete.
        if (!isSettingQuizInfo)
        {
            InGameManager_Quiz.instance.QuizStart( false );
        }

        while (!isSettingQuizInfo)
        {
            yield return null;
        }
        quizMapPanel.HideMap();

        StartQuiz();
    }

    /// <summary>
    /// UID 0 goes to the question. Any other UID opens the chance phase unless it is already
    /// running.
    /// </summary>
    public void StartQuiz()
    {
        if ( currentChnaceUID == 0 )
        {
            StopProcess();
            StartCoroutine(QuizStartProcess());
        }
        else if ( !isQuizChanceState )
        {
            StopProcess();
            StartCoroutine( QuizChanceProcess() );
        }
    }

    private IEnumerator QuizStartProcess( float time = 0.0f)
    {
        // The setup resets isRightAnswer, so a resumed question keeps an answer already given.
        if (time == 0 || currentState != QuizState.Question)
        {
            currentState = QuizState.Question;
            CheckProccesTime(time);

            InGameManager_Quiz.instance.cameraCtrl.SetEmotionActive(false);
            InGameManager_Quiz.instance.TargetFocusView(currentChnaceUID);

            SetPrizeMoney( 0 );

            InGameManager_Quiz.instance.charManager.SetEmotionEnable(false, currentChnaceUID);

            InGameManager_Quiz.instance.charManager.SetStandAnimation(currentChnaceUID, EStandType.Wonder, true);

            isRightAnswer = false;
        }

        // The answer panel opens only for a normal quiz or for the local chance holder. The 0.5 s
        // delay applies only on a fresh start.
        if (currentChnaceUID == 0 || currentChnaceUID == PlayerInfo.Inst.m_UID)
        {
            if (!isRightAnswer)
            {
                if (time == 0)
                {
                    yield return new WaitForSeconds(0.5f);
                }
                ShowRightAnswerPanel(time != 0);
                InGameManager_Quiz.instance.MyQuizResultData.StartTime();
            }
        }

        quizQuestionPanel.ShowQuiz(currentChnaceID, time);
        while (!quizQuestionPanel.isEndCount)
        {
            yield return null;
        }

        // If the countdown ends unanswered, the answering player lets the panel send its timeout
        // answer. Everyone else reports an empty result to the manager.
        if (!isRightAnswer)
        {
            isLoadingRightAnswer = true;
            if (currentChnaceUID == 0 || currentChnaceUID == PlayerInfo.Inst.m_UID)
            {
                quizRightAnswerPanel.TimeOverRightAnswer();
            }
            else
            {
                InGameManager_Quiz.instance.QuizResult(string.Empty);
            }
        }
    }

    /// <summary>
    /// Total phase is 6 s reveal + 0.5 s hide. Resuming at time 7 goes straight to the map with 0.5
    /// s carried over. Resuming at 6.2 waits the remaining 0.3 s and then starts the map.
    /// </summary>
    private IEnumerator QuizResultProcess(string answer, float time = 0.0f )
    {
        if (time == 0 || currentState != QuizState.RightAnswer)
        {
            StopSound( true );
            currentState = QuizState.RightAnswer;
            CheckProccesTime(time);

            InGameManager_Quiz.instance.EndFocusView(currentChnaceUID);

            if (currentQuizData != null)
            {
                if (currentQuizData.Type != EQuizType.OX)
                {
                    // Non-OX answers have their underscores removed before they are shown and
                    // matched to an option.
                    answer = answer.Replace("_", string.Empty);
                }
                quizQuestionPanel.RightanswerQuestion(answer, currentQuizData, quizRightAnswerPanel.GetObjectiveIndex(answer, answer));
            }

            // Clearing both IDs sends the next StartQuiz down the normal question path unless
            // SettingQuizInfo sets a chance again.
            currentChnaceID = currentChnaceUID = 0;

            yield return new WaitForSeconds(6.0f);

            quizQuestionPanel.HideQuiz();
            yield return new WaitForSeconds(0.5f);
           

            StartMiniMap();
        }
        else
        {
            float sumTime = 6.0f + 0.5f;
            if (sumTime > time)
            {
                if (time < 6.0f)
                {
                    yield return new WaitForSeconds(6.0f - time);
                    quizQuestionPanel.HideQuiz();

                    yield return new WaitForSeconds(0.5f);
                }
                else
                {
                    yield return new WaitForSeconds(sumTime - time);
                }
                StartMiniMap();
            }
            else
            {
                StartMiniMap(time - sumTime);
            }
        }
    }
   
    /// <summary>
    /// Only the chance holder can resume mid-phase. Others show the sync message and stop. The
    /// roulette countdown runs for 5 s minus the elapsed time.
    /// </summary>
    private IEnumerator QuizChanceProcess( float time = 0.0f)
    {
        if (time == 0 || currentState != QuizState.Chance)
        {
            quizChancePanel.Hide();
        }
        float chanceTime = 0;

        bool isMain = PlayerInfo.Inst.m_UID == currentChnaceUID;
        float spinStandbyTime = 5.0f;  // 애니메이션 대기시간

		if (!isMain && time != 0)
		{
			ShowSynchronization();
			yield break;
		}
        if (time == 0 || currentState != QuizState.Chance)
        {
            currentState = QuizState.Chance;
            CheckProccesTime(time);

            InGameManager_Quiz.instance.cameraCtrl.SetEmotionActive(false);
            isQuizChanceState = true;
            isStartSpin = false;

            string strNickName = InGameManager_Quiz.instance.charManager.GetCharacterData(currentChnaceUID).charInfo.NickName;
            quizChancePanel.Show(strNickName, currentChnaceID, isMain, spinStandbyTime - time );
        }

        if (spinStandbyTime - time > 0.0f)
        {
            quizChancePanel.SetRouletteCount(spinStandbyTime - time);

            while (!quizChancePanel.isEndCount)
            {
                yield return null;
            }

            // After the countdown, the holder spins if the roulette still accepts touch.
            if (quizChancePanel.rouletteController.isTouchActive && isMain)
            {
                InGameManager_Quiz.instance.RouletteSpin();
            }
            else if (!PlayerInfo.Inst.IsObserver && !isMain && !isStartSpin)
            {
                yield return new WaitForSeconds(3.0f);
                //옵저버를 제한 나머지 유저들 중  찬스 확률 프로세스를 진행하지 않는 유저들에 대한 방어용 코드
                //3.0f 시간에 진행이 되지 않으면 강제로 스타트
                StartChanceSpin();
            }

            while (!quizChancePanel.isEndEffect)
            {
                yield return null;
            }
        }
        else
        {
            // When resumed past the standby time, the ending effect plays and the phase runs until
            // 15.587 s. Resuming at 20 skips the wait and passes 4.587 s to the question.
            quizChancePanel.ShowEffecEnding();
            float delayTime = 15.587f;
            if (delayTime > time)
            {
                yield return new WaitForSeconds(delayTime - time);
            }
            else
            {
                chanceTime = time - delayTime;
            }
        }

        quizChancePanel.Hide();

       
        // With no question in this chance, an empty result is sent at once.
        if (currentQuizData != null)
        {
            StartCoroutine( QuizStartProcess(chanceTime) );
        }
        else
        {
            InGameManager_Quiz.instance.QuizResult( string.Empty );
        }
    }

    private IEnumerator QuizEndingProcess()
    {
        currentState = QuizState.Ending;

        goChatwindow.SetActive(false);

        // Labels start hidden and then fly in one at a time, each over 0.4 s, from the shared
        // start point to their own end point. tfEndingPosition_End needs an entry for every label.
        for (int i = 0; i < tfEndingLable.Length; i++)
        {
            tfEndingLable[i].localScale = Vector3.zero;
        }

        PlaySound("QZ_Result_Win", false, false, true);

        goEnding.SetActive(true);

        float endTime = 0.4f;
        for (int i = 0; i < tfEndingLable.Length; i++)
        {
            float time = 0;
            while (time < endTime)
            {
                float t = Mathf.Clamp01(time / endTime);

                tfEndingLable[i].position = Vector3.Lerp(tfEndingPosition_Start.position, tfEndingPosition_End[i].position, t);
                tfEndingLable[i].localScale = Vector3.Lerp(Vector3.zero, Vector3.one, t);

                time += Time.deltaTime;

                yield return null;
            }

            tfEndingLable[i].position = tfEndingPosition_End[i].position;
            tfEndingLable[i].localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Resets the timer or adds to it, then restarts the counting coroutine. Pausing 5 s in
    /// Question with 3 s elapsed gives 8.
    /// </summary>
    private void CheckProccesTime(float time, bool isReset = true)
    {
        if( isReset )
        {
            processTimer = 0.0f;
        }
        processTimer += time;

		if (ieCheckProccesTime != null)
		{
			StopCoroutine(ieCheckProccesTime);
		}
		ieCheckProccesTime = IeCheckProccesTime();
        StartCoroutine(ieCheckProccesTime);
    }
    /// <summary>
    /// Adds the scaled Time.time delta each frame. The first pass adds 0.
    /// </summary>
    IEnumerator IeCheckProccesTime()
    {
        float time = Time.time;
        while (true)
        {
            processTimer += (Time.time - time);
            time = Time.time;
            yield return null;
        }
    }

    public void EndingUI()
    {
        StopProcess();
        StartCoroutine(QuizEndingProcess());
    }
    
    public void SetPrizeMoney(int order)
    {
        if (currentQuizData == null)
        {
            UnityEngine.Debug.LogError("SetPrizeMoney Not currentQuizData");
            return;
        }

        int amount = 0;
        // Rows are indexed by Difficulty - 1, so difficulty 1 uses row 0.
        QUIZ_REWARD_DATA data = InGameManager_Quiz.instance.QuizRewardData[currentQuizData.Difficulty - 1];

        // An order outside the rewards array leaves the amount at 0. In team mode the order is
        // replaced by TeamOrder, and the amount is raised by 20% and rounded, so 100 becomes 120.
        if (data.Rewards.Length > order)
        {
            if (SceneManager.NowScene == SCENE.INGAME_QUIZ_TEAM)
            {
                order = QuizTableUI.TeamOrder;
            }
            amount = data.Rewards[order];
            if (SceneManager.NowScene == SCENE.INGAME_QUIZ_TEAM)
            {
                amount = Mathf.RoundToInt(amount * 1.2f);
            }
        }

        quizQuestionPanel.SetPrizeMoney(order, amount);
    }

    public void ShowRightAnswerPanel( bool isImmediately = false )
    {
        // goNonTouch is toggled together with the answer panel, both here and in
        // HideRightAnswerPanel.
        goNonTouch.SetActive(true);
        quizRightAnswerPanel.Show( isImmediately );
    }

    public void HideRightAnswerPanel()
    {
        goNonTouch.SetActive(false);
        quizRightAnswerPanel.Hide();
    }

    /// <summary>
    /// The claimant's button is hidden for good. Others only have it disabled, and
    /// isButtonChanceState keeps it disabled until the next quiz info arrives.
    /// </summary>
    public void ChanceState(uint UID)
    {
        if (PlayerInfo.Inst.m_UID == UID)
        {
            btChance.gameObject.SetActive(false);
            isMyChanceActive = false;
        }
        else
        {
            btChance.isEnabled = false;
        }

        isButtonChanceState = true;
    }

    public void StartChanceSpin()
    {
        if (isStartSpin) 
        {
            return;
        }

        if (!isSettingQuizInfo)
        {
            UnityEngine.Debug.LogError("OnClickRoulette() Not SettingQuizInfo!!");
            return;
        }

        // A spin that arrives before the chance phase has begun, for example during the map,
        // starts that phase first.
        if (!isQuizChanceState)
        {
            if (currentChnaceUID == 0)
            {
                UnityEngine.Debug.LogError("OnClickRoulette() Not ChanceState!!");
                return;
            }

            quizMapPanel.HideMap();

            StopProcess();
            StartCoroutine(QuizChanceProcess());
        }

        // isStartSpin is set after the coroutine starts because that coroutine's setup resets it
        // to false.
        quizChancePanel.StartSpin();
        isStartSpin = true;
    }

    public void OnClickChance()
    {
        if (!isClickChance)
        {
            InGameManager_Quiz.instance.QuizStart(true);
            isClickChance = true;
        }
    }

    public void OnClickRoulette()
    {
        InGameManager_Quiz.instance.RouletteSpin();
    }

    public void ShowSynchronization()
    {
        StopProcess();
        quizQuestionPanel.PrintSynchronization();
    }

    public void ApplicationPause(float durationTime)
    {
        // The pause duration is added to the elapsed time, and the phase restarts with the total.
        // Ending is not restarted, so its label animation stops where it was.
        StopAllCoroutines();

        switch (currentState)
        {
            case QuizState.MiniMap:
                CheckProccesTime(durationTime, false);
                StartCoroutine(QuizMiniMapProcess(processTimer));
                break;

            case QuizState.Question:
                CheckProccesTime(durationTime, false);
                StartCoroutine(QuizStartProcess(processTimer));
                break;

            case QuizState.RightAnswer:
                CheckProccesTime(durationTime, false);
                StartCoroutine(QuizResultProcess(string.Empty, processTimer));
                break;

            case QuizState.Chance:
                CheckProccesTime(durationTime, false);
                StartCoroutine(QuizChanceProcess(processTimer));
                break;

            case QuizState.RankingView:
                CheckProccesTime(durationTime, false);
                StartCoroutine(RankingViewTime(processTimer));
                break;
            case QuizState.Ending:
                break;
        }
    }
}
