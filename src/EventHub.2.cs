using UnityEngine;

public partial class EventHub : MonoBehaviour {

	/// <summary>
	/// The hub only declares events; raising them happens elsewhere in the partial class or in
	/// callers. A C# event with no subscribers is null, so each raise has to null-check or copy the
	/// delegate to a local before invoking, or it throws NullReferenceException.
	/// </summary>
	public delegate void _OnRoomNotifyNetStrength(int slotNumbe , int netStrength);
	public event _OnRoomNotifyNetStrength OnRoomNotifyNetStrength;

	/// <summary>
	/// The paired startSlot and endSlot define a slot range, and the answer event below carries an
	/// array of strengths for that same range, so subscribers must agree on whether endSlot is
	/// inclusive.
	/// </summary>
	public delegate void _OnSendNetStrength(int startSlot, int endSlot);
	public event _OnSendNetStrength OnSendNetStrength;

	public delegate void _OnRoomReqNetStrength();
	public event _OnRoomReqNetStrength OnRoomReqNetStrength;

	/// <summary>
	/// The netStrength array is passed by reference to every subscriber in turn, so a handler that
	/// changes it changes what later handlers see.
	/// </summary>
	public delegate void _OnRoomAnsNetStrength(int startSlot, int endSlot, int[] netStrength);
	public event _OnRoomAnsNetStrength OnRoomAnsNetStrength;

	/// <summary>
	/// Receive and send variants share one signature; one side reacts to a title change and the
	/// other asks for one to be sent, so adding a parameter means changing both together.
	/// </summary>
	public delegate void _OnChangeTitle(int modeList, int modeTeam , byte[] option);
	public event _OnChangeTitle OnChangeTitle;

	public delegate void _OnSendChangeTitle(int modeList, int modeTeam , byte[] option);
	public event _OnSendChangeTitle OnSendChangeTitle;
	
	/// <summary>
	/// Team membership arrives as byte slot numbers, which limits slot values to 0 to 255.
	/// </summary>
	public delegate void _OnChangeTeam(byte[] ownSlotNumber, byte[] enemySlotNumber);
	public event _OnChangeTeam OnChangeTeam;

	public delegate void _OnSendWaitingRoomMessage( int streamMessageType , string message );
	public event _OnSendWaitingRoomMessage OnSendWaitingRoomMessage;

	public delegate void _OnRecvWaitingRoomMessage( int streamMessageType , string name , string message );
	public event _OnRecvWaitingRoomMessage OnRecvWaitingRoomMessage;

	public delegate void _OnLeaveRoom_AllUser(UserInfo info);
	public event _OnLeaveRoom_AllUser OnLeaveRoom_AllUser;

	public delegate void _OnReceiveRequestRankingRoomTime(float time);
	public event _OnReceiveRequestRankingRoomTime OnReceiveRequestRankingRoomTime;

	public delegate void _OnStockRequestRankingRoomTime(int slotNumber , float time);
	public event _OnStockRequestRankingRoomTime OnStockRequestRankingRoomTime;

	public delegate void _OnSendRankingRoomTime(float time);
	public event _OnSendRankingRoomTime OnSendRankingRoomTime;

	/// <summary>
	/// slotNumber and time are parallel arrays, where entry i of time belongs to slot i, so both
	/// must have the same length.
	/// </summary>
	public delegate void _OnChangeRankingRoomTime(byte[] slotNumber , float[] time);
	public event _OnChangeRankingRoomTime OnChangeRankingRoomTime;

	public delegate void _OnUpdateQuest(int count);
	public event _OnUpdateQuest OnUpdateQuest;

	public delegate void _OnCompleteQuestSuccess();
	public event _OnCompleteQuestSuccess OnCompleteQuestSuccess;

	public delegate void _OnUpdateEventWindow(EventWindowType type, string remainTime);
	public event _OnUpdateEventWindow OnUpdateEventWindow;

	public delegate void _OnAddQuestCount(int count);
	public event _OnAddQuestCount OnAddQuestCount;

	public delegate void _OnUpdateInven();
	public event _OnUpdateInven OnUpdateInven;

	/// <summary>
	/// The shop balloon and brooch balloon delegates have the same long parameter list but are
	/// separate types. A handler written for one can subscribe to the other only through a method
	/// group, not by assigning one delegate to the other.
	/// </summary>
	public delegate void _OnBalloon_Shop(string[] _head1, string[] _head2, int itemNumber, Sprite itemIcon, string name, GENDER _gender, string shadow, string soft, string hard,
										 int cash, int gold, int game, int itemCash, int itemGold, int itemGame, uint weight, int returnSale, int lifeTime, ShopStates _shopStates, string description);
	public event _OnBalloon_Shop OnBalloon_Shop;

