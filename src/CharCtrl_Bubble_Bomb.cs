using UnityEngine;
using System.Collections;

/// <summary>
/// A character of the bomb bubble mode: a team bubble character that can hold the bomb (it then
/// stops dancing and idles with it), is stunned when the bomb goes off in its hands, and wears a
/// shield while its team is protected. The bomb sits in the right hand, the stun over the head
/// and the shield on the spine.
/// </summary>
public class CharCtrl_Bubble_Bomb : CharCtrl_Bubble_TS
{
    const float STUN_DELAY = 1.0f;

    GameObject m_BombObj;
    GameObject m_StunEffect;
    GameObject m_ShieldObj;
    BombEffect m_Bomb;
    ShieldEffect m_ShieldEffect;
    bool m_isBomb = false;
    bool m_isNotNormalFace = false;

    public override void Init(string animatorName, GAMEMODE mode)
    {
        base.Init(animatorName, mode);

        m_BombObj = Instantiate(Resources.Load("SpecialModel/Em_Ob_Bomb_Bomb")) as GameObject;
        m_StunEffect = Instantiate(Resources.Load("SpecialModel/BS_Stun_effect01")) as GameObject;
        m_ShieldObj = Instantiate(Resources.Load("SpecialModel/BS_shield_effect01")) as GameObject;

        CharRnd rnd = transform.GetComponentInChildren<CharRnd>();
        m_ShieldObj.transform.parent = transform;

        switch (m_Figure)
        {
            case FIGURE.M3:
            case FIGURE.F3:
                rnd.FixedItem_Child(m_BombObj, "Bip01 R Hand", new Vector3(-0.152f, 0.156f, -0.042f), new Vector3(-26f, 115, 90));
                break;
            default:
                rnd.FixedItem_Child(m_BombObj, "Bip01 R Hand", new Vector3(-0.095f, 0.013f, -0.042f), new Vector3(20f, -30f, -5f));
                break;
        }
        rnd.FixedItem(m_StunEffect, "Bip01 Head", new Vector3(0, -0.428f, 35), 1.0f, false);

        m_Bomb = m_BombObj.GetComponent<BombEffect>();
        m_Bomb.SetBomb(false, 1);
        m_StunEffect.SetActive(false);
        m_isBomb = false;

        m_ShieldEffect = m_ShieldObj.GetComponent<ShieldEffect>();
        m_ShieldEffect.SetInit(rnd.GetBipTransform("Bip01 Spine"));
    }

    public void SetTeam(TEAM _team)
    {
        TEAM = _team;
        m_Bomb.SetTeam(_team);
    }

    public void Opening()
    {
        PlayAni("Opening", false, false);
    }

    /// <summary>
    /// The winning team plays the ending; the others leave the stage.
    /// </summary>
    public void Ending(TEAM _winner)
    {
        if (m_isBomb)
        {
            m_isBomb = false;
            m_Bomb.SetBomb(false, 0);
        }
        EndStun();
        if (_winner == TEAM)
        {
            PlayAni("Ending", false, false);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void SetBomb(bool _isBomb, byte _power, bool _changeAni)
    {
        if (_isBomb)
        {
            m_isNotNormalFace = true;
            if (!m_isBomb)
            {
                // A trigger still pending could override the bomb idle, so it is cleared first.
                if (m_preTrigger != string.Empty)
                {
                    m_Animator.ResetTrigger(m_preTrigger);
                }
                m_isBomb = true;
                if (_changeAni)
                {
                    PlayAni("Bomb_Idle", false, true);
                }
                m_Bomb.SetBomb(true, _power);
                EndStun();
            }
        }
        else if (m_isBomb)
        {
            m_isBomb = false;
            m_Bomb.SetBomb(false, 0);
            if (_changeAni)
            {
                PlayAni("Ready", false, false);
            }
        }
    }

    public void SetBombPower(byte _power)
    {
        m_Bomb.SetPower(_power);
    }

    public void ShieldEffect()
    {
        m_ShieldEffect.Play();
    }

    public void ShieldEffect_Stop()
    {
        m_ShieldEffect.Stop();
    }

    public void Bomb()
    {
        StartCoroutine(BombAni());
    }

    /// <summary>
    /// The bomb explodes at once; the stun follows a moment later unless the character has
    /// started dancing again in between.
    /// </summary>
    IEnumerator BombAni()
    {
        m_isBomb = false;
        m_Bomb.Bomb();
        m_isStunPending = true;
        yield return Yielders.GetSecond(STUN_DELAY);
        if (m_isStunPending)
        {
            m_isStunPending = false;
            m_isNotNormalFace = true;
            PlayAni("Bomb", false, true);
            m_StunEffect.SetActive(true);
        }
    }

    bool m_isStunPending = false;

    /// <summary>
    /// A character holding the bomb does not dance.
    /// </summary>
    public override void Dance(int _rand)
    {
        m_isStunPending = false;
        EndStun();
        if (m_isBomb)
        {
            return;
        }
        base.Dance(_rand);
        if (m_isNotNormalFace)
        {
            m_isNotNormalFace = false;
            FacialNormal();
        }
    }

    void EndStun()
    {
        if (m_StunEffect != null && m_StunEffect.activeSelf)
        {
            m_StunEffect.SetActive(false);
        }
    }

    public void SetPosImmediately(Vector3 _targetPosition, Quaternion _targetRotation)
    {
        StopAllCoroutines();
        transform.rotation = _targetRotation;
        transform.position = _targetPosition;
    }
}
