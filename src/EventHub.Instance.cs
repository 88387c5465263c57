using UnityEngine;


public partial class EventHub : MonoBehaviour
{
    private static EventHub m_instance;

    /// <summary>
    /// Only assigned in Awake, so reads before the component wakes, or after it is destroyed, give
    /// null; always null-check before dereferencing.
    /// </summary>
    public static EventHub Inst
    {
        get
        {
            return m_instance;
        }
    }

	/// <summary>
	/// Last Awake wins: a second EventHub in a scene silently replaces the first, and the earlier
	/// instance's subscribers stop receiving static raises.
	/// </summary>
	void Awake()
	{
		// Never cleared on destroy, so after the owning object goes away this still points at the
		// destroyed component; the static raisers then invoke whatever handlers it kept.
		m_instance = this;
	}

    // 1. 플랫폼 로그인을 성공
    public static void LoginPlatform(bool _isSuccess)
    {
        // Every static raiser follows this pattern: with no hub, the notice is dropped silently
        // rather than queued, so anything raised before Awake is lost.
        if (m_instance != null)
        {
            // Null means no subscribers; invoking a null delegate would throw, so this check is
            // what lets a raise with zero listeners do nothing.
            if (m_instance.OnLoginPlatform != null)
                m_instance.OnLoginPlatform(_isSuccess);
        }
    }

    // 2. 패키지 구매 했을 때
    public static void PackageBoxSuccess(bool _isSuccess)
    {
        if (m_instance != null)
        {
            if (m_instance.OnPackageBoxSuccess != null)
                m_instance.OnPackageBoxSuccess(_isSuccess);
        }
    }

    // 3. 일정 확률로 랜덤한 아이템 얻을 때
    public static void RandomBoxSuccess(bool _isSuccess, uint _num, bool _isRecv, eItemType _type, int ID, DAY _day)
    {
        if (m_instance != null)
        {
            // Arguments are forwarded unchanged and in the same order to every subscriber;
            // reordering the delegate's parameters breaks all handlers at once.
            if (m_instance.OnRandomBoxSuccess != null)
                m_instance.OnRandomBoxSuccess(_isSuccess, _num, _isRecv, _type, ID, _day);
        }
    }

    // 4. 고르기 상자 구매할 때
    public static void SelectBoxSuccess(int _id, bool _isSuccess)
    {
        if (m_instance != null)
        {
            if (m_instance.OnSelectBoxSuccess != null)
                m_instance.OnSelectBoxSuccess(_id, _isSuccess);
        }
    }

    // 5. 파티클 사용 여부(마법옷장)
    public static void MagicClosetUseSuccess(bool _isSuccess)
    {
        if (m_instance != null)
        {
            if (m_instance.OnMagicClosetUseSuccess != null)
                m_instance.OnMagicClosetUseSuccess(_isSuccess);
        }
    }

    // 패밀리 로그인
    public static void LoginFam(string _name, bool _isLogin)
    {
        if (m_instance != null)
        {
            if (m_instance.OnLoginFam != null)
                m_instance.OnLoginFam(_name, _isLogin);
        }
    }

    // 패밀리 버튼 업데이트
    public static void FamButtonUpdate()
    {
        if (m_instance != null)
        {
            if (m_instance.OnFamButtonUpdate != null)
                m_instance.OnFamButtonUpdate();
        }
    }

    // 공지 업데이트
    public static void FamNoticeUpdate(string _notice)
    {
        if (m_instance != null)
        {
            if (m_instance.OnFamNoticeUpdate != null)
                m_instance.OnFamNoticeUpdate(_notice);
        }
    }

    // 캐릭터 미리보기
    public static void CharPreview(CharacterInfomation _info)
    {
        if (m_instance != null)
        {
            if (m_instance.OnCharPreview != null)
                m_instance.OnCharPreview(_info);
        }
    }

    // 패밀리 공지 추가
    public static void AddFamMessage(FamMessage _info)
    {
        if (m_instance != null)
        {
            // Handlers run synchronously on the caller's thread in subscription order; if one
            // throws, later subscribers are skipped and the exception reaches the raiser.
            if (m_instance.OnAddFamMessage != null)
                m_instance.OnAddFamMessage(_info);
        }
    }

    // 패밀리 이름 변경
    public static void ChangeFamName(uint _uid, string _name)
    {
        if (m_instance != null)
        {
            if (m_instance.OnChangeFamName != null)
                m_instance.OnChangeFamName(_uid, _name);
        }
    }

    // 패밀리 마스터 변경
    public static void ChangeFamMaster(uint _famuid, uint _masteruid)
    {
        if (m_instance != null)
        {
            if (m_instance.OnChangeFamMaster != null)
                m_instance.OnChangeFamMaster(_famuid, _masteruid);
        }
    }

