/*
 * Sends fam requests to the server and turns the answers into client state. Each request method
 * builds a packet of type CS_REQ_GUILD or CS_REQ_GUILD2, then writes the network key and a
 * sub-request byte. The two packet procedures registered in the constructor, RecvGuild1 and
 * RecvGuild2, read a sub-answer byte and route the packet to a Recv method. Most request methods
 * first call OnComponent, start the loading indicator and set m_isWaiting; the matching Recv
 * method finishes with Success or Failure. Many answer types also arrive as notices about other
 * members' actions, so per-action flags set before sending tell the Recv method which case it is
 * handling. Results land in PlayerInfo.Inst and FamManager.Inst.m_FamInfo, and the UI is told
 * through EventHub and UIManager.
 */
using System;
using UnityEngine;

public class NetComponent_Fam : EventComponent_SuccessOrFailure
{
    /// <summary>
    /// Set to true by the Req methods that wait for an answer and set back to false only inside
    /// Success and Failure. An answer code that neither of them handles leaves it true.
    /// </summary>
    public bool m_isWaiting;
    /// <summary>
    /// Only ReqBreakUp and ReqUserFamInfo reset this to 0, and only RecvBreakUp and RecvUserFamInfo
    /// store into it. The other Recv methods declare a local Result that hides this field, so their
    /// codes never reach it.
    /// </summary>
    public int Result;
    /// <summary>
    /// DefuseJoin_BreakFam sets this to true and DefuseJoin sets it to false. RecvDefuseJoin does
    /// not reset it, so every deny answer takes the skip path until the next DefuseJoin call.
    /// </summary>
    private bool m_isSkip;

    /// <summary>
    /// The three Send flags are raised by SendDonation, SendEventOpen and SendFamEventCalculate.
    /// The matching Recv method ends the loading indicator and lowers the flag only when it is set.
    /// Answers that arrive while the flag is down leave the indicator alone.
    /// </summary>
    public bool isDonationSend;
    public bool isEventOpenSend;
    public bool isEventCalculateSend;

    // 누군가 들어오는거 하나 받아들일때
    private bool m_isAccept;

    // 디시 처음으로 누군가 거절할때
    private bool m_DefuseJoin;

    // 누군가 나갔을때
    private bool m_isLeave;

    // 누군가 쫒아낼때
    private bool m_isBanishment;

    /// <summary>
    /// This flag and the m_is flags around it follow one pattern. The request method sets its flag
    /// just before Send, and the matching Recv method clears it after handling the answer. While
    /// the flag is false, a code-1 answer is treated as a notice about another member's action.
    /// </summary>
    private bool m_isGradeUp;

    private bool m_isGradeDown;

    private bool m_isChangeIntroduction;

	private bool m_isNotice;

    /// <summary>
    /// Runs one delayed callback. SetWaitCall stores the callback, its argument and a countdown in
    /// seconds, and Update counts down each frame, fires once and destroys the hosting gameObject.
    /// It is reached through the Singleton Inst accessor, so only one callback can be pending at a
    /// time.
    /// </summary>
    private class WaitCall : Singleton<WaitCall>
    {
		public delegate void waitCallFunc(string str);

        private float fTimer;
        public waitCallFunc WaitCallFunc;
		private string value;

        public WaitCall()
		{ }

        /// <summary>
        /// Overwrites any pending callback, argument and timer. If a call is made before an earlier
        /// one has fired, the earlier call is dropped.
        /// </summary>
        public void SetWaitCall(waitCallFunc func, string str, float fTime)
        {
            WaitCallFunc = func;
            fTimer = fTime;
			value = str;
        }

        /// <summary>
        /// Subtracts the frame time and fires only when the timer goes strictly below zero. For
        /// example, with 1.0 seconds and a steady 0.016-second frame, the timer is 0.008 after 62
        /// frames and -0.008 after 63 frames, so the call fires on frame 63.
        /// </summary>
        private void Update()
        {
            fTimer -= Time.deltaTime;
			if (fTimer < 0.0f)
            {
                WaitCallFunc(value);
                // The callback is cleared right after it fires, so it runs only once. The null
                // check below then destroys the object in that same Update.
                WaitCallFunc = null;
            }

            // This check also catches an object that never got a callback, which destroys itself
            // on its first Update.
            if (WaitCallFunc == null)
                Destroy(gameObject);
        }
    }

	/// <summary>
	/// Holds the name from the last ReqFamInfo call, which the retry in RecvFamInfo sends again.
	/// </summary>
	private string reqFamname = string.Empty;	

    /// <summary>
    /// Every fam answer enters this class through these two procedures: SC_ANS_GUILD goes to
    /// RecvGuild1 and SC_ANS_GUILD2 goes to RecvGuild2. Nothing else is registered.
    /// </summary>
    public NetComponent_Fam()
    {
		m_PacketListner.AddPacketProc(PacketType.SC_ANS_GUILD, new PacketListener.PacketProcedure(RecvGuild1));
        m_PacketListner.AddPacketProc(PacketType.SC_ANS_GUILD2, new PacketListener.PacketProcedure(RecvGuild2));
    }

