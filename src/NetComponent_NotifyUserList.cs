/*
 * Keeps the client's room member list in step with the server. User-info notices are decoded into
 * UserInfo objects, checked, and handed to OnAddUser. Leave notices go to EventHub, and entry-type
 * changes raise OnAlterRoom and then request the user info again. AlterRoom shows a loading
 * indicator, which RecvAlterRoomResult or Dispose closes; m_AlterLoading tracks it.
 */
using UnityEngine;

public class NetComponent_NotifyUserList : EventComponent_OneWay
{
    public delegate void _OnAddUser(UserInfo _info);
    public _OnAddUser OnAddUser { get; set; }
    /// <summary>
    /// Set by AlterRoom and cleared by RecvAlterRoomResult, so Dispose closes the indicator only
    /// while a request is still pending.
    /// </summary>
    bool m_AlterLoading = false;
    /// <summary>
    /// Last UID seen with the master flag. It starts at 0, so the first master is recorded without
    /// counting as a change.
    /// </summary>
    uint masterUID;

    void AddUser(UserInfo _info)
    {
        if(OnAddUser != null) OnAddUser(_info);
    }

    public delegate void _OnAlterRoom(uint _uid, ENTER_TYPE _enterType);
    public _OnAlterRoom OnAlterRoom { get; set; }
    void AlterRoom(uint _uid, ENTER_TYPE _enterType)
    {
        if (OnAlterRoom != null) OnAlterRoom(_uid, _enterType);
    }

    public NetComponent_NotifyUserList()
    {
        // Each handler added here has a matching RemovePacketProc in Dispose, so any new handler
        // needs its removal there too.
        m_PacketListner.AddPacketProc(PacketType.SC_NOTIFY_USERINFO, RecvAddUser);
        m_PacketListner.AddPacketProc(PacketType.SC_BROADCAST_LEAVEROOM, RecvRemoveUser);
        m_PacketListner.AddPacketProc(PacketType.SC_ANS_ALTERROOM, RecvAlterRoomResult);
        m_PacketListner.AddPacketProc(PacketType.SC_NOTIFY_ALTERROOM, RecvNotifAlterRoom);
    }
    public override void Dispose()
    {
        m_PacketListner.RemovePacketProc(PacketType.SC_NOTIFY_USERINFO, RecvAddUser);
        m_PacketListner.RemovePacketProc(PacketType.SC_BROADCAST_LEAVEROOM, RecvRemoveUser);
        m_PacketListner.RemovePacketProc(PacketType.SC_ANS_ALTERROOM, RecvAlterRoomResult);
        m_PacketListner.RemovePacketProc(PacketType.SC_NOTIFY_ALTERROOM, RecvNotifAlterRoom);

        if (m_AlterLoading)
        {
            NetLoading.Inst.EndLoadingImmediately(false);
            m_AlterLoading = false;
        }
        base.Dispose();
    }
    public void Reload()
    {
        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (ushort)PacketType.CS_NOTIFY_USERINFO;
        // The request carries only the network key. RecvNotifAlterRoom calls this after every
        // entry-type change.
        pac.Write(NetworkManager.Network_Key);
        pac.Send();
    }
    public void AlterRoom(ENTER_TYPE _type)
    {
        // Loading starts and the flag is set before the type is checked.
        NetLoading.Inst.StartLoading();
        m_AlterLoading = true;

        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (ushort)PacketType.CS_REQ_ALTERROOM;
        pac.Write(NetworkManager.Network_Key);
        // Entry types go on the wire as one byte: PLAYER 1, OBSERVER 2, HIDE 3. Any other type
        // returns before sending.
        switch (_type)
        {
            case ENTER_TYPE.PLAYER:
                pac.Write((byte)1);
                break;
            case ENTER_TYPE.OBSERVER:
                pac.Write((byte)2);
                break;
            case ENTER_TYPE.HIDE:
                pac.Write((byte)3);
                break;
            default:
                return;
        }
        pac.Send();
    }

