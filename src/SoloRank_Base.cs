/*
 * Notice plate that shows win, lose or neutral art according to the score's sign and briefly
 * pulses a glow over it. Setting picks the sprites and restarts the Effect coroutine, which ramps
 * the glow alpha up and down. It also schedules EffectEnd two seconds later to stop the pulse and
 * hide the glow.
 */
using UnityEngine;
using System.Collections;

public class SoloRank_Base : MonoBehaviour
{
    public UISprite m_Base;
    public UISprite m_Effect;
    public UISprite m_Taget;

    private Coroutine m_coroutine;

    public void SetTaget_ScoreGap()
    {
        m_Taget.spriteName = "solorank_notice_tag_chlg";
    }

    public void SetTaget(bool _isTopRecord)
    {
        if(_isTopRecord)
        {
            m_Taget.spriteName = "solorank_notice_tag_top";
        }
        else
        {
            m_Taget.spriteName = "solorank_notice_tag_best";
        }
    }

    public void Setting(int _score)
    {
        // Stopping the previous glow and cancelling its pending EffectEnd makes repeated calls
        // restart the two-second window, so an older timer can't cut a newer glow short.
        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
        }
        CancelInvoke("EffectEnd");

        if(_score == 0)
        {
            m_Base.spriteName = "solorank_notice_normal";
            m_Effect.spriteName = "solorank_notice_normal_glow";
        }
        else if(_score < 0)
        {
            m_Base.spriteName = "solorank_notice_lose";
            m_Effect.spriteName = "solorank_notice_lose_glow";
        }
        else
        {
            m_Base.spriteName = "solorank_notice_win";
            m_Effect.spriteName = "solorank_notice_win_glow";
        }

        m_coroutine = StartCoroutine(Effect());
        // EffectEnd is invoked by name, so renaming the method breaks this call and the
        // CancelInvoke above.
        Invoke("EffectEnd", 2.0f);
    }

    private IEnumerator Effect()
    {
        m_Effect.alpha = 0;
        bool plus = true;

        while(true)
        {
            if (plus)
            {
                // Steps of 0.05 reach 1 after about 20 steps; clamping to exactly 1, and to 0 on
                // the way down, keeps float drift from skipping the turnaround.
                m_Effect.alpha += 0.05f;
                yield return Yielders.GetSecond(0.01f);
                if (m_Effect.alpha >= 1f)
                {
                    plus = false;
                    m_Effect.alpha = 1;
                }
            }
            else
            {
                m_Effect.alpha -= 0.05f;
                yield return Yielders.GetSecond(0.01f);
                if (m_Effect.alpha <= 0)
                {
                    plus = true;
                    m_Effect.alpha = 0;
                }
            }
        }
    }

    private void EffectEnd()
    {
        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
        }

        m_Effect.alpha = 0;
    }
}
