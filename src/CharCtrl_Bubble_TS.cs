using System.Collections;
using UnityEngine;

/// <summary>
/// SingBubble Team Survival 캐릭터를 조종하기 위한 클래스
/// </summary>
public class CharCtrl_Bubble_TS : CharCtrl_Ingame
{
    /// <summary>
    /// Set by Out() and cleared when the bucket comes off; the manager reads it to ignore a second
    /// out for the same character.
    /// </summary>
    public bool IsOut;
    public TEAM TEAM;

    private Transform m_TR;
    private Transform m_TagetTR;

    private GameObject m_Head; //기존 캐릭터의 머리
    private GameObject m_Bucket; //버킷 캐릭터의 머리
    private Bucket_Facial m_Bucket_Facial; //버킷의 표정 설정

    private bool m_isBucket; //현재 이 캐릭터가 버킷쓰고 있는지를 체크

    /// <summary>
    /// Recorded even while the bucket is on, so ResumeDance(int, float) can rebuild the current
    /// Dance trigger name when the character rejoins.
    /// </summary>
    private int m_skipedDance; //스킵한 댄스 번호 (이모션 출력용)

    private int m_teamOutPosCount;
    
    private bool m_isDanceTime;
    
    /// <summary>
    /// 캐릭터 초기화
    /// </summary>
    /// <param name="animatorName">애니메이터 이름</param>
    /// <param name="mode">게임의 모드</param>
    public override void Init(string animatorName, GAMEMODE mode)
    {
        base.Init(animatorName, mode);
        
        Yielders.GetSecond(0.01f);

        m_TR = transform;

        m_Bucket = Instantiate(Resources.Load("SpecialModel/Bucket")) as GameObject;
        m_TR.GetComponentInChildren<CharRnd>().Rigging(m_Bucket, 0.0f);
        m_Bucket_Facial = m_Bucket.GetComponent<Bucket_Facial>();
        m_Bucket_Facial.GetAni(m_Animator);
        m_Bucket.SetActive(false);
    }

    /// <summary>
    /// The dance number is stored before the bucket check, so a bucketed character still tracks the
    /// shared dance it will rejoin.
    /// </summary>
    public override void Dance(int _rand)
    {
        m_skipedDance = _rand;

        if (m_isBucket)
            return;

        base.Dance(_rand);
    }

    public override void Result(bool _isSuccess, int _rand)
    {
        if (m_isBucket)
            return;
        base.Result(_isSuccess, _rand);
    }

    /// <summary>
    /// 댄스의 애니메이션 실행 시간이 끝나고 매크로로 호출되어서 다시 댄스를 이어 나가기 위함
    /// </summary>
    public void ResumeDance()
    {
        if (m_isBucket)
        {
            IsOut = false;
            Bucket(false);
        }
    }

    /// <summary>
    /// 글로벌 타임이 지났을 때 다시 춤을 출 수 있게 해주는 함수
    /// </summary>
    /// <param name="nameHash">이전 애니메이션 이름해쉬값</param>
    /// <param name="time">이전 애니메이션 노멀라이즈 타임</param>
    public override void ResumeDance(int nameHash, float time)
    {
        if (m_isBucket)
        {
            IsOut = false;
            Bucket(false);
            if (m_preTrigger != string.Empty)
            {
                m_Animator.ResetTrigger(m_preTrigger);
            }
            m_preTrigger = string.Format("Dance{0}", m_skipedDance);
            m_Animator.Play(nameHash, 0, time);
        }
    }

    /// <summary>
    /// 현재 재생중인 댄스 애니메이션의 해쉬값과 노멀라이즈 타임을 얻는 함수
    /// </summary>
    /// <param name="nameHash">애니메이션 해쉬값</param>
    /// <returns>애니메이션 노멀라이즈 타임</returns>
    public float GetAnimationPlayTime(out int nameHash)
    {
        // During a transition the current state is the outgoing one, so the next state is tried
        // first. It is used only if it is this dance's Dance or Success state.
        AnimatorStateInfo stateInfo = m_Animator.GetNextAnimatorStateInfo(0);

        if (stateInfo.fullPathHash != Animator.StringToHash(string.Format("Base Layer.Dance {0}", m_skipedDance))
            && stateInfo.fullPathHash != Animator.StringToHash(string.Format("Base Layer.Success {0}", m_skipedDance)))
        {
            stateInfo = m_Animator.GetCurrentAnimatorStateInfo(0);
        }

        nameHash = stateInfo.fullPathHash;

        return stateInfo.normalizedTime;
    }

