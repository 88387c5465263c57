using UnityEngine;

/// <summary>
/// Camera of the show-me-the-beat modes: two or three teams stand side by side, so the play view
/// is set for the number of teams (SMTB_Score tells it).
/// </summary>
public class CameraCtrl_SMTB : CameraCtrl_Classic
{
    static readonly Vector3 THREE_TEAM_OFFSET = new Vector3(0f, 0.4f, -1.6f);

    Vector3 m_TwoTeamPos;
    int m_TeamCount = 2;

    protected override void Awake()
    {
        base.Awake();
        m_TwoTeamPos = m_DefaultPos;
    }

    public void SetTeamCount(int _count)
    {
        m_TeamCount = _count;
        m_DefaultPos = m_TeamCount > 2 ? m_TwoTeamPos + THREE_TEAM_OFFSET : m_TwoTeamPos;
        if (m_State == CAMSTATE.NONE || m_State == CAMSTATE.INGAME)
        {
            MoveTo(m_DefaultPos, m_DefaultAngle, 0f);
        }
    }
}
