using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 이벤트 저장 클래스
/// 이벤트를 재정의하여 입맛에 맞게 사용한다.
/// </summary>
public partial class EventHub : MonoBehaviour
{
    //===============================================================//
    // 채팅 이벤트
    //===============================================================//    
    #region - 채팅 이벤트
    /// <summary>
    /// 보상 목록
    /// </summary>
    public static void RewardList(Dictionary<int, int> _dic, GAMEMODE _mode)
    {
        // Every raiser here follows the same pattern. It does nothing when the hub instance is
        // gone or nobody is subscribed, so an event raised before the hub exists, or after it is
        // destroyed, is silently dropped. Listeners run in subscription order, and one that throws
        // stops the rest of the chain.
        if (m_instance != null && m_instance.OnRewardList != null)
            m_instance.OnRewardList(_dic, _mode);
    }

    /// <summary>
    /// 채팅 이벤트
    /// </summary>
    public static void Chat(string _name, string _chat, ChatType _type)
    {
        // Chat lines are dropped here whenever in-game chatting is off, before the hub or its
        // listeners are even checked. Whispers, shouts and macro chat do not pass through this
        // gate.
        if (PlayerInfo.Inst.IsIngameChatting == false)
        { return; }

        if (m_instance != null && m_instance.OnChat != null)
            m_instance.OnChat(_name, _chat, _type);
    }

    /// <summary>
    /// 귓속말 이벤트
    /// </summary>
    public static void Whisper(string _receiver, string _sender, string _chat, ChatType _type)
    {
        if (m_instance != null && m_instance.OnWhisper != null)
            m_instance.OnWhisper(_receiver, _sender, _chat, _type);
    }
    /// <summary>
    /// 브로드 캐스팅 이벤트
    /// </summary>
    public static void ShoutChat(string _name, string _chat, eHeadlineType _headline, eTextColorType _colore)
    {
        if (m_instance != null && m_instance.OnShoutChat != null)
            m_instance.OnShoutChat(_name, _chat, _headline, _colore);
    }

    /// <summary>
    /// 이팩트 연출 스킵 이벤트
    /// </summary>
    /// <param name="_isSkip"></param>
    public static void SpeechBalloonSkip(bool _isSkip)
    {
        if (m_instance != null && m_instance.OnSpeechBalloonSkip != null)
            m_instance.OnSpeechBalloonSkip(_isSkip);
    }

    /// <summary>
    /// 고급채널 매크로채팅 이벤트
    /// </summary>
    /// <param name="_chat">채팅 내용</param>
    public static void MacroChat(string _chat)
    {
        if (m_instance != null && m_instance.OnMacroChat != null)
            m_instance.OnMacroChat(_chat);
    }    

    /// <summary>
    /// 매크로 버튼 이미지 원래대로 돌리는 이벤트
    /// </summary>
    public static void MacroButtonImage_Off()
    {
        if (m_instance != null && m_instance.OnMacroButtonImage_Off != null)
            m_instance.OnMacroButtonImage_Off();
    }
    #endregion

    //==============================================================//
    // 로그 이벤트
    //==============================================================//
    #region - 로그 이벤트
    /// <summary>
    /// 로그 출력 이벤트
    /// </summary>
    /// <param name="_log">로그 내용</param>
    public static void LogPrint(string _log)
    {
        if (m_instance != null && m_instance.OnLogPrint != null)
            m_instance.OnLogPrint(_log);
    }
    #endregion

    //==============================================================//
    // 레벨 이벤트
    //==============================================================//
    #region - 레벨 이벤트

    /// <summary>
    /// 카메라 변경 이벤트
    /// </summary>
    /// <param name="_cam">변경할 카메라</param>
    public static void ChangeCamera(Transform _cam)
    {
        if (m_instance != null && m_instance.OnChangeCamera != null)
            m_instance.OnChangeCamera(_cam);
    }

    /// <summary>
    /// 카메라 변경 이벤트 (렌더 큐 포함)
    /// </summary>
    /// <param name="_cam">변경할 카메라</param>
    /// <param name="_renderQueue">렌더 큐 값</param>
    public static void ChangeCameraWithRenderQueue(Transform _cam, int _renderQueue)
    {
        // Plain camera listeners are only notified when at least one render-queue listener exists.
        // With no render-queue listener, this call does nothing at all, not even the plain camera
        // change.
        if (m_instance != null && m_instance.OnChangeCameraWithRenderQueue != null)
        {
            // The plain camera change goes out first, so plain listeners see the new camera before
            // the render-queue listeners receive the queue value.
            ChangeCamera(_cam);
            m_instance.OnChangeCameraWithRenderQueue(_cam, _renderQueue);
        }
    }

    /// <summary>
    /// 씬 변경 완료
    /// </summary>
    public static void EndSceneChange()
    {
        if (m_instance != null && m_instance.OnEndSceneChange != null)
            m_instance.OnEndSceneChange();
    }
    #endregion

    //==============================================================//
    // 네트워크 이벤트
    //==============================================================//
    #region - 네트워크 이벤트
    /// <summary>
    /// 네트워크 연결 상태 이벤트
    /// </summary>
    public static void NetConnect(bool _isConnect)
    {
        if (m_instance != null && m_instance.OnNetConnect != null)
            m_instance.OnNetConnect(_isConnect);
    }
    /// <summary>
    /// 캐릭터 정보 이벤트
    /// </summary>
    /// <param name="_infomation"></param>
    public static void RecvCharInfo(CharacterInfomation _infomation)
    {
        if (m_instance != null && m_instance.OnRecvCharInfo != null)
            m_instance.OnRecvCharInfo(_infomation);
    }
    /// <summary>
    /// 서버 리스트 이벤트
    /// </summary>
    /// <param name="_info"></param>
    public static void ServerList(Dictionary<uint, ServerInfo> _info)
    {
        if (m_instance != null && m_instance.OnServerList != null)
            m_instance.OnServerList(_info);
    }
    #endregion

    //==============================================================//
    // MSN 이벤트
    //==============================================================//
    #region - MSN 이벤트
    /// <summary>
    /// 방명록에 글 추가 이벤트
    /// </summary>
    /// <param name="_info"></param>
    public static void AddGuestBookTalk(TalkInfo _info)
    {
        if (m_instance != null && m_instance.OnAddGuestBookTalk != null)
            m_instance.OnAddGuestBookTalk(_info);
    }