    /// <summary>
    /// 세트될 포지션을 넘겨주는 함수 (버블댄스용)
    /// </summary>
    /// <param name="_tr">세트될 위치</param>
    public void SetPos(Transform _tr)
    {
        // While the winners' dance is staged, ordinary moves are ignored so the staged spot is not
        // overwritten.
        if(m_isDanceTime) return;
        
        StopAllCoroutines();

        m_TagetTR = _tr;

        // Move applies this step 50 times at 0.01 s intervals. For example, a target 5 units away
        // gives 0.1 units per step, about 0.5 s in all.
        Vector3 v = (_tr.position - m_TR.position) / 50.0f;

        m_TR.rotation = _tr.rotation;

        // Height is dropped from the step so the character keeps its own y. With no offset, no
        // coroutine starts; the earlier move was already stopped above.
        if (v != Vector3.zero)
            StartCoroutine(Move(new Vector3(v.x, 0.0f, v.z)));
    }

    public void SetPosImmediately(Transform _tr)
    {
        StopAllCoroutines();

        m_TagetTR = _tr;

        m_TR.rotation = _tr.rotation;
        // Only x and z are taken from the target; the character's own height is kept.
        m_TR.position = new Vector3(m_TagetTR.position.x, m_TR.position.y, m_TagetTR.position.z);
    }

    public void SetDanceTime(bool isDanceTime)
    {
        m_isDanceTime = isDanceTime;
    }
    
    public void SetOutPosCount(int count)
    {
        m_teamOutPosCount = count;
    }

    public int GetOutPosCount()
    {
        return m_teamOutPosCount;
    }
    
    /// <summary>
    /// 아웃일 때
    /// </summary>
    public void Out()
    {
        IsOut = true;

        Bucket(true);
    }

    /// <summary>
    /// 현재 진행중인 triger 끄고 해당 명령에 맞는 트리거 실행
    /// </summary>
    /// <param name="_isBucket">트루면 버킷 실행, 아니면 실행 취소</param>
    void Bucket(bool _isBucket)
    {
        if (_isBucket)
        {
            // Repeated calls do nothing, so the trigger reset and the Bucket01 play happen once
            // per out.
            if (!m_isBucket)
            {
                if (m_preTrigger != string.Empty)
                {
                    m_Animator.ResetTrigger(m_preTrigger);
                }

                m_isBucket = true;

                //머리 오브젝트 확보
                if (m_Head == null)
                    m_Head = m_TR.GetComponentInChildren<CharRnd>().GetObj(PARTS_TYPE.PART_HAIR);

                m_Animator.Play("Bucket01");
                m_Bucket.SetActive(true);
                m_Bucket_Facial.FacialOff();

                if (m_Head != null)
                    m_Head.SetActive(false);

            }
        }
        else
        {
            if (m_isBucket)
            {
                m_isBucket = false;

                if (m_Head == null)
                    m_Head = m_TR.GetComponentInChildren<CharRnd>().GetObj(PARTS_TYPE.PART_HAIR);

                m_Bucket.SetActive(false);
                if (m_Head != null)
                    m_Head.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 캐릭터를 이동시켜주는 코루틴 함수
    /// </summary>
    IEnumerator Move(Vector3 _pos)
    {
        int i = 0;
        while (i < 50)
        {
            m_TR.position += _pos;

            yield return Yielders.GetSecond(0.01f);

            i++;
        }
        // Snaps to the exact target x/z to remove drift accumulated over the 50 small steps.
        m_TR.position = new Vector3(m_TagetTR.position.x, m_TR.position.y, m_TagetTR.position.z);
    }
}
