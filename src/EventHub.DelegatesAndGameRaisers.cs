/*
 * Routes game-wide notifications through one shared EventHub instance. The delegate types declared
 * below fix the handler signatures, and each static method forwards its arguments unchanged to the
 * matching delegate member on m_instance. Senders call the static raisers without holding a hub
 * reference, and listeners subscribe to the instance's delegate members, so m_instance is the only
 * state the raisers share. A raise is dropped when m_instance is null or nothing is subscribed: it
 * is neither queued nor retried. Two instance methods count and clear the subscribers of the
 * in-game quit notification.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public partial class EventHub : MonoBehaviour {

	/// <summary>
	/// Handler signatures for the hub's notifications. Where a raiser below invokes one of these,
	/// its parameters are forwarded in the same order and with the same types, as with
	/// _OnRecvCrazyCount_SMTB and RecvCrazyCount_SMTB. Changing a signature here means every
	/// subscribed method and every matching raiser must change with it.
	/// </summary>
	public delegate void _GroupEmotionPlay(int _emotionID, int _groupID, List<uint> ids);
	public delegate void _GroupEmotionPlayAnim(int _emotionID, int _groupAnimID, List<uint> ids, List<Transform> trans);
	public delegate void _OnAddCart(ItemTableClass _item);
	public delegate void _OnAddCoupleTalk(TalkInfo _info);
	public delegate void _OnAddFamMessage(FamMessage _info);
	public delegate void _OnAddGuestBookTalk(TalkInfo _info);
	public delegate void _OnAddQuestCount(int _id, int _slotID, int _count);
	public delegate void _OnAddRotationRoomUser(int gender, uint uid);
	public delegate void _OnBalloon_Shop(int _id);
	public delegate void _OnBalloon_ShopClose();
	/// <summary>
	/// _slot, _judge and _isHide are forwarded by BeatJudge in this order with no change, so
	/// handlers receive exactly what the sender passed.
	/// </summary>
	public delegate void _OnBeatJudge(int _slot, SPACE_JUDGE _judge, bool _isHide);
	public delegate void _OnBeatJudgeHide();
	public delegate void _OnBoastBroochBroadCast(string name, uint accID, uint exp, uint beat, uint couple, uint fam, uint coin);
	public delegate void _OnBroochLabButton(bool _isActive);
	public delegate void _OnBrooch_Shop(int _id);
	public delegate void _OnBrooch_ShopClose();
	public delegate void _OnCartButton();
	public delegate void _OnChallengeContinue_Cancel();
	public delegate void _OnChallengeContinue_Ok();
	public delegate void _OnChallengeTimeOver();
	public delegate void _OnChangeCamera(Transform _cam);
	public delegate void _OnChangeCameraWithRenderQueue(Transform _cam, int _renderQueue);
	public delegate void _OnChangeCash(int _cash);
	public delegate void _OnChangeEmotionCount(int _emotionID, int _count);
	public delegate void _OnChangeFamMaster(uint _famuid, uint _masteruid);
	public delegate void _OnChangeFamName(uint _uid, string _name);
	public delegate void _OnChangeGameMoney(int _gameMoney);
	public delegate void _OnChangeGameRoomOption(GameRoomOption _option);
	public delegate void _OnChangeGenderButton(GENDER _gender);
	public delegate void _OnChangeGold(uint _gold);
	public delegate void _OnChangeInApp();
	public delegate void _OnChangeMileage(uint _mileage);
	public delegate void _OnChangeNickName(uint _uid, string _newName);
	public delegate void _OnChangePlayerInfo();
	public delegate void _OnChangeRankingMatchModeType(GAMEMODE type);
	/// <summary>
	/// uidArray is an array and is passed by reference. A handler that changes its elements changes
	/// the caller's array as well.
	/// </summary>
	public delegate void _OnChangeRankingRoomTime(uint[] uidArray, uint times);
	public delegate void _OnChangeSlot(int type, int slotNumber, ENTER_TYPE _enterType);
	public delegate void _OnChangeStamp(uint _stamp);
	public delegate void _OnChangeTeam(TEAM _team, int _slot);
	public delegate void _OnChangeTeamCamera(TEAM _team);
	public delegate void _OnChangeTitle(uint uid, int title1, int title2, int title3);
	public delegate void _OnChangeTop(int _slot1, int _slot2);
	public delegate void _OnChangeUILayer(MenuState state);
	public delegate void _OnChangeVIPSlot(byte type, byte vipslotnumber, uint userid);
	public delegate void _OnCharPreview(CharacterInfomation _info);
	public delegate void _OnChat(string _name, string _chat, ChatType _type);
	public delegate void _OnCheckTop();
	public delegate void _OnClosePopup();
	public delegate void _OnCollectionFocusUpdate(uint _collUID, int _slot);
	public delegate void _OnCompleteQuestSuccess(int _id, int _slot);
	public delegate void _OnCoupleAccept(bool _isYes);
	public delegate void _OnDailyFreePass(bool _isSuccess);
	public delegate void _OnDanceTime(bool _isDanceTime);
	public delegate void _OnDeleteItem(ItemTableClass _item);
	public delegate void _OnDisconnectUser(int _slotNum);
	public delegate void _OnDownLoadMusicUpdate();
	public delegate void _OnDownloadAsset(ABInfo _info);
	public delegate void _OnDownloadMusic_Ani(uint _uid, bool _isStart);
	public delegate void _OnDownloadMusic_Apply(uint _uid, bool _isStart);
	public delegate void _OnDualRide(uint _matserUID, uint _slaveUID, bool _isRide);
	public delegate void _OnDualRideSuggestion(uint _matserUID);
	public delegate void _OnEmotion(int _emotionID, uint _PlayUser, uint _tagetUser);
	public delegate void _OnEmotionAtCenter(int emotionID, uint senderUID, string senderName, uint receiverUID, string receiverName, int particleID);
	public delegate void _OnEmotionDoggebi(int itemId, string nicName, uint serverUID, uint roomNumber, string passward);
	public delegate void _OnEmotionItemUse(int _serverSendSN, bool _success);
	public delegate void _OnEmotionWaitingRemoveUser(uint _uid);
	public delegate void _OnEndLoadingObject();
	public delegate void _OnEndMission();
	public delegate void _OnEndSceneChange();
	public delegate void _OnFamButtonUpdate();
	public delegate void _OnFamDonation(PRICE_TYPE _type);
	public delegate void _OnFamEventCalculate();
	public delegate void _OnFamEventInfo(FamEventInfoData _eventInfo);
	public delegate void _OnFamEventOpen();
	public delegate void _OnFamNoticeUpdate(string _notice);
	public delegate void _OnFamShopButton();
	public delegate void _OnFeverTime(bool _isFever);
	public delegate void _OnFixedNameTag(uint _uid, Vector3 _pos, Quaternion _rot);
	public delegate void _OnFocusDiscount(ulong _uid, bool _isFocus);
	public delegate void _OnForcedQuit();
	public delegate void _OnFullSlideMenu(bool _isOpen);
	public delegate void _OnGameStart();
	public delegate void _OnGo(bool _isSuccess);
	public delegate void _OnGotoLobby_Func();
	public delegate void _OnGroupEmotionProposal(int _emotionID, uint _tagetUser);
	public delegate void _OnGroupEmotionResponse(int _emotionID, uint _tagetUser, bool isAccept);
	public delegate void _OnHideKeynote(bool _hide);
	public delegate void _OnHideNameTag(bool _isHide);
	public delegate void _OnHideShoutPopup();
	public delegate void _OnIQUp(uint _uid, int _IQ);
	public delegate void _OnIncreaseCrazyCount(int slot);
	public delegate void _OnIngameEnd();
	public delegate void _OnIngameMusicStart();
	public delegate void _OnInitCrazyCount();
	public delegate void _OnInitShop();
	public delegate void _OnInputCtrl(INGAMECTRL_CLASSIC _ctrl);
	public delegate void _OnInputFailure();
	public delegate void _OnInputSuccess(uint _combo);
	public delegate void _OnInvenButton();
	public delegate void _OnItemBuyingFailResult(string str);
	public delegate void _OnItemDeal(TradeInfo _info);
	public delegate void _OnItemNotice(string _msg);
	public delegate void _OnItemUseResult(int _itemID, bool _success);
	public delegate void _OnJudge_Wow();
	public delegate void _OnKeyboardClose();
	public delegate void _OnKeyboardOpen();
	public delegate void _OnLeaveRoom_AllUser();
	public delegate void _OnLevelUp(uint _uid, string _nickname, int _level);
	public delegate void _OnLogPrint(string _log);
	public delegate void _OnLoginFam(string _name, bool _isLogin);
	public delegate void _OnLoginFriend(string _name, bool _isLogin);
	public delegate void _OnLoginPlatform(bool _isSuccess);
	public delegate void _OnLoserTeam(TEAM _team);
	public delegate void _OnLuckyCoin(uint uid);
	public delegate void _OnMSNEditMode(bool _isEditMode);
	public delegate void _OnMacroButtonImage_Off();
	public delegate void _OnMacroChat(string _chat);
	public delegate void _OnMagicClosetButton(bool _isActive);
	public delegate void _OnMagicClosetUseSuccess(bool _isSuccess);
	public delegate void _OnMaster(bool _isMaster);
	public delegate void _OnMeetingMode_CharacterDraw(bool _isAll);
	public delegate void _OnMissionJudge(MISSION_JUDGE _judge);
	public delegate void _OnMoveTop(int _slot1, bool _isReturn);
	public delegate void _OnNetConnect(bool _isConnect);
	public delegate void _OnNewRound(bool _nextMission);
	public delegate void _OnNextFunction();
	public delegate void _OnNextMaster_Ingame(uint _uid);
	public delegate void _OnNoticeMessage(string _msg);
	public delegate void _OnNotifyLatency(string _latency);
	public delegate void _OnObserver_Count(int _total);
	public delegate void _OnObserver_Down(bool _isEnd);
	public delegate void _OnOpenHalfPopup(bool _isOpen);
	public delegate void _OnOutChar(int _slot);
	public delegate void _OnOutPlayer();
	public delegate void _OnPackageBoxSuccess(bool _isSuccess);
	public delegate void _OnPing(float _float);
	public delegate void _OnPlayJukeBox(MusicInfo _musicInfo);
	public delegate void _OnPlayerEnterType(ENTER_TYPE _enterType);
	public delegate void _OnPlayerObserver();
	public delegate void _OnPlayerObserverMove(Vector3 _vec);
	public delegate void _OnPlayerObserverMoveStop();
	public delegate void _OnPreviewDefult();
	public delegate void _OnPreviewInvenChar();
	public delegate void _OnPublicEmotion(int _emotionID, string _userName);
	public delegate void _OnPurchaseIAP(bool isSuccess, string result);
	public delegate void _OnPurchaseItem(int _uniqueID);
	public delegate void _OnQuizEventInfo(QuizEventInfo _info);
	/// <summary>
	/// Of the six parameters, _isSuccess and _isRecv are both bool. Swapping them in an invocation
	/// still compiles, so the order here has to be kept in mind by anyone who raises this.
	/// </summary>
	public delegate void _OnRandomBoxSuccess(bool _isSuccess, uint _num, bool _isRecv, eItemType _type, int ID, DAY _day);
	public delegate void _OnRandomClose();
	public delegate void _OnRandomSeed(int _seed);
	public delegate void _OnRandombarRefresh();
	public delegate void _OnReactiveSlot();
	public delegate void _OnReady(uint _uid, bool _isReady);
	public delegate void _OnReceiveRequestRankingRoomTime(uint[] uidArray);
	public delegate void _OnReconnect();
	public delegate void _OnRecvBombActiveOn(uint uid, byte bombLevel);
	public delegate void _OnRecvCharInfo(CharacterInfomation _infomation);
	public delegate void _OnRecvCrazyCount_SMTB(TEAM winTeam, int teamACrazyCount, int teamBCrazyCount, int teamCCrazyCount);
	/// <summary>
	/// RemoveAllRecvQuit casts each entry of the quit delegate's invocation list to this type
	/// before removing it. Those entries come from the delegate itself, so every one of them has
	/// this type.
	/// </summary>
	public delegate void _OnRecvIngameQuit();

	/// <summary>
	/// Pattern shared by every static raiser below. The check on m_instance lets callers raise
	/// without knowing whether the hub exists. The check on the delegate member skips the call when
	/// no listener is attached. In either case the notification is lost, not deferred, and the
	/// method returns normally.
	/// </summary>
	public static void SelectAllDay(DAY _day){
		if(m_instance != null){
			if(m_instance.OnSelectAllDay != null){
				// Handlers run synchronously on the caller's thread, in the order they were added,
				// before this method returns. If one handler throws, the handlers after it are not
				// run, and the exception reaches the caller. This holds for every raiser in this
				// class.
				m_instance.OnSelectAllDay(_day);
			}
		}
	}

	public static void SelectMaterial(int _selectSlot){
		if(m_instance != null){
			if(m_instance.OnSelectMaterial != null){
				m_instance.OnSelectMaterial(_selectSlot);
			}
		}
	}

	/// <summary>
	/// Both arguments are handed over as received. The slot number is not range-checked here, so
	/// handlers must cope with any int the sender passes.
	/// </summary>
	public static void SelectItemInfo(int _selectSlot, CreateItemInfo _info){
		if(m_instance != null){
			if(m_instance.OnSelectItemInfo != null){
				m_instance.OnSelectItemInfo(_selectSlot, _info);
			}
		}
	}

	/// <summary>
	/// Takes no arguments. What a forced quit does is decided entirely by the subscribers; with
	/// none attached, this call has no effect.
	/// </summary>
	public static void ForcedQuit(){
		if(m_instance != null){
			if(m_instance.OnForcedQuit != null){
				m_instance.OnForcedQuit();
			}
		}
	}

	public static void HideKeynote(bool _hide){	
		if(m_instance != null){
			if(m_instance.OnHideKeynote != null){
				m_instance.OnHideKeynote(_hide);
			}
		}
	}

	/// <summary>
	/// _mission and _score are both uint. Swapping them at a call site still compiles, so the
	/// argument order must match the delegate's order, which this method preserves.
	/// </summary>
	public static void SendScore_Observer(uint _mission, uint _score, MISSION_JUDGE _judge, int _feverCount, uint _comboCount){
		if(m_instance != null){
			if(m_instance.OnSendScore_Observer != null){
				m_instance.OnSendScore_Observer(_mission, _score, _judge, _feverCount, _comboCount);
			}
		}
	}

	public static void ChangeTeamCamera(TEAM _team){
		if(m_instance != null){
			if(m_instance.OnChangeTeamCamera != null){
				m_instance.OnChangeTeamCamera(_team);
			}
		}
	}

	public static void IngameMusicStart(){
		if(m_instance != null){
			if(m_instance.OnIngameMusicStart != null){
				m_instance.OnIngameMusicStart();
			}
		}
	}

	/// <summary>
	/// The seed is delivered only to handlers that are attached at the moment of the call. Nothing
	/// here stores the value, so a listener that subscribes later never sees it.
	/// </summary>
	public static void RandomSeed(int _seed){
		if(m_instance != null){
			if(m_instance.OnRandomSeed != null){
				m_instance.OnRandomSeed(_seed);
			}
		}
	}

	/// <summary>
	/// infoList is forwarded without a null or length check. A null array reaches handlers as null,
	/// and an empty array reaches them as empty.
	/// </summary>
	public static void SetRankingMatchResult(RankingMatchResultInfo[] infoList) {
		if(m_instance != null) {
			if(m_instance.OnSetRankingMatchResult != null) {
				m_instance.OnSetRankingMatchResult(infoList);
			}
		}
	}

	public static void SetChallengeResult(int _result) {
		if(m_instance != null) {
			if(m_instance.OnSetChallengeResult != null) {
				m_instance.OnSetChallengeResult(_result);
			}
		}
	}

	public static void SetKid(bool isKid) {
		if(m_instance != null) {
			if(m_instance.OnSetKid != null) {
				m_instance.OnSetKid(isKid);
			}
		}
	}

	/// <summary>
	/// The field-of-view value is passed through as an int, with no clamping or conversion. Any
	/// valid range is enforced only by the handlers.
	/// </summary>
	public static void SetFOV(int fov) {
		if(m_instance != null) {
			if(m_instance.OnSetFOV != null) {
				m_instance.OnSetFOV(fov);
			}
		}
	}

	public static void SetOwnSlotNumber(int slot) {
		if(m_instance != null) {
			if(m_instance.OnSetOwnSlotNumber != null) {
				m_instance.OnSetOwnSlotNumber(slot);
			}
		}
	}

	/// <summary>
	/// Both slots are ints, so their order at the call site is not checked by the compiler. The
	/// first argument always reaches handlers first.
	/// </summary>
	public static void SetOwnSlotNumbers(int slot, int slot2) {
		if (m_instance != null) {
			if (m_instance.OnSetOwnSlotNumbers != null) {
				m_instance.OnSetOwnSlotNumbers(slot, slot2);
			}
		}
	}

	/// <summary>
	/// 계약배틀, 챌린지 파트너, 전설의 드레스에서 사용
	/// </summary>
	public static void SetEnemySlotNumber(int slot) {
		// Unlike the own-slot raisers just above, this one carries a single opponent slot. It
		// applies no validation of its own.
		if(m_instance != null) {
			if(m_instance.OnSetEnemySlotNumber != null) {
				m_instance.OnSetEnemySlotNumber(slot);
			}
		}
	}

	public static void Judge_Wow() {
		if(m_instance != null) {
			if(m_instance.OnJudge_Wow != null) {
				m_instance.OnJudge_Wow();
			}
		}
	}

	public static void LuckyCoin(uint uid) {
		if(m_instance != null) {
			if(m_instance.OnLuckyCoin != null) {
				m_instance.OnLuckyCoin(uid);
			}
		}
	}

	public static void InputCtrl(INGAMECTRL_CLASSIC _ctrl){
		if(m_instance != null){
			if(m_instance.OnInputCtrl != null){
				m_instance.OnInputCtrl(_ctrl);
			}
		}
	}

	/// <summary>
	/// The combo count arrives as uint, so it cannot be negative. A zero combo is still raised like
	/// any other value.
	/// </summary>
	public static void InputSuccess(uint _combo){
		if(m_instance != null){
			if(m_instance.OnInputSuccess != null){
				m_instance.OnInputSuccess(_combo);
			}
		}
	}	

	public static void InputFailure(){
		if(m_instance != null){
			if(m_instance.OnInputFailure != null){
				m_instance.OnInputFailure();
			}
		}
	}

	/// <summary>
	/// _slot is the only int among uint arguments, so passing it in the wrong position fails to
	/// compile. _mission, _score and _combo, however, can be swapped silently.
	/// </summary>
	public static void RecvScore(uint _mission, uint _score, int _slot, MISSION_JUDGE _judge, int _feverCount, uint _combo){
		if(m_instance != null){
			if(m_instance.OnRecvScore != null){
				m_instance.OnRecvScore(_mission, _score, _slot, _judge, _feverCount, _combo);
			}
		}
	}

	/// <summary>
	/// Takes the same leading score data as RecvScore, prefixed by targetUID. The fever and combo
	/// values are not part of this notification.
	/// </summary>
	public static void RecvPartnerScore(uint targetUID, uint _mission, uint _score, int _slot, MISSION_JUDGE _judge) {
		if(m_instance != null) {
			if(m_instance.OnRecvPartnerScore != null) {
				m_instance.OnRecvPartnerScore(targetUID, _mission, _score, _slot, _judge);
			}
		}
	}

	public static void ScoreUpdate(){
		if(m_instance != null){
			if(m_instance.OnScoreUpdate != null){
				m_instance.OnScoreUpdate();
			}
		}
	}

	public static void MeetingMode_CharacterDraw(bool _isAll){
		if(m_instance != null){
			if(m_instance.OnMeetingMode_CharacterDraw != null){
				m_instance.OnMeetingMode_CharacterDraw(_isAll);
			}
		}
	}

	public static void RecvSelectPartner(int _slot, uint _selectPartnerUID){
		if(m_instance != null){
			if(m_instance.OnRecvSelectPartner != null){
				m_instance.OnRecvSelectPartner(_slot, _selectPartnerUID);
			}
		}
	}

	/// <summary>
	/// All six parameters are uint. Any permutation of the three male and three female ids
	/// compiles, so callers must keep this exact order.
	/// </summary>
	public static void RecvMeetingInit(uint male1, uint male2, uint male3, uint female1, uint female2, uint female3) {
		if(m_instance != null){
			if(m_instance.OnRecvMeetingInit != null){
				m_instance.OnRecvMeetingInit(male1, male2, male3, female1, female2, female3);
			}
		}
	}

	/// <summary>
	/// A parameterless signal. Its relation to RecvMeetingInit, such as whether it must follow it,
	/// is not enforced here, so each raise is delivered independently.
	/// </summary>
	public static void RecvMeetingInitComplete() {
		if(m_instance != null) {
			if(m_instance.OnRecvMeetingInitComplete != null) {
				m_instance.OnRecvMeetingInitComplete();
			}
		}
	}

	public static void RecvMeetingChangePartner(MeetingGenderType _type) {
		if(m_instance != null) {
			if(m_instance.OnRecvMeetingChangePartner != null) {
				m_instance.OnRecvMeetingChangePartner(_type);
			}
		}
	}

	/// <summary>
	/// Same argument order as RecvScore with _beadCount appended. The two are separate
	/// notifications, so a listener of one does not receive the other.
	/// </summary>
	public static void RecvScore_Bead(uint _mission, uint _score, int _slot, MISSION_JUDGE _judge, int _feverCount, uint _combo, uint _beadCount){
		if(m_instance != null){
			if(m_instance.OnRecvScore_Bead != null){
				m_instance.OnRecvScore_Bead(_mission, _score, _slot, _judge, _feverCount, _combo, _beadCount);
			}
		}
	}

	/// <summary>
	/// The six arrays are forwarded as the same references, with no check that their lengths agree.
	/// Any pairing of entries by index is left to the handlers.
	/// </summary>
	public static void RecvPersonalScore_SMTB(int[] slot, uint[] mission, int[] score, MISSION_JUDGE[] judge, int[] comboCount, bool[] isJudged){
		if(m_instance != null){
			if(m_instance.OnRecvPersonalScore_SMTB != null){
				m_instance.OnRecvPersonalScore_SMTB(slot, mission, score, judge, comboCount, isJudged);
			}
		}
	}

	/// <summary>
	/// Scores for teams A, B and C come first, then their beats in the same team order. All six are
	/// ints, so the order is the only thing tying each value to a team.
	/// </summary>
	public static void RecvScoreBoardData_SMTB(int teamAScore, int teamBScore, int teamCScore, int teamABeat, int teamBBeat, int teamCBeat){
		if(m_instance != null){
			if(m_instance.OnRecvScoreBoardData_SMTB != null){
				m_instance.OnRecvScoreBoardData_SMTB(teamAScore, teamBScore, teamCScore, teamABeat, teamBBeat, teamCBeat);
			}
		}
	}

	/// <summary>
	/// winTeam is forwarded alongside three per-team counts. Nothing here checks that the winner
	/// matches the counts.
	/// </summary>
	public static void RecvCrazyCount_SMTB(TEAM winTeam, int teamACrazyCount, int teamBCrazyCount, int teamCCrazyCount){
		if(m_instance != null){
			if(m_instance.OnRecvCrazyCount_SMTB != null){
				m_instance.OnRecvCrazyCount_SMTB(winTeam, teamACrazyCount, teamBCrazyCount, teamCCrazyCount);
			}
		}
	}

	public static void RecvTeamJudge(bool _teamA, bool _teamB, bool _teamC){
		if(m_instance != null){
			if(m_instance.OnRecvTeamJudge != null){
				m_instance.OnRecvTeamJudge(_teamA, _teamB, _teamC);
			}
		}
	}

	public static void RecvTotalBeat_SMTB(int totalBeat){
		if(m_instance != null){
			if(m_instance.OnRecvTotalBeat_SMTB != null){
				m_instance.OnRecvTotalBeat_SMTB(totalBeat);
			}
		}
	}

	public static void RecvWinTeam_SMTB(TEAM team, int beat){
		if(m_instance != null){
			if(m_instance.OnRecvWinTeam_SMTB != null){
				m_instance.OnRecvWinTeam_SMTB(team, beat);
			}
		}
	}	

	/// <summary>
	/// Unlike RecvPersonalScore_SMTB, slots come as byte[] and scores and combos as uint[].
	/// Handlers of the two notifications therefore read different element types.
	/// </summary>
	public static void RecvPersonalScore_Bomb(byte[] slot, uint[] mission, uint[] score, MISSION_JUDGE[] judge, uint[] comboCount, bool[] isJudged){
		if(m_instance != null){
			if(m_instance.OnRecvPersonalScore_Bomb != null){
				m_instance.OnRecvPersonalScore_Bomb(slot, mission, score, judge, comboCount, isJudged);
			}
		}
	}

	/// <summary>
	/// Forwards the current and next bomb holder, team and power, followed by both teams' lives.
	/// All nine values pass through in the same order.
	/// </summary>
	public static void RecvScoreBoardData_Bomb(byte result, uint _nowBombUser, TEAM _nowBombTeam, byte _nowBombPower, uint _nextBombUser, TEAM _nextBombTeam, byte _nextBombPower, 
												uint teamALife, uint teamBLife){
		if(m_instance != null){
			if(m_instance.OnRecvScoreBoardData_Bomb != null){
				m_instance.OnRecvScoreBoardData_Bomb(result, _nowBombUser, _nowBombTeam, _nowBombPower, _nextBombUser, _nextBombTeam, _nextBombPower,
				teamALife, teamBLife);
			}
		}
	}

	/// <summary>
	/// Eight of the nine parameters are arrays, and each is passed by reference without length or
	/// null checks.
	/// </summary>
	public static void RecvInit_Bomb(TEAM _bombTeam, TEAM[] _team, uint[] _life, uint[] _user1, uint[] _user2, uint[] _user3, uint[] _win, uint[] _draw, uint[] lose){
		if(m_instance != null){
			if(m_instance.OnRecvInit_Bomb != null){
				m_instance.OnRecvInit_Bomb(_bombTeam, _team, _life, _user1, _user2, _user3, _win, _draw, lose);
			}
		}
	}

	/// <summary>
	/// Raises OnReqShadowPlayerScore.
	/// </summary>
	public static void ReqShadowPlayerScore(uint _mission, uint _score){
		// The mission and score travel as two uints. As in SendScore_Observer, their order is not
		// checked by the compiler.
		if(m_instance != null){
			if(m_instance.OnReqShadowPlayerScore != null){
				m_instance.OnReqShadowPlayerScore(_mission, _score);
			}
		}
	}

	/// <summary>
	/// Raises OnChangeTop.
	/// </summary>
	public static void ChangeTop(int _slot1, int _slot2){
		if(m_instance != null){
			if(m_instance.OnChangeTop != null){
				m_instance.OnChangeTop(_slot1, _slot2);
			}
		}
	}

	/// <summary>
	/// Raises OnMoveTop.
	/// </summary>
	public static void MoveTop(int _slot1, bool _isReturn) {
		if(m_instance != null) {
			if(m_instance.OnMoveTop != null) {
				m_instance.OnMoveTop(_slot1, _isReturn);
			}
		}
	}

	/// <summary>
	/// 모든 플레이어 피버타임 알림.
	/// </summary>
	public static void FeverTime(bool _isFever){
		// Invoke is the explicit form of the direct delegate call used by the other raisers. It
		// behaves identically.
		if(m_instance != null){
			if(m_instance.OnFeverTime != null){
				m_instance.OnFeverTime.Invoke(_isFever);
			}
		}
	}

	/// <summary>
	/// 모든 플레이어 댄스타임 알림.
	/// </summary>
	public static void DanceTime(bool _isDanceTime) {
		if(m_instance != null) {
			if(m_instance.OnDanceTime != null) {
				m_instance.OnDanceTime.Invoke(_isDanceTime);
			}
		}
	}

	public static void DisconnectUser(int _slotNum){
		if(m_instance != null){
			if(m_instance.OnDisconnectUser != null){
				m_instance.OnDisconnectUser(_slotNum);
			}
		}
	}

	public static void IngameEnd(){	
		if(m_instance != null){
			if(m_instance.OnIngameEnd != null){
				m_instance.OnIngameEnd();
			}
		}
	}

	public static void BeatJudgeHide(){
		if(m_instance != null){
			if(m_instance.OnBeatJudgeHide != null){
				m_instance.OnBeatJudgeHide();
			}
		}
	}

	/// <summary>
	/// The three arguments are forwarded as received. The hide flag is delivered together with the
	/// judge rather than through BeatJudgeHide.
	/// </summary>
	public static void BeatJudge(int _slot, SPACE_JUDGE _judge, bool _isHide){		
		if(m_instance != null){
			if(m_instance.OnBeatJudge != null){				
				m_instance.OnBeatJudge(_slot, _judge, _isHide);
			}
		}
	}

	public static void MissionJudge(MISSION_JUDGE _judge){
		if(m_instance != null){
			if(m_instance.OnMissionJudge != null){
				m_instance.OnMissionJudge(_judge);
			}
		}
	}

	/// <summary>
	/// Both floats are forwarded as they are, with no rounding or range check.
	/// </summary>
	public static void SetBPM(float _bpm, float _bpmLevel){
		if(m_instance != null){
			if(m_instance.OnSetBPM != null){
				m_instance.OnSetBPM(_bpm, _bpmLevel);
			}
		}
	}

	public static void EndMission(){
		if(m_instance != null){
			if(m_instance.OnEndMission != null){
				m_instance.OnEndMission();
			}
		}
	}

	public static void SkipMission(bool _skipStart){
		if(m_instance != null){
			if(m_instance.OnSkipMission != null){
				m_instance.OnSkipMission(_skipStart);
			}
		}
	}	

	public static void RecvStop(uint _uid){
		if(m_instance != null){
			if(m_instance.OnRecvStop != null){
				m_instance.OnRecvStop(_uid);
			}
		}
	}

	/// <summary>
	/// Raises the same quit delegate that GetAddedMethodCountInRecvQuit counts and
	/// RemoveAllRecvQuit clears. After a clear, this call does nothing until a handler is added
	/// again.
	/// </summary>
	public static void RecvIngameQuit(){
		if(m_instance != null){
			if(m_instance.OnRecvIngameQuit != null){
				m_instance.OnRecvIngameQuit();
			}
		}
	}

	public static void CheckTop() {
		if(m_instance != null) {
			if(m_instance.OnCheckTop != null) {
				m_instance.OnCheckTop();
			}
		}
	}

	public static void Zombie(int _slot, bool _isZombie){
		if(m_instance != null){
			if(m_instance.OnZombie != null){
				m_instance.OnZombie(_slot, _isZombie);
			}
		}
	}

	/// <summary>
	/// Instance method, so it reads this object's own quit subscribers rather than going through
	/// m_instance. A null delegate gives 0. Otherwise each invocation-list entry counts once, so a
	/// handler added twice counts as 2.
	/// </summary>
	public int GetAddedMethodCountInRecvQuit() {
		// 등록된 함수가 없으면 return
		if(OnRecvIngameQuit == null) return 0;

		// GetInvocationList builds a new array on every call, so this allocates each time it is
		// used.
		int count = OnRecvIngameQuit.GetInvocationList().Length;

		return count;
	}

	/// <summary>
	/// Detaches every handler from this object's quit delegate, leaving it null. Example: with A,
	/// B, A subscribed, the list is [A, B, A]. Removing A drops its last occurrence, leaving A, B;
	/// removing B leaves A; removing A leaves null.
	/// </summary>
	public void RemoveAllRecvQuit() {
		// 등록된 함수가 없으면 return
		if(OnRecvIngameQuit == null) return;

		int count = OnRecvIngameQuit.GetInvocationList().Length;
		
		// Delegates are immutable, and each removal replaces the field with a new delegate.
		// Iterating this snapshot keeps the indexes valid while the field shrinks.
		System.Delegate[] delArray = OnRecvIngameQuit.GetInvocationList();
		for(int i = 0; i < count; i++) {
			// GetInvocationList returns System.Delegate entries, so each entry is cast back to the
			// handler type before it can be subtracted.
			OnRecvIngameQuit -= (_OnRecvIngameQuit)delArray[i];
		}
	}

	/// <summary>
	/// params lets callers write RecvTeamScore_TS(true, 10, 20), and the scores then arrive as one
	/// int[] of length 2. With no scores the array is empty, not null; an explicit null argument is
	/// forwarded as null.
	/// </summary>
	public static void RecvTeamScore_TS(bool _isComplete, params int[] score) {
		if(m_instance != null) {
			if(m_instance.OnRecvTeamScore_TS != null) {
				m_instance.OnRecvTeamScore_TS(_isComplete, score);
			}
		}
	}

	/// <summary>
	/// _count is forwarded alongside the arrays without being compared to their lengths. Which of
	/// the two a handler relies on is up to the handler.
	/// </summary>
	public static void RecvScore_TS(bool _isComplete, int _count, uint[] _mission, uint[] _score, byte[] _slot, MISSION_JUDGE[] _judge, uint[] _combo, bool[] _isOut, bool[] _isJudged) {
		if(m_instance != null) {
			if(m_instance.OnRecvScore_TS != null) {
				m_instance.OnRecvScore_TS(_isComplete, _count, _mission, _score, _slot, _judge, _combo, _isOut, _isJudged);
			}
		}
	}

	/// <summary>
	/// 매니저(SMTB_Combo.cs) 에서 CrazyCount Abuff 를 초기화 하라는 명령
	/// </summary>
	public static void InitCrazyCount() {
		if(m_instance != null) {
			if(m_instance.OnInitCrazyCount != null) {
				m_instance.OnInitCrazyCount();
			}
		}
	}

	/// <summary>
	/// 매니저(SMTB_Combo.cs) 에서 해당 슬롯에 CrazyCount Abuff 를 참 으로 바꾸라는 명령
	/// </summary>
	public static void IncreaseCrazyCount(int slot) {
		// The slot is passed as received. Nothing here tracks which slots were already raised, so
		// repeated calls for one slot each reach the handlers.
		if(m_instance != null) {
			if(m_instance.OnIncreaseCrazyCount != null) {
				m_instance.OnIncreaseCrazyCount(slot);
			}
		}
	}

	public static void RoundComplete() {
		if(m_instance != null) {
			if(m_instance.OnRoundComplete != null) {
				m_instance.OnRoundComplete();
			}
		}
	}

	/// <summary>
	/// 다음 라운드 시작하라고 알림, 다음 미션이 있으면 NextMission 에서 처리
	/// </summary>
	public static void NewRound(bool _nextMission) {
		// A single flag is forwarded. Handlers receive both true and false, so the choice between
		// next mission and new round is made on their side.
		if(m_instance != null) {
			if(m_instance.OnNewRound != null) {
				m_instance.OnNewRound(_nextMission);
			}
		}
	}

	/// <summary>
	/// 매니저(SMTB_Combo.cs) 에서 해당 팀 이펙트 발동 명령
	/// </summary>
	public static void WinnerTeam(TEAM _team) {
		if(m_instance != null) {
			if(m_instance.OnWinnerTeam != null) {
				m_instance.OnWinnerTeam(_team);
			}
		}
	}

	/// <summary>
	/// 매니저(SMTB_Combo.cs) 에서 해당 팀 이펙트 발동 명령
	/// </summary>
	public static void LoserTeam(TEAM _team) {
		if(m_instance != null) {
			if(m_instance.OnLoserTeam != null) {
				m_instance.OnLoserTeam(_team);
			}
		}
	}

	/// <summary>
	/// 매니저(SMTB_Combo.cs) 에서 해당 슬롯 이펙트 발동 명령
	/// </summary>
	public static void OutChar(int _slot) {
		if(m_instance != null) {
			if(m_instance.OnOutChar != null) {
				m_instance.OnOutChar(_slot);
			}
		}
	}

	/// <summary>
	/// 매니저(SMTB_Combo.cs) 에서 이펙트 발동 명령
	/// </summary>
	public static void OutPlayer() {
		if(m_instance != null) {
			if(m_instance.OnOutPlayer != null) {
				m_instance.OnOutPlayer();
			}
		}
	}

	public static void TeamWow(TEAM _team) {
		if(m_instance != null) {
			if(m_instance.OnTeamWow != null) {
				m_instance.OnTeamWow(_team);
			}
		}
	}

	/// <summary>
	/// Carries counts for two teams, while RecvCrazyCount_SMTB carries three. They are separate
	/// notifications with separate subscribers.
	/// </summary>
	public static void TeamCrazy(int crazyCountTeamA, int crazyCountTeamB) {
		if(m_instance != null) {
			if(m_instance.OnTeamCrazy != null) {
				m_instance.OnTeamCrazy(crazyCountTeamA, crazyCountTeamB);
			}
		}
	}

	/// <summary>
	/// 매니저(SMTB_Combo.cs) 에서 플레이어들에게 연출을 끝났으니 자리로 돌아오라고 요청
	/// </summary>
	public static void ReturnOwnPosition() {
		if(m_instance != null) {
			if(m_instance.OnReturnOwnPosition != null) {
				m_instance.OnReturnOwnPosition();
			}
		}
	}

	/// <summary>
	/// 아이템 폭죽 사용했을 때
	/// </summary>
	public static void RecvBombActiveOn(uint uid, byte bombLevel) {
		if(m_instance != null) {
			if(m_instance.OnRecvBombActiveOn != null) {
				m_instance.OnRecvBombActiveOn(uid, bombLevel);
			}
		}
	}

	/// <summary>
	/// No arguments. The notification itself is the whole message.
	/// </summary>
	public static void WinnerTeamSameLife() {
		if(m_instance != null) {
			if(m_instance.OnWinnerTeamSameLife != null) {
				m_instance.OnWinnerTeamSameLife();
			}
		}
	}

	public static void ChallengeTimeOver() {
		if(m_instance != null) {
			if(m_instance.OnChallengeTimeOver != null) {
				m_instance.OnChallengeTimeOver();
			}
		}
	}

	public static void RefreshDailyChallengeUI() {
		if(m_instance != null) {
			if(m_instance.OnRefreshDailyChallengeUI != null) {
				m_instance.OnRefreshDailyChallengeUI();
			}
		}
	}

	public static void ChallengeContinue_Ok() {
		if(m_instance != null) {
			if(m_instance.OnChallengeContinue_Ok != null) {
				m_instance.OnChallengeContinue_Ok();
			}
		}
	}

	public static void ChallengeContinue_Cancel() {
		if(m_instance != null) {
			if(m_instance.OnChallengeContinue_Cancel != null) {
				m_instance.OnChallengeContinue_Cancel();
			}
		}
	}

	public static void DailyFreePass(bool _isSuccess) {
		if(m_instance != null) {
			if(m_instance.OnDailyFreePass != null) {
				m_instance.OnDailyFreePass(_isSuccess);
			}
		}
	}

	public static void SetFreeBBSTextData(FreeBBSTextData data) {
		if(m_instance != null) {
			if(m_instance.OnSetFreeBBSTextData != null) {
				m_instance.OnSetFreeBBSTextData(data);
			}
		}
	}

	public static void SetFreeBBSCommentData(FreeBBSCommentData data) {
		if(m_instance != null) {
			if(m_instance.OnSetFreeBBSCommentData != null) {
				m_instance.OnSetFreeBBSCommentData(data);
			}
		}
	}

	/// <summary>
	/// result is forwarded whether isSuccess is true or false. This method does not interpret or
	/// log it.
	/// </summary>
	public static void PurchaseIAP(bool isSuccess, string result) {
		if(m_instance != null) {
			if(m_instance.OnPurchaseIAP != null) {
				m_instance.OnPurchaseIAP(isSuccess, result);
			}
		}
	}

	public static void RevCouple(uint uid, string name) {
		if(m_instance != null) {
			if(m_instance.OnRevCouple != null) {
				m_instance.OnRevCouple(uid, name);
			}
		}
	}

	public static void RevCoupleData() {
		if(m_instance != null) {
			if(m_instance.OnRevCoupleData != null) {
				m_instance.OnRevCoupleData();
			}
		}
	}

	public static void CoupleAccept(bool _isYes) {
		if(m_instance != null) {
			if(m_instance.OnCoupleAccept != null) {
				m_instance.OnCoupleAccept(_isYes);
			}
		}
	}

	/// <summary>
	/// Both ids are uint, so userUID and coupleUID can be swapped at a call site without a compile
	/// error.
	/// </summary>
	public static void RevIsCouple(uint userUID, uint coupleUID) {
		if(m_instance != null) {
			if(m_instance.OnRevIsCouple != null) {
				m_instance.OnRevIsCouple(userUID, coupleUID);
			}
		}
	}

	public static void AddCoupleTalk(TalkInfo _info) {
		if(m_instance != null) {
			if(m_instance.OnAddCoupleTalk != null) {
				m_instance.OnAddCoupleTalk(_info);
			}
		}
	}

	/// <summary>
	/// The hub keeps no record of talks added through AddCoupleTalk. Removing an id that was never
	/// added still raises the notification, and handlers must tolerate it.
	/// </summary>
	public static void RemoveCoupleTalk(ulong _talkUID) {
		if(m_instance != null) {
			if(m_instance.OnRemoveCoupleTalk != null) {
				m_instance.OnRemoveCoupleTalk(_talkUID);
			}
		}
	}
}