    /// <summary>
    /// 방명록에 글 삭제 이벤트
    /// </summary>
    /// <param name="_talkUID"></param>
    public static void RemoveGuestBookTalk(ulong _talkUID)
    {
        if (m_instance != null && m_instance.OnRemoveGuestBookTalk != null)
            m_instance.OnRemoveGuestBookTalk(_talkUID);
    }

    /// <summary>
    /// 편집모드 전환 이벤트
    /// </summary>
    /// <param name="_isEditMode"></param>
    public static void MSNEditMode(bool _isEditMode)
    {
        if (m_instance != null && m_instance.OnMSNEditMode != null)
            m_instance.OnMSNEditMode(_isEditMode);
    }

    /// <summary>
    /// MSN 갱신 이벤트
    /// </summary>
    public static void UpdateMSN()
    {
        if (m_instance != null && m_instance.OnUpdateMSN != null)
            m_instance.OnUpdateMSN();
    }
    #endregion

    //==============================================================//
    // 메신져 이벤트
    //==============================================================//
    #region -메신져 이벤트


    /// <summary>
    /// 친구 로그인 이벤트
    /// </summary>
    public static void LoginFriend(string _name, bool _isLogin)
    {
        if (m_instance != null && m_instance.OnLoginFriend != null)
            m_instance.OnLoginFriend(_name, _isLogin);
    }
    #endregion

    //==============================================================//
    // 팝업 이벤트
    //==============================================================//
    #region -팝업 이벤트
    /// <summary>
    /// 예 아니오 이벤트 실행
    /// </summary>
    /// <param name="_isYes"></param>
    public static void YesOrNoSquence(bool _isYes)
    {
        if (m_instance != null && m_instance.OnYesOrNoSquence != null)
            m_instance.OnYesOrNoSquence(_isYes);
    }

    /// <summary>
    /// 예 아니오 추가이벤트 제거
    /// </summary>
    public static void ClearYesOrNoSquence()
    {
        // Reads through Inst rather than m_instance, but the removal below goes through
        // m_instance, so both must point at the same hub.
        if (Inst.OnYesOrNoSquence != null)
        {
            // The invocation list is a copy taken before any removal, so unsubscribing inside the
            // loop cannot skip entries. After the loop the event is null.
            System.Delegate[] _squences = m_instance.OnYesOrNoSquence.GetInvocationList();
            for (int i = 0; i < _squences.Length; i++)
            {
                // The cast matches the delegate type of the event, so each removal takes out
                // exactly one registered handler.
                m_instance.OnYesOrNoSquence -= _squences[i] as _OnYesOrNoSquence;
            }
        }
    }
    /// <summary>     
    /// 예 아니오 추가이벤트 개수를 구함
    /// </summary>
    public static int GetYesOrSquenceCount()
    {
        // Returns 0 when nothing is subscribed. Otherwise it returns the number of handler
        // entries, and a handler added twice counts twice.
        if (Inst.OnYesOrNoSquence != null)
        {
            return Inst.OnYesOrNoSquence.GetInvocationList().Length;
        }
        return 0;
    }

    /// <summary>
    /// 성공 Or 실패 팝업 이벤트
    /// </summary>
    /// <param name="_isSuccess"></param>
    public static void SuccessSquence_Popup(bool _isSuccess)
    {
        if (m_instance != null && m_instance.OnSuccessSquence_Popup != null)
            m_instance.OnSuccessSquence_Popup(_isSuccess);
    }

    /// <summary>
    /// 팝업의 OK 버튼이 눌렸을때 호출되는 이벤트
    /// </summary>
    public static void Squence_PopupOK()
    {
        if (m_instance != null && m_instance.OnSquence_PopupOK != null)
            m_instance.OnSquence_PopupOK();
    }

    /// <summary>
    /// 팝업에 참조된 이벤트를 초기화
    /// </summary>
    public void ResetPopupSquence()
    {
        // Clears the success and yes/no chains in one step. The OK-button chain and the
        // popup-closed chain are left intact.
        OnSuccessSquence_Popup = null;
        OnYesOrNoSquence = null;
    }

#endregion

    //==============================================================//
    // 프로필 이벤트
    //==============================================================//
    #region -프로필 이벤트

    /// <summary>
    /// 모든 New 아이콘 갱신
    /// </summary>
    public static void RefreshNew()
    {
        if (m_instance != null && m_instance.OnRefreshNew != null)
            m_instance.OnRefreshNew();
    }

    /// <summary>
    /// 전체화면 슬라이드 메뉴 열고 닫기
    /// </summary>
    public static void FullSlideMenu(bool _isOpen)
    {
        if (m_instance != null && m_instance.OnFullSlideMenu != null)
            m_instance.OnFullSlideMenu(_isOpen);
    }
    #endregion

    //==============================================================//
    // 팝업 상태
    //==============================================================//
    #region -팝업 상태
    /// <summary>
    /// 팝업 내리기
    /// </summary>
    public static void ClosePopup()
    {
        if (m_instance != null && m_instance.OnClosePopup != null)
            m_instance.OnClosePopup();
    }

    /// <summary>
    /// 예아니오 팝업이 닫혔을 경우
    /// </summary>
    public static void YesOrNoPopupClosed()
    {
        if (m_instance != null && m_instance.OnYesOrNoPopupClosed != null)
            m_instance.OnYesOrNoPopupClosed();
    }
    #endregion

    //==============================================================//
    // 상점 아이템 이벤트
    //==============================================================//
    #region -상점 아이템 이벤트
    /// <summary>
    /// 확성기 팝업창 보임 이벤트
    /// </summary>
    public static void ShowShoutPopup()
    {
        if (m_instance != null && m_instance.OnShowShoutPopup != null)
            m_instance.OnShowShoutPopup();
    }

    /// <summary>
    /// 확성기 팝업창 숨김 이벤트
    /// </summary>
    public static void HideShoutPopup()
    {
        if (m_instance != null && m_instance.OnHideShoutPopup != null)
            m_instance.OnHideShoutPopup();
    }

    /// <summary>
    /// 아이템 거래 이벤트
    /// </summary>
    public static void ItemDeal(TradeInfo _info)
    {
        if (m_instance != null && m_instance.OnItemDeal != null)
            m_instance.OnItemDeal(_info);
    }

