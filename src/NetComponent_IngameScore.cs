/*
 * Builds the client's in-game score and game-mode request packets and sends them to the server,
 * then decodes the server's score updates and end-of-game results and hands them to EventHub or to
 * score-manager components in the scene. The game mode is captured once, at construction, and it
 * chooses both the layout of each outgoing packet and the parser for each incoming one. Replies
 * for any other mode are dropped. Every outgoing packet starts with the network key, the mode as a
 * ushort and a sub-type byte. Each parser reads its fields one after another with no offsets, so
 * the read order must match the server's layout exactly. Three fields carry state between
 * messages: m_mission links the team-classic parser to the team-classic sender, m_PreBeat links
 * the beat messages to the win announcements, and m_ObserverScore keeps a running total for
 * observers.
 */
using System;
using UnityEngine;

public class NetComponent_IngameScore : EventComponent_OneWay
{
	/// <summary>
	/// Set only in the constructor. Every send writes it into the packet header, and every receive
	/// compares the incoming mode against it.
	/// </summary>
	protected GAMEMODE m_gameMode;
	/// <summary>
	/// Written by RecvScoreInClassicTS to record whether an unfinished player's mission set
	/// m_mission. If not, m_mission is simply incremented.
	/// </summary>
	private bool isAddMission;
	/// <summary>
	/// Running score total for observers in modes where GetModeSendType is false. Nothing in this
	/// class resets it.
	/// </summary>
	private uint m_ObserverScore;
	/// <summary>
	/// Holds the most recent beat total. The show-me-the-beat parsers pass it as the beat value
	/// when a team wins, so it must be updated before the next board message arrives.
	/// </summary>
	private int m_PreBeat;

	/// <summary>
	/// Mission number that SendScoreInClassicTS sends in place of the caller's value. It starts at
	/// 1 and is advanced only by RecvScoreInClassicTS.
	/// </summary>
	protected uint m_mission = 1;

	/// <summary>
	/// Registers both inbound handlers on the inherited listener and caches the scene's game mode.
	/// If SceneManager.GameMode changes later, this instance keeps the old value.
	/// </summary>
	public NetComponent_IngameScore()
	{
		m_PacketListner.AddPacketProc(PacketType.SC_ANS_GAMEMODE, RecvScore);
		m_PacketListner.AddPacketProc(PacketType.SC_NOTIFY_GAMERESULT, RecvResult);
		this.m_gameMode = SceneManager.GameMode;
	}

	/// <summary>
	/// Observers never build a packet here; their score goes to EventHub.SendScore_Observer.
	/// Players are routed by game mode to a sender that writes that mode's packet layout.
	/// </summary>
	public virtual void SendScore(uint _mission, uint _score, MISSION_JUDGE _judge, int _feverCount, uint _comboCount)
	{
		if (PlayerInfo.Inst.IsObserver)
		{
			// In the two title modes, an observer's combo count is forced to zero before it is
			// reported.
			if (this.m_gameMode == GAMEMODE.TITLE_BUBBLE || this.m_gameMode == GAMEMODE.TITLE_CLASSIC)
			{
				_comboCount = 0;
			}
			// When GetModeSendType is true, the score is treated as a total and passed through
			// unchanged. Otherwise each call's score is added to m_ObserverScore, so calls with
			// 100 and then 50 report 100 and then 150.
			if (CustomFunction.GetModeSendType(this.m_gameMode))
			{
				EventHub.SendScore_Observer(_mission, _score, _judge, _feverCount, _comboCount);
				PlayerInfo.Inst.ObserverScore = _score;
			}
			else
			{
				this.m_ObserverScore += _score;
				EventHub.SendScore_Observer(_mission, this.m_ObserverScore, _judge, _feverCount, _comboCount);
				PlayerInfo.Inst.ObserverScore = this.m_ObserverScore;
			}
		}
		else
		{
			// Any mode not listed here, such as RANK_BUBBLE, CHALLENGE_BUBBLE, ZOMBIE_BUBBLE or
			// MEETING_CLASSIC, falls to the default and uses the sub-type 1 layout without a fever
			// count.
			switch (this.m_gameMode)
			{
			case GAMEMODE.INDIVIDUAL_CLASSIC:
			case GAMEMODE.CHALLENGE_CLASSIC:
			case GAMEMODE.RANK_CLASSIC:
			case GAMEMODE.ZOMBIE_CLASSIC:
			case GAMEMODE.ROTATION_INDIVIDUAL_CLASSIC:
			case GAMEMODE.RANK_INDIVIDUAL_CLASSIC:
				this.SendScoreWithFever(_mission, _score, _judge, _feverCount, _comboCount);
				break;
			case GAMEMODE.TEAM_CLASSIC:
			case GAMEMODE.ROTATION_TEAM_CLASSIC:
				this.SendScoreInClassicTS(_score, _judge, _comboCount);
				break;
			case GAMEMODE.TEAM_BUBBLE:
			case GAMEMODE.ROTATION_TEAM_BUBBLE:
				this.SendScoreInBubbleTS(_mission, _score, _judge, _comboCount);
				break;
			case GAMEMODE.TITLE_CLASSIC:
				this.SendScoreTitle_Classic(_mission, _score, _judge, _feverCount, _comboCount);
				break;
			case GAMEMODE.TITLE_BUBBLE:
				this.SendScoreTitle_Bubble(_mission, _score, _judge, _comboCount);
				break;
			case GAMEMODE.SHOWMETHEBEAT_CLASSIC:
			case GAMEMODE.ROTATION_SMTB_CLASSIC:
				this.SendScoreSMTB_Classic(_mission, _score, _judge, _comboCount);
				break;
			case GAMEMODE.SHOWMETHEBEAT_BUBBLE:
			case GAMEMODE.ROTATION_SMTB_BUBBLE:
				this.SendScoreSMTB_Bubble(_mission, _score, _judge, _comboCount);
				break;
			case GAMEMODE.BOMB_BUBBLE:
			case GAMEMODE.BOMB_CLASSIC:
			case GAMEMODE.FAMBOMB_BUBBLE:
			case GAMEMODE.FAMBOMB_CLASSIC:
			case GAMEMODE.ROTATION_BOMB_CLASSIC:
			case GAMEMODE.ROTATION_BOMB_BUBBLE:
				this.SendScoreBomb(_mission, _score, _judge, _comboCount);
				break;
			case GAMEMODE.MEETING_BUBBLE:
				// On this path the meeting score always carries partner UID 0. Callers that know a
				// partner can call SendScoreMeeting directly.
				this.SendScoreMeeting(_mission, _score, _judge, _comboCount, 0u);
				break;
			default:
				this.SendScoreWithoutFever(_mission, _score, _judge, _comboCount);
				break;
			}
		}
	}

