/*
 * Declares nested delegate types of the partial EventHub class. Each one fixes the parameter list
 * that a callback for that event must accept. All of them return void, so invoking a combined
 * delegate runs every subscribed handler in turn and returns nothing. No fields or invocation
 * logic live here, so these types matter only where other code declares events or fields of them.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class EventHub : MonoBehaviour
{
	/// <summary>
	/// _bombTeam is a single TEAM while every other parameter is an array. Nothing in the signature
	/// ties the array lengths together, so a handler that indexes them side by side has to check
	/// lengths itself.
	/// </summary>
	public delegate void _OnRecvInit_Bomb(TEAM _bombTeam, TEAM[] _team, uint[] _life, uint[] _user1, uint[] _user2, uint[] _user3, uint[] _win, uint[] _draw, uint[] lose);
	public delegate void _OnRecvMeetingChangePartner(MeetingGenderType _type);
	public delegate void _OnRecvMeetingInit(uint male1, uint male2, uint male3, uint female1, uint female2, uint female3);
	public delegate void _OnRecvMeetingInitComplete();
	/// <summary>
	/// targetUID is placed in front; the remaining four parameters match the first four of
	/// _OnRecvScore in name, type and order.
	/// </summary>
	public delegate void _OnRecvPartnerScore(uint targetUID, uint _mission, uint _score, int _slot, MISSION_JUDGE _judge);
	/// <summary>
	/// The Bomb and SMTB personal-score signatures carry the same six arrays with different element
	/// types (byte against int slots, uint against int scores and combos). A method written for one
	/// therefore cannot be bound to the other.
	/// </summary>
	public delegate void _OnRecvPersonalScore_Bomb(byte[] slot, uint[] mission, uint[] score, MISSION_JUDGE[] judge, uint[] comboCount, bool[] isJudged);
	public delegate void _OnRecvPersonalScore_SMTB(int[] slot, uint[] mission, int[] score, MISSION_JUDGE[] judge, int[] comboCount, bool[] isJudged);
	/// <summary>
	/// _OnRecvScore_Bead repeats this parameter list and appends _beadCount. They are distinct
	/// delegate types, so a method matching one does not bind to the other.
	/// </summary>
	public delegate void _OnRecvScore(uint _mission, uint _score, int _slot, MISSION_JUDGE _judge, int _feverCount, uint _combo);
	/// <summary>
	/// Carries the current and the next bomb holder, each as a UID, team and power triple, plus
	/// both teams' remaining life. result is a raw byte whose values are not interpreted here.
	/// </summary>
	public delegate void _OnRecvScoreBoardData_Bomb(byte result, uint _nowBombUser, TEAM _nowBombTeam, byte _nowBombPower, uint _nextBombUser, TEAM _nextBombTeam, byte _nextBombPower, uint teamALife, uint teamBLife);
	/// <summary>
	/// SMTB board data uses signed ints for the scores and beats of three teams, unlike the uint
	/// values in the Bomb variants.
	/// </summary>
	public delegate void _OnRecvScoreBoardData_SMTB(int teamAScore, int teamBScore, int teamCScore, int teamABeat, int teamBBeat, int teamCBeat);
	public delegate void _OnRecvScore_Bead(uint _mission, uint _score, int _slot, MISSION_JUDGE _judge, int _feverCount, uint _combo, uint _beadCount);
	/// <summary>
	/// _count is passed separately and is not derived from the arrays' Length, so a handler cannot
	/// assume the two agree.
	/// </summary>
	public delegate void _OnRecvScore_TS(bool _isComplete, int _count, uint[] _mission, uint[] _score, byte[] _slot, MISSION_JUDGE[] _judge, uint[] _combo, bool[] _isOut, bool[] _isJudged);
	public delegate void _OnRecvSelectPartner(int _slot, uint _selectPartnerUID);
	public delegate void _OnRecvStop(uint _uid);
	public delegate void _OnRecvTeamJudge(bool _teamA, bool _teamB, bool _teamC);
	/// <summary>
	/// Because score is a params array, an invocation may list team scores directly. For example,
	/// (true, 10, 20) arrives as score = {10, 20}, and an invocation with no scores arrives as an
	/// empty array rather than null.
	/// </summary>
	public delegate void _OnRecvTeamScore_TS(bool _isComplete, params int[] score);
	public delegate void _OnRecvTotaleat_SMTB(int totalBeat);
	public delegate void _OnRecvWaitingRoomMessage(string message);
	public delegate void _OnRecvWinTeam_SMTB(TEAM team, int beat);
	public delegate void _OnReduceSlot(bool _isReduce);
	public delegate void _OnRefreshDailyChallengeUI();
	public delegate void _OnRefreshMacroPopup();
	public delegate void _OnRefreshMaster();
	public delegate void _OnRefreshNew();
	public delegate void _OnReloadItem_Shop();
	public delegate void _OnRemoveCartSlot(int uniqueID);
	public delegate void _OnRemoveCoupleTalk(ulong _talkUID);
	public delegate void _OnRemoveGuestBookTalk(ulong _talkUID);
	public delegate void _OnRemoveRotationRoomUser(int gender);
	public delegate void _OnRemoveUser(uint _uid);
	public delegate void _OnReqShadowPlayerScore(uint _mission, uint _score);
	public delegate void _OnReturnOwnPosition();
	public delegate void _OnRevCouple(uint uid, string name);
	public delegate void _OnRevCoupleData();
	public delegate void _OnRevIsCouple(uint userUID, uint coupleUID);
	/// <summary>
	/// The dictionary is passed by reference, so a handler that changes _dic changes the same
	/// instance that other subscribers and the caller see. The same holds for _info in
	/// _OnServerList.
	/// </summary>
	public delegate void _OnRewardList(Dictionary<int, int> _dic, GAMEMODE _mode);
	public delegate void _OnRoomAnsNetStrength();
	public delegate void _OnRoomNotifyNetStrength(int slotNumber, int netStrength);
	public delegate void _OnRoomReqNetStrength();
	public delegate void _OnRoomSecret(bool _isSecret);
	public delegate void _OnRoundComplete();
	public delegate void _OnScoreUpdate();
	public delegate void _OnSecurityKeyUpdate(bool _isSuccess);
	public delegate void _OnSelectAllDay(DAY _day);
	public delegate void _OnSelectBoxSuccess(int _id, bool _isSuccess);
	public delegate void _OnSelectItemInfo(int _selectSlot, CreateItemInfo _info);
	public delegate void _OnSelectMaterial(int _selectSlot);
	public delegate void _OnSelectTeamMode(GAMEMODE_TEAM _teamMode);
	public delegate void _OnSendChangeTitle(uint _uid, int title1, int title2, int title3);
	public delegate void _OnSendNetStrength(int slotNumber, int netStrength);
	/// <summary>
	/// A single times value accompanies the whole uidArray rather than one value per UID.
	/// </summary>
	public delegate void _OnSendRankingRoomTime(uint[] uidArray, uint times);
	public delegate void _OnSendScore_Observer(uint _mission, uint _score, MISSION_JUDGE _judge, int _feverCount, uint _comboCount);
	/// <summary>
	/// Both parameters are strings, so a handler that swaps message and targetUser still compiles;
	/// the order has to be matched by hand.
	/// </summary>
	public delegate void _OnSendWaitingRoomMessage(string message, string targetUser);
	public delegate void _OnServerList(Dictionary<uint, ServerInfo> _info);
	public delegate void _OnSetBPM(float _bpm, float _bpmLevel);
	public delegate void _OnSetChallengeResult(int _result);
	public delegate void _OnSetEnemySlotNumber(int slot);
	public delegate void _OnSetFOV(int fov);
	public delegate void _OnSetFreeBBSCommentData(FreeBBSCommentData data);
	public delegate void _OnSetFreeBBSTextData(FreeBBSTextData data);
	public delegate void _OnSetKid(bool isKid);
	public delegate void _OnSetOwnSlotNumber(int slot);
	/// <summary>
	/// _OnSetOwnSlotNumbers takes two slots where _OnSetOwnSlotNumber takes one. The two delegate
	/// types cannot be assigned to each other.
	/// </summary>
	public delegate void _OnSetOwnSlotNumbers(int slot, int slot2);
	public delegate void _OnSetPlayer(GameObject _player);
	/// <summary>
	/// Vector3 is a struct, so _pos and _rot are copies, and changing them inside a handler does
	/// not affect the sender.
	/// </summary>
	public delegate void _OnSetPlayerPos(uint _uid, Vector3 _pos, Vector3 _rot);
	public delegate void _OnSetRankingMatchResult(RankingMatchResultInfo[] infoList);
	public delegate void _OnShopButton();
	public delegate void _OnShoutChat(string _name, string _chat, eHeadlineType _headline, eTextColorType _color);
	public delegate void _OnShowShoutPopup();
	public delegate void _OnSkipMission(bool _skipStart);
	public delegate void _OnSpeechBalloonSkip(bool _isSkip);
	public delegate void _OnSquence_PopupOK();
	public delegate void _OnStockRequestRankingRoomTime(uint uid);
	/// <summary>
	/// The slot number here is a byte, which limits it to 0–255, whereas most other slot parameters
	/// in this file are int.
	/// </summary>
	public delegate void _OnStopSlotAnimation(byte vipslotnumber);
	public delegate void _OnSuccessSquence_Popup(bool _isSuccess);
	public delegate void _OnSystemMessage(string _msg);
	public delegate void _OnTeamCrazy(int crazyCountTeamA, int crazyCountTeamB);
	public delegate void _OnTeamWow(TEAM _team);
	public delegate void _OnUpdateEventWindow();
	public delegate void _OnUpdateGameRoomOption();
	public delegate void _OnUpdateInven();
	public delegate void _OnUpdateJukeBoxButton();
	public delegate void _OnUpdateMSN();
	public delegate void _OnUpdateObserver();
	public delegate void _OnUpdateQuest();
	public delegate void _OnUpdateVIPUI();
	public delegate void _OnWearChange(bool _isSuccess);
	/// <summary>
	/// _receiver precedes _sender. Both are strings, so a handler with the two swapped still
	/// compiles and would silently read them backwards.
	/// </summary>
	public delegate void _OnWhisper(string _receiver, string _sender, string _chat, ChatType _type);
	public delegate void _OnWinnerTeam(TEAM _team);
	public delegate void _OnWinnerTeamSameLife();
	public delegate void _OnYesOrNoPopupClosed();
	public delegate void _OnYesOrNoSquence(bool _isYes);
	public delegate void _OnZombie(int _slot, bool _isZombie);
	public delegate void _OnZoomPlay_Waitingroom();
	/// <summary>
	/// A parameterless void method can be bound to this type or to _OnRoomAnsNetStrength or
	/// _OnRoomReqNetStrength, but a delegate of one of these types cannot be stored in a field of
	/// another.
	/// </summary>
	public delegate void _OnRoomReqAnsStrength();

}