    /// <summary>
    /// 매크로 채팅 수정했을 때 실행함.
    /// </summary>
    public static void RefreshMacroPopup()
    {
        if (m_instance != null && m_instance.OnRefreshMacroPopup != null)
            m_instance.OnRefreshMacroPopup();
    }

    /// <summary>
    /// 박스 아이템을 사용했을때 Exp/Beat/Couple/Fam/Coin을 전체로 방송합니다.
    /// </summary>
    public static void BoastBroochBroadCast(string name, uint accID, uint exp, uint beat, uint couple, uint fam, uint coin)
    {
        if (m_instance != null && m_instance.OnBoastBroochBroadCast != null)
            m_instance.OnBoastBroochBroadCast(name, accID, exp, beat, couple, fam, coin);
    }

    /// <summary>
    /// 아이템 구매 실패 했을 때 원인을 문구로 띄워줌, 
    /// 서버로 부터 패킷을 받아서 어떤 이유로 실패됐는지 보여줌
    /// </summary>
    public static void ItemBuyingFailResult(string str)
    {
        if (m_instance != null && m_instance.OnItemBuyingFailResult != null)
            m_instance.OnItemBuyingFailResult(str);
    }

    #endregion

    //==============================================================//
    // 이벤트 창
    //==============================================================//
    #region -이벤트창
    /// <summary>
    /// 모드 변경되었을때 랭킹매칭에 대한 타입값을 변함
    /// </summary>
    public static void ChangeRankingMatchModeType(GAMEMODE type)
    {
        if (m_instance != null && m_instance.OnChangeRankingMatchModeType != null)
            m_instance.OnChangeRankingMatchModeType(type);
    }
    #endregion

    //==============================================================//
    // 쿠킹월드 퀴즈 이벤트
    //==============================================================//
    #region -쿠킹월드 퀴즈 이벤트
    /// <summary>
    /// 쿠킹월드 퀴즈 이벤트에 대한 문제정보를 받는 함수
    /// </summary>
    public static void QuizEventInfo(QuizEventInfo _info)
    {
        if (m_instance != null && m_instance.OnQuizEventInfo != null)
            m_instance.OnQuizEventInfo(_info);
    }
    #endregion

    //==============================================================//
    // 관전자 이벤트
    //==============================================================//
    #region - 관전자
    /// <summary>
    /// 관전자 진입했을 때 이벤트
    /// </summary>
    public static void PlayerObserver()
    {
        if (m_instance != null && m_instance.OnPlayerObserver != null)
            m_instance.OnPlayerObserver();
    }

    /// <summary>
    /// 관전 이동
    /// </summary>
    /// <param name="_vec"></param>
    public static void PlayerObserverMove(Vector3 _vec)
    {
        if (m_instance != null && m_instance.OnPlayerObserverMove != null)
            m_instance.OnPlayerObserverMove(_vec);
    }

    /// <summary>
    /// 관전 이동 stop
    /// </summary>
    public static void PlayerObserverMoveStop()
    {
        if (m_instance != null && m_instance.OnPlayerObserverMoveStop != null)
            m_instance.OnPlayerObserverMoveStop();
    }

    /// <summary>
    /// 관전 카운트
    /// </summary>
    /// <param name="_total"></param>
    public static void Observer_Count(int _total)
    {
        if (m_instance != null && m_instance.OnObserver_Count != null)
            m_instance.OnObserver_Count(_total);
    }

    /// <summary>
    /// 관전 다운 카운트
    /// </summary>
    /// <param name="_isEnd"></param>
    public static void Observer_Down(bool _isEnd)
    {
        if (m_instance != null && m_instance.OnObserver_Down != null)
            m_instance.OnObserver_Down(_isEnd);
    }

    /// <summary>
    /// 관전 UI 갱신
    /// </summary>
    public static void UpdateObserver()
    {
        if (m_instance != null && m_instance.OnUpdateObserver != null)
            m_instance.OnUpdateObserver();
    }
    #endregion

    //==============================================================//
    // 입장
    //==============================================================//
    #region -입장

    /// <summary>
    /// 입장 연출 타입
    /// </summary>
    /// <param name="_enterType"></param>
    public static void PlayerEnterType(ENTER_TYPE _enterType)
    {
        if (m_instance != null && m_instance.OnPlayerEnterType != null)
            m_instance.OnPlayerEnterType(_enterType);
    }
    #endregion

    //==============================================================//
    // 연출
    //==============================================================//
    #region -연출
    /// <summary>
    /// 연출 줌 카메라 실행
    /// </summary>
    public static void ZoomPlay_Waitingroom()
    {
        if (m_instance != null && m_instance.OnZoomPlay_Waitingroom != null)
            m_instance.OnZoomPlay_Waitingroom();
    }
    #endregion

    //==============================================================//
    // 감정 표현
    //==============================================================//
    #region -감정표현
    /// <summary>
    /// 감정표현
    /// </summary>
    /// <param name="_emotionID"></param>
    /// <param name="_PlayUser"></param>
    /// <param name="_tagetUser"></param>
    public static void Emotion(int _emotionID, uint _PlayUser, uint _tagetUser)
    {
        if (m_instance != null && m_instance.OnEmotion != null)
            m_instance.OnEmotion(_emotionID, _PlayUser, _tagetUser);
    }

    /// <summary>
    /// 모두가 함께! (51, 52, 55번 감정표현)
    /// </summary>
    /// <param name="_emotionID"></param>
    /// <param name="_userName"></param>
    public static void PublicEmotion(int _emotionID, string _userName)
    {
        if (m_instance != null && m_instance.OnPublicEmotion != null)
            m_instance.OnPublicEmotion(_emotionID, _userName);
    }

    /// <summary>
    /// ~일때 체크
    /// </summary>
    /// <param name="_emotionID"></param>
    /// <param name="_tagetUser"></param>
    public static void GroupEmotionResponse(int _emotionID, uint _tagetUser, bool isAccept)
    {
        if (m_instance != null && m_instance.OnGroupEmotionResponse != null)
            m_instance.OnGroupEmotionResponse(_emotionID, _tagetUser, isAccept);
    }

