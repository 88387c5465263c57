/*
 * Drives one character in the meeting mode: it swaps in a meeting animator controller, builds
 * success and failure props when the meeting-init event arrives, and plays proposal or reaction
 * animations when a judgement comes in. The event handler has to run before Propose, because
 * Propose reads m_Success, m_Fail and their particle arrays, and only the handler creates them.
 * MeetingGender MALE1 characters get props attached to the left hand, which are shown or hidden by
 * toggling them. Every other character gets particle effects placed at fixed world spots chosen by
 * NowPos. SetMeetingAni supplies the BPM-based speed used on the non-bubble path, and Dance clears
 * any hand props.
 */
using UnityEngine;

public class CharCtrl_Meeting : CharCtrl_Ingame
{
	/// <summary>
	/// Exposes the user's OriginalNickName and reads it from m_userInfo on each access.
	/// </summary>
	public string m_RealName
	{
		get { return m_userInfo.OriginalNickName;	}
	}
	/// <summary>
	/// Current seat in the meeting layout. The manager sets it after init and advances it in
	/// MoveNext, and Propose uses it to pick the world position and facing of the non-MALE1 effect.
	/// </summary>
	public MeetingGenderType NowPos;


	/// <summary>
	/// Set only when Propose shows a hand prop, so RemoveProposeObj hides props only after one was
	/// shown.
	/// </summary>
	bool m_isObj = false;
	GameObject m_Success;
	GameObject m_Fail;

	/// <summary>
	/// Particle systems under the effect objects, filled only on the non-MALE1 branch of
	/// RecvMeetingInitComplete; Propose plays them after moving the effect.
	/// </summary>
	ParticleSystem[] m_PSuccess;
	ParticleSystem[] m_PFail;

	/// <summary>
	/// Speed for facial clips on the non-bubble path; it stays 1 until SetMeetingAni derives it
	/// from BPM.
	/// </summary>
	float m_MeetingAniSpeed = 1f;