    /// <summary>
    /// Asks the server to destroy the player's fam with GUILD_DESTROY on CS_REQ_GUILD. The answer
    /// comes back through RecvGuild1 to RecvBreakUp. Result is reset to 0 first, so it reads 0
    /// until the answer is stored.
    /// </summary>
    public void ReqBreakUp()
    {
        OnComponent();

        NetLoading.Inst.StartLoading();

        m_isWaiting = true;
        Result = 0;
        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (int)PacketType.CS_REQ_GUILD;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)GUILD_REQ.GUILD_DESTROY);

        pac.Send();
    }
    /// <summary>
    /// Code 1 calls Success. Codes 2, 7 and 8 each show their own popup and then call Failure. Any
    /// other code calls neither, so m_isWaiting stays true and the loading indicator is not ended
    /// here.
    /// </summary>
    private void RecvBreakUp(Packet _pac)
    {
        Result = _pac.ReadAsUInt08();

        switch (Result)
        {
            case 1:
                Success();
                break;
            case 2:
                UIManager.Inst.Popup_Message(TextEnum.Fam_Error_Destroy_Unknown);
                Failure();
                break;
            case 7:
                UIManager.Inst.Popup_Message(TextEnum.Fam_Error_Destroy_FamMeber);
                Failure();
                break;
            case 8:
                UIManager.Inst.Popup_Message(TextEnum.Fam_Error_Destroy_Master);
                Failure();
                break;
        }
    }

    /// <summary>
    /// Asks whether the player belongs to a fam. The answer goes through RecvGuild2 to
    /// RecvUserFamInfo, which fills in PlayerInfo.
    /// </summary>
    public void ReqUserFamInfo()
    {
        OnComponent();
        NetLoading.Inst.StartLoading();
        m_isWaiting = true;
        Result = 0;
        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (int)PacketType.CS_REQ_GUILD2;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)GUILDINFO_REQ.GUILDINFO_USERINFO);
        pac.Send();
    }

    private void RecvUserFamInfo(Packet _pac)
    {
        bool bResult = false;

        // Code 2 calls Failure with no popup and leaves PlayerInfo untouched. Every other code is
        // read as success and parses the body below.
        Result = _pac.ReadAsUInt08();

        if (Result == 2)
        {
            Failure();
            return;
        }

        // The four body fields must be read in this order (flag, fam UID, 60-byte name, level)
        // because each read moves forward through the packet.
        bResult = _pac.ReadAsBoolean();         // 가입 했는지 유무
        PlayerInfo.Inst.IsFam = bResult;
        PlayerInfo.Inst.FamUID = _pac.ReadAsUInt32();       // 소속팸 UID
        PlayerInfo.Inst.FamName = _pac.ReadAsString(60);	// 소속팸 이름
        PlayerInfo.Inst.FamLevel = (int)_pac.ReadAsUInt32();
        Success();
    }

    /// <summary>
    /// The name goes out in a fixed 60-byte string field. It is stored in reqFamname after sending,
    /// so the delayed retry in RecvFamInfo can ask again for the same fam.
    /// </summary>
    public void ReqFamInfo(string _famName)
    {
        OnComponent();

        NetLoading.Inst.StartLoading();

        m_isWaiting = true;

        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (int)PacketType.CS_REQ_GUILD2;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)GUILDINFO_REQ.GUILDINFO_INFO);
        pac.Write(_famName, 60);
        pac.Send();
		reqFamname = _famName;
    }

    private void RecvFamInfo(Packet _pac)
    {
        // This local Result hides the field. Code 2 shows a popup and calls Failure; any other
        // value falls through and parses the body.
        int Result = _pac.ReadAsUInt08();
        if (Result == 2)
        {
            UIManager.Inst.Popup_OK(TextEnum.Fam_Error_RecvInfo);
            Failure();
            return;
        }

        // The fields are written straight into the shared FamManager.Inst.m_FamInfo object, in the
        // exact order the server packs them. Adding, removing or reordering a read shifts every
        // field after it.
        FamInfo info = FamManager.Inst.m_FamInfo;

        info.FamUID = _pac.ReadAsUInt32();
        info.FamName = _pac.ReadAsString(60);
        info.Level = (int)_pac.ReadAsUInt32();
        info.NowFamPoint = (int)_pac.ReadAsUInt32();
        info.MasterUID = _pac.ReadAsUInt32();

        // The gender byte maps 2 to MALE and every other value to FEMALE. For example, 1 and 0
        // both give FEMALE. RecvFamMember and RecvReqWaitingList use the same rule.
        switch (_pac.ReadAsByte())
        {
            case 2: info.FamMasterGender = GENDER.MALE; break;
            default: info.FamMasterGender = GENDER.FEMALE; break;
        }

        info.FamMasterName = _pac.ReadAsString(60);
        info.SetOrganizationDay(_pac.ReadAsString(60));
        info.Introduction = _pac.ReadAsString(1000);
        info.Notice = _pac.ReadAsString(1000);

        info.MaxMemberCount = (int)_pac.ReadAsUInt32();
        info.NowMemberCount = (int)_pac.ReadAsUInt32();
        info.SetBoosterDay(_pac.ReadAsString(60));
        info.FamCash = (int)_pac.ReadAsUInt32();
        info.FamBeat = (int)_pac.ReadAsUInt32();
        info.SkinID = (int)_pac.ReadAsUInt32();
        info.BackgroundID = (int)_pac.ReadAsUInt32();

        // Whether this is the player's own fam is decided by comparing names, not UIDs. For their
        // own fam, the skin and background must be in the player's inventory. For any other fam,
        // they only need to exist in the item table.
        bool refreshFamItemInfo = false;
        if (PlayerInfo.Inst.FamName == info.FamName)
        {
            // The same refreshFamItemInfo bool is passed to both checks, and each check can only
            // set it to true. The combined result is therefore true if either item was missing.
            ExpirationCheckItem(ref info.SkinID, 2, ref refreshFamItemInfo);
            ExpirationCheckItem(ref info.BackgroundID, 1, ref refreshFamItemInfo);
        }
        else
        {
            AvailableCheckItem(ref info.SkinID, 2);
            AvailableCheckItem(ref info.BackgroundID, 1);
        }

        // Only raises PlayerInfo.Inst.RefreshFamItemInfo. Nothing in this class lowers it again.
        if (refreshFamItemInfo)
        {
            PlayerInfo.Inst.RefreshFamItemInfo = true;
        }

        // When the organization day is still DateTime.MinValue after parsing, the same fam is
        // requested again one second later through WaitCall. ReqFamInfo fits the
        // waitCallFunc(string) signature, so it is passed directly. This repeats on each answer
        // until one carries a different day.
        if (info.OrganizationDay == DateTime.MinValue)
        {
            NetComponent_Fam.WaitCall.Inst.SetWaitCall(this.ReqFamInfo, reqFamname, 1.0f);
        }
    }

    /// <summary>
    /// Sets id to defaultId when it is 0. A non-zero id is kept only if the FAMPROFILEITEM
    /// inventory holds it; otherwise it is replaced and willRefresh is set. For example, SkinID 15
    /// not in the inventory becomes 2 with willRefresh true, while an id of 0 becomes the default
    /// without touching willRefresh.
    /// </summary>
    private void ExpirationCheckItem(ref int id, int defaultId, ref bool willRefresh)
    {
        if (id != 0)
        {
            ItemTableClass inven = ItemManager.Inventory.GetInvenItem(TABLE_TYPE.FAMPROFILEITEM, id);
            if (inven == null)
            {
                id = defaultId;

                willRefresh = true;
            }
        }
        else
        {
            id = defaultId;
        }
    }

    /// <summary>
    /// Like ExpirationCheckItem, but it checks only that the id has a FamProfileItemInfo entry in
    /// the item table, not ownership. It never sets a refresh flag. An id of 0 or an unknown id
    /// becomes defaultId, and the unknown case is also logged as an error.
    /// </summary>
    private void AvailableCheckItem(ref int id, int defaultId)
    {
        if (id != 0)
        {
            FamProfileItemInfo info = ItemManager.Item.GetFamProfileItemInfo(id);
            if (info == null)
            {
                Debug.LogError("NetComponent_Fam.유효하지 않은 아이템값 : " + info);
                id = defaultId;
            }
        }
        else
        {
            id = defaultId;
        }
    }

    /// <summary>
    /// The member list is cleared before the result code is checked, so a code-2 answer leaves
    /// m_FamInfo.MemberList empty and shows a popup before calling Failure.
    /// </summary>
    private void RecvFamMember(Packet _pac)
    {
        FamInfo info = FamManager.Inst.m_FamInfo;

        info.MemberList.Clear();
        int Result = _pac.ReadAsUInt08();
        if (Result == 2)
        {
            UIManager.Inst.Popup_OK("팸원정보 받아오기 실패");
            DEBUG.Log("팸원정보 받아오기 실패");
            Failure();
            return;
        }
        // The member count is one byte, so one answer carries at most 255 members. Each member
        // record has a fixed layout that must be read in full to stay aligned with the next
        // record.
        int count = _pac.ReadAsUInt08();

        for (int i = 0; i < count; ++i)
        {
            FamMemberInfo mem = new FamMemberInfo();
            mem.UID = _pac.ReadAsUInt32();
            switch (_pac.ReadAsByte())
            {
                case 2: mem.Gender = GENDER.MALE; break;
                default: mem.Gender = GENDER.FEMALE; break;
            }

            mem.NickName = _pac.ReadAsString(60);

            switch (_pac.ReadAsByte())
            {
                case 1: mem.IsOnline = true; break;
                default: mem.IsOnline = false; break;
            }

            mem.Grade = (FamGrade)_pac.ReadAsByte();
            // When the record is the player's own, its grade is copied into
            // PlayerInfo.Inst.FamGrade. This is how the player's grade gets refreshed from the
            // member list.
            if(mem.UID == PlayerInfo.Inst.m_UID)
            {
                PlayerInfo.Inst.FamGrade = mem.Grade;
            }
            mem.Point = (int)_pac.ReadAsUInt32();

            // The connect time is sent as a 16-bit year followed by one byte each for month, day,
            // hour, minute and second.
            int year = _pac.ReadAsUInt16();
            int month = _pac.ReadAsUInt08();
            int day = _pac.ReadAsUInt08();
            int hour = _pac.ReadAsUInt08();
            int minute = _pac.ReadAsUInt08();
            int second = _pac.ReadAsUInt08();

            // The DateTime constructor throws ArgumentOutOfRangeException for impossible values,
            // such as month 0 or 13 or a zeroed year. All the bytes were read beforehand, so the
            // catch only logs and leaves ConnectTime unset. The next field is still read from the
            // right place.
            try { mem.ConnectTime = new DateTime(year, month, day, hour, minute, second); }
            catch
            {
                Debug.LogError(string.Format("{0},{1},{2},{3},{4},{5},{6}", info.FamName, year, month, day, hour, minute, second));
            }

			mem.eventContribution = _pac.ReadAsUInt32();

            info.AddMember(mem);
        }

        // For a fam administrator, this step ends the loading indicator and immediately requests
        // the waiting list. Success or Failure then comes from RecvReqWaitingList, so the
        // callbacks fire once, after both lists have arrived. Other members finish here.
        if (PlayerInfo.Inst.FamAdministrator)
        {
            NetLoading.Inst.EndLoadingImmediately();
            ReqWaitingList();
        }
        else
            Success();
    }

    private void RecvLogin(Packet _pac)
    {
        // The result byte is read only to move past it; it is not checked.
        int Result = _pac.ReadAsUInt08();

        string familiarName = _pac.ReadAsString(60);
        // The player's own login notice is skipped by comparing against their nickname. Every
        // other member name is passed to EventHub.LoginFriend with true.
        if (familiarName != PlayerInfo.Inst.NickName)
        {
            EventHub.LoginFriend(familiarName, true);
        }
        DEBUG.Log(string.Format("팸원 {0}가 로그인 했습니다.", familiarName));
    }

    /// <summary>
    /// Mirrors RecvLogin but passes false to EventHub.LoginFriend for the member who logged out.
    /// </summary>
    private void RecvLogout(Packet _pac)
    {
        int Result = _pac.ReadAsUInt08();

        string familiarName = _pac.ReadAsString(60);
        if (familiarName != PlayerInfo.Inst.NickName)
        {
            EventHub.LoginFriend(familiarName, false);
        }
        DEBUG.Log(string.Format("팸원 {0}가 로그아웃 했습니다.", familiarName));
    }

    // 참가신청
    public void JoinFam(uint _uid)
    {
        // Sends a join request for the fam whose UID is given. The answer goes to RecvJoinFam.
        OnComponent();

        NetLoading.Inst.StartLoading();

        m_isWaiting = true;

        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (int)PacketType.CS_REQ_GUILD2;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)GUILDINFO_REQ.GUILDINFO_JOIN);
        pac.Write(_uid);
        pac.Send();
    }

    /// <summary>
    /// Sends GUILDINFO_AUTO_JOIN with no target UID. RecvGoldenBell handles the direct answer. The
    /// separate GUILDINFO_AUTO_JOIN_SUCCESS answer goes to RecvGoldenBellUsed.
    /// </summary>
    public void ReqUseGoldenBell()
    {
        OnComponent();

        NetLoading.Inst.StartLoading();

        m_isWaiting = true;

        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (int)PacketType.CS_REQ_GUILD2;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)GUILDINFO_REQ.GUILDINFO_AUTO_JOIN);
        pac.Send();
    }

    private void RecvJoinFam(Packet _pac)
    {
        // Code 2 calls Failure and logs. Any other code stores the fam UID and name in PlayerInfo,
        // refreshes the fam button and calls Success.
        int Result = _pac.ReadAsUInt08();
        if (Result == 2)
        {
            Failure();
            DEBUG.Log("가입신청이 실패했습니다");
            return;
        }
        PlayerInfo.Inst.FamUID = _pac.ReadAsUInt32();
        PlayerInfo.Inst.FamName = _pac.ReadAsString(60);
        EventHub.FamButtonUpdate();
        Success();
    }

    //참가취소
    public void CancelJoin()
    {
        // Cancels the pending join request. On success, RecvCancelJoin resets PlayerInfo's FamUID
        // to 0 and FamName to empty.
        OnComponent();

        NetLoading.Inst.StartLoading();

        m_isWaiting = true;

        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (int)PacketType.CS_REQ_GUILD2;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)GUILDINFO_REQ.GUILDINFO_JOIN_CANCEL);
        pac.Send();
    }
    private void RecvCancelJoin(Packet _pac)
    {
        int Result = _pac.ReadAsUInt08();
        if (Result == 2)
        {
            Failure();
            DEBUG.Log("가입취소에 실패했습니다");
            return;
        }
        PlayerInfo.Inst.FamUID = 0;
        PlayerInfo.Inst.FamName = string.Empty;
        EventHub.FamButtonUpdate();
        Success();
    }

    // 대기자 목록요청
    public void ReqWaitingList()
    {
        // Requests the list of players waiting to join. RecvFamMember also calls this for
        // administrators, after ending the loading indicator that this call restarts.
        OnComponent();

        NetLoading.Inst.StartLoading();

        m_isWaiting = true;

        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (int)PacketType.CS_REQ_GUILD2;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)GUILDINFO_REQ.GUILDINFO_JOIN_LIST);
        pac.Send();
    }
    private void RecvReqWaitingList(Packet _pac)
    {
        // Code 1 replaces m_FamInfo.WaitingUser with a one-byte count of records (UID, gender
        // byte, 60-byte nickname) and calls Success. Codes 2 and 10 call Failure and show a popup.
        // Any other code calls neither.
        int Result = _pac.ReadAsUInt08();
        switch (Result)
        {
            case 1:
                {
                    FamManager.Inst.m_FamInfo.WaitingUser.Clear();
                    int count = _pac.ReadAsUInt08();

                    for (int i = 0; i < count; ++i)
                    {
                        WaitingUserInfo wait = new WaitingUserInfo();
                        wait.UID = _pac.ReadAsUInt32();
                        switch (_pac.ReadAsByte())
                        {
                            case 2: wait.Gender = GENDER.MALE; break;
                            default: wait.Gender = GENDER.FEMALE; break;
                        }
                        wait.NickName = _pac.ReadAsString(60);

                        FamManager.Inst.m_FamInfo.AddWaitingUser(wait);
                    }
                    Success();
                }
                break;
            case 2:
                Failure();
                UIManager.Inst.Popup_Message(TextEnum.Fam_Error_Join_Type1);
                break;
            case 10:
                Failure();
                UIManager.Inst.Popup_Message(TextEnum.Fam_Error_Join_Type4);
                break;
        }
    }

    //누군가 들어오는거 하나 받아들일때
    public void AcceptJoin(uint _tagetUID)
    {
        // Approves one waiting player by UID. m_isAccept is raised before Send, so RecvAcceptJoin
        // treats the next GUILDINFO_JOIN_ACCEPT answer as this client's own.
        OnComponent();

        NetLoading.Inst.StartLoading();

        m_isWaiting = true;

        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (int)PacketType.CS_REQ_GUILD2;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)GUILDINFO_REQ.GUILDINFO_JOIN_ACCEPT);
        pac.Write(_tagetUID);

        m_isAccept = true;

        pac.Send();
    }
    private void RecvAcceptJoin(Packet _pac)
    {
        // Any accept answer that arrives while m_isAccept is set is taken as this client's answer
        // and clears the flag, even for codes the switch does not list. Without the flag, only
        // code 1 is handled, as a notice that someone joined.
        int Result = _pac.ReadAsUInt08();
        if (m_isAccept)
        {
            switch (Result)
            {
                case 1:
                    // The code-1 body holds a UID, a 60-byte name, another UID and another 60-byte
                    // name. Only the first name is used, as the argument of the join chat message.
                    _pac.ReadAsUInt32();
                    string str = _pac.ReadAsString(60);
                    _pac.ReadAsUInt32();
                    _pac.ReadAsString(60);
                    Success();
                    EventHub.SystemMessage(string.Format(TextManager.Inst.GetText(TextEnum.Fam_ChatMessage_Join), str));
                    break;
                case 2:
                    Failure();
                    UIManager.Inst.Popup_Message(TextEnum.Fam_Error_Join_Type1);
                    break;
                case 4:
                    Failure();
                    UIManager.Inst.Popup_Message(TextEnum.Fam_Error_Join_Type2);
                    break;
                case 5:
                    Failure();
                    UIManager.Inst.Popup_Message(TextEnum.Fam_Error_Join_Type3);
                    break;
                case 10:
                    Failure();
                    UIManager.Inst.Popup_Message(TextEnum.Fam_Error_Join_Type4);
                    break;
                case 11:
                    Failure();
                    UIManager.Inst.Popup_Message(TextEnum.Fam_Error_Join_Type5);
                    break;
                case 12:
                    Failure();
                    UIManager.Inst.Popup_Message(TextEnum.Fam_Error_Join_Type6);
                    break;
            }
            m_isAccept = false;
        }
        else if (Result == 1)
        {
            uint uid = _pac.ReadAsUInt32();
            string str = _pac.ReadAsString(60);
            _pac.ReadAsUInt32();
            _pac.ReadAsString(60);

            EventHub.SystemMessage(string.Format(TextManager.Inst.GetText(TextEnum.Fam_ChatMessage_Join), str));

            // A notice whose first UID is the player's own means the player was accepted into a
            // fam, so FamManager reloads the player's fam.
            if (uid == PlayerInfo.Inst.m_UID)
            {
                FamManager.Inst.UpdatePlayerFam();
            }
        }
    }

    // 디시 처음으로 누군가 거절할때
    public void DefuseJoin(uint _tagetUID)
    {
        // Clears m_isSkip so the answer takes the normal path with popups and callbacks, unlike
        // DefuseJoin_BreakFam.
        OnComponent();
        m_isSkip = false;

        NetLoading.Inst.StartLoading();

        m_isWaiting = true;

        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (int)PacketType.CS_REQ_GUILD2;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)GUILDINFO_REQ.GUILDINFO_JOIN_DENY);
        pac.Write(_tagetUID);

        m_DefuseJoin = true;

        pac.Send();
    }

    // 디시 처음으로 누군가 거절할때
    public void DefuseJoin_BreakFam(uint _tagetUID)
    {
        // Sends the same deny packet as DefuseJoin, but without the loading indicator and with
        // m_isSkip raised. Its answers only feed FamManager.Inst.DefuseCount; Success and Failure
        // are not called for them.
        OnComponent();

        m_isWaiting = true;
        m_isSkip = true;
        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (int)PacketType.CS_REQ_GUILD2;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)GUILDINFO_REQ.GUILDINFO_JOIN_DENY);
        pac.Write(_tagetUID);

        m_DefuseJoin = true;

        pac.Send();
    }
    private void RecvDefuseJoin(Packet _pac)
    {
        int Result = _pac.ReadAsUInt08();
        // m_isSkip is checked before m_DefuseJoin. In skip mode, every deny answer, including
        // notices about other members, goes to DefuseCount, and m_DefuseJoin stays raised.
        if (m_isSkip)
        {
            FamManager.Inst.DefuseCount();
            return;
        }
        if (m_DefuseJoin)
        {
            switch (Result)
            {
                case 1:
                    // The denied player's UID is read and not used.
                    uint uid = _pac.ReadAsUInt32();
                    Success();
                    break;
                case 2:
                    Failure();
                    UIManager.Inst.Popup_Message(TextEnum.Fam_Error_Join_Type1);
                    break;
                case 10:
                    Failure();
                    UIManager.Inst.Popup_Message(TextEnum.Fam_Error_Join_Type4);
                    break;
            }
            m_DefuseJoin = false;
        }
        else if (Result == 1)
        {
            // A successful deny notice that reaches this client makes FamManager reload the
            // player's fam. This branch does not check any UID.
            FamManager.Inst.UpdatePlayerFam();      
        }
    }

    // 누군가 나갔을때
    public void Leave(uint _tagetUID)
    {
        // Leaves the fam. The packet carries only the sub-request byte after the network key. The
        // answer goes to RecvLeave.
        OnComponent();

        NetLoading.Inst.StartLoading();

        m_isWaiting = true;

        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (int)PacketType.CS_REQ_GUILD2;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)GUILDINFO_REQ.GUILDINFO_LEAVE);
        m_isLeave = true;
        pac.Send();
    }
    private void RecvLeave(Packet _pac)
    {
        // For this client's own leave, code 1 posts the leave chat message with the name and calls
        // Success. Codes 2 and 10 show a popup and call Failure. The fam button is refreshed after
        // every own answer, including unlisted codes.
        int Result = _pac.ReadAsUInt08();
        if (m_isLeave)
        {
            switch (Result)
            {
                case 1:
                    uint uid = _pac.ReadAsUInt32();
                    string str = _pac.ReadAsString(60);

                    EventHub.SystemMessage(string.Format(TextManager.Inst.GetText(TextEnum.Fam_ChatMessage_Leave), str));

                    Success();
                    break;
                case 2:
                    Failure();
                    UIManager.Inst.Popup_Message(TextEnum.Fam_Error_Join_Type1);
                    break;
                case 10:
                    Failure();
                    UIManager.Inst.Popup_Message(TextEnum.Fam_Error_Join_Type4);
                    break;
            }
            EventHub.FamButtonUpdate();
            m_isLeave = false;
        }
        else if (Result == 1)
        {
            uint uid = _pac.ReadAsUInt32();
            string str = _pac.ReadAsString(60);

            EventHub.SystemMessage(string.Format(TextManager.Inst.GetText(TextEnum.Fam_ChatMessage_Leave), str));
        }
    }

    // 누군가 쫒아낼때
    public void Banishment(uint _tagetUID)
    {
        // Removes the member with the given UID. m_isBanishment marks the next ban answer as this
        // client's own.
        OnComponent();

        NetLoading.Inst.StartLoading();

        m_isWaiting = true;

        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (int)PacketType.CS_REQ_GUILD2;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)GUILDINFO_REQ.GUILDINFO_BAN);
        pac.Write(_tagetUID);
        m_isBanishment = true;
        pac.Send();
    }
    private void RecvBanishment(Packet _pac)
    {
        int Result = _pac.ReadAsUInt08();
        if (m_isBanishment)
        {
            switch (Result)
            {
                case 1:
                    uint uid = _pac.ReadAsUInt32();
                    string str = _pac.ReadAsString(60);

                    EventHub.SystemMessage(string.Format(TextManager.Inst.GetText(TextEnum.Fam_ChatMessage_Banishment), str));
                        
                    Success();
                    break;
                case 2:
                    UIManager.Inst.Popup_Message(TextEnum.Fam_Error_Join_Type1);
                    Failure();
                    break;
                case 10:
                    UIManager.Inst.Popup_Message(TextEnum.Fam_Error_Join_Type4);
                    Failure();
                    break;
            }
            m_isBanishment = false;
        }
        else if (Result == 1)
        {
            uint uid = _pac.ReadAsUInt32();
            string str = _pac.ReadAsString(60);
            if (uid == PlayerInfo.Inst.m_UID)
            {
                FamManager.Inst.UpdatePlayerFam();
            }
            else
            {
                EventHub.SystemMessage(String.Format(TextManager.Inst.GetText(TextEnum.Fam_ChatMessage_Banishment), str));
            }
        }
    }

    // 팸주 권한 이전
    public void GradeUp(uint _tagetUID)
    {
        // Sends GUILDINFO_LEVEL_UP for the target UID and raises m_isGradeUp. RecvGradeUp posts
        // the chat message in both the requester and the notice paths.
        OnComponent();
        NetLoading.Inst.StartLoading();

        m_isWaiting = true;

        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (int)PacketType.CS_REQ_GUILD2;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)GUILDINFO_REQ.GUILDINFO_LEVEL_UP);
        pac.Write(_tagetUID);

        m_isGradeUp = true;
        pac.Send();
    }
    private void RecvGradeUp(Packet _pac)
    {
        int Result = _pac.ReadAsUInt08();
        if (m_isGradeUp)
        {
            switch (Result)
            {
                case 1:
                    uint uid = _pac.ReadAsUInt32();
                    string str = _pac.ReadAsString(60);

                    EventHub.SystemMessage(string.Format(TextManager.Inst.GetText(TextEnum.Fam_ChatMessage_GradeUp), str));

                    Success();
                    break;
                case 2:
                    UIManager.Inst.Popup_Message(TextEnum.Fam_Error_Join_Type1);
                    Failure();
                    break;
                case 10:
                    UIManager.Inst.Popup_Message(TextEnum.Fam_Error_Join_Type4);
                    Failure();
                    break;
            }
            m_isGradeUp = false;
        }
        else if (Result == 1)
        {
            uint uid = _pac.ReadAsUInt32();
            string str = _pac.ReadAsString(60);

            EventHub.SystemMessage(string.Format(TextManager.Inst.GetText(TextEnum.Fam_ChatMessage_GradeUp), str));

            if(uid == PlayerInfo.Inst.m_UID)
            {
                FamManager.Inst.UpdatePlayerFam();
            }
            
        }
    }

    // 팸주 권한 회수
    public void GradeDown(uint _tagetUID)
    {
        // Sends GUILDINFO_LEVEL_DN for the target UID. It mirrors GradeUp, with the m_isGradeDown
        // flag and RecvGradeDown.
        OnComponent();

        NetLoading.Inst.StartLoading();

        m_isWaiting = true;

        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (int)PacketType.CS_REQ_GUILD2;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)GUILDINFO_REQ.GUILDINFO_LEVEL_DN);
        pac.Write(_tagetUID);
        m_isGradeDown = true;
        pac.Send();
    }
    private void RecvGradeDown(Packet _pac)
    {
        int Result = _pac.ReadAsUInt08();
        if (m_isGradeDown)
        {
            switch (Result)
            {
                case 1:
                    uint uid = _pac.ReadAsUInt32();
                    string str = _pac.ReadAsString(60);

                    EventHub.SystemMessage(string.Format(TextManager.Inst.GetText(TextEnum.Fam_ChatMessage_GradeDown), str));

                    Success();
                    break;
                case 2:
                    UIManager.Inst.Popup_Message(TextEnum.Fam_Error_Join_Type1);
                    Failure();
                    break;
                case 10:
                    UIManager.Inst.Popup_Message(TextEnum.Fam_Error_Join_Type4);
                    Failure();
                    break;
            }
            m_isGradeDown = false;
        }
        else if (Result == 1)
        {
            uint uid = _pac.ReadAsUInt32();
            string str = _pac.ReadAsString(60);

            EventHub.SystemMessage(string.Format(TextManager.Inst.GetText(TextEnum.Fam_ChatMessage_GradeDown), str));

            if (uid == PlayerInfo.Inst.m_UID)
            {
                FamManager.Inst.UpdatePlayerFam();
            }
        }
    }

	//팸소개 변경
    public void ChangeIntroduction(string _str)
    {
        // The introduction text goes out in a fixed 1000-byte string field, the same size
        // RecvFamInfo reads for it.
        OnComponent();

        NetLoading.Inst.StartLoading();

        m_isWaiting = true;

        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (int)PacketType.CS_REQ_GUILD2;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)GUILDINFO_REQ.GUILDINFO_MODIFY_INTRODUCTION);
        pac.Write(_str, 1000);

        m_isChangeIntroduction = true;
        pac.Send();
    }
    private void RecvChangeIntroduction(Packet _pac)
    {
        int Result = _pac.ReadAsUInt08();
        if (m_isChangeIntroduction)
        {
            switch (Result)
            {
                // In the requester's path, the text echoed by the server is stored into
                // m_FamInfo.Introduction before the chat message and Success.
                case 1:
                    string str = _pac.ReadAsString(1000);
                    FamManager.Inst.m_FamInfo.Introduction = str;
                    EventHub.SystemMessage(TextManager.Inst.GetText(TextEnum.Fam_ChatMessage_ChangeIntroduction));
                    Success();
                    break;
                case 2:
                    UIManager.Inst.Popup_Message(TextEnum.Fam_Error_Join_Type1);
                    Failure();
                    break;
                case 10:
                    UIManager.Inst.Popup_Message(TextEnum.Fam_Error_Join_Type4);
                    Failure();
                    break;
            }
            m_isChangeIntroduction = false;
        }
        else if (Result == 1)
        {
            string str = _pac.ReadAsString(1000);
            EventHub.SystemMessage(TextManager.Inst.GetText(TextEnum.Fam_ChatMessage_ChangeIntroduction));
        }
    }

	//팸공지 변경
    public void ChangeNotice(string _str)
    {
        // Sends the new notice in a 1000-byte field and raises m_isNotice for RecvChangeNotice.
        OnComponent();

        NetLoading.Inst.StartLoading();

        m_isWaiting = true;

        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (int)PacketType.CS_REQ_GUILD2;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)GUILDINFO_REQ.GUILDINFO_MODIFY_NOTICE);
        pac.Write(_str, 1000);

        m_isNotice = true;
        pac.Send();
    }

    private void RecvChangeNotice(Packet _pac)
    {
        int Result = _pac.ReadAsUInt08();
        if (m_isNotice)
        {
            switch (Result)
            {
                // On this client's own success, the notice is stored in m_FamInfo and pushed to
                // listeners through EventHub.FamNoticeUpdate, as well as posted as a chat message.
                case 1:
                    string notice = _pac.ReadAsString(1000);
                    FamManager.Inst.m_FamInfo.Notice = notice;
                    EventHub.SystemMessage(TextManager.Inst.GetText(TextEnum.Fam_ChatMessage_ChangeNotice));
                    EventHub.FamNoticeUpdate(notice);
                    Success();
                    break;
                case 2:
                    UIManager.Inst.Popup_Message(TextEnum.Fam_Error_Join_Type1);
                    Failure();
                    break;
                case 10:
                    UIManager.Inst.Popup_Message(TextEnum.Fam_Error_Join_Type4);
                    Failure();
                    break;
            }
            m_isNotice = false;
        }
        else if (Result == 1)
        {
            EventHub.SystemMessage(TextManager.Inst.GetText(TextEnum.Fam_ChatMessage_ChangeNotice));
        }
    }

    /// <summary>
    /// Uses CS_REQ_GUILD rather than CS_REQ_GUILD2, so the answer arrives through RecvGuild1. The
    /// new name is written in a 60-byte field.
    /// </summary>
    public void ReqChangeFamName(string _newName)
    {
        OnComponent();

        NetLoading.Inst.StartLoading();

        m_isWaiting = true;

        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (int)PacketType.CS_REQ_GUILD;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)GUILD_REQ.GUILD_ITEM_FAM_CHANGE_FAM_NAME);
        pac.Write(_newName, 60);

        pac.Send();
    }

    private void RecvChangeFamName(Packet _pac)
    {
        // Codes 2 to 5 map in order to Fam_ItemError01 to Fam_ItemError04. On code 1, the UID and
        // name are read but not stored; PlayerInfo.FamName changes only in
        // RecvNoticeChangeFamName.
        int Result = _pac.ReadAsUInt08();

        switch (Result)
        {
            case 1:
                uint uid = _pac.ReadAsUInt32();
                string str = _pac.ReadAsString(60);
                
                Success();
                break;
            case 2:
                UIManager.Inst.Popup_Message(TextEnum.Fam_ItemError01);
                Failure();
                break;
            case 3:
                UIManager.Inst.Popup_Message(TextEnum.Fam_ItemError02);
                Failure();
                break;
            case 4:
                UIManager.Inst.Popup_Message(TextEnum.Fam_ItemError03);
                Failure();
                break;
            case 5:
                UIManager.Inst.Popup_Message(TextEnum.Fam_ItemError04);
                Failure();
                break;
        }
    }

    /// <summary>
    /// This answer has no result byte, so the UID is the first field after the sub-code.
    /// EventHub.ChangeFamName is raised for any fam. PlayerInfo is updated, and the chat message
    /// posted, only when the UID is the player's own fam.
    /// </summary>
    private void RecvNoticeChangeFamName(Packet _pac)
    {
        uint uid = _pac.ReadAsUInt32();
        string str = _pac.ReadAsString(60);

        EventHub.ChangeFamName(uid, str);

        if (PlayerInfo.Inst.FamUID == uid)
        {
            PlayerInfo.Inst.FamName = str;
            EventHub.SystemMessage(TextManager.Inst.GetText(TextEnum.Fam_ChatMessage_FamNameChange01, str));
        }
    }

    /// <summary>
    /// Asks to make the given UID the fam master, over CS_REQ_GUILD. The answer goes to
    /// RecvChangeFamMaster through RecvGuild1.
    /// </summary>
    public void ReqChangeFamMaster(uint _newMasterUID)
    {
        OnComponent();

        NetLoading.Inst.StartLoading();

        m_isWaiting = true;

        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (int)PacketType.CS_REQ_GUILD;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)GUILD_REQ.GUILD_ITEM_FAM_CHANGE_FAM_MASTER);
        pac.Write(_newMasterUID);

        pac.Send();
    }

    private void RecvChangeFamMaster(Packet _pac)
    {
        // Codes 2 to 6 map in order to Fam_ItemError01 to Fam_ItemError05. On code 1, the fam UID
        // and new master UID are read and only Success follows.
        int Result = _pac.ReadAsUInt08();

        switch (Result)
        {
            case 1:
                uint famUid = _pac.ReadAsUInt32();
                uint newMasterUid = _pac.ReadAsUInt32();

                Success();
                break;
            case 2:
                UIManager.Inst.Popup_Message(TextEnum.Fam_ItemError01);
                Failure();
                break;
            case 3:
                UIManager.Inst.Popup_Message(TextEnum.Fam_ItemError02);
                Failure();
                break;
            case 4:
                UIManager.Inst.Popup_Message(TextEnum.Fam_ItemError03);
                Failure();
                break;
            case 5:
                UIManager.Inst.Popup_Message(TextEnum.Fam_ItemError04);
                Failure();
                break;
            case 6:
                UIManager.Inst.Popup_Message(TextEnum.Fam_ItemError05);
                Failure();
                break;
        }
    }

    /// <summary>
    /// There is no result byte here either. The notice is forwarded to EventHub for any fam. For
    /// the player's own fam, only the new master has their grade raised to MASTER; nobody's grade
    /// is lowered here.
    /// </summary>
    private void RecvNoticeChangeFamMaster(Packet _pac)
    {
        uint famUid = _pac.ReadAsUInt32();
        uint newMasterUid = _pac.ReadAsUInt32();

        EventHub.ChangeFamMaster(famUid, newMasterUid);

        if (PlayerInfo.Inst.FamUID == famUid)
        {
            if (PlayerInfo.Inst.m_UID == newMasterUid)
            {
                PlayerInfo.Inst.FamGrade = FamGrade.MASTER;
            }
            EventHub.SystemMessage(TextManager.Inst.GetText(TextEnum.Fam_ChatMessage_Handover02));
        }
    }

    /// <summary>
    /// The answer carries only the new level, with no result byte, and it overwrites
    /// PlayerInfo.Inst.FamLevel.
    /// </summary>
    private void RecvFamLevelUp(Packet _pac)
    {
        PlayerInfo.Inst.FamLevel = (int)_pac.ReadAsUInt32();
    }

    private void RecvGoldenBell(Packet pac)
    {
        // Code 1 calls Success; every other value calls Failure.
        if (pac.ReadAsUInt08() == 1)
        {
            Success();
        }
        else
        {
            Failure();
        }
    }

    private void RecvGoldenBellUsed(Packet pac)
    {
        // While in game, the method returns before reading anything, so the notice is dropped
        // without a popup.
        if (SceneManager.IsIngame)
        {
            return;
        }

        // The UID and fam name are read and not used. Only the user name goes into the popup text.
        uint uid = pac.ReadAsUInt32();
        string userName = pac.ReadAsString(60);
        string famName = pac.ReadAsString(60);
        UIManager.Inst.Popup_Message(string.Format(TextManager.Inst.GetText(TextEnum.SuccessUseGoldenBell), userName));
        // The board is reloaded only when the fam menu is the current UI state.
        if (UIManager.Inst.m_State == MenuState.FAM)
        {
            FamManager.Inst.FirstReadBoard();
        }
    }

    private void RecvGuild1(Packet _pac)
    {
        // This first byte is the sub-answer code. Each handler then reads its own fields, usually
        // starting with a result byte, from the same packet. Codes not listed are ignored.
        int Result = _pac.ReadAsUInt08();

        switch (Result)
        {
            case (int)GUILD_ANS.ITEM_FAM_CHANGE_FAM_NAME:
                RecvChangeFamName(_pac);
                break;
            case (int)GUILD_ANS.ITEM_FAM_NOTICE_FAM_NAME:
                RecvNoticeChangeFamName(_pac);
                break;
            case (int)GUILD_ANS.ITEM_FAM_CHANGE_FAM_MASTER:
                RecvChangeFamMaster(_pac);
                break;
            case (int)GUILD_ANS.ITEM_FAM_NOTICE_FAM_MASTER:
                RecvNoticeChangeFamMaster(_pac);
                break;
            case (int)GUILD_ANS.GUILD_DESTROY:
                RecvBreakUp(_pac);
                break;
            case (int)GUILD_ANS.FAM_EVENT_DONATE_INFO_SEND:
            // Both donation codes go to RecvDonation. The code picks the currency:
            // FAM_EVENT_DONATE_INFO_SEND means GAMEMONEY and FAM_EVENT_DONATE means CASH, which is
            // the reverse of the mapping in SendDonation.
            case (int)GUILD_ANS.FAM_EVENT_DONATE:
                RecvDonation(_pac, Result == (int)GUILD_ANS.FAM_EVENT_DONATE_INFO_SEND ? PRICE_TYPE.GAMEMONEY : PRICE_TYPE.CASH);
                break;
            case (int)GUILD_ANS.FAM_EVENT_OPEN:
                RecvEventOpen(_pac);
                break;
            case (int)GUILD_ANS.FAM_EVENT_CALCULATE:
                RecvFamEventCalculate(_pac);
                break;
        }
    }

    private void RecvGuild2(Packet _pac)
    {
        // Same pattern as RecvGuild1, for answers to CS_REQ_GUILD2 requests; unlisted codes are
        // ignored.
        int Result = _pac.ReadAsUInt08();

        switch (Result)
        {
            case (int)GUILDINFO_ANS.GUILDINFO_USERINFO: // 유저 가입여부 확인
                RecvUserFamInfo(_pac);
                break;
            case (int)GUILDINFO_ANS.GUILDINFO_LOGIN: // 팸원 로그인
                RecvLogin(_pac);
                break;
            case (int)GUILDINFO_ANS.GUILDINFO_LOGOUT: // 팸원 로그아웃
                RecvLogout(_pac);
                break;
            case (int)GUILDINFO_ANS.GUILDINFO_INFO: // 팸 정보보기
                RecvFamInfo(_pac);
                break;
            case (int)GUILDINFO_ANS.GUILDINFO_MEMBER_LIST: // 팸원 리스트
                RecvFamMember(_pac);
                break;
            case (int)GUILDINFO_ANS.GUILDINFO_JOIN: // 참가 신청
                RecvJoinFam(_pac);
                break;
            case (int)GUILDINFO_ANS.GUILDINFO_JOIN_CANCEL: // 참가신청 취소
                RecvCancelJoin(_pac);
                break;
            case (int)GUILDINFO_ANS.GUILDINFO_JOIN_LIST: // 대기자 리스트 
                RecvReqWaitingList(_pac);
                break;
            case (int)GUILDINFO_ANS.GUILDINFO_JOIN_ACCEPT:
                RecvAcceptJoin(_pac);
                break;
            case (int)GUILDINFO_ANS.GUILDINFO_JOIN_DENY:
                RecvDefuseJoin(_pac);
                break;
            case (int)GUILDINFO_ANS.GUILDINFO_LEAVE:
                RecvLeave(_pac);
                break;
            case (int)GUILDINFO_ANS.GUILDINFO_BAN:
                RecvBanishment(_pac);
                break;
            case (int)GUILDINFO_ANS.GUILDINFO_LEVEL_UP:
                RecvGradeUp(_pac);
                break;
            case (int)GUILDINFO_ANS.GUILDINFO_LEVEL_DN:
                RecvGradeDown(_pac);
                break;
            case (int)GUILDINFO_ANS.GUILDINFO_MODIFY_INTRODUCTION:
                RecvChangeIntroduction(_pac);
                break;
            case (int)GUILDINFO_ANS.GUILDINFO_MODIFY_NOTICE:
                RecvChangeNotice(_pac);
                break;
            case (int)GUILDINFO_ANS.GUILDINFO_LVL_UP:// 팸 레벨업을 했을 때
                RecvFamLevelUp(_pac);
                break;
            case (int)GUILDINFO_ANS.GUILDINFO_AUTO_JOIN:
                RecvGoldenBell(_pac);
                break;
            case (int)GUILDINFO_ANS.GUILDINFO_AUTO_JOIN_SUCCESS:
                RecvGoldenBellUsed(_pac);
                break;
            case (int)GUILDINFO_ANS.FAM_EVENT_DONATE_INFO:
                RecvEventInfo(_pac);
                break;
            case (int)GUILDINFO_ANS.ITEM_FAM_INVENTORY:
                RecvFamInventory(_pac);
                break;
            case (int)GUILDINFO_ANS.ITEM_FAM_CHANGE_PROFILE:
                RecvChangeFamProfile(_pac);
                break;
        }
    }

    /// <summary>
    /// The callback runs before the state is reset. Inside the callback, m_isWaiting is still true
    /// and Complete keeps its earlier value, and anything the callback writes to these two fields
    /// is overwritten right after.
    /// </summary>
    public override void Success()
    {
        if (SuccessCallback != null)
        {
            SuccessCallback();
        }

        m_isWaiting = false;
        Complete = true;

        NetLoading.Inst.EndLoadingImmediately();
    }

    /// <summary>
    /// Mirrors Success in the same order, but runs FailureCallback.
    /// </summary>
    public override void Failure()
    {
        if (FailureCallback != null)
        {
            FailureCallback();
        }

        m_isWaiting = false;
        Complete = true;

        NetLoading.Inst.EndLoadingImmediately();
    }

    /// <summary>
    /// Sends a plain letter to the named user through MailManager, with the fixed title "no title",
    /// an item amount of 0, DAY.NONE and PRICE_TYPE.NONE.
    /// </summary>
    private void SendMail(string _tagetName, string _msg)
    {
        MailManager.Inst.SendMail(eMailType.Mail_Letter, _tagetName, "no title", _msg, eItemType.Item_Beat, 0, DAY.NONE, PRICE_TYPE.NONE);
    }

    /// <summary>
    /// Does not call OnComponent or set m_isWaiting, so no callbacks follow; results reach the UI
    /// through EventHub. GAMEMONEY sends FAM_EVENT_DONATE_INFO_SEND and any other type sends
    /// FAM_EVENT_DONATE. For example, CASH with 500 sends FAM_EVENT_DONATE followed by 500.
    /// </summary>
    public void SendDonation(PRICE_TYPE type, uint amount)
    {
        isDonationSend = true;
        NetLoading.Inst.StartLoading();
        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (int)PacketType.CS_REQ_GUILD;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)(type == PRICE_TYPE.GAMEMONEY ? GUILD_REQ.FAM_EVENT_DONATE_INFO_SEND : GUILD_REQ.FAM_EVENT_DONATE));
        pac.Write(amount);
        pac.Send();
    }

    private void RecvDonation(Packet _pac, PRICE_TYPE type)
    {
        if (isDonationSend)
        {
            NetLoading.Inst.EndLoadingImmediately();
            isDonationSend = false;
        }
        // Outside the fam menu, the answer is dropped before anything is read, so even this
        // client's own error codes show no popup there.
        if (UIManager.Inst.m_State != MenuState.FAM)
        {
            return;
        }
        int result = _pac.ReadAsUInt08();
        // Codes 14 and 15 share the full-fund message and codes 16 and 17 share the shortage
        // message. Any code not listed shows "Error : " followed by the number.
        if (result != 1)
        {
            switch (result)
            {
                case 7:
                    UIManager.Inst.Popup_Message(TextEnum.FamEvent_Donation_NotFamUser);
                    break;
                case 9:
                    UIManager.Inst.Popup_Message(TextEnum.FamEvent_Donation_NonexistentFam);
                    break;
                case 14:
                case 15:
                    UIManager.Inst.Popup_Message(TextEnum.FamEvent_Donation_FamMoneyFull);
                    break;
                case 16:
                case 17:
                    UIManager.Inst.Popup_Message(TextEnum.FamEvent_Donation_MoneyShortage);
                    break;
                case 18:
                    UIManager.Inst.Popup_Message(TextEnum.FamEvent_Donation_PointShortage);
                    break;
                case 2:
                    UIManager.Inst.Popup_Message(TextEnum.Fam_Error_Destroy_Unknown);
                    break;
                default:
                    UIManager.Inst.Popup_Message("Error : " + result);
                    break;
            }
            return;
        }

        // The fam name is read and not used. The next uint is added to the balance picked by type.
        // For example, FamBeat 1000 plus 250 gives 1250. A value above int.MaxValue turns negative
        // when cast to int in the default unchecked context.
        string fam = _pac.ReadAsString(60);
        if (type == PRICE_TYPE.GAMEMONEY)
        {
            FamManager.Inst.m_FamInfo.FamBeat += (int)_pac.ReadAsUInt32();
        }
        else
        {
            FamManager.Inst.m_FamInfo.FamCash += (int)_pac.ReadAsUInt32();
        }
        ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO);
        EventHub.FamDonation(type);
    }

    /// <summary>
    /// The layout is the event type as a uint, a 60-byte title, the date as a uint, then whatever
    /// rewardInfo.DataToWrite appends, which must come last. rewardInfo must not be null, because
    /// the loading indicator has already started when it is used.
    /// </summary>
    public void SendEventOpen(FAM_EVENT_TYPE eventType, string eventTitle, uint eventDate, FamEvent_RewardInfo rewardInfo)
    {
        isEventOpenSend = true;
        NetLoading.Inst.StartLoading();
        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (int)PacketType.CS_REQ_GUILD;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)GUILD_REQ.FAM_EVENT_OPEN);
        pac.Write((uint)eventType);
        pac.Write(eventTitle, 60);
        pac.Write(eventDate);
        rewardInfo.DataToWrite(pac);
        pac.Send();
    }

    /// <summary>
    /// Follows the same flag and menu rules as RecvDonation. Codes 11 and 12 share the
    /// money-shortage message, and code 1 raises EventHub.FamEventOpen.
    /// </summary>
    private void RecvEventOpen(Packet _pac)
    {
        if (isEventOpenSend)
        {
            NetLoading.Inst.EndLoadingImmediately();
            isEventOpenSend = false;
        }
        if (UIManager.Inst.m_State != MenuState.FAM)
        {
            return;
        }
        int result = _pac.ReadAsUInt08();
        if (result != 1)
        {
            switch (result)
            {
                case 2:
                    UIManager.Inst.Popup_Message(TextEnum.Fam_Error_Destroy_Unknown);
                    break;
                case 3:
                    UIManager.Inst.Popup_Message(TextEnum.FamEvent_Open_PeopleShortage);
                    break;
                case 11:
				case 12:
                    UIManager.Inst.Popup_Message(TextEnum.FamEvent_Open_MoneyShortage);
                    break;
                default:
                    UIManager.Inst.Popup_Message("Error : " + result);
                    break;
            }
            return;
        }
        EventHub.FamEventOpen();
    }

    /// <summary>
    /// Requests the donation event info. There is no flag here, and RecvEventInfo ends the loading
    /// indicator every time.
    /// </summary>
    public void SendEventInfo()
    {
        NetLoading.Inst.StartLoading();
        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (int)PacketType.CS_REQ_GUILD2;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)GUILDINFO_REQ.FAM_EVENT_DONATE_INFO);
        pac.Send();
    }

    /// <summary>
    /// Unlike the other event answers, this one has no menu check, so an error popup shows in any
    /// UI state. On code 1, FamEventInfoData parses the rest of the packet.
    /// </summary>
    private void RecvEventInfo(Packet _pac)
    {
        NetLoading.Inst.EndLoadingImmediately();

        int result = _pac.ReadAsUInt08();
        if (result != 1)
        {
            UIManager.Inst.Popup_Message("Error : " + result);
            return;
        }
        EventHub.FamEventInfo(new FamEventInfoData(_pac));
    }

    public void SendFamEventCalculate()
    {
        isEventCalculateSend = true;
        NetLoading.Inst.StartLoading();
        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (int)PacketType.CS_REQ_GUILD;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)GUILD_REQ.FAM_EVENT_CALCULATE);
        pac.Send();
    }

    private void RecvFamEventCalculate(Packet _pac)
    {
        // sendCalculate remembers whether this client sent the request, because the flag is
        // cleared before the menu check. Only the requester gets the success popup; every client
        // in the fam menu gets EventHub.FamEventCalculate.
        bool sendCalculate = false;
        if (isEventCalculateSend)
        {
            NetLoading.Inst.EndLoadingImmediately();
            isEventCalculateSend = false;
            sendCalculate = true;
        }
        if (UIManager.Inst.m_State != MenuState.FAM)
        {
            return;
        }
        int result = _pac.ReadAsUInt08();
        if (result != 1)
        {
            UIManager.Inst.Popup_Message("Error : " + result);
            return;
        }
        if (sendCalculate)
        {
            UIManager.Inst.Popup_Message(TextManager.Inst.GetText(TextEnum.FamEvent_Contribution_Success));
        }
        EventHub.FamEventCalculate();
    }

    /// <summary>
    /// All FAMPROFILEITEM entries are removed before sending, so the inventory is rebuilt from the
    /// answer alone. If the answer fails, those entries stay empty.
    /// </summary>
    public void ReqFamInventory()
    {
        NetLoading.Inst.StartLoading();
        m_isWaiting = true;

        ItemManager.Inventory.RemoveInven(TABLE_TYPE.FAMPROFILEITEM);

        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (int)PacketType.CS_REQ_GUILD2;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)GUILDINFO_REQ.ITEM_FAM_INVENTORY);
        pac.Send();
    }

    public void RecvFamInventory(Packet _pac)
    {
        // The result and the item count are single bytes, so one answer carries at most 255 items.
        // A count of 0 goes straight to Success.
        byte Result = _pac.ReadAsByte();
        if (Result == 1)
        {
            byte max = _pac.ReadAsByte();
            if (max == 0)
            {
                Success();
            }
            else
            {
                for (int i = 0; i < max; ++i)
                {
                    // Each item record is a uint id, a ulong slot index, a byte component type, a
                    // byte validity, a uint amount and a 60-byte expiration string. All six fields
                    // are read even when some are not used, to stay aligned.
                    uint id = _pac.ReadAsUInt32();
                    ulong slotIdx = _pac.ReadAsUInt64();
                    byte componentType = _pac.ReadAsByte();
                    byte validity = _pac.ReadAsByte();
                    uint amount = _pac.ReadAsUInt32();
                    string expiration = _pac.ReadAsString(60);

                    // The slot index is cast from ulong to int and the amount from uint to int,
                    // which keeps only the low 32 bits in the default unchecked context.
                    ItemTableClass item = new ItemTableClass(TABLE_TYPE.FAMPROFILEITEM, (int)id, componentType);
                    ItemManager.Inventory.AddInven(item, (int)slotIdx);
                    ItemManager.Inventory.SetItemCount(item.TableType, item.ID, (int)amount);
                    if (validity == 0 || validity == 1)    // 무기한 or 보유중(서버에서 주는 값에 오류가 있어서 예외처리하드라도)
                    {
                        // For validity 0 or 1, the server's expiration string is replaced by this
                        // fixed label; every other validity keeps the server string.
                        item.Expiration = "무기한";
                    }
                    else
                    {
                        item.Expiration = expiration;
                    }
                }
                Success();
            }
        }
        else
        {
            Failure();
        }
    }

    /// <summary>
    /// Skin and background are cast to uint when written, so a negative value such as -1 is sent as
    /// 4294967295.
    /// </summary>
    public void ReqChangeFamProfile(int skin, int background)
    {
        NetLoading.Inst.StartLoading();
        m_isWaiting = true;

        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (int)PacketType.CS_REQ_GUILD2;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)GUILDINFO_REQ.ITEM_FAM_CHANGE_PROFILE);
        pac.Write((uint)skin);
        pac.Write((uint)background);
        pac.Send();
    }

    /// <summary>
    /// Only the result byte is read. Code 1 calls Success and any other calls Failure; m_FamInfo's
    /// skin and background are not changed here.
    /// </summary>
    public void RecvChangeFamProfile(Packet _pac)
    {
        byte Result = _pac.ReadAsByte();
        if (Result == 1)
        {
            Success();
        }
        else
        {
            Failure();
        }
    }
}
