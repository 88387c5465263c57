/*
 * Shows the coupon gauge as a label and a fill sprite, moving the shown number toward the newest
 * target. SetCount_Immediately jumps straight to a value. SetCount restarts the AddValue
 * coroutine, which steps the shown number toward the target and hides the effect three seconds
 * after reaching it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuizSurvival_Coupon : MonoBehaviour
{
    public UILabel m_Label;
    public TweenAlpha m_Effect;

    public UISprite m_Fiil;
    /// <summary>
    /// Starts at uint.MaxValue so the first SetCount never matches and always runs.
    /// </summary>
    uint m_CouponGauge = uint.MaxValue;

    uint m_NowCouponGauge = 0;
    uint m_Max = 0;

    float pec;

    private void Awake()
    {
        m_Max = 1000;
    }

    public void SetCount_Immediately(uint _count)
    {
        if (m_Coroutine != null)
        {
            StopCoroutine(m_Coroutine);
            m_Coroutine = null;
        }

        m_CouponGauge = _count;

        m_NowCouponGauge = _count;



        Progress();
    }

    public void SetCount(uint _count)
    {
        if (m_CouponGauge == _count)
            return;

        // A drop from above 9990 to below 10 shows the coupon notice.
        if (m_CouponGauge > _count && _count < 10 && m_CouponGauge > 9990)
        {
            UIManager.Inst.Notice(TextManager.Inst.GetText(TextEnum.CouponGauge1), NoticeType.Normal);
        }

        if (m_Coroutine != null)
        {
            StopCoroutine(m_Coroutine);
            m_Coroutine = null;
        }

        // Only the target changes here; m_NowCouponGauge catches up in AddValue.
        m_CouponGauge = _count;

        Progress();

        m_Coroutine = StartCoroutine(AddValue());

    }

    UnityEngine.Coroutine m_Coroutine;

    IEnumerator AddValue()
    {
        m_Effect.gameObject.SetActive(true);
        m_Effect.PlayForward();

        // Rising counts by 1 every 0.3 s; falling drops by 10 every 0.01 s and snaps when fewer
        // than 10 remain, so 35 to 12 goes 25, 15, then 12.
        while (m_NowCouponGauge != m_CouponGauge)
        {
            if (m_NowCouponGauge > m_CouponGauge)
            {
                while (m_NowCouponGauge > m_CouponGauge)
                {
                    if (m_NowCouponGauge - m_CouponGauge < 10)
                        m_NowCouponGauge = m_CouponGauge;
                    else
                        m_NowCouponGauge -= 10;
                    Progress();
                    yield return Yielders.GetSecond(0.01f);
                }
                m_NowCouponGauge = m_CouponGauge;
                Progress();
            }
            else
            {
                m_NowCouponGauge++;
                Progress();
            }
            yield return Yielders.GetSecond(0.3f);
        }

        yield return Yielders.GetSecond(3.0f);
        m_Effect.enabled = false;
        m_Effect.gameObject.SetActive(false);
        m_Coroutine = null;
    }

    /// <summary>
    /// The fill shows the unfilled part: 250 of 1000 gives fillAmount 0.75.
    /// </summary>
    void Progress()
    {
        m_Label.text = string.Format("{0}[ffff00]/{1}[-]", m_NowCouponGauge, m_Max);
        pec = (float)m_NowCouponGauge / (float)m_Max;

        m_Fiil.fillAmount = 1 - (pec);
    }
}
