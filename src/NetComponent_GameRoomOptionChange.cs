using UnityEngine;

/// <summary>
/// Sends room option changes and receives the broadcast of the room's current options; all three
/// ChangeOption overloads must write fields in the same order that RecvOption reads.
/// </summary>
public class NetComponent_GameRoomOptionChange : EventComponent_OneWay
{
    //방장 버튼, 로비에서 방 옵션을 바꾸었을 때 대기실의 옵션도 바뀌게된다
    public NetComponent_GameRoomOptionChange()
    {
        m_PacketListner.AddPacketProc(PacketType.SC_BROADCAST_GAMEROOMOPTION, RecvOption);
    }

    //인자로 값이 들어 오면 해당 스테이지로 설정
    void SetStagePacket(Packet pac, int stage, GAMEMODE mode)
    {
        switch (mode)
        {
            case GAMEMODE.ZOMBIE_CLASSIC:
            case GAMEMODE.ZOMBIE_BUBBLE:
                // Zombie modes always use the zombie stage, whatever stage was passed.
                stage = StageLoader.Inst.GetStageID(StageType.ZOMBIE);
                break;
            default:
                // Stage 0 means no choice and is replaced with a random stage before sending.
                if (stage == 0)
                    stage = StageLoader.Inst.GetRandomStage();
                break;

        }
        pac.Write(stage);	//스테이지 ID값을 보낸다
    }

    //인증값으로 0을 넣으면 해당 옵션에 맞는 노래를 적용한다.
    void SetMusicIDPacket(Packet pac, int musicID, GAMEMODE mode, MusicBPMSection bpm, LevelSection level)
    {
        // Music ID 0 is replaced with a random song matching the mode, BPM and level, so the
        // server always receives a concrete ID.
        if (musicID == 0)
            musicID = CustomFunction.RandomMusic(mode, bpm, level).ID;
        pac.Write((uint)musicID);	//뮤직 ID값을 보낸다.
    }

    //패킷은 방 정보를 수정하는데 쓰인다.
    public void ChangeOption(GameRoomOption _option)
    {
        OnComponent();
        Packet SendBuffer = new Packet();

        SendBuffer.Refresh();
        SendBuffer.Type = (int)PacketType.CS_REQ_GAMEROOMOPTION;
        SendBuffer.Write(NetworkManager.Network_Key);

        SendBuffer.Write((byte)1);                      //방을 바꾸라는 패킷 
        SendBuffer.Write(_option.m_RoomName, 60);       //방이름

        // Secret flag: 1 means a password is set, 2 means none.
        if (_option.m_isSecret)
            SendBuffer.Write((byte)1);                  //비밀번호가 '있는' 경우
        else
            SendBuffer.Write((byte)2);			        //비밀번호가 '없는' 경우

        SendBuffer.Write(_option.m_Password, 20);       //비밀번호
        SendBuffer.Write(_option.m_WRType);   //프리미엄 방인지 체크

        SendBuffer.Write((uint)_option.m_Mode);
        SetStagePacket(SendBuffer, _option.m_Stage, _option.m_Mode);
        SetMusicIDPacket(SendBuffer, _option.m_MusicID, _option.m_Mode, _option.m_MusicBPMSection, _option.m_LevelSection);

        // Random flags are written inverted against the bool: 2 means random, 1 means keep the
        // current choice; RecvOption reads them the same way.
        if (_option.m_isRandomMusic)
            SendBuffer.Write((byte)2);			        //랜덤 뮤직
        else
            SendBuffer.Write((byte)1);			        //현재 곡

        if (_option.m_isRandomStage)
            SendBuffer.Write((byte)2);		//랜덤 스테이지
        else
            SendBuffer.Write((byte)1);		//현재 스테이지

        SendBuffer.Write((byte)_option.m_RandomMusic);
        SendBuffer.Write((byte)_option.m_LevelSection);
        SendBuffer.Write((byte)_option.m_MusicBPMSection);

        // The three item fields are appended only when an item type is set; the server must tell
        // from the type whether they follow.
        if (_option.m_ItemType != 0)        // 개별 아이템 사용시 추가정보
        {
            SendBuffer.Write(_option.m_ItemType);        // 아이템 타입(1:사물함 2:인벤토리)
            SendBuffer.Write(_option.m_ItemNumber);      // 아이템 인벤/창고 번호
            SendBuffer.Write(_option.m_ItemUseType);     // 아이템 사용 범주(1.대기실 2.로비 3.방장이 있는 상태에서 게임시작 4. 방장이 없는 상태에서 게임시작)
        }

        SendBuffer.Send();
    }

