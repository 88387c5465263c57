/*
 * Holds the client-side state of one waiting room: the current room option from the server, the
 * players and observers keyed by UID, and each player's character object. Awake registers the
 * component as the static instance, creates the network helpers and subscribes handlers to
 * EventHub. OnDestroy undoes those subscriptions and disposes the helpers. Local actions such as
 * team changes, option edits and random picks go out through the helpers, and server replies come
 * back through EventHub into RecvOption, ChangeSlot, DownloadMusic_Apply and the other handlers,
 * which rewrite m_RoomOption and the dictionaries. RecvOption is the central path: it decides
 * whether background music restarts, resets download flags, starts the local music download,
 * applies the mode, saves prefs and refreshes decoration and VIP slots. Many properties read
 * m_RoomOption without a null check, so they assume at least one option reply has already arrived
 * after Init.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Waitingroom_State : MonoBehaviour
{
    NetComponent_ChangeTeam m_NetChangeTeam; //  팀변경
    NetComponent_GameRoomOptionChange m_NetRoomOption;  // 방정보 변경
    NetComponent_ItemDeal m_NetItemDeal;
    NetComponent_MusicDownload m_Download;

    /// <summary>
    /// Written by ChangeMusic: set to 0 while random music plays and to the selected music ID
    /// otherwise. SendRandomInfo reads 0 as "no fixed track" and rolls a new random one.
    /// </summary>
    int m_NowMusicID;   // 랜덤체크시 중복되는 ID가 발생하지 않게 하기위해 모드 변경시 잠시갖고있음용

    private CharCtrl m_PCtrl;
    // 캐릭터 소유 플레이어
    public CharCtrl PlayerCtrl
    {
        get
        {
            // Looks up the local player's character object on first access and caches it. The
            // dictionary indexer throws KeyNotFoundException if the local UID is not yet in
            // m_UserObj.
            if (m_PCtrl == null)
            {
                m_PCtrl = m_UserObj[PlayerInfo.Inst.m_UID].GetComponent<CharCtrl>();
            }

            return m_PCtrl;
        }
    }

    // 무시플래그
    public bool m_IgnoreMusicChange = false;    // 챌린지시 무시쿼리
    public bool m_isInitMusicChange = false;

    // 로드완료여부
    public bool m_isLoad = false;   // 서버에서 방에대한 정볼르 받고 로드를 했는지 확인하는 플래그 (미팅랜덤의 스킵버튼 출력을 위해 사용
    // 시나리오 1. 로딩직후 뒤로가기버튼 누를경우 else 로
    // 시나리오 2. 로딩 완료뒤 모드변경시 Scene Load 함수로 이동


    GameRoomOption m_pRoomOption;   // 방 설정 정보

    /// <summary>
    /// Assigned in Awake and cleared in OnDestroy, so Inst is null outside the component's
    /// lifetime.
    /// </summary>
    static Waitingroom_State m_Instance;

    public bool m_isRayCast;

    public bool m_isReqDualRideInfo;

    // 씬 로딩이 끝났는지 체크하는 변수
    public bool m_isSceneLoadingComplete = false;

    bool m_isPlaySkip;
    /// <summary>
    /// Set when RecvOption takes the create-room path, so the next ordinary option reply forces
    /// ChangeMusic once and then clears it.
    /// </summary>
    bool m_isRequestPlay;

    // 대기실 설정 정보 -> 여기서 변경되어 서버에 저장됨. , 그리고 유저변경 , 음악변경
    public static Waitingroom_State Inst
    {
        get { return m_Instance; }
    }

    public Waitingroom_State(){}


    // 방설정에서 랜덤모드가 On일때 ON
    public bool m_isRandomMusic
    {
        set
        {
            // Writes are dropped until an option has been received, and reads report random music
            // (true) in that state.
            if (m_RoomOption != null)
            {
                m_RoomOption.m_isRandomMusic = value;
            }
        }
        get
        {
            if (m_RoomOption == null)
            {
                return true;
            }
            return m_RoomOption.m_isRandomMusic;
        }
    }



    /// <summary>
    /// Unlike m_isRandomMusic, both accessors dereference m_RoomOption directly and need an option
    /// to be loaded.
    /// </summary>
    public bool m_isRandomStage
    {
        set
        {
            m_RoomOption.m_isRandomStage = value;
        }
        get
        {
            return m_RoomOption.m_isRandomStage;
        }
    }      

    public List<SlotState> m_ListObserverState
    {
        get { return m_RoomOption.m_ObserverSlotState; }
    }

    public bool Entryable
    {
        get { return m_RoomOption.Entryable; }
    }

    public bool Entryable_Observer
    {
        get { return m_RoomOption.Entryable_Observer; }
    }

    public bool Entryable_Ghost
    {
        get { return m_RoomOption.Entryable_Ghost; }
    }

    public bool IsPlayerReady
    {
        get
        {
            // The master always counts as not ready here, even if its ready flag is set. Observers
            // are never ready because only the player dictionary is checked.
            if (m_UserDic.ContainsKey(PlayerInfo.Inst.m_UID))
            {
                if (m_UserDic[PlayerInfo.Inst.m_UID].m_isReady && !m_UserDic[PlayerInfo.Inst.m_UID].m_isMaster)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
    }

    public bool IsPlayerObserver
    {
        get
        {
            return m_ObserverDic.ContainsKey(PlayerInfo.Inst.m_UID);
        }
    }

    public bool IsTeamMode
    {
        get
        {
            // TEAM and TRIPLE modes count as team modes; every other team layout, such as
            // individual play, returns false.
            switch(CustomFunction.GetModeTeam(m_SelectMode))
            {
                case GAMEMODE_TEAM.TEAM:
                case GAMEMODE_TEAM.TRIPLE:
                    return true;
                default:
                    return false;
            }
        }
    }

    public GAMEMODE_TEAM GetTeamMode
    {
        get
        {
            return CustomFunction.GetModeTeam(m_SelectMode);
        }
    }

    public MusicInfo m_SelectMusic
    {
        get
        {
            // Re-resolves the stored music ID against the current mode on every read. The setter
            // keeps only value.ID, so a later mode change alters which entry the getter returns.
            return SoundManager.MusicInfoTable.GetMusicInfo(m_RoomOption.m_MusicID, m_SelectMode);
        }

        set
        {
            m_RoomOption.m_MusicID = value.ID;
        }
    }

    public GAMEMODE m_SelectMode
    {
        // Falls back to INDIVIDUAL_BUBBLE before any option has arrived. The setter has no such
        // guard.
        get { return m_RoomOption == null? GAMEMODE.INDIVIDUAL_BUBBLE : m_RoomOption.m_Mode; }
        set { m_RoomOption.m_Mode = value; }
    }

    public int m_SelectStage
    {
        get { return m_RoomOption.m_Stage; }
        set
        {
            // A value of 0, or any value while random stage is on, is replaced by a random stage.
            // For example, setting 5 with m_isRandomStage true stores a random stage, not 5.
            if (m_RoomOption.m_isRandomStage || value == 0)
            {
                m_RoomOption.m_Stage = StageLoader.Inst.GetRandomStage();
            }
            else
            {
                m_RoomOption.m_Stage = value;
            }
        }
    }

    // 대기실 꾸미기
    public uint m_SelectPremium
    {
        get { return m_RoomOption.m_WRType; }
        set { m_RoomOption.m_WRType = value; }
    }

    public MusicBPMSection m_RandomBPMSection
    {
        set
        {
            m_RoomOption.m_MusicBPMSection = value;
        }
        get
        {
            // Both random-section getters fall back to RANDOM while no option is loaded.
            return m_RoomOption != null ? m_RoomOption.m_MusicBPMSection : MusicBPMSection.RANDOM;
        }
    }

    public LevelSection m_RandomLevelSection
    {
        set
        {
            if (m_RoomOption == null) return;
            m_RoomOption.m_LevelSection = value;
        }
        get
        {
            return m_RoomOption != null ? m_RoomOption.m_LevelSection : LevelSection.RANDOM;
        }
    }

    public GameRoomOption m_RoomOption
    {
        get { return m_pRoomOption; }
        set { m_pRoomOption = value; }
    }

    /// <summary>
    /// Set by DownloadMusic: DONE when the track's asset bundle is already on the device,
    /// DOWNLOADING when a download had to start.
    /// </summary>
    public enum MusicDownloadEnum
    {
        NONE = 0,
        DOWNLOADING,
        DONE,
    }

    public MusicDownloadEnum MusicDownloading;

    SlotUI_Side m_SlotSide;

    // 소캣 인원 체크
    public int CountTeamA
    {
        get
        {
            // Team counts scan only m_UserDic, so observers are never counted. An empty room gives
            // 0.
            int _count = 0;
            foreach (UserInfo _info in m_UserDic.Values)
            {
                if (_info.m_Team == TEAM.TEAM_A)
                {
                    ++_count;
                }
            }
            return _count;
        }
    }

    public int CountTeamB
    {
        get
        {
            int _count = 0;
            foreach (UserInfo _info in m_UserDic.Values)
            {
                if (_info.m_Team == TEAM.TEAM_B)
                {
                    ++_count;
                }
            }
            return _count;
        }
    }
    public int CountTeamC
    {
        get
        {
            int _count = 0;
            foreach (UserInfo _info in m_UserDic.Values)
            {
                if (_info.m_Team == TEAM.TEAM_C)
                {
                    ++_count;
                }
            }
            return _count;
        }
    }

    // 모두 준비되었는지 확인
    public bool AllReady
    {
        get
        {
            // The master is exempt from the ready check. An empty player dictionary yields true.
            foreach (UserInfo _info in m_UserDic.Values)
            {
                if(!_info.m_isReady && !_info.m_isMaster) return false;
            }

            return true;
        }
    }

    // 유저 UID, 캐릭터 GameObject
    public Dictionary<uint, UnityEngine.GameObject> m_UserObj = new Dictionary<uint, UnityEngine.GameObject>();

    // 유저의 정보가 담겨있음
    public Dictionary<uint, UserInfo> m_UserDic = new Dictionary<uint, UserInfo>();

    // 다운로드 체크용. 모두 다운로드 완료되었는지 확인
    public bool AllDown
    {
        get
        {
            // Requires both players and observers to have finished. With nobody in either
            // dictionary the result is true.
            foreach (UserInfo _info in m_UserDic.Values)
            {
                if (!_info.m_isDownComplete)
                {
                    return false;
                }
            }

            if (m_ObserverDic.Count > 0)
            {
                foreach (UserInfo _info in m_ObserverDic.Values)
                {
                    if (!_info.m_isDownComplete)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }

    // Player의 다운로드 체크
    public bool AllDown_Player
    {
        get
        {
            foreach (UserInfo _info in m_UserDic.Values)
            {
                if (!_info.m_isDownComplete)
                {
                    return false;
                }
            }

            return true;
        }
    }

    // Observer의 다운로드 체크
    public bool AllDown_Observer
    {
        get
        {
            if (m_ObserverDic.Count > 0)
            {
                foreach (UserInfo _info in m_ObserverDic.Values)
                {
                    if (!_info.m_isDownComplete)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }

    public string GetFamName(TEAM team)
    {
        // Returns the family name of the first player found on the given team, or an empty string
        // when that team has nobody.
        string famName = string.Empty;
        foreach (UserInfo _info in m_UserDic.Values)
        {
            if (_info.m_Team == team)
            {
                famName = _info.FamName;
                break;
            }
        }

        return famName;
    }

    // 가족대항전의 대결 방에 모인 인원이 같은 가족인지 체크
    public bool CheckFamMatching()
    {
        // 0 means "no family seen yet" for a team. Every player on team A must share one family
        // UID, every player on team B another, and the two must differ; anyone on a third team
        // fails the check. For example, A(7), A(7), B(9) gives true; A(7), B(7) gives false when
        // B's UID is recorded; A(7), A(8) gives false. An empty room gives true.
        uint team_A_FamUID = 0;
        uint team_B_FamUID = 0;

        foreach (UserInfo _info in m_UserDic.Values)
        {
            if (_info.m_Team == TEAM.TEAM_A)
            {
                if (team_A_FamUID == 0)
                {
                    team_A_FamUID = _info.FamUID;

                    if (team_A_FamUID == team_B_FamUID)
                    {
                        return false;
                    }
                }
                else
                {
                    if (team_A_FamUID != _info.FamUID) return false;
                }
            }
            else if (_info.m_Team == TEAM.TEAM_B)
            {
                if (team_B_FamUID == 0)
                {
                    team_B_FamUID = _info.FamUID;

                    if (team_A_FamUID == team_B_FamUID)
                    {
                        return false;
                    }
                }
                else
                {
                    if (team_B_FamUID != _info.FamUID)return false;
                }
            }
            else
            {
                return false;
            }
        }

        return true;
    }

    public bool IsThereUseableSlot
    {
        get
        {
            // m_SlotSide is found in RecvOption, so this needs an option reply to have arrived
            // first.
            return m_SlotSide.IsThereUseableSlot();
        }
    }

    public int UserCount
    {
        get { return m_UserDic.Count; }
    }

    public int ObserverCount
    {
        get { return m_ObserverDic.Count; }
    }

    public bool IsMaster
    {
        get
        {
            // Checks the player dictionary first, then observers, so an observer can also be
            // reported as master. A UID in neither gives false.
            if (m_UserDic.ContainsKey(PlayerInfo.Inst.m_UID))
            {
                return m_UserDic[PlayerInfo.Inst.m_UID].m_isMaster;
            }
            else if (m_ObserverDic.ContainsKey(PlayerInfo.Inst.m_UID))
            {
                return m_ObserverDic[PlayerInfo.Inst.m_UID].m_isMaster;
            }

            return false;
        }
    }

    // 방에있는 유저들의 어린이 비율
    public System.Single FigureKidRatio
    {
        get
        {
            // 우선 총인원을 구하고
            int total = m_UserDic.Values.Count;
            int count = 0;

            // m3가 몇마리 인지 센다.
            foreach (UserInfo _info in m_UserDic.Values)
            {
                FIGURE fig = _info.Figure;
                if (fig == FIGURE.M3 || fig == FIGURE.F3 ||
                    fig == FIGURE.M3T || fig == FIGURE.F3T)
                {
                    count++;
                }
            }

            // 몇마리인지 센 m3의 숫자를 총인원으로 나눠서 리턴한다.
            float retValue = (float)count / total;

            return retValue;
        }
    }

    // 준비한 인원
    public int ReadyCount
    {
        get
        {
            // Counts ready non-master players, so with a master and two ready players the result
            // is 2.
            int _count = 0;
            foreach (UserInfo _info in m_UserDic.Values)
            {
                if (!_info.m_isMaster)
                {
                    if (_info.m_isReady)
                    {
                        _count++;
                    }
                }
            }
            return _count;
        }
    }


    void Awake()
    {
        m_Instance = this;

        m_Download = new NetComponent_MusicDownload();
        m_NetRoomOption = new NetComponent_GameRoomOptionChange();
        m_NetChangeTeam = new NetComponent_ChangeTeam();
        m_NetItemDeal = new NetComponent_ItemDeal();
        // The network helpers are created before the EventHub subscriptions so that handlers such
        // as RecvOption can use them as soon as events fire.
        m_NetItemDeal.SetGlobalReciver(true);

        // 서버에서 넘어오는건 WaitingRoomController 에서 처리
        EventHub.Inst.OnGameStart += GameStart;
        EventHub.Inst.OnChangeGameRoomOption += RecvOption;
        EventHub.Inst.OnItemDeal += ItemDeal;
        EventHub.Inst.OnDownloadAsset += DownloadAsset;
        EventHub.Inst.OnDownloadMusic_Apply += DownloadMusic_Apply;
        EventHub.Inst.OnChangeSlot += ChangeSlot;

        // Only keys that already exist are reset to 0; keys that are absent stay absent.
        // SavePrefab writes them again once an option is received.
        if (PlayerPrefs.HasKey("MusicID"))
        {
            PlayerPrefs.SetInt("MusicID", 0);
        }

        if (PlayerPrefs.HasKey("MusicID_Bubble"))
        {
            PlayerPrefs.SetInt("MusicID_Bubble", 0);
        }

        EventHub.Inst.OnChangeTitle += ChangeTitle;
    }

    public void Init()
    {
        // Only sends the request; the room is actually applied when the server's reply reaches
        // RecvOption through EventHub.
        LoadRoomOption();
    }
    void OnDestroy()
    {
        // Background music stops looping when the room is torn down, unless the current scene is
        // the shop.
        if (SceneManager.Inst != null)
        {
            if (SceneManager.NowScene != SCENE.SHOP)
            {
                SoundManager.Inst.SetLoop(false);
            }
        }

        // Each handler subscribed in Awake is removed here, so the static EventHub does not keep
        // calling a destroyed component.
        EventHub.Inst.OnGameStart -= GameStart;
        EventHub.Inst.OnChangeGameRoomOption -= RecvOption;
        EventHub.Inst.OnItemDeal -= ItemDeal;
        EventHub.Inst.OnDownloadAsset -= DownloadAsset;
        EventHub.Inst.OnDownloadMusic_Apply -= DownloadMusic_Apply;
        EventHub.Inst.OnChangeSlot -= ChangeSlot;

        m_NetRoomOption.Dispose();
        m_NetChangeTeam.Dispose();
        m_NetItemDeal.Dispose();
        m_Download.Dispose();

        EventHub.Inst.OnChangeTitle -= ChangeTitle;
        m_Instance = null;
    }

    public bool InWaitingRoom(uint _uid)
    {
        if (m_UserDic.ContainsKey(_uid))
        {
            return true;
        }
        else if (m_ObserverDic.ContainsKey(_uid))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Unlike InWaitingRoom, observers are not counted as being in the room here.
    /// </summary>
    public bool InWaitingRoom_Player(uint _uid)
    {
        if (m_UserDic.ContainsKey(_uid))
        {
            return true;
        }

        return false;
    }

    // uid 받아오기. 초대된 유저가 본인인지 타인인지 판단하기위해 제작.
    public uint GetUID(string _name)
    {
        // Returns the UID of the first player whose nickname matches, or 0 when no player matches.
        // Observers are not searched.
        uint _uid = 0;

        foreach (KeyValuePair<uint, UserInfo> _info in m_UserDic)
        {
            if (_info.Value.NickName == _name)
            {
                _uid = _info.Key;
                return _uid;
            }
        }

        return _uid;
    }

    // 유저를 선택했을시 해당하는 유저의 위치를 반환한다.
    public Vector3 GetCharPos(uint _uid)
    {
        // A missing UID yields Vector3.zero, which cannot be told apart from a character standing
        // at the world origin.
        if (m_UserObj.ContainsKey(_uid))
        {
            return m_UserObj[_uid].transform.position;
        }

        DEBUG.Log("해당하는 유저의 UID가 없습니다.(GetCharPos)");
        return Vector3.zero;
    }

    // 유저를 선택했을시 해당하는 유저의 정보를 반환한다.
    public UserInfo GetUserInfo(uint _uid)
    {
        if (m_UserDic.ContainsKey(_uid))
        {
            return m_UserDic[_uid];
        }

        DEBUG.Log("해당하는 유저의 UID가 없습니다.(GetUserInfo)");
        return null;
    }

    // 유저 킥
    public void KickUser(uint uid)
    {
		// Unknown UIDs are ignored. Only players whose MeetingGender is 0 are kicked, and the kick
		// goes through the slot UI by slot number, not by UID.
		if (m_UserDic.ContainsKey (uid)) {
			// 소개팅일때 킥이 안되게.
			if (m_UserDic [uid].MeetingGender == 0) {
				// 슬롯 번호를 받아서 킥해주자.
				m_SlotSide.KickUser (m_UserDic[uid].m_SlotNum);
			}
		}
    }

    public string GetAnonymousNickName(string userName)
    {
        // Matches on the original nickname and returns the meeting or rotation-room alias
        // depending on which room type the local player is in. The result is an empty string when
        // no player matches or when the room is neither type.
        string anonymousName = string.Empty;
        foreach (KeyValuePair<uint, UserInfo> _info in m_UserDic)
        {
            if (_info.Value.OriginalNickName == userName )
            {
                if(PlayerInfo.Inst.InMeetingRoom)
                {
                    anonymousName = _info.Value.MeetingNickName;
                }
                else if(PlayerInfo.Inst.InRotationRoom)
                {
                    anonymousName = _info.Value.RotationRoomNickName;
                }
                break;
            }
        }

        return anonymousName;
    }

    /// <summary>
    /// Returns 0 when the name matches no player, which is the same value KickUser treats as
    /// kickable.
    /// </summary>
    public int GetMeetingGender(string userName)
    {
        foreach (KeyValuePair<uint, UserInfo> _info in m_UserDic)
        {
            if (_info.Value.OriginalNickName == userName)
            {
                return _info.Value.MeetingGender;
            }
        }
        return 0;
    }

    public UserInfo GetObserverInfo(uint _uid)
    {
        if (m_ObserverDic.ContainsKey(_uid))
        {
            return m_ObserverDic[_uid];
        }

        DEBUG.Log("해당하는 유저의 UID가 없습니다.(GetUserInfo)");
        return null;
    }

    public bool IsObserverPlayer(uint _uid)
    {
        if (m_ObserverDic.ContainsKey(_uid))
        {
            return true;
        }

        return false;
    }

    // 참관한 유저의 딕셔너리정보 반환
    public Dictionary<uint, UserInfo> GetObserverInfo()
    {
        // Returns the live field itself, so callers that modify the result change the room's
        // observer list.
        return m_ObserverDic;
    }

    public System.Collections.Generic.Dictionary<uint, UserInfo> m_ObserverDic = new System.Collections.Generic.Dictionary<uint, UserInfo>();

    public bool m_isFirstLoadPlayer = true;

    public void ChangeTeam(TEAM _team)
    {
        // Sends a request only when the local player is a seated player and the team actually
        // differs. Local state changes later, when the server's notification reaches
        // NotifyChangeTeam.
        if (m_UserDic.ContainsKey(PlayerInfo.Inst.m_UID))
        {
            if (m_UserDic[PlayerInfo.Inst.m_UID].m_Team == _team)
            {
                return;
            }

            m_NetChangeTeam.ChangeTeam(_team);
        }
    }

    public void NotifyChangeTeam(TEAM _team, uint _uid)
    {
        // The local player's team in PlayerInfo is updated even if its UID is missing from
        // m_UserDic. The EventHub notice identifies the player by slot number.
        if (_uid == PlayerInfo.Inst.m_UID)
        {
            PlayerInfo.Inst.NowTeam = _team;
        }

        if (m_UserDic.ContainsKey(_uid))
        {
            m_UserDic[_uid].m_Team = _team;

            DEBUG.Log(string.Format("{0} : {1}", m_UserDic[_uid].NickName, _team));

            EventHub.ChangeTeam(_team, m_UserDic[_uid].m_SlotNum);
        }
        else
        {
            DEBUG.Log("존재하지 않은 유저 UID : " + _uid);
        }
        // Only the master refreshes its controls, because team counts can affect what the master
        // is allowed to start.
        if (IsMaster)
        {
            EventHub.RefreshMaster();
        }
    }


    

    public void SendRandomInfo()
    {
        // Music is rolled when no fixed track is remembered or random music is on. The stage is
        // rolled when random stage is on or none is set. The option is sent only if at least one
        // of the two changed, so a fixed track with a fixed stage sends nothing.
        m_IgnoreMusicChange = true;

        bool send = false;
        if (m_NowMusicID == 0 || m_isRandomMusic)
        {
            m_SelectMusic = CustomFunction.RandomMusic(m_SelectMode, m_RandomBPMSection, m_RandomLevelSection);

            send = true;
        }

        if (m_isRandomStage || m_SelectStage == 0)
        {
            m_SelectStage = StageLoader.Inst.GetRandomStage();

            send = true;
        }

        if (send)
        {
            m_NetRoomOption.ChangeOption(m_RoomOption);
        }
    }

    public void SendRoomInfo()
    {
        // A password that is empty or whitespace only turns secrecy off before sending; for
        // example "  " trims to "" and m_isSecret becomes false.
        if (m_RoomOption.m_Password.Trim() == string.Empty)
        {
            m_RoomOption.m_isSecret = false;
        }
        m_NetRoomOption.ChangeOption(m_RoomOption);
    }

    public void ChangeTalkRoom()
    {
        // Switching to the talk room also drops the password and secrecy, then sends the whole
        // option object.
        m_RoomOption.m_Mode = GAMEMODE.TALKROOM;
        m_RoomOption.m_Password = string.Empty;
        m_RoomOption.m_isSecret = false;
        m_NetRoomOption.ChangeOption(m_RoomOption);
    }

    public void RankingChallenge()
    {
        // The Unity object is compared with false through its implicit bool conversion, so this
        // branch runs only when a Ranking_SelectMusic exists in the scene.
        if (FindObjectOfType<Ranking_SelectMusic>() != false)
        {
            // Clearing CreateRoom makes the next RecvOption take the ordinary path instead of
            // adopting the reply wholesale.
            PlayerPrefs.SetInt("CreateRoom", 0);

            PlayData _data = FindObjectOfType<Ranking_SelectMusic>().PlayData;

            // Takes mode and music from the ranking play data and turns random music off, while
            // keeping the room's current stage and section settings.
            ChangeRoomOption(_data.Mode, m_SelectStage, m_isRandomStage,
                             _data.MusicID, false, m_RandomLevelSection, m_RandomBPMSection, 0);
        }

        // The RankingChallenge key is removed whether or not a ranking selector was found.
        PlayerPrefs.DeleteKey("RankingChallenge");
    }

    public void LoadRoomOption()
    {
        m_NetRoomOption.ReqRoomOption();
    }

    // 서버에서 설정한 정보를 받아와서 방에 적용
    void RecvOption(GameRoomOption _option)
    {
        DEBUG.Log("RecvOption 음악 ID : " + _option.m_MusicID);
        List<SlotState> list_slotState = _option.m_SlotState;

        if (m_SlotSide == null)
        {
            // The slot UI is looked up once, on the first option reply, and reused afterwards.
            m_SlotSide = FindObjectOfType<SlotUI_Side>();
        }

        m_SlotSide.SetSlotState(list_slotState.ToArray());

        // 방만들때는 무조건 여기서 데이터를 추가.
        if (PlayerPrefs.GetInt("CreateRoom") == 1)
        {
            m_RoomOption = _option;
            m_RoomOption.LoadOption();

            m_isLoad = true;
            m_isRequestPlay = true;

            ChangeMode(m_RoomOption.m_Mode);

            return;
        }

        bool changeMusic = false;
        // On the quiz server all music decisions and download handling are skipped; changeMusic
        // stays false.
        if (Server.Inst.currentServer != ServerType.Quiz)
		{
            // A zero music ID, or one missing from the list for the mode, is replaced by a random
            // track from the full BPM and level ranges, and playback always restarts.
            if (_option.m_MusicID == 0 || !SoundManager.MusicInfoTable.CheckMusicList(_option.m_MusicID, _option.m_Mode))
            {
                _option.m_MusicID = CustomFunction.RandomMusic(_option.m_Mode,
                    MusicBPMSection.RANDOM,
                    LevelSection.RANDOM).ID;

                changeMusic = true;
            }
            else if (m_RoomOption != null)
            {
                // For a fixed track, playback restarts if the room was previously random or the ID
                // or mode differ. For random music, it restarts if the room was previously fixed
                // or the mode, BPM section or level section differ. For example, two random
                // replies with identical mode and sections keep the current random BGM playing.
                if (_option.m_isRandomMusic == false)
                {
                    if (m_RoomOption.m_isRandomMusic == true ||
                       _option.m_MusicID != m_RoomOption.m_MusicID ||
                       _option.m_Mode != m_RoomOption.m_Mode)
                    {
                        changeMusic = true;
                    }
                }
                else
                {
                    if (m_RoomOption.m_isRandomMusic == false ||
                       m_RoomOption.m_Mode != _option.m_Mode ||
                       m_RoomOption.m_MusicBPMSection != _option.m_MusicBPMSection ||
                       m_RoomOption.m_LevelSection != _option.m_LevelSection)
                    {
                        changeMusic = true;
                    }
                }
            }
            else
            {
                // The first ordinary reply, when no option is held yet, always starts music.
                changeMusic = true;
            }

            // Every download flag is reset to complete. Individual users are marked as not done
            // again only when DownloadMusic_Apply reports that they started a download.
            foreach (UserInfo _info in m_UserDic.Values)
            {
                _info.m_isDownComplete = true;
            }

            foreach (UserInfo _info in m_ObserverDic.Values)
            {
                _info.m_isDownComplete = true;
            }

            if (IsMaster)
            {
                EventHub.RefreshMaster();
            }

            // The local download is started for the new option's track before m_RoomOption is
            // replaced.
            DownloadMusic(SoundManager.MusicInfoTable.GetMusicInfo(_option.m_MusicID, _option.m_Mode),
                _option.m_isRandomMusic);


            // m_isPlaySkip takes priority: it suppresses the restart and also discards any pending
            // play request. Otherwise a pending request from room creation forces one restart.
            if (m_isPlaySkip == true)
            {
                changeMusic = false;
                m_isPlaySkip = false;
                m_isRequestPlay = false;
            }
            else if (m_isRequestPlay == true)
            {
                changeMusic = true;
                m_isRequestPlay = false;
            }
        }

        m_isLoad = true;

        // The mode comparison must run before m_RoomOption is overwritten below; afterwards both
        // sides would be equal and ChangeMode would never fire.
        if (m_RoomOption == null || m_RoomOption.m_Mode != _option.m_Mode)
        {
            ChangeMode(_option.m_Mode);
        }

        // From here on the property getters read the new option. ChangeMusic must run after this
        // line, since it reads m_SelectMode, m_SelectMusic and the random sections.
        m_RoomOption = _option;

        if (changeMusic)
        {
            ChangeMusic();
        }

        EventHub.UpdateGameRoomOption();

        DEBUG.Log("음악 타이틀 : " + m_SelectMusic.Title);
        DEBUG.Log("선택 스테이지 : " + m_SelectStage);

        SavePrefab();

        // Only the master stores the option locally.
        if (IsMaster)
        {
            m_RoomOption.SaveOption();
        }

        EventHub.RoomSecret(m_RoomOption.m_isSecret);

        StageLoader.Inst.LoadWaitingroom(m_RoomOption.m_WRType);
        // Slots are cleared only when the decoration item differs from the background currently
        // recorded.
        if (Singleton<WaitingRoomState>.Inst.WaitingRoomBGItemID != m_RoomOption.m_WRType)
        {
            Singleton<WaitingRoomState>.Inst.ClearSlot();
        }
        Singleton<WaitingRoomState>.Inst.VIPSlot = _option.m_VIPSlotState;
        // Any MyVIPSlot value other than -1 locks the on-screen joystick, and -1 unlocks it. Each
        // UI object is touched only if it exists.
        if (Singleton<WaitingRoomState>.Inst.MyVIPSlot != -1)
        {
            if(UIRestore.inst != null)
                UIRestore.inst.LockJoystick(true);

            if(Joystick.inst != null)
                Joystick.inst.Lock = true;
        }
        else
        {
            if (UIRestore.inst != null)
                UIRestore.inst.LockJoystick(false);

            if (Joystick.inst != null)
                Joystick.inst.Lock = false;
        }
        Singleton<WaitingRoomState>.Inst.SetCurrentWaitringRoomBG(m_RoomOption.m_WRType);

        // VIP slot placement runs only for a non-zero decoration type, and as a coroutine so it
        // can wait for scene loading.
        if (m_RoomOption.m_WRType != 0)
        {
            StartCoroutine(WaitingSetVIPSlot());
        }
    }

    /// <summary>
    /// Empty completion callback, passed only for the VIP slot that matches MyVIPSlot; every other
    /// slot gets null.
    /// </summary>
    void SetSlotComplet()
    {
    }

    IEnumerator WaitingSetVIPSlot()
    {
        // Checks once per frame and continues only after the scene manager reports that loading
        // has finished, before it looks up UserInfo_Room.
        while (SceneManager.Inst.Loading)
        {
            yield return null;
        }

        UserInfo_Room roominfo = FindObjectOfType<UserInfo_Room>();
        // Each array index is cast to byte as the slot position. The callback is attached only
        // where the stored value equals MyVIPSlot.
        for (int i = 0; i < Singleton<WaitingRoomState>.Inst.VIPSlot.Length; i++)
        {
            if (Singleton<WaitingRoomState>.Inst.VIPSlot[i] == Singleton<WaitingRoomState>.Inst.MyVIPSlot)
            {
                roominfo.SetVIPSlot(Singleton<WaitingRoomState>.Inst.VIPSlot[i], (byte)i, SetSlotComplet);
            }
            else
            {
                roominfo.SetVIPSlot(Singleton<WaitingRoomState>.Inst.VIPSlot[i], (byte)i, null);
            }
        }

        Singleton<WaitingRoomState>.Inst.NeedEmotionAnimationReset = false;
    }

    // 캐릭터 정보를 변경시 호출되는 함수
    public void ChangeUserInfo(SlotState _state, int _slot, ENTER_TYPE _type)
    {
        // Writes into the slot-state array for the given entry type; types other than the three
        // listed are ignored.
        switch (_type) 
        {
            case ENTER_TYPE.PLAYER:
                m_RoomOption.m_SlotState[_slot] = _state;
                break;

            case ENTER_TYPE.OBSERVER:
                m_RoomOption.m_ObserverSlotState[_slot] = _state;
                break;

            case ENTER_TYPE.HIDE:
                m_RoomOption.m_GhostSlotState[_slot] = _state;
                break;
        }
    }

    // 방설정 변경
    public void ChangeRoomOption(GAMEMODE _mode,
                                 int _stage,
                                 bool _isRandomStage,
                                 int _music,
                                 bool _isRandomMusic,
                                 LevelSection _levelSection,
                                 MusicBPMSection _BpmSection,
                                 uint _premium)
    {
        // A music ID of 0 becomes a random track from the given sections, and a random stage is
        // rolled locally. The concrete values are sent together with the current option.
        if (_music == 0)
        {
            _music = CustomFunction.RandomMusic(_mode, _BpmSection, _levelSection).ID;
        }

        if (_isRandomStage)
        {
            _stage = StageLoader.Inst.GetRandomStage();
        }
        
        m_NetRoomOption.ChangeOption(m_RoomOption, _mode, _stage, _isRandomStage, _music, _isRandomMusic, _levelSection, _BpmSection, _premium);
    }

    public void ChangeRoomOption_DefaultWaitingRoom()
    {
        // Resends every current setting unchanged except the decoration type, which is forced to
        // 0.
        m_NetRoomOption.ChangeOption(m_RoomOption, m_RoomOption.m_Mode, m_RoomOption.m_Stage, m_RoomOption.m_isRandomStage, m_RoomOption.m_MusicID, m_RoomOption.m_isRandomMusic, m_RoomOption.m_LevelSection, m_RoomOption.m_MusicBPMSection, 0);
    }

    public void ChangeRoomOption(string _name, string _password)
    {
        m_NetRoomOption.ChangeOption(m_RoomOption, _name, _password);
    }


    // 모드에 따른 배경이미지, 채널인원 텍스트
    void ChangeMode(GAMEMODE _mode)
    {
        // Only broadcasts the team layout for the mode; listeners update backgrounds and counts
        // from it.
        EventHub.SelectTeamMode(CustomFunction.GetModeTeam(_mode));
    }


    void DownloadMusic(MusicInfo _musicInfo, bool _isRandom)
    {
        // A bundle already on the device ends the download state at once. Otherwise its ABInfo is
        // remembered so DownloadAsset can recognise the matching completion.
        if (MyAssetBundleManager.Inst.CheckDownloaded(_musicInfo.ABInfo))
        {
            MusicDownloading = MusicDownloadEnum.DONE;
            m_Download.Download_End();
            m_NowDownMusic = null;

            DEBUG.Log("다운로드가 완료된 파일입니다.");
        }
        else
        {
            MusicDownloading = MusicDownloadEnum.DOWNLOADING;
            m_Download.Download_Start();
            m_NowDownMusic = _musicInfo.ABInfo;

            DEBUG.Log(string.Format("다운로드 시작하는 음악명 : {0}", _musicInfo.Title));

            // Random tracks are also loaded into an audio clip without playing.
            if (_isRandom)
            {
                DEBUG.Log(string.Format("랜덤 음악 : {0}", _musicInfo.Title));
                AssetBundleLoader.Inst.LoadAudioClip_NoPlay(_musicInfo, _musicInfo.Title);
            }
        }
    }

    void ChangeMusic()
    {
        if (Server.Inst.currentServer == ServerType.Quiz)
        {
            return;
        }

        // In random mode the remembered ID is cleared so SendRandomInfo will roll again. If none
        // of the candidates in the chosen BPM and level sections is downloaded, the pick widens to
        // the full RANDOM/RANDOM range.
        if (m_isRandomMusic)
        {
            m_NowMusicID = 0;
            MusicInfo[] _randomInfo = SoundManager.MusicInfoTable.GetRandomInfo(m_SelectMode, 
                m_RandomBPMSection, m_RandomLevelSection);

            bool canPlaySameMusic = false;

            for (int i = 0; i < _randomInfo.Length; i++)
            {
                if (MyAssetBundleManager.Inst.CheckDownloaded(_randomInfo[i].ABInfo))
                {
                    canPlaySameMusic = true;
                    break;
                }
            }

            if (canPlaySameMusic)
            {
                SoundManager.Inst.PlayBGM(
                    SoundManager.MusicInfoTable.GetRandomInfo(m_SelectMode,
                    m_RandomBPMSection, m_RandomLevelSection));
            }
            else
            {
                SoundManager.Inst.PlayBGM(
                    SoundManager.MusicInfoTable.GetRandomInfo(m_SelectMode,
                    MusicBPMSection.RANDOM, LevelSection.RANDOM));
            }


            // Random BGM does not loop, while a fixed track loops.
            SoundManager.Inst.SetLoop(false);
        }
        else
        {
            m_NowMusicID = m_SelectMusic.ID;
            SoundManager.Inst.PlayBGM(m_SelectMusic);
            SoundManager.Inst.SetLoop(true);
        }
    }


    void DownloadMusic_Apply(uint _uid, bool _isStart)
    {
        if (m_UserDic.ContainsKey(_uid))
        {
            // _isStart true marks the user as still downloading, and false marks the user as done.
            // UIDs in neither dictionary only trigger the general update at the end.
            m_UserDic[_uid].m_isDownComplete = !_isStart;

            if (IsMaster)
            {
                EventHub.RefreshMaster();
            }
        }
        else if (m_ObserverDic.ContainsKey(_uid))
        {
            m_ObserverDic[_uid].m_isDownComplete = !_isStart;
            // Observer changes also broadcast whether every observer has finished.
            EventHub.Observer_Down(AllDown_Observer);

            if (IsMaster)
            {
                EventHub.RefreshMaster();
            }
        }

        EventHub.DownLoadMusicUpdate();
    }

    ABInfo m_NowDownMusic = null;
    void DownloadAsset(ABInfo _info)
    {
        // Only the asset whose name matches the pending music download ends it; any other asset
        // completion is ignored.
        if (m_NowDownMusic != null)
        {
            if (m_NowDownMusic.AssetName == _info.AssetName)
            {
                m_NowDownMusic = null;
                DEBUG.Log("에셋 다운로드 완료");
                m_Download.Download_End();
            }
        }
    }
    
    void GameStart()
    {
        // SingleGame is 1 only when exactly one player is seated and the local player is not an
        // observer; any other combination writes 0.
        if (UserCount == 1 && PlayerInfo.Inst.IsObserver == false)
        {
            PlayerPrefs.SetInt("SingleGame", 1);
        }
        else
        {
            PlayerPrefs.SetInt("SingleGame", 0);
        }

        SceneManager.Inst.IsEndIngame = false;

        // A new starter component is added to this object on each game start and driven with the
        // current mode.
        IngameStarter_WaitingRoom _WRGameStarter = gameObject.AddComponent<IngameStarter_WaitingRoom>();

        _WRGameStarter.GameStart(m_SelectMode);
    }

    // 선택한 맵정보 프리팹에 저장
    void SavePrefab()
    {
        Helper.CurrentGameMode = m_RoomOption.m_Mode;
        PlayerPrefs.SetInt("GameMode", (int)m_RoomOption.m_Mode);

        // The music ID is stored under the classic or bubble key depending on the mode type. Other
        // mode types store no music ID, but the stage is always written.
        switch (CustomFunction.GetModeType(m_SelectMode))
        {
            case GAMEMODE_TYPE.CLASSIC:

                PlayerPrefs.SetInt("MusicID", m_RoomOption.m_MusicID);

                break;
            case GAMEMODE_TYPE.BUBBLE:

                PlayerPrefs.SetInt("MusicID_Bubble", m_RoomOption.m_MusicID);

                break;
        }

        PlayerPrefs.SetInt("StageID", m_RoomOption.m_Stage);
    }




    void ItemDeal(TradeInfo _info)
    {
        // 거래요청
        if (UIManager.Inst.Loaded(UITYPE.TRADE_BUY_WINDOW))
        {
            m_NetItemDeal.Request_TradeReply(_info, 3);
        }
        else
        {
            MailAlert.Inst.AddTradeAlert(_info);
        }
    }

    void ChangeTitle(uint uid, int title1, int title2, int title3)
    {
        // Titles are updated only for seated players; observers and unknown UIDs are ignored.
        if (m_UserDic.ContainsKey(uid))
        {
            m_UserDic[uid].TitleID1 = title1;
            m_UserDic[uid].TitleID2 = title2;
            m_UserDic[uid].TitleID3 = title3;
        }
    }

    void ChangeSlot(int type, int slotNumber, ENTER_TYPE _enterType)
    {
        // Nothing happens before the first option arrives. A type of 1 closes the slot, 2 opens
        // it, and any other value leaves it unchanged.
        if (m_RoomOption == null) return;

        switch (_enterType)
        {
            case ENTER_TYPE.PLAYER:
                if (type == 1)
                {
                    m_RoomOption.m_SlotState[slotNumber] = SlotState.Close;
                }
                else if (type == 2)
                {
                    m_RoomOption.m_SlotState[slotNumber] = SlotState.Open;
                }
                break;
            case ENTER_TYPE.OBSERVER:
                if (type == 1)
                {
                    m_RoomOption.m_ObserverSlotState[slotNumber] = SlotState.Close;
                }
                else if (type == 2)
                {
                    m_RoomOption.m_ObserverSlotState[slotNumber] = SlotState.Open;
                }
                break;
            case ENTER_TYPE.HIDE:
                if (type == 1)
                {
                    m_RoomOption.m_GhostSlotState[slotNumber] = SlotState.Close;
                }
                else if (type == 2)
                {
                    m_RoomOption.m_GhostSlotState[slotNumber] = SlotState.Open;
                }
                break;
        }
    }

    public void ReqRoomOption()
    {
        m_NetRoomOption.ReqRoomOption();
    }

    

    public void Talkroom()
    {
        // Classic modes keep their current track when switching to the talk room. Other mode types
        // get a random track from the INDIVIDUAL_CLASSIC pool with random music forced on. The
        // decoration type is kept, unlike in ChangeRoomOption_DefaultWaitingRoom.
        if (CustomFunction.GetModeType(m_RoomOption.m_Mode) == GAMEMODE_TYPE.CLASSIC)
        {
            m_NetRoomOption.ChangeOption(m_RoomOption, GAMEMODE.TALKROOM, m_RoomOption.m_Stage, m_RoomOption.m_isRandomStage,
                    m_RoomOption.m_MusicID, m_RoomOption.m_isRandomMusic, m_RoomOption.m_LevelSection,
                    m_RoomOption.m_MusicBPMSection, m_RoomOption.m_WRType);
        }
        else
        {
            int _index = CustomFunction.RandomMusic(GAMEMODE.INDIVIDUAL_CLASSIC, 
                m_RoomOption.m_MusicBPMSection, m_RoomOption.m_LevelSection).ID;

            m_NetRoomOption.ChangeOption(m_RoomOption, GAMEMODE.TALKROOM, m_RoomOption.m_Stage, 
                m_RoomOption.m_isRandomStage, _index, true, m_RoomOption.m_LevelSection,
                m_RoomOption.m_MusicBPMSection, m_RoomOption.m_WRType);
        }
    }
}