    /// <summary>
    /// 제안 이펙트
    /// </summary>
    /// <param name="_emotionID"></param>
    /// <param name="_tagetUser"></param>
    public static void GroupEmotionProposal(int _emotionID, uint _tagetUser)
    {
        if (m_instance != null && m_instance.OnGroupEmotionProposal != null)
            m_instance.OnGroupEmotionProposal(_emotionID, _tagetUser);
    }

    /// <summary>
    /// 그룹 이펙트 연출
    /// </summary>
    /// <param name="_emotionID"></param>
    /// <param name="ids"></param>
    public static void GroupEmotionPlay(int _emotionID, int _groupID, List<uint> ids)
    {
        if (m_instance != null && m_instance.OnGroupEmotionPlay != null)
            m_instance.OnGroupEmotionPlay(_emotionID, _groupID, ids);
    }

    /// <summary>
    /// 감정표현 초기화
    /// </summary>
    /// <param name="_uid">없으면 0</param>
    public static void EmotionWaitingRemoveUser(uint _uid)
    {
        if (m_instance != null && m_instance.OnEmotionWaitingRemoveUser != null)
            m_instance.OnEmotionWaitingRemoveUser(_uid);
    }

    /// <summary>
    /// 그룹 이펙트 연출
    /// </summary>
    /// <param name="_emotionID"></param>
    /// <param name="ids"></param>
    public static void GroupEmotionPlayAnim(int _emotionID, int _groupAnimID, List<uint> ids, List<Transform> trans)
    {
        if (m_instance != null && m_instance.OnGroupEmotionPlayAnim != null)
            m_instance.OnGroupEmotionPlayAnim(_emotionID, _groupAnimID, ids, trans);
    }

    /// <summary>
    /// 감정표현 아이템 사용 결과 이벤트
    /// </summary>
    /// <param name="_serverSendSN"></param>
    /// <param name="_success"></param>
    public static void EmotionItemUse(int _serverSendSN, bool _success)
    {
        if (m_instance != null && m_instance.OnEmotionItemUse != null)
            m_instance.OnEmotionItemUse(_serverSendSN, _success);
    }

    /// <summary>
    /// 감정표현 상점 광고
    /// </summary>
    /// <param name="emotionID"></param>
    /// <param name="senderUID"></param>
    /// <param name="senderName"></param>
    /// <param name="receiverUID"></param>
    /// <param name="receiverName"></param>
    /// <param name="particleID"></param>
    public static void EmotionAtCenter(int emotionID, uint senderUID, string senderName, uint receiverUID, string receiverName, int particleID)
    {
        if (m_instance != null && m_instance.OnEmotionAtCenter != null)
            m_instance.OnEmotionAtCenter(emotionID, senderUID, senderName, receiverUID, receiverName, particleID);
    }

    /// <summary>
    /// 이모티콘 갯수변경
    /// </summary>
    /// <param name="_emotionID"></param>
    /// <param name="_count"></param>
    public static void ChangeEmotionCount(int _emotionID, int _count)
    {
        if (m_instance != null && m_instance.OnChangeEmotionCount != null)
            m_instance.OnChangeEmotionCount(_emotionID, _count);
    }

    /// <summary>
    /// 도깨비 방망이로 날라가는 이펙트 여부 체크
    /// </summary>
    public static void EmotionDoggebi(int itemId, string nicName, uint serverUID, uint roomNumber, string passward)
    {
        if (m_instance != null && m_instance.OnEmotionDoggebi != null)
            m_instance.OnEmotionDoggebi(itemId, nicName, serverUID, roomNumber, passward);
    }

    #endregion

    //==============================================================//
    // 같이타기
    //==============================================================//
    #region -같이타기

    /// <summary>
    /// 함께타기 제안/수신
    /// </summary>
    /// <param name="_matserUID"></param>
    public static void DualRideSuggestion(uint _matserUID)
    {
        if (m_instance != null && m_instance.OnDualRideSuggestion != null)
            m_instance.OnDualRideSuggestion(_matserUID);
    }

    /// <summary>
    /// 같이타기
    /// </summary>
    /// <param name="_matserUID"></param>
    /// <param name="_slaveUID"></param>
    /// <param name="_isRide"></param>
    public static void DualRide(uint _matserUID, uint _slaveUID, bool _isRide)
    {
        if (m_instance != null && m_instance.OnDualRide != null)
            m_instance.OnDualRide(_matserUID, _slaveUID, _isRide);
    }
    #endregion

    //==============================================================//
    // 팝업
    //==============================================================//
    #region -팝업

    public static void OpenHalfPopup(bool _isOpen)
    {
        if (m_instance != null && m_instance.OnOpenHalfPopup != null)
            m_instance.OnOpenHalfPopup(_isOpen);
    }
    #endregion

    //==============================================================//
    // 인게임
    //==============================================================//
    #region -인게임
    /// <summary>
    /// 유저 데이터 삭제
    /// </summary>
    /// <param name="_uid"></param>
    public static void RemoveUser(uint _uid)
    {
        if (m_instance != null && m_instance.OnRemoveUser != null)
            m_instance.OnRemoveUser(_uid);
    }

    /// <summary>
    /// Removes every handler whose method equals the given one, whatever object it is bound to.
    /// Handlers from all instances of the listening class are dropped together. This method assumes
    /// the hub instance exists and does not check it.
    /// </summary>
    public static void RemoveAllEvent_OnRemoveUser(System.Reflection.MethodInfo method)
    {
        if (m_instance.OnRemoveUser != null)
        {
            // A snapshot is taken so that removing handlers while looping does not disturb the
            // iteration.
            System.Delegate[] _nextUserMaster = m_instance.OnRemoveUser.GetInvocationList();
            foreach (System.Delegate _del in _nextUserMaster)
            {
                // Matching uses only the MethodInfo, not the target object, so handlers registered
                // by several objects of one class cannot be told apart here.
                if (_del.Method == method)
                {
                    m_instance.OnRemoveUser -= _del as _OnRemoveUser;
                }
            }
        }
    }

    /// <summary>
    /// 다음 방장 선정
    /// </summary>
    public static void NextMaster_Ingame(uint _uid)
    {
        if (m_instance != null && m_instance.OnNextMaster_Ingame != null)
            m_instance.OnNextMaster_Ingame(_uid);
    }

    /// <summary>
    /// 재입장 자리값 변경
    /// </summary>
    /// <param name="_isReduce"></param>
    public static void ReduceSlot(bool _isReduce)
    {
        if (m_instance != null && m_instance.OnReduceSlot != null)
            m_instance.OnReduceSlot(_isReduce);
    }
    #endregion

