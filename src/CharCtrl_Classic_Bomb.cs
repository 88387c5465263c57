/*
 * Drives one player character in the classic bomb mode: Init spawns a bomb held in the right hand,
 * a stun effect at the head and a shield effect, and the other methods switch these on and off
 * alongside animations. The m_isBomb flag gates both SetBomb transitions and Dance, and
 * m_isNotNormalFace records when the face must be reset to normal at the next dance. MovePos and
 * the Move coroutine glide the character to a target transform, while SetPosImmediately stops
 * every running coroutine and jumps there.
 */
using UnityEngine;
using System.Collections;

public class CharCtrl_Classic_Bomb : CharCtrl_Ingame
{
    GameObject m_BombObj;
    GameObject m_StunEffect;
    bool m_isBomb = false;
    BombEffect m_Bomb;
    InGameManager_BombClassic IngameMgr;
    GameObject m_ShieldObj;
    ShieldEffect m_ShieldEffect;
    Transform m_TR;

    public int NowDance = 0;
    public override void Init(string animatorName, GAMEMODE mode)
    {
        m_TR = transform;
        // The base initialization runs first, so the renderer children searched below already
        // exist.
        base.Init(animatorName, mode);
        
        Yielders.GetSecond(0.01f);

        IngameMgr = FindObjectOfType<InGameManager_BombClassic>();

        m_BombObj = Instantiate(Resources.Load("SpecialModel/Em_Ob_Bomb_Bomb")) as GameObject;
        m_StunEffect = Instantiate(Resources.Load("SpecialModel/BS_Stun_effect01")) as GameObject;
        m_ShieldObj = Instantiate(Resources.Load("SpecialModel/BS_shield_effect01")) as GameObject;

        CharRnd rnd = transform.GetComponentInChildren<CharRnd>();
        m_ShieldObj.transform.parent = transform;
        
        // The M3 and F3 figures share one hand offset and rotation for the bomb, and every other
        // figure uses a different one.
        switch (m_Figure)
        {
            case FIGURE.M3:
                rnd.FixedItem_Child(m_BombObj, "Bip01 R Hand", new Vector3(-0.152f, 0.156f, -0.042f), new Vector3(-26f, 115, 90));                
                break;

            case FIGURE.F3:
                rnd.FixedItem_Child(m_BombObj, "Bip01 R Hand", new Vector3(-0.152f, 0.156f, -0.042f), new Vector3(-26f, 115, 90));
                break;

            default:
                rnd.FixedItem_Child(m_BombObj, "Bip01 R Hand", new Vector3(-0.095f, 0.013f, -0.042f), new Vector3(20f, -30f, -5f));
                break;
        }

        rnd.FixedItem(m_StunEffect, "Bip01 Head", new Vector3(0, -0.428f, 35), 1.0f, false);
        
        // The bomb starts hidden and the stun effect starts off, so a fresh character is neither
        // holding a bomb nor stunned.
        m_Bomb = m_BombObj.GetComponent<BombEffect>();
        m_Bomb.SetBomb(false, 1);
        m_StunEffect.SetActive(false);
        m_isBomb = false;

        m_ShieldEffect = m_ShieldObj.GetComponent<ShieldEffect>();
        m_ShieldEffect.SetInit(rnd.GetBipTransform("Bip01 Spine"));
    }

    public void SetTeam(TEAM _team)
    {
        m_Bomb.SetTeam(_team);
    }


    public void Opening()
    {
        PlayAni("Opening",false,false);
    }

    /// <summary>
    /// Members of the given team play the ending animation, and characters of any other team are
    /// hidden by deactivating their GameObject.
    /// </summary>
    public void Ending(TEAM team)
    {
        if(m_isBomb == true)
        {
            m_isBomb = false;
            m_Bomb.SetBomb(false, 0);
        }
        EndStun();
        if (team == m_userInfo.m_Team) {
            PlayAni("Ending",false,false);
        }
        else
        {
            gameObject.SetActive(false);
           
        }
    }

