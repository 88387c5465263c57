/*
 * Moves a character on the XZ plane and drives its walk and emotion animations through the
 * attached CharAni. Update runs one branch per frame: it follows a dual-ride master, walks in the
 * direction set by SetMove, or walks to the point chosen by SetStop(Vector3), and it can also add
 * a decelerating glide after SetStop(). The movement flags are shared state: SetMove, SetStop,
 * CompulsionStop and the dual-ride methods switch them, and Update reads them. In the waiting
 * room, Start fixes the X/Z bounds, and every per-frame step and stop point is clamped to them.
 */
using UnityEngine;

/// <summary>
/// 캐릭터 Ani 제어
/// </summary>
public class CharCtrl : MonoBehaviour
{
	/// <summary>
	/// Added in Awake, so it exists before Start or any public call.
	/// </summary>
	public CharAni  m_AniCtrl;

	public Transform m_TR;
	public Transform m_Cam;

	/// <summary>
	/// Per-second velocity used by Update; SetMove stores -_dir here, so it points opposite the
	/// incoming direction.
	/// </summary>
	public Vector3 m_Rot;	/// 캐릭터 회전 값

	private bool	m_isMove;		/// false - Stop / true - Run
	private bool	m_isTagetMove;

	private Vector3	m_TargetPos;

    private float	Max_X;			/// 캐릭터 행동 가능 최대 X
	private float	Min_X;			/// 캐릭터 행동 가능 최소 X

	private float	Max_Z;			/// 캐릭터 행동 가능 최대 Z
	private float	Min_Z;			/// 캐릭터 행동 가능 최소 Z

	/// <summary>
	/// Remaining glide time; each frame's glide step is scaled by it, so the glide slows linearly
	/// to zero.
	/// </summary>
	private float	m_walkEndTime;	/// 이동 중지 시 FPS 따라 계산되어 이동 되는 시간 0.02 * FPS
	private bool	m_isSlowingDown;/// 이동 중지 상태

	private bool    m_isDualRideSlave;
	private Transform    m_DualRideMasterTR;

	/// <summary>
	/// While true, SetStop() skips the glide, so the character halts where it is.
	/// </summary>
	private bool    isVIPSlot = false;
    private float m_speedRate = 1;	
	private Vector3 m_temp = Vector3.zero;

    private Quaternion m_MoveRot = Quaternion.identity;

    public bool IsEmotionAni
    {
        get { return m_AniCtrl.IsPlayEmotion; }
    }

    void Awake()
    {
		m_TR = transform;

		m_AniCtrl	= gameObject.AddComponent<CharAni>();
    }

	void Start()
	{
		// Bounds come from the walking zone's box: world position plus half the size around the
		// box center, with X widened by 2.5 on the max side and 1.5 on the min side. The collider
		// is then disabled.
		if(SceneManager.NowScene == SCENE.WAITINGROOM)
		{
			Transform t = GameObject.FindWithTag("Walking Zone").transform;
			BoxCollider bc = t.GetComponent<BoxCollider>();

			Vector3 offset = bc.size;

			Max_X = t.position.x + offset.x / 2 + bc.center.x + 2.5f;
			Min_X = t.position.x - offset.x / 2 + bc.center.x - 1.5f;

			Max_Z = t.position.z + offset.z / 2 + bc.center.z;
			Min_Z = t.position.z - offset.z / 2 + bc.center.z;

			bc.enabled = false;
		}
	}

