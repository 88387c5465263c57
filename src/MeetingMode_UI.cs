/*
 * Drives the client side of a six-seat meeting round. When the init event arrives, it records
 * which server UID and scene slot belong to each MeetingGenderType seat, works out the local
 * player's seat and starting partner, and prepares the banner glow. SetTurnLabelState swaps the
 * round banner, and MoveNext rotates the partner and position seats and broadcasts the change.
 * StartVote runs the CheckVoting coroutine, which hands the opposite-gender characters to m_Vote,
 * waits for the countdown, plays the arrow result through m_Result, and stages the couple or solo
 * ending in CoupleSuccess before calling the stored callback. The lookup maps filled in
 * RecvMeetingInit feed every lookup and the vote staging, so the init event must come before
 * StartVote.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Banner states handled by SetLabel; each value picks one sprite name and pixel size for
/// m_LabelSprite, and None blanks it.
/// </summary>
public enum MeetingModeLabelType
{
    None, 
    Propose_Male,
    Propose_Female,
    CoupleMissin,
    CoupleChange,
    VoteStart,
    VoteResult,
    Ceremony
}

public class MeetingMode_UI : MonoBehaviour
{
    [HideInInspector]
    public MeetingGenderType m_isGenderType = MeetingGenderType.None;

    /// <summary>
    /// Seat to character slot, filled once in RecvMeetingInit from the CharManager_Ingame user
    /// list; CheckVoting and Vote index it directly, so a seat with no matching user makes those
    /// lookups throw KeyNotFoundException.
    /// </summary>
    private Dictionary<MeetingGenderType, int>          m_TypeToSlot              = new Dictionary<MeetingGenderType, int>();
    /// <summary>
    /// Seat to server UID, filled in RecvMeetingInit with all six UIDs from the init event;
    /// GetType(uint) searches it by value.
    /// </summary>
    private Dictionary<MeetingGenderType, uint>         m_TypeToUID               = new Dictionary<MeetingGenderType, uint>();
    /// <summary>
    /// Reverse of m_TypeToSlot, read by GetType(int) to turn a slot number back into a seat.
    /// </summary>
    private Dictionary<int, MeetingGenderType>          m_SlotToType              = new Dictionary<int, MeetingGenderType>();

    /// <summary>
    /// Seat the local player voted for; MeetingMode_Vote.Vote writes it through Inst, and
    /// CheckVoting passes it to m_Result.IsSelectMe and CoupleSuccess.
    /// </summary>
    public MeetingGenderType            m_SelectPartner             = MeetingGenderType.None;

    public  MeetingMode_Vote           m_Vote;

    [HideInInspector]
    public MeetingGenderType            m_NowPartnerType            = MeetingGenderType.None;
    [HideInInspector]
    public MeetingGenderType            m_NowPosType                = MeetingGenderType.None;
    
    public  MeetingMode_Result          m_Result;
    /// <summary>
    /// Becomes true at the end of RecvMeetingInit, once the maps and the partner seat are set.
    /// </summary>
    public  bool                        m_isInit                    = false;

	/// <summary>
	/// Removals counted per gender by RemoveUser; when either count reaches 3, the session is
	/// force-quit.
	/// </summary>
	private int RemoveUserMaleCount;
	private int RemoveUserFemaleCount;

    public  MeetingTurn                 m_NowTurn;

    private static MeetingMode_UI       m_Inst;

    /// <summary>
    /// Success or fail backdrop spawned by CoupleSuccess and destroyed in OnDestroy.
    /// </summary>
    private GameObject                  m_BackgroungUI;


    public UISprite                     m_LabelSprite;
    public GameObject                   m_LabelGrowSprite_Obj;
    public UILabel                      m_MaleLabel;
    public UILabel                      m_FemaleLabel;
    private CameraCtrl_Meeting          m_Cam;
    private MeetingMode_HeartEffect     m_HeartEffect;
    private bool                        m_isPlayerMale;
    private Transform                   m_DummyTr;
    private Transform[]                 m_CharPos;
    /// <summary>
    /// Callback handed to StartVote and invoked with true after the ending has played.
    /// </summary>
    private System.Action<bool>         EndMethod;

    public  static  MeetingMode_UI Inst
    {
        get { return m_Inst; }
    }

    /// <summary>
    /// Handlers added here are removed in OnDestroy. The banner starts blank, which needs
    /// m_LabelSprite and m_LabelGrowSprite_Obj assigned before Awake runs.
    /// </summary>
    void Awake()
    {
        m_Inst = this;
        EventHub.Inst.OnRecvMeetingInit += RecvMeetingInit;

        EventHub.Inst.OnRemoveUser += RemoveUser;

        SetLabel(MeetingModeLabelType.None);
    }

    void Start()
    {
        // Spawns the seat-placement dummy; each child becomes one entry of m_CharPos.
        m_DummyTr   = (Instantiate(Resources.Load("Dummy/M_S_Dummy_Meeting")) as GameObject).transform;
        m_CharPos   = new Transform[m_DummyTr.childCount];

        for(int i = 0; i < m_CharPos.Length; ++i)
        {
            m_CharPos[i] = m_DummyTr.GetChild(i);
            // Flattens every placement point onto y = 0 while keeping its x and z.
            m_CharPos[i].position = new Vector3(m_CharPos[i].position.x, 0, m_CharPos[i].position.z);
        }

        // The heart effect spawned here is what HideHeartEffect and SetMissionCount forward to, so
        // those calls need Start to have run.
        GameObject  Effect_Heart        = Instantiate(Resources.Load("Prefab/Meeting_HeartEffect")) as GameObject;
        m_HeartEffect                   = Effect_Heart.GetComponent<MeetingMode_HeartEffect>();
    }

    /// <summary>
    /// Clears the static instance and unhooks both events so EventHub stops calling into this
    /// component, then destroys the objects this component spawned.
    /// </summary>
    void OnDestroy()
    {
        m_Inst  = null;

        if (m_BackgroungUI  != null)            Destroy(m_BackgroungUI);

        EventHub.Inst.OnRecvMeetingInit -= RecvMeetingInit;
		EventHub.Inst.OnRemoveUser -= RemoveUser;
        if (m_HeartEffect   != null)            Destroy(m_HeartEffect.gameObject);
        if (m_DummyTr       != null)            Destroy(m_DummyTr.gameObject);
    }

    public void SetTurnLabelState(MeetingModeLabelType _turn)
    {
        SetLabel(_turn);
    }

    /// <summary>
    /// Starts the vote-and-result sequence. The callback is stored after StartCoroutine and still
    /// takes effect, because CheckVoting reads EndMethod only after several yields.
    /// </summary>
    public void StartVote(System.Action<bool> method)
    {
        if (m_LabelGrowSprite_Obj.activeSelf == false)
            m_LabelGrowSprite_Obj.SetActive(false);

        StartCoroutine(CheckVoting());

        EndMethod   = method;
    }

	void RemoveUser(uint _uid)
	{
		Dictionary<MeetingGenderType, int> m_TypeToSlot = new Dictionary<MeetingGenderType, int>();
		Dictionary<MeetingGenderType, uint> m_TypeToUID = new Dictionary<MeetingGenderType, uint>();
		Dictionary<int, MeetingGenderType> m_SlotToType = new Dictionary<int, MeetingGenderType>();

		// GetType is the class method here, so the seat comes from the m_TypeToUID field; an
		// unknown UID gives None.
		MeetingGenderType type = GetType(_uid);
		int slot;
		if (m_TypeToSlot.ContainsKey(type))
		{
			slot = m_TypeToSlot[type];
			if (m_SlotToType.ContainsKey(slot))
			{
				m_SlotToType.Remove(slot);
			}
			m_TypeToSlot.Remove(type);
		}
		if (m_TypeToUID.ContainsKey(type))
		{
			m_TypeToUID.Remove(type);
		}

		// Only the six real seats are counted; None matches no case and changes neither counter.
		switch (type)
		{
			case MeetingGenderType.Male1: 
			case MeetingGenderType.Male2: 
			case MeetingGenderType.Male3:
				RemoveUserMaleCount += 1;
				break;
			case MeetingGenderType.Female1: 
			case MeetingGenderType.Female2: 
			case MeetingGenderType.Female3:
				RemoveUserFemaleCount += 1;
				break;
		}

		// Counters are never lowered, so three removals on one side over the component's lifetime
		// trigger EventHub.ForcedQuit.
		if (RemoveUserMaleCount == 3 || RemoveUserFemaleCount == 3)
		{
			EventHub.ForcedQuit();
		}
	}

    /// <summary>
    /// Timeline: vote camera and banner, m_Vote's countdown, 1 s, arrow camera and result banner,
    /// 0.5 s, line drawing until done, 5 s, couple check and ending, result camera, 3 s, then the
    /// callback.
    /// </summary>
    private IEnumerator CheckVoting()
    {
        // The camera is found on the first vote and cached for later ones.
        if (m_Cam == null)
        {
            m_Cam = FindObjectOfType<CameraCtrl_Meeting>();
        }

        m_Cam.VoteCam();
        SetLabel(MeetingModeLabelType.VoteStart);
        Vote();


        // Polls once per frame until MeetingMode_Vote's 10-second timer drops below zero and
        // IsVoting turns false.
        while (m_Vote.IsVoting == true)
            yield return Yielders.EndOfFrame;

        yield return Yielders.GetSecond(1.0f);

        SetLabel(MeetingModeLabelType.VoteResult);

        // 화살표 카메라
        m_Cam.ArrowResultCam();
        
        CharManager_Ingame  ch  = FindObjectOfType<CharManager_Ingame>();

        // Index order is fixed for m_Result.SetPos: 0 to 2 are Male1 to Male3 and 3 to 5 are
        // Female1 to Female3, whatever the player's gender.
        CharCtrl_Ingame[]  male_F    = new CharCtrl_Ingame[6];
        male_F[0]   =   ch.GetCharCtrl(m_TypeToSlot[MeetingGenderType.Male1]); 
        male_F[1]   =   ch.GetCharCtrl(m_TypeToSlot[MeetingGenderType.Male2]); 
        male_F[2]   =   ch.GetCharCtrl(m_TypeToSlot[MeetingGenderType.Male3]); 
        male_F[3]   =   ch.GetCharCtrl(m_TypeToSlot[MeetingGenderType.Female1]); 
        male_F[4]   =   ch.GetCharCtrl(m_TypeToSlot[MeetingGenderType.Female2]); 
        male_F[5]   =   ch.GetCharCtrl(m_TypeToSlot[MeetingGenderType.Female3]); 
        m_Result.SetPos(male_F);

        //화살표 카메라 연출 시간 대기
        yield return Yielders.GetSecond(0.5f);
        m_Result.StartPlayLine();

        while (m_Result.IsDrawing == true)
            yield return Yielders.EndOfFrame;

        // 두번째 연출 시간 대기
        yield return Yielders.GetSecond(5.0f);
        m_Result.HideArrow();
        // Success is decided by m_Result.IsSelectMe with the seat the player voted for; if no vote
        // was cast, m_SelectPartner keeps its earlier value, initially None.
        bool couple = m_Result.IsSelectMe(m_SelectPartner);
        if (couple == true)
            SetLabel(MeetingModeLabelType.Ceremony);
        else 
            SetLabel(MeetingModeLabelType.None);
        // CoupleSuccess runs for both outcomes; with false it stages only the player's own
        // character as a failure.
        CoupleSuccess(couple);

        // 결과 카메라
        m_Cam.ResultCamera();

        // 커플 연출 시간 대기 
        yield return Yielders.GetSecond(3.0f);

        // The callback always receives true; the couple outcome is not passed on.
        if (EndMethod != null)
            EndMethod(true);
    }

    /// <summary>
    /// Splits the six characters for MeetingMode_Vote. charctrl gets the opposite gender's three
    /// characters, which fill the vote slots, and male gets the player's own gender, which
    /// StartVote moves away. For a female player, the array named male holds the female seats.
    /// </summary>
    private void Vote()
    {
        GENDER gender = GENDER.NONE;

        if (m_isPlayerMale == true)
            gender = GENDER.MALE;
        else
            gender = GENDER.FEMALE;

        CharCtrl_Ingame[] charctrl = new CharCtrl_Ingame[3];
        CharManager_Ingame ch = FindObjectOfType<CharManager_Ingame>();
        CharCtrl_Ingame[] male = new CharCtrl_Ingame[3];

        // Without a CharManager_Ingame, the error is logged and m_Vote is not started, so IsVoting
        // stays false and CheckVoting's wait loop ends at once.
        if (ch != null)
        {
            if (gender == GENDER.MALE)
            {
                charctrl[0] = ch.GetCharCtrl(m_TypeToSlot[MeetingGenderType.Female1]);
                charctrl[1] = ch.GetCharCtrl(m_TypeToSlot[MeetingGenderType.Female2]);
                charctrl[2] = ch.GetCharCtrl(m_TypeToSlot[MeetingGenderType.Female3]);

                male[0] = ch.GetCharCtrl(m_TypeToSlot[MeetingGenderType.Male1]);
                male[1] = ch.GetCharCtrl(m_TypeToSlot[MeetingGenderType.Male2]);
                male[2] = ch.GetCharCtrl(m_TypeToSlot[MeetingGenderType.Male3]);
            }

            else
            {
                charctrl[0] = ch.GetCharCtrl(m_TypeToSlot[MeetingGenderType.Male1]);
                charctrl[1] = ch.GetCharCtrl(m_TypeToSlot[MeetingGenderType.Male2]);
                charctrl[2] = ch.GetCharCtrl(m_TypeToSlot[MeetingGenderType.Male3]);

                male[0] = ch.GetCharCtrl(m_TypeToSlot[MeetingGenderType.Female1]);
                male[1] = ch.GetCharCtrl(m_TypeToSlot[MeetingGenderType.Female2]);
                male[2] = ch.GetCharCtrl(m_TypeToSlot[MeetingGenderType.Female3]);
            }

            // Hides the score and music-info panels while the vote is on screen.
            GameObject scoreObj     = UIManager.Inst.UIObj(UITYPE.MEETING_SCORE);
            if (scoreObj != null)
                scoreObj.SetActive(false);

            scoreObj = UIManager.Inst.UIObj(UITYPE.CLASSIC_MUSICINFO);
            if (scoreObj != null)
                scoreObj.SetActive(false);

            m_Vote.StartVote(charctrl, male);
        }
        else
        {
            Debug.LogError(string.Format("캐릭터 매니저가 없습니다. : {0} {1}", SceneManager.NowScene, "StartVote"));
            return;
        }
    }

    /// <summary>
    /// Stages the ending. Every character is first parked far off at x = 500000, then only the
    /// player's own character is brought back, plus the voted partner when _isSuccess is true.
    /// </summary>
    public void CoupleSuccess(bool _isSuccess)
    {
        CharCtrl_Meeting  ch_male         = null;
        CharCtrl_Meeting  ch_female       = null; 

        CharManager_Ingame  ch  = FindObjectOfType<CharManager_Ingame>();

        foreach(var data in ch.GetCharCtrl().Values)
        {
            data.transform.position = new Vector3(500000, 0, 0);
        }

        // The male branch takes the player's character as the male and the partner as the female,
        // and the female branch mirrors it. With seat None, neither is set, and only the parking
        // above happens.
        switch(m_isGenderType)
        {
            case MeetingGenderType.Male1 :
            case MeetingGenderType.Male2 :
            case MeetingGenderType.Male3 :
                // The as cast gives null for a character that is not a CharCtrl_Meeting, which
                // leads to the fail branch or to no staging.
                ch_male   = ch.GetCharCtrl(GetSlot(m_isGenderType)) as CharCtrl_Meeting;  // 남
                if (_isSuccess == true)
                    ch_female = ch.GetCharCtrl(GetSlot(m_SelectPartner)) as CharCtrl_Meeting;
                break;

            case MeetingGenderType.Female1 :
            case MeetingGenderType.Female2 :
            case MeetingGenderType.Female3 :
                ch_female = ch.GetCharCtrl(GetSlot(m_isGenderType)) as CharCtrl_Meeting;
                if (_isSuccess == true)
                    ch_male = ch.GetCharCtrl(GetSlot(m_SelectPartner)) as CharCtrl_Meeting;
                break;
        }

        // Both found: success backdrop, both names on the labels, and the pair placed at x = -0.4
        // and x = 0.4, both turned 180 degrees.
        if (ch_male != null && ch_female != null)
        {
            m_BackgroungUI      = Instantiate(Resources.Load("Prefab/Meeting_SBackground")) as GameObject;
            // Sets the HIDEMASK layer on the stage loader for the ending; both fail branches make
            // the same call.
            StageLoader.Inst.SetLayer(LayerMask.NameToLayer("HIDEMASK"));

            m_MaleLabel.text    = ch_male.m_RealName;
            m_FemaleLabel.text  = ch_female.m_RealName;

            ch_male.Success(true);

      
			ch_male.transform.position      = new Vector3(-0.4f, 0, 0);
            ch_male.transform.rotation      = Quaternion.Euler(0f, 180f, 0f);
			ch_female.Success(false);
			ch_female.transform.position    = new Vector3(0.4f, 0, 0);
            ch_female.transform.rotation    = Quaternion.Euler(0f, 180f, 0f);
            
            // Only the client whose UID is the male's adds the female as a friend; a female
            // player's client makes no call here.
            if (ch_male.UID == PlayerInfo.Inst.m_UID)
            {
                MSNManager.Inst.AddFriend(ch_female.m_RealName);
            }

            SoundManager.Inst.PlaySE(eSoundEffect.Meeting_Success);
        }
        else if (ch_male != null)
        {
            // Only the player's character found, either because _isSuccess was false or the
            // partner lookup gave null: fail backdrop and the character alone at the origin.
            m_BackgroungUI      = Instantiate(Resources.Load("Prefab/Meeting_FBackground")) as GameObject;

            StageLoader.Inst.SetLayer(LayerMask.NameToLayer("HIDEMASK"));

            ch_male.Fail();
            ch_male.transform.position      = Vector3.zero;
            ch_male.transform.rotation      = Quaternion.Euler(0f, 180f, 0f);

            SoundManager.Inst.PlaySE(eSoundEffect.Meeting_Fail);
        }
        else if (ch_female != null)
        {
            // Mirror of the male fail branch for a female player.
            m_BackgroungUI                  = Instantiate(Resources.Load("Prefab/Meeting_FBackground")) as GameObject;

            StageLoader.Inst.SetLayer(LayerMask.NameToLayer("HIDEMASK"));

            ch_female.Fail();
            ch_female.transform.position    = Vector3.zero;
            ch_female.transform.rotation    = Quaternion.Euler(0f, 180f, 0f);
            
            SoundManager.Inst.PlaySE(eSoundEffect.Meeting_Fail);
        }
    }

    /// <summary>
    /// Returns 0 for a seat not in the map, including None.
    /// </summary>
    public uint GetUID(MeetingGenderType _meetingtype)
    {
        if (m_TypeToUID.ContainsKey(_meetingtype) == true)
            return m_TypeToUID[_meetingtype];

        return 0;
    }

    /// <summary>
    /// int.MaxValue marks an unknown seat, for example when m_SelectPartner is still None.
    /// </summary>
    public int GetSlot(MeetingGenderType _meetingtype)
    {
        if (m_TypeToSlot.ContainsKey(_meetingtype) == true)
            return m_TypeToSlot[_meetingtype];

        return int.MaxValue;
    }

    /// <summary>
    /// None for a slot that no seat was mapped to.
    /// </summary>
    public MeetingGenderType GetType(int _slot)
    {
        if (m_SlotToType.ContainsKey(_slot) == true)
            return m_SlotToType[_slot];

        return MeetingGenderType.None;
    }

    /// <summary>
    /// Linear scan of the UID entries; the first seat whose UID matches wins, and an unknown UID
    /// gives None.
    /// </summary>
    public MeetingGenderType GetType(uint _uid)
    {
        MeetingGenderType   ret_type    = MeetingGenderType.None;
        
        foreach(var types in m_TypeToUID)
        {
            if (types.Value == _uid)
            {
                ret_type    = types.Key;
                break;
            }
        }

        return ret_type;
    }

    /// <summary>
    /// UID of the current partner seat, or 0 if that seat is unset.
    /// </summary>
    public  uint PartnerUID()
    {
        return GetUID(m_NowPartnerType);
    }

    public MeetingGenderType PartnerType
    { get { return m_NowPartnerType; } }


    /// <summary>
    /// Rotates the pairing and broadcasts the new partner seat. Male partners step backwards (Male1
    /// to Male3 to Male2 to Male1) and female partners step forwards (Female1 to Female2 to Female3
    /// to Female1). For example, a male player paired with Female1 moves to Female2.
    /// </summary>
    public void MoveNext()
    {
        switch(m_NowPartnerType)
        {
            case MeetingGenderType.Male1:
                m_NowPartnerType    = MeetingGenderType.Male3;
                break;

            case MeetingGenderType.Male2:
                m_NowPartnerType    = MeetingGenderType.Male1;
                break;

            case MeetingGenderType.Male3:
                m_NowPartnerType    = MeetingGenderType.Male2;
                break;

            case MeetingGenderType.Female1:
                m_NowPartnerType    = MeetingGenderType.Female2;
                break;

            case MeetingGenderType.Female2:
                m_NowPartnerType    = MeetingGenderType.Female3;
                break;

            case MeetingGenderType.Female3:
                m_NowPartnerType    = MeetingGenderType.Female1;
                break;
        }

        // Cycles Male1 to Male2 to Male3 to Male1 only; a female position seat is left unchanged.
        switch(m_NowPosType)
        {
            case MeetingGenderType.Male1:
                m_NowPosType    = MeetingGenderType.Male2;
                break;

            case MeetingGenderType.Male2:
                m_NowPosType    = MeetingGenderType.Male3;
                break;

            case MeetingGenderType.Male3:
                m_NowPosType    = MeetingGenderType.Male1;
                break;
        }

        // Both fields are updated before the event fires, so listeners already see the new
        // position seat.
        EventHub.RecvMeetingChangePartner(m_NowPartnerType);
    }

    /// <summary>
    /// Finds the local player's seat by comparing each UID with PlayerInfo in seat order; if none
    /// matches, m_isGenderType and m_isPlayerMale keep their previous values.
    /// </summary>
    private void RecvMeetingInit(uint male1, uint male2, uint male3, uint female1, uint female2, uint female3)
    {
        if (male1 == PlayerInfo.Inst.m_UID)
        {
            m_isGenderType = MeetingGenderType.Male1;
            m_isPlayerMale = true;
        }
        else if (male2 == PlayerInfo.Inst.m_UID)
        {
            m_isGenderType = MeetingGenderType.Male2;
            m_isPlayerMale = true;
        }
        else if (male3 == PlayerInfo.Inst.m_UID)
        {
            m_isGenderType = MeetingGenderType.Male3;
            m_isPlayerMale = true;
        }
        else if (female1 == PlayerInfo.Inst.m_UID)
        {
            m_isGenderType = MeetingGenderType.Female1;
            m_isPlayerMale = false;
        }
        else if (female2 == PlayerInfo.Inst.m_UID)
        {
            m_isGenderType = MeetingGenderType.Female2;
            m_isPlayerMale = false;
        }
        else if (female3 == PlayerInfo.Inst.m_UID)
        {
            m_isGenderType = MeetingGenderType.Female3;
            m_isPlayerMale = false;
        }

        m_NowPosType = m_isGenderType;

        // Each user whose UID matches a seat adds that seat's slot in both directions, and a user
        // matching no seat is skipped. Dictionary.Add throws on a repeated key, so this handler
        // must run only once per component.
        UserInfo[]  users = FindObjectOfType<CharManager_Ingame>().GetUserInfo();

        for(int i = 0; i < users.Length; ++i)
        {
            if (users[i].m_UID == male1)
            {
                m_TypeToSlot.Add(MeetingGenderType.Male1, users[i].m_SlotNum);
                m_SlotToType.Add(users[i].m_SlotNum, MeetingGenderType.Male1);
            }
            else if (users[i].m_UID == male2)
            {
                m_TypeToSlot.Add(MeetingGenderType.Male2, users[i].m_SlotNum);
                m_SlotToType.Add(users[i].m_SlotNum, MeetingGenderType.Male2);
            }
            else if (users[i].m_UID == male3)
            {
                m_TypeToSlot.Add(MeetingGenderType.Male3, users[i].m_SlotNum);
                m_SlotToType.Add(users[i].m_SlotNum, MeetingGenderType.Male3);
            }
            else if (users[i].m_UID == female1)
            {
                m_TypeToSlot.Add(MeetingGenderType.Female1, users[i].m_SlotNum);
                m_SlotToType.Add(users[i].m_SlotNum, MeetingGenderType.Female1);
            }
            else if (users[i].m_UID == female2)
            {
                m_TypeToSlot.Add(MeetingGenderType.Female2, users[i].m_SlotNum);
                m_SlotToType.Add(users[i].m_SlotNum, MeetingGenderType.Female2);
            }
            else if (users[i].m_UID == female3)
            {
                m_TypeToSlot.Add(MeetingGenderType.Female3, users[i].m_SlotNum);
                m_SlotToType.Add(users[i].m_SlotNum, MeetingGenderType.Female3);
            }
        }

        // All six UIDs are stored even if no listed user carried them, so GetUID can answer for a
        // seat that has no slot.
        m_TypeToUID.Add(MeetingGenderType.Male1, male1);
        m_TypeToUID.Add(MeetingGenderType.Male2, male2);
        m_TypeToUID.Add(MeetingGenderType.Male3, male3);
        m_TypeToUID.Add(MeetingGenderType.Female1, female1);
        m_TypeToUID.Add(MeetingGenderType.Female2, female2);
        m_TypeToUID.Add(MeetingGenderType.Female3, female3);

        // The starting partner comes from the player's slot mapped back through m_SlotToType, not
        // from m_isGenderType; MaleN pairs with FemaleN, and a slot with no seat leaves
        // m_NowPartnerType unchanged.
        MeetingGenderType m_mySlot = GetType(PlayerInfo.Inst.SlotNumber);

        UISprite    vote_SP = m_LabelGrowSprite_Obj.GetComponent<UISprite>();

        switch(m_mySlot)
        {
            case MeetingGenderType.Male1:
                m_NowPartnerType    = MeetingGenderType.Female1;
                break;

            case MeetingGenderType.Male2:
                m_NowPartnerType    = MeetingGenderType.Female2;
                break;

            case MeetingGenderType.Male3:
                m_NowPartnerType    = MeetingGenderType.Female3;
                break;

            case MeetingGenderType.Female1:
                m_NowPartnerType    = MeetingGenderType.Male1;
                break;

            case MeetingGenderType.Female2:
                m_NowPartnerType    = MeetingGenderType.Male2;
                break;

            case MeetingGenderType.Female3:
                m_NowPartnerType    = MeetingGenderType.Male3;
                break;
        }

        // The glow uses the opposite gender's banner art, and SetLabel shows it during that
        // gender's propose round.
        if (m_isPlayerMale == true)
        {
            vote_SP.spriteName = "meeting_round_female_glow";
            
            vote_SP.height     = 188;
            vote_SP.width      = 426;
            
        }
        else
        {
            vote_SP.spriteName = "meeting_round_male_glow";
            vote_SP.height     = 188;
            vote_SP.width      = 423;
        }
        
        // The glow starts hidden; SetLabel decides when it appears.
        m_LabelGrowSprite_Obj.SetActive(false);

        m_isInit        = true;


    }

    /// <summary>
    /// Each case sets the banner sprite and its pixel size. The glow turns on only in the opposite
    /// gender's propose round. Propose_Male leaves it unchanged for a male player, while
    /// Propose_Female hides it for a female player, and every other state hides it.
    /// </summary>
    private void    SetLabel(MeetingModeLabelType _turn)
    {
        switch(_turn)
        {
            case MeetingModeLabelType.None :
                // A blank name and a 1×1 size hide the banner without deactivating its object.
                m_LabelSprite.spriteName    = string.Empty;
                m_LabelSprite.height        = 1;
                m_LabelSprite.width         = 1;

                if (m_LabelGrowSprite_Obj.activeSelf == true)
                    m_LabelGrowSprite_Obj.SetActive(false);

                break;

            case MeetingModeLabelType.Propose_Male :
                m_LabelSprite.spriteName    = "meeting_round_male";
                m_LabelSprite.height        = 144;
                m_LabelSprite.width         = 386;

                if (m_isPlayerMale == false)
                {
                    m_LabelGrowSprite_Obj.SetActive(true);
                }
                break;

            case MeetingModeLabelType.Propose_Female :
                m_LabelSprite.spriteName    = "meeting_round_female";
                m_LabelSprite.height        = 144;
                m_LabelSprite.width         = 386;

                if (m_isPlayerMale == true)
                {
                    m_LabelGrowSprite_Obj.SetActive(true);
                }
                else
                {
                    m_LabelGrowSprite_Obj.SetActive(false);
                }
                break;

            case MeetingModeLabelType.CoupleMissin :
                m_LabelSprite.spriteName    = "meeting_round_couple";
                m_LabelSprite.height        = 141;
                m_LabelSprite.width         = 399;

                if (m_LabelGrowSprite_Obj.activeSelf == true)
                    m_LabelGrowSprite_Obj.SetActive(false);

                break;

            case MeetingModeLabelType.CoupleChange :
                m_LabelSprite.spriteName    = "meeting_round_change";
                m_LabelSprite.height        = 93;
                m_LabelSprite.width         = 342;

                if (m_LabelGrowSprite_Obj.activeSelf == true)
                    m_LabelGrowSprite_Obj.SetActive(false);

                break;

            case MeetingModeLabelType.VoteStart :
                m_LabelSprite.spriteName    = "meeting_round_select";
                m_LabelSprite.width         = 652;
                m_LabelSprite.height        = 115;

                if (m_LabelGrowSprite_Obj.activeSelf == true)
                    m_LabelGrowSprite_Obj.SetActive(false);
                break;

            case MeetingModeLabelType.VoteResult :
                m_LabelSprite.spriteName    = "meeting_round_result";
                m_LabelSprite.width         = 464;
                m_LabelSprite.height        = 115;

                if (m_LabelGrowSprite_Obj.activeSelf == true)
                    m_LabelGrowSprite_Obj.SetActive(false);
                break;

            case MeetingModeLabelType.Ceremony :
                m_LabelSprite.spriteName    = "meeting_result_name";
                m_LabelSprite.width         = 500;
                m_LabelSprite.height        = 108;

                if (m_LabelGrowSprite_Obj.activeSelf == true)
                    m_LabelGrowSprite_Obj.SetActive(false);
                break;
        }
    }
    /// <summary>
    /// Forwards to the heart effect spawned in Start.
    /// </summary>
    public void HideHeartEffect()
    {
        m_HeartEffect.Hide();
    }

    public void SetMissionCount(uint _mission)
    {
        m_HeartEffect.SetMissionCount(_mission);
    }
}