    void RecvAddUser(Packet _pac)
    {
        // Each read advances through the packet, so the reads must follow the server's field order
        // exactly; moving one shifts every later field. Strings are read at a fixed width of 60.
        UserInfo info = new UserInfo();
        info.m_UID = _pac.ReadAsUInt32();
        info.NickName = _pac.ReadAsString(60);
        info.Gender = (GENDER)_pac.ReadAsUInt08();
        info.Level = (int)_pac.ReadAsUInt32();
        info.m_isMaster = _pac.ReadAsBoolean();

        if (info.m_isMaster)
        {
            // Example: master 100 followed by master 200 reloads the room options, but only in a
            // ROOM_PUNCHING waiting room. A repeat of 100, or the first master after 0, does not.
            if(masterUID != 0 && masterUID != info.m_UID)
                if(Waitingroom_State.Inst != null)
                    if (Waitingroom_State.Inst.m_SelectMode == GAMEMODE.ROOM_PUNCHING)
                    {
                        Waitingroom_State.Inst.LoadRoomOption();
                    }

            masterUID = info.m_UID;
        }

        info.m_EnterType = (ENTER_TYPE)_pac.ReadAsUInt08();
        info.m_SlotNum = (int)_pac.ReadAsUInt32();

        if (PlayerInfo.Inst.m_UID == info.m_UID)
            PlayerInfo.Inst.SlotNumber = info.m_SlotNum;

        info.m_Team = (TEAM)_pac.ReadAsUInt08();
        // Ready is true only for byte 1.
        if (_pac.ReadAsUInt08() == 1)
            info.m_isReady = true;
        else
            info.m_isReady = false;

        // This flag is inverted: 1 means the download is not complete, and any other value means
        // it is complete.
        if (_pac.ReadAsUInt08() == (uint)1)
            info.m_isDownComplete = false;
        else
            info.m_isDownComplete = true;

        info.FamUID = _pac.ReadAsUInt32();
        info.FamName = _pac.ReadAsString(60);

        info.LadderGrade = (int)_pac.ReadAsUInt32(); // 래더 등급

        // 외형 정보
        info.Figure = ItemManager.Item.GetFigureInfo((int)_pac.ReadAsUInt32());
        info.Hair = (int)_pac.ReadAsUInt32();
        info.Face = (int)_pac.ReadAsUInt32();
        info.Tunic = (int)_pac.ReadAsUInt32();
        info.Pants = (int)_pac.ReadAsUInt32();
        info.Shoes = (int)_pac.ReadAsUInt32();
        info.Set = (int)_pac.ReadAsUInt32();

        int count, i, itemIndex;

        count = _pac.ReadAsUInt08();
        // Each index read overwrites AccesoryID, so only the last one is kept. With a count of 0
        // the field is not set.
        for (i = 0; i < count; ++i)
        {
            itemIndex = (int)_pac.ReadAsUInt32();
            info.AccesoryID = itemIndex;
        }

        // 각각 장착됐는가
        bool accOnOff_0 = _pac.ReadAsUInt08() == 1 ? true : false;

        info.TitleID1 = (int)_pac.ReadAsUInt32();
        info.TitleID2 = (int)_pac.ReadAsUInt32();
        info.TitleID3 = (int)_pac.ReadAsUInt32();
        info.SelectedTitle = (int)_pac.ReadAsUInt32();

        info.MeetingGender = _pac.ReadAsUInt08();
        // With title 0 the name is just the gender text; otherwise the title's BackStr and a space
        // come first. Meeting rooms use MeetingGender (1 male, 2 female), and rotation rooms use
        // Gender. Other values leave the name unset.
        if (info.SelectedTitle == 0)
        {
            if (PlayerInfo.Inst.InMeetingRoom)
            {
                if (info.MeetingGender == 1)
                    info.MeetingNickName = TextManager.Inst.GetText(TextEnum.Meeting_Male);
                else if (info.MeetingGender == 2) info.MeetingNickName = TextManager.Inst.GetText(TextEnum.Meeting_Female);
            }
            else if (PlayerInfo.Inst.InRotationRoom)
            {
                if (info.Gender == GENDER.MALE)
                    info.RotationRoomNickName = TextManager.Inst.GetText(TextEnum.Meeting_Male);
                else if (info.Gender == GENDER.FEMALE) info.RotationRoomNickName = TextManager.Inst.GetText(TextEnum.Meeting_Female);
            }
        }
        else
        {
            if (PlayerInfo.Inst.InMeetingRoom)
            {
                if (info.MeetingGender == 1)
                    info.MeetingNickName = TitleManager.Inst.GetTitleInfo(info.SelectedTitle).BackStr + " " + TextManager.Inst.GetText(TextEnum.Meeting_Male);
                else if (info.MeetingGender == 2) info.MeetingNickName = TitleManager.Inst.GetTitleInfo(info.SelectedTitle).BackStr + " " + TextManager.Inst.GetText(TextEnum.Meeting_Female);
            }
            else if (PlayerInfo.Inst.InRotationRoom)
            {
                if (info.Gender == GENDER.MALE)
                    info.RotationRoomNickName = TitleManager.Inst.GetTitleInfo(info.SelectedTitle).BackStr + " " + TextManager.Inst.GetText(TextEnum.Meeting_Male);
                else if (info.Gender == GENDER.FEMALE) info.RotationRoomNickName = TitleManager.Inst.GetTitleInfo(info.SelectedTitle).BackStr + " " + TextManager.Inst.GetText(TextEnum.Meeting_Female);
            }
        }

        info.IQ = (int)_pac.ReadAsUInt32();

        // A user whose figure has no default is dropped without raising OnAddUser.
        if (CheckError(info) == false) return;

        AddUser(info);
    }
    bool CheckError(UserInfo _info)
    {
        // Returns false only when the figure has no default; otherwise it repairs the parts in
        // place. A face, hair, pants, shoes or tunic that is -1, or made for another figure,
        // becomes the default figure's part.
        FigureChar defaultFigure = ItemManager.Item.GetDefaultFigureInfo(_info.Figure);
        if (defaultFigure == null)
            return false;

        if (_info.Face == -1 || ItemManager.Item.GetPartsItem(_info.Face).Figure != _info.Figure)
            _info.Face = defaultFigure.m_Face;

        if (_info.Hair == -1 || ItemManager.Item.GetPartsItem(_info.Hair).Figure != _info.Figure)
            _info.Hair = defaultFigure.m_Hair;

        if (_info.Pants == -1 || ItemManager.Item.GetPartsItem(_info.Pants).Figure != _info.Figure)
            _info.Pants = defaultFigure.m_Pants;

        if (_info.Shoes == -1 || ItemManager.Item.GetPartsItem(_info.Shoes).Figure != _info.Figure)
            _info.Shoes = defaultFigure.m_Shoes;

        if (_info.Tunic == -1 || ItemManager.Item.GetPartsItem(_info.Tunic).Figure != _info.Figure)
            _info.Tunic = defaultFigure.m_Tunic;

        // Sets have no default: a set below 1, an unknown set, or a set made for another figure
        // becomes -1.
        if (_info.Set < 1 || ItemManager.Item.GetSetItem(_info.Set) == null || ItemManager.Item.GetSetItem(_info.Set).Figure != _info.Figure)
            _info.Set = -1;

        return true;
    }

