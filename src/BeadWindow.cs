/*
 * Shows a three-step gauge that fills by one step on each Wow judgement raised by the event hub.
 * On the third step it plays a fade effect and a sound, then clears itself three seconds later.
 * AddGauge counts the hits, and AddBead starts the effect and schedules Reset by name through
 * Invoke.
 */
using UnityEngine;
public class BeadWindow : MonoBehaviour
{
    public UISprite m_Gauge;
    public UISprite m_Effect;
    public TweenAlpha m_EffectTween;
    int m_NowGaude = 0;

	// Use this for initialization
	void Start () {
        Reset();
        EventHub.Inst.OnJudge_Wow += AddGauge;
	}

    // 이벤트 링크 삭제
    void OnDestroy()
    {
        EventHub.Inst.OnJudge_Wow -= AddGauge;
    }

    // 초기화
    void Reset()
    {
        m_Gauge.spriteName = "title_guage_0";
        m_EffectTween.enabled = false;
        m_Effect.alpha = 0f;
        m_NowGaude = 0;
    }
	
    // 게이지 증가
	public void AddGauge()
    {
        m_NowGaude++;

        // Counts above 3 match no case, so hits that arrive during the three-second wait before
        // Reset leave the full sprite showing and don't replay the effect.
        switch (m_NowGaude)
        {
            case 1:
                m_Gauge.spriteName = "title_guage_1";
                break;
            case 2:
                m_Gauge.spriteName = "title_guage_2";
                break;
            case 3:
                m_Gauge.spriteName = "title_guage_3";
                AddBead();
                break;
        }
    }

    // 비드 증가
    void AddBead()
    {
        m_EffectTween.PlayForward();
        SoundManager.Inst.PlaySE(eSoundEffect.SE_Title_FullWow);
        Invoke("Reset", 3f);
    }
}