    bool m_isNotNormalFace = false;
    /// <summary>
    /// Only a change of state has an effect: calling with true while already holding the bomb
    /// neither replays the animation nor changes the power, so SetBombPower is what updates the
    /// power on a held bomb.
    /// </summary>
    public void SetBomb(bool _isBomb, byte _power, bool _changeAni = true)
    {
        if (_isBomb == true)
        {
            m_isNotNormalFace = true;
            if (m_isBomb == false)
            {
                // The pending trigger is cleared so that an older queued animation cannot override
                // Bomb_Idle.
                if (m_preTrigger != string.Empty)
                    m_Animator.ResetTrigger(m_preTrigger);
                
                m_isBomb = true;

                if (_changeAni == true)
                    PlayAni("Bomb_Idle", false, true);

                m_Bomb.SetBomb(true, _power);
                EndStun();
            }
        }
        else
        {
            if (m_isBomb == true)
            {
                m_isBomb = false;
                m_Bomb.SetBomb(false, 0);

                if (_changeAni == true)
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
    Vector3 minPos = new Vector3(0.5f, 0, 0);
    public void MovePos(Transform _tr, bool _isTop)
    {
        // A glide still in progress is cancelled, so the new one starts from the character's
        // current position.
        if (m_isMove == true)
        {
            if(coroutine != null)
                StopCoroutine(coroutine);
            m_isMove = false;
        }

        // Unity's Vector3 equality is approximate, so a character already within a tiny distance
        // of the target does not move.
        if (m_TR.position == _tr.position)
            return;
        if (_isTop == true)
        {
            minPos = new Vector3(0.5f, 0, 0);
            // The step stays positive so that temp rises and the movement ends with the final snap.
            MoveLength = 0.01f;
        }
        else
        {
            MoveLength = 0.01f;
        }

        coroutine = StartCoroutine(Move(_tr));
    }

    float MoveLength = 0.01f;
    bool m_isMove = false;
    Coroutine coroutine;

    /// <summary>
    /// Temp rises by 0.04 each step, giving about 25 steps at 0.01 s apart. MinPos adds a sideways
    /// arc of 0.04 units per step in x for the first half and removes it in the second half.
    /// </summary>
    IEnumerator Move(Transform _tr)
    {
        m_isMove = true;
        Vector3 targetPos = _tr.position;
        Vector3 startPos = m_TR.position;
        float temp = 0;

        float speed = 4f;

        while (temp <= 1.0f)
        {
            // Each step moves 4% of the distance from the start position toward the target.
            m_TR.position += (targetPos - startPos) * 0.01f * speed;
            if (temp <= 0.5f)
            {
                m_TR.position += minPos * 0.02f * speed;
            }
            else
            {
                m_TR.position -= minPos * 0.02f * speed;
            }
            temp += MoveLength * speed;

            yield return Yielders.GetSecond(0.01f);
        }
        // Float rounding can leave the position a little short of the target or past it, so the
        // final snap sets the exact position and rotation.
        m_TR.position = _tr.position;
        m_TR.rotation = _tr.rotation;

        m_isMove = false;
    }


    public void Bomb()
    {
        StartCoroutine(BombAni());
    }

    /// <summary>
    /// M_isBomb is cleared before the wait, so Dance is no longer blocked while the explosion
    /// plays.
    /// </summary>
    IEnumerator BombAni()
    {
        uint mission = IngameMgr.NowMission;

        m_isBomb = false;
        m_Bomb.Bomb();
        yield return Yielders.GetSecond(1.0f);

        // The stun animation is skipped if the mission number changed during the one-second wait,
        // for example when a new round began.
        if(mission == IngameMgr.NowMission)
        {
            m_isNotNormalFace = true;
            PlayAni("Bomb", false, true);
            m_StunEffect.SetActive(true);
        }
    }

    public override void Dance(int _rand)
    {
        EndStun();
        // A character holding a bomb keeps its bomb pose and ignores the dance, but any stun
        // effect is still cleared first.
        if (m_isBomb == true)
            return;
        
        NowDance = _rand;
        base.Dance(_rand);        

        if(m_isNotNormalFace)
        {
            m_isNotNormalFace = false;
            FacialNormal();
        }
    }
    public void EndStun()
    {
        if (m_StunEffect.activeSelf == true)
            m_StunEffect.SetActive(false);
    }

    /// <summary>
    /// NowDance itself is not updated here: with NowDance 5 the dance played is 6, and with
    /// NowDance 20 it wraps back to 1.
    /// </summary>
    public void DanceTime()
    {
        if (m_preTrigger != string.Empty)
            m_Animator.ResetTrigger(m_preTrigger);

        if (NowDance != 20)
            base.Dance(NowDance + 1);
        else
            base.Dance(1);

        if (m_isNotNormalFace)
        {
            m_isNotNormalFace = false;
            FacialNormal();
        }

        EndStun();
        ShieldEffect_Stop();
    }

    public void SetPosImmediately(Transform _tr)
    {
        // StopAllCoroutines also cancels a pending BombAni, so its stun animation will not play
        // afterwards.
        StopAllCoroutines();
        Transform _TargetPos = _tr;
        Transform _MyPos = transform;

        _MyPos.rotation = _tr.rotation;
        // The character keeps its own height and takes only the x and z of the target.
        _MyPos.position = new Vector3(_TargetPos.position.x, _MyPos.position.y, _TargetPos.position.z);
    }

    public void SetPosImmediately(Vector3 _targetPosition, Quaternion _targetRotation)
    {
        StopAllCoroutines();

        transform.rotation = _targetRotation;
        transform.position = _targetPosition;
    }
}