    void RecvRemoveUser(Packet _pac)
    {
        uint uid = _pac.ReadAsUInt32();
        EventHub.RemoveUser(uid);
    }
    void RecvAlterRoomResult(Packet _pac)
    {        
        // 1 성공, 2 방인원이 너무많음, 
        // 3 두개이상 변경할수 없음 , 4 일정시간 변경할수 없음, 5 방장이여서 변경할수 없음
        int result = _pac.ReadAsUInt08();

        // Result 1 shows nothing, 2 to 7 each show their own popup, and any other value shows
        // none.
        switch (result)
        {
            case 1:
                break;
            case 2:
                UIManager.Inst.Popup_OK(TextEnum.EnterRoom_Error_1, 0, 150);
                break;
            case 3:
                UIManager.Inst.Popup_OK(TextEnum.EnterRoom_Error_2, 0, 150);
                break;
            case 4:
                UIManager.Inst.Popup_OK(TextEnum.EnterRoom_Error_3, 0, 150);
                break;
            case 5:
                UIManager.Inst.Popup_OK(TextEnum.EnterRoom_Error_4, 0, 150);
                break;
            case 6:
                UIManager.Inst.Popup_OK(TextEnum.EnterRoom_Error_5, 0, 150);
                break;
            case 7:
                UIManager.Inst.Popup_OK(TextEnum.EnterRoom_Error_6, 0, 150);
                break;
        }
        // Whatever the result, the indicator opened by AlterRoom closes here.
        NetLoading.Inst.EndLoadingImmediately(false);
        m_AlterLoading = false;
    }
    void RecvNotifAlterRoom(Packet _pac)
    {
        uint uid = _pac.ReadAsUInt32();
        ENTER_TYPE enterType = (ENTER_TYPE)_pac.ReadAsUInt08();

        // Listeners hear the change before the user info is requested again.
        AlterRoom(uid, enterType);
        Reload();
    }
}