	void Update()
	{
		// A dual-ride slave copies the master transform each frame and skips all other movement,
		// including the glide.
		if (m_isDualRideSlave)
		{
			m_TR.position	= m_DualRideMasterTR.position;
			m_TR.rotation	= m_DualRideMasterTR.rotation;
		}
		else
		{
            if (m_isMove)
            {
                // Step is velocity × frame time × speed rate; e.g. m_Rot (1,0,0), deltaTime 0.02
                // and rate 2 move 0.04 in X, then X and Z are clamped separately (Max_X 5 and x
                // 5.03 gives 5).
                m_temp = m_TR.position + m_Rot * Time.deltaTime * 1f * m_speedRate;

                if (m_temp.x > Max_X)
                {
                    m_temp = new Vector3(Max_X, m_temp.y, m_temp.z);
                }
                else if (m_temp.x < Min_X)
                {
                    m_temp = new Vector3(Min_X, m_temp.y, m_temp.z);
                }

                if (m_temp.z > Max_Z)
                {
                    m_temp = new Vector3(m_temp.x, m_temp.y, Max_Z);
                }
                else if (m_temp.z < Min_Z)
                {
                    m_temp = new Vector3(m_temp.x, m_temp.y, Min_Z);
                }

                m_TR.position = m_temp;

                if (m_TR.localRotation != m_MoveRot)
                {
                    m_TR.localRotation = m_MoveRot;
				}
            }
			else if(m_isTagetMove)
			{
				// Target moves have no clamping; SetStop(Vector3) already clamped the target.
				// Arrival is within 0.05, then the walk animation is stopped.
				if(Vector3.Distance(m_TR.position, m_TargetPos) >= 0.05)
				{
					Vector3 dir = m_TargetPos - m_TR.position;
					dir.Normalize();
					// Y is zeroed after normalizing, so any height difference slightly shortens
					// the horizontal step.
					dir.y = 0;

					m_TR.position += dir * Time.deltaTime * 1f * m_speedRate;
				}
				else
				{
					m_isTagetMove = false;
					StartWalk(false);
				}
			}

			if (m_isSlowingDown)
			{
				if (m_walkEndTime > 0)
				{
					// Scaling by the remaining time makes each frame's glide step shrink as
					// m_walkEndTime counts down to zero.
					Vector3 _pos = m_TR.position + m_Rot * Time.deltaTime * 1f * m_speedRate * m_walkEndTime;

					if (_pos.x > Max_X)
					{
						_pos = new Vector3(Max_X, _pos.y, _pos.z);
					}
					else if (_pos.x < Min_X)
					{
						_pos = new Vector3(Min_X, _pos.y, _pos.z);
					}

					if (_pos.z > Max_Z)
					{
						_pos = new Vector3(_pos.x, _pos.y, Max_Z);
					}
					else if (_pos.z < Min_Z)
					{
						_pos = new Vector3(_pos.x, _pos.y, Min_Z);
					}

					m_TR.position = _pos;
					m_walkEndTime -= Time.deltaTime;
				}
				else
				{
					m_isSlowingDown = false;
				}
			}
		}
	}

	public void SetSpeedRate(float _speedRate, bool _isRide)
	{
		m_speedRate		= _speedRate;
	}

	public void SetPos(Vector3 _pos, Vector3 _dir, long _timeTick)
	{
		m_TR.position			= new Vector3(_pos.x, m_TR.position.y, _pos.z);

		if(_dir == Vector3.zero)
		{
			m_TR.localRotation		= Quaternion.Euler(new Vector3(0, CustomFunction.LookAtAngles_Y(-_dir), 0));
		}
		else
		{
			m_TR.localRotation		= Quaternion.Euler(new Vector3(0, CustomFunction.LookAtAngles_Y(_dir), 0));
		}
	}

	public void SetDir(Vector3 _dir)
	{
		m_TR.localRotation		= Quaternion.Euler(new Vector3(0, CustomFunction.LookAtAngles_Y(_dir), 0));
	}

	/// <summary>
	/// Applies a position update with a direction and a tick, shifting the position along -_dir by
	/// the seconds TimeManager returns for the tick. Height is kept and the character faces the
	/// direction.
	/// </summary>
	public void MovePos(Vector3 _pos, Vector3 _dir, long _timeTick)
	{
		// 움직임
		if (_timeTick != 0)
		{
			_pos				+= -_dir * 1f * TimeManager.GetCalculationSecond(_timeTick);
		}
        
		m_TR.position = new Vector3(_pos.x, m_TR.position.y, _pos.z);

		if (_dir == Vector3.zero)
		{
			m_TR.localRotation = Quaternion.Euler(new Vector3(0, CustomFunction.LookAtAngles_Y(-_dir), 0));
		}
		else
		{
			m_TR.localRotation = Quaternion.Euler(new Vector3(0, CustomFunction.LookAtAngles_Y(_dir), 0));
		}
	}

	/// <summary>
	/// Ignored while a rare animation is ready or playing. The walk animation starts only on the
	/// transition from stopped, and any glide is cancelled.
	/// </summary>
	public void SetMove(Vector3 _dir)
	{
		if (m_AniCtrl.isReadyRareAni || m_AniCtrl.isPlayRareAni)
			return;

		m_isTagetMove	= false;

		m_Rot = -_dir;

        m_MoveRot = Quaternion.Euler(new Vector3(0, CustomFunction.LookAtAngles_Y(-_dir), 0));
        m_TR.localRotation = m_MoveRot;

        if (!m_isMove)
		{
			m_isMove		= true;
            StartWalk(true);
		}

		CancelSlowingDown();
	}