    public void ChangeOption(GameRoomOption _option,string _name,string _password )
    {
        OnComponent();
        Packet SendBuffer = new Packet();

        SendBuffer.Refresh();
        SendBuffer.Type = (int)PacketType.CS_REQ_GAMEROOMOPTION;
        SendBuffer.Write(NetworkManager.Network_Key);

        SendBuffer.Write((byte)1);                      //방을 바꾸라는 패킷  
        SendBuffer.Write(_name, 60);                    //방이름

        // Password presence is taken from the string itself here, not from m_isSecret.
        if (_password == string.Empty)
            SendBuffer.Write((byte)2);                  //비밀번호가 '없는' 경우
        else
            SendBuffer.Write((byte)1);			        //비밀번호가 '있는' 경우

        SendBuffer.Write(_password, 20);                //비밀번호
        SendBuffer.Write(_option.m_WRType);   //프리미엄 방인지 체크

        SendBuffer.Write((uint)_option.m_Mode);
        SetStagePacket(SendBuffer, _option.m_Stage, _option.m_Mode);
        SetMusicIDPacket(SendBuffer, _option.m_MusicID, _option.m_Mode, _option.m_MusicBPMSection, _option.m_LevelSection);

        if (_option.m_isRandomMusic)
            SendBuffer.Write((byte)2);			        //랜덤 뮤직
        else
            SendBuffer.Write((byte)1);			        //현재 곡

        if (_option.m_isRandomStage)
            SendBuffer.Write((byte)2);		//랜덤 스테이지
        else
            SendBuffer.Write((byte)1);		//현재 스테이지

        SendBuffer.Write((byte)_option.m_RandomMusic);
        SendBuffer.Write((byte)_option.m_LevelSection);
        SendBuffer.Write((byte)_option.m_MusicBPMSection);

        if (_option.m_ItemType != 0)        // 개별 아이템 사용시 추가정보
        {
            SendBuffer.Write(_option.m_ItemType);        // 아이템 타입(1:사물함 2:인벤토리)
            SendBuffer.Write(_option.m_ItemNumber);      // 아이템 인벤/창고 번호
            SendBuffer.Write(_option.m_ItemUseType);     // 아이템 사용 범주(1.대기실 2.로비 3.방장이 있는 상태에서 게임시작 4. 방장이 없는 상태에서 게임시작)
        }

        SendBuffer.Send();
    }

    /// <summary>
    /// Overrides the option's mode, stage, music, sections and premium value with the given
    /// arguments; name, password, music option and item fields still come from _option.
    /// </summary>
    public void ChangeOption(GameRoomOption _option, GAMEMODE _mode, int _stage, bool _isRandomStage,int _music, bool _isRandomMusic, LevelSection _levelSection, MusicBPMSection _BpmSection, uint _premium)
    {
        OnComponent();
        Packet SendBuffer = new Packet();
        
        SendBuffer.Refresh();
        SendBuffer.Type = (int)PacketType.CS_REQ_GAMEROOMOPTION;
        SendBuffer.Write(NetworkManager.Network_Key);

        SendBuffer.Write((byte)1);                      //방을 바꾸라는 패킷 
        SendBuffer.Write(_option.m_RoomName, 60);       //방이름

        if (_option.m_isSecret)
            SendBuffer.Write((byte)1);                  //비밀번호가 '있는' 경우
        else
            SendBuffer.Write((byte)2);			        //비밀번호가 '없는' 경우

        SendBuffer.Write(_option.m_Password, 20);       //비밀번호
        SendBuffer.Write(_premium);   //프리미엄 방인지 체크
        SendBuffer.Write((uint)_mode);

        SetStagePacket(SendBuffer, _stage, _mode);
        SetMusicIDPacket(SendBuffer, _music, _mode, _BpmSection, _levelSection);

        if (_isRandomMusic)
            SendBuffer.Write((byte)2);			        //랜덤 뮤직
        else
            SendBuffer.Write((byte)1);			        //현재 곡

        if (_isRandomStage)
            SendBuffer.Write((byte)2);		//랜덤 스테이지
        else
            SendBuffer.Write((byte)1);		//현재 스테이지

        SendBuffer.Write((byte)_option.m_RandomMusic);
        SendBuffer.Write((byte)_levelSection);
        SendBuffer.Write((byte)_BpmSection);

        if (_option.m_ItemType != 0)        // 개별 아이템 사용시 추가정보
        {
            SendBuffer.Write(_option.m_ItemType);        // 아이템 타입(1:사물함 2:인벤토리)
            SendBuffer.Write(_option.m_ItemNumber);      // 아이템 인벤/창고 번호
            SendBuffer.Write(_option.m_ItemUseType);     // 아이템 사용 범주(1.대기실 2.로비 3.방장이 있는 상태에서 게임시작 4. 방장이 없는 상태에서 게임시작)
        }

        SendBuffer.Send();
    }

