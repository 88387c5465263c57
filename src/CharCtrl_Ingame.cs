/*
 * Drives one dancer's Animator during play, filling override-controller slots with animation clips
 * that the shared AssetBundleLoader loads and decrypts asynchronously. Init picks the dance table,
 * humanoid controller and Animator, then SetLoadingAniCount raises m_LoadingAniCount and requests
 * the mode's ready, fail and extra clips. LoadGenericAnimation does the same for a second, generic
 * controller and counts those clips in m_LoadingGeneralAniCount. Each completed load passes
 * through LoadAnim or LoadAnimGeneric, which installs the clip, moves its bundle info from
 * m_LoadingAni to m_DecryptedAni and decrements the matching count. OnDestroy releases both
 * collections. Trigger-driven playback remembers the last trigger in m_preTrigger so the next call
 * can reset it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharCtrl_Ingame : MonoBehaviour
{
	/// <summary>
	/// Last trigger set by Dance(int) or Result; Ready, ResumeDance and the next Dance reset it so
	/// a trigger the Animator has not consumed cannot fire later.
	/// </summary>
	protected string m_preTrigger = string.Empty;
    protected DanceTable m_Table;
	protected Animator m_Animator;
	protected RuntimeAnimatorController m_HumanoidAniCon;
	protected RuntimeAnimatorController m_GenericAniCon;
	protected AnimatorOverrideController m_HumanoidOverCon;
    protected AnimatorOverrideController m_GenericOverCon;
    /// <summary>
    /// Requests still in flight, keyed by the ID read from AssetBundleLoader.Inst.ID just before
    /// each request; the callbacks look entries up by that ID, and OnDestroy marks whatever is left
    /// for unload.
    /// </summary>
    private Dictionary<int, ABInfo> m_LoadingAni = new Dictionary<int, ABInfo>();
    /// <summary>
    /// Bundle infos whose clips have arrived; each entry was moved here from m_LoadingAni by a load
    /// callback, so one info sits in only one of the two collections.
    /// </summary>
    private List<ABInfo> m_DecryptedAni = new List<ABInfo>();

    public int m_Slot = 0;
    public GENDER m_Gender;
    public FIGURE m_Figure;
    public float m_BPM;

    /// <summary>
    /// Clips still expected for the humanoid and generic controllers; each is raised in bulk before
    /// loading and decremented once per LoadAnim or LoadAnimGeneric callback.
    /// </summary>
    protected int m_LoadingAniCount = 0;
    protected int m_LoadingGeneralAniCount = 0;
	protected HeadJudge m_Judge;
	protected FacialAni m_FacialAni;

	/// <summary>
	/// Clip name to playback length in seconds, already divided by that clip's BPM speed factor;
	/// filled by SetDance only for DANCE1, DANCE2, SUCCESS1 and SUCCESS2.
	/// </summary>
	protected Dictionary<string, float> m_AniLengthList = new Dictionary<string, float>();
    /// <summary>
    /// Animator float parameter names ("DanceSpeed" plus index) mapped to BPM speed factors,
    /// applied to the Animator by ChangeSpeed.
    /// </summary>
    protected Dictionary<string, float> m_AniSpeed = new Dictionary<string, float>();
    /// <summary>
    /// Chooses between ABInfo and ABInfo2 for Provoke and CoupleWin in LoadGenericAnimation, and
    /// the _L or _R facial suffix in PlayFacialAni.
    /// </summary>
    private bool m_isLeft = false;
    /// <summary>
    /// Copied from m_userInfo in the show-me-the-beat modes; it selects the figure offset for
    /// CoupleWin and adds a _T facial suffix.
    /// </summary>
    private bool m_partnerIsAdult = false;

    /// <summary>
    /// True whenever the count is not zero, so it stays true until every clip counted by
    /// SetLoadingAniCount or SetDance has come back through LoadAnim.
    /// </summary>
    public bool NowLoading
    {
        get
        {
            if (m_LoadingAniCount == 0)
                return false;
            else
                return true;
        }
    }

    /// <summary>
    /// Same rule for the generic clips counted by LoadGenericAnimation and released by
    /// LoadAnimGeneric.
    /// </summary>
    public bool NowLoadingGeneric
    {
        get
        {
            if (m_LoadingGeneralAniCount == 0)
                return false;
            else
                return true;
        }
    }

	protected bool m_isBubble;
	protected UserInfo m_userInfo;
    /// <summary>
    /// Returns 0 when no UserInfo has been set through SetUserInfo; SlotNum and NickName fall back
    /// to 0 and an empty string in the same way.
    /// </summary>
    public uint UID
    {
        get
        {
            if (m_userInfo == null)
                return 0;
            else
                return m_userInfo.m_UID;
        }
    }

    public int SlotNum
    {
        get
        {
            if (m_userInfo == null)
                return 0;
            else
                return m_userInfo.m_SlotNum;
        }
    }
    
    public string NickName
    {
        get
        {
            if (m_userInfo == null)
                return string.Empty;
            else
                return m_userInfo.NickName;
        }
    }

    /// <summary>
    /// The two override controllers exist from Awake on, so the Init methods and load callbacks can
    /// write into them without a null check.
    /// </summary>
    protected virtual void Awake()
    {
        m_HumanoidOverCon = new AnimatorOverrideController();
        m_GenericOverCon = new AnimatorOverrideController();
    }

    /// <summary>
    /// Stops coroutines, destroys the Animator component, then releases bundle resources according
    /// to where each request stands.
    /// </summary>
    protected virtual void OnDestroy()
    {
        StopAllCoroutines();

        if (m_Animator != null)
            Destroy(m_Animator);

        // Requests that never completed are only flagged with SetUnload by ID, since their clips
        // have not reached this object.
        foreach (KeyValuePair<int, ABInfo> _loadAni in m_LoadingAni)
            AssetBundleLoader.Inst.SetUnload(_loadAni.Key);
        m_LoadingAni.Clear();

        // Completed requests are released through UnloadDecryptedAsset with the stored bundle
        // info.
        for (int i = 0; i < m_DecryptedAni.Count; ++i)
            AssetBundleLoader.Inst.UnloadDecryptedAsset(m_DecryptedAni[i]);
        m_DecryptedAni.Clear();
	}

	/// <summary>
	/// Puts the Animator in Ready now and, 0.1 seconds later, freezes it through StopAniForSlime.
	/// </summary>
	public void AnimatorReset()
	{
		Ready();
		Invoke("StopAniForSlime", 0.1f);
	}

	/// <summary>
	/// Snaps the child "Body" to its parent's origin, jumps to Ready with a zero-length crossfade,
	/// stops and disables the Animator, then fixes the name tag at a 1.5 height offset turned 180
	/// degrees; m_userInfo must be set, because its UID is read here.
	/// </summary>
	void StopAniForSlime()
	{
		if (m_Animator != null)
		{
			transform.root.FindChild("Body").transform.localPosition = Vector3.zero;
			m_Animator.CrossFade("Ready", 0);
			m_Animator.Stop();
			m_Animator.enabled = false;
			EventHub.FixedNameTag(m_userInfo.m_UID, new Vector3(0, 1.5f, 0), Quaternion.Euler(new Vector3(0, 180, 0)));
		}
	}

	/// <summary>
	/// Adds the mode's expected clip total to m_LoadingAniCount and requests the clips for the
	/// current figure. The total can exceed the requests made here, for example 43 in the default
	/// case against 3 requests. NowLoading then stays true until the remaining clips, such as those
	/// requested through SetDance, also arrive through LoadAnim. m_Figure, m_Gender and, in meeting
	/// modes, m_userInfo must be set before this runs.
	/// </summary>
	protected void SetLoadingAniCount( GAMEMODE mode )
    {
		int unloadID = 0;
		switch(mode)
        {
			case GAMEMODE.TITLE_BUBBLE:
			case GAMEMODE.SHOWMETHEBEAT_BUBBLE:
            case GAMEMODE.RANK_INDIVIDUAL_BUBBLE:
			case GAMEMODE.INDIVIDUAL_BUBBLE:
			case GAMEMODE.ZOMBIE_BUBBLE:
			case GAMEMODE.ROTATION_INDIVIDUAL_BUBBLE:
			case GAMEMODE.ROTATION_SMTB_BUBBLE:
			case GAMEMODE.RANK_BUBBLE:
			case GAMEMODE.CHALLENGE_BUBBLE:
            {
                // When m_Figure is 0 the count still grows, but neither this case nor the shared
                // block after the switch requests a clip.
                if (m_Figure == 0)
                    m_LoadingAniCount += 20;
                else
                    m_LoadingAniCount += 23;
            }
			break;
			case GAMEMODE.BOMB_BUBBLE:
			case GAMEMODE.BOMB_CLASSIC:
			case GAMEMODE.ROTATION_BOMB_CLASSIC:
			case GAMEMODE.ROTATION_BOMB_BUBBLE:
            {
                if (m_Figure == 0)
                    m_LoadingAniCount += 40;
                else
                {
                    m_LoadingAniCount += 45;
	                // Each request reads a fresh loader ID, stores the bundle info under it, then
	                // starts the load naming the override slot ("Bomb_Idle" here) that LoadAnim
	                // will fill.
	                DanceInfo _info = m_Table.GetAddDance(DANCETYPE.BOMB_IDLE, m_Figure);
	                unloadID = AssetBundleLoader.Inst.ID;
	                m_LoadingAni.Add(unloadID, _info.ABInfo);
	                AssetBundleLoader.Inst.LoadEncryptedAnim(_info.ABInfo, unloadID, "Bomb_Idle", LoadAnim);
	                _info = m_Table.GetAddDance(DANCETYPE.BOMB, m_Figure);
	                unloadID = AssetBundleLoader.Inst.ID;
	                m_LoadingAni.Add(unloadID, _info.ABInfo);
	                AssetBundleLoader.Inst.LoadEncryptedAnim(_info.ABInfo, unloadID, "Bomb", LoadAnim);
                }
            }
			break;
			case GAMEMODE.FAMBOMB_BUBBLE:
			case GAMEMODE.FAMBOMB_CLASSIC:
            {
                if (m_Figure == 0)
                    m_LoadingAniCount += 40;
                else
                {
                    m_LoadingAniCount += 47;
					DanceInfo _info = m_Table.GetAddDance(DANCETYPE.OPENING, m_Figure);
					unloadID = AssetBundleLoader.Inst.ID;
					m_LoadingAni.Add(unloadID, _info.ABInfo);
					AssetBundleLoader.Inst.LoadEncryptedAnim(_info.ABInfo, unloadID, "Opening", LoadAnim);
					_info = m_Table.GetAddDance(DANCETYPE.ENDING, m_Figure);
					unloadID = AssetBundleLoader.Inst.ID;
					m_LoadingAni.Add(unloadID, _info.ABInfo);
					AssetBundleLoader.Inst.LoadEncryptedAnim(_info.ABInfo, unloadID, "Ending", LoadAnim);
					_info = m_Table.GetAddDance(DANCETYPE.BOMB_IDLE, m_Figure);
					unloadID = AssetBundleLoader.Inst.ID;
					m_LoadingAni.Add(unloadID, _info.ABInfo);
					AssetBundleLoader.Inst.LoadEncryptedAnim(_info.ABInfo, unloadID, "Bomb_Idle", LoadAnim);
					_info = m_Table.GetAddDance(DANCETYPE.BOMB, m_Figure);
					unloadID = AssetBundleLoader.Inst.ID;
					m_LoadingAni.Add(unloadID, _info.ABInfo);
					AssetBundleLoader.Inst.LoadEncryptedAnim(_info.ABInfo, unloadID, "Bomb", LoadAnim);
                }
            }
			break;
            case GAMEMODE.MEETING_CLASSIC:
            case GAMEMODE.MEETING_BUBBLE:
            {
                if (m_Figure == 0)
                    m_LoadingAniCount += 40;
                else
                {
                    m_LoadingAniCount += 46;

                    // MeetingGender 1 takes the propose and reaction clips from figure M1, and any
                    // other value takes them from F2, whatever this character's own figure is.
                    if (m_userInfo.MeetingGender == 1)
	                {
	                    DanceInfo _info = m_Table.GetAddDance(DANCETYPE.MEETING_PROPOSE, FIGURE.M1);
	                    unloadID = AssetBundleLoader.Inst.ID;
	                    m_LoadingAni.Add(unloadID, _info.ABInfo);
	                    AssetBundleLoader.Inst.LoadEncryptedAnim(_info.ABInfo, unloadID, "Propose", LoadAnim);
	                    _info = m_Table.GetAddDance(DANCETYPE.MEETING_REACTION_SUCCESS, FIGURE.M1);
	                    unloadID = AssetBundleLoader.Inst.ID;
	                    m_LoadingAni.Add(unloadID, _info.ABInfo);
	                    AssetBundleLoader.Inst.LoadEncryptedAnim(_info.ABInfo, unloadID, "Reaction_Success", LoadAnim);
	                    _info = m_Table.GetAddDance(DANCETYPE.MEETING_REACTION_FAIL, FIGURE.M1);
	                    unloadID = AssetBundleLoader.Inst.ID;
	                    m_LoadingAni.Add(unloadID, _info.ABInfo);
	                    AssetBundleLoader.Inst.LoadEncryptedAnim(_info.ABInfo, unloadID, "Reaction_Fail", LoadAnim);
	                }
	                else
	                {
	                    DanceInfo _info = m_Table.GetAddDance(DANCETYPE.MEETING_PROPOSE, FIGURE.F2);
	                    unloadID = AssetBundleLoader.Inst.ID;
	                    m_LoadingAni.Add(unloadID, _info.ABInfo);
	                    AssetBundleLoader.Inst.LoadEncryptedAnim(_info.ABInfo, unloadID, "Propose", LoadAnim);
	                    _info = m_Table.GetAddDance(DANCETYPE.MEETING_REACTION_SUCCESS, FIGURE.F2);
	                    unloadID = AssetBundleLoader.Inst.ID;
	                    m_LoadingAni.Add(unloadID, _info.ABInfo);
	                    AssetBundleLoader.Inst.LoadEncryptedAnim(_info.ABInfo, unloadID, "Reaction_Success", LoadAnim);
	                    _info = m_Table.GetAddDance(DANCETYPE.MEETING_REACTION_FAIL, FIGURE.F2);
	                    unloadID = AssetBundleLoader.Inst.ID;
	                    m_LoadingAni.Add(unloadID, _info.ABInfo);
	                    AssetBundleLoader.Inst.LoadEncryptedAnim(_info.ABInfo, unloadID, "Reaction_Fail", LoadAnim);
	                }
                }
            }
			break;
			default:
            {
                if (m_Figure == 0)
                    m_LoadingAniCount += 40;
                else
                    m_LoadingAniCount += 43;
            }
			break;
		}

        // These three requests belong to every mode with a nonzero figure: the Ready clip chosen
        // by gender and dance index 0, and the two fail clips chosen by figure.
        if (m_Figure != 0)
        {
	        DanceInfo _info = m_Table.GetReadyDance(DANCETYPE.READY, 0, m_Gender);
	        unloadID = AssetBundleLoader.Inst.ID;
			m_LoadingAni.Add(unloadID, _info.ABInfo);
			AssetBundleLoader.Inst.LoadEncryptedAnim(_info.ABInfo, unloadID, "Ready", LoadAnim);
	        _info = m_Table.GetFailDance(DANCETYPE.FAIL1, m_Figure);
	        unloadID = AssetBundleLoader.Inst.ID;
	        m_LoadingAni.Add(unloadID, _info.ABInfo);
	        AssetBundleLoader.Inst.LoadEncryptedAnim(_info.ABInfo, unloadID, "Fail1", LoadAnim);
	        _info = m_Table.GetFailDance(DANCETYPE.FAIL2, m_Figure);
	        unloadID = AssetBundleLoader.Inst.ID;
	        m_LoadingAni.Add(unloadID, _info.ABInfo);
	        AssetBundleLoader.Inst.LoadEncryptedAnim(_info.ABInfo, unloadID, "Fail2", LoadAnim);	            
        }
    }

    /// <summary>
    /// Loads the fixed "AniCtrl/ClassicDance" controller, wraps it in the humanoid override
    /// controller and gives that to the first Animator found in children before requesting clips,
    /// so LoadAnim callbacks write into the controller already in use.
    /// </summary>
    public virtual void Init(GAMEMODE mode)
    {
		m_Table = FindObjectOfType<DanceTable>();
        m_HumanoidAniCon = (RuntimeAnimatorController)Resources.Load("AniCtrl/ClassicDance");
        m_HumanoidOverCon.runtimeAnimatorController = m_HumanoidAniCon;
        m_Animator = transform.GetComponentInChildren<Animator>();
        m_Animator.runtimeAnimatorController = m_HumanoidOverCon;
		m_Judge = GetComponentInChildren<HeadJudge>();
		FacialNormal();
        SetLoadingAniCount(mode);
    }

	/// <summary>
	/// Same setup, but the controller is loaded from "AniCtrl/" plus animatorName; for example
	/// "Bubble" loads "AniCtrl/Bubble". The face is reset after the clip requests are made rather
	/// than before.
	/// </summary>
	public virtual void Init(string animatorName, GAMEMODE mode)
	{
		m_Table = FindObjectOfType<DanceTable>();
		m_HumanoidAniCon = (RuntimeAnimatorController)Resources.Load(string.Format("AniCtrl/{0}", animatorName));
		m_HumanoidOverCon.runtimeAnimatorController = m_HumanoidAniCon;
		m_Animator = transform.GetComponentInChildren<Animator>();
		m_Animator.runtimeAnimatorController = m_HumanoidOverCon;
		m_Judge = GetComponentInChildren<HeadJudge>();
		SetLoadingAniCount(mode);
		FacialNormal();
	}

    /// <summary>
    /// Same as the named Init, but HeadJudge is not looked up and the face is not reset; the
    /// HeadJudge method finds the judge itself when m_Judge is still null.
    /// </summary>
    public void InitNoneStopAnimator(string animatorName, GAMEMODE mode)
    {
		m_Table = FindObjectOfType<DanceTable>();
		m_HumanoidAniCon = (RuntimeAnimatorController)Resources.Load(string.Format("AniCtrl/{0}", animatorName));
		m_HumanoidOverCon.runtimeAnimatorController = m_HumanoidAniCon;
		m_Animator = transform.GetComponentInChildren<Animator>();
		m_Animator.runtimeAnimatorController = m_HumanoidOverCon;
		SetLoadingAniCount(mode);
    }
    
    public void SetUserInfo(UserInfo info)
    {
        m_userInfo = info;
    }

    public void SetGameMode(bool isBubbleMode)
    {
        m_isBubble = isBubbleMode;
    }

    /// <summary>
    /// Swaps the Animator between the generic and humanoid setups, taking the avatar from the
    /// Animator on a figure-specific prefab under Resources/BIP; any figure without its own case
    /// gets the F2 prefab. The generic side uses m_GenericAniCon, which stays the bare controller
    /// from LoadGenericAnimation until the first generic clip arrives and then becomes the override
    /// controller.
    /// </summary>
    public void ChangeAnimationController(bool isGeneric)
    {
        if (isGeneric)
        {
            Avatar _avatar = null;
            switch (m_Figure)
            {
                case FIGURE.M1:
                    _avatar = Resources.Load<GameObject>("BIP/M1_BIP_Generic").GetComponent<Animator>().avatar;
                    break;
                case FIGURE.M3:
                    _avatar = Resources.Load<GameObject>("BIP/M3_BIP_Generic").GetComponent<Animator>().avatar;
                    break;
                case FIGURE.M4:
                    _avatar = Resources.Load<GameObject>("BIP/M4_BIP_Generic").GetComponent<Animator>().avatar;
                    break;
                case FIGURE.F2:
                    _avatar = Resources.Load<GameObject>("BIP/F2_BIP_Generic").GetComponent<Animator>().avatar;
                    break;
                case FIGURE.F3:
                    _avatar = Resources.Load<GameObject>("BIP/F3_BIP_Generic").GetComponent<Animator>().avatar;
                    break;
                case FIGURE.F4:
                    _avatar = Resources.Load<GameObject>("BIP/F4_BIP_Generic").GetComponent<Animator>().avatar;
                    break;
                default:
                    _avatar = Resources.Load<GameObject>("BIP/F2_BIP_Generic").GetComponent<Animator>().avatar;
                    break;
            }
            m_Animator.avatar = _avatar;
            // The generic branch sets no speed parameters and does not move to Ready.
            m_Animator.runtimeAnimatorController = m_GenericAniCon;
        }
        else
        {
            Avatar _avatar = null;
            switch (m_Figure)
            {
                case FIGURE.M1:
                    _avatar = Resources.Load<GameObject>("BIP/M1_BIP").GetComponent<Animator>().avatar;
                    break;
                case FIGURE.M3:
                    _avatar = Resources.Load<GameObject>("BIP/M3_BIP").GetComponent<Animator>().avatar;
                    break;
                case FIGURE.M4:
                    _avatar = Resources.Load<GameObject>("BIP/M4_BIP").GetComponent<Animator>().avatar;
                    break;
                case FIGURE.F2:
                    _avatar = Resources.Load<GameObject>("BIP/F2_BIP").GetComponent<Animator>().avatar;
                    break;
                case FIGURE.F3:
                    _avatar = Resources.Load<GameObject>("BIP/F3_BIP").GetComponent<Animator>().avatar;
                    break;
                case FIGURE.F4:
                    _avatar = Resources.Load<GameObject>("BIP/F4_BIP").GetComponent<Animator>().avatar;
                    break;
                default:
                    _avatar = Resources.Load<GameObject>("BIP/F2_BIP").GetComponent<Animator>().avatar;
                    break;
            }
            m_Animator.avatar = _avatar;
            m_Animator.runtimeAnimatorController = m_HumanoidAniCon;
            // After a humanoid clip has loaded, m_HumanoidAniCon points at the override
            // controller, so this restores the loaded clips, and ChangeSpeed then sets the stored
            // DanceSpeed values on it.
            ChangeSpeed();
            if (m_isBubble == true)
            {
                Ready();
            }
        }
    }

    /// <summary>
    /// Looks up HeadJudge lazily because InitNoneStopAnimator never assigns m_Judge.
    /// </summary>
    public void HeadJudge(MISSION_JUDGE _judge)
    {
		if(m_Judge == null)
			m_Judge = GetComponentInChildren<HeadJudge>();

	    m_Judge.Judge(_judge);
    }


    /// <summary>
    /// Finds the dance by type and number, records speed and length for the dance and success
    /// types, then requests the clip into the slot _clipName. This request does not raise
    /// m_LoadingAniCount, yet LoadAnim decrements it, which covers the surplus SetLoadingAniCount
    /// added. A missing dance is logged and nothing is requested.
    /// </summary>
    public void SetDance(DANCETYPE _type, string _clipName, int _danceNum, int _index)
    {
        DanceInfo _danceInfo = m_Table.GetDance(_type, _danceNum);

        if (_danceInfo == null)
        {
            Debug.LogError(string.Format("댄스가 없습니다. SetDance : {0}, {1}", _type, _danceNum));
            return;
        }

        // Speed factor from the session BPM; with m_BPM 120 and a StandardBPM of 100 the factor is
        // 1.2.
        float _aniSpeed = m_BPM / _danceInfo.StandardBPM;

        if ((_type == DANCETYPE.DANCE1) || (_type == DANCETYPE.DANCE2))
        {
            string _speedName = string.Format("DanceSpeed{0}", _index);
            // Only the first factor per index is kept; a repeated index with a different BPM does
            // not overwrite it.
            if (m_AniSpeed.ContainsKey(_speedName) == false)
            {
                m_AniSpeed.Add(_speedName, _aniSpeed);
            }
        }
        if ((_type == DANCETYPE.DANCE1) || (_type == DANCETYPE.DANCE2) || 
            (_type == DANCETYPE.SUCCESS1) || (_type == DANCETYPE.SUCCESS2))
        {
            // Length is the table length divided by speed; a 10 second clip at factor 1.2 is
            // stored as about 8.33 seconds, and again the first entry per clip name wins.
            if (m_AniLengthList.ContainsKey(_clipName) == false)
                m_AniLengthList.Add(_clipName, m_Table.GetDanceLength(_danceInfo.ABInfo.AssetName) / _aniSpeed);
        }

        // Dictionary.Add throws if this ID is already pending, so each request relies on Inst.ID
        // giving a key not yet in m_LoadingAni.
        int _unloadID = AssetBundleLoader.Inst.ID;
        m_LoadingAni.Add(_unloadID, _danceInfo.ABInfo);
        AssetBundleLoader.Inst.LoadEncryptedAnim(_danceInfo.ABInfo, _unloadID, _clipName, LoadAnim);
    }

    /// <summary>
    /// Picks the generic controller for the mode, counts the generic clips to expect and requests
    /// them through LoadAnimGeneric. Modes not listed get no generic controller and no clips; they
    /// only reapply the DanceSpeed parameters.
    /// </summary>
    public void LoadGenericAnimation(GAMEMODE _gamemode, bool isLeft)
    {
        m_isLeft = isLeft;
        int _unloadID = 0;

        switch (_gamemode)
        {
            case GAMEMODE.RANK_BUBBLE:
            case GAMEMODE.CHALLENGE_CLASSIC:
            case GAMEMODE.CHALLENGE_BUBBLE:
            case GAMEMODE.RANK_CLASSIC:
            {
                m_LoadingGeneralAniCount += 3;
                m_GenericAniCon = (RuntimeAnimatorController)(Resources.Load(string.Format("AniCtrl/BubbleDanceGeneric")));
                m_GenericOverCon.runtimeAnimatorController = m_GenericAniCon;
                DanceInfo _provoke = m_Table.GetAddDance(DANCETYPE.PROVOKE, m_Figure);
                _unloadID = AssetBundleLoader.Inst.ID;
                // Left and right sides load different bundles into the same "Provoke" slot;
                // PlayFacialAni uses the same flag to pick the matching face.
                if (m_isLeft)
                {
                    m_LoadingAni.Add(_unloadID, _provoke.ABInfo);
                    AssetBundleLoader.Inst.LoadEncryptedAnim(_provoke.ABInfo, _unloadID, "Provoke", LoadAnimGeneric);         
                }
                else
                {
                    m_LoadingAni.Add(_unloadID, _provoke.ABInfo2);
                    AssetBundleLoader.Inst.LoadEncryptedAnim(_provoke.ABInfo2, _unloadID, "Provoke", LoadAnimGeneric);
                }
                DanceInfo _win = m_Table.GetAddDance(DANCETYPE.WIN, m_Figure);
                _unloadID = AssetBundleLoader.Inst.ID;
                m_LoadingAni.Add(_unloadID, _win.ABInfo);
                AssetBundleLoader.Inst.LoadEncryptedAnim(_win.ABInfo, _unloadID, "Win", LoadAnimGeneric);         
                DanceInfo _lose = m_Table.GetAddDance(DANCETYPE.LOSE, m_Figure);
                _unloadID = AssetBundleLoader.Inst.ID;
                m_LoadingAni.Add(_unloadID, _lose.ABInfo);
                AssetBundleLoader.Inst.LoadEncryptedAnim(_lose.ABInfo, _unloadID, "Lose", LoadAnimGeneric);
            } 
        	break;
            case GAMEMODE.TITLE_CLASSIC:
            case GAMEMODE.TITLE_BUBBLE:
            {
                m_LoadingGeneralAniCount += 2;
                m_GenericAniCon = (RuntimeAnimatorController)(Resources.Load(string.Format("AniCtrl/TitleMatchGeneric")));
                m_GenericOverCon.runtimeAnimatorController = m_GenericAniCon;

                _unloadID = AssetBundleLoader.Inst.ID;
                CharacterAniInfo _stand = AnimationManager.Inst.GetNormalAniInfo(m_Figure, "Stand1");
                m_LoadingAni.Add(_unloadID, _stand.ABInfo);
                AssetBundleLoader.Inst.LoadEncryptedAnim(_stand.ABInfo, _unloadID, "Stand1", LoadAnimGeneric);         

                DanceInfo _win = m_Table.GetAddDance(DANCETYPE.WIN, m_Figure);
                _unloadID = AssetBundleLoader.Inst.ID;
                m_LoadingAni.Add(_unloadID, _win.ABInfo);
                AssetBundleLoader.Inst.LoadEncryptedAnim(_win.ABInfo, _unloadID, "Win", LoadAnimGeneric);         
            } 
        	break;
            case GAMEMODE.SHOWMETHEBEAT_CLASSIC:
            case GAMEMODE.SHOWMETHEBEAT_BUBBLE:
            case GAMEMODE.ROTATION_SMTB_CLASSIC:
            case GAMEMODE.ROTATION_SMTB_BUBBLE:
            {
                m_LoadingGeneralAniCount += 1; 
                m_GenericAniCon = (RuntimeAnimatorController)(Resources.Load(string.Format("AniCtrl/ShoeMeTheBeatGeneric")));
                m_GenericOverCon.runtimeAnimatorController = m_GenericAniCon;
                DanceInfo _couple = null;
                // Without UserInfo, the partner flag keeps its earlier value but the plain figure
                // is used for the clip.
                if (m_userInfo != null)
                {
                    m_partnerIsAdult = m_userInfo.m_partnerIsAdult;
                    if (m_partnerIsAdult == true)
                    {
                        // The figure value is offset by 8 for the clip lookup when the partner
                        // flag is set.
                        _couple = m_Table.GetAddDance(DANCETYPE.COUPLEWIN, m_Figure + 8);
                    }
                    else
                    {
                        _couple = m_Table.GetAddDance(DANCETYPE.COUPLEWIN, m_Figure); 
                    }
                }
                else
                {
                    _couple = m_Table.GetAddDance(DANCETYPE.COUPLEWIN, m_Figure); 
                }
                _unloadID = AssetBundleLoader.Inst.ID;
                if (m_isLeft)
                {
                    m_LoadingAni.Add(_unloadID, _couple.ABInfo);
                    AssetBundleLoader.Inst.LoadEncryptedAnim(_couple.ABInfo, _unloadID, "CoupleWin", LoadAnimGeneric);         
                }
                else
                {
                    m_LoadingAni.Add(_unloadID, _couple.ABInfo2);
                    AssetBundleLoader.Inst.LoadEncryptedAnim(_couple.ABInfo2, _unloadID, "CoupleWin", LoadAnimGeneric);         
                }
            } 
        	break;
            case GAMEMODE.MEETING_CLASSIC:
            case GAMEMODE.MEETING_BUBBLE:
            {
	            m_LoadingGeneralAniCount += 5;
	            m_GenericAniCon = (RuntimeAnimatorController)(Resources.Load(string.Format("AniCtrl/MeetingModeGeneric")));
	            m_GenericOverCon.runtimeAnimatorController = m_GenericAniCon;
	            DanceInfo _success1 = m_Table.GetAddDance(DANCETYPE.MEETING_COUPLE_SUCCESS_Male, m_Figure);
	            _unloadID = AssetBundleLoader.Inst.ID;
	            m_LoadingAni.Add(_unloadID, _success1.ABInfo);
	            AssetBundleLoader.Inst.LoadEncryptedAnim(_success1.ABInfo, _unloadID, "CoupleSuccess_Male", LoadAnimGeneric);
	            DanceInfo _success2 = m_Table.GetAddDance(DANCETYPE.MEETING_COUPLE_SUCCESS_Female, m_Figure);
	            _unloadID = AssetBundleLoader.Inst.ID;
	            m_LoadingAni.Add(_unloadID, _success2.ABInfo);
	            AssetBundleLoader.Inst.LoadEncryptedAnim(_success2.ABInfo, _unloadID, "CoupleSuccess_Female", LoadAnimGeneric);
	            DanceInfo _fail = m_Table.GetAddDance(DANCETYPE.MEETING_COUPLE_FAIL, m_Figure);
	            _unloadID = AssetBundleLoader.Inst.ID;
	            m_LoadingAni.Add(_unloadID, _fail.ABInfo);
	            AssetBundleLoader.Inst.LoadEncryptedAnim(_fail.ABInfo, _unloadID, "CoupleFail", LoadAnimGeneric);
	            DanceInfo _idle1 = m_Table.GetAddDance(DANCETYPE.MEETING_VOTEIDLE1, m_Figure);
	            _unloadID = AssetBundleLoader.Inst.ID;
	            m_LoadingAni.Add(_unloadID, _idle1.ABInfo);
	            AssetBundleLoader.Inst.LoadEncryptedAnim(_idle1.ABInfo, _unloadID, "Idle1", LoadAnimGeneric);
	            DanceInfo _idle2 = m_Table.GetAddDance(DANCETYPE.MEETING_VOTEIDLE2, m_Figure);
	            _unloadID = AssetBundleLoader.Inst.ID;
	            m_LoadingAni.Add(_unloadID, _idle2.ABInfo);
	            AssetBundleLoader.Inst.LoadEncryptedAnim(_idle2.ABInfo, _unloadID, "Idle2", LoadAnimGeneric);
	            ChangeSpeed();
            } 
        	break;
            case GAMEMODE.ZOMBIE_CLASSIC:
            case GAMEMODE.ZOMBIE_BUBBLE:
            {
                m_LoadingGeneralAniCount += 4;
                m_GenericAniCon = (RuntimeAnimatorController)(Resources.Load(string.Format("AniCtrl/ZombieGeneric")));
                m_GenericOverCon.runtimeAnimatorController = m_GenericAniCon;
                DanceInfo _zombieReady = m_Table.GetAddDance(DANCETYPE.ZOMBIE_READY, m_Figure);
                _unloadID = AssetBundleLoader.Inst.ID;                
                m_LoadingAni.Add(_unloadID, _zombieReady.ABInfo);
                AssetBundleLoader.Inst.LoadEncryptedAnim(_zombieReady.ABInfo, _unloadID, "Ready", LoadAnimGeneric);                
                DanceInfo _zombieDance = m_Table.GetAddDance(DANCETYPE.ZOMBIE_DANCE, m_Figure);
                _unloadID = AssetBundleLoader.Inst.ID;                
                m_LoadingAni.Add(_unloadID, _zombieDance.ABInfo);
                AssetBundleLoader.Inst.LoadEncryptedAnim(_zombieDance.ABInfo, _unloadID, "Dance", LoadAnimGeneric);
                DanceInfo _win = m_Table.GetAddDance(DANCETYPE.WIN, m_Figure);
                _unloadID = AssetBundleLoader.Inst.ID;
                m_LoadingAni.Add(_unloadID, _win.ABInfo);
                AssetBundleLoader.Inst.LoadEncryptedAnim(_win.ABInfo, _unloadID, "Win", LoadAnimGeneric);
                DanceInfo _lose = m_Table.GetAddDance(DANCETYPE.LOSE, m_Figure);
                _unloadID = AssetBundleLoader.Inst.ID;
                m_LoadingAni.Add(_unloadID, _lose.ABInfo);
                AssetBundleLoader.Inst.LoadEncryptedAnim(_lose.ABInfo, _unloadID, "Lose", LoadAnimGeneric);         
            }
			break;
            // Only the stored DanceSpeed parameters are pushed to the current controller here.
            default:
            ChangeSpeed();
            break;
        }
    }

    /// <summary>
    /// isTrigger true sets an Animator trigger and leaves m_preTrigger alone; false jumps straight
    /// to the state of that name. The face animation with the same name is started either way.
    /// </summary>
    public void PlayAni(string name, bool isTrigger, bool _isLoop = false)
    {
        if(isTrigger)
            m_Animator.SetTrigger(name);
        else
            m_Animator.Play(name);

		PlayFacialAni(name, _isLoop);
	}

    /// <summary>
    /// Caches the FacialAni found in children on first use; if none exists it logs and returns
    /// without changing the face.
    /// </summary>
    public void FacialNormal()
    {
        if (m_FacialAni == null)
        {
            m_FacialAni = gameObject.GetComponentInChildren<FacialAni>();
            if (m_FacialAni == null)
            {
                DEBUG.Log("FacialAni를 찾지 못했습니다");
                return;
            }
        }
        m_FacialAni.Normal();
    }

	/// <summary>
	/// Plays the face animation matching a body animation, adding side and partner suffixes for
	/// some names; _isSpeed and _isLoop are passed through unchanged.
	/// </summary>
	protected void PlayFacialAni(string _animationString, bool _isLoop = false, float _isSpeed = 1)
	{
        if (m_FacialAni == null)
        {
            m_FacialAni = gameObject.GetComponentInChildren<FacialAni>();
            if (m_FacialAni == null)
            {
                DEBUG.Log("FacialAni를 찾지 못했습니다");
                return;
            }
		}
		else if(_animationString == "Provoke")
        {
            // Side suffix, for example "Provoke" on the left becomes "Provoke_L".
            if (m_isLeft == true)
                _animationString += "_L";
            else
                _animationString += "_R";

            m_FacialAni.PlayAni(_animationString, string.Empty, _isSpeed, _isLoop, false);
		}
        else if (_animationString == "CoupleWin")
        {
            if (m_isLeft == true)
                _animationString += "_L";
            else
                _animationString += "_R";

            // Partner suffix goes after the side, so a right-side CoupleWin with the partner flag
            // set plays "CoupleWin_R_T".
            if (m_partnerIsAdult == true)
                _animationString += "_T";

            m_FacialAni.PlayAni(_animationString, string.Empty, _isSpeed, _isLoop, false);
        }
        else if (_animationString == "Ready")
        {
            // During the in-game scene Ready shows the neutral face; elsewhere the "Ready" face
            // animation plays.
            if(SceneManager.IsIngame == true)
                m_FacialAni.Normal();
            else
                m_FacialAni.PlayAni(_animationString, string.Empty, _isSpeed, _isLoop, false);
        }
		else
        {
            // Any other name is passed to FacialAni unchanged.
            m_FacialAni.PlayAni(_animationString, string.Empty, _isSpeed, _isLoop, false);
		}
	}

	public void Dance()
	{
		m_Animator.SetTrigger("Dance");
	}

	/// <summary>
	/// Clears the pending trigger and then jumps straight to the state by hash on layer 0, so an
	/// old trigger cannot pull the dancer away from the resumed position.
	/// </summary>
	public virtual void ResumeDance(int nameHash, float normalizedTime)
	{
		m_Animator.ResetTrigger(m_preTrigger);
		m_Animator.Play(nameHash, 0, normalizedTime);
	}

	/// <summary>
	/// Returns the layer 0 state's full path hash and normalized time, the two values ResumeDance
	/// takes.
	/// </summary>
	public object[] GetCurrentDanceInfo()
	{
		AnimatorStateInfo _info = m_Animator.GetCurrentAnimatorStateInfo(0);

		// From 0.95 of the state onward the next state's info is reported instead of the current
		// one.
		if(_info.normalizedTime >= 0.95f)
			_info = m_Animator.GetNextAnimatorStateInfo(0);

		return new object[] { _info.fullPathHash, _info.normalizedTime };
	}

	/// <summary>
	/// Builds the trigger from the number, so 3 sets "Dance3", after resetting the previous
	/// trigger.
	/// </summary>
	public virtual void Dance(int _rand)
    {
		if(m_preTrigger != string.Empty)
			m_Animator.ResetTrigger(m_preTrigger);

		m_preTrigger = string.Format("Dance{0}", _rand);
		m_Animator.SetTrigger(m_preTrigger);
    }

    public virtual void Result(bool _isSuccess, int _rand)
    {
        AnimatorStateInfo _info = m_Animator.GetCurrentAnimatorStateInfo(0);

        if (_info.normalizedTime >= 0.95f)
            _info = m_Animator.GetNextAnimatorStateInfo(0);

		// Replaces the remembered trigger, so the next Dance or Ready resets this result trigger.
		m_preTrigger = string.Format(_isSuccess ? "Success{0}" : "Fail{0}", _rand);
		m_Animator.SetTrigger(m_preTrigger);

		m_Animator.speed = 1.0f;
    }

    /// <summary>
    /// Resets the pending trigger, jumps to "Ready" on the default layer and restores normal speed.
    /// </summary>
    public virtual void Ready()
    {
		if(m_preTrigger != string.Empty)
			m_Animator.ResetTrigger(m_preTrigger);

        m_Animator.Play("Ready");
        m_Animator.speed = 1.0f;
    }

    /// <summary>
    /// Checks only layer 0 and only the current state, so a transition into Ready in progress still
    /// answers false.
    /// </summary>
    public bool AnimationIsReady()
    {
        return m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Ready");
    }
    
    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException for a name SetDance never registered.
    /// </summary>
    public float GetAniLength(string _name)
    {
        return m_AniLengthList[_name];
    }
    
    /// <summary>
    /// True once at least one length has been recorded by SetDance.
    /// </summary>
    public bool ExistAniLength()
    {
        return m_AniLengthList.Count == 0 ?  false :  true;
    }
    
    /// <summary>
    /// Writes every stored speed factor to the Animator float parameter of the same name, such as
    /// DanceSpeed0.
    /// </summary>
    private void ChangeSpeed()
    {
        Dictionary<string, float>.Enumerator _itr = m_AniSpeed.GetEnumerator();
        while (_itr.MoveNext())
        {
            m_Animator.SetFloat(_itr.Current.Key, _itr.Current.Value);
        }
    }

    /// <summary>
    /// Load callback for humanoid clips; the ID must still be in m_LoadingAni, since the indexer
    /// throws otherwise, for example after OnDestroy has cleared it.
    /// </summary>
    private void LoadAnim(AnimationClip _obj, string _name, int _unloadID)
    {
        ChangeAnimation(_name, _obj);
        // Moving the info keeps the rule that pending requests are flagged for unload and finished
        // ones are unloaded as decrypted assets.
        m_DecryptedAni.Add(m_LoadingAni[_unloadID]);
        m_LoadingAni.Remove(_unloadID);
        --m_LoadingAniCount;
    }

    private void LoadAnimGeneric(AnimationClip _obj, string _name, int _unloadID)
    {
        ChangeAnimationGeneric(_name, _obj);
        m_DecryptedAni.Add(m_LoadingAni[_unloadID]);
        m_LoadingAni.Remove(_unloadID);
        --m_LoadingGeneralAniCount;
    }

    /// <summary>
    /// Renames the clip to its slot name and stores it in the override controller under that name.
    /// </summary>
    private void ChangeAnimation(string _aniName, AnimationClip _aniClip)
    {
        _aniClip.name = _aniName;
        m_HumanoidOverCon[_aniName] = _aniClip;
        // From here on m_HumanoidAniCon refers to the override controller, which is what
        // ChangeAnimationController restores.
        m_HumanoidAniCon = m_HumanoidOverCon;
    }

    /// <summary>
    /// Generic counterpart; after the first call m_GenericAniCon refers to the generic override
    /// controller with its loaded clips.
    /// </summary>
    private void ChangeAnimationGeneric(string _aniName, AnimationClip _aniClip)
    {
        _aniClip.name = _aniName;
        m_GenericOverCon[_aniName] = _aniClip;
        m_GenericAniCon = m_GenericOverCon;
    }

    /// <summary>
    /// Only disables the Animator; Ready and ChangeAnimationController do not turn it back on.
    /// </summary>
    public void DisableAnimator()
    {
        m_Animator.enabled = false;
    }
}
