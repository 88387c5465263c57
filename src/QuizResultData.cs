/*
 * Collects per-question quiz outcomes and turns them into per-type accuracy percentages and
 * average answer times. StartTime and EndTime time one question, then SetQuizState records it and
 * adds that time. Result runs last and converts the totals in place. Types map to slots 0 (OX), 1
 * (objective) and 2 (subjective), so the type length must be at least 3.
 */
using UnityEngine;

public class QuizResultData
{
    int[] typeCount;
    float startTime, currentTime;

    public bool[] states { get; private set; }
    public int[] rightAnswerSustatistics { get; private set; }
    public float[] speedSustatistics { get; private set; }

    QuizResultData()
    {

    }
    /// <summary>
    /// quizLangth sizes states, one flag per question, and quizTypeLangth sizes the three per-type
    /// arrays.
    /// </summary>
    public QuizResultData(int quizLangth, int quizTypeLangth)
    {
        states = new bool[quizLangth];
        for (int i = 0; i < quizLangth; i++)
        {
            states[i] = false;
        }

        rightAnswerSustatistics = new int[quizTypeLangth];
        speedSustatistics = new float[quizTypeLangth];
        typeCount = new int[quizTypeLangth];
        for (int i = 0; i < quizTypeLangth; i++)
        {
            rightAnswerSustatistics[i] = 0;
            speedSustatistics[i] = 0;
            typeCount[i] = 0;
        }
    }

    /// <summary>
    /// count is 1-based, so question 1 sets states[0]. An unknown type is logged and nothing is
    /// counted.
    /// </summary>
    public void SetQuizState(int count, bool isSuccess, EQuizType type)
    {
        int typeIndex = -1;
        switch(type)
        {
            case EQuizType.OX:
                typeIndex = 0;
                break;
            case EQuizType.OBJECTIVE:
                typeIndex = 1;
                break;
            case EQuizType.SUBJECTIVE:
                typeIndex = 2;
                break;
            default:
                Debug.LogError("SetQuizState Type Error : " + type);
                return;
        }

        typeCount[typeIndex]++;
        if (isSuccess)
        {
            rightAnswerSustatistics[typeIndex]++;
            states[count - 1] = true;

            // Only correct answers add time, and Result divides by the correct answers of the type.
            if (currentTime > 0)
                speedSustatistics[typeIndex] += currentTime;
        }
    }

    public void StartTime()
    {
        startTime = Time.time;
    }

    /// <summary>
    /// Stores the elapsed seconds since StartTime. The value stays until the next EndTime, and
    /// SetQuizState adds it for each correct answer.
    /// </summary>
    public void EndTime()
    {
        currentTime = Time.time - startTime;
    }
    
    /// <summary>
    /// Example: OX had 4 questions, 3 of them right, totalling 6.0 sec, which becomes 2.0 sec
    /// average and RoundToInt(3/4*100) = 75%. Because the arrays are overwritten, a later call
    /// works on these converted values.
    /// </summary>
    public void Result()
    {
        for(int i = 0; i < typeCount.Length; i++)
        {
            if (typeCount[i] > 0)
            {
                speedSustatistics[i] = rightAnswerSustatistics[i] > 0 ? speedSustatistics[i] / rightAnswerSustatistics[i] : 0;
                rightAnswerSustatistics[i] = Mathf.RoundToInt((float)rightAnswerSustatistics[i] / (float)typeCount[i] * 100);
            }
            else
            {
                rightAnswerSustatistics[i] = 0;
                speedSustatistics[i] = 0;
            }
        }
    }
}
