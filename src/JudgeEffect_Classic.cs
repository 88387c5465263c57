using UnityEngine;
using System.Collections;

/// <summary>
/// The mission judgement image of the classic modes: a front image that pops in large, shrinks
/// to its size, holds and fades, and a back image that pops with it and then swells while it
/// fades. Subclasses (the bubble judgement) change the two effects.
/// </summary>
public class JudgeEffect_Classic : MonoBehaviour
{
    public UISprite m_Front;
    public UISprite m_Back;

    protected Vector3 m_baseScale = new Vector3(1.7f, 1.7f, 1.7f);
    protected Vector3 m_minusScale = new Vector3(0.07f, 0.07f, 0.07f);
    protected Vector3 m_plusScale = new Vector3(0.025f, 0.025f, 0.025f);

    Coroutine m_FrontCoroutine;
    Coroutine m_BackCoroutine;

    protected virtual void Awake()
    {
        m_Front.alpha = 0;
        m_Back.alpha = 0;
    }

    public void SetEffectSprite(MISSION_JUDGE _judge)
    {
        string str = "judge_" + _judge.ToString().ToLower();
        m_Front.spriteName = str;
        m_Back.spriteName = str;
        m_Front.MakePixelPerfect();
        m_Back.MakePixelPerfect();
        StartEffect();
    }

    /// <summary>
    /// Starts both effects from the beginning, cutting short any that is still running.
    /// </summary>
    protected void StartEffect()
    {
        if (m_FrontCoroutine != null)
        {
            StopCoroutine(m_FrontCoroutine);
        }
        if (m_BackCoroutine != null)
        {
            StopCoroutine(m_BackCoroutine);
        }
        m_Front.transform.localScale = Vector3.one;
        m_Back.transform.localScale = Vector3.one;
        m_FrontCoroutine = StartCoroutine(FrontEffect());
        m_BackCoroutine = StartCoroutine(BackEffect());
    }

    public void Hide()
    {
        if (m_FrontCoroutine != null)
        {
            StopCoroutine(m_FrontCoroutine);
        }
        if (m_BackCoroutine != null)
        {
            StopCoroutine(m_BackCoroutine);
        }
        m_Front.alpha = 0;
        m_Back.alpha = 0;
    }

    // 이미지 표시 이펙트
    protected virtual IEnumerator FrontEffect()
    {
        m_Front.alpha = 1;
        Transform tr = m_Front.transform;
        tr.localScale = m_baseScale;
        // Shrinks to 1, one m_minusScale step every 0.01 s.
        while (tr.localScale.x > 1)
        {
            yield return Yielders.GetSecond(0.01f);
            tr.localScale -= m_minusScale;
        }
        tr.localScale = Vector3.one;

        yield return Yielders.GetSecond(0.9f);
        while (m_Front.alpha > 0)
        {
            yield return Yielders.GetSecond(0.01f);
            m_Front.alpha -= 0.1f;
        }
    }

    // 뒷 배경 이펙트
    protected virtual IEnumerator BackEffect()
    {
        m_Back.alpha = 1;
        Transform tr = m_Back.transform;
        tr.localScale = m_baseScale;
        while (tr.localScale.x > 1)
        {
            yield return Yielders.GetSecond(0.01f);
            tr.localScale -= m_minusScale;
        }
        yield return Yielders.GetSecond(0.03f);
        // Swells to 1.25 while fading; the two end on different ticks.
        while (tr.localScale.x < 1.25f || m_Back.alpha > 0)
        {
            yield return Yielders.GetSecond(0.01f);
            if (tr.localScale.x < 1.25f)
            {
                tr.localScale += m_plusScale;
            }
            if (m_Back.alpha > 0)
            {
                m_Back.alpha -= 0.1f;
            }
        }
    }
}