	/// <summary>
	/// Sends only in the three bubble bomb modes; in any other mode the call does nothing. The
	/// payload has the same layout as SendScoreBomb: sub-type 2, mission, score, judge byte and
	/// combo.
	/// </summary>
	private void SendScoreBomb_Bubble(uint mission, uint score, MISSION_JUDGE judge, uint combo)
	{
		switch (this.m_gameMode)
		{
		case GAMEMODE.BOMB_BUBBLE:
		case GAMEMODE.FAMBOMB_BUBBLE:
		case GAMEMODE.ROTATION_BOMB_BUBBLE:
		{
			base.OnComponent();
			Packet packet = new Packet();
			packet.Refresh();
			packet.Type = (ushort)PacketType.CS_REQ_GAMEMODE;
			packet.Write(NetworkManager.Network_Key);
			packet.Write((ushort)this.m_gameMode);
			packet.Write((byte)2);
			packet.Write(mission);
			packet.Write(score);
			packet.Write((byte)judge);
			packet.Write(combo);
			packet.Send();
			break;
		}
		}
	}

	/// <summary>
	/// Sends a header-only packet with sub-type 2, and only in the two rank modes. In every other
	/// mode it returns without sending.
	/// </summary>
	public void SendReadyToPlay()
	{
		if (this.m_gameMode != GAMEMODE.RANK_BUBBLE && this.m_gameMode != GAMEMODE.RANK_CLASSIC)
		{
			return;
		}
		base.OnComponent();
		Packet packet = new Packet();
		packet.Refresh();
		packet.Type = (ushort)PacketType.CS_REQ_GAMEMODE;
		packet.Write(NetworkManager.Network_Key);
		packet.Write((ushort)this.m_gameMode);
		packet.Write((byte)2);
		packet.Send();
	}

	/// <summary>
	/// Sends a header-only packet with sub-type 3 in whatever mode is cached, with no mode check.
	/// </summary>
	public void SendCrazy()
	{
		base.OnComponent();
		Packet packet = new Packet();
		packet.Refresh();
		packet.Type = (ushort)PacketType.CS_REQ_GAMEMODE;
		packet.Write(NetworkManager.Network_Key);
		packet.Write((ushort)this.m_gameMode);
		packet.Write((byte)3);
		packet.Send();
	}

	/// <summary>
	/// Layout: sub-type 1, mission, score, judge byte, fever count as a byte, then combo.
	/// RecvScoreWithFever reads the reply in the same field order, after a leading slot byte.
	/// </summary>
	private void SendScoreWithFever(uint _mission, uint _score, MISSION_JUDGE _judge, int _FeverCount, uint _comboCount)
	{
		base.OnComponent();
		Packet packet = new Packet();
		packet.Refresh();
		packet.Type = (ushort)PacketType.CS_REQ_GAMEMODE;
		packet.Write(NetworkManager.Network_Key);
		packet.Write((ushort)this.m_gameMode);
		packet.Write((byte)1);
		packet.Write(_mission);
		packet.Write(_score);
		packet.Write((byte)_judge);
		// The cast keeps only the low 8 bits of the fever count, so 257 is sent as 1.
		packet.Write((byte)_FeverCount);
		packet.Write(_comboCount);
		packet.Send();
	}

	/// <summary>
	/// Same as the sub-type 1 layout without fever, but tagged sub-type 2. It is used for all six
	/// bomb modes.
	/// </summary>
	private void SendScoreBomb(uint _mission, uint _score, MISSION_JUDGE _judge, uint _comboCount)
	{
		base.OnComponent();
		Packet packet = new Packet();
		packet.Refresh();
		packet.Type = (ushort)PacketType.CS_REQ_GAMEMODE;
		packet.Write(NetworkManager.Network_Key);
		packet.Write((ushort)this.m_gameMode);
		packet.Write((byte)2);
		packet.Write(_mission);
		packet.Write(_score);
		packet.Write((byte)_judge);
		packet.Write(_comboCount);
		packet.Send();
	}

	/// <summary>
	/// Fallback layout for modes with no fever field: sub-type 1, mission, score, judge byte and
	/// combo.
	/// </summary>
	private void SendScoreWithoutFever(uint _mission, uint _score, MISSION_JUDGE _judge, uint _comboCount)
	{
		base.OnComponent();
		Packet packet = new Packet();
		packet.Refresh();
		packet.Type = (ushort)PacketType.CS_REQ_GAMEMODE;
		packet.Write(NetworkManager.Network_Key);
		packet.Write((ushort)this.m_gameMode);
		packet.Write((byte)1);
		packet.Write(_mission);
		packet.Write(_score);
		packet.Write((byte)_judge);
		packet.Write(_comboCount);
		packet.Send();
	}

	/// <summary>
	/// Takes no mission argument; the mission comes from m_mission, which the last team-classic
	/// score reply advanced.
	/// </summary>
	private void SendScoreInClassicTS(uint _score, MISSION_JUDGE _judge, uint _comboCount)
	{
		base.OnComponent();
		Packet packet = new Packet();
		packet.Refresh();
		packet.Type = (ushort)PacketType.CS_REQ_GAMEMODE;
		packet.Write(NetworkManager.Network_Key);
		packet.Write((ushort)this.m_gameMode);
		packet.Write((byte)1);
		// The server gets the client-tracked mission, not the value the caller passed to
		// SendScore.
		packet.Write(this.m_mission);
		packet.Write(_score);
		packet.Write((byte)_judge);
		packet.Write(_comboCount);
		packet.Send();
	}

	/// <summary>
	/// Same bytes as SendScoreWithoutFever. Here the caller's mission is used, unlike the classic
	/// team sender.
	/// </summary>
	private void SendScoreInBubbleTS(uint _mission, uint _score, MISSION_JUDGE _judge, uint _comboCount)
	{
		base.OnComponent();
		Packet packet = new Packet();
		packet.Refresh();
		packet.Type = (ushort)PacketType.CS_REQ_GAMEMODE;
		packet.Write(NetworkManager.Network_Key);
		packet.Write((ushort)this.m_gameMode);
		packet.Write((byte)1);
		packet.Write(_mission);
		packet.Write(_score);
		packet.Write((byte)_judge);
		packet.Write(_comboCount);
		packet.Send();
	}

	/// <summary>
	/// Like SendScoreWithFever, including the one-byte fever count, but tagged sub-type 2.
	/// </summary>
	private void SendScoreTitle_Classic(uint _mission, uint _score, MISSION_JUDGE _judge, int _FeverCount, uint _comboCount)
	{
		base.OnComponent();
		Packet packet = new Packet();
		packet.Refresh();
		packet.Type = (ushort)PacketType.CS_REQ_GAMEMODE;
		packet.Write(NetworkManager.Network_Key);
		packet.Write((ushort)this.m_gameMode);
		packet.Write((byte)2);
		packet.Write(_mission);
		packet.Write(_score);
		packet.Write((byte)_judge);
		packet.Write((byte)_FeverCount);
		packet.Write(_comboCount);
		packet.Send();
	}

	/// <summary>
	/// Title bubble layout: sub-type 2 with no fever field.
	/// </summary>
	private void SendScoreTitle_Bubble(uint _mission, uint _score, MISSION_JUDGE _judge, uint _comboCount)
	{
		base.OnComponent();
		Packet packet = new Packet();
		packet.Refresh();
		packet.Type = (ushort)PacketType.CS_REQ_GAMEMODE;
		packet.Write(NetworkManager.Network_Key);
		packet.Write((ushort)this.m_gameMode);
		packet.Write((byte)2);
		packet.Write(_mission);
		packet.Write(_score);
		packet.Write((byte)_judge);
		packet.Write(_comboCount);
		packet.Send();
	}