    //처음 방에 들어갈 때 방의 옵션을 불러 오는 파킷
    public void ReqRoomOption()
    {
        OnComponent();
        Packet SendBuffer = new Packet();
    
        SendBuffer.Refresh();
        SendBuffer.Type = (int)PacketType.CS_REQ_GAMEROOMOPTION;
        SendBuffer.Write(NetworkManager.Network_Key);

        // Command 2 asks for the room's current options, answered through the same broadcast
        // handled by RecvOption.
        SendBuffer.Write((byte)2);     //옵션을 불러 오는 패킷
        SendBuffer.Send();
    }


    void RecvOption(Packet _pac)
    {
        GameRoomOption roomOption = new GameRoomOption();

        roomOption.m_RoomName       = _pac.ReadAsString(60);
    
        if (_pac.ReadAsUInt08() == 1)
			roomOption.m_isSecret   = true;
		else
			roomOption.m_isSecret   = false;

        roomOption.m_Password       = _pac.ReadAsString(20);
        roomOption.m_WRType         = _pac.ReadAsUInt32();
		roomOption.m_Mode			= (GAMEMODE) _pac.ReadAsUInt32();

        // The talk room object is removed when the room mode is not a normal room.
        if (!CustomFunction.IsNormalRoom(roomOption.m_Mode))
        {
            var talkRoom = Object.FindObjectOfType<Change_TalkRoom>();
            if (talkRoom)
                Object.Destroy(talkRoom.gameObject);
        }

		roomOption.m_Stage 			= (int) _pac.ReadAsUInt32();
        // The music ID is assigned after m_Mode, since the setter stores it into the slot for the
        // current mode.
        roomOption.m_MusicID        = (int)_pac.ReadAsUInt32();

        if (_pac.ReadAsUInt08() == 1)
			roomOption.m_isRandomMusic = false;
		else
			roomOption.m_isRandomMusic = true;

        if (_pac.ReadAsUInt08() == 1)
			roomOption.m_isRandomStage = false;
		else					    	
			roomOption.m_isRandomStage = true;
		
        roomOption.m_RandomMusic 	= (MusicOption) _pac.ReadAsUInt08();
		roomOption.m_LevelSection = (LevelSection)_pac.ReadAsUInt08();
		roomOption.m_MusicBPMSection = (MusicBPMSection) _pac.ReadAsUInt08();

        // Each slot list is preceded by its count, read as a uint; the loops consume exactly that
        // many bytes so later fields stay aligned.
        int _max = (int)_pac.ReadAsUInt32();
        for (int i = 0; i < _max; i++)
		{
            roomOption.Add_SlotState = (SlotState) _pac.ReadAsUInt08();
		}

        roomOption.m_ObserverCount = (int)_pac.ReadAsUInt32();
        for (int i = 0; i < roomOption.m_ObserverCount; i++)
        {
            roomOption.Add_ObserverState = (SlotState)_pac.ReadAsUInt08();
        }

        roomOption.m_GhostCount = (int)_pac.ReadAsUInt32();
        for (int i = 0; i < roomOption.m_GhostCount; i++)
            roomOption.Add_GhostState = (SlotState)_pac.ReadAsUInt08();

        roomOption.m_VIPCount = (int)_pac.ReadAsUInt32();
        roomOption.m_VIPSlotState = new uint[roomOption.m_VIPCount];
        for (int i = 0; i < roomOption.m_VIPCount; i++)
        {
            roomOption.m_VIPSlotState[i] = _pac.ReadAsUInt32();
        }

        // The room name and password are kept on the server object for later use.
        Server.Inst.m_RoomName = roomOption.m_RoomName;
        Server.Inst.m_RoomPassword = roomOption.m_Password;

        if (roomOption.m_Mode == GAMEMODE.ROOM_PUNCHING)
        {
            // In punching rooms only the room master hears the purchase sound and refreshes cash.
            if (Waitingroom_State.Inst.IsMaster)
            {
                SoundManager.Inst.PlaySE(eSoundEffect.SE_ItemBuy_02);
                ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO, true);
            }

            GameObject obj = UIManager.Inst.UIObj(UITYPE.CHATWINDOW_WAITINGROOM);
            if (obj)
            {
                var infoBar = obj.GetComponentInChildren<GameInfoBar>();
            }
        }

		EventHub.ChangeGameRoomOption(roomOption);
    }
}
