using UnityEngine;

//방을 만들때 클라이언트(마스터 클라이언트)에게 전송한 옵션값들
//RoomInfo class에 상속되어 있으며, Room 옵션과 게임 옵션을 분리해서 사용
public class GameRoomOption : RoomInfo
{   
    /// <summary>
    /// Option values the room creator sends; room fields come from RoomInfo and game fields are
    /// kept here.
    /// </summary>
    public string   m_Password   = string.Empty; //방의 비밀번호
    public int      m_Stage         = 1;        //게임이 플레이될 스테이지의 ID
    public MusicOption m_RandomMusic   = MusicOption.Normal;

    //LevelSection 과 BpmSection의 경우는 다음의 주석을 참조 할것

    #region >>> LevelSection <<<
    //다음의 것은 Level Section 을 설정할 때의 상수 값(LEVEL1/LEVEL2/....)
    //옵션을 지정할 때, 해당 OptionBox에서 LevelSection.Rondom 을 선택하면 MusicInfoTable -> SelectTable 에서 찾는 곡이 없을 것이다.
    //해당 OptionBox에서 LevelSection.LEVEL3를 선택한 경우 MusicInfoTable SelectTable 에서 Level3에 해당하는 곡을 찾을 것이다.
	private const LevelSection defLevelSection = LevelSection.RANDOM;	//기본값
    public LevelSection m_LevelSection;
	#endregion

	#region >>> BpmSection <<<
	//다음의 것은 Bpm Section 을 설정할 때의 상수 값(BPM_84~104/BPM_u194/....)
    //옵션을 지정할 때, 해당 OptionBox에서 MusicBPMSection.Rondom 을 선택하면 MusicInfoTable -> SelectTable 에서 찾는 곡이 없을 것이다.
    //해당 OptionBox에서 MusicBPMSection.BPM_84_104를 선택한 경우 MusicInfoTable SelectTable 에서 Bpm이 84~104 에 해당하는 곡을 찾을 것이다.
    public bool m_isRandomMusic
    {
        get { return m_pisRandomMusic;  }
        set { m_pisRandomMusic = value; }
    }
    public bool m_isRandomStage;        // Random 옵션일때 true
    public MusicBPMSection m_MusicBPMSection;
    #endregion

    //개별 아이템 사용하기
    public byte m_ItemType = 0;				//아이템 타입(1:사물함 2:인벤토리)
    public uint m_ItemNumber = 0;           //아이템 인벤토리 번호
    public byte m_ItemUseType = 0;			//아이템 사용 범주(1.대기실 2.로비 3.방장이 있는 상태에서 게임시작 4. 방장이 없는 상태에서 게임시작)

    private bool m_pisRandomMusic        = false;
    /// <summary>
    /// Music IDs are kept per mode family so switching between classic and bubble keeps each mode's
    /// last choice; m_MusicID picks the one for the current m_Mode.
    /// </summary>
    private int m_MusicID_Classic = 0;	// 모드 클래식인 경우 음악 설정값
    private int m_MusicID_Bubble = 0;		// 모드 버블인 경우 음악 설정값

    public int m_MusicID
    {
        get
        {
            switch (CustomFunction.GetModeType(m_Mode))
            {
                case GAMEMODE_TYPE.BUBBLE:  return m_MusicID_Bubble;
                case GAMEMODE_TYPE.CLASSIC: return m_MusicID_Classic;
            }
            DEBUG.Log("옵션에서 뮤직 아이디를 받아오는데 실패하였습니다(모드 오류)");
            // -1 is returned when m_Mode is neither bubble nor classic, and the setter then stores
            // nothing.
            return -1;
        }
        set
        {
            switch (CustomFunction.GetModeType(m_Mode))
            {
                case GAMEMODE_TYPE.BUBBLE: m_MusicID_Bubble = value; break;
                case GAMEMODE_TYPE.CLASSIC: m_MusicID_Classic = value; break;
                default: DEBUG.Log("옵션에 뮤직 아이디를 입력하는데 실패하였습니다(모드 오류)"); break;
            }
        }
    }
    /// 정석적인 방식으로 PlayerPrefs에 GameRoomOption 정보를 넣어주는 작업을 합니다.
    public void SaveOption()
    {
        // Anonymous players, punching rooms and ranking match rooms never overwrite the saved
        // preferences.
        if (PlayerInfo.Inst.IsAnonymousMode || m_Mode == GAMEMODE.ROOM_PUNCHING || PlayerInfo.Inst.InRankingMatchRoom)
            return;

		PlayerPrefsManager.SetSettingGameMode(m_Mode);
		PlayerPrefsManager.SetSettingStage(m_Stage);
		if( m_isRandomStage )
			PlayerPrefsManager.SetSettingRandomStage( 1 );		//정수형을 0 또는 1로
		else
			PlayerPrefsManager.SetSettingRandomStage( 0 );		//정수형을 0 또는 1로

        /// 퀴즈일 경우에 레벨선택 부분에서는 노출되지 않아서 PlayerPrefs에 저장하는 과정을 거치지 않도록 했습니다.
        if (Server.Inst.currentServer != ServerType.Quiz)
        {
            if (m_isRandomMusic)
                PlayerPrefsManager.SetSettingRandomMusic(1);	//정수형을 0 또는 1로
            else
                PlayerPrefsManager.SetSettingRandomMusic(0);	//정수형을 0 또는 1로
            PlayerPrefsManager.SetSettingLevelSelection(m_LevelSection);
            PlayerPrefsManager.SetSettingMusicBPMSelection(m_MusicBPMSection);
            PlayerPrefsManager.SetSettingMusicID(m_MusicID);
        }
    }