	/// <summary>
	/// Show-me-the-beat bubble score: sub-type 2, mission, score, judge byte and combo.
	/// </summary>
	private void SendScoreSMTB_Bubble(uint _mission, uint _score, MISSION_JUDGE _judge, uint _comboCount)
	{
		base.OnComponent();
		Packet packet = new Packet();
		packet.Refresh();
		packet.Type = (ushort)PacketType.CS_REQ_GAMEMODE;
		packet.Write(NetworkManager.Network_Key);
		packet.Write((ushort)this.m_gameMode);
		packet.Write((byte)2);
		packet.Write(_mission);
		packet.Write(_score);
		packet.Write((byte)_judge);
		packet.Write(_comboCount);
		packet.Send();
	}

	/// <summary>
	/// Byte-for-byte the same as the bubble variant; only the mode in the header differs.
	/// </summary>
	private void SendScoreSMTB_Classic(uint _mission, uint _score, MISSION_JUDGE _judge, uint _comboCount)
	{
		base.OnComponent();
		Packet packet = new Packet();
		packet.Refresh();
		packet.Type = (ushort)PacketType.CS_REQ_GAMEMODE;
		packet.Write(NetworkManager.Network_Key);
		packet.Write((ushort)this.m_gameMode);
		packet.Write((byte)2);
		packet.Write(_mission);
		packet.Write(_score);
		packet.Write((byte)_judge);
		packet.Write(_comboCount);
		packet.Send();
	}

	/// <summary>
	/// Header-only request with sub-type 1 and no mode check. The server's reply comes back through
	/// RecvScore.
	/// </summary>
	public void ReqSMTB_FirstBeat()
	{
		base.OnComponent();
		Packet packet = new Packet();
		packet.Refresh();
		packet.Type = (ushort)PacketType.CS_REQ_GAMEMODE;
		packet.Write(NetworkManager.Network_Key);
		packet.Write((ushort)this.m_gameMode);
		packet.Write((byte)1);
		packet.Send();
	}

	/// <summary>
	/// The gate checks the _mode argument, but the packet carries the cached m_gameMode. Any
	/// non-bomb argument returns without sending.
	/// </summary>
	public void ReqBomb_Init(GAMEMODE _mode)
	{
		switch (_mode)
		{
		case GAMEMODE.BOMB_CLASSIC:
		case GAMEMODE.FAMBOMB_CLASSIC:
		case GAMEMODE.ROTATION_BOMB_CLASSIC:
		case GAMEMODE.BOMB_BUBBLE:
		case GAMEMODE.FAMBOMB_BUBBLE:
		case GAMEMODE.ROTATION_BOMB_BUBBLE:
			break;
		default:
			return;
		}
		base.OnComponent();
		Packet packet = new Packet();
		packet.Refresh();
		packet.Type = (ushort)PacketType.CS_REQ_GAMEMODE;
		packet.Write(NetworkManager.Network_Key);
		packet.Write((ushort)this.m_gameMode);
		packet.Write((byte)1);
		packet.Send();
	}

	/// <summary>
	/// Public so a caller can supply a partner UID, which is written last after the combo. The
	/// layout is sub-type 2.
	/// </summary>
	public void SendScoreMeeting(uint _mission, uint _score, MISSION_JUDGE _judge, uint _comboCount, uint _partnerUID)
	{
		base.OnComponent();
		Packet packet = new Packet();
		packet.Refresh();
		packet.Type = (ushort)PacketType.CS_REQ_GAMEMODE;
		packet.Write(NetworkManager.Network_Key);
		packet.Write((ushort)this.m_gameMode);
		packet.Write((byte)2);
		packet.Write(_mission);
		packet.Write(_score);
		packet.Write((byte)_judge);
		packet.Write(_comboCount);
		packet.Write(_partnerUID);
		packet.Send();
	}

	/// <summary>
	/// Header-only initial request with sub-type 1. RecvMeetingInit parses the reply when its info
	/// type is Judge.
	/// </summary>
	public void ReqMeetingMode_Init()
	{
		base.OnComponent();
		Packet packet = new Packet();
		packet.Refresh();
		packet.Type = (ushort)PacketType.CS_REQ_GAMEMODE;
		packet.Write(NetworkManager.Network_Key);
		packet.Write((ushort)this.m_gameMode);
		packet.Write((byte)1);
		packet.Send();
	}

	/// <summary>
	/// Sub-type 3 carrying the chosen partner's UID. A Crazy-typed reply is routed to RecvPartner.
	/// </summary>
	public void ReqPartner(uint _partnerUID)
	{
		base.OnComponent();
		Packet packet = new Packet();
		packet.Refresh();
		packet.Type = (ushort)PacketType.CS_REQ_GAMEMODE;
		packet.Write(NetworkManager.Network_Key);
		packet.Write((ushort)this.m_gameMode);
		packet.Write((byte)3);
		packet.Write(_partnerUID);
		packet.Send();
	}

