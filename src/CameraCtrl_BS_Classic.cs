using UnityEngine;

/// <summary>
/// Camera of the bomb classic mode: adds the opening shot that looks over both teams while the
/// bomb is introduced.
/// </summary>
public class CameraCtrl_BS_Classic : CameraCtrl_Classic
{
    static readonly Vector3 OPENING_OFFSET = new Vector3(0f, 2.5f, -5f);
    static readonly Vector3 OPENING_ANGLE = new Vector3(10f, 0f, 0f);

    public void OpeningCam(bool _isOpening)
    {
        if (_isOpening)
        {
            m_State = CAMSTATE.START;
            MoveTo(m_DefaultPos + OPENING_OFFSET, m_DefaultAngle + OPENING_ANGLE, MOVE_TIME);
        }
        else
        {
            MoveShot(CAMSTATE.INGAME, Vector3.zero, MOVE_TIME);
        }
    }
}
