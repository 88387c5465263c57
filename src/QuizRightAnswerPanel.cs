/*
 * Builds and runs the answer input for the three quiz types: OX buttons, four shuffled objective
 * choices, or twelve shuffled character tiles for spelling a subjective answer. SettingRightAnswer
 * picks the panel and fills it, and button handlers turn a click into an answer string passed to
 * delegateRightAnswer. Numeric answers get an underscore prefix before being passed on. Shuffles
 * use the QuizRandom of the active scene's manager, so that manager's instance must exist.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuizRightAnswerPanel : MonoBehaviour
{
	public delegate void DelegateRightAnswer(string rightAnswer);
	public QuizRightAnswerPanel.DelegateRightAnswer delegateRightAnswer;
    public GameObject goOX;
    public GameObject goObjective;
    public GameObject goSubjective;
    public GameObject goObjectiveList;
    public GameObject goSubjectiveList;
    public TweenPosition tweenRightAnswer;
    public UILabel lbSubjectiveTextField;

    private EQuizCategory currentCategoryType;
    private EQuizType currentQuizType;

    private List<UILabel> listObjectives = new List<UILabel>();
    private List<UILabel> listSubjectives = new List<UILabel>();
    private Stack<UIButton> stackSubjectiveClicks = new Stack<UIButton>();

    /// <summary>
    /// Clones the template "Button" to make 4 objective and 12 subjective buttons. Each button gets
    /// its position as intData, and the label lists are filled in the same order, so intData
    /// indexes the lists directly.
    /// </summary>
    void Awake()
    {
        UIGrid grid = goObjectiveList.GetComponent<UIGrid>();
        GameObject origin = goObjectiveList.transform.FindChild("Button").gameObject;
        this.InitObjectiveList(origin.transform, 0);
        for (int i = 1; i < 4; ++i)
        {
            Transform tf = GameObject.Instantiate(origin).transform;
            tf.SetParent(grid.transform, false);
            this.InitObjectiveList(tf, i);
        }
        grid.repositionNow = true;

        grid = goSubjectiveList.GetComponent<UIGrid>();
        origin = goSubjectiveList.transform.FindChild("Button").gameObject;
        this.InitSubjectiveList(origin.transform, 0);
        for (int i = 1; i < 12; ++i)
        {
            Transform tf = GameObject.Instantiate(origin).transform;
            tf.SetParent(grid.transform, false);
            this.InitSubjectiveList(tf, i);
        }
        grid.repositionNow = true;
    }

    private void InitObjectiveList(Transform tf, int index)
    {
        QuizButtonData data = tf.GetComponent<QuizButtonData>();
        data.intData = index;

        // The number label is one-based; for example, index 0 shows "1".
        tf.FindChild("Number").GetComponentInChildren<UILabel>().text = (index + 1).ToString();
        this.listObjectives.Add(tf.FindChild("Content").GetComponentInChildren<UILabel>());
    }

    private void InitSubjectiveList(Transform tf, int index)
    {
        QuizButtonData data = tf.GetComponent<QuizButtonData>();
        data.intData = index;

        this.listSubjectives.Add(tf.FindChild("Label").GetComponentInChildren<UILabel>());
    }

    /// <summary>
    /// Copies the first four wrong-list entries, so Wrongs must hold at least as many entries as
    /// there are objective buttons. A null entry leaves its button blank after the shuffle.
    /// </summary>
    private void SetObjective(QUIZDATA data)
    {
        string[] strQuestions = new string[this.listObjectives.Count];
        for (int i = 0; i < strQuestions.Length; ++i)
        {
            strQuestions[i] = data.Wrongs[i];
        }

        if (SceneManager.NowScene == SCENE.QUIZ_SURVIVAL)
        {
            CustomFunction.ShuffleList(strQuestions, IngameManager_QuizSurvival.instance.QuizRandom);
        }
        else
        {
            CustomFunction.ShuffleList(strQuestions, InGameManager_Quiz.instance.QuizRandom);
        }

        for (int i = 0; i < this.listObjectives.Count; ++i)
        {
            this.listObjectives[i].text = string.Empty;
            if (strQuestions[i] != null)
            {
                string str = strQuestions[i].ToString();
                this.listObjectives[i].text = str;
            }
        }
    }

    /// <summary>
    /// Buttons pressed during the last question are re-enabled and the typed text is cleared before
    /// new tiles are dealt.
    /// </summary>
    private void SetSubjective(QUIZDATA data)
    {
        this.lbSubjectiveTextField.text = string.Empty;
        if (this.stackSubjectiveClicks.Count > 0)
        {
            UIButton[] buttons = this.stackSubjectiveClicks.ToArray();
            for (int i = 0; i < buttons.Length; ++i)
            {
                buttons[i].isEnabled = true;
            }
            this.stackSubjectiveClicks.Clear();
        }

        {
            // The 12 tiles take the characters of Wrongs[0] first, and slots past its length get
            // filler. For example, a 3-character Wrongs[0] fills slots 0–2 and nine fillers
            // follow; then everything is shuffled so the answer's characters land in random slots.
            char[] chars = new char[this.listSubjectives.Count];

            // 정답 넣기
            for (int i = 0; i < this.listSubjectives.Count; ++i)
            {
                // Non-math filler comes from UnityEngine.Random over the given range. Math filler
                // is a single digit from the scene's QuizRandom, turned into a char through its
                // one-character string.
                if (data.category != EQuizCategory.Mathematics)
                {
                    if (data.Wrongs != null && data.Wrongs[0].Length > i)
                    {
                        chars[i] = data.Wrongs[0][i];
                    }
                    else
                    {
                        chars[i] = System.Convert.ToChar(UnityEngine.Random.Range(44032, 50810));
                    }
                }
                else
                {
                    if (data.Wrongs != null && data.Wrongs[0].Length > i)
                    {
                        chars[i] = data.Wrongs[0][i];
                    }
                    else
                    {
                        if (SceneManager.NowScene == SCENE.QUIZ_SURVIVAL)
                        {
                            chars[i] = System.Convert.ToChar(IngameManager_QuizSurvival.instance.QuizRandom.Next(0, 10).ToString());
                        }
                        else
                        {
                            chars[i] = System.Convert.ToChar(InGameManager_Quiz.instance.QuizRandom.Next(0, 10).ToString());
                        }
                    }
                }
            }
            // 보기 배치
            if (SceneManager.NowScene == SCENE.QUIZ_SURVIVAL)
            {
                CustomFunction.ShuffleList(chars, IngameManager_QuizSurvival.instance.QuizRandom);
            }
            else
            {
                CustomFunction.ShuffleList(chars, InGameManager_Quiz.instance.QuizRandom);
            }

            for (int i = 0; i < chars.Length; ++i)
            {
                this.listSubjectives[i].text = chars[i].ToString();
            }
        }
    }

    /// <summary>
    /// Records category and type for later use (TimeOverRightAnswer reads the type) and shows only
    /// the panel for that type. An unknown type is logged and leaves panel visibility unchanged.
    /// </summary>
    public void SettingRightAnswer(QUIZDATA data)
    {
        string objectiveIndex = string.Empty;
        this.currentCategoryType = data.category;
        this.currentQuizType = data.Type;
        switch (this.currentQuizType)
        {
            case EQuizType.OX:
                this.goOX.SetActive(true);
                this.goObjective.SetActive(false);
                this.goSubjective.SetActive(false);
                break;

            case EQuizType.OBJECTIVE:
                this.goOX.SetActive(false);
                this.goObjective.SetActive(true);
                this.goSubjective.SetActive(false);

                this.SetObjective(data);
                break;

            case EQuizType.SUBJECTIVE:
                this.goOX.SetActive(false);
                this.goObjective.SetActive(false);
                this.goSubjective.SetActive(true);

                this.SetSubjective(data);
                break;

            default:
                Debug.LogError(string.Format("Not Quiz Data : ID - {0}, Type - {1}", data.ID, this.currentQuizType.ToString()));
                break;
        }
    }
    /// <summary>
    /// Slides in with animation by default; passing true snaps the tween to its end.
    /// </summary>
    public void Show(bool isImmediately = false)
    {
        if (!isImmediately)
        {
            this.tweenRightAnswer.PlayForward();
        }
        else
        {
            this.tweenRightAnswer.Sample(1f, false);
        }
    }
    public void Hide()
    {
        this.tweenRightAnswer.PlayReverse();
    }

    public void ImmediatelyHide()
    {
        this.tweenRightAnswer.Sample(0f, false);
        this.tweenRightAnswer.enabled = false;
    }

    /// <summary>
    /// Returns a one-based slot by matching label text. If the player gave an answer, it returns
    /// that answer's slot, or -1 if no label matches. If the player's answer is empty, it returns
    /// the slot after the correct answer, wrapping past the last: a correct answer in slot 2 gives
    /// 3, in slot 4 gives 1, and a correct answer that is not found gives 0.
    /// </summary>
    public int GetObjectiveIndex(string strAnswer, string strMyAnswer)
    {
        int answerIndex = -1;
        int myIndex = -1;
        for (int i = 0; i < this.listObjectives.Count; ++i)
        {
            if (this.listObjectives[i].text == strAnswer)
            {
                answerIndex = i + 1;
            }

            if (this.listObjectives[i].text == strMyAnswer)
            {
                myIndex = i + 1;
            }
        }
        if (strMyAnswer != string.Empty)
        {
            return myIndex;
        }
        else
        {
            answerIndex += 1;
            if (answerIndex > this.listObjectives.Count)
            {
                answerIndex = 1;
            }
            return answerIndex;
        }
    }

    /// <summary>
    /// intData 0 is the O button; any other index sends X.
    /// </summary>
    public void OnClick_OX(QuizButtonData data)
    {
        if (this.delegateRightAnswer != null)
        {
            this.delegateRightAnswer((data.intData == 0) ? "O" : "X");
        }
    }

    public void OnClick_Objective(QuizButtonData data)
    {
        if (this.delegateRightAnswer != null)
        {
            // A choice that parses as an integer is sent with a leading underscore, so "42"
            // becomes "_42"; other text is sent unchanged.
            string str = this.listObjectives[data.intData].text;
            int tempData = 0;
            if (int.TryParse(str, out tempData))
            {
                str = str.Insert(0, "_");
            }
            this.delegateRightAnswer(str);
        }
    }

    /// <summary>
    /// Each tile can be used once: it is disabled and pushed on the stack, and its single character
    /// is appended. This keeps the stack depth equal to the typed length.
    /// </summary>
    public void OnClick_Subjective(QuizButtonData data)
    {
        UILabel lb = this.listSubjectives[data.intData];
        UIButton button = lb.GetComponentInParent<UIButton>();
        button.isEnabled = false;
        this.stackSubjectiveClicks.Push(button);
        this.lbSubjectiveTextField.text += lb.text;
    }

    /// <summary>
    /// Undoes the most recent tile by re-enabling it and dropping the last character; with nothing
    /// typed, it returns at once.
    /// </summary>
    public void OnClick_Subjective_BackSpece()
    {
        if (this.stackSubjectiveClicks.Count == 0)
        {
            return;
        }
        UIButton button = this.stackSubjectiveClicks.Pop();
        button.isEnabled = true;
        string str = this.lbSubjectiveTextField.text;
        this.lbSubjectiveTextField.text = str.Remove(str.Length - 1);
    }

    /// <summary>
    /// Sends whatever has been typed, including an empty string, with the same underscore prefix
    /// for integers as objective answers.
    /// </summary>
    public void OnClick_Subjective_Accept()
    {
        if (this.delegateRightAnswer != null)
        {
            string str = this.lbSubjectiveTextField.text;
            int tempData = 0;
            if (int.TryParse(str, out tempData))
            {
                str = str.Insert(0, "_");
            }
            this.delegateRightAnswer(str);
        }
    }

    /// <summary>
    /// On timeout, a subjective question submits its partial text, while OX and objective questions
    /// send an empty answer.
    /// </summary>
    public void TimeOverRightAnswer()
    {
        if (this.currentQuizType == EQuizType.SUBJECTIVE)
        {
            this.OnClick_Subjective_Accept();
        }
        else if (this.delegateRightAnswer != null)
        {
            this.delegateRightAnswer(string.Empty);
        }
    }
}