	/// <summary>
	/// Reads the mode and the info type first, so every helper it calls starts at the third field.
	/// A mismatched mode returns before anything else is read.
	/// </summary>
	protected virtual void RecvScore(Packet _pac)
	{
		GAMEMODE mode = (GAMEMODE)_pac.ReadAsUInt16();
		eInfoType infoType = (eInfoType)_pac.ReadAsUInt08();
		if (this.m_gameMode != mode)
		{
			return;
		}
		// For modes outside this list, a Dummy message is discarded. The listed modes keep Dummy
		// messages because several of them use that type for their own payloads, such as the bomb
		// board, meeting score, zombie score and bubble beat board.
		if (this.m_gameMode != GAMEMODE.TITLE_CLASSIC && this.m_gameMode != GAMEMODE.TITLE_BUBBLE && this.m_gameMode != GAMEMODE.SHOWMETHEBEAT_CLASSIC && this.m_gameMode != GAMEMODE.SHOWMETHEBEAT_BUBBLE && this.m_gameMode != GAMEMODE.FAMBOMB_CLASSIC && this.m_gameMode != GAMEMODE.FAMBOMB_BUBBLE && this.m_gameMode != GAMEMODE.BOMB_CLASSIC && this.m_gameMode != GAMEMODE.BOMB_BUBBLE && this.m_gameMode != GAMEMODE.MEETING_CLASSIC && this.m_gameMode != GAMEMODE.MEETING_BUBBLE && this.m_gameMode != GAMEMODE.ZOMBIE_CLASSIC && this.m_gameMode != GAMEMODE.ZOMBIE_BUBBLE && this.m_gameMode != GAMEMODE.ROTATION_SMTB_BUBBLE && this.m_gameMode != GAMEMODE.ROTATION_SMTB_CLASSIC && this.m_gameMode != GAMEMODE.ROTATION_BOMB_BUBBLE && this.m_gameMode != GAMEMODE.ROTATION_BOMB_CLASSIC && infoType == eInfoType.Dummy)
		{
			return;
		}
		// The two team-classic modes and the title modes ignore the info type. The other team
		// modes act only on the types they test and silently drop the rest.
		switch (this.m_gameMode)
		{
		case GAMEMODE.INDIVIDUAL_CLASSIC:
		case GAMEMODE.CHALLENGE_CLASSIC:
		case GAMEMODE.RANK_CLASSIC:
		case GAMEMODE.ROTATION_INDIVIDUAL_CLASSIC:
		case GAMEMODE.RANK_INDIVIDUAL_CLASSIC:
			this.RecvScoreWithFever(_pac);
			break;
		case GAMEMODE.TEAM_CLASSIC:
		case GAMEMODE.ROTATION_TEAM_CLASSIC:
			this.RecvScoreInClassicTS(_pac);
			break;
		case GAMEMODE.TEAM_BUBBLE:
		case GAMEMODE.ROTATION_TEAM_BUBBLE:
			if (infoType == eInfoType.Judge)
			{
				this.RecvScoreInBubbleTS(_pac);
			}
			else if (infoType == eInfoType.Crazy)
			{
				this.RecvCrazy(_pac);
			}
			break;
		case GAMEMODE.TITLE_CLASSIC:
			this.RecvScoreTitle_Classic(_pac);
			break;
		case GAMEMODE.TITLE_BUBBLE:
			this.RecvScoreTitle_Bubble(_pac);
			break;
		case GAMEMODE.SHOWMETHEBEAT_CLASSIC:
		case GAMEMODE.ROTATION_SMTB_CLASSIC:
			// In classic show-me-the-beat, Judge means one added beat, and any other type is
			// treated as the full board update.
			if (infoType == eInfoType.Judge)
			{
				this.RecvAddBeat_Classic(_pac);
			}
			else
			{
				this.RecvScoreShowMeTheBeat_Classic(_pac);
			}
			break;
		case GAMEMODE.SHOWMETHEBEAT_BUBBLE:
		case GAMEMODE.ROTATION_SMTB_BUBBLE:
			if (infoType == eInfoType.Judge)
			{
				this.RecvAddBeat_Bubble(_pac);
			}
			else if (infoType == eInfoType.Dummy)
			{
				this.RecvScoreShowMeTheBeat_Bubble(_pac);
			}
			else if (infoType == eInfoType.Crazy)
			{
				this.RecvCrazy(_pac);
			}
			break;
		case GAMEMODE.BOMB_BUBBLE:
		case GAMEMODE.BOMB_CLASSIC:
		case GAMEMODE.FAMBOMB_BUBBLE:
		case GAMEMODE.FAMBOMB_CLASSIC:
		case GAMEMODE.ROTATION_BOMB_CLASSIC:
		case GAMEMODE.ROTATION_BOMB_BUBBLE:
			if (infoType == eInfoType.Judge)
			{
				this.RecvInitBomb(_pac);
			}
			else if (infoType == eInfoType.Dummy)
			{
				this.RecvScoreBomb(_pac);
			}
			break;
		case GAMEMODE.MEETING_CLASSIC:
		case GAMEMODE.MEETING_BUBBLE:
			if (infoType == eInfoType.Judge)
			{
				this.RecvMeetingInit(_pac);
			}
			else if (infoType == eInfoType.Dummy)
			{
				this.RecvMeetingScore(_pac);
			}
			else if (infoType == eInfoType.Crazy)
			{
				this.RecvPartner(_pac);
			}
			break;
		case GAMEMODE.ZOMBIE_CLASSIC:
			if (infoType == eInfoType.Judge)
			{
				this.RecvScoreWithFever_Zombie(_pac);
			}
			else if (infoType == eInfoType.Dummy)
			{
				this.RecvZombieScore(_pac);
			}
			break;
		case GAMEMODE.ZOMBIE_BUBBLE:
			if (infoType == eInfoType.Judge)
			{
				this.RecvScoreNoneFever_Zombie(_pac);
			}
			else if (infoType == eInfoType.Dummy)
			{
				this.RecvZombieScore(_pac);
			}
			break;
		// Covers every mode not named above, for example RANK_BUBBLE and CHALLENGE_BUBBLE. These
		// are parsed as the no-fever layout.
		default:
			this.RecvScoreWithoutFever(_pac);
			break;
		}
	}

	/// <summary>
	/// Per-player score layout: slot byte, mission, score, judge byte, fever byte and combo,
	/// forwarded unchanged.
	/// </summary>
	private void RecvScoreWithFever(Packet _pac)
	{
		int slot = (int)_pac.ReadAsUInt08();
		uint mission = _pac.ReadAsUInt32();
		uint score = _pac.ReadAsUInt32();
		MISSION_JUDGE judge = (MISSION_JUDGE)_pac.ReadAsUInt08();
		int feverCount = (int)_pac.ReadAsUInt08();
		uint comboCount = _pac.ReadAsUInt32();
		EventHub.RecvScore(mission, score, slot, judge, feverCount, comboCount);
	}

	/// <summary>
	/// Same as the fever layout but without the fever byte; EventHub receives a fever count of 0.
	/// </summary>
	private void RecvScoreWithoutFever(Packet _pac)
	{
		int slot = (int)_pac.ReadAsUInt08();
		uint mission = _pac.ReadAsUInt32();
		uint score = _pac.ReadAsUInt32();
		MISSION_JUDGE judge = (MISSION_JUDGE)_pac.ReadAsUInt08();
		uint comboCount = _pac.ReadAsUInt32();
		EventHub.RecvScore(mission, score, slot, judge, 0, comboCount);
	}

	/// <summary>
	/// A leading byte of 2 marks the end of a round; any other value means the round continues.
	/// Next come four team totals, then a count byte and one record per player.
	/// </summary>
	private void RecvScoreInClassicTS(Packet _pac)
	{
		bool isRoundEnd = false;
		if ((int)_pac.ReadAsUInt08() == 2)
		{
			isRoundEnd = true;
		}
		int teamScoreA = (int)_pac.ReadAsUInt32();
		int teamScoreB = (int)_pac.ReadAsUInt32();
		int teamScoreC = (int)_pac.ReadAsUInt32();
		int teamScoreSum = (int)_pac.ReadAsUInt32();
		int count = (int)_pac.ReadAsUInt08();
		byte[] slots = new byte[count];
		uint[] missions = new uint[count];
		uint[] scores = new uint[count];
		MISSION_JUDGE[] judges = new MISSION_JUDGE[count];
		uint[] combos = new uint[count];
		bool[] states = new bool[count];
		bool[] completes = new bool[count];
		for (int i = 0; i < count; i++)
		{
			slots[i] = _pac.ReadAsUInt08();
			missions[i] = _pac.ReadAsUInt32();
			scores[i] = _pac.ReadAsUInt32();
			judges[i] = (MISSION_JUDGE)_pac.ReadAsUInt08();
			combos[i] = _pac.ReadAsUInt32();
			// The state byte is inverted: 1 gives false and any other value gives true.
			if (_pac.ReadAsUInt08() == 1)
			{
				states[i] = false;
			}
			else
			{
				states[i] = true;
			}
			completes[i] = _pac.ReadAsBoolean();
		}
		// m_mission becomes the first unfinished player's mission plus 1. For example, records
		// (mission 3, complete) and (mission 4, incomplete) set it to 5. If every record is
		// complete, or there are none, it is incremented, so 5 becomes 6.
		this.isAddMission = false;
		for (int j = 0; j < count; j++)
		{
			if (!completes[j])
			{
				this.m_mission = missions[j] + 1;
				this.isAddMission = true;
				break;
			}
		}
		if (!this.isAddMission)
		{
			this.m_mission += 1;
		}
		// Team totals are passed in wire order as a four-element array. The bubble parser sends
		// six.
		EventHub.RecvTeamScore_TS(isRoundEnd, new int[]
		{
			teamScoreA,
			teamScoreB,
			teamScoreC,
			teamScoreSum
		});
		EventHub.RecvScore_TS(isRoundEnd, count, missions, scores, slots, judges, combos, states, completes);
		// RoundComplete fires only after the team and per-player events, so listeners see the
		// final scores first.
		if (isRoundEnd)
		{
			EventHub.RoundComplete();
		}
	}