    #region -유저

    /// <summary>
    /// Player 연결
    /// </summary>
    /// <param name="_player"></param>
    public static void SetPlayer(GameObject _player)
    {
        if (m_instance != null && m_instance.OnSetPlayer != null)
            m_instance.OnSetPlayer(_player);
    }

    /// <summary>
    /// Player의 위치를 변경한다
    /// </summary>
    /// <param name="_uid"></param>
    /// <param name="_pos"></param>
    /// <param name="_rot"></param>
    public static void SetPlayerPos(uint _uid, Vector3 _pos, Vector3 _rot)
    {
        if (m_instance != null && m_instance.OnSetPlayerPos != null)
            m_instance.OnSetPlayerPos(_uid, _pos, _rot);
    }

    /// <summary>
    /// 준비
    /// </summary>
    /// <param name="_uid"></param>
    /// <param name="_isReady"></param>
    public static void Ready(uint _uid, bool _isReady)
    {
        if (m_instance != null && m_instance.OnReady != null)
            m_instance.OnReady(_uid, _isReady);
    }

    /// <summary>
    /// Same rule as the OnRemoveUser cleanup. Every handler with a matching method is removed
    /// regardless of its target, and the hub instance must already exist.
    /// </summary>
    public static void RemoveAllEvent_OnReady(System.Reflection.MethodInfo method)
    {
        if (m_instance.OnReady != null)
        {
            System.Delegate[] _nextUserMaster = m_instance.OnReady.GetInvocationList();
            foreach (System.Delegate _del in _nextUserMaster)
            {
                if (_del.Method == method)
                {
                    m_instance.OnReady -= _del as _OnReady;
                }
            }
        }
    }

    /// <summary>
    /// 고
    /// </summary>
    /// <param name="_isSuccess"></param>
    public static void Go(bool _isSuccess)
    {
        if (m_instance != null && m_instance.OnGo != null)
            m_instance.OnGo(_isSuccess);
    }

    /// <summary>
    /// Same rule as the other bulk removals. Matching is by method only, and there is no null check
    /// on the hub instance.
    /// </summary>
    public static void RemoveAllEvent_OnGo(System.Reflection.MethodInfo method)
    {
        if (m_instance.OnGo != null)
        {
            System.Delegate[] _go = m_instance.OnGo.GetInvocationList();
            foreach (System.Delegate _del in _go)
            {
                if (_del.Method == method)
                {
                    m_instance.OnGo -= _del as _OnGo;
                }
            }
        }
    }

    /// <summary>
    /// 게임 스타트
    /// </summary>
    public static void GameStart()
    {
        if (m_instance != null && m_instance.OnGameStart != null)
            m_instance.OnGameStart();
    }

    /// <summary>
    /// 방장 변경
    /// </summary>
    /// <param name="_isMaster"></param>
    public static void Master(bool _isMaster)
    {
        if (m_instance != null && m_instance.OnMaster != null)
            m_instance.OnMaster(_isMaster);
    }

    /// <summary>
    /// 비밀방 변경 이벤트
    /// </summary>
    /// <param name="_isSecret"></param>
    public static void RoomSecret(bool _isSecret)
    {
        if (m_instance != null && m_instance.OnRoomSecret != null)
            m_instance.OnRoomSecret(_isSecret);
    }

    #endregion

    //==============================================================//
    // UI
    //==============================================================//
    #region - UI
    /// <summary>
    /// VIP UI 갱신
    /// </summary>
    public static void UpdateVIPUI()
    {
        if (m_instance != null && m_instance.OnUpdateVIPUI != null)
            m_instance.OnUpdateVIPUI();
    }

    /// <summary>
    /// UI 방장 갱신
    /// </summary>
    public static void RefreshMaster()
    {
        if (m_instance != null && m_instance.OnRefreshMaster != null)
            m_instance.OnRefreshMaster();
    }

    /// <summary>
    /// 다운로드한 음악 정보 갱신
    /// </summary>
    public static void DownLoadMusicUpdate()
    {
        if (m_instance != null && m_instance.OnDownLoadMusicUpdate != null)
            m_instance.OnDownLoadMusicUpdate();
    }

    /// <summary>
    /// 게임 룸 옵션 변경
    /// </summary>
    /// <param name="_option"></param>
    public static void ChangeGameRoomOption(GameRoomOption _option)
    {
        if (m_instance != null && m_instance.OnChangeGameRoomOption != null)
        {
            m_instance.OnChangeGameRoomOption(_option);
        }
    }

    /// <summary>
    /// Removes every room-option handler backed by the given method across all subscribing objects.
    /// The hub instance must exist before this is called.
    /// </summary>
    public static void RemoveAllEvent_OnChangeGameRoomOption(System.Reflection.MethodInfo method)
    {
        if (m_instance.OnChangeGameRoomOption != null)
        {
            System.Delegate[] _chagerOption = m_instance.OnChangeGameRoomOption.GetInvocationList();
            foreach (System.Delegate _del in _chagerOption)
            {
                if (_del.Method == method)
                {
                    m_instance.OnChangeGameRoomOption -= _del as _OnChangeGameRoomOption;
                }
            }
        }
    }

    /// <summary>
    /// 게임 룸 옵션 갱신
    /// </summary>
    public static void UpdateGameRoomOption()
    {
        if (m_instance != null && m_instance.OnUpdateGameRoomOption != null)
            m_instance.OnUpdateGameRoomOption();
    }

    /// <summary>
    /// 레이턴시 체크
    /// </summary>
    public static void NotifyLatency(string _latency)
    {
        if (m_instance != null && m_instance.OnNotifyLatency != null)
            m_instance.OnNotifyLatency(_latency);
    }
    #endregion

    //==============================================================//
    // 출석부 

    #region - 출석부

    /// <summary>
    /// 랜덤바 닫기
    /// </summary>
    public static void RandomClose()
    {
        if (m_instance != null && m_instance.OnRandomClose != null)
            m_instance.OnRandomClose();
    }

    /// <summary>
    /// 랜덤바 갱신
    /// </summary>
    public static void RandombarRefresh()
    {
        if (m_instance != null && m_instance.OnRandombarRefresh != null)
            m_instance.OnRandombarRefresh();
    }
    #endregion

