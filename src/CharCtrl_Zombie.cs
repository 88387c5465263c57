/*
 * Switches an in-game character between human and zombie forms. m_isZombie gates every path:
 * ChangeZombie and ChangeHuman flip it and swap the model through the CharInfo from SetCharInfo,
 * which must be called first. ZombieReady, ZombieDance and Lose run only while it is set, and Win
 * and the overridden Dance, Result and Ready run only while it is clear.
 */
using UnityEngine;

public class CharCtrl_Zombie : CharCtrl_Ingame {

    public bool m_isZombie { get; protected set; }

    #region Base Function

    CharInfo m_Info;
    public void SetCharInfo(CharInfo _info) {
        m_Info = _info;
    }

    #endregion

    // 좀비시트가 입력되어 호출
    public void ChangeZombie() {
        if (m_isZombie) return;

        // 이팩트 기능 겸용하는거라서 좀비는 재생 금지
        if (PlayerInfo.Inst.SlotNumber == m_Info.m_SlotNum)
            // 인게임 동안 항상 유지해야 하므로
            PlayerInfo.Inst.IsZombie = true;

        m_isZombie = true;

        // 모델 바꿔준다.
        m_Info.ChangeTransformObj(true);
        // Calls base.Ready directly because the Ready override below would return early now that
        // m_isZombie is already true.
        base.Ready();

        // StopAniForZombie runs 0.1 seconds later, freezing the pose reached by then and giving
        // the name tag an offset of one unit up and a 180 degree turn about Y.
        Invoke("StopAniForZombie", 0.1f);
    }

    // 좀비 아니메이션 시간이 0.1 이동된 시점에서 애니 스톱
    void StopAniForZombie() {
        if (m_Animator != null) {
            m_Animator.Stop();
            EventHub.FixedNameTag(m_userInfo.m_UID, new Vector3(0, 1, 0), Quaternion.Euler(new Vector3(0, 180, 0)));
        }
    }

    // 서버에서 정보 업데이트 하면 이 함수 호출
    public void ChangeHuman() {
        if (!m_isZombie) return;
        m_isZombie = false;

        // 모델 바꿔준다.
        m_Info.ChangeTransformObj(false);
    }

    void ZombieChange() {
        m_Animator.Stop();
    }

    public void ZombieReady() {
        if (!m_isZombie) return;

        ChangeAnimationController(true);

        m_Animator.SetTrigger("Ready");
    }

    public void ZombieDance() {
        if (!m_isZombie) return;

        ChangeAnimationController(true);

        m_Animator.SetTrigger("Dance");
    }

    #region Result
    // 우승자면 승리 아니면 패배
    public void Win() {
        // 내가 좀비면 셋트 명령이 아니라서 동작하지 않음
        if (m_isZombie) return;

        m_Animator.Play("Win");

        // The FacialAni lookup is cached in the field; if none is found only the facial part is
        // skipped, since the body Win clip is already playing.
        if (m_FacialAni == null) {
            m_FacialAni = gameObject.GetComponentInChildren<FacialAni>();

            if (m_FacialAni == null) {
                DEBUG.Log("FacialAni를 찾지 못했습니다");
                return;
            }
        }
        m_FacialAni.PlayAni("Win", string.Empty);
    }

    // 우승자면 승리 아니면 패배
    public void Lose() {
        // 좀비가 아니면 동작하지 않음
        if (!m_isZombie) return;

        m_Animator.Play("Lose");
    }
    #endregion

    public override void Dance(int _rand) {
        if (SlotNum == 99 || m_isZombie) return;

        base.Dance(_rand);
    }

    public override void Result(bool _isSuccess, int _rand) {
        if (SlotNum == 99 || m_isZombie) return;

        base.Result(_isSuccess, _rand);
    }

    public override void Ready() {
        if (SlotNum == 99 || m_isZombie) return;

        base.Ready();
    }

    public virtual void Init_ZombieNPC(GAMEMODE mode) {
        // Set first so the Ready, Dance and Result overrides ignore this NPC.
        m_isZombie = true;

        // 테이블 레퍼런스
        m_Table = GameObject.FindObjectOfType<DanceTable>();

        m_HumanoidAniCon = Resources.Load("AniCtrl/ClassicDance") as RuntimeAnimatorController;
        // The override controller gets its base controller before it is assigned to the Animator.
        m_HumanoidOverCon.runtimeAnimatorController = m_HumanoidAniCon;

        m_Animator = transform.GetComponentInChildren<Animator>();
        m_Animator.runtimeAnimatorController = m_HumanoidOverCon;

        LoadGenericAnimation(GAMEMODE.ZOMBIE_CLASSIC, true);

        // 판정기 레퍼런스
        m_Judge = GetComponentInChildren<HeadJudge>();

        FacialNormal();

        m_LoadingAniCount = 0;
    }
}