    // 패밀리 건의함 후원
    public static void FamDonation(PRICE_TYPE _type)
    {
        if (m_instance != null)
        {
            if (m_instance.OnFamDonation != null)
                m_instance.OnFamDonation(_type);
        }
    }

    // 패밀리 이벤트 열기
    public static void FamEventOpen()
    {
        if (m_instance != null)
        {
            if (m_instance.OnFamEventOpen != null)
                m_instance.OnFamEventOpen();
        }
    }

    // 패밀리 후원 정보 수신
    public static void FamEventInfo(FamEventInfoData _eventInfo)
    {
        if (m_instance != null)
        {
            if (m_instance.OnFamEventInfo != null)
                m_instance.OnFamEventInfo(_eventInfo);
        }
    }

    // 패밀리 이벤트 정산
    public static void FamEventCalculate()
    {
        if (m_instance != null)
        {
            if (m_instance.OnFamEventCalculate != null)
                m_instance.OnFamEventCalculate();
        }
    }

    // jukebox 뮤직 플레이
    public static void PlayJukeBox(MusicInfo _musicInfo)
    {
        if(m_instance != null)
        {
            // Same guard pattern as the other raisers, so playing with no jukebox listener is a
            // no-op rather than an error.
            if (m_instance.OnPlayJukeBox != null)
                m_instance.OnPlayJukeBox(_musicInfo);
        }
    }

    // jukebox 버튼 리프레쉬
    public static void UpdateJukeBoxButton()
    {
        if(m_instance != null)
        {
            if (m_instance.OnUpdateJukeBoxButton != null)
                m_instance.OnUpdateJukeBoxButton();
        }
    }

    // 유저 닉네임 고정!
    public static void FixedNameTag(uint _uid, Vector3 _pos, Quaternion _rot)
    {
        if(m_instance != null)
        {
            // Position and rotation are passed as value types, so handlers get their own copies
            // and cannot alter the caller's values.
            if (m_instance.OnFixedNameTag != null)
                m_instance.OnFixedNameTag(_uid, _pos, _rot);
        }
    }

    // 로딩화면 꺼짐!
    public static void EndLoadingObject()
    {
        if(m_instance != null)
        {
            if (m_instance.OnEndLoadingObject != null)
                m_instance.OnEndLoadingObject();
        }
    }

    // 게이지바 집중형
    public static void CollectionFocusUpdate(uint _collUID, int _slot)
    {
        if (m_instance != null)
        {
            if (m_instance.OnCollectionFocusUpdate != null)
                m_instance.OnCollectionFocusUpdate(_collUID, _slot);
        }
    }

    // 아이템 사용 결과 이벤트
    public static void ItemUseResult(int _itemID, bool _success)
    {
        if (m_instance != null)
        {
            if (m_instance.OnItemUseResult != null)
                m_instance.OnItemUseResult(_itemID, _success);
        }
    }

    // 다음 함수 실행
    public static void NextFunction()
    {
        if (m_instance != null)
        {
            // Subscribers decide what "next" means; with several subscribers each runs its own
            // step, in subscription order.
            if (m_instance.OnNextFunction != null)
                m_instance.OnNextFunction();
        }
    }

    // 로비로 가기!
    public static void GotoLobby_Func()
    {
        if (m_instance != null)
        {
            // Reaching the lobby depends entirely on a subscriber; if none is registered, nothing
            // happens and no error is reported.
            if (m_instance.OnGotoLobby_Func != null)
                m_instance.OnGotoLobby_Func();
        }
    }

    // 할인 정보
    public static void FocusDiscount(ulong _uid, bool _isFocus)
    {
        if (m_instance != null)
        {
            if (m_instance.OnFocusDiscount != null)
                m_instance.OnFocusDiscount(_uid, _isFocus);
        }
    }

    // 레벨 업
    public static void LevelUp(uint _uid, string _nickname, int _level)
    {
        if (m_instance != null)
        {
            if (m_instance.OnLevelUp != null)
                m_instance.OnLevelUp(_uid, _nickname, _level);
        }
    }

    // 아이큐 업
    public static void IQUp(uint _uid, int _IQ)
    {
        if(m_instance != null)
        {
            if (m_instance.OnIQUp != null)
                m_instance.OnIQUp(_uid, _IQ);
        }
    }

    // 핑
    public static void Ping(float _float)
    {
        if(m_instance != null)
        {
            // Raised with whatever value the caller measured; no range or unit is enforced here,
            // so handlers must accept any float including zero or negative.
            if (m_instance.OnPing != null)
                m_instance.OnPing(_float);
        }
    }

    // 네임태그 숨기기
    public static void HideNameTag(bool _isHide)
    {
        if(m_instance != null)
        {
            if (m_instance.OnHideNameTag != null)
                m_instance.OnHideNameTag(_isHide);
        }
    }