	/// <summary>
	/// Same record format as the classic team parser, but with six team values. It leaves m_mission
	/// untouched.
	/// </summary>
	private void RecvScoreInBubbleTS(Packet _pac)
	{
		bool isRoundEnd = false;
		if ((int)_pac.ReadAsUInt08() == 2)
		{
			isRoundEnd = true;
		}
		int teamValue1 = (int)_pac.ReadAsUInt32();
		int teamValue2 = (int)_pac.ReadAsUInt32();
		int teamValue3 = (int)_pac.ReadAsUInt32();
		int teamValue4 = (int)_pac.ReadAsUInt32();
		int teamValue5 = (int)_pac.ReadAsUInt32();
		int teamValue6 = (int)_pac.ReadAsUInt32();
		int count = (int)_pac.ReadAsUInt08();
		byte[] slots = new byte[count];
		uint[] missions = new uint[count];
		uint[] scores = new uint[count];
		MISSION_JUDGE[] judges = new MISSION_JUDGE[count];
		uint[] combos = new uint[count];
		bool[] states = new bool[count];
		bool[] completes = new bool[count];
		for (int i = 0; i < count; i++)
		{
			slots[i] = _pac.ReadAsUInt08();
			missions[i] = _pac.ReadAsUInt32();
			scores[i] = _pac.ReadAsUInt32();
			judges[i] = (MISSION_JUDGE)_pac.ReadAsUInt08();
			combos[i] = _pac.ReadAsUInt32();
			if (_pac.ReadAsUInt08() == 1)
			{
				states[i] = false;
			}
			else
			{
				states[i] = true;
			}
			completes[i] = _pac.ReadAsBoolean();
		}
		EventHub.RecvTeamScore_TS(isRoundEnd, new int[]
		{
			teamValue1,
			teamValue2,
			teamValue3,
			teamValue4,
			teamValue5,
			teamValue6
		});
		EventHub.RecvScore_TS(isRoundEnd, count, missions, scores, slots, judges, combos, states, completes);
		if (isRoundEnd)
		{
			EventHub.RoundComplete();
		}
	}

	/// <summary>
	/// Like the fever layout with an extra total score at the end, forwarded through
	/// RecvScore_Bead.
	/// </summary>
	private void RecvScoreTitle_Classic(Packet _pac)
	{
		int slot = (int)_pac.ReadAsUInt08();
		uint mission = _pac.ReadAsUInt32();
		uint score = _pac.ReadAsUInt32();
		MISSION_JUDGE judge = (MISSION_JUDGE)_pac.ReadAsUInt08();
		int feverCount = (int)_pac.ReadAsUInt08();
		uint comboCount = _pac.ReadAsUInt32();
		uint score_Total = _pac.ReadAsUInt32();
		EventHub.RecvScore_Bead(mission, score, slot, judge, feverCount, comboCount, score_Total);
	}

	/// <summary>
	/// The winning team is announced before the rest of the packet is read. A winning team is shown
	/// with m_PreBeat, the previous total, and no winner is shown with drawBeat. Any byte above 3
	/// announces nothing. For example, if m_PreBeat is 12 and the win byte is 2, TEAM_B is reported
	/// with 12, and m_PreBeat then becomes this message's count.
	/// </summary>
	private void RecvScoreShowMeTheBeat_Classic(Packet _pac)
	{
		int count = (int)_pac.ReadAsUInt32();
		int drawBeat = (int)_pac.ReadAsUInt32();
		int winTeam = (int)_pac.ReadAsUInt08();
		switch (winTeam)
		{
		case 0:
			EventHub.RecvWinTeam_SMTB(TEAM.NONE, drawBeat);
			break;
		case 1:
			EventHub.RecvWinTeam_SMTB(TEAM.TEAM_A, this.m_PreBeat);
			break;
		case 2:
			EventHub.RecvWinTeam_SMTB(TEAM.TEAM_B, this.m_PreBeat);
			break;
		case 3:
			EventHub.RecvWinTeam_SMTB(TEAM.TEAM_C, this.m_PreBeat);
			break;
		}
		int teamScoreA = (int)_pac.ReadAsUInt32();
		int teamScoreB = (int)_pac.ReadAsUInt32();
		int teamScoreC = (int)_pac.ReadAsUInt32();
		int boardValue = (int)_pac.ReadAsUInt32();
		int crazyCount = (int)_pac.ReadAsUInt32();
		int crazyValue = (int)_pac.ReadAsUInt32();
		int playerCount = (int)_pac.ReadAsUInt08();
		int[] slots = new int[playerCount];
		uint[] missions = new uint[playerCount];
		int[] scores = new int[playerCount];
		MISSION_JUDGE[] judges = new MISSION_JUDGE[playerCount];
		int[] combos = new int[playerCount];
		bool[] completes = new bool[playerCount];
		for (int i = 0; i < playerCount; i++)
		{
			slots[i] = (int)_pac.ReadAsUInt08();
			// Missions are reported one lower than received here, so 5 becomes 4. The bubble
			// parser keeps them unchanged.
			missions[i] = _pac.ReadAsUInt32() - 1u;
			scores[i] = (int)_pac.ReadAsUInt32();
			judges[i] = (MISSION_JUDGE)_pac.ReadAsUInt08();
			combos[i] = (int)_pac.ReadAsUInt32();
			completes[i] = _pac.ReadAsBoolean();
		}
		// The board, the personal scores and then the beat total are published in this order, and
		// m_PreBeat is updated last.
		EventHub.RecvScoreBoardData_SMTB(teamScoreA, teamScoreB, teamScoreC, boardValue, crazyCount, crazyValue);
		EventHub.RecvPersonalScore_SMTB(slots, missions, scores, judges, combos, completes);
		EventHub.RecvTotalBeat_SMTB(count);
		this.m_PreBeat = count;
	}

	/// <summary>
	/// Plays the roll sound before parsing. The first value is both stored in m_PreBeat and
	/// reported as the total; the second is read and discarded.
	/// </summary>
	private void RecvAddBeat_Classic(Packet _pac)
	{
		SoundManager.Inst.PlaySE(eSoundEffect.SE_SMTB_Roll);
		int beat = (int)_pac.ReadAsUInt32();
		this.m_PreBeat = beat;
		_pac.ReadAsUInt32();
		EventHub.RecvTotalBeat_SMTB(beat);
	}

	/// <summary>
	/// Unlike the classic version, the second value is reported as the total while the first is
	/// stored in m_PreBeat for the next win announcement.
	/// </summary>
	private void RecvAddBeat_Bubble(Packet _pac)
	{
		SoundManager.Inst.PlaySE(eSoundEffect.SE_SMTB_Roll);
		int beat = (int)_pac.ReadAsUInt32();
		int totalBeat = (int)_pac.ReadAsUInt32();
		EventHub.RecvTotalBeat_SMTB(totalBeat);
		this.m_PreBeat = beat;
	}

