/*
 * Shows a bubble-mode judgement with front and back sprites. When PlayEffect is set, Awake clones
 * the particle prefab named by the player's WowParticle setting and parents it here at identity.
 * It also caches that prefab's particle systems. Start refreshes the clone's shader and OnDestroy
 * destroys it. SetEffectSprite records the judgement type and gives both sprites the matching
 * name, then calls StartEffect. The All_Combo, All_Wow and All_Crazy types get particles, a
 * shrinking front and a growing, fading back; other types only show and fade the front.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 버블모드 판정 이펙트
/// </summary>
public class JudgeEffect_Bubble : JudgeEffect_Classic
{
    public GameObject m_eff;
    public bool PlayEffect;

    // 판정
    protected eBubbleMissionJudge m_Type;
    // 매쉬형 파티클
    protected ParticleSystem[] m_particles;

    protected override void Awake()
    {
        base.Awake();

        if (PlayEffect)
        {
            GameObject eff = UIManager.Inst.UIObj(PlayerInfo.Inst.WowParticle);
            if (eff)
            {
                m_eff = Instantiate(eff);
                m_eff.transform.parent = transform;
                m_eff.transform.localScale      = Vector3.one;
                m_eff.transform.localPosition   = Vector3.zero;
                m_eff.transform.localRotation   = Quaternion.identity;
                m_particles = m_eff.GetComponentsInChildren<ParticleSystem>();
            }
            else
                DEBUG.Log(PlayerInfo.Inst.WowParticle + " 파티클이 존재하지 않음");
        }
    }
    void Start()
    {
        if (m_eff) CustomFunction.RefreshShader(m_eff);
    }

    void OnDestroy()
    {
        if (m_eff) Destroy(m_eff);
    }

    // 이미지 표시 이펙트
    protected override IEnumerator FrontEffect()
    {
        switch (m_Type)
        {
        case eBubbleMissionJudge.All_Combo:
        case eBubbleMissionJudge.All_Wow:
        case eBubbleMissionJudge.All_Crazy:
            // Particles play only if the clone was created and the player's effect option is on.
            if (m_particles != null && PlayerInfo.Inst.m_OnEffect)
                for (int i = 0; i < m_particles.Length; i++) 
                    m_particles[i].Play();

            m_Front.alpha = 1;
            Transform tr = m_Front.transform;
            tr.localScale = m_baseScale;
            // Shrinks from m_baseScale by m_minusScale every 0.01s until x reaches 1. A base x of
            // 1 or less skips the shrink.
            while(tr.localScale.x > 1)
            {
                yield return Yielders.GetSecond(0.01f);
                tr.localScale -= m_minusScale;
            }

            // Holds for 0.9s, then fades by 0.1 per 0.01s, which takes about ten steps.
            yield return Yielders.GetSecond(0.9f);
            while(m_Front.alpha > 0)
            {
                yield return Yielders.GetSecond(0.01f);
                m_Front.alpha -= 0.1f;
            }
            break;
        default:
            m_Front.alpha = 1;

            // Only waits: stepping from 1.7 down by 0.07 gives about ten 0.01s pauses with no
            // scale change.
            for (float i = 1.7f; i > 1; i -= 0.07f)
            {
                yield return Yielders.GetSecond(0.01f);
            }

            yield return Yielders.GetSecond(0.9f);
            while(m_Front.alpha > 0)
            {
                yield return Yielders.GetSecond(0.01f);
                m_Front.alpha -= 0.1f;
            }
            break;
        }
    }

    // 뒷 배경 이펙트
    protected override IEnumerator BackEffect()
    {
        switch (m_Type)
        {
        case eBubbleMissionJudge.All_Combo:
        case eBubbleMissionJudge.All_Wow:
        case eBubbleMissionJudge.All_Crazy:
            m_Back.alpha = 1;
            Transform tr = m_Back.transform;
            tr.localScale = m_baseScale;
            while(tr.localScale.x > 1)
            {
                yield return Yielders.GetSecond(0.01f);
                tr.localScale -= m_minusScale;
            }
            yield return new WaitForSeconds(0.03f);
            // Keeps running until the scale has grown to 1.25 and the alpha has reached 0.
            while (tr.localScale.x < 1.25f || m_Back.alpha > 0)
            {
                yield return Yielders.GetSecond(0.01f);
                if (tr.localScale.x < 1.25f)
                    tr.localScale += m_plusScale;
                if (m_Back.alpha > 0)
                    m_Back.alpha -= 0.1f;
            }
            break;
        default:
            // For other types the back sprite stays hidden.
            m_Back.alpha = 0;
            yield return null;
            break;
        }
    }

    public virtual void SetEffectSprite(eBubbleMissionJudge _type)
    {
        m_Type = _type;
        // The enum value is used as the index, so the table needs an entry for every judgement
        // type.
        string str = GameDefine.BubbleMissionJudgeString[(int)m_Type];
        m_Front.spriteName = str;
        m_Back.spriteName = str;
        m_Front.MakePixelPerfect();
        m_Back.MakePixelPerfect();
        StartEffect();
    }
}
