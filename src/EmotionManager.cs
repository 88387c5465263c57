/*
 * Plays character emotions and coordinates group, couple and dual-ride interactions between
 * players in a room. Start copies the emotion, animation and facial tables from BinaryDataReader
 * and subscribes handlers on EventHub, so every lookup method depends on Start having run first.
 * Outgoing requests go either straight to the network component or through ItemManager item use,
 * and the server's reply returns through the subscribed handlers, which read the target and
 * emotion IDs recorded when the request was made. Group and couple proposals share state across
 * calls: the member list, the proposal flag, the required participant count and the chosen group
 * animation. Dual-ride methods forward packets and mirror the resulting master and slave UIDs into
 * PlayerInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scene component reached through the static Inst. Inst is assigned only in Start, so other code
/// that uses Inst before then sees null.
/// </summary>
public class EmotionManager : MonoBehaviour
{
    public                                      enum                    EmotionType { None, Group, Couple }
    
    /// <summary>
    /// Keyed first by figure and then by emotion name. The string overload of GetEmotionAniInfo
    /// reads it by key, while the int overload scans the inner values for a matching ID.
    /// </summary>
    private                                     Dictionary<FIGURE, Dictionary<string, EmotionAniInfo>> m_EmotionAni;    // 애니메이션을 사용하지 않으면 null 값을 보내준다.
    /// <summary>
    /// The outer key is the emotion name and the inner key is the ride name. GetRideFacialAni
    /// checks both levels before indexing.
    /// </summary>
    private                                     Dictionary<string, Dictionary<string, List<FacialAnimation>>> m_RideFacialAni;
    /// <summary>
    /// Unlike the other tables, this one is filled entry by entry in Start into a dictionary whose
    /// comparer ignores case under the invariant culture. As a result, lookups by emotion name here
    /// match regardless of letter case.
    /// </summary>
    private                                     Dictionary<string, Dictionary<FIGURE, List<FacialAnimation>>> m_FacialAni = new Dictionary<string, Dictionary<FIGURE, List<FacialAnimation>>>(System.StringComparer.InvariantCultureIgnoreCase);         // 페이셜 애니메이션 테이블.
    /// <summary>
    /// Assigned directly from the reader, so key comparison follows whatever comparer the reader
    /// built.
    /// </summary>
    private                                     Dictionary<string, Dictionary<FIGURE, List<FacialAnimation>>> m_FacialAni_Premium;         // 프리미엄 페이셜 애니메이션 테이블.
    /// <summary>
    /// Keyed by emotion ID. Several methods index it directly, and an unknown ID throws
    /// KeyNotFoundException there; GetEmotionInfo and PlayEmotion check the key first.
    /// </summary>
    private                                     Dictionary<int, EmotionInfo> m_Emotion;                                 // 이모션 정보 테이블.
    /// <summary>
    /// Keyed by group animation ID. It is also searched by group name and type.
    /// </summary>
    private                                     Dictionary<int, GroupAniInfo> m_GroupEmotion;                           // 그룹 이모션 정보.
    /// <summary>
    /// Created in Start and disposed in Destroy; every outgoing emotion and dual-ride packet goes
    /// through it.
    /// </summary>
    private                                     NetComponent_Emotion    m_NetEmotion;
    /// <summary>
    /// Chosen by SetGroupAniInfo for the current non-couple proposal and left null if the lookup
    /// fails. The Count of its targetPosName is the number of participants needed to start.
    /// </summary>
    private                                     GroupAniInfo            groupAnimInfo = null;
    /// <summary>
    /// Set when a proposal is sent and cleared by GroupEmotionCancel. While it is false, RemoveUser
    /// and RecvGroupEmotionResponse do nothing.
    /// </summary>
    private                                     bool                    isGroupProposal = false;
    /// <summary>
    /// Holds the user whose proposal this client last accepted, or its own UID after it proposes; 0
    /// means none. It is reset to 0 once a play is sent.
    /// </summary>
    private                                     uint                    groupAniAccetpTargetUserId = 0;
    /// <summary>
    /// UIDs that have joined the open proposal, always starting with the local player. Its Count is
    /// compared with the slot count to decide when to start.
    /// </summary>
    private                                     List<uint>              groupMembers = new List<uint>();
    /// <summary>
    /// RoomNum, ServerUID, Password and InvitationNicName are stored when a Doggebi alert is
    /// confirmed. DoggebiAccept and IDoggebiSceneLoadingCheck read them later.
    /// </summary>
    private                                     int                     RoomNum;
    private                                     uint                    ServerUID;
    private                                     string                  Password;
    private                                     string                  InvitationNicName = string.Empty;
    public static                               EmotionManager          Inst;

    /// <summary>
    /// Holds the loaded board object for the running group animation. Any previous board is
    /// destroyed before a new one is loaded.
    /// </summary>
    public                                      GameObject              GroupAniBoard { get; private set; }

    /// <summary>
    /// The required participant count shown by the waiting popup: the slot count for group
    /// emotions, 2 for couple poses, and 0 after a cancel.
    /// </summary>
    private                                     int                     WaitingStateCount;
    /// <summary>
    /// Together with m_PlayEmotionID, this records the target and emotion of the last request.
    /// EmotionItemUse and RecvDoggebi play these values when the server answers, so they must be
    /// set before any item use is sent.
    /// </summary>
    public                                      uint                    m_EmotionTagetUID;
    public                                      int                     m_PlayEmotionID;

    void                                        Start()
    {
        Inst                                    = this;

        m_EmotionAni                            = BinaryDataReader.EmotionAnimationTable;
        // Copying keeps the case-insensitive comparer created at the field rather than adopting
        // the reader's dictionary.
        foreach (KeyValuePair<string, Dictionary<FIGURE, List<FacialAnimation>>> pair in BinaryDataReader.FacialAniTable)
        {
            m_FacialAni.Add(pair.Key, pair.Value);
        }
        m_Emotion                               = BinaryDataReader.EmotionTable;
        m_GroupEmotion                          = BinaryDataReader.GroupEmotionTable;
        m_FacialAni_Premium                     = BinaryDataReader.FacialAniTable_Premium;
        m_RideFacialAni                         = BinaryDataReader.RideFacialAni;

        m_NetEmotion                            = new NetComponent_Emotion();
        // Each subscription here has a matching removal in Destroy, and the two lists must stay
        // paired.
        EventHub.Inst.OnEmotion                 += Emotion;
        EventHub.Inst.OnGroupEmotionProposal    += RecvGroupEmotionProposal;
        EventHub.Inst.OnGroupEmotionResponse    += RecvGroupEmotionResponse;
        EventHub.Inst.OnGroupEmotionPlay        += RecvGroupEmotionPlay;
        EventHub.Inst.OnEmotionItemUse          += EmotionItemUse;
        EventHub.Inst.OnEmotionWaitingRemoveUser += RemoveUser;
        EventHub.Inst.OnEmotionDoggebi          += RecvDoggebi;

        GroupAniBoard                           = null;
    }

    void                                        OnDestroy()
    {
        Destroy();
    }

    /// <summary>
    /// Disposes the network component and removes every handler that Start added. Without the
    /// removals, EventHub would keep delegates that point at this destroyed component.
    /// </summary>
    void                                        Destroy()
    {
        m_NetEmotion.Dispose();

        EventHub.Inst.OnEmotion                 -= Emotion;
        EventHub.Inst.OnGroupEmotionProposal    -= RecvGroupEmotionProposal;
        EventHub.Inst.OnGroupEmotionResponse    -= RecvGroupEmotionResponse;
        EventHub.Inst.OnGroupEmotionPlay        -= RecvGroupEmotionPlay;
        EventHub.Inst.OnEmotionItemUse          -= EmotionItemUse;
        EventHub.Inst.OnEmotionWaitingRemoveUser -= RemoveUser;
        EventHub.Inst.OnEmotionDoggebi          -= RecvDoggebi;
    }

    // 이모션 ID로 이모션에 대한 정보를 가져온다.
    public EmotionInfo                          GetEmotionInfo(int _id)
    {
        // Checks the key before reading, so an unknown ID logs a message and returns null instead
        // of throwing.
        if (m_Emotion.ContainsKey(_id))
        {
            return m_Emotion[_id];
        }
        DEBUG.Log("해당 아이디의 이모션 없음");
        return null;
    }

    public bool                                 IsEmotionItem(int _itemID)
    {
        // Linear scan that returns true as soon as any emotion's ServerSendSN equals the given
        // item ID, and false for an empty table.
        var enumerator = m_Emotion.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Value.ServerSendSN == _itemID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Entry point for playing an emotion. Permanent emotions are sent straight to the network,
    /// except IDs 50 and 51, which spend an item after extra checks. IDs 15 and 16 take the Doggebi
    /// item path. Every other emotion is consumed as an item and only plays when EmotionItemUse
    /// receives success.
    /// </summary>
    public void                                 PlayEmotion(uint _uid, int _emotionID)
    {
        // Returns at once; CheckUnloadDualRide calls PlayEmotion again after the ride is released,
        // and that second pass repeats every check below.
        if (PlayerInfo.Inst.m_isDualRide)
        {
            StartCoroutine(CheckUnloadDualRide(_uid, _emotionID));
            return;
        }

        // Any MyVIPSlot value other than -1 blocks the emotion and shows a message, before any
        // state is recorded.
        if(Singleton<WaitingRoomState>.Inst.MyVIPSlot != -1) {
            UIManager.Inst.Popup_Message(TextEnum.Emotion_Error_IsPlaying);
            return;
        }
        // These are stored before branching because the server replies handled elsewhere read
        // them, not the arguments.
        m_EmotionTagetUID = _uid;
        m_PlayEmotionID = _emotionID;
        if (m_Emotion.ContainsKey(_emotionID))
        {
            if (m_Emotion[_emotionID].Permanent)
            {
                // ID 50 is refused in anonymous mode and when GetBroochSlotNumber is -1; otherwise
                // the item is used with that slot number.
                if (_emotionID == 50)
                {
                    if (PlayerInfo.Inst.IsAnonymousMode)
                    {
                        UIManager.Inst.Popup_Message(TextEnum.Error_CannotUseThisGameMode);
                        return;
                    }
                    if (PlayerInfo.Inst.GetBroochSlotNumber == -1)
                    {
                        UIManager.Inst.Popup_Message(TextEnum.Emotion_NoneBrooch);
                        return;
                    }
                    ItemManager.Func.UseItem(
                        m_Emotion[_emotionID].ServerSendSN
                        , PlayerInfo.Inst.GetBroochSlotNumber
                        );
                }
                else if (_emotionID == 51)
                {
                    // ID 51 is refused in anonymous mode and when the collection is incomplete.
                    if (PlayerInfo.Inst.IsAnonymousMode)
                    {
                        UIManager.Inst.Popup_Message(TextEnum.Error_CannotUseThisGameMode);
                        return;
                    }
                    if (!CollectionManager.Inst.HasCompleteCollection)
                    {
                        UIManager.Inst.Popup_Message(TextEnum.Emotion_NoneCollection);
                        return;
                    }
                    ItemManager.Func.UseItem(
                        m_Emotion[_emotionID].ServerSendSN
                        );
                }
                else
                {
                    // Sent without an item. When the Emotion handler later sees a permanent
                    // emotion, it returns without changing any count.
                    m_NetEmotion.SetEmotion(m_EmotionTagetUID, m_PlayEmotionID);
                    m_NetEmotion.OnEvent();
                }
            }
            else if (_emotionID == 15 || _emotionID == 16)
            {
                // These two IDs are also refused in ranking match rooms, not only in anonymous
                // mode.
                if (PlayerInfo.Inst.IsAnonymousMode || PlayerInfo.Inst.InRankingMatchRoom)
                {
                    UIManager.Inst.Popup_Message(TextEnum.Error_CannotUseThisGameMode);
                    return;
                }
                ItemManager.Func.UseItemDoggebi(m_Emotion[_emotionID].ServerSendSN);
            }
            else
            {
                // Only the item-use request is sent here; the emotion plays when EmotionItemUse
                // reports success.
                ItemManager.Func.UseItem(
                    m_Emotion[_emotionID].ServerSendSN
                    , ItemUseType.Emotion
                    );
            }
        }
        else
        {
            DEBUG.Log("이모션매니저에 존재하지 않는 아이디" + _emotionID);
        }
    }

    // 듀얼라이드 상태인 경우에 대한 처리를 하도록 한다. 현재 이모션 ItemUse가 서버에 요청한뒤 떨어지기 까지 시간이 걸려서 딜레이를 주도록 한다.
    IEnumerator                                 CheckUnloadDualRide(uint _uid, int _emotionID)
    {
        // Touch input stays off for the whole wait and is turned back on only after the retried
        // PlayEmotion call.
        TouchCtrl.setTouchUI(false);
        SendDualRide_Unload();
        // Polls once per frame until PlayerInfo clears the dual-ride flag, then until the player's
        // CharAni finishes loading its dual-ride animation. Neither loop has a time limit.
        while (PlayerInfo.Inst.m_isDualRide)
        {
            yield return Yielders.EndOfFrame;
        }

        UserInfo_Room userroomInfo = FindObjectOfType<UserInfo_Room>();
        if (userroomInfo != null)
        {
            CharAni ca = userroomInfo.GetCharAni(PlayerInfo.Inst.SlotNumber);
            while (ca != null && ca.DualRideAniLoading)
            {
                yield return Yielders.EndOfFrame;
            }
        }

        PlayEmotion(_uid, _emotionID);
        TouchCtrl.setTouchUI(true);
    }

    public void                                 GroupEmotionCancel(bool isRemoveGroupAniInfo = true)
    {
        // Only the proposal flag and the waiting count are reset; groupMembers and
        // groupAniAccetpTargetUserId keep their values.
        isGroupProposal = false;
        WaitingStateCount = 0;
    }

    /// <summary>
    /// An empty nickname sends the stored target and emotion from the last PlayEmotion call. A
    /// non-empty nickname raises an alert instead, and confirming it stores the room details and
    /// asks yes or no. The alert shows the nickname only for the couple item, and "???" otherwise.
    /// </summary>
    private void RecvDoggebi(int itemId, string nicName, uint serverUID, uint roomNumber, string passward)
    {
        if (PlayerInfo.Inst.IsAnonymousMode || PlayerInfo.Inst.InRankingMatchRoom)
        {
            return;
        }
        // The VIP slot check applies only in game; outside the game a held slot does not block
        // this handler.
        if (SceneManager.IsIngame && Singleton<WaitingRoomState>.Inst.MyVIPSlot != -1)
        {
            return;
        }
		if(nicName == string.Empty){
			m_NetEmotion.SetEmotion(m_EmotionTagetUID, m_PlayEmotionID);
			m_NetEmotion.OnEvent();
			
		}else{
		MailAlert.Inst.AlertDoggebi(itemId == GameDefine.CoupleDoggebiItemID ? nicName : "???", ()=>{
        InvitationNicName = nicName;
        RoomNum = (int)roomNumber;
        ServerUID = serverUID;
        Password = passward;
        // Subscribed just before the popup opens. DoggebiAccept unsubscribes on its first call, so
        // each subscription handles exactly one answer.
        EventHub.Inst.OnYesOrNoSquence += DoggebiAccept;
        if (itemId == GameDefine.CoupleDoggebiItemID)
        {
            UIManager.Inst.Popup_YesOrNo(string.Format(TextManager.Inst.GetText(TextEnum.Emotion_DoGGebiSuggest1), nicName), null);
        }
        else
        {
            UIManager.Inst.Popup_YesOrNo(TextManager.Inst.GetText(TextEnum.Emotion_DoGGebiSuggest2), null);
        }
	});
	}
}

    /// <summary>
    /// Checks the mode again when the answer arrives, because it is evaluated separately from the
    /// check in RecvDoggebi. On acceptance it creates a GameObject registered with SceneManager,
    /// adds NetScenario_Together, and moves to the stored server, room and password.
    /// </summary>
    private void DoggebiAccept(bool isAccept)
    {
        EventHub.Inst.OnYesOrNoSquence -= DoggebiAccept;
        if (isAccept)
        {
            if (PlayerInfo.Inst.IsAnonymousMode || PlayerInfo.Inst.InRankingMatchRoom)
            {
                UIManager.Inst.Popup_Message(TextEnum.Error_CannotUseThisGameMode);
                return;
            }
            UIManager.Inst.CloseSlideMenu_Immediately();
            var go = new GameObject("Doggebi");
            SceneManager.Inst.AddObject = go;
            var netScenario = go.AddComponent<NetScenario_Together>();
            // The callback starts the loading check whatever isSuccess holds.
            netScenario.GotoMine(ServerUID, RoomNum, Password, (isSuccess) =>
                {
                    StartCoroutine(IDoggebiSceneLoadingCheck());
                });
        }
    }

    /// <summary>
    /// Waits one frame at a time while SceneManager is loading, then posts a waiting-room message
    /// with the inviter's nickname followed by the local player's.
    /// </summary>
    private                                     IEnumerator IDoggebiSceneLoadingCheck()
    {
        while(SceneManager.Inst.Loading)
        {
            yield return null;
        }
        EventHub.SendWaitingRoomMessage(string.Format(TextManager.Inst.GetText(TextEnum.Emotion_DoGGebiSuccess), InvitationNicName, PlayerInfo.Inst.NickName), string.Empty);
    }

    // this uid잠수 or 퇴장
    void                                        RemoveUser(uint _uid)
    {
        // Acts only while a proposal is open and only for listed members. It removes the member,
        // refreshes the popup, and posts a refusal message.
        if (isGroupProposal)
        {
            if (groupMembers.Contains(_uid))
            {
                groupMembers.Remove(_uid);
                if(WaitingRoomMiniPopup.inst != null)
                {
                    WaitingRoomMiniPopup.inst.CurrentWaitingState(WaitingStateCount, groupMembers);
                    // Reads the nickname from m_UserDic, so the user must still be in that
                    // dictionary when this runs, or the indexer throws.
                    string messageBuffer = string.Format(TextManager.Inst.GetText(TextEnum.GroupEmotion_Repuse), Waitingroom_State.Inst.m_UserDic[_uid].NickName);
                    EventHub.SystemMessage(messageBuffer);
                }

            }
        }
    }

    /// <summary>
    /// The argument is used as an emotion ID key into m_Emotion. The type is "AD" when
    /// FigureKidRatio is below 1.0 and "Kid" otherwise; for example, 0.5 gives "AD" and 1.0 gives
    /// "Kid". Any failure leaves groupAnimInfo null.
    /// </summary>
    void                                        SetGroupAniInfo(int _uid)
    {
        groupAnimInfo = null;
        EmotionInfo emotionInfo = m_Emotion[_uid];
        if (emotionInfo.GroupName == string.Empty)
        {
            Debug.LogError("이모션 테이블 GroupName컬럼의 값이 없습니다.");
            return;
        }
        string type = (Waitingroom_State.Inst.FigureKidRatio < 1.0f) ? "AD" : "Kid";
        GroupAniInfo groupEmotion = GetGroupEmotion(emotionInfo.GroupName, type);
        if (groupEmotion == null)
        {
            Debug.LogError(string.Format("해당 조건의 그룹에니메이션 데이터가 없습니다. 그룹이름 : {0}, 타입 : {1}", emotionInfo.GroupName, type));
            return;
        }
        groupAnimInfo = groupEmotion;
    }

    // 내가 유저들에게 그룹 이모션을 사용할 것이라고 알림.
    public void                                 SendGroupEmotionProposal(uint _targetUid, EmotionInfo _info)
    {
        if (WaitingRoomMiniPopup.inst.isShow)
            return;

        groupMembers.Clear();
        groupMembers.Add(PlayerInfo.Inst.m_UID);
        m_PlayEmotionID = _info.ID;
        if (!_info.isCouplePose)
        {
            SetGroupAniInfo(_info.ID);

            // For example, four target positions mean four participants including the proposer,
            // and the proposal starts when groupMembers reaches 4.
            WaitingStateCount = groupAnimInfo.targetPosName.Count;
            foreach (var pair in Waitingroom_State.Inst.m_UserDic)
            {
                // The local player is handled locally instead of over the network: the popup is
                // refreshed, the local proposal event is raised, and the proposal is marked open.
                // Every other user in the room gets a network proposal.
                if (pair.Value.m_UID == PlayerInfo.Inst.m_UID)
                {
                    if(WaitingRoomMiniPopup.inst != null)
                    {
                        WaitingRoomMiniPopup.inst.CurrentWaitingState(WaitingStateCount, groupMembers);
                    }
                    EventHub.GroupEmotionProposal(_info.ID, pair.Value.m_UID);
                    isGroupProposal = true;
                    // Recording the local UID here means that accepting another user's proposal
                    // later first sends a refusal with ID 0 addressed to the local UID.
                    groupAniAccetpTargetUserId = PlayerInfo.Inst.m_UID;
                    continue;
                }
                m_NetEmotion.SendGroupEmotionProposal((uint)_info.ID, pair.Value.m_UID);
            }
        }
        else
        {
            // A couple pose cannot target the local player. The count is fixed at 2, and only the
            // chosen target receives the proposal.
            if (PlayerInfo.Inst.m_UID == _targetUid)
            {
                UIManager.Inst.Popup_Message(TextEnum.Emotion_CoupleNoChoice);
                return;
            }
            WaitingStateCount = 2;
            if(WaitingRoomMiniPopup.inst != null)
            {
                WaitingRoomMiniPopup.inst.CurrentWaitingState(WaitingStateCount, groupMembers);
            }
            EventHub.GroupEmotionProposal(_info.ID, PlayerInfo.Inst.m_UID);
            isGroupProposal = true;
            m_NetEmotion.SendGroupEmotionProposal((uint)_info.ID, _targetUid);
        }
    }

    // 상대가 그룹 이모션을 사용한다고 알림.
    void                                        RecvGroupEmotionProposal(int _emotionID, uint _tagetUser)
    {
        // A proposal arriving from a user drops that user from the local proposal. RemoveUser
        // ignores the call unless a proposal is open and the user is a member.
        RemoveUser(_tagetUser);
    }	

    // 그룹 이모션에 대한 답.
    public void                                 SendGroupEmotionResponse(uint id, uint userId, bool isAccept)
    {
        // When accepting a user other than the one recorded, a refusal with ID 0 is sent to the
        // recorded user first, and then the record switches. For example, after accepting user 7,
        // accepting user 9 sends refusal (0, 7) and then acceptance (id, 9). Refusals leave the
        // record unchanged.
        if (isAccept)
        {
            if (groupAniAccetpTargetUserId != 0 && groupAniAccetpTargetUserId != userId)
            {
                m_NetEmotion.SendGroupEmotionResponse(0, groupAniAccetpTargetUserId, false);
            }

            groupAniAccetpTargetUserId = userId;
        }
        m_NetEmotion.SendGroupEmotionResponse(id, userId, isAccept);
    }
    
    // 유저중 하나가 그룹 이모션을 사용하겠다고 보내옴. 주의 : _tagetUser == 상대에대한 값이 아니라 알림을 보낸 상대방임.
    void                                        RecvGroupEmotionResponse(int _emotionID, uint _tagetUser, bool isAccept)
    {
        // Only the proposing client handles responses, and senders no longer in the room are
        // ignored.
        if (!isGroupProposal)
            return;
        if (!Waitingroom_State.Inst.m_UserDic.ContainsKey(_tagetUser))
            return;

        string messageBuffer = string.Empty;
        if (isAccept)
        {
            // An acceptance for a different emotion than the one proposed is dropped without any
            // message.
            if (m_PlayEmotionID != _emotionID)
                return;

            if (m_Emotion.ContainsKey(_emotionID) == false)
            {
                Debug.LogError("RecvGroupEmotionResponse _emotionID : " + _emotionID);
                return;
            }
            bool isCouplePose = m_Emotion[_emotionID].isCouplePose;

            // The Contains check keeps duplicate acceptances from being counted twice.
            if (!groupMembers.Contains(_tagetUser))
                groupMembers.Add(_tagetUser);
            if (!isCouplePose)
            {
                messageBuffer = string.Format(TextManager.Inst.GetText(TextEnum.GroupEmotion_Accept), Waitingroom_State.Inst.m_UserDic[_tagetUser].NickName);

                // this discretion emotion group(for Proper time in lobby)
                if (groupAnimInfo.targetPosName.Count == groupMembers.Count)
                {
                    if (PlayerInfo.Inst.m_isDualRide)
                    {
                        TouchCtrl.setTouchUI(false);
                        SendDualRide_Unload();
                        // The delay coroutine replays this same call once the ride is released.
                        // Because the sender is already in groupMembers, the replay does not add
                        // it again.
                        StartCoroutine(RecvGroupEmotionResponse_Delay(_emotionID, _tagetUser, isAccept));
                        return;
                    }

                    if (m_Emotion[_emotionID].Permanent)
                    {
                        m_NetEmotion.SendGroupEmotionPlay((uint)_emotionID, (uint)groupAnimInfo.ID, groupMembers);
                    }
                    else
                    {
                        // For consumable emotions only the item is used here; EmotionItemUse sends
                        // the play packet with groupMembers after the server reports success.
                        ItemManager.Func.UseItem(
                            m_Emotion[_emotionID].ServerSendSN
                            , ItemUseType.Emotion
                            );
                    }
                    if(WaitingRoomMiniPopup.inst != null)
                    {
                        WaitingRoomMiniPopup.inst.Close();
                    }
					groupAniAccetpTargetUserId = 0;
                }
            }
            else
            {
                // Couple poses start on the first matching acceptance without any count check.
                if (PlayerInfo.Inst.m_isDualRide)
                {
                    TouchCtrl.setTouchUI(false);
                    SendDualRide_Unload();
                    StartCoroutine(RecvGroupEmotionResponse_Delay(_emotionID, _tagetUser, isAccept));
                    return;
                }

                if(WaitingRoomMiniPopup.inst != null)
                {
                    WaitingRoomMiniPopup.inst.Close();
                }
                // UseCoupleShop also lets a couple pose skip item use. The group animation ID
                // falls back to 0 when groupAnimInfo is null.
                if (m_Emotion[_emotionID].Permanent || m_Emotion[_emotionID].UseCoupleShop)
                {
                    m_NetEmotion.SendGroupEmotionPlay((uint)_emotionID, (uint)(groupAnimInfo == null ? 0 : groupAnimInfo.ID), groupMembers);
                }
                else
                {
                    ItemManager.Func.UseItem(
                        m_Emotion[_emotionID].ServerSendSN
                        , ItemUseType.Emotion
                        );
                }
				groupAniAccetpTargetUserId = 0;
            }
        }
        else
        {
            // A refusal removes the sender and rebuilds the refusal message.
            if (groupMembers.Contains(_tagetUser))
            {
                groupMembers.Remove(_tagetUser);
            }
            WaitingRoomMiniPopup.inst.CurrentWaitingState(WaitingStateCount, groupMembers);
            messageBuffer = string.Format(TextManager.Inst.GetText(TextEnum.GroupEmotion_Repuse), Waitingroom_State.Inst.m_UserDic[_tagetUser].NickName);
        }

        // A message exists only for a non-couple acceptance or a refusal, so a couple acceptance
        // posts nothing.
        if(WaitingRoomMiniPopup.inst != null && messageBuffer != string.Empty)
        {
            WaitingRoomMiniPopup.inst.CurrentWaitingState(WaitingStateCount, groupMembers);
            EventHub.SystemMessage(messageBuffer);
        }
    }

    /// <summary>
    /// Polls every frame until the dual ride ends, then replays the response and restores the touch
    /// input that the caller turned off.
    /// </summary>
    private                                     IEnumerator RecvGroupEmotionResponse_Delay(int _emotionID, uint _tagetUser, bool isAccept)
    {
        while (PlayerInfo.Inst.m_isDualRide)
        {
            yield return null;
        }

        RecvGroupEmotionResponse(_emotionID, _tagetUser, isAccept);
        TouchCtrl.setTouchUI(true);
    }

    private                                     IEnumerator RecvGroupEmotionPlay_Delay(int _emotionID, int _groupAnimID, List<uint> ids, UserInfo_Room ir)
    {
        // Waits while CheckAniChange still reports true for these users. RecvGroupEmotionPlay then
        // checks again and can defer once more.
        while (ir.CheckAniChange(ids))
        {
            yield return Yielders.EndOfFrame;
        }
        RecvGroupEmotionPlay(_emotionID, _groupAnimID, ids);
    }

    // How to Play GroupEmotion v0.5
    // this discretion emotion group(for Proper time in lobby)
    void                                        RecvGroupEmotionPlay(int _emotionID, int _groupAnimID, List<uint> ids)
    {
        // Any participant still changing animation delays the whole play.
        UserInfo_Room ir = FindObjectOfType<UserInfo_Room>();
        if (ir != null && ir.CheckAniChange(ids))
        {
            StartCoroutine(RecvGroupEmotionPlay_Delay(_emotionID, _groupAnimID, ids, ir));
            return;
        }

        // group emotion
        if (!m_Emotion[_emotionID].isCouplePose)
        {
            GroupAniInfo groupInfo = GetGroupEmotion(_groupAnimID);
            if (groupInfo == null)
            {
                Debug.LogError("존재하지 않는 그룹에니메이션 아이디 : " + _groupAnimID);
                return;
            }
            if (GroupAniBoard != null)
            {
                // With an argument, this resolves to Unity's Object.Destroy rather than the
                // class's own parameterless Destroy.
                Destroy(GroupAniBoard);
            }

            // The asset loads asynchronously, so the code below runs in the callback and not
            // before this call returns.
            AssetBundleLoader.Inst.LoadAsset(groupInfo.ABInfo, groupInfo.ID,
                (GameObject go, int id) =>
                {
                    GroupAniBoard = go;
                    Transform board = GroupAniBoard.transform;
                    board.localEulerAngles = new Vector3(0, -180, 0);

                    List<Transform> m_HeroObj = new List<Transform>();
                    // Collects children Hero_1 through Hero_n, where n is the number of ids. For
                    // example, three ids give Hero_1, Hero_2 and Hero_3 in that order. A missing
                    // child adds a null entry.
                    for (int i = 1; i <= ids.Count; i++)
                    {
                        m_HeroObj.Add(board.FindChild("Hero_" + i));
                    }
                    // Only participants lose input: joystick and restore touches are cancelled and
                    // UI touch is turned off before the animation event is raised.
                    if (ids.Contains(PlayerInfo.Inst.m_UID))
                    {
                        if (Joystick.inst != null)
                        {
                            Joystick.inst.CancelTouch(true);
                        }
                        if (UIRestore.inst != null)
                        {
                            UIRestore.inst.CancelTouch(true);
                        }

                        TouchCtrl.setTouchUI(false);
                    }
                    EventHub.GroupEmotionPlayAnim(_emotionID, _groupAnimID, ids, m_HeroObj);
                }
            );
        }
        else
        {
            if (ids.Contains(PlayerInfo.Inst.m_UID))
            {
                if (Joystick.inst != null)
                {
                    Joystick.inst.CancelTouch(true);
                }
                if (UIRestore.inst != null)
                {
                    UIRestore.inst.CancelTouch(true);
                }

                TouchCtrl.setTouchUI(false);
            }
            // Couple poses load no board and pass null for the hero positions.
            EventHub.GroupEmotionPlayAnim(_emotionID, _groupAnimID, ids, null);
        }
    }

    // Function 이모션
    public void                                 PlayEmotion_Function(uint targetUID, int emotionID)
    {
        // Bypasses the VIP slot, dual-ride and item checks in PlayEmotion, and does not update
        // m_EmotionTagetUID or m_PlayEmotionID.
        m_NetEmotion.SetEmotion(targetUID, emotionID);
        m_NetEmotion.OnEvent();
    }

    // 이모션 아이템을 사용하고 이모션 사용결과를 받았다.
    void                                        EmotionItemUse(int _serverSendSN, bool _success)
    {
        // The VIP slot check runs before the result is read, so a held slot blocks the play even
        // after a successful item use.
        if (Singleton<WaitingRoomState>.Inst.MyVIPSlot != -1)
        {
            UIManager.Inst.Popup_Message(TextEnum.Emotion_Error_IsPlaying);
            return;
        }
        if (_success)
        {
            // The server serial number is not compared; the result is applied to m_PlayEmotionID
            // as recorded last. GROUP and TOGETHER types send a group play with the current
            // members, and all other types send a single emotion. On failure nothing is sent.
            EMOTION_TYPE _type = m_Emotion[m_PlayEmotionID].Type;
            if (_type == EMOTION_TYPE.GROUP || _type == EMOTION_TYPE.TOGETHER)
            {
                m_NetEmotion.SendGroupEmotionPlay((uint)m_PlayEmotionID, (uint)(groupAnimInfo == null ? 0 : groupAnimInfo.ID), groupMembers);
            }
            else
            {
                m_NetEmotion.SetEmotion(m_EmotionTagetUID, m_PlayEmotionID);
                m_NetEmotion.OnEvent();
            }
        }
    }

    // 아이템 사용 성공 처리
    void                                        Emotion(int _emotionID, uint _PlayUser, uint _tagetUser)
    {
        // Only the local player's own emotions change counts. Permanent emotions return here, so
        // they never raise ChangeEmotionCount.
        if(PlayerInfo.Inst.m_UID == _PlayUser)
        {
            if (m_Emotion.ContainsKey(_emotionID))
            {
                if(m_Emotion[_emotionID].Permanent)
                {
                    return;
                }
                EventHub.ChangeEmotionCount(_emotionID, m_Emotion[_emotionID].Count); // 감정표현을 ItemQueue에서 ItemUse를 통해 처리하도록 변경함.
            }
            else
            {
                DEBUG.Log("이모션매니저에 존재하지 않는 아이디" + _emotionID);
            }
        }
    }

    // 이모션 타입으로 해당 타입의 이모션 정보를 가져온다.
    public List<EmotionInfo> GetEmotionInfoList(EMOTION_TYPE _type)
    {
        // Returns a new list, empty when nothing matches, in the table's enumeration order.
        List<EmotionInfo> _l = new List<EmotionInfo>();
        foreach (EmotionInfo _e in m_Emotion.Values)
        {
            if (_e.Type == _type)
            {
                _l.Add(_e);
            }
        }
        return _l;
    }

    //Special Type
    public List<EmotionInfo> GetSpecialEmotionInfoList(string _specialType)
    {
        List<EmotionInfo> _l = new List<EmotionInfo>();
        foreach (EmotionInfo _e in m_Emotion.Values)
        {
            // Matched against EmotionName with ordinary case-sensitive string equality.
            if (_e.EmotionName == _specialType)
            {
                _l.Add(_e);
            }
        }
        return _l;
    }

    // 캐릭터의 얼굴들과 몸의 애니메이션을 가져온다.
    public EmotionAniInfo GetEmotionAniInfo(string _Emotion, FIGURE _figure)
    {
        // A missing figure logs an error, while a missing emotion name returns null silently.
        if (m_EmotionAni.ContainsKey(_figure) == false)
        {
            Debug.LogError("EmotionManager.GetEmotionAniInfo, None Figure : " + _figure);
            return null;
        }
        if (m_EmotionAni[_figure].ContainsKey(_Emotion) == true)
        {
            return m_EmotionAni[_figure][_Emotion];
        }
        return null;
    }

    public EmotionAniInfo                       GetEmotionAniInfo(int _Emotion, FIGURE _figure)
    {
        if (m_EmotionAni.ContainsKey(_figure) == false)
        {
            Debug.LogError("EmotionManager.GetEmotionAniInfo, None Figure : " + _figure);
            return null;
        }

        // Linear scan that returns the first entry in enumeration order whose ID matches.
        foreach (KeyValuePair<string, EmotionAniInfo> pair in m_EmotionAni[_figure])
        {
            if (pair.Value.ID == _Emotion)
            {
                return pair.Value;
            }
        }
               
        return null;
    }

    // 페이셜 애니메이션 정보를 가져온다.
    public List<FacialAnimation> GetFacialAni(FIGURE _figure, string _emotion)
    {
        // The emotion lookup ignores case through the field's comparer. The figure is indexed
        // directly, so a figure missing under a known emotion throws KeyNotFoundException.
        if (m_FacialAni.ContainsKey(_emotion))
        {
            return m_FacialAni[_emotion][_figure];
        }
        return null;
    }

    // 프리미엄 페이셜 애니메이션 정보를 가져온다.
    public List<FacialAnimation> GetFacialAni_Premium(FIGURE _figure, string _emotion)
    {
        // Same shape as GetFacialAni, but key matching depends on the comparer of the reader's
        // dictionary.
        if(m_FacialAni_Premium.ContainsKey(_emotion))
        {
            return m_FacialAni_Premium[_emotion][_figure];
        }
        return null;
    }

    //라이드 페이셜 애니메이션 정보를 가져온다
    public List<FacialAnimation> GetRideFacialAni(string _rideName, string _emotion)
    {
        // Returns null when either the emotion or the ride name is absent.
        if (m_RideFacialAni.ContainsKey(_emotion))
        {
            if(m_RideFacialAni[_emotion].ContainsKey(_rideName))
            {
                return m_RideFacialAni[_emotion][_rideName];
            }
            return null; // 해당 라이드 표정 없음.
        }
        return null;
    }

    // 그룹 이모션 정보를 얻는다.
    public GroupAniInfo GetGroupEmotion(int id)
    {
        if (m_GroupEmotion.ContainsKey(id))
            return m_GroupEmotion[id];
        return null;
    }

    /// <summary>
    /// An empty type matches by group name alone. Otherwise both name and type must match, and the
    /// first hit in enumeration order wins. SetGroupAniInfo always passes "AD" or "Kid".
    /// </summary>
    public GroupAniInfo GetGroupEmotion(string groupName, string type = "")
    {
        foreach (var item in m_GroupEmotion)
        {
            if (type != string.Empty)
            {
                if (item.Value.groupName == groupName && item.Value.groupType == type)
                {
                    return item.Value;
                }
            }
            else
            {
                if (item.Value.groupName == groupName)
                {
                    return item.Value;
                }
            }
        }
        return null;
    }

    /// 듀얼라이드 패킷을 보낸다.
    public void                                 SendDualRideInfo()
    {
        m_NetEmotion.SendDualRideInfo();
    }

    /// 듀얼라이드 정보 요청에 대한 응답처리
    public void                                 RecvDualRideInfo(uint _reqUID)
    {
        // Only a master that has a slave responds, and it re-sends the ride pairing with itself as
        // master.
        if (PlayerInfo.Inst.m_DualRideSlaveUID != 0 && PlayerInfo.Inst.m_isDualRideMaster)
        {
            SendDualRide_Ride(PlayerInfo.Inst.m_UID, PlayerInfo.Inst.m_DualRideSlaveUID);
        }
    }

    /// 듀얼라이드 제안을 보낸다.
    public void                                 SendDualRideSuggestion(uint _targetUID)
    {
        m_NetEmotion.SendDualRide_Suggestion(_targetUID);
    }

    /// 듀얼라이드를 응답한다.
    public void                                 RecvDualRideSuggestion(uint _uid)
    {
        EventHub.DualRideSuggestion(_uid);
    }

    /// 듀얼라이드 제안에 대한 답
    public void                                 SendDualRideAnswer(uint _masterUID, bool _isAnswer)
    {
        m_NetEmotion.SendDualRide_Answer(_masterUID, _isAnswer);
    }
    
    /// 드라이드 제안에 대한 답을 얻는다.
    public void                                 RecvDualRideAnswer(uint _slaveUID, bool _isAnswer)
    {
        // Ignored when Waitingroom_State exists and has not requested dual-ride info; a null
        // Waitingroom_State lets the answer through.
        if (Waitingroom_State.Inst != null && !Waitingroom_State.Inst.m_isReqDualRideInfo)
            return;

        if (_isAnswer)
        {
            // Acts on a yes only when not already riding: it sends the ride packet and records the
            // slave.
            if (!PlayerInfo.Inst.m_isDualRide)
            {
                SendDualRide_Ride(PlayerInfo.Inst.m_UID, _slaveUID);
                PlayerInfo.Inst.m_DualRideSlaveUID = _slaveUID;
            }
        }
        else
        {
            UIManager.Inst.Popup_Message(TextEnum.DualRide_Refuse);
        }
    }

    /// 듀얼라이드를 한다.
    public void                                 SendDualRide_Ride(uint _masterUID, uint _slaveUID)
    {
        m_NetEmotion.SendDualRide_Ride(_masterUID, _slaveUID);
    }   

    /// 듀얼라이드에 대해서 처리한다.
    public void                                 RecvDualRide_Ride(uint _masterUID, uint _slaveUID)
    {
        // Uses the same gate as RecvDualRideAnswer.
        if (Waitingroom_State.Inst != null && !Waitingroom_State.Inst.m_isReqDualRideInfo)
            return;
        // The event is raised before the WaitingRoomState check, so listeners are notified even
        // when the UIDs below are not recorded.
        EventHub.DualRide(_masterUID, _slaveUID, true);
        if (Singleton<WaitingRoomState>.Inst == null)
            return;
        // Each side records its partner: the master stores the slave UID and the slave stores the
        // master UID.
        if (_masterUID == PlayerInfo.Inst.m_UID)
        {
            PlayerInfo.Inst.m_DualRideSlaveUID = _slaveUID;
        }
        if (_slaveUID == PlayerInfo.Inst.m_UID)
        {
            PlayerInfo.Inst.m_DualRideMasterUID = _masterUID;
        }
    }

    /// 듀얼라이드를 푼다.
    public void                                 SendDualRide_Unload()
    {
        // A recorded master UID means the local player is the slave, so Unload goes to the master.
        // Otherwise a recorded slave UID means the local player is the master, so Unload2 goes to
        // the slave. With neither recorded, nothing is sent.
        if (PlayerInfo.Inst.m_DualRideMasterUID != 0)
        {
            m_NetEmotion.SendDualRide_Unload(PlayerInfo.Inst.m_DualRideMasterUID);
        }
        else if (PlayerInfo.Inst.m_DualRideSlaveUID != 0)
        {
            m_NetEmotion.SendDualRide_Unload2(PlayerInfo.Inst.m_DualRideSlaveUID);
        }
    }  

    /// 듀얼라이드 해제에 대해서 처리한다.
    public void                                 RecvDualRide_Unload(uint _masterUID, uint _slaveUID)
    {
        // Uses the same gate as the other dual-ride receivers, and then raises the event with
        // false.
        if (Waitingroom_State.Inst != null && !Waitingroom_State.Inst.m_isReqDualRideInfo)
            return;

        EventHub.DualRide(_masterUID, _slaveUID, false);
        // Either side clears both UIDs and allows another unload packet to be sent.
        if (_masterUID == PlayerInfo.Inst.m_UID)
        {
            PlayerInfo.Inst.m_DualRideMasterUID = 0;
            PlayerInfo.Inst.m_DualRideSlaveUID = 0;
            Singleton<WaitingRoomState>.Inst.m_SendUnloadDualRidePacket = false; // 듀얼라이드 해제 패킷을 보낼 수 있도록 상태 변경함.
        }
        if (_slaveUID == PlayerInfo.Inst.m_UID)
        {
            PlayerInfo.Inst.m_DualRideMasterUID = 0;
            PlayerInfo.Inst.m_DualRideSlaveUID = 0;
            Singleton<WaitingRoomState>.Inst.m_SendUnloadDualRidePacket = false; // 듀얼라이드 해제 패킷을 보낼 수 있도록 상태 변경함.
        }
    }

    /// 듀얼라이드 해제에 대해서 처리한다.
    public void                                 RecvDualRide_Unload2(uint _masterUID, uint _slaveUID)
    {
        // Same body as RecvDualRide_Unload, so both unload packet kinds end the ride identically
        // on this client.
        if (Waitingroom_State.Inst != null && !Waitingroom_State.Inst.m_isReqDualRideInfo)
            return;

        EventHub.DualRide(_masterUID, _slaveUID, false);
        if (_masterUID == PlayerInfo.Inst.m_UID)
        {
            PlayerInfo.Inst.m_DualRideMasterUID = 0;
            PlayerInfo.Inst.m_DualRideSlaveUID = 0;
            Singleton<WaitingRoomState>.Inst.m_SendUnloadDualRidePacket = false; // 듀얼라이드 해제 패킷을 보낼 수 있도록 상태 변경함.
        }
        if (_slaveUID == PlayerInfo.Inst.m_UID)
        {
            PlayerInfo.Inst.m_DualRideMasterUID = 0;
            PlayerInfo.Inst.m_DualRideSlaveUID = 0;
            Singleton<WaitingRoomState>.Inst.m_SendUnloadDualRidePacket = false; // 듀얼라이드 해제 패킷을 보낼 수 있도록 상태 변경함.
        }
    }  
}    