	public delegate void _OnBalloon_ShopClose();
	public event _OnBalloon_ShopClose OnBalloon_ShopClose;

	public delegate void _OnBrooch_Shop(string[] _head1, string[] _head2, int itemNumber, Sprite itemIcon, string name, GENDER _gender, string shadow, string soft, string hard,
										 int cash, int gold, int game, int itemCash, int itemGold, int itemGame, uint weight, int returnSale, int lifeTime, ShopStates _shopStates, string description);
	public event _OnBrooch_Shop OnBrooch_Shop;

	public delegate void _OnBrooch_ShopClose();
	public event _OnBrooch_ShopClose OnBrooch_ShopClose;

	public delegate void _OnShopButton();
	public event _OnShopButton OnShopButton;

	public delegate void _OnInvenButton();
	public event _OnInvenButton OnInvenButton;

	public delegate void _OnCartButton();
	public event _OnCartButton OnCartButton;

	public delegate void _OnMagicClosetButton();
	public event _OnMagicClosetButton OnMagicClosetButton;

	public delegate void _OnBroochLabButton();
	public event _OnBroochLabButton OnBroochLabButton;

	public delegate void _OnReloadItem_Shop(CategoryType _Category);
	public event _OnReloadItem_Shop OnReloadItem_Shop;

	public delegate void _OnRemoveCartSlot(Items _item);
	public event _OnRemoveCartSlot OnRemoveCartSlot;

	public delegate void _OnPreviewDefult();
	public event _OnPreviewDefult OnPreviewDefult;

	public delegate void _OnPreviewInvenChar(CategoryType category);
	public event _OnPreviewInvenChar OnPreviewInvenChar;

	public delegate void _OnChangeGenderButton(GENDER _gender, CategoryType category);
	public event _OnChangeGenderButton OnChangeGenderButton;

	public delegate void _OnFamShopButton();
	public event _OnFamShopButton OnFamShopButton;



	public delegate void _OnInitShop(CategoryType category);
	public event _OnInitShop OnInitShop;

	/// <summary>
	/// The two percent arrays are handed over as they are, so subscribers must not keep them and
	/// expect their contents to stay the same.
	/// </summary>
	public delegate void _OnChangePlayerInfo(float[] _levelPercent, float[] _pvpPercent);
	public event _OnChangePlayerInfo OnChangePlayerInfo;

	public delegate void _OnChangeCash(int value);
	public event _OnChangeCash OnChangeCash;

	public delegate void _OnChangeGameMoney(int value);
	public event _OnChangeGameMoney OnChangeGameMoney;

	public delegate void _OnChangeGold(int value);
	public event _OnChangeGold OnChangeGold;

	public delegate void _OnChangeMileage(int value);
	public event _OnChangeMileage OnChangeMileage;

	public delegate void _OnChangeStamp(int value);
	public event _OnChangeStamp OnChangeStamp;

	public delegate void _OnChangeInApp(int value);
	public event _OnChangeInApp OnChangeInApp;

	public delegate void _OnPurchaseItem(Items _item, bool _buyState);
	public event _OnPurchaseItem OnPurchaseItem;

	public delegate void _OnAddCart(GameObject _newCartObject);
	public event _OnAddCart OnAddCart;

	public delegate void _OnDeleteItem(int _price);
	public event _OnDeleteItem OnDeleteItem;

	public delegate void _OnSelectAllDay(CategoryType _Category);
	public event _OnSelectAllDay OnSelectAllDay;

	public delegate void _OnSelectMaterial(MaterialInfomation selectItemInfo);
	public event _OnSelectMaterial OnSelectMaterial;

	public delegate void _OnSelectItemInfo(MaterialInfomation selectItemInfo);
	public event _OnSelectItemInfo OnSelectItemInfo;

	/// <summary>
	/// Multicast events call subscribers in the order they subscribed. If one handler throws, the
	/// rest are skipped and the exception reaches the caller that raised the event.
	/// </summary>
	public delegate void _OnForcedQuit(bool _play);
	public event _OnForcedQuit OnForcedQuit;

	public delegate void _OnHideKeynote();
	public event _OnHideKeynote OnHideKeynote;

	public delegate void _OnSendScore_Observer(int _playerID, int _team, float _basicScore, float _specialScore, int _assistScore);
	public event _OnSendScore_Observer OnSendScore_Observer;