    // 착용 성공
    public static void WearChange(bool _isSuccess)
    {
        if(m_instance != null)
        {
            if (m_instance.OnWearChange != null)
                m_instance.OnWearChange(_isSuccess);
        }
    }

    // 보안키 업데이트
    public static void SecurityKeyUpdate(bool _isSuccess)
    {
        if(m_instance != null)
        {
            if (m_instance.OnSecurityKeyUpdate != null)
                m_instance.OnSecurityKeyUpdate(_isSuccess);
        }
    }

    // 닉네임 변경(로컬)
    public static void ChangeNickName(uint _uid, string _newName)
    {
        if(m_instance != null)
        {
            if (m_instance.OnChangeNickName != null)
                m_instance.OnChangeNickName(_uid, _newName);
        }
    }

    // UI 레이어 변경
    public static void ChangeUILayer(MenuState state)
    {
        if (m_instance != null)
        {
            if (m_instance.OnChangeUILayer != null)
                m_instance.OnChangeUILayer(state);
        }
    }

    // 다운 로드 정보
    public static void DownloadAsset(ABInfo _info)
    {
        if(m_instance != null)
        {
            if (m_instance.OnDownloadAsset != null)
                m_instance.OnDownloadAsset(_info);
        }
    }

    // 뮤직 다운로드 끝 -> 애니메이션!
    public static void DownloadMusic_Ani(uint _uid, bool _isStart)
    {
        if(m_instance != null)
        {
            // Animation and apply are separate notices for the same uid; callers choose the order,
            // and a screen needing both must subscribe to both.
            if (m_instance.OnDownloadMusic_Ani != null)
                m_instance.OnDownloadMusic_Ani(_uid, _isStart);
        }
    }

    // 뮤직 다운로드 끝 -> 적용
    public static void DownloadMusic_Apply(uint _uid, bool _isStart)
    {
        if (m_instance != null)
        {
            if (m_instance.OnDownloadMusic_Apply != null)
                m_instance.OnDownloadMusic_Apply(_uid, _isStart);
        }
    }

    // 게임내 채팅창 닫기
    public static void KeyboardClose()
    {
        if (m_instance != null)
        {
            if (m_instance.OnKeyboardClose != null)
                m_instance.OnKeyboardClose();
        }
    }

    // 게임내 채팅창 열기
    public static void KeyboardOpen()
    {
        if (m_instance != null)
        {
            if (m_instance.OnKeyboardOpen != null)
                m_instance.OnKeyboardOpen();
        }
    }

    // 재접속
    public static void Reconnect()
    {
        if (m_instance != null)
        {
            if (m_instance.OnReconnect != null)
                m_instance.OnReconnect();
        }
    }

    // 공지 채팅
    public static void NoticeMessage(string _msg)
    {
        if (m_instance != null)
        {
            if (m_instance.OnNoticeMessage != null)
                m_instance.OnNoticeMessage(_msg);
        }
    }

    // 시스템 채팅
    public static void SystemMessage(string _msg)
    {
        // Unlike every other raiser, this one reads PlayerInfo.Inst first, with no null check, so
        // it needs PlayerInfo to exist even when no hub is present.
        if (PlayerInfo.Inst.IsIngameChatting == false)
            return;

        // The hub check comes after the chat filter, so a missing hub only matters once chatting
        // is enabled.
        if (m_instance != null)
        {
            if (m_instance.OnSystemMessage != null)
                m_instance.OnSystemMessage(_msg);
        }
    }

    // 아이템 채팅
    public static void ItemNotice(string _msg)
    {
        if (m_instance != null)
        {
            if (m_instance.OnItemNotice != null)
                m_instance.OnItemNotice(_msg);
        }
    }

    // ------------------------------------ INGAME -------------------------------------------

    // INGAME -> 광란의 미니골프
    public event _OnRecvCrazyCount_SMTB OnRecvCrazyCount_SMTB;

    // INGAME -> 팀 판정
    public event _OnRecvTeamJudge OnRecvTeamJudge;

    // INGAME -> 광란의 미니골프
    public event _OnRecvTotaleat_SMTB OnRecvTotalBeat_SMTB;

    // INGAME -> 광란의 폭탄골프
    public event _OnRecvWinTeam_SMTB OnRecvWinTeam_SMTB;

    // INGAME -> 미니게임 - 광란의 폭탄골프
    public event _OnRecvPersonalScore_Bomb OnRecvPersonalScore_Bomb;

    // INGAME -> 미니게임 - 광란의 폭탄골프
    public event _OnRecvScoreBoardData_Bomb OnRecvScoreBoardData_Bomb;