	/// <summary>
	/// The win byte is cast straight to TEAM. The bubble layout adds three per-team crazy counts
	/// after the board values.
	/// </summary>
	private void RecvScoreShowMeTheBeat_Bubble(Packet _pac)
	{
		int count = (int)_pac.ReadAsUInt32();
		int drawBeat = (int)_pac.ReadAsUInt32();
		TEAM receiveTeam = (TEAM)_pac.ReadAsUInt08();
		int teamScoreA = (int)_pac.ReadAsUInt32();
		int teamScoreB = (int)_pac.ReadAsUInt32();
		int teamScoreC = (int)_pac.ReadAsUInt32();
		int boardValue = (int)_pac.ReadAsUInt32();
		int crazyCount = (int)_pac.ReadAsUInt32();
		int crazyValue = (int)_pac.ReadAsUInt32();
		int crazyCountA = (int)_pac.ReadAsUInt32();
		int crazyCountB = (int)_pac.ReadAsUInt32();
		int crazyCountC = (int)_pac.ReadAsUInt32();
		int playerCount = (int)_pac.ReadAsUInt08();
		int[] slots = new int[playerCount];
		uint[] missions = new uint[playerCount];
		int[] scores = new int[playerCount];
		MISSION_JUDGE[] judges = new MISSION_JUDGE[playerCount];
		int[] combos = new int[playerCount];
		bool[] completes = new bool[playerCount];
		for (int i = 0; i < playerCount; i++)
		{
			slots[i] = (int)_pac.ReadAsUInt08();
			missions[i] = _pac.ReadAsUInt32();
			scores[i] = (int)_pac.ReadAsUInt32();
			judges[i] = (MISSION_JUDGE)_pac.ReadAsUInt08();
			combos[i] = (int)_pac.ReadAsUInt32();
			completes[i] = _pac.ReadAsBoolean();
		}
		// Events fire in this order: total, board, crazy counts, personal scores, then the winner.
		// The winner uses the old m_PreBeat, which is replaced only at the end.
		EventHub.RecvTotalBeat_SMTB(count);
		EventHub.RecvScoreBoardData_SMTB(teamScoreA, teamScoreB, teamScoreC, boardValue, crazyCount, crazyValue);
		EventHub.RecvCrazyCount_SMTB(receiveTeam, crazyCountA, crazyCountB, crazyCountC);
		EventHub.RecvPersonalScore_SMTB(slots, missions, scores, judges, combos, completes);
		switch (receiveTeam)
		{
		case TEAM.NONE:
			EventHub.RecvWinTeam_SMTB(TEAM.NONE, drawBeat);
			break;
		case TEAM.TEAM_A:
			EventHub.RecvWinTeam_SMTB(TEAM.TEAM_A, this.m_PreBeat);
			break;
		case TEAM.TEAM_B:
			EventHub.RecvWinTeam_SMTB(TEAM.TEAM_B, this.m_PreBeat);
			break;
		case TEAM.TEAM_C:
			EventHub.RecvWinTeam_SMTB(TEAM.TEAM_C, this.m_PreBeat);
			break;
		}
		this.m_PreBeat = count;
	}

	/// <summary>
	/// Title bubble record: the same fields as the classic title record but with no fever byte;
	/// fever 0 is passed on.
	/// </summary>
	private void RecvScoreTitle_Bubble(Packet _pac)
	{
		int slot = (int)_pac.ReadAsUInt08();
		uint mission = _pac.ReadAsUInt32();
		uint score = _pac.ReadAsUInt32();
		MISSION_JUDGE judge = (MISSION_JUDGE)_pac.ReadAsUInt08();
		uint comboCount = _pac.ReadAsUInt32();
		uint score_Total = _pac.ReadAsUInt32();
		EventHub.RecvScore_Bead(mission, score, slot, judge, 0, comboCount, score_Total);
	}

	/// <summary>
	/// Reads a selected team, then a count byte, then that many records of a team byte followed by
	/// seven uint values. These are split into parallel arrays indexed by record.
	/// </summary>
	private void RecvInitBomb(Packet _pac)
	{
		TEAM teamSelect = (TEAM)_pac.ReadAsUInt08();
		byte count = _pac.ReadAsUInt08();
		TEAM[] teams = new TEAM[(int)count];
		uint[] values1 = new uint[(int)count];
		uint[] values2 = new uint[(int)count];
		uint[] values3 = new uint[(int)count];
		uint[] values4 = new uint[(int)count];
		uint[] values5 = new uint[(int)count];
		uint[] values6 = new uint[(int)count];
		uint[] values7 = new uint[(int)count];
		for (int i = 0; i < (int)count; i++)
		{
			teams[i] = (TEAM)_pac.ReadAsUInt08();
			values1[i] = _pac.ReadAsUInt32();
			values2[i] = _pac.ReadAsUInt32();
			values3[i] = _pac.ReadAsUInt32();
			values4[i] = _pac.ReadAsUInt32();
			values5[i] = _pac.ReadAsUInt32();
			values6[i] = _pac.ReadAsUInt32();
			values7[i] = _pac.ReadAsUInt32();
		}
		EventHub.RecvInit_Bomb(teamSelect, teams, values1, values2, values3, values4, values5, values6, values7);
	}

	/// <summary>
	/// Reads the bomb board header, both team lives and the player records. Every record's state is
	/// set to false.
	/// </summary>
	private void RecvScoreBomb(Packet _pac)
	{
		byte bombState = _pac.ReadAsUInt08();
		uint bombValue = _pac.ReadAsUInt32();
		TEAM team = (TEAM)_pac.ReadAsUInt08();
		byte slot = _pac.ReadAsUInt08();
		uint activeValue = _pac.ReadAsUInt32();
		TEAM activeTeam = (TEAM)_pac.ReadAsUInt08();
		byte activeSlot = _pac.ReadAsUInt08();
		uint lifeA = _pac.ReadAsUInt32();
		uint lifeB = _pac.ReadAsUInt32();
		byte count = _pac.ReadAsUInt08();
		byte[] slots = new byte[(int)count];
		uint[] missions = new uint[(int)count];
		uint[] scores = new uint[(int)count];
		MISSION_JUDGE[] judges = new MISSION_JUDGE[(int)count];
		uint[] combos = new uint[(int)count];
		bool[] completes = new bool[(int)count];
		bool[] states = new bool[(int)count];
		for (int i = 0; i < (int)count; i++)
		{
			slots[i] = _pac.ReadAsUInt08();
			missions[i] = _pac.ReadAsUInt32();
			scores[i] = _pac.ReadAsUInt32();
			judges[i] = (MISSION_JUDGE)_pac.ReadAsUInt08();
			combos[i] = _pac.ReadAsUInt32();
			completes[i] = _pac.ReadAsBoolean();
			states[i] = false;
		}
		// The winner is recalculated on every bomb update from the two lives. For example, lifeA 3
		// and lifeB 5 give TEAM_B, and equal lives raise WinnerTeamSameLife instead.
		if (lifeA > lifeB)
		{
			EventHub.WinnerTeam(TEAM.TEAM_A);
		}
		else if (lifeA < lifeB)
		{
			EventHub.WinnerTeam(TEAM.TEAM_B);
		}
		else
		{
			EventHub.WinnerTeamSameLife();
		}
		// Passed as a round end (true) on every bomb update, followed by the board, the personal
		// scores and the active-bomb notice.
		EventHub.RecvScore_TS(true, (int)count, missions, scores, slots, judges, combos, states, completes);
		EventHub.RecvScoreBoardData_Bomb(bombState, bombValue, team, slot, activeValue, activeTeam, activeSlot, lifeA, lifeB);
		EventHub.RecvPersonalScore_Bomb(slots, missions, scores, judges, combos, completes);
		EventHub.RecvBombActiveOn(activeValue, activeSlot);
	}