	public delegate void _OnChangeTeamCamera(bool _change);
	public event _OnChangeTeamCamera OnChangeTeamCamera;

	public delegate void _OnIngameMusicStart(Character _character);
	public event _OnIngameMusicStart OnIngameMusicStart;


	/// <summary>
	/// Every subscriber gets the same seed. Any handler that builds its own random sequence from it
	/// has to use it the same way on every client to stay in step.
	/// </summary>
	public delegate void _OnRandomSeed(int seed);
	public event _OnRandomSeed OnRandomSeed;


	public delegate void _OnSetRankingMatchResult(MATCH_TYPE matchType,  int uid , int scroe , int kill , int death);
	public event _OnSetRankingMatchResult OnSetRankingMatchResult;

	public delegate void _OnSetChallengeResult(MATCH_TYPE matchType,  int uid , float springy , float cute , float charming , float cool);
	public event _OnSetChallengeResult OnSetChallengeResult;


	public delegate void _OnSetKid(bool _dance);
	public event _OnSetKid OnSetKid;

	public delegate void _OnSetFOV(float value);
	public event _OnSetFOV OnSetFOV;

	public delegate void _OnSetOwnSlotNumber(int value);
	public event _OnSetOwnSlotNumber OnSetOwnSlotNumber;

	public delegate void _OnSetOwnSlotNumbers(int key , int value);
	public event _OnSetOwnSlotNumbers OnSetOwnSlotNumbers;

	public delegate void _OnSetEnemySlotNumber(int value);
	public event _OnSetEnemySlotNumber OnSetEnemySlotNumber;

	public delegate void _OnJudge_Wow(int _judgeIndex, string _judge, Color _judgeColor);
	public event _OnJudge_Wow OnJudge_Wow;


	public delegate void _OnLuckyCoin();
	public event _OnLuckyCoin OnLuckyCoin;

	public delegate void _OnInputCtrl(string value);
	public event _OnInputCtrl OnInputCtrl;

	public delegate void _OnInputSuccess();
	public event _OnInputSuccess OnInputSuccess;

	public delegate void _OnInputFailure();
	public event _OnInputFailure OnInputFailure;

	/// <summary>
	/// All values are ints or floats passed by position, and several share a type, so swapping two
	/// arguments at a raise site still compiles but silently mixes them up.
	/// </summary>
	public delegate void _OnRecvScore(int index, int judgeIndex, float basic, float special, int assist, int combo, int bonusCombo,
		                              int bonusDouble, int bonusHit, int bonusAll, int guage, bool waveScore);
	public event _OnRecvScore OnRecvScore;

	public delegate void _OnRecvPartnerScore(float basic, float special, int assist, int bonusCombo, int bonusDouble, int bonusHit, int bonusAll, int guage, bool waveScore);
	public event _OnRecvPartnerScore OnRecvPartnerScore;

	/// <summary>
	/// total, combo and hit are parallel arrays indexed the same way, one entry per player index.
	/// </summary>
	public delegate void _OnScoreUpdate(float[] total, int[] combo , int[] hit);
	public event _OnScoreUpdate OnScoreUpdate;

	public delegate void _OnMeetingMode_CharacterDraw();
	public event _OnMeetingMode_CharacterDraw OnMeetingMode_CharacterDraw;

	public delegate void _OnRecvSelectPartner(int value);
	public event _OnRecvSelectPartner OnRecvSelectPartner;

	public delegate void _OnRecvMeetingInit(float gaugeRate , float scoreRate);
	public event _OnRecvMeetingInit OnRecvMeetingInit;

	public delegate void _OnRecvMeetingInitComplete(int meetingModeType);
	public event _OnRecvMeetingInitComplete OnRecvMeetingInitComplete;

	public delegate void _OnRecvMeetingChangePartner();
	public event _OnRecvMeetingChangePartner OnRecvMeetingChangePartner;


	public delegate void _OnRecvScore_Bead();
	public event _OnRecvScore_Bead OnRecvScore_Bead;

	public delegate void _OnRecvPersonalScore_SMTB(string _name, int _combo , int _maxCombo , int _bonusCombo , int _perfect , int _great , int _good , int _bad , int _miss , int _fail , int _earlyMiss);
	public event _OnRecvPersonalScore_SMTB OnRecvPersonalScore_SMTB;

	public delegate void _OnRecvScoreBoardData_SMTB(int _rank , int _UID , string _name , bool _success , int _score , int _power);
	public event _OnRecvScoreBoardData_SMTB OnRecvScoreBoardData_SMTB;
}