    //==============================================================//
    // 팀 모드

    #region - 팀 모드
    /// <summary>
    /// 팀 모드 선택 이벤트
    /// </summary>
    public static void SelectTeamMode(GAMEMODE_TEAM _teamMode)
    {
        if (m_instance != null && m_instance.OnSelectTeamMode != null)
            m_instance.OnSelectTeamMode(_teamMode);
    }

    #endregion

    //==============================================================//
    // HI/Plus

    #region - HI/Plus

    /// <summary>
    /// Hi플러스 슬롯 변경 이벤트
    /// </summary>
    /// <param name="type"></param>
    /// <param name="slotNumber"></param>
    /// <param name="_enterType"></param>
    public static void ChangeSlot(int type, int slotNumber, ENTER_TYPE _enterType)
    {
        if (m_instance != null && m_instance.OnChangeSlot != null)
            m_instance.OnChangeSlot(type, slotNumber, _enterType);
    }

    /// <summary>
    /// HI플러스 슬롯 멈추기 이벤트
    /// </summary>
    /// <param name="vipslotnumber"></param>
    public static void StopSlotAnimation(byte vipslotnumber)
    {
        if (m_instance != null && m_instance.OnStopSlotAnimation != null)
            m_instance.OnStopSlotAnimation(vipslotnumber);
    }
    /// <summary>
    /// Hi플러스 슬롯 변경 이벤트
    /// 신청 / 취소 /성별 변경
    /// </summary>
    /// <param name="type"></param>
    /// <param name="vipslotnumber"></param>
    /// <param name="userid"></param>
    public static void ChangeVIPSlot(byte type, byte vipslotnumber, uint userid)
    {
        if (m_instance != null && m_instance.OnChangeVIPSlot != null)
            m_instance.OnChangeVIPSlot(type, vipslotnumber, userid);
    }

    /// <summary>
    /// HI플러스에 사용자를 추가시킴
    /// </summary>
    /// <param name="gender"></param>
    /// <param name="uid"></param>
    public static void AddRotationRoomUser(int gender, uint uid)
    {
        if (m_instance != null && m_instance.OnAddRotationRoomUser != null)
        {
            m_instance.OnAddRotationRoomUser(gender, uid);
        }
    }
    /// <summary>
    /// HI플러스에 사용자를 삭제시킴
    /// </summary>
    /// <param name="gender"></param>
    public static void RemoveRotationRoomUser(int gender)
    {
        if (m_instance != null && m_instance.OnRemoveRotationRoomUser != null)
        {
            m_instance.OnRemoveRotationRoomUser(gender);
        }
    }

    /// <summary>
    /// 비활성된 슬롯에 유저가 들어온 경우 활성화 시키기
    /// </summary>
    public static void ReactiveSlot()
    {
        if (m_instance != null && m_instance.OnReactiveSlot != null)
        {
            m_instance.OnReactiveSlot();
        }
    }

    /// <summary>
    /// 룸 슬롯 정보를 전송 받은 경우
    /// </summary>
    /// <param name="slotNumber"></param>
    /// <param name="netStrength"></param>
    public static void RoomNotifyNetStrength(int slotNumber, int netStrength)
    {
        if (m_instance != null && m_instance.OnRoomNotifyNetStrength != null)
        {
            m_instance.OnRoomNotifyNetStrength(slotNumber, netStrength);
        }
    }
    /// <summary>
    /// 새 룸 정보를 보내려는 경우
    /// </summary>
    /// <param name="slotNumber"></param>
    /// <param name="netStrength"></param>
    public static void SendNetStrength(int slotNumber, int netStrength)
    {
        if (m_instance != null && m_instance.OnSendNetStrength != null)
        {
            m_instance.OnSendNetStrength(slotNumber, netStrength);
        }
    }

    /// <summary>
    /// SendNetStrength에 추가된 유저가 있는지 체크
    /// Send할 것이 없는 경우 전송 하지 말아라
    /// </summary>
    /// <returns></returns>
    public static bool AddedNetStrength()
    {
        // No hub, or a null event, means nothing has been queued to send, so callers should skip
        // the send.
        if (m_instance == null || m_instance.OnSendNetStrength == null)
            return false;

        if (m_instance.OnSendNetStrength.GetInvocationList().Length == 0)    // 새 룸의 정보가 없는 경우
            return false;

        return true;
    }
    /// <summary>
    /// 룸의 슬롯 정보가 현재의 정보와 맞지 않는 경우
    /// </summary>
    public static void RoomReqNetStrength()
    {
        if (m_instance != null && m_instance.OnRoomReqNetStrength != null)
        {
            m_instance.OnRoomReqNetStrength();
        }
    }

    /// <summary>
    /// 룸 방장에게 전체 슬롯 정보 요청
    /// </summary>
    public static void RoomReqAnsStrength()
    {
        if (m_instance != null && m_instance.OnRoomReqAnsStrength != null)
        {
            m_instance.OnRoomReqAnsStrength();
        }
    }

    /// <summary>
    /// 칭호 변경 이후 알려준다
    /// </summary>
    public static void ChangeTitle(uint uid, int title1, int title2, int title3)
    {
        if (m_instance != null && m_instance.OnChangeTitle != null)
        {
            m_instance.OnChangeTitle(uid, title1, title2, title3);
        }
    }

    /// <summary>
    /// 칭호 변경 신청
    /// </summary>
    public static void SendChangeTitle(uint _uid, int title1, int title2, int title3)
    {
        if (m_instance != null && m_instance.OnSendChangeTitle != null)
        {
            m_instance.OnSendChangeTitle(_uid, title1, title2, title3);
        }
    }

    #endregion

    //==============================================================//
    // 팀전

    #region - 팀전

    /// <summary>
    /// 팀 변경 이벤트
    /// </summary>
    public static void ChangeTeam(TEAM _team, int _slot)
    {
        if (m_instance != null && m_instance.OnChangeTeam != null)
        {
            m_instance.OnChangeTeam(_team, _slot);
        }

    }
    #endregion
    //==============================================================//
    // 워킹룸 메시지

    #region - 워킹룸 메시지