	/// <summary>
	/// Result layouts differ by mode. Ranking-room and default results read a count byte here. Bomb
	/// modes read a winning-team byte first and raise WinnerTeam before the count. Rank and
	/// challenge results parse their own fields.
	/// </summary>
	protected virtual void RecvResult(Packet _pac)
	{
		GAMEMODE mode = (GAMEMODE)_pac.ReadAsUInt16();
		if (this.m_gameMode != mode)
		{
			return;
		}
		switch (mode)
		{
		case GAMEMODE.RANK_INDIVIDUAL_BUBBLE:
		case GAMEMODE.RANK_INDIVIDUAL_CLASSIC:
		{
			int count3 = (int)_pac.ReadAsUInt08();
			this.RankingMatchRoomResult(_pac, count3);
			break;
		}
		case GAMEMODE.RANK_BUBBLE:
		case GAMEMODE.RANK_CLASSIC:
			this.RankingMatchResult(_pac);
			break;
		case GAMEMODE.CHALLENGE_CLASSIC:
		case GAMEMODE.CHALLENGE_BUBBLE:
			this.ChallengeResult(_pac);
			break;
		case GAMEMODE.BOMB_BUBBLE:
		case GAMEMODE.BOMB_CLASSIC:
		case GAMEMODE.FAMBOMB_BUBBLE:
		case GAMEMODE.FAMBOMB_CLASSIC:
		case GAMEMODE.ROTATION_BOMB_CLASSIC:
		case GAMEMODE.ROTATION_BOMB_BUBBLE:
		{
			TEAM winTeam = (TEAM)_pac.ReadAsUInt08();
			EventHub.WinnerTeam(winTeam);
			int count2 = (int)_pac.ReadAsUInt08();
			this.Result(_pac, count2);
			break;
		}
		default:
		{
			int count = (int)_pac.ReadAsUInt08();
			this.Result(_pac, count);
			break;
		}
		}
	}

	/// <summary>
	/// Forwards a one-byte increment to the crazy counter.
	/// </summary>
	private void RecvCrazy(Packet _pac)
	{
		int count = (int)_pac.ReadAsUInt08();
		EventHub.IncreaseCrazyCount(count);
	}

	/// <summary>
	/// Each slot record ends with a 32-bit flag word, which is expanded into 32 bools through
	/// CustomFunction.ReadBit, bit index j going to Flag[j]. The parsed results are then delivered
	/// according to the mode's team type.
	/// </summary>
	private void Result(Packet _pac, int _count)
	{
		ResultSlot[] results = new ResultSlot[_count];
		for (int i = 0; i < _count; i++)
		{
			results[i] = new ResultSlot();
			results[i].Slot = _pac.ReadAsUInt08();
			results[i].Rank = _pac.ReadAsUInt08();
			results[i].Score = _pac.ReadAsUInt32();
			results[i].Exp = (int)_pac.ReadAsUInt32();
			results[i].Beat = (int)_pac.ReadAsUInt32();
			results[i].MagicGauge = (int)_pac.ReadAsUInt32();
			results[i].ItemType = _pac.ReadAsUInt08();
			results[i].ItemID = (int)_pac.ReadAsUInt32();
			results[i].ItemExpration = _pac.ReadAsUInt08();
			uint flagBits = _pac.ReadAsUInt32();
			results[i].Flag = new bool[32];
			for (int j = 0; j < 32; j++)
			{
				results[i].Flag[j] = CustomFunction.ReadBit(flagBits, j);
			}
		}
		// INDIVIDUAL looks for an object named Classic_Score and falls back to any
		// ScoreManager_Classic. TEAM uses the meeting UI for meeting modes and otherwise the
		// team-classic manager. TRIPLE looks only for SMTB_Score. If no target is found, or the
		// team type is something else, the results are dropped without an error.
		switch (CustomFunction.GetModeTeam(this.m_gameMode))
		{
		case GAMEMODE_TEAM.INDIVIDUAL:
		{
			GameObject gameObject = GameObject.Find("Classic_Score");
			ScoreManager_Classic scoreManager_Classic;
			if (gameObject != null)
			{
				scoreManager_Classic = gameObject.GetComponent<ScoreManager_Classic>();
			}
			else
			{
				scoreManager_Classic = UnityEngine.Object.FindObjectOfType<ScoreManager_Classic>();
			}
			if (scoreManager_Classic != null)
			{
				scoreManager_Classic.SetResult(results);
			}
			break;
		}
		case GAMEMODE_TEAM.TEAM:
			if (this.m_gameMode == GAMEMODE.MEETING_CLASSIC || this.m_gameMode == GAMEMODE.MEETING_BUBBLE)
			{
				GameObject gameObject2 = UIManager.Inst.UIObj(UITYPE.MEETING_SCORE);
				ScoreManager_Meeting scoreManager_Meeting = null;
				if (gameObject2 != null)
				{
					scoreManager_Meeting = gameObject2.GetComponent<ScoreManager_Meeting>();
				}
				if (scoreManager_Meeting != null)
				{
					scoreManager_Meeting.SetResult(results);
				}
			}
			else
			{
				ScoreManager_Classic_TS scoreManager_Classic_TS = UnityEngine.Object.FindObjectOfType<ScoreManager_Classic_TS>();
				if (scoreManager_Classic_TS != null)
				{
					scoreManager_Classic_TS.SetResult(results);
				}
			}
			break;
		case GAMEMODE_TEAM.TRIPLE:
		{
			GameObject gameObject3 = GameObject.Find("SMTB_Score");
			SMTB_Score smtbScore = null;
			if (gameObject3 != null)
			{
				smtbScore = gameObject3.GetComponent<SMTB_Score>();
			}
			if (smtbScore != null)
			{
				smtbScore.SetResult(results);
			}
			break;
		}
		}
	}

	/// <summary>
	/// A single clear-degree byte forwarded to EventHub.
	/// </summary>
	private void ChallengeResult(Packet _pac)
	{
		int resultClearDegree = (int)_pac.ReadAsUInt08();
		EventHub.SetChallengeResult(resultClearDegree);
	}