    /// 정석적인 방식으로 PlayerPrefs에 입력된 GameRoomOption 정보를 복원합니다.
    public void LoadOption()
    {
        // Anonymous and ranking match players get a fresh random setup each time instead of saved
        // preferences.
        if (PlayerInfo.Inst.IsAnonymousMode || PlayerInfo.Inst.InRankingMatchRoom)			        //익명 유저용
        {
            RotationRoomOption();
            return;
        }

        // The game mode key decides whether any preferences were ever saved.
        if (!PlayerPrefsManager.HasKeySettingGameMode())
            InitOption();
        else
            LoadPrevOption();
    }


    #region >>> Private 함수 <<<
    void InitOption()
    {
        m_Mode = Server.Inst.currentServer == ServerType.Quiz ? GAMEMODE.QUIZ : GAMEMODE.INDIVIDUAL_CLASSIC;
        // Classic music ID is left 0, which the room option sender turns into a random pick;
        // bubble gets a concrete ID in advance.
        m_Stage = StageLoader.Inst.GetRandomStage();	    // 스테이지 랜덤
        m_isRandomMusic = true;							    // 음악 선택 랜덤
        m_isRandomStage = true;							    // 스테이지 선택 랜덤
        m_LevelSection = LevelSection.RANDOM;               // 레벨 랜덤
        m_LevelSection = LevelSection.RANDOM;               // 레벨 랜덤
        m_MusicBPMSection = MusicBPMSection.RANDOM;		    // BPM 랜덤
        m_MusicID_Classic = 0;								// 클래식 모드의 경우 클래식 모드 상태로 검색
        /// 버블 모드로 버블 모드 음악을 임의로 지정한 경우
        m_MusicID_Bubble = CustomFunction.RandomMusic( m_Mode, m_MusicBPMSection, m_LevelSection).ID;  // 어쨌든 버블모드의 뮤직도 미리 검색해놓는다.
        // Defaults are saved at once so the next load takes the saved path.
        SaveOption();
    }

    void LoadPrevOption()
    {
        m_Mode = PlayerPrefsManager.GetSettingGameMode();
        
        ///스테이지 설정값의 키가 없는 상황일 때 할당
        if (!PlayerPrefsManager.HasSettingStage())
        {
            // A missing stage key is filled with stage 1 before reading, so GetSettingStage always
            // has a value.
            PlayerPrefsManager.SetSettingStage(1);
        }
        m_Stage = PlayerPrefsManager.GetSettingStage();

        if (PlayerPrefsManager.GetSettingRandomStage() == 1)
            m_isRandomStage = true;
        else
            m_isRandomStage = false;

        if (PlayerPrefsManager.GetSettingRandomMusic() == 1)
            m_isRandomMusic = true;
        else
            m_isRandomMusic = false;

        m_LevelSection      = PlayerPrefsManager.GetSettingLevelSelection();    //레벨 설정값 (입문, 초급, 중급, 고급, 특급)
        m_MusicBPMSection   = PlayerPrefsManager.GetSettingMusicBPMSelection(); //음악 임팩트 설정값 (저속, 중속, 고속)
        switch (CustomFunction.GetModeType(m_Mode))
        {
            case GAMEMODE_TYPE.BUBBLE:
                m_MusicID_Classic = 0;
                m_MusicID_Bubble = PlayerPrefsManager.GetSettingMusicID();
                // A saved music ID no longer in the list for the mode resets every option to
                // defaults.
                if (!SoundManager.MusicInfoTable.CheckMusicList(m_MusicID_Bubble, GAMEMODE.INDIVIDUAL_BUBBLE))
                {
                    InitOption();
                    break;
                }
                break;
            case GAMEMODE_TYPE.CLASSIC:
                m_MusicID_Classic = PlayerPrefsManager.GetSettingMusicID();
                m_MusicID_Bubble = 0;
                if (!SoundManager.MusicInfoTable.CheckMusicList(m_MusicID_Classic, GAMEMODE.INDIVIDUAL_CLASSIC))
                {
                    InitOption();
                    break;
                }
                break;
            default:
                DEBUG.Log("모드확인 필요(LoadOption)");
                break;
        }
    }

    void RotationRoomOption()
    {
        m_Stage = StageLoader.Inst.GetRandomStage();                        // 스테이지 랜덤
        m_isRandomStage = true;                                             // 스테이지 선택 랜덤
        m_isRandomMusic = true;						                        // 음악 선택 랜덤
        m_LevelSection = LevelSection.RANDOM;                               // 레벨 랜덤
        m_LevelSection = LevelSection.RANDOM;                               // 레벨 랜덤
        m_MusicBPMSection = MusicBPMSection.RANDOM;                         // BPM 랜덤

        // Only the current mode family gets a random music ID; the other is cleared to 0.
        switch (CustomFunction.GetModeType(m_Mode))
        {
            case GAMEMODE_TYPE.CLASSIC:
                {
                    m_MusicID_Classic = CustomFunction.RandomMusic( m_Mode, m_MusicBPMSection, m_LevelSection).ID;
                    m_MusicID_Bubble = 0;
                }
                break;

            case GAMEMODE_TYPE.BUBBLE:
                {
                    m_MusicID_Classic = 0;
                    m_MusicID_Bubble = CustomFunction.RandomMusic(m_Mode, m_MusicBPMSection, m_LevelSection).ID;
                }
                break;
        }
    }
    #endregion
}
