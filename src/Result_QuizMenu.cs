/*
 * Fills the quiz result screen. It sets the magic gauge bar and one O/X tag per question, then
 * runs QuizResultData.Result and prints per-type accuracy and average speed. Because Result
 * converts the data in place, SetInfo should run once per result object.
 */
using UnityEngine;

public class Result_QuizMenu : MonoBehaviour
{
    const string strSuccess = "result_tag_o";
    const string strFail = "result_tag_x";
    public UISprite[] spResultStates;
    public UILabel lbOX_RightAnswer;
    public UILabel lbOX_Speed;
    public UILabel lbObjective_RightAnswer;
    public UILabel lbObjective_Speed;
    public UILabel lbSubjective_RightAnswer;
    public UILabel lbSubjective_Speed;
    public UIProgressBar m_MaigicProgressBar;
    public void SetInfo(ResultSlot _info, QuizResultData quizResult)
    {
        if (_info != null)
        {
            // The gauge is scaled so 1000 fills the bar. For example, 250 gives 0.25, and a null
            // slot gives an empty bar.
            if (_info.MagicGauge == 0)
            {
                m_MaigicProgressBar.value = 0f;
            }
            else
            {
                m_MaigicProgressBar.value = _info.MagicGauge / 1000f;
            }
        }
        else
        {
            m_MaigicProgressBar.value = 0f;
        }
        // Tag slots beyond the number of questions are hidden.
        for (int i = 0; i < spResultStates.Length; i++)
        {
            if (quizResult.states.Length > i)
            {
                spResultStates[i].spriteName = quizResult.states[i] ? strSuccess : strFail;
                spResultStates[i].MakePixelPerfect();
            }
            else
            {
                spResultStates[i].enabled = false;
            }
        }

        quizResult.Result();
        lbOX_RightAnswer.text = quizResult.rightAnswerSustatistics[0] + "%";
        // The "0.##" format drops trailing zeros, so 2.5 shows "2.5sec" and 2.0 shows "2sec".
        lbOX_Speed.text = quizResult.speedSustatistics[0].ToString("0.##") + "sec";
        lbObjective_RightAnswer.text = quizResult.rightAnswerSustatistics[1] + "%";
        lbObjective_Speed.text = quizResult.speedSustatistics[1].ToString("0.##") + "sec";
        lbSubjective_RightAnswer.text = quizResult.rightAnswerSustatistics[2] + "%";
        lbSubjective_Speed.text = quizResult.speedSustatistics[2].ToString("0.##") + "sec";

        // The gold won in the game: the money shown comes up to date, as after a dance's result.
        ItemManager.UpdateUserInfo(USERINFO_TYPE.BASE_INFO);
        ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO);
    }
}