	/// <summary>
	/// Reads its own count byte, then for each player a UID, a result byte and five uint values.
	/// The results go to EventHub rather than to a scene component.
	/// </summary>
	private void RankingMatchResult(Packet _pac)
	{
		byte count = _pac.ReadAsUInt08();
		RankingMatchResultInfo[] results = new RankingMatchResultInfo[(int)count];
		for (int i = 0; i < (int)count; i++)
		{
			results[i] = new RankingMatchResultInfo();
			results[i].UID = _pac.ReadAsUInt32();
			results[i].Result = _pac.ReadAsUInt08();
			results[i].LadderRank = (int)_pac.ReadAsUInt32();
			results[i].LadderScore = (int)_pac.ReadAsUInt32();
			results[i].AddLadderScore = (int)_pac.ReadAsUInt32();
			results[i].AddExp = _pac.ReadAsUInt32();
			results[i].AddBeat = _pac.ReadAsUInt32();
		}
		EventHub.SetRankingMatchResult(results);
	}

	/// <summary>
	/// Same record as Result plus two ladder values at the end. The results always go to
	/// ScoreManager_Classic, whatever the mode's team type.
	/// </summary>
	private void RankingMatchRoomResult(Packet _pac, int _count)
	{
		ResultSlot[] results = new ResultSlot[_count];
		for (int i = 0; i < _count; i++)
		{
			results[i] = new ResultSlot();
			results[i].Slot = _pac.ReadAsUInt08();
			results[i].Rank = _pac.ReadAsUInt08();
			results[i].Score = _pac.ReadAsUInt32();
			results[i].Exp = (int)_pac.ReadAsUInt32();
			results[i].Beat = (int)_pac.ReadAsUInt32();
			results[i].MagicGauge = (int)_pac.ReadAsUInt32();
			results[i].ItemType = _pac.ReadAsUInt08();
			results[i].ItemID = (int)_pac.ReadAsUInt32();
			results[i].ItemExpration = _pac.ReadAsUInt08();
			uint flagBits = _pac.ReadAsUInt32();
			results[i].Flag = new bool[32];
			for (int j = 0; j < 32; j++)
			{
				results[i].Flag[j] = CustomFunction.ReadBit(flagBits, j);
			}
			results[i].LadderScore = _pac.ReadAsUInt32();
			results[i].AddLadderScore = _pac.ReadAsUInt32();
		}
		GameObject gameObject = GameObject.Find("Classic_Score");
		ScoreManager_Classic scoreManager_Classic;
		if (gameObject != null)
		{
			scoreManager_Classic = gameObject.GetComponent<ScoreManager_Classic>();
		}
		else
		{
			scoreManager_Classic = UnityEngine.Object.FindObjectOfType<ScoreManager_Classic>();
		}
		if (scoreManager_Classic != null)
		{
			scoreManager_Classic.SetResult(results);
		}
	}

	/// <summary>
	/// Six uint values forwarded in wire order, then a separate completion event, so listeners see
	/// the init data before completion.
	/// </summary>
	private void RecvMeetingInit(Packet _pac)
	{
		uint _team_slot_num = _pac.ReadAsUInt32();
		uint _heartGauge = _pac.ReadAsUInt32();
		uint _heartMax = _pac.ReadAsUInt32();
		uint _comboGauge = _pac.ReadAsUInt32();
		uint _unionLife = _pac.ReadAsUInt32();
		uint _unionAttack = _pac.ReadAsUInt32();
		EventHub.RecvMeetingInit(_team_slot_num, _heartGauge, _heartMax, _comboGauge, _unionLife, _unionAttack);
		EventHub.RecvMeetingInitComplete();
	}

	/// <summary>
	/// If a scene is loading when a meeting score arrives, the scene is stopped, the network is
	/// disconnected and NetConnect(false) is raised. The packet is still parsed and dispatched
	/// afterwards.
	/// </summary>
	private void RecvMeetingScore(Packet _pac)
	{
		if (SceneManager.Inst.Loading)
		{
			SceneManager.Inst.StopScene();
			NetworkManager.Inst.Disconnect();
			EventHub.NetConnect(false);
		}
		int slot = (int)_pac.ReadAsUInt08();
		uint mission = _pac.ReadAsUInt32();
		// In this layout the partner's score comes before the player's own score.
		uint partnerScore = _pac.ReadAsUInt32();
		uint score = _pac.ReadAsUInt32();
		MISSION_JUDGE judge = (MISSION_JUDGE)_pac.ReadAsUInt08();
		uint comboCount = _pac.ReadAsUInt32();
		uint partnerUID = _pac.ReadAsUInt32();
		EventHub.RecvScore(mission, score, slot, judge, 0, comboCount);
		// A partner UID of 0 means there is no partner, so no partner event is raised. Otherwise
		// the partner's slot is looked up through MeetingMode_UI.
		if (partnerUID != 0u)
		{
			int partnerSlotNumber = MeetingMode_UI.Inst.GetSlot(MeetingMode_UI.Inst.GetType(partnerUID));
			EventHub.RecvPartnerScore(partnerUID, mission, partnerScore, partnerSlotNumber, judge);
		}
	}

	/// <summary>
	/// Slot byte and partner UID, forwarded as a partner selection.
	/// </summary>
	private void RecvPartner(Packet _pac)
	{
		int slot = (int)_pac.ReadAsUInt08();
		uint partnerUID = _pac.ReadAsUInt32();
		EventHub.RecvSelectPartner(slot, partnerUID);
	}

	/// <summary>
	/// The trailing state byte decides the zombie flag: 1 means not a zombie and any other value,
	/// including 0, means zombie.
	/// </summary>
	private void RecvScoreWithFever_Zombie(Packet _pac)
	{
		int slot = (int)_pac.ReadAsUInt08();
		uint mission = _pac.ReadAsUInt32();
		uint score = _pac.ReadAsUInt32();
		MISSION_JUDGE judge = (MISSION_JUDGE)_pac.ReadAsUInt08();
		int feverCount = (int)_pac.ReadAsUInt08();
		uint comboCount = _pac.ReadAsUInt32();
		bool isZombie = false;
		if (_pac.ReadAsUInt08() == 1)
		{
			isZombie = false;
		}
		else
		{
			isZombie = true;
		}
		EventHub.RecvScore(mission, score, slot, judge, feverCount, comboCount);
		EventHub.Zombie(slot, isZombie);
	}

	/// <summary>
	/// Here the test is reversed from the fever variant: only a state of 2 marks a zombie, so 0 and
	/// 1 both mean not a zombie.
	/// </summary>
	private void RecvScoreNoneFever_Zombie(Packet _pac)
	{
		int slot = (int)_pac.ReadAsUInt08();
		uint mission = _pac.ReadAsUInt32();
		uint score = _pac.ReadAsUInt32();
		MISSION_JUDGE judge = (MISSION_JUDGE)_pac.ReadAsUInt08();
		uint comboCount = _pac.ReadAsUInt32();
		int state = (int)_pac.ReadAsUInt08();
		EventHub.RecvScore(mission, score, slot, judge, 0, comboCount);
		EventHub.Zombie(slot, state == 2);
	}

	/// <summary>
	/// Carries only a mission and a judge. It is reported with slot 99 and with score, fever and
	/// combo all set to zero.
	/// </summary>
	private void RecvZombieScore(Packet _pac)
	{
		uint mission = _pac.ReadAsUInt32();
		MISSION_JUDGE judge = (MISSION_JUDGE)_pac.ReadAsUInt08();
		EventHub.RecvScore(mission, 0u, 99, judge, 0, 0u);
	}
}
