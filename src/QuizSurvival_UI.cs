using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuizSurvival_UI : QuizUIBase {
    //! 변수(QuizPanel)
    // 퀴즈 오른쪽 배너
    public QuizSurvival_Reward m_Reward;
    public QuizSurvival_Coupon m_Coupon;
    public QuizSurvival_Rank m_Rank;
    // 정답 표시창
    public QuizRightanswer m_RightAnswer;
    // 정답 선택창
    public QuizRightAnswerPanel quizRightAnswerPanel;
    // 통계
    public QuizSurvival_Statistics m_Statistics;

    // 화면 패널 레퍼런스
    public GameObject m_QuizGroup;
    public GameObject m_EtcGroup;

    // 최근 상태
    private PanelState m_NowState;
    
    // 패널 스크립트
    private QuizSurvival_EtcPanel EtcPanel;
    private QuizSurvival_QuestionPanel QuestionPanel;
    // 문제 창
    public QuizSurvival_QuestionPanel quizQuestionPanel;

    public QuizSurvival_Countdown m_Countdown;

    // 현재 받은 데이터
    public QUIZDATA currentQuizData { get; set; }

    public UILabel m_LuckyNum;
    public UILabel m_LuckyPopupNotice;

    public GameObject m_LuckyPopup;

    // 정답을 맞췄는지 더블 처리
    private bool isRightAnswer = false;

    // 표시, 통계 여부
    public bool StatisticsShow { get { return m_Statistics.m_isShow; } }

    // 현재 선택한 행운번호
    private QuizSurvival_LuckyNumButton m_NowSelect;

    private uint m_TempPrize;
    private uint m_TempSurvivor;

    // 현재 패널의 상태
    private enum PanelState {
        None,
        Waiting,
        Ready,
        Quiz,
        Result
    }

    private string m_NowRightAnswer = string.Empty;

    #region Init
    // Use this for initialization
    void Start() {
        EtcPanel = gameObject.GetComponentInChildren<QuizSurvival_EtcPanel>();
        QuestionPanel = gameObject.GetComponentInChildren<QuizSurvival_QuestionPanel>();

        // 게임 유저 카운트 이벤트
        ChangeState(PanelState.Waiting);

        // 쿠폰 게이지
        m_Coupon.SetCount_Immediately(PlayerInfo.Inst.CouponGauge);

        // 이벤트정보를 갱신하라는 이벤트
        EventHub.Inst.OnQuizEventInfo += QuizEventInfo;

        // 정답을 선택하면 결과를 알려주는 델리게이트
        quizRightAnswerPanel.delegateRightAnswer = new QuizRightAnswerPanel.DelegateRightAnswer(RightAnswer);

        // 결과창은 숨겨둔다.
        m_RightAnswer.Hide();

        // 행운번호 팝업 기본 표기
        m_LuckyPopup.SetActive(false);

        m_LuckyPopupNotice.text = TextManager.Inst.GetText(TextEnum.QuizEvent_LuckyNumber);
    }
    private void OnDestroy() {
        EventHub.Inst.OnQuizEventInfo -= QuizEventInfo;
    }
    #endregion

    // 퀴즈 정보를 받는다.
    public void SettingQuizInfo(uint quizID) {
        // 퀴즈 화면으로 바꾸고
        if (m_NowState != PanelState.Quiz) {
            // Wait 상태면 Quiz 상태로 바꿔준다.
            ChangeState(PanelState.Quiz);
        }

        // 랭크를 초기화 해주고
        m_Rank.SetRank(string.Empty, string.Empty, string.Empty);

        // 데이터 초기화
        currentQuizData = null;
        m_RightAnswer.Hide();
        m_NowRightAnswer = string.Empty;

        // A quiz ID of zero skips the table lookup and question setup but still starts the timer
        // and answer panel.
        if (quizID != 0) {
            // 퀴즈 데이터 변환
            if (TableManager.Inst.m_QuizTable.ContainsKey((int)quizID)) {
                // 그에 맞는 퀴즈정보 가져오기
                currentQuizData = TableManager.Inst.m_QuizTable[(int)quizID];

                if (currentQuizData != null) {
                    // 정답 선택창에 정답 넘겨주기
                    quizRightAnswerPanel.SettingRightAnswer(currentQuizData);
                }
            }
            else {
                // 없는 ID.
                ErrorPopup.Popup("QuizTable Not ID : " + quizID);
            }

            // The question panel is set up even when the ID was not found, so currentQuizData can
            // be null here.
            int quizIndex = IngameManager_QuizSurvival.instance.QuizIndex;
            quizQuestionPanel.SettingQuestion(currentQuizData, quizIndex);
        }

        // 퀴즈 진행.
        StartCoroutine(QuizStartProcess());
    }

    /// <summary>
    /// Runs once per question; isRightAnswer is reset here so RightAnswer accepts exactly one
    /// choice per question.
    /// </summary>
    IEnumerator QuizStartProcess() {
        // 타이머 시작한다.
        quizQuestionPanel.StartTimer();

        // 정답을 선택하지 못한 상태이므로 false
        isRightAnswer = false;

        // 정답 선택창 보여주고
        ShowRightAnswerPanel();

        // 정답 선택 또는 타임오버가 될때까지
        while (!quizQuestionPanel.isEndCount)
            yield return null;

        // 타임오버가 되었을시 오답 처리.
        if (!isRightAnswer) {
            // Only reached when the timer ended with no answer chosen, so a time-out is always
            // reported as a wrong answer.
            quizRightAnswerPanel.TimeOverRightAnswer();
        }
    }

    /// <summary>
    /// 서버 딜레이에 따라 남은 문제수와 오른쪽 배너가 초기화 되지 않는 버그 수정
    /// </summary>
    public void Timer(int _count, QUIZDATA _data, int _index) {
        // 퀴즈 화면으로 바꾸고
        if (m_NowState != PanelState.Quiz) {
            // Wait 상태면 Quiz 상태로 바꿔준다.
            ChangeState(PanelState.Quiz);
        }

        // 데이터 재정의
        quizQuestionPanel.StartTimer(_count, _data, _index);

    }

    // 선택한 정답에 따른 결과
    void RightAnswer(string rightAnswer) {
        // 이미 응답했거나
        if (isRightAnswer) {
            // A second tap after answering is ignored, so QuizResult is sent at most once per
            // question.
            return;
        }

        // 선택 사운드 소스
        IngameManager_QuizSurvival.instance.Select();

        // 응답했으니 정답 선택창 닫고
        HideRightAnswerPanel();

        // 결과를 보내준다.        
        IngameManager_QuizSurvival.instance.QuizResult(rightAnswer);

        // 정답을 저장해둔다.
        m_NowRightAnswer = rightAnswer;

        // Set last so the guard above stays open until the answer has been sent and stored.
        isRightAnswer = true;
    }

    #region Panel State
    /// <summary>
    /// 퀴즈 대기실 설정
    /// </summary>
    public void SetTime() {
        // 클라이언트에서는 시간과 퍼센트를 계산하지 않고 서버의 정보를 이용하여 갱신한다.
        EtcPanel.SetTime(PlayerInfo.Inst.QuizEventInfo.EventTime, 1800f, true);
    }

    /// <summary>
    /// 퀴즈 중간 퇴장
    /// </summary>
    public void SetTime_Quit() {
        // The leave countdown is always 60 seconds from now, unlike the waiting room which uses
        // the server's event time.
        EtcPanel.SetTime(TimeManager.GetDateTime().AddSeconds(60d), 60f, false);
    }

    // 정답 선택 화면 보여주기
    public void ShowRightAnswerPanel() {
        quizRightAnswerPanel.Show(false);
    }

    // 정답 선택 화면 가리기
    public void HideRightAnswerPanel() {
        quizRightAnswerPanel.Hide();
    }

    // 문제에 정답 표시
    public void RightanswerQuestion(string answer, bool _isSuccess) {
        // m_NowRightAnswer is the player's own pick, empty if they never answered; answer is what
        // the question panel marks.
        string ox = m_NowRightAnswer;

        if (currentQuizData == null)
            return;

        // 주관식 또는 객관식이면 말머리를 지워준다.
        if (currentQuizData.Type != EQuizType.OX) {
            // Answer strings carry "_" as a prefix marker; it is stripped so both sides compare as
            // plain text.
            ox = ox.Replace("_", string.Empty);
            answer = answer.Replace("_", string.Empty);
        }


        if (currentQuizData.Type == EQuizType.OBJECTIVE) {
            // 객관식만 넉넉한 사이즈로 만들어줬기 때문에 정답 비교
            int index = quizRightAnswerPanel.GetObjectiveIndex(answer, answer);
            quizQuestionPanel.RightanswerQuestion(currentQuizData, answer, index);

            // The second lookup maps the player's pick to a choice number for the result window.
            index = quizRightAnswerPanel.GetObjectiveIndex(answer, ox);
            ox = CustomFunction.GetQuizIndexToString(index);
        }
        else
            quizQuestionPanel.RightanswerQuestion(currentQuizData, answer, -1);

        // 정답설명도 보낸다.
        m_RightAnswer.Show(currentQuizData.Type, ox, _isSuccess);
    }

    /// <summary>
    /// 대기실에서 방치안된 유저가 중간 퇴장
    /// </summary>
    public void QuitButton() {
        UIManager.Inst.Popup_YesOrNo(TextEnum.Scene_GotoLobby, null);

        // The handler is attached after the popup opens and detaches itself on the first reply, so
        // each press listens once.
        EventHub.Inst.OnYesOrNoSquence += Inst_OnYesOrNoSquence;
    }

    /// <summary>
    /// 퀴즈 시작 준비
    /// </summary>
    public void Ready() {
        ChangeState(PanelState.Ready);

        m_LuckyPopup.SetActive(true);
    }

    /// <summary>
    /// Every state change goes through here; Ready leaves panel visibility unchanged and only
    /// starts the entry countdown.
    /// </summary>
    void ChangeState(PanelState _state) {
        m_NowState = _state;

        switch (_state) {
            case PanelState.Waiting:
                // 대기실 표시
                EtcPanel.gameObject.SetActive(true);
                QuestionPanel.gameObject.SetActive(false);

                // 대기실 기본 정보 설정
                EtcPanel.SetWaiting(PlayerInfo.Inst.QuizEventInfo);
                m_Rank.SetRank(string.Empty, string.Empty, string.Empty);
                m_Reward.SetInfo_Immediately(PlayerInfo.Inst.QuizEventInfo.Prize, PlayerInfo.Inst.QuizEventInfo.NowUser);

                // 대기실 시간 설정
                SetTime();

                break;
            case PanelState.Ready:
                // 입장 카운트 다운 30초
                EtcPanel.SetReady();

                
                break;
            case PanelState.Quiz:
                // 대기실 숨김
                EtcPanel.gameObject.SetActive(false);
                QuestionPanel.gameObject.SetActive(true);

                break;
            case PanelState.Result:
                // 기다려주세요 화면
                EtcPanel.gameObject.SetActive(true);
                QuestionPanel.gameObject.SetActive(false);

                // 시간넣기
                SetTime_Quit();
                break;
        }

    }

    private void Inst_OnYesOrNoSquence(bool _isYes) {
        EventHub.Inst.OnYesOrNoSquence -= Inst_OnYesOrNoSquence;

        if (_isYes) {
            PlayerInfo.Inst.LeaveWaitingRoom();
        }

    }
    #endregion
    #region Set Table

    /// <summary>
    /// 랭크 정보 세팅
    /// </summary>
    /// <param name="_first">1위 닉네임</param>
    /// <param name="_second">2위 닉네임</param>
    /// <param name="_third">3위 닉네임</param>
    public void SetRank(string _first, string _second, string _third) {
        m_Rank.SetRank(_first, _second, _third);
    }

    /// <summary>
    /// 순위에 의한 보상정보
    /// </summary>
    /// <param name="_reward">얼마의 보상인지</param>
    /// <param name="_user">몇 명이 받는지</param>
    public void SetRewardInfo(uint _reward, uint _user) {
        m_Reward.SetInfo(_reward, _user);
    }

    #endregion

    #region Lucky Number
    public void ChoiceNum(QuizSurvival_LuckyNumButton _num) {
        // 체크를 해제해준다.
        if (m_NowSelect != null)
            m_NowSelect.UnSelect();

        // 다시 체크할 번호 등록
        m_NowSelect = _num;
    }

    public void ChoiceEnd() {
        if (m_NowSelect != null) {
            // 선택을 저장하고
            IngameManager_QuizSurvival.instance.SelectLuckyNum(m_NowSelect.m_Num);
        }

        // 팝업 해제(나머지 선택 금지)
        m_LuckyPopup.SetActive(false);
    }

    public void SetLuckyNum(uint _num) {
        m_LuckyNum.text = _num.ToString();
    }

    #endregion
    #region Result

    /// <summary>
    /// 슈퍼 파이널 결과 뿌려줌
    /// </summary>
    /// <param name="_survivor">몇 명이 우승했는지</param>
    /// <param name="_prize">얼마를 받는지</param>
    /// <param name="_result">미션 달성 결과</param>
    /// <param name="_totalReward">총 상금</param>
    public void SetFinalResult(uint _totalReward, uint _prize, uint _totalUser, uint _survivor, List<bool> _result) {
        // 우승자가 나오면 결과 띌 수 있게 한다.
        ChangeState(PanelState.Result);

        // 결과에서 표기할 값 가져오기.
        m_Reward.SetInfo(_prize, _survivor);
        EtcPanel.SetResult(_result, _prize);
    }

    /// <summary>
    /// 진행 중 이벤트 정보를 받아 각각 갱신해준다.
    /// </summary>
    /// <param name="_info">이벤트 정보</param>
    public void QuizEventInfo(QuizEventInfo _info) {
        // Live event updates only affect the waiting room; once past Waiting, incoming info is
        // dropped.
        if (m_NowState != PanelState.Waiting) {
            // 남은 시간이나 확률을 조정하는 것은 성공 후 유저가 컨트롤 할 수 없다.
            return;
        }

        // 보상 UI가 있고
        if (m_Reward != null) {
            // 데이터를 입혀준다.
            m_Reward.SetInfo_Immediately(_info.Prize, _info.NowUser);
        }

        // 기타정보가 화면이 있네
        if (m_EtcGroup != null) {
            // 남은 시간과 퍼센트를 조정해준다.
            EtcPanel.UpdateReward(_info);
        }
    }

    // 쿠폰 게이지 실시간 갱신
    public void SetCouponGauge(uint _gauge) {
        m_Coupon.SetCount(_gauge);
    }
    #endregion

    #region Super Quiz

    // 현재 문제 결과
    public void TurnResult(byte _quizIndex, uint _totalReward, uint _prize, uint _totalUser, uint _survivor, string _user1, string _user2, string _user3) {
        m_Rank.SetRank(_user1, _user2, _user3);

        m_TempPrize = _prize;
        m_TempSurvivor = _survivor;

        // The banner update is held back three seconds, and only the latest prize and survivor
        // count stored above are shown.
        Invoke("RewardPanel", 3);
    }

    void RewardPanel() {
        m_Reward.SetInfo(m_TempPrize, m_TempSurvivor);
    }

    #endregion
    #region ETC

    public void SetPause() {
        // 정답선택화면이 있다면
        if (m_NowState == PanelState.Quiz) {
            HideRightAnswerPanel();

            quizQuestionPanel.SetPause();
        }
    }

    // 캐릭터 이동과 카메라 이동을 체크
    protected bool m_isTouch;
    protected Vector2 m_Touch;
    protected float m_touchDist = 0f;
    void Update() {
        if (m_isTouch) {
            // One finger drags the character by the change since the last frame, e.g. a move from
            // (100,0) to (90,0) passes (10,0).
            if (Input.touchCount == 1) {
                // 한번 터치면 캐릭터 이동
                Vector2 move = m_Touch - Input.touches[0].position;
                m_Touch = Input.touches[0].position;

                IngameManager_QuizSurvival.instance.MoveChar(move);

            }
            else if (Input.touchCount == 2) {
                // 두번 터치면 카메라 존
                if (Input.touches[1].phase == TouchPhase.Began) {
                    // 1번 터치는 그대로고 2번 터치가 되었을 때
                    m_touchDist = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
                }

                float touchDist = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);

                // 이동할 카메라 dif
                IngameManager_QuizSurvival.instance.CamZoom(m_touchDist - touchDist);

                m_touchDist = touchDist;
            }
        }
    }

    // 터치를 시작했는지
    void OnPress(bool pressed) {
        if (pressed) {

            // A press without an active touch, such as a mouse click, does not start tracking.
            if (Input.touchCount <= 0) return;

            // 터치 시작함.
            m_isTouch = true;
            m_Touch = Input.touches[0].position;
        }
        else {
            m_isTouch = false;
        }
    }

    #endregion
    #region Statics

    // 통계 결과를 보여준다.
    public void StatisticsResult(uint _totalAnswer, Dictionary<string, uint> _answerCount) {
        // O X 후면 퀴즈 카운트 다운 시작한다.
        quizQuestionPanel.StartStatistics();

        if (currentQuizData == null)
            return;

        // Percentages are rounded per option, so O and X can add up to 99 or 101; e.g. 1 of 3
        // gives 33 and 2 of 3 gives 67.
        if (currentQuizData.Type == EQuizType.OX) {
            int o = 0;
            int x = 0;

            if (_answerCount.ContainsKey("O")) {
                o = Mathf.RoundToInt(((float)_answerCount["O"] / (float)_totalAnswer) * 100);
            }

            if (_answerCount.ContainsKey("X")) {
                x = Mathf.RoundToInt(((float)_answerCount["X"] / (float)_totalAnswer) * 100);
            }

            m_Statistics.StatisticsResult(o, x);
        }
        else if (currentQuizData.Type == EQuizType.OBJECTIVE) {
            // 순서대로 비교하기 위해 퍼센트 순서대로 넣어준다.
            string[] result = new string[4];

            // Options nobody picked keep their 0% default.
            result[0] = "① 0%";
            result[1] = "② 0%";
            result[2] = "③ 0%";
            result[3] = "④ 0%";

            // 결과값을 참조하여 비교한다.
            var answerEnumerator = _answerCount.GetEnumerator();
            string rightAnswer = string.Empty;

            while (answerEnumerator.MoveNext()) {
                // 정답을 가져와서
                rightAnswer = answerEnumerator.Current.Key.Replace("_", string.Empty);
                // 번호를 판별하여
                int index = quizRightAnswerPanel.GetObjectiveIndex(rightAnswer, rightAnswer);

                // Indexes outside 1 to 4 leave the slots untouched.
                switch (index) {
                    case 1:
                        result[0] = string.Format("① {0}%", Mathf.RoundToInt(((float)answerEnumerator.Current.Value / (float)_totalAnswer) * 100));
                        break;
                    case 2:
                        result[1] = string.Format("② {0}%", Mathf.RoundToInt(((float)answerEnumerator.Current.Value / (float)_totalAnswer) * 100));
                        break;
                    case 3:
                        result[2] = string.Format("③ {0}%", Mathf.RoundToInt(((float)answerEnumerator.Current.Value / (float)_totalAnswer) * 100));
                        break;
                    case 4:
                        result[3] = string.Format("④ {0}%", Mathf.RoundToInt(((float)answerEnumerator.Current.Value / (float)_totalAnswer) * 100));
                        break;
                }
            }

            m_Statistics.StatisticsResult(result);


        }
        else if (currentQuizData.Type == EQuizType.SUBJECTIVE) {
            string[] result = new string[4];

            var answerEnumerator = _answerCount.GetEnumerator();

            int index = 0;

            // Rank comes from the dictionary's enumeration order, and the array holds four
            // entries.
            while (answerEnumerator.MoveNext()) {
                // 순서가 곧 순위가 된다.
                result[index] = string.Format("{0}위 {1}", index + 1, answerEnumerator.Current.Key.Replace("_", string.Empty));
                index++;
            }

            m_Statistics.StatisticsResult(result);
        }
    }
    public void EndStatistics() {
        QuestionPanel.EndStatistics();
    }
    #endregion

    public void Countdown(QUIZDATA _data, int _index) {
        m_Countdown.StartCountdown(this);

        // 한 문제 앞에 미리 문제 텍스트 갱신
        quizQuestionPanel.SetQuizData(_data, _index);

        // 퀴즈 화면으로 바꾸고
        if (m_NowState != PanelState.Quiz) {
            // Wait 상태면 Quiz 상태로 바꿔준다.
            ChangeState(PanelState.Quiz);
        }
    }
}