    // INGAME -> 미니게임 - 광란의 폭탄골프
    public event _OnRecvInit_Bomb OnRecvInit_Bomb;

    // INGAME -> 미니게임 - 광란의 폭탄골프
    public event _OnReqShadowPlayerScore OnReqShadowPlayerScore;

    // INGAME -> 미니게임 - 광란의 폭탄골프
    public event _OnChangeTop OnChangeTop;

    // 미니게임 - 광란의 폭탄골프
    public event _OnMoveTop OnMoveTop;

    // 피버 타임 시작
    public event _OnFeverTime OnFeverTime;

    // 댄스 타임 시작
    public event _OnDanceTime OnDanceTime;

    // 유저 탈주
    public event _OnDisconnectUser OnDisconnectUser;

    // 게임 종료 및 결과창
    public event _OnIngameEnd OnIngameEnd;

    // 비트 미션 레이어 닫기!
    public event _OnBeatJudgeHide OnBeatJudgeHide;

    // 비트 미션 레이어!
    public event _OnBeatJudge OnBeatJudge;

    // 미션 성공/실패!
    public event _OnMissionJudge OnMissionJudge;

    // 리듬감 BPM 설정
    public event _OnSetBPM OnSetBPM;

    // 미션 종료
    public event _OnEndMission OnEndMission;

    // 미션 스킵
    public event _OnSkipMission OnSkipMission;

    // 인게임 - 정지
    public event _OnRecvStop OnRecvStop;

    // 인게임 퀴이
    public event _OnRecvIngameQuit OnRecvIngameQuit;

    // 보스전 - 상단 체크
    public event _OnCheckTop OnCheckTop;

    // 탈출 - 좀비 애너메이션
    public event _OnZombie OnZombie;

    // 팀스코어 (미니게임 - 팀전 지원)
    public event _OnRecvTeamScore_TS OnRecvTeamScore_TS;

    // 개인 스코어 (미니게임 - 팀전 지원)
    public event _OnRecvScore_TS OnRecvScore_TS;

    // 크레이지 카운트 초기화
    public event _OnInitCrazyCount OnInitCrazyCount;

    // 크레이지 카운트 증가
    public event _OnIncreaseCrazyCount OnIncreaseCrazyCount;

    // 라운드 완료!
    public event _OnRoundComplete OnRoundComplete;

    // 새로운 라운드
    public event _OnNewRound OnNewRound;

    // 승리 팀
    public event _OnWinnerTeam OnWinnerTeam;

    // 패배 팀
    public event _OnLoserTeam OnLoserTeam;

    // 캐릭터 탈출
    public event _OnOutChar OnOutChar;

    // 플레이어 탈출
    public event _OnOutPlayer OnOutPlayer;

    // 팀전 승리!
    public event _OnTeamWow OnTeamWow;

    // 팀전 닉네임 색상 등
    public event _OnTeamCrazy OnTeamCrazy;

    // 팀전 서로 같은 카드는 자리 유지
    public event _OnReturnOwnPosition OnReturnOwnPosition;

    // 폭탄 활성화
    public event _OnRecvBombActiveOn OnRecvBombActiveOn;

    // 팀이 서로 같은 인원수일때 이긴 팀
    public event _OnWinnerTeamSameLife OnWinnerTeamSameLife;

    // 타임어택
    public event _OnChallengeTimeOver OnChallengeTimeOver;

    // 타임어택 일일 UI 갱신
    public event _OnRefreshDailyChallengeUI OnRefreshDailyChallengeUI;

    // 타임어택 - 20층 후 계속 여부
    public event _OnChallengeContinue_Ok OnChallengeContinue_Ok;

    // 타임어택 - 20층 후 계속 여부
    public event _OnChallengeContinue_Cancel OnChallengeContinue_Cancel;

    // 타임어택 광고
    public event _OnDailyFreePass OnDailyFreePass;

    // 자유게시판 정보
    public event _OnSetFreeBBSTextData OnSetFreeBBSTextData;

    // 자유게시판 댓글
    public event _OnSetFreeBBSCommentData OnSetFreeBBSCommentData;

    // IAP 구매 후 아이템 수령 정보 설정 후 상점 UI 업데이트
    public event _OnPurchaseIAP OnPurchaseIAP;

    // 커플 신청
    public event _OnRevCouple OnRevCouple;

    // 커플 정보
    public event _OnRevCoupleData OnRevCoupleData;

    // 커플 수락
    public event _OnCoupleAccept OnCoupleAccept;

    // 커플 여부
    public event _OnRevIsCouple OnRevIsCouple;

    // 커플 톡 응모
    public event _OnAddCoupleTalk OnAddCoupleTalk;

    // 커플 톡 취소
    public event _OnRemoveCoupleTalk OnRemoveCoupleTalk;
}