	public void CheckArea()
	{
		m_TR.position = GetCheckMoveArea(m_TR.position);
	}

	public void SetStop(Vector3 _pos)
	{
		// Predicts where the glide would end and sends the character there as a target move
		// instead of gliding in Update.
		float WalkEndTime = m_AniCtrl.GetWalkEndTime();
		_pos.y = m_TR.position.y;

		if(WalkEndTime > 0)
		{
			// Sums steps for 0.02-second slices; e.g. an end time of 0.05 runs with factors 0.05,
			// 0.03 and 0.01, a total of 0.09 × m_Rot × deltaTime × speed rate.
			while(WalkEndTime > 0)
			{
				_pos += m_Rot * Time.deltaTime * 1f * m_speedRate * WalkEndTime;
				WalkEndTime -= 0.02f;
			}

			if(_pos.x > Max_X)
			{
				_pos = new Vector3(Max_X, _pos.y, _pos.z);
			}
			else if(_pos.x < Min_X)
			{
				_pos = new Vector3(Min_X, _pos.y, _pos.z);
			}

			if(_pos.z > Max_Z)
			{
				_pos = new Vector3(_pos.x, _pos.y, Max_Z);
			}
			else if(_pos.z < Min_Z)
			{
				_pos = new Vector3(_pos.x, _pos.y, Min_Z);
			}
		}

		m_TargetPos = _pos;

		m_isMove = false;
		m_isTagetMove = true;
	}

	private Vector3 GetCheckMoveArea(Vector3 _pos)
	{
		if(_pos.x > Max_X)
		{
			_pos = new Vector3(Max_X, _pos.y, _pos.z);
		}
		else if(_pos.x < Min_X)
		{
			_pos = new Vector3(Min_X, _pos.y, _pos.z);
		}

		if(_pos.z > Max_Z)
		{
			_pos = new Vector3(_pos.x, _pos.y, Max_Z);
		}
		else if(_pos.z < Min_Z)
		{
			_pos = new Vector3(_pos.x, _pos.y, Min_Z);
		}

		return _pos;
	}

	/// <summary>
	/// Stops the walk animation only if moving, then starts the glide unless a VIP emotion is
	/// active.
	/// </summary>
	public void SetStop()
	{
        if (m_isMove)
        {
            StartWalk(false);
        }

		m_isMove		= false;

		if(!isVIPSlot)
		{
			SlowingDown();
		}
	}

    /// <summary>
    /// Hard stop: clears the direct, target and glide movement together, so nothing moves the
    /// character on later frames.
    /// </summary>
    public void CompulsionStop()
    {
        if (m_isMove)
        {
            StartWalk(false);
        }

        m_isMove = false;
        m_isTagetMove = false;

        CancelSlowingDown();
    }

	public void SetVIPEmotion(int[] _emotionID, string _nickName, System.Action setEmotionComplet)
	{
		// Sets the VIP flag, which suppresses the glide in SetStop() until EndVIPEmotion clears
		// it.
		m_AniCtrl.PlayVIPEmotionAniInfoPlay(_emotionID, setEmotionComplet, -1, true);

		isVIPSlot = true;
	}

	public void EndVIPEmotion()
	{
		m_AniCtrl.EndVIPEmotionAniInfoPlay();
		isVIPSlot = false;
	}

	public void SetEmotion_Single(int _emotionID, string _nickName)
	{
		EmotionInfo _EInfo = EmotionManager.Inst.GetEmotionInfo(_emotionID);
		if (_EInfo == null)
		{
			return;
		}
		if(m_AniCtrl == null)
		{
			return;
		}

		if(m_AniCtrl.isReadyRareAni || m_AniCtrl.isPlayRareAni)
			return;

		m_AniCtrl.PlayAni(_emotionID, _EInfo.Type, _nickName);
	}

