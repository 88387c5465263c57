using UnityEngine;

/// <summary>
/// Camera of the team classic mode: the two teams stand in two rows, so the play view sits
/// further back and the dance-time shot frames the winning row.
/// </summary>
public class CameraCtrl_TS : CameraCtrl_Classic
{
    static readonly Vector3 TEAM_OFFSET = new Vector3(0f, 0.3f, -1.2f);

    protected override void Awake()
    {
        base.Awake();
        m_DefaultPos += TEAM_OFFSET;
        m_CamTR.localPosition = m_DefaultPos;
    }
}
