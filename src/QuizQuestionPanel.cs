/*
 * Drives the quiz question card. SettingQuestion stores the data and number, and ShowQuiz resolves
 * an optional chance icon and restarts QuizProcess. QuizProcess resets the card, fills its labels
 * and image, slides it in and runs a countdown that swaps the count sprite each second. The
 * countdown coroutine is kept in ieCountProcess so that a new question, a correct-answer display
 * or EndCount can stop it. EndCount also stops sound, parks the prize display and raises
 * isEndCount. PrintMessage and PrintSynchronization reuse the same card for plain text, and
 * HideQuiz or ImmediatelyHide take it away.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

public class QuizQuestionPanel : MonoBehaviour
{
    public IngameQuizUI ingameQuizUI;
    public Transform tfQuizGroup;
    public Transform tfPrizeMoney;
    public Transform tfChanceState;
    public TweenPosition tweenQuizGroup;
    public UITable quizTable;
    public UILabel lbQuestion;
    public UILabel lbPrizeMoney;
    public UILabel lbNo;
    public UILabel lbCategory;
    public UILabel lbExaminer;
    public UITexture texQuizImage;
    public UISprite spLevel;
    public UISprite spQuestionCount;
    public UISprite spPrize;
    public UISprite spChanceIcon;

    /// <summary>
    /// True while no countdown is running. Awake starts it true, QuizProcess clears it, and only
    /// EndCount sets it back, so callers can poll it to learn that the timer finished or was
    /// stopped.
    /// </summary>
    public bool isEndCount
    {
        get;
        private set;
    }

    /// <summary>
    /// Local position of the prize display, captured in Awake and reused to place either the prize
    /// display or the chance-state display once a question has finished dropping in.
    /// </summary>
    private Vector3 vecPrizeMoneyPos;

    private QUIZDATA currentData;
    private int currentQuizCount;
    /// <summary>
    /// Handle of the running QuizTimer coroutine, kept so the timer can be stopped by reference; it
    /// is set to null whenever it is stopped.
    /// </summary>
    private IEnumerator ieCountProcess;

    private readonly string strQuizCount = "popup_question_count"; // + 1 ~ 10
    private readonly string strQuizLevel = "popup_question_lv"; // + 1 ~ 5
    private readonly string strPrizMoney = "popup_prize"; // + 1 ~ 5
    /// <summary>
    /// Reused buffer for the seconds digits that are appended to the count sprite name.
    /// </summary>
    private StringBuilder sbTimer = new StringBuilder(2);

    void Awake()
    {
        this.isEndCount = true;

        // The local position is saved before the world position is overwritten, because the later
        // restore in QuizProcess uses this saved value.
        this.vecPrizeMoneyPos = this.tfPrizeMoney.localPosition;
        this.tfPrizeMoney.position = new Vector3(0f, -9999f, 0f);     // 다음 문제 보상 화면
        this.tfChanceState.position = new Vector3(0f, -9999f, 0f);      // 사용한 초성 찬스
    }

    /// <summary>
    /// Only stores the data and number; nothing is drawn until ShowQuiz runs QuizProcess, which
    /// calls PrintQuestion.
    /// </summary>
    public void SettingQuestion(QUIZDATA data, int index)
    {
        this.currentData = data;
        this.currentQuizCount = index;
    }

    private void PrintQuestion()
    {
        // Without data the card shows an error text, and the other labels keep their previous
        // contents.
        if (this.currentData == null)
        {
            this.lbQuestion.text = "Error!!";
            return;
        }

        this.texQuizImage.gameObject.SetActive(false);
        // An image question needs a texture preloaded under the question's ID in
        // InGameManager_Quiz. If it is absent, the method returns before any label is filled, and
        // the image stays hidden.
        if (this.currentData.Image != null)
        {
            if (!InGameManager_Quiz.instance.quizImage.ContainsKey(this.currentData.ID))
            {
                Debug.LogError("Not Quiz Image!!");
                return;
            }

            this.texQuizImage.gameObject.SetActive(true);
            this.texQuizImage.mainTexture = InGameManager_Quiz.instance.quizImage[this.currentData.ID].texture;
        }

        this.quizTable.Reposition();
        this.lbQuestion.pivot = UIWidget.Pivot.Left;
        this.lbQuestion.text = this.currentData.Question;
        // A count of zero or less marks a chance question and shows the chance label instead of a
        // number; for example, index 3 gives "No. 3".
        this.lbNo.text = (this.currentQuizCount <= 0) ? "찬스" : "No. " + this.currentQuizCount;
        this.lbExaminer.text = this.currentData.Examiner;
        this.lbCategory.text = CustomFunction.GetQuizCategoryName(this.currentData.category);
        // Difficulty is appended to the prefix; for example, 2 gives "popup_question_lv2".
        this.spLevel.spriteName = this.strQuizLevel + this.currentData.Difficulty;
    }

    /// <summary>
    /// Clears every question field and the count sprite, centres the text, and snaps the tween to
    /// its end so the message appears at once without animation.
    /// </summary>
    public void PrintMessage(string message)
    {
        this.texQuizImage.gameObject.SetActive(false);

        this.quizTable.Reposition();
        this.lbQuestion.pivot = UIWidget.Pivot.Center;
        this.lbQuestion.text = message;
        this.lbNo.text = string.Empty;
        this.lbExaminer.text = string.Empty;
        this.lbCategory.text = string.Empty;
        this.spLevel.spriteName = string.Empty;

        this.spQuestionCount.spriteName = string.Empty;

        this.tweenQuizGroup.Sample(1f, true);
    }

    public void PrintSynchronization()
    {
        PrintMessage("다음 문제를 기다리는 중입니다.\n잠시만 기다려주세요.");
    }

    /// <summary>
    /// Stops the countdown first, then replaces the question text with the answer. For objective
    /// questions, any index other than -1 is turned into a prefix by GetQuizIndexToString. With
    /// null data, only the tween is snapped to its shown state.
    /// </summary>
    public void RightanswerQuestion(string answer, QUIZDATA data, int objectiveAnswerIndex)
    {
        this.EndCount();
        this.lbQuestion.pivot = UIWidget.Pivot.Center;
        if (data != null)
        {
            string objectiveIndex = string.Empty;
            string myAnswer = answer;

            if (objectiveAnswerIndex != -1)
            {
                objectiveIndex = CustomFunction.GetQuizIndexToString(objectiveAnswerIndex);
            }
            this.lbQuestion.text = string.Format("정답 : {0}{1}", objectiveIndex, myAnswer);
        }

        this.tweenQuizGroup.Sample(1f, false);
    }

    /// <summary>
    /// chanceID 0 means no chance. Any other ID must exist in the chance table, or an error popup
    /// appears and nothing changes. StopAllCoroutines ends any earlier QuizProcess before the new
    /// one starts, so only one runs.
    /// </summary>
    public void ShowQuiz(uint chanceID, float time = 0f)
    {
        QUIZ_CHANCE_DATA chanceData = null;
        if (chanceID != 0)
        {
            if (TableManager.Inst.m_QuizChanceTable.ContainsKey((int)chanceID))
            {
                chanceData = TableManager.Inst.m_QuizChanceTable[(int)chanceID];
            }
            else
            {
                ErrorPopup.Popup("ShowQuiz QuizChanceTable Not ID : " + chanceID);
                return;
            }
        }
        
        this.StopAllCoroutines();
        this.StartCoroutine(this.QuizProcess(chanceData != null ? chanceData.IconName : string.Empty, time));
    }

    /// <summary>
    /// order is zero-based while the sprite suffix is one-based; for example, order 0 gives
    /// "popup_prize1".
    /// </summary>
    public void SetPrizeMoney(int order, int prizeMoney)
    {
        this.spPrize.spriteName = this.strPrizMoney + (order + 1);
        this.lbPrizeMoney.text = prizeMoney.ToString();
    }

    /// <summary>
    /// Plays the slide-in tween backwards; the chance-state display is parked at once rather than
    /// animated.
    /// </summary>
    public void HideQuiz()
    {
        this.tfChanceState.position = new Vector3(0f, -9999f, 0f);
        this.tweenQuizGroup.PlayReverse();
    }

    /// <summary>
    /// Snaps the tween to its start and disables it so it stops updating; QuizProcess calls this
    /// before every new question.
    /// </summary>
    public void ImmediatelyHide()
    {
        this.tfChanceState.position = new Vector3(0f, -9999f, 0f);
        this.tweenQuizGroup.Sample(0f, true);
        this.tweenQuizGroup.enabled = false;
    }

    /// <summary>
    /// The count also ends through EndCount, which stops the timer by its stored reference.
    /// </summary>
    public void StopCount()
    {
        StopCoroutine("QuizTimer");
        this.EndCount();
    }

    /// <summary>
    /// time is the number of seconds already elapsed since the question began. Zero means a fresh
    /// question that animates in; any other value means rejoining a question already on screen.
    /// </summary>
    IEnumerator QuizProcess(string chanceIconName, float time)
    {
        if (this.ieCountProcess != null)
        {
            this.StopCoroutine(this.ieCountProcess);
            this.ieCountProcess = null;
        }

        this.ImmediatelyHide();
        this.PrintQuestion();
        this.isEndCount = false;

        // Fresh question: the count sprite starts at 10. The coroutine then waits frame by frame
        // until the tween has fully played, before showing the prize or chance display and
        // starting a 10-second timer.
        if (time == 0f)
        {
            // 퀴즈 게임에 팝업. !!!
            this.spQuestionCount.spriteName = this.strQuizCount + 10;
            this.tweenQuizGroup.PlayForward();
            while (this.tweenQuizGroup.tweenFactor < 1f)
            {
                yield return null;
            }

            // 문제 떨어지는 중
            if (chanceIconName == string.Empty)
            {
                // 다음문제 상금
                this.tfPrizeMoney.localPosition = this.vecPrizeMoneyPos;
            }
            else
            {
                // 사용한 초성 찬스
                this.tfChanceState.localPosition = this.vecPrizeMoneyPos;
                this.spChanceIcon.spriteName = chanceIconName;
                this.spChanceIcon.MakePixelPerfect();
            }

            // Only questions with a chance icon restart the timer sound here.
            if (chanceIconName != string.Empty)
            {
                this.ingameQuizUI.StopSound(true);
                this.ingameQuizUI.PlaySound("QZ_Timer", false, true, true);
            }

            this.ieCountProcess = this.QuizTimer(10f);
            this.StartCoroutine(this.ieCountProcess);
        }
        else
        {
            // 문제가 보이고 있는 상태
            this.tweenQuizGroup.Sample(1f, true);
            // The full window is tween duration plus the 10 s countdown plus 0.5 s. For example, a
            // duration of 0.5 and a time of 4 give 11 − 4 = 7 s of timer, while a time of 11 or
            // more ends the count at once.
            float sumTime = this.tweenQuizGroup.duration + 10f + 0.5f;
            if (sumTime > time)
            {
                this.ieCountProcess = this.QuizTimer(sumTime - time);
                this.StartCoroutine(this.ieCountProcess);
            }
            else
            {
                this.EndCount();
            }
        }
    }
    
    /// <summary>
    /// Counts down against TimeManager's clock rather than frame deltas, so the end time is fixed
    /// when the timer starts. The sprite changes only when the whole-second value changes, and it
    /// shows that value plus one; for example, 9.7 s left truncates to 9 and shows
    /// "popup_question_count10". Values above 10 keep the previous sprite. When time runs out, it
    /// shows count 0 and calls EndCount.
    /// </summary>
    private IEnumerator QuizTimer(float count)
    {
        DateTime nextCount = TimeManager.GetDateTime().AddSeconds(count);
        int currntCount = -1;
        while (true)
        {
            TimeSpan span = nextCount - TimeManager.GetDateTime();
            if (span.Ticks < 0)
            {
                this.spQuestionCount.spriteName = this.strQuizCount + 0;
                this.EndCount();
                yield break;
            }

            if ((int)span.TotalSeconds != currntCount)
            {
                currntCount = (int)span.TotalSeconds;
                if (currntCount <= 10)
                {
                    this.sbTimer.Length = 0;
                    this.sbTimer.Append(currntCount + 1);
                    this.spQuestionCount.spriteName = this.strQuizCount + this.sbTimer;
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Shared end path for timeout, correct answer and StopCount: it stops the timer and sounds,
    /// parks the prize display and marks the count as ended. A second call simply skips the stop
    /// step because the handle is already null.
    /// </summary>
    private void EndCount()
    {
        if (this.ieCountProcess != null)
        {
            this.StopCoroutine(this.ieCountProcess);
            this.ieCountProcess = null;
        }
        this.ingameQuizUI.StopSound(true);
        this.tfPrizeMoney.position = new Vector3(0f, -9999f, 0f);
        this.isEndCount = true;
    }
}
