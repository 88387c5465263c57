/*
 * Plays a heart particle effect over the current couple's column when the player and the current
 * partner both score the top grade in the same first couple mission. SetMissionCount picks which
 * mission counts. RecvScore needs two qualifying score events for that mission: the first records
 * it and the second plays the effect.
 */
using UnityEngine;

public class MeetingMode_HeartEffect : MonoBehaviour 
{
    ParticleSystem Particle;
    uint ActiveMission;
    uint Mission;
    bool m_isBubble;
    Transform m_TR;

    public bool IsPlaying
    {
        get { return Particle.isPlaying; }
    }
    private void Awake()
    {
        m_TR = transform;
        Particle = GetComponent<ParticleSystem>();
        EventHub.Inst.OnRecvScore += RecvScore;
        m_isBubble = SceneManager.NowScene == SCENE.INGAME_MEETING_BUBBLE;
    }
    private void OnDestroy()
    {
        EventHub.Inst.OnRecvScore -= RecvScore;
    }
    private void RecvScore(uint _mission, uint _score, int _slot, MISSION_JUDGE _judge, int _feverCount, uint _combo)
    {
        if (ActiveMission != _mission)
        {
            return;
        }

        if(MeetingMode_UI.Inst.m_NowTurn != MeetingTurn.CoupleMissin1)
        {
            return;
        }
        if (m_isBubble)
        {
            if (_judge != MISSION_JUDGE.ALL_CRAZY && _judge != MISSION_JUDGE.ALL_WOW)
            {
                return;
            }
        }
        else
        {
            if (_judge != MISSION_JUDGE.WOW)
            {
                return;
            }
        }

        if(_slot != PlayerInfo.Inst.SlotNumber && _slot != MeetingMode_UI.Inst.GetSlot(MeetingMode_UI.Inst.m_NowPartnerType))
        {
            return;
        }

        // The first qualifying score for a newer mission only records that mission, and a second
        // one for the same mission plays the effect. Both counters start at 0, so on mission 0 the
        // first qualifying score plays at once.
        if (Mission == _mission)
            PlayEffect();
        else if (Mission < _mission)
            Mission = _mission;
        else
            return;

    }
    private void PlayEffect()
    {
        // Men and women with the same number share a column: 1 at x -3.3, 2 at 0 and 3 at 3.3.
        // None keeps the last position.
        switch (MeetingMode_UI.Inst.m_NowPosType)
        {
            case MeetingGenderType.Male1:
            case MeetingGenderType.Female1:
                m_TR.position = new Vector3(-3.3f, 1.5f, 2.1f); break;
            case MeetingGenderType.Male2:
            case MeetingGenderType.Female2:
                m_TR.position = new Vector3(0f, 1.5f, 2.1f); break;
            case MeetingGenderType.Male3:
            case MeetingGenderType.Female3:
                m_TR.position = new Vector3(3.3f, 1.5f, 2.1f); break;
        }
        Particle.Play(true);
    }
    public void Hide()
    {
        Particle.Stop(true);
    }
    public void SetMissionCount(uint _mission)
    {
        ActiveMission = _mission;
    }
}