    /// <summary>
    /// 워킹룸 메시지 보내기
    /// </summary>
    /// <param name="message"></param>
    public static void SendWaitingRoomMessage(string message, string targetUser = "")
    {
        // The target defaults to an empty string when no target user is given.
        if (m_instance != null && m_instance.OnSendWaitingRoomMessage != null)
        {
            m_instance.OnSendWaitingRoomMessage(message, targetUser);
        }
    }

    /// <summary>
    /// 워킹룸 메시지 받기
    /// </summary>
    /// <param name="message"></param>
    public static void RecvWaitingRoomMessage(string message)
    {
        if (m_instance != null && m_instance.OnRecvWaitingRoomMessage != null)
        {
            m_instance.OnRecvWaitingRoomMessage(message);
        }
    }
    #endregion
    //==============================================================//
    // 강제 종료 

    #region - 강제 종료
    /// <summary>
    /// UI의 LeaveRoom 한다.
    /// </summary>
    public static void LeaveRoom_AllUser()
    {
        if (m_instance != null && m_instance.OnLeaveRoom_AllUser != null)
        {
            m_instance.OnLeaveRoom_AllUser();
        }
    }
    #endregion
    //==============================================================//
    // 랭킹 룸 타임 조회
    #region - 랭킹 룸 타임 조회

    public static void ReceiveRequestRankingRoomTime(uint[] uidArray)
    {
        if (m_instance != null && m_instance.OnReceiveRequestRankingRoomTime != null)
        {
            m_instance.OnReceiveRequestRankingRoomTime(uidArray);
        }
    }

    /// <summary>
    /// 유저 랭킹 타임 요청
    /// </summary>
    public static void StockRequestRankingRoomTime(uint uid)
    {
        if (m_instance != null && m_instance.OnStockRequestRankingRoomTime != null)
        {
            m_instance.OnStockRequestRankingRoomTime(uid);
        }
    }

    /// <summary>
    /// 랭킹 룸 타임 조회 이벤트가 등록되어 있는지 여부
    /// </summary>
    /// <returns></returns>
    public static bool IsAddedReceiveRequestRankingRoomTimeMethod()
    {
        // Unlike the raisers, this check does not guard against a missing hub instance, so it may
        // only be called once the hub exists.
        if (m_instance.OnReceiveRequestRankingRoomTime == null)
        {
            return false;
        }
        return true;
    }
#endregion

    #region - 랭킹 룸 타임 수신
    /// <summary>
    /// Forwards the whole uid array and a single time value to every listener. The array is passed
    /// as is, so listeners share it with the caller.
    /// </summary>
    public static void SendRankingRoomTime(uint[] uidArray, uint times)
    {
        if (m_instance != null && m_instance.OnSendRankingRoomTime != null)
        {
            m_instance.OnSendRankingRoomTime(uidArray, times);
        }
    }
    #endregion
    #region - 랭킹 룸 시간 변경
    /// <summary>
    /// Same shape as the time send: one time value is applied to every uid in the array.
    /// </summary>
    public static void ChangeRankingRoomTime(uint[] uidArray, uint times)
    {
        if (m_instance != null && m_instance.OnChangeRankingRoomTime != null)
        {
            m_instance.OnChangeRankingRoomTime(uidArray, times);
        }
    }
    #endregion
    //==============================================================//
    // 퀘스트 창
    #region - 퀘스트 창
    public static void UpdateQuest()
    {
        if (m_instance != null && m_instance.OnUpdateQuest != null)
        {
            m_instance.OnUpdateQuest();
        }
    }
    /// <summary>
    /// The id and the slot are passed through together so that listeners can find the quest entry
    /// in its slot.
    /// </summary>
    public static void CompleteQuestSuccess(int _id, int _slot)
    {
        if (m_instance != null && m_instance.OnCompleteQuestSuccess != null)
            m_instance.OnCompleteQuestSuccess(_id, _slot);
    }

    public static void UpdateEventWindow()
    {
        if (m_instance != null && m_instance.OnUpdateEventWindow != null)
            m_instance.OnUpdateEventWindow();
    }
    #endregion

    /// <summary>
    /// The count is passed as given. Listeners decide whether it is added or assigned.
    /// </summary>
    public static void AddQuestCount(int _id, int _slotID, int _count)
    {
        if (m_instance != null && m_instance.OnAddQuestCount != null)
            m_instance.OnAddQuestCount(_id, _slotID, _count);
    }
    
    #region - 인벤창
    public static void UpdateInven()
    {
        if (m_instance != null && m_instance.OnUpdateInven != null)
        {
            m_instance.OnUpdateInven();
        }
    }
    #endregion

    #region - 풍선 뽑기
    public static void Balloon_Shop(int _id)
    {
        if (m_instance != null && m_instance.OnBalloon_Shop != null)
            m_instance.OnBalloon_Shop(_id);
    }

    public static void Balloon_ShopClose()
    {
        if (m_instance != null && m_instance.OnBalloon_ShopClose != null)
            m_instance.OnBalloon_ShopClose();
    }

    #endregion
    #region - 브로치 뽑기
    public static void Brooch_Shop(int _id)
    {
        if (m_instance != null && m_instance.OnBrooch_Shop != null)
            m_instance.OnBrooch_Shop(_id);
    }

    public static void Brooch_ShopClose()
    {
        if (m_instance != null && m_instance.OnBrooch_ShopClose != null)
            m_instance.OnBrooch_ShopClose();
    }

    #endregion

    /// <summary>
    /// 상점 버튼 눌렀을때
    /// </summary>
    public static void ShopButton()
    {
        if (m_instance != null && m_instance.OnShopButton != null)
            m_instance.OnShopButton();
    }

    /// <summary>
    /// Returns a copy of the current handler list. It throws when no shop-button handler is
    /// subscribed and does not check the hub instance, so callers must know a listener exists.
    /// </summary>
    public static System.Delegate[] GetShopButtonEvent()
    {
        return m_instance.OnShopButton.GetInvocationList();
    }

    /// <summary>
    /// 인벤창 버튼 눌렀을때
    /// </summary>
    public static void InvenButton()
    {
        if (m_instance != null && m_instance.OnInvenButton != null)
            m_instance.OnInvenButton();
    }

    /// <summary>
    /// Same precondition as the shop-button getter. It needs the hub and at least one
    /// inventory-button handler, or it throws.
    /// </summary>
    public static System.Delegate[] GetInvenButtonEvent()
    {
        return m_instance.OnInvenButton.GetInvocationList();
    }

