using UnityEngine;

/// <summary>
/// Camera of the classic modes. Between missions it plays the play view; a long mission (over
/// 16 beats) gets the long shot, which slowly circles out to the side and ends on the play view
/// with the last mission. Its moves run at the song's camera speed (faster for quick songs).
/// </summary>
public class CameraCtrl_Classic : CameraCtrl_Base
{
    protected static readonly Vector3 LONG_OFFSET = new Vector3(1.5f, 0.3f, -1.5f);
    protected static readonly Vector3 LONG_ANGLE = new Vector3(0f, -15f, 0f);
    protected static readonly Vector3 ENDING_OFFSET = new Vector3(0f, 2f, -4f);
    protected const float LONG_TIME = 4f;

    protected bool m_isLongCam = false;

    public void SetCamSpeed(float _speed)
    {
        m_CamSpeed = _speed > 0 ? _speed : 1f;
    }

    public virtual void PlayIngameCam()
    {
        if (m_isLongCam)
        {
            LongCam_End();
            return;
        }
        MoveShot(CAMSTATE.INGAME, Vector3.zero, MOVE_TIME);
    }

    public virtual void LongCam_Start()
    {
        m_isLongCam = true;
        m_State = CAMSTATE.INGAME;
        if (m_isFixed)
        {
            return;
        }
        MoveTo(m_DefaultPos + LONG_OFFSET, m_DefaultAngle + LONG_ANGLE, LONG_TIME);
    }

    public virtual void LongCam_End()
    {
        m_isLongCam = false;
        MoveShot(CAMSTATE.INGAME, Vector3.zero, MOVE_TIME);
    }

    /// <summary>
    /// The closing shot: pulls back and up over the whole stage.
    /// </summary>
    public virtual void EndingCam()
    {
        m_isFixed = false;
        m_isLongCam = false;
        MoveShot(CAMSTATE.RESULT, ENDING_OFFSET, LONG_TIME);
    }
}