	public void SetEmotion_IEM(int _emotionID, string _nickName, bool isSender)
	{
		EmotionInfo _EInfo = EmotionManager.Inst.GetEmotionInfo(_emotionID);
		if (_EInfo == null)
		{
			return;
		}
		if(m_AniCtrl == null)
		{
			return;
		}
		
		// 체크를 따로 하지 않습니다.
		m_AniCtrl.StopRareAni();

		m_AniCtrl.PlayAni(_emotionID, _EInfo.Type, _nickName, isSender);
	}

	public void SetEmotion_Single(int _emotionID, string _nickName, Vector3 _tagetPos)
	{
		EmotionInfo _EInfo = EmotionManager.Inst.GetEmotionInfo(_emotionID);
		if (_EInfo == null)
		{
			return;
		}
		if(m_AniCtrl == null)
		{
			return;
		}

		if(m_AniCtrl.isReadyRareAni || m_AniCtrl.isPlayRareAni)
			return;

		Vector3 _newTagetPos = new Vector3(_tagetPos.x, m_TR.localPosition.y, _tagetPos.z);
		// The target's height is replaced by the character's own local Y, so LookAt turns only
		// around the vertical axis.
		m_TR.LookAt(_newTagetPos);

		m_AniCtrl.PlayAni(_emotionID, _EInfo.Type, _nickName);
	}

	public void SetEmotion_Group(int _grouID, int _posIndex, Transform _targetTrans)
	{
		if(m_AniCtrl == null)
		{
			return;
		}
		
		// V1로 그룹 액션을 할 수 없어서 체크를 하지 않습니다.
		m_AniCtrl.StopRareAni();

		// Snaps to the slot's X/Z and faces yaw 180 before the group animation plays.
		m_TR.position = new Vector3(_targetTrans.position.x, m_TR.localPosition.y, _targetTrans.position.z);
		m_TR.localEulerAngles = new Vector3(0, 180, 0);

		m_AniCtrl.PlayAni(_grouID, _posIndex);
	}

	public void SetEmotion_Couple(int _emotionID, FIGURE target, bool isSender, Vector3 _tagetPos)
	{
		if(m_AniCtrl == null)
		{
			return;
		}
		
		// 체크를 따로 하지 않습니다.
		m_AniCtrl.StopRareAni();

		// Unlike the group version, this uses the full target position, including Y.
		m_TR.position = new Vector3(_tagetPos.x, _tagetPos.y, _tagetPos.z);
		m_TR.localEulerAngles = new Vector3(0, 180, 0);

		m_AniCtrl.PlayAni(_emotionID, target, isSender);
	}

	public void SetEmotion_Target(int _emotionID)
	{}

	public void SetEmotion_Special(int _emotionID)
	{}

	public void Shop()
	{
	}

	public void StartWalk(bool _isWalk)
	{
		m_AniCtrl.PlayAni(AniState.Walk, true, _isWalk);
	}

	private void SlowingDown()
	{
		m_walkEndTime		= m_AniCtrl.GetWalkEndTime();

		if(m_walkEndTime > 0)
		{
			m_isSlowingDown	= true;
		}
	}

	private void CancelSlowingDown()
	{
		m_isSlowingDown		= false;
		m_walkEndTime		= 0;
	}

    public void DualRide_Master(CharAni _ani, uint _masterUID, uint _SlaveUID, string _dualrideName, bool _isKid, Char_WaitingRoom _charWaitingroom)
	{
		if (m_AniCtrl != null)
		{
			// Only the animation is set up here; the master's transform is not moved, and the
			// slave follows it.
			m_AniCtrl.SetDualRideAni_Master(_ani, _dualrideName, _isKid ? DualRideAniType.Master_Kid : DualRideAniType.Master, _charWaitingroom);
		}
    }

    public void DualRide_Slave(Transform masterTR, uint _SlaveUID, string _dualrideName, bool _isKid)
	{
		if (m_AniCtrl != null)
		{
			m_AniCtrl.SetDualRideAni_Slave(_dualrideName, _isKid ? DualRideAniType.Slave_Kid : DualRideAniType.Slave);

			// Update reads this transform every frame while the slave flag is set.
			m_DualRideMasterTR = masterTR;

			m_isDualRideSlave = true;
		}
    }

    public void DualRide_Unload()
	{
		if (m_AniCtrl != null)
		{
            m_AniCtrl.UnloadDualRideAni();

			// Clearing the flag returns control to the normal movement branches in Update.
			m_DualRideMasterTR		= null;

			m_isDualRideSlave		= false;
		}
    }
}
