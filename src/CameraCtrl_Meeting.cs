using UnityEngine;

/// <summary>
/// Camera of the meeting mode: the three men stand on the left and the three women on the right.
/// The play view turns toward the player's (or the partner's) place, or stays centred for None.
/// The vote shot pulls back over all six, and the arrow shot rises to show the vote arrows.
/// </summary>
public class CameraCtrl_Meeting : CameraCtrl_Classic
{
    const float SIDE_STEP = 0.6f;
    static readonly Vector3 VOTE_OFFSET = new Vector3(0f, 0.5f, -2f);
    static readonly Vector3 ARROW_OFFSET = new Vector3(0f, 2.5f, -2.5f);
    static readonly Vector3 ARROW_ANGLE = new Vector3(20f, 0f, 0f);

    Vector3 m_CenterPos;

    protected override void Awake()
    {
        base.Awake();
        m_CenterPos = m_DefaultPos;
    }

    public void SetPlayerSlot(MeetingGenderType _type)
    {
        float x = 0f;
        switch (_type)
        {
            case MeetingGenderType.Male1:
            case MeetingGenderType.Male2:
            case MeetingGenderType.Male3:
                x = -SIDE_STEP * ((int)_type - (int)MeetingGenderType.Male1 + 1);
                break;
            case MeetingGenderType.Female1:
            case MeetingGenderType.Female2:
            case MeetingGenderType.Female3:
                x = SIDE_STEP * ((int)_type - (int)MeetingGenderType.Female1 + 1);
                break;
        }
        m_DefaultPos = m_CenterPos + new Vector3(x, 0f, 0f);
        if (m_State != CAMSTATE.DANCE && m_State != CAMSTATE.RESULT)
        {
            MoveShot(CAMSTATE.INGAME, Vector3.zero, MOVE_TIME);
        }
    }

    public void VoteCam()
    {
        m_isFixed = false;
        m_DefaultPos = m_CenterPos;
        MoveShot(CAMSTATE.RESULT, VOTE_OFFSET, MOVE_TIME);
    }

    public void ArrowResultCam()
    {
        m_isFixed = false;
        m_State = CAMSTATE.RESULT;
        MoveTo(m_CenterPos + ARROW_OFFSET, m_DefaultAngle + ARROW_ANGLE, MOVE_TIME);
    }
}
