/*
 * Declares the public events of the EventHub component that cover rooms, quests, the shop and
 * inventory, currency changes and in-game scoring and meeting modes. Each is a field-like event,
 * so code outside EventHub can only attach handlers with += and detach them with -=, while only
 * EventHub itself can raise one. An event with no subscribers is null, so raising code has to
 * check for null before invoking it. Each event's type is a delegate named after it, and that
 * delegate fixes the handler signature every subscriber must match.
 */
using UnityEngine;

public partial class EventHub : MonoBehaviour {

	/// <summary>
	/// These declarations set no order among the notify, send, request and answer net-strength
	/// events. Any sequence comes from the code that raises them.
	/// </summary>
	public event _OnRoomNotifyNetStrength OnRoomNotifyNetStrength;

	public event _OnSendNetStrength OnSendNetStrength;

	public event _OnRoomReqNetStrength OnRoomReqNetStrength;

	public event _OnRoomAnsNetStrength OnRoomAnsNetStrength;

	public event _OnChangeTitle OnChangeTitle;

	public event _OnSendChangeTitle OnSendChangeTitle;
	
	public event _OnChangeTeam OnChangeTeam;

	public event _OnSendWaitingRoomMessage OnSendWaitingRoomMessage;

	public event _OnRecvWaitingRoomMessage OnRecvWaitingRoomMessage;

	/// <summary>
	/// Handlers attached here stay attached until detached with -=. A subscriber on a destroyed
	/// object that skips this would still be called.
	/// </summary>
	public event _OnLeaveRoom_AllUser OnLeaveRoom_AllUser;

	public event _OnReceiveRequestRankingRoomTime OnReceiveRequestRankingRoomTime;

	public event _OnStockRequestRankingRoomTime OnStockRequestRankingRoomTime;

	public event _OnSendRankingRoomTime OnSendRankingRoomTime;

	public event _OnChangeRankingRoomTime OnChangeRankingRoomTime;

	public event _OnUpdateQuest OnUpdateQuest;

	public event _OnCompleteQuestSuccess OnCompleteQuestSuccess;

	public event _OnUpdateEventWindow OnUpdateEventWindow;

	public event _OnAddQuestCount OnAddQuestCount;

	public event _OnUpdateInven OnUpdateInven;

	/// <summary>
	/// Shop and brooch windows each have separate open and close events, so a subscriber needs both
	/// to follow a window's visible state.
	/// </summary>
	public event _OnBalloon_Shop OnBalloon_Shop;

	public event _OnBalloon_ShopClose OnBalloon_ShopClose;

	public event _OnBrooch_Shop OnBrooch_Shop;

	public event _OnBrooch_ShopClose OnBrooch_ShopClose;

	public event _OnShopButton OnShopButton;

	public event _OnInvenButton OnInvenButton;

	public event _OnCartButton OnCartButton;

	public event _OnMagicClosetButton OnMagicClosetButton;

	public event _OnBroochLabButton OnBroochLabButton;

	public event _OnReloadItem_Shop OnReloadItem_Shop;

	public event _OnRemoveCartSlot OnRemoveCartSlot;

	public event _OnPreviewDefult OnPreviewDefult;

	public event _OnPreviewInvenChar OnPreviewInvenChar;

	public event _OnChangeGenderButton OnChangeGenderButton;

	public event _OnFamShopButton OnFamShopButton;



	public event _OnInitShop OnInitShop;

	public event _OnChangePlayerInfo OnChangePlayerInfo;

	/// <summary>
	/// Each currency kind has its own event, so a handler on one is not called when another kind
	/// changes.
	/// </summary>
	public event _OnChangeCash OnChangeCash;

	public event _OnChangeGameMoney OnChangeGameMoney;

	public event _OnChangeGold OnChangeGold;

	public event _OnChangeMileage OnChangeMileage;

	public event _OnChangeStamp OnChangeStamp;

	public event _OnChangeInApp OnChangeInApp;

	public event _OnPurchaseItem OnPurchaseItem;

	public event _OnAddCart OnAddCart;

	public event _OnDeleteItem OnDeleteItem;

	public event _OnSelectAllDay OnSelectAllDay;

	public event _OnSelectMaterial OnSelectMaterial;

	public event _OnSelectItemInfo OnSelectItemInfo;

	/// <summary>
	/// From here the events cover in-game play, including input results, score exchange, the random
	/// seed, slot numbers and the meeting-mode partner flow.
	/// </summary>
	public event _OnForcedQuit OnForcedQuit;

	public event _OnHideKeynote OnHideKeynote;

	public event _OnSendScore_Observer OnSendScore_Observer;

	public event _OnChangeTeamCamera OnChangeTeamCamera;

	public event _OnIngameMusicStart OnIngameMusicStart;


	public event _OnRandomSeed OnRandomSeed;


	public event _OnSetRankingMatchResult OnSetRankingMatchResult;

	public event _OnSetChallengeResult OnSetChallengeResult;


	public event _OnSetKid OnSetKid;

	public event _OnSetFOV OnSetFOV;

	public event _OnSetOwnSlotNumber OnSetOwnSlotNumber;

	/// <summary>
	/// There are separate events for a single own slot number and for several, and they take
	/// different delegate types.
	/// </summary>
	public event _OnSetOwnSlotNumbers OnSetOwnSlotNumbers;

	public event _OnSetEnemySlotNumber OnSetEnemySlotNumber;

	public event _OnJudge_Wow OnJudge_Wow;


	public event _OnLuckyCoin OnLuckyCoin;

	public event _OnInputCtrl OnInputCtrl;

	public event _OnInputSuccess OnInputSuccess;

	public event _OnInputFailure OnInputFailure;

	public event _OnRecvScore OnRecvScore;

	public event _OnRecvPartnerScore OnRecvPartnerScore;

	public event _OnScoreUpdate OnScoreUpdate;

	public event _OnMeetingMode_CharacterDraw OnMeetingMode_CharacterDraw;

	public event _OnRecvSelectPartner OnRecvSelectPartner;

	public event _OnRecvMeetingInit OnRecvMeetingInit;

	public event _OnRecvMeetingInitComplete OnRecvMeetingInitComplete;

	public event _OnRecvMeetingChangePartner OnRecvMeetingChangePartner;


	public event _OnRecvScore_Bead OnRecvScore_Bead;

	public event _OnRecvPersonalScore_SMTB OnRecvPersonalScore_SMTB;

	public event _OnRecvScoreBoardData_SMTB OnRecvScoreBoardData_SMTB;
}
