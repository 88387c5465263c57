using UnityEngine;

/// <summary>
/// The in-game camera. It moves the camera object between shots, each a local position and
/// angle reached over a time: the opening move, the play view, the dance-time close-up, the
/// fever shot on the player, the result and ranking shots. A fixed camera (OnFixedCamera) stays
/// on the play view and ignores the shots until released. Mode cameras derive from it.
/// </summary>
public class CameraCtrl_Base : MonoBehaviour
{
    protected enum CAMSTATE
    {
        NONE,
        START,
        INGAME,
        DANCE,
        FEVER,
        RESULT,
        RANK,
    }

    // Offsets of the shots from the view the camera was placed at.
    protected static readonly Vector3 START_OFFSET = new Vector3(0f, 1.5f, -6f);
    protected static readonly Vector3 DANCE_OFFSET = new Vector3(0f, -0.4f, 2.5f);
    protected static readonly Vector3 RESULT_OFFSET = new Vector3(0f, -0.6f, 3.5f);
    protected static readonly Vector3 FEVER_OFFSET = new Vector3(0f, 1.2f, -3.5f);
    protected const float START_TIME = 3f;
    protected const float MOVE_TIME = 1f;

    protected Transform m_CamTR;
    protected Vector3 m_DefaultPos;
    protected Vector3 m_DefaultAngle;

    protected CAMSTATE m_State = CAMSTATE.NONE;
    protected bool m_isFixed = false;
    protected float m_CamSpeed = 1f;

    Vector3 m_FromPos;
    Vector3 m_FromAngle;
    Vector3 m_ToPos;
    Vector3 m_ToAngle;
    float m_MoveTime = 0f;
    float m_MoveElapsed = 0f;

    protected virtual void Awake()
    {
        m_CamTR = transform;
        m_DefaultPos = m_CamTR.localPosition;
        m_DefaultAngle = m_CamTR.localEulerAngles;
        m_ToPos = m_DefaultPos;
        m_ToAngle = m_DefaultAngle;
    }

    protected virtual void LateUpdate()
    {
        if (m_MoveElapsed >= m_MoveTime)
        {
            return;
        }
        m_MoveElapsed += Time.deltaTime * m_CamSpeed;
        float t = m_MoveTime > 0 ? Mathf.Clamp01(m_MoveElapsed / m_MoveTime) : 1f;
        m_CamTR.localPosition = Vector3.Lerp(m_FromPos, m_ToPos, t);
        m_CamTR.localEulerAngles = LerpAngle(m_FromAngle, m_ToAngle, t);
    }

    static Vector3 LerpAngle(Vector3 _from, Vector3 _to, float _t)
    {
        return new Vector3(LerpAngle(_from.x, _to.x, _t), LerpAngle(_from.y, _to.y, _t), LerpAngle(_from.z, _to.z, _t));
    }

    /// <summary>
    /// Turns the short way round: 350 to 10 degrees passes through 0, not 180.
    /// </summary>
    static float LerpAngle(float _from, float _to, float _t)
    {
        float delta = (_to - _from) % 360f;
        if (delta > 180f)
        {
            delta -= 360f;
        }
        else if (delta < -180f)
        {
            delta += 360f;
        }
        return _from + delta * _t;
    }

    /// <summary>
    /// Moves to a shot over _time seconds (at speed 1); a time of 0 cuts to it.
    /// </summary>
    protected void MoveTo(Vector3 _pos, Vector3 _angle, float _time)
    {
        m_FromPos = m_CamTR.localPosition;
        m_FromAngle = m_CamTR.localEulerAngles;
        m_ToPos = _pos;
        m_ToAngle = _angle;
        m_MoveTime = _time;
        m_MoveElapsed = 0f;
        if (_time <= 0f)
        {
            m_CamTR.localPosition = _pos;
            m_CamTR.localEulerAngles = _angle;
        }
    }