	/// <summary>
	/// Subscribes here and unsubscribes in OnDestroy, so the handler does not stay registered on
	/// EventHub.Inst after this object is gone.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		EventHub.Inst.OnRecvMeetingInitComplete += RecvMeetingInitComplete;
	}
    protected override void OnDestroy()
    {
		base.OnDestroy();		
		EventHub.Inst.OnRecvMeetingInitComplete -= RecvMeetingInitComplete;
    }

	/// <summary>
	/// Loads the meeting controller from Resources, puts it into the override controller and hands
	/// that to the child Animator, so overrides applied to m_HumanoidOverCon also affect the
	/// meeting clips. The mode argument is only passed on for the loading animation count.
	/// </summary>
	public override void Init(GAMEMODE mode)
	{
		m_Table = FindObjectOfType<DanceTable>( );
		m_HumanoidAniCon = (RuntimeAnimatorController)Resources.Load("AniCtrl/ClassicDance_Meeting");

		m_HumanoidOverCon.runtimeAnimatorController = m_HumanoidAniCon;

		m_Animator = transform.GetComponentInChildren<Animator>();
		m_Animator.runtimeAnimatorController = m_HumanoidOverCon;
		m_Judge = GetComponentInChildren<HeadJudge>();

		FacialNormal();
		SetLoadingAniCount(mode);
	}


	/// <summary>
	/// Builds the props for this character once meeting setup completes. For MALE1, two prefabs are
	/// instantiated hidden and attached to the left hand bone through CharRnd; without a CharRnd,
	/// nothing is built. For everyone else, two effect prefabs are parented to this character at
	/// identity local transform, and their particle systems are cached for Propose.
	/// </summary>
	void RecvMeetingInitComplete()
	{
		if(m_userInfo.MeetingGender == (int)GENDER.MALE1)
		{
			CharRnd rnd = GetComponent<CharRnd>();
			if(rnd != null)
			{
				m_Success = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Meeting_Flower"));
				m_Success.SetActive(false);
				m_Fail = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Meeting_DDong"));
				m_Fail.SetActive(false);

				rnd.AddItemBIP(m_Success.transform, "Bip01 L Hand");
				rnd.AddItemBIP(m_Fail.transform, "Bip01 L Hand");	
			}	
		}
		else
		{
			m_Success = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Meeting_Heart"));
			m_Fail = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Meeting_Onion_smell"));

			// Resetting local position, rotation and scale after parenting starts the effect at
			// the character's origin; Propose later moves it to a world spot.
			m_Success.transform.parent = transform;
			m_Success.transform.localPosition = Vector3.zero;
			m_Success.transform.localRotation = Quaternion.identity;
			m_Success.transform.localScale = Vector3.one;
			m_PSuccess = m_Success.GetComponentsInChildren<ParticleSystem>();

			m_Fail.transform.parent = transform;
			m_Fail.transform.localPosition = Vector3.zero;
			m_Fail.transform.localRotation = Quaternion.identity;
			m_Fail.transform.localScale = Vector3.one;
			m_PFail = m_Fail.GetComponentsInChildren<ParticleSystem>();
		}
	}
	public void Success(bool _isMale)
	{
		if(_isMale)
		{
			m_Animator.SetTrigger("CoupleSuccess_Male");
		}
		else
		{
			m_Animator.SetTrigger("CoupleSuccess_Female");
		}
	}
	public void Fail()
	{
		m_Animator.Play("CoupleFail");
	}

	/// <summary>
	/// Handles a proposal turn for the sender (_isSender true) or for the reacting partner.
	/// m_isBubble picks the success rule: with it, any judge whose enum value is NE_COOL or higher
	/// counts as success; without it, only WOW does. Bubble mode plays facial clips at speed 1,
	/// otherwise at m_MeetingAniSpeed. For example, with m_isBubble false and judge NE_COOL, the
	/// sender shows the fail prop or effect and the partner plays Reaction_Fail.
	/// </summary>
	public void Propose(bool _isSender, MISSION_JUDGE _judge)
	{
		if(_isSender)
		{
			if(m_isBubble)
			{
				if(_judge >= MISSION_JUDGE.NE_COOL)
				{
					if(m_userInfo.MeetingGender == (int)GENDER.MALE1)
					{
						m_Success.SetActive(true);
						m_isObj = true;
					}
					else
					{
						// Each seat has its own fixed world point and yaw, with height taken from
						// GetPosY for the user's figure. For example, seat Male2 with figure M1
						// places the effect at (-0.325, 1.41, 2.695) with yaw -74.8752. A NowPos
						// outside these six cases leaves the effect where it was.
						switch(NowPos)
						{
						case MeetingGenderType.Male1:
							m_Success.transform.position = new Vector3(-3.198f, GetPosY(m_userInfo.Figure), 1.135f);
							m_Success.transform.rotation = Quaternion.Euler(0f, -113.973f, 0f);
							break;
						case MeetingGenderType.Male2:
							m_Success.transform.position = new Vector3(-0.325f, GetPosY(m_userInfo.Figure), 2.695f);
							m_Success.transform.rotation = Quaternion.Euler(0f, -74.8752f, 0f);
							break;
						case MeetingGenderType.Male3:
							m_Success.transform.position = new Vector3(2.47f, GetPosY(m_userInfo.Figure), 1.57f);
							m_Success.transform.rotation = Quaternion.Euler(0f, -74.8752f, 0f);
							break;
						case MeetingGenderType.Female1:
							m_Success.transform.position = new Vector3(-2.432f, GetPosY(m_userInfo.Figure), 1.652f);
							m_Success.transform.rotation = Quaternion.Euler(0f, 68.6498f, 0f);
							break;
						case MeetingGenderType.Female2:
							m_Success.transform.position = new Vector3(0.443f, GetPosY(m_userInfo.Figure), 2.062f);
							m_Success.transform.rotation = Quaternion.Euler(0f, 99.916f, 0f);
							break;
						case MeetingGenderType.Female3:
							m_Success.transform.position = new Vector3(3.24f, GetPosY(m_userInfo.Figure), 0.94f);
							m_Success.transform.rotation = Quaternion.Euler(0f, 99.916f, 0f);
							break;
						}
						// Non-MALE1 effect objects are left active in this class, so showing them
						// means replaying their particle systems rather than activating the
						// object.
						for(int i= 0; i< m_PSuccess.Length; i++)
						{
							m_PSuccess[i].Play();
						}
					}
				}
				else
				{
					if(m_userInfo.MeetingGender == (int)GENDER.MALE1)
					{
						m_Fail.SetActive(true);
						m_isObj = true;
					}
					else
					{
						switch(NowPos)
						{
						case MeetingGenderType.Male1:
							m_Fail.transform.position = new Vector3(-3.198f, GetPosY(m_userInfo.Figure), 1.135f);
							m_Fail.transform.rotation = Quaternion.Euler(0f, -113.973f, 0f);
							break;
						case MeetingGenderType.Male2:
							m_Fail.transform.position = new Vector3(-0.325f, GetPosY(m_userInfo.Figure), 2.695f);
							m_Fail.transform.rotation = Quaternion.Euler(0f, -74.8752f, 0f);
							break;
						case MeetingGenderType.Male3:
							m_Fail.transform.position = new Vector3(2.47f, GetPosY(m_userInfo.Figure), 1.57f);
							m_Fail.transform.rotation = Quaternion.Euler(0f, -74.8752f, 0f);
							break;
						case MeetingGenderType.Female1:
							m_Fail.transform.position = new Vector3(-2.432f, GetPosY(m_userInfo.Figure), 1.652f);
							m_Fail.transform.rotation = Quaternion.Euler(0f, 68.6498f, 0f);
							break;
						case MeetingGenderType.Female2:
							m_Fail.transform.position = new Vector3(0.443f, GetPosY(m_userInfo.Figure), 2.062f);
							m_Fail.transform.rotation = Quaternion.Euler(0f, 99.916f, 0f);
							break;
						case MeetingGenderType.Female3:
							m_Fail.transform.position = new Vector3(3.24f, GetPosY(m_userInfo.Figure), 0.94f);
							m_Fail.transform.rotation = Quaternion.Euler(0f, 99.916f, 0f);
							break;
						}
						for(int i= 0; i< m_PFail.Length; i++)
						{
							m_PFail[i].Play();
						}
					}
				}
				
				if(m_userInfo.MeetingGender == (int)GENDER.MALE1)
				{
					PlayFacialAni("MeetingPropose_Male", false, 1f);
				}
				else
				{
					PlayFacialAni("MeetingPropose_Female", false, 1f);
				}
			}
			else
			{
				if(_judge == MISSION_JUDGE.WOW)
				{
					if(m_userInfo.MeetingGender == (int)GENDER.MALE1)
					{
						m_Success.SetActive(true);
						m_isObj = true;
					}
					else
					{
						switch(NowPos)
						{
						case MeetingGenderType.Male1:
							m_Success.transform.position = new Vector3(-3.198f, GetPosY(m_userInfo.Figure), 1.135f);
							m_Success.transform.rotation = Quaternion.Euler(0f, -113.973f, 0f);
							break;
						case MeetingGenderType.Male2:
							m_Success.transform.position = new Vector3(-0.325f, GetPosY(m_userInfo.Figure), 2.695f);
							m_Success.transform.rotation = Quaternion.Euler(0f, -74.8752f, 0f);
							break;
						case MeetingGenderType.Male3:
							m_Success.transform.position = new Vector3(2.47f, GetPosY(m_userInfo.Figure), 1.57f);
							m_Success.transform.rotation = Quaternion.Euler(0f, -74.8752f, 0f);
							break;
						case MeetingGenderType.Female1:
							m_Success.transform.position = new Vector3(-2.432f, GetPosY(m_userInfo.Figure), 1.652f);
							m_Success.transform.rotation = Quaternion.Euler(0f, 68.6498f, 0f);
							break;
						case MeetingGenderType.Female2:
							m_Success.transform.position = new Vector3(0.443f, GetPosY(m_userInfo.Figure), 2.062f);
							m_Success.transform.rotation = Quaternion.Euler(0f, 99.916f, 0f);
							break;
						case MeetingGenderType.Female3:
							m_Success.transform.position = new Vector3(3.24f, GetPosY(m_userInfo.Figure), 0.94f);
							m_Success.transform.rotation = Quaternion.Euler(0f, 99.916f, 0f);
							break;
						}
						for(int i= 0; i< m_PSuccess.Length; i++)
						{
							m_PSuccess[i].Play();
						}
					}
				}
				else
				{
					if(m_userInfo.MeetingGender == (int)GENDER.MALE1)
					{
						m_Fail.SetActive(true);
						m_isObj = true;
					}else
					{
						switch(NowPos)
						{
						case MeetingGenderType.Male1:
							m_Fail.transform.position = new Vector3(-3.198f, GetPosY(m_userInfo.Figure), 1.135f);
							m_Fail.transform.rotation = Quaternion.Euler(0f, -113.973f, 0f);
							break;
						case MeetingGenderType.Male2:
							m_Fail.transform.position = new Vector3(-0.325f, GetPosY(m_userInfo.Figure), 2.695f);
							m_Fail.transform.rotation = Quaternion.Euler(0f, -74.8752f, 0f);
							break;
						case MeetingGenderType.Male3:
							m_Fail.transform.position = new Vector3(2.47f, GetPosY(m_userInfo.Figure), 1.57f);
							m_Fail.transform.rotation = Quaternion.Euler(0f, -74.8752f, 0f);
							break;
						case MeetingGenderType.Female1:
							m_Fail.transform.position = new Vector3(-2.432f, GetPosY(m_userInfo.Figure), 1.652f);
							m_Fail.transform.rotation = Quaternion.Euler(0f, 68.6498f, 0f);
							break;
						case MeetingGenderType.Female2:
							m_Fail.transform.position = new Vector3(0.443f, GetPosY(m_userInfo.Figure), 2.062f);
							m_Fail.transform.rotation = Quaternion.Euler(0f, 99.916f, 0f);
							break;
						case MeetingGenderType.Female3:
							m_Fail.transform.position = new Vector3(3.24f, GetPosY(m_userInfo.Figure), 0.94f);
							m_Fail.transform.rotation = Quaternion.Euler(0f, 99.916f, 0f);
							break;
						}
						for(int i= 0; i< m_PFail.Length; i++)
						{
							m_PFail[i].Play();
						}
					}
				}
				
				if(m_userInfo.MeetingGender == (int)GENDER.MALE1)
				{
					PlayFacialAni("MeetingPropose_Male", false, m_MeetingAniSpeed);
				}
				else
				{
					PlayFacialAni("MeetingPropose_Female", false, m_MeetingAniSpeed);
				}
			}
			// The body Propose clip plays after the prop and facial setup, for every sender
			// whatever the outcome.
			m_Animator.Play("Propose");			
		}
		else
		{
			// The partner shows no props. It only plays the matching body reaction and facial
			// clip, judged by the same bubble rule as the sender.
			if(m_isBubble)
			{
				if(_judge >= MISSION_JUDGE.NE_COOL)
				{
					m_Animator.Play("Reaction_Success");
					if(m_userInfo.MeetingGender == (int)GENDER.MALE1)
					{
						PlayFacialAni("MeetingReaction_Success_Male", false, 1f);
					}
					else
					{
						PlayFacialAni("MeetingReaction_Success_Female", false, 1f);
					}
				}
				else
				{
					m_Animator.Play("Reaction_Fail");
					if(m_userInfo.MeetingGender == (int)GENDER.MALE1)
					{
						PlayFacialAni("MeetingReaction_Fail_Male", false, 1f);
					}
					else
					{
						PlayFacialAni("MeetingReaction_Fail_Female", false, 1f);
					}
				}
			}
			else
			{
				if(_judge == MISSION_JUDGE.WOW)
				{
					m_Animator.Play("Reaction_Success");
					if(m_userInfo.MeetingGender == (int)GENDER.MALE1)
					{
						PlayFacialAni("MeetingReaction_Success_Male", false, m_MeetingAniSpeed);
					}
					else
					{
						PlayFacialAni("MeetingReaction_Success_Female", false, m_MeetingAniSpeed);
					}
				}
				else
				{
					m_Animator.Play("Reaction_Fail");
					if(m_userInfo.MeetingGender == (int)GENDER.MALE1)
					{
						PlayFacialAni("MeetingReaction_Fail_Male", false, m_MeetingAniSpeed);
					}
					else
					{
						PlayFacialAni("MeetingReaction_Fail_Female", false, m_MeetingAniSpeed);
					}
				}
			}
		}
	}

	/// <summary>
	/// Starting a dance also hides any hand prop left from the last proposal.
	/// </summary>
	public override void Dance(int _rand)
	{
		base.Dance(_rand);

		RemoveProposeObj();
	}

	/// <summary>
	/// Acts only after a hand prop was shown; the particle effects of non-MALE1 characters are not
	/// touched here. The null checks cover the case where CharRnd was missing and no props were
	/// built.
	/// </summary>
	public void RemoveProposeObj()
	{
		if(m_isObj)
		{
			if(m_Success != null)
			{
				m_Success.SetActive(false);
			}
			if(m_Fail != null)
			{
				m_Fail.SetActive(false);
			}

			m_isObj = false;
		}
	}

	/// <summary>
	/// Snaps to a marker's rotation and horizontal position while keeping this character's own
	/// height.
	/// </summary>
	public void SetPosImmediately(Transform _tr)
	{
		Transform _my = transform;
		_my.rotation = _tr.rotation;
		_my.position = new Vector3(_tr.position.x, _my.position.y, _tr.position.z);
	}

	/// <summary>
	/// Unlike the Transform overload, this one first stops coroutines running on this component, so
	/// none of them can move the character after the snap, and it sets height too.
	/// </summary>
	public void SetPosImmediately(Vector3 _targetPosition, Quaternion _targetRotation)
	{
		StopAllCoroutines();
		transform.rotation = _targetRotation;
		transform.position = _targetPosition;
	}

	/// <summary>
	/// Height of the non-MALE1 effect for the given figure. Any figure not listed falls back to
	/// 1.26, the same as F1, and F3 and M3 share the lowest value, 0.76.
	/// </summary>
	public float GetPosY(FIGURE _figure)
	{
		switch(_figure)
		{
		case FIGURE.F1:
			return 1.26f;
		case FIGURE.F3:
			return 0.76f;
		case FIGURE.F4:
			return 1.36f;
		case FIGURE.M1:
			return 1.41f;
		case FIGURE.M3:
			return 0.76f;
		case FIGURE.M4:
			return 1.56f;
		}
		return 1.26f;
	}

	/// <summary>
	/// Scales facial speed by BPM against 120: a 150 BPM song gives 1.25, and 90 gives 0.75. The
	/// value goes into m_AniSpeed under MeetingAniSpeed only if that key is absent, so a later call
	/// changes the field but not the stored entry.
	/// </summary>
	public void SetMeetingAni()
	{
		m_MeetingAniSpeed = m_BPM / 120f;

		if(!m_AniSpeed.ContainsKey("MeetingAniSpeed")) {
			m_AniSpeed.Add("MeetingAniSpeed", m_MeetingAniSpeed);
		}
	}
}