    /// <summary>
    /// 카트 버튼 눌렀을때
    /// </summary>
    public static void CartButton()
    {
        if (m_instance != null && m_instance.OnCartButton != null)
            m_instance.OnCartButton();
    }

    /// <summary>
    /// Same precondition as the other button getters. With no cart-button handler subscribed, the
    /// call throws.
    /// </summary>
    public static System.Delegate[] GetCartButtonEvent()
    {
        return m_instance.OnCartButton.GetInvocationList();
    }

    /// <summary>
    /// 마법의 설화 버튼 활성화
    /// </summary>
    public static void MagicClosetButton(bool _isActive)
    {
        if (m_instance != null && m_instance.OnMagicClosetButton != null)
            m_instance.OnMagicClosetButton(_isActive);
    }

    /// <summary>
    /// 브로치 연구실 버튼 활성화
    /// </summary>
    public static void BroochLabButton(bool _isActive)
    {
        if (m_instance != null && m_instance.OnBroochLabButton != null)
            m_instance.OnBroochLabButton(_isActive);
    }

    public static void ReloadItem_Shop()
    {
        if (m_instance != null && m_instance.OnReloadItem_Shop != null)
            m_instance.OnReloadItem_Shop();
    }

    /// <summary>
    /// 장바구니 아이템 슬롯 삭제
    /// </summary>
    /// <param name="uniqueID"></param>
    public static void RemoveCartSlot(int uniqueID)
    {
        if (m_instance != null && m_instance.OnRemoveCartSlot != null)
            m_instance.OnRemoveCartSlot(uniqueID);
    }

    /// <summary>
    /// 프리뷰 기본 캐릭터로
    /// </summary>
    public static void PreviewDefult()
    {
        if (m_instance != null && m_instance.OnPreviewDefult != null)
            m_instance.OnPreviewDefult();
    }

    /// <summary>
    /// 프리뷰 인벤 착용하고 있는 캐릭터
    /// </summary>
    public static void PreviewInvenChar()
    {
        if (m_instance != null && m_instance.OnPreviewInvenChar != null)
            m_instance.OnPreviewInvenChar();
    }


    /// <summary>
    /// 캐릭터 성별 바꿈
    /// </summary>
    /// <param name="_gender"></param>
    public static void ChangeGenderButton(GENDER _gender)
    {
        if (m_instance != null && m_instance.OnChangeGenderButton != null)
            m_instance.OnChangeGenderButton(_gender);
    }

    /// <summary>
    /// 팸 신청 버튼 누름
    /// </summary>
    public static void FamShopButton()
    {
        if (m_instance != null && m_instance.OnFamShopButton != null)
            m_instance.OnFamShopButton();
    }

    //==============================================================//
    // 상점 / 인벤 이벤트

    #region -상점 / 인벤 이벤트

    /// <summary>
    /// 상점 UI활성화
    /// </summary>
    public static void InitShop()
    {
        if (m_instance != null && m_instance.OnInitShop != null)
            m_instance.OnInitShop();
    }

    /// <summary>
    /// 캐릭꾸 메인에서 선택한 캐릭터 변경이 일어남
    /// </summary>
    public static void ChangePlayerInfo()
    {
        if (m_instance != null && m_instance.OnChangePlayerInfo != null)
            m_instance.OnChangePlayerInfo();
    }

    /// <summary>
    /// 캐쉬가 유저 계좌에 변경됨
    /// </summary>
    /// <param name="_cash"></param>
    public static void ChangeCash(int _cash)
    {
        // The cash value is forwarded unchanged. Whether it is a new total or a change is up to
        // the sender and the listeners.
        if (m_instance != null && m_instance.OnChangeCash != null)
            m_instance.OnChangeCash(_cash);
    }

    /// <summary>
    /// 게임머니가 유저 계좌에 변경됨
    /// </summary>
    /// <param name="_gameMoney"></param>
    public static void ChangeGameMoney(int _gameMoney)
    {
        if (m_instance != null && m_instance.OnChangeGameMoney != null)
            m_instance.OnChangeGameMoney(_gameMoney);
    }

    /// <summary>
    /// 금화가 유저 계좌에 변경됨
    /// </summary>
    /// <param name="_gold"></param>
    public static void ChangeGold(uint _gold)
    {
        // Gold, mileage and stamp are unsigned, while cash and game money are signed ints, so
        // senders must convert to the matching type.
        if (m_instance != null && m_instance.OnChangeGold != null)
            m_instance.OnChangeGold(_gold);
    }
    /// <summary>
    /// 패밀리코인 정보가 유저 계좌에 변경됨
    /// </summary>
    /// <param name="_mileage"></param>
    public static void ChangeMileage(uint _mileage)
    {
        if (m_instance != null && m_instance.OnChangeMileage != null)
            m_instance.OnChangeMileage(_mileage);
    }

    /// <summary>
    /// 스탬프 유저 계좌에 변경됨
    /// </summary>
    /// <param name="_stamp"></param>
    public static void ChangeStamp(uint _stamp)
    {
        if (m_instance != null && m_instance.OnChangeStamp != null)
            m_instance.OnChangeStamp(_stamp);
    }
    /// <summary>
    /// 인앱으로 구매한 상품에 변경이 있었음
    /// </summary>
    public static void ChangeInApp()
    {
        if (m_instance != null && m_instance.OnChangeInApp != null)
            m_instance.OnChangeInApp();
    }
    /// <summary>
    /// 아이템 구매를 시도함
    /// </summary>
    public static void PurchaseItem(int _uniqueID)
    {
        if (m_instance != null && m_instance.OnPurchaseItem != null)
            m_instance.OnPurchaseItem(_uniqueID);
    }
    /// <summary>
    /// 아이템을 카트에 추가함
    /// </summary>
    public static void AddCart(ItemTableClass _item)
    {
        if (m_instance != null && m_instance.OnAddCart != null)
            m_instance.OnAddCart(_item);
    }
    /// <summary>
    /// 보유중인 아이템을 유저 계정에서 삭제함 (아이템 리스트에서 아이템 제거)
    /// </summary>
    public static void DeleteItem(ItemTableClass _item)
    {
        if (m_instance != null && m_instance.OnDeleteItem != null)
            m_instance.OnDeleteItem(_item);
    }
    #endregion
}