    protected void MoveShot(CAMSTATE _state, Vector3 _offset, float _time)
    {
        m_State = _state;
        if (m_isFixed)
        {
            return;
        }
        MoveTo(m_DefaultPos + _offset, m_DefaultAngle, _time);
    }

    /// <summary>
    /// The opening: cuts back and above, then moves in to the play view.
    /// </summary>
    public virtual void StartCamera()
    {
        m_State = CAMSTATE.START;
        MoveTo(m_DefaultPos + START_OFFSET, m_DefaultAngle, 0f);
        MoveTo(m_DefaultPos, m_DefaultAngle, START_TIME);
    }

    public virtual void StartDanceCamera()
    {
        MoveShot(CAMSTATE.DANCE, DANCE_OFFSET, MOVE_TIME);
    }

    public virtual void EndDanceCamera()
    {
        MoveShot(CAMSTATE.INGAME, Vector3.zero, MOVE_TIME);
    }

    /// <summary>
    /// While on, the camera stays on the play view; released, it goes back to the current shot.
    /// </summary>
    public virtual void OnFixedCamera(bool _isFixed)
    {
        if (_isFixed)
        {
            MoveTo(m_DefaultPos, m_DefaultAngle, MOVE_TIME);
            m_isFixed = true;
        }
        else
        {
            m_isFixed = false;
            if (m_State == CAMSTATE.DANCE)
            {
                StartDanceCamera();
            }
        }
    }

    public virtual void FixedCamera()
    {
        m_isFixed = true;
        m_State = CAMSTATE.INGAME;
        MoveTo(m_DefaultPos, m_DefaultAngle, 0f);
    }

    /// <summary>
    /// The play view framed for a number of dancers: each one past the first steps it back.
    /// </summary>
    public virtual void DefaultCamera(int _userCount)
    {
        m_State = CAMSTATE.INGAME;
        int extra = Mathf.Max(0, _userCount - 1);
        MoveTo(m_DefaultPos + new Vector3(0f, 0.1f * extra, -0.4f * extra), m_DefaultAngle, 0f);
    }

    public virtual void ResultCamera()
    {
        m_isFixed = false;
        MoveShot(CAMSTATE.RESULT, RESULT_OFFSET, MOVE_TIME);
    }

    /// <summary>
    /// The ranking match face-off: a male figure stands taller, so the shot rises with the
    /// taller of the two figures.
    /// </summary>
    public virtual void RankCamera(FIGURE _myFigure, FIGURE _enemyFigure)
    {
        m_isFixed = false;
        float height = (IsMale(_myFigure) || IsMale(_enemyFigure)) ? 0.1f : 0f;
        MoveShot(CAMSTATE.RANK, DANCE_OFFSET + new Vector3(0f, height, 0f), MOVE_TIME);
    }

    static bool IsMale(FIGURE _figure)
    {
        return _figure != FIGURE.NONE && ((int)_figure % 2) == 1;
    }

    /// <summary>
    /// Fever: the camera goes behind and above the player's character, turned to it; at the end
    /// it returns to the play view.
    /// </summary>
    public virtual void FeverCamera(int _posIndex, bool _isFever, Transform _target)
    {
        if (!_isFever)
        {
            MoveShot(CAMSTATE.INGAME, Vector3.zero, MOVE_TIME);
            return;
        }
        m_State = CAMSTATE.FEVER;
        if (m_isFixed || _target == null)
        {
            return;
        }
        Vector3 pos = _target.position + FEVER_OFFSET;
        if (m_CamTR.parent != null)
        {
            pos = m_CamTR.parent.InverseTransformPoint(pos);
        }
        Vector3 dir = _target.position - (m_CamTR.parent != null ? m_CamTR.parent.TransformPoint(pos) : pos);
        float yaw = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
        float pitch = -Mathf.Atan2(dir.y, Mathf.Sqrt(dir.x * dir.x + dir.z * dir.z)) * Mathf.Rad2Deg;
        MoveTo(pos, new Vector3(pitch, yaw, 0f), MOVE_TIME);
    }
}
