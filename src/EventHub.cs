/*
 * Declares a hub of public C# events on a Unity component, each typed by its own delegate, for
 * chat, camera, network, guest book, popup, observer, emotion, room slot, download and item
 * messages. Code outside the class can only attach or detach handlers with += and -=, while
 * raising an event is possible only from inside EventHub, in any part of this partial class.
 * Raising an event calls each attached handler in the order it was attached. An event with no
 * handlers holds null, so raising it needs a null check or the ?. operator.
 */
using UnityEngine;

using Facebook.Unity;



public partial class EventHub : MonoBehaviour
{
    /// <summary>
    /// Because these are declared with the event keyword, a subscriber cannot replace or clear
    /// other subscribers' handlers by assignment; it can only add or remove its own.
    /// </summary>
    public event _OnSpeechBalloonSkip OnSpeechBalloonSkip;
    public event _OnMacroChat OnMacroChat;
    public event _OnMacroButtonImage_Off OnMacroButtonImage_Off;

    /// <summary>
    /// If one handler throws while an event is raised, the handlers attached after it are not
    /// called, and the exception passes to the code that raised the event.
    /// </summary>
    public event _OnLogPrint OnLogPrint;

    /// <summary>
    /// The two camera events are separate members with their own delegate types, so a handler
    /// attached to one is not called when the other is raised.
    /// </summary>
    public event _OnChangeCamera OnChangeCamera;
    public event _OnChangeCameraWithRenderQueue OnChangeCameraWithRenderQueue;

    public event _OnEndSceneChange OnEndSceneChange;

    /// <summary>
    /// Each event holds a reference to every attached delegate and to that delegate's target
    /// object, so a component that never detaches keeps being called and stays reachable after
    /// Unity destroys it; detach with -= in OnDisable or OnDestroy.
    /// </summary>
    public event _OnNetConnect OnNetConnect;
    public event _OnRecvCharInfo OnRecvCharInfo;
    public event _OnServerList OnServerList;

    // 방명록
    public event _OnAddGuestBookTalk OnAddGuestBookTalk;
    public event _OnRemoveGuestBookTalk OnRemoveGuestBookTalk;

    public event _OnMSNEditMode OnMSNEditMode;
    public event _OnUpdateMSN OnUpdateMSN;

    public event _OnLoginFriend OnLoginFriend;

    /// <summary>
    /// Attaching the same delegate twice adds two entries, so it runs twice per raise; one -=
    /// removes only the last matching entry.
    /// </summary>
    public event _OnYesOrNoSquence OnYesOrNoSquence;
    public event _OnSuccessSquence_Popup OnSuccessSquence_Popup;
    public event _OnSquence_PopupOK OnSquence_PopupOK;

    public event _OnRefreshNew OnRefreshNew;

    public event _OnFullSlideMenu OnFullSlideMenu;

    public event _OnClosePopup OnClosePopup;

    public event _OnYesOrNoPopupClosed OnYesOrNoPopupClosed;

    public event _OnShowShoutPopup OnShowShoutPopup;

    public event _OnHideShoutPopup OnHideShoutPopup;
    public event _OnItemDeal OnItemDeal;

    public event _OnRefreshMacroPopup OnRefreshMacroPopup;

    public event _OnBoastBroochBroadCast OnBoastBroochBroadCast;

    public event _OnItemBuyingFailResult OnItemBuyingFailResult;

    public event _OnChangeRankingMatchModeType OnChangeRankingMatchModeType;

    public event _OnQuizEventInfo OnQuizEventInfo;

    /// <summary>
    /// The six observer events are independent members; raising one does not raise the others, so
    /// any order among them depends only on the code that raises them.
    /// </summary>
    public event _OnPlayerObserver OnPlayerObserver;
    public event _OnPlayerObserverMove OnPlayerObserverMove;
    public event _OnPlayerObserverMoveStop OnPlayerObserverMoveStop;
    public event _OnObserver_Count OnObserver_Count;
    public event _OnObserver_Down OnObserver_Down;
    public event _OnUpdateObserver OnUpdateObserver;

    public event _OnPlayerEnterType OnPlayerEnterType;

    public event _OnZoomPlay_Waitingroom OnZoomPlay_Waitingroom;

    /// <summary>
    /// Group and single emotion events have different delegate types, so one handler method can
    /// serve several of them only if its signature matches each type.
    /// </summary>
    public event _OnEmotion OnEmotion;
    public event _OnPublicEmotion OnPublicEmotion;
    public event _OnGroupEmotionResponse OnGroupEmotionResponse;
    public event _OnGroupEmotionProposal OnGroupEmotionProposal;
    public event _GroupEmotionPlay OnGroupEmotionPlay;

    public event _OnEmotionWaitingRemoveUser OnEmotionWaitingRemoveUser;
    public event _GroupEmotionPlayAnim OnGroupEmotionPlayAnim;

    public event _OnEmotionItemUse OnEmotionItemUse;
    public event _OnEmotionAtCenter OnEmotionAtCenter;
    public event _OnChangeEmotionCount OnChangeEmotionCount;

    public event _OnEmotionDoggebi OnEmotionDoggebi;

    public event _OnDualRideSuggestion OnDualRideSuggestion;
    public event _OnDualRide OnDualRide;

