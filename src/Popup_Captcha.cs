/*
 * Arithmetic check: Init builds a random sum or difference when the popup starts, and Submit
 * closes the popup only when the typed number matches. A wrong answer shows a failure message and
 * keeps the same question.
 */
using System;
using UnityEngine;

public class Popup_Captcha : Popup_Base
{
    private int Num1;
    private int Num2;
    private bool IsPlus;
    private int Result;

    protected UILabel m_Substance1;
    protected UILabel m_Substance2;
    public UIInput Input;

    #region monobehaviour

    protected virtual void Awake()
    {
        m_Substance1 = transform.FindChild("Substance").GetComponent<UILabel>();
        m_Substance2 = transform.FindChild("Substance (1)").GetComponent<UILabel>();
    }

    void Start()
    {
        Init();
    }
    #endregion
    #region function
    public void Submit()
    {
        int val = 0;
        // Input that cannot be parsed leaves val at 0. Since Result is at least 1, such input
        // always counts as wrong.
        int.TryParse(Input.value, out val); 
        if ( val == Result )
        {
            Close();
        }
        else
        {
            UIManager.Inst.Popup_Message(TextEnum.Popup_Captcha_Fail);
        }
    }

    private void Init()
    {
        m_Substance1.text = TextManager.Inst.GetText(TextEnum.Popup_Captcha_String);
        // Integer Random.Range excludes its upper bound, so Num1 is 10–99, Num2 is 1–9, and IsPlus
        // is true for one of two values. Result therefore lies in 1–108; for example, 42 - 7 = 35.
        Num1 = UnityEngine.Random.Range(10, 100);
        Num2 = UnityEngine.Random.Range(1, 10);
        IsPlus = UnityEngine.Random.Range(1, 3) == 1;
        if (IsPlus)
        {
            m_Substance2.text = string.Format("{0} + {1} = ", Num1, Num2);
            Result = Num1 + Num2;
        }
        else
        {
            m_Substance2.text = string.Format("{0} - {1} = ", Num1, Num2);
            Result = Num1 - Num2;
        }
    }

    public void Close()
    {
        UIManager.Inst.PopupClose(UITYPE.POPUP_CHPTCHA);
    }
    #endregion
}
