/*
 * Plays the first quiz's intro countdown on three child sprites, then hands control back through
 * IngameManager_QuizSurvival.EndTimer. After a one-second fade-in it counts five seconds with
 * sprites intro_5 to intro_1 and a radial fill, shows intro_0, and calls EndTimer eight seconds
 * after the count began.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuizSurvival_Countdown : MonoBehaviour
{
    private UISprite m_Base;
    private UISprite m_Over;
    private UISprite m_Count;
    private QuizSurvival_UI m_UI;

    private void Awake()
    {
        // The children must be named Base, Over and Sprite; all stay hidden until StartCountdown.
        m_Base = transform.FindChild("Base").GetComponent<UISprite>();
        m_Over = transform.FindChild("Over").GetComponent<UISprite>();
        m_Count = transform.FindChild("Sprite").GetComponent<UISprite>();
        m_Count.gameObject.SetActive(false);
        m_Base.gameObject.SetActive(false);
        m_Over.gameObject.SetActive(false);
    }

    public void StartCountdown(QuizSurvival_UI _ui)
    {
        m_UI = _ui;
        StartCoroutine(Count());
    }

    IEnumerator Count()
    {
        m_Count.gameObject.SetActive(true);
        m_Base.gameObject.SetActive(true);
        m_Over.gameObject.SetActive(true);

        string temp = "intro_";

        float St = Time.realtimeSinceStartup;
        float time = 0;
        int second = 0;


        m_Count.spriteName = string.Empty;

        // Fade-in: over one real-time second, Over reaches alpha 0.2 and Base reaches 0.8.
        while (true)
        {
            time = Time.realtimeSinceStartup - St;
            if (time > 1f)
            {
                break;
            }
            m_Over.alpha = 0.2f * time;
            m_Base.alpha = 0.8f * time;
            yield return new WaitForSeconds(0.01f);
        }

        m_UI.PlaySound("QZ_Countdown1", false ,false,true);

        St = Time.realtimeSinceStartup;
        time = 0;
        second = 0;
        while (true)
        {
            time = Time.realtimeSinceStartup - St;
            if (time > 5f)
            {
                m_Count.spriteName = temp + 0;
                m_Count.MakePixelPerfect();
                break;
            }
            // Whole seconds elapsed pick the sprite and the Base fade: at 2.4 s, second is 2, so
            // the sprite is intro_3, Base alpha is 0.4 and Over fillAmount is 0.6.
            second = (int)time;



            m_Over.alpha = 0.2f;
            m_Base.alpha = 0.2f * (4 - second);
            m_Count.spriteName = temp + (5 - second);
            m_Over.fillAmount = 1 - time + second;
            yield return new WaitForSeconds(0.01f);
        }
        m_Base.gameObject.SetActive(false);
        m_Over.gameObject.SetActive(false);

        while (true)
        {
            // Still measured from the start of the five-second count, so intro_0 stays up until
            // 7.118 s and EndTimer runs at 8 s.
            time = Time.realtimeSinceStartup - St;
            if (time > 7.118f)
            {
                break;
            }
            yield return new WaitForSeconds(0.01f);
        }

        m_Count.gameObject.SetActive(false);

        while (true)
        {
            time = Time.realtimeSinceStartup - St;
            if (time > 8f)
            {
                break;
            }
            yield return new WaitForSeconds(0.01f);
        }

        IngameManager_QuizSurvival.instance.EndTimer();
    }
}