    public event _OnOpenHalfPopup OnOpenHalfPopup;

    public event _OnRemoveUser OnRemoveUser;

    public event _OnNextMaster_Ingame OnNextMaster_Ingame;

    public event _OnReduceSlot OnReduceSlot;

    /// <summary>
    /// Player setup, ready, go and game start are separate events with nothing here linking them,
    /// so a handler that needs an earlier step must not assume it has already run.
    /// </summary>
    public event _OnSetPlayer OnSetPlayer;
    public event _OnSetPlayerPos OnSetPlayerPos;
    public event _OnReady OnReady;
    public event _OnGo OnGo;
    public event _OnGameStart OnGameStart;

    public event _OnMaster OnMaster;

    public event _OnRoomSecret OnRoomSecret;

    public event _OnUpdateVIPUI OnUpdateVIPUI;

    public event _OnRefreshMaster OnRefreshMaster;

    public event _OnDownLoadMusicUpdate OnDownLoadMusicUpdate;

    public event _OnChangeGameRoomOption OnChangeGameRoomOption;
    public event _OnUpdateGameRoomOption OnUpdateGameRoomOption;
    public event _OnNotifyLatency OnNotifyLatency;
    public event _OnRandomClose OnRandomClose;
    public event _OnRandombarRefresh OnRandombarRefresh;

    public event _OnSelectTeamMode OnSelectTeamMode;
    public event _OnChangeSlot OnChangeSlot;    // 슬롯 위치 바꾸기
    public event _OnStopSlotAnimation OnStopSlotAnimation;     // 겜 끝나도 움직이는 로테이션 슬롯 멈추기
    public event _OnChangeVIPSlot OnChangeVIPSlot;

    public event _OnAddRotationRoomUser OnAddRotationRoomUser; // 대기실 소환해서 돌려주기
    public event _OnRemoveRotationRoomUser OnRemoveRotationRoomUser; // 대기실 소환해서 돌려주기

    /// <summary>
    /// A handler added while an event is being raised is not called during that raise, because the
    /// list of handlers is fixed when the call starts.
    /// </summary>
    public event _OnReactiveSlot OnReactiveSlot;

    public event _OnAddFamMessage OnAddFamMessage;
    public event _OnCollectionFocusUpdate OnCollectionFocusUpdate;
    public event _OnChangeFamMaster OnChangeFamMaster;
    public event _OnChangeFamName OnChangeFamName;
    public event _OnChangeNickName OnChangeNickName;
    public event _OnChangeUILayer OnChangeUILayer;
    public event _OnCharPreview OnCharPreview;
    public event _OnChat OnChat;
    public event _OnDownloadAsset OnDownloadAsset;
    public event _OnDownloadMusic_Ani OnDownloadMusic_Ani;
    public event _OnDownloadMusic_Apply OnDownloadMusic_Apply;
    public event _OnEndLoadingObject OnEndLoadingObject;
    public event _OnFamButtonUpdate OnFamButtonUpdate;
    public event _OnFamDonation OnFamDonation;
    public event _OnFamEventCalculate OnFamEventCalculate;
    public event _OnFamEventInfo OnFamEventInfo;
    public event _OnFamEventOpen OnFamEventOpen;
    public event _OnFamNoticeUpdate OnFamNoticeUpdate;
    public event _OnFixedNameTag OnFixedNameTag;
    public event _OnFocusDiscount OnFocusDiscount;
    public event _OnGotoLobby_Func OnGotoLobby_Func;
    public event _OnHideNameTag OnHideNameTag;
    public event _OnIQUp OnIQUp;
    public event _OnItemNotice OnItemNotice;
    public event _OnItemUseResult OnItemUseResult;
    public event _OnUpdateJukeBoxButton OnUpdateJukeBoxButton;
    public event _OnKeyboardClose OnKeyboardClose;
    public event _OnKeyboardOpen OnKeyboardOpen;
    public event _OnLevelUp OnLevelUp;
    public event _OnLoginFam OnLoginFam;
    public event _OnLoginPlatform OnLoginPlatform;
    public event _OnNextFunction OnNextFunction;
    public event _OnNoticeMessage OnNoticeMessage;
    public event _OnPackageBoxSuccess OnPackageBoxSuccess;
    public event _OnPing OnPing;
    public event _OnPlayJukeBox OnPlayJukeBox;
    public event _OnRandomBoxSuccess OnRandomBoxSuccess;
    public event _OnReconnect OnReconnect;
    public event _OnRewardList OnRewardList;
    public event _OnRoomReqAnsStrength OnRoomReqAnsStrength;
    public event _OnSecurityKeyUpdate OnSecurityKeyUpdate;
    public event _OnSelectBoxSuccess OnSelectBoxSuccess;
    public event _OnShoutChat OnShoutChat;
    public event _OnSystemMessage OnSystemMessage;
    public event _OnMagicClosetUseSuccess OnMagicClosetUseSuccess;
    public event _OnWearChange OnWearChange;
    /// <summary>
    /// Delegates are immutable, so a handler that detaches itself during a raise does not change
    /// the list being run; it is still skipped on the next raise.
    /// </summary>
    public event _OnWhisper OnWhisper;
}
