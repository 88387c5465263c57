// Stand-in for the game's servers: the game rooms of a host. The lobby's room list (subscribed news of every room),
// creating a room with a title, mode and password, entering one by number (password checked, player or watcher
// seat), leaving it, finding a player to play together, and the waiting room: its options, the user list, teams, ready and start, slots opened,
// closed or emptied, moves, emotions and the notices its users pass to each other, each told to everyone in it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public class RoomHandlers
	{
		const int Seats = 6;
		// The watchers' seats of a room (GameDefine.ObserverMaxCount); the room list tells of the first six alone.
		const int WatchSeats = 8;
		const byte Ok = 1;
		// SC_NOTIFY_ROOMLIST status: a room (new or changed), or a room gone.
		const byte ListRoom = 1;
		const byte ListGone = 2;
		// CS_REQ_SLOT kinds.
		const byte SlotClose = 1;
		const byte SlotOpen = 2;
		const byte SlotKick = 3;
		// CS_REQ_EMOTION sub-types (NetComponent_Emotion).
		const byte EmotionOne = 1;
		const byte EmotionProposal = 2;
		const byte EmotionResponse = 3;
		const byte EmotionGroupPlay = 4;
		const byte DualRideInfo = 5;
		const byte DualRideSuggestion = 6;
		const byte DualRideAnswer = 7;
		// CS_REQ_NOTIFYROOM sub-type whose first field names the one user it is for.
		const byte NotifyMessage = 4;

		public class Member
		{
			public Account Account;
			public ENTER_TYPE Type;
			public int Seat;
			public TEAM Team;
			public bool Ready;
		}

		public class Room
		{
			public int Number;
			public string Name;
			public string Password;
			public GAMEMODE Mode;
			public uint WRType;
			public uint Stage;
			public uint MusicId;
			public bool RandomMusic = true;
			public bool RandomStage = true;
			public byte MusicOption;
			public byte Level = (byte)LevelSection.RANDOM;
			public byte Bpm = (byte)MusicBPMSection.RANDOM;
			public bool Playing;
			public Account Master;
			public readonly bool[] Closed = new bool[Seats];
			public readonly bool[] ClosedWatch = new bool[WatchSeats];
			public readonly List<Member> Members = new List<Member>();

			public bool Secret { get { return !string.IsNullOrEmpty(Password); } }

			public Member At(ENTER_TYPE _type, int _seat)
			{
				return Members.FirstOrDefault(m => m.Type == _type && m.Seat == _seat);
			}

			/// <summary> The lowest seat of that kind that is open and empty, -1 for none. </summary>
			public int FreeSeat(ENTER_TYPE _type)
			{
				bool[] closed = _type == ENTER_TYPE.PLAYER ? Closed : ClosedWatch;
				for (int i = 0; i < closed.Length; i++)
					if (!closed[i] && At(_type, i) == null)
						return i;
				return -1;
			}
		}

		readonly GameServerHost m_Host;
		readonly Dictionary<int, Room> m_Rooms = new Dictionary<int, Room>();
		/// <summary> The players in the lobby who get the room list's news. </summary>
		readonly HashSet<Account> m_Subscribers = new HashSet<Account>();

		public RoomHandlers(GameServerHost _host)
		{
			m_Host = _host;
			_host.On(ServerRole.Game, PacketType.CS_REQ_ROOMLIST, RoomList);
			_host.On(ServerRole.Game, PacketType.CS_REQ_CREATEROOM, CreateRoom);
			_host.On(ServerRole.Game, PacketType.CS_REQ_ENTERROOM, EnterRoom);
			_host.On(ServerRole.Game, PacketType.CS_REQ_LEAVEROOM, LeaveRoom);
			_host.On(ServerRole.Game, PacketType.CS_NOTIFY_USERINFO, UserList);
			_host.On(ServerRole.Game, PacketType.CS_REQ_GAMEROOMOPTION, Option);
			_host.On(ServerRole.Game, PacketType.CS_REQ_TEAM, Team);
			_host.On(ServerRole.Game, PacketType.CS_REQ_READY, Ready);
			_host.On(ServerRole.Game, PacketType.CS_REQ_GO, Go);
			_host.On(ServerRole.Game, PacketType.CS_REQ_SLOT, Slot);
			_host.On(ServerRole.Game, PacketType.CS_REQ_ALTERROOM, AlterRoom);
			_host.On(ServerRole.Game, PacketType.CS_REQ_MOVE, Move);
			_host.On(ServerRole.Game, PacketType.CS_REQ_EMOTION, Emotion);
			_host.On(ServerRole.Game, PacketType.CS_REQ_NOTIFYROOM, NotifyRoom);
			_host.On(ServerRole.Game, PacketType.CS_REQ_FELLOWSHIP, Fellowship);
		}

		/// <summary> Play together: where the named player is, its server and room (0: the lobby); a failure when it is not on. </summary>
		void Fellowship(Connection _conn, PacketReader _pac)
		{
			if (GameHandlers.KeyedAccount(_conn, _pac) == null) return;
			Account other = m_Host.Accounts.FindByNickName(_pac.ReadString(MAX_BUFFER.NAME));
			if (other == null || other.GameConnection == null)
			{
				_conn.Send(PacketType.SC_ANS_FELLOWSHIP, new PacketWriter().Write((byte)eResult.FAILURE));
				return;
			}
			_conn.Send(PacketType.SC_ANS_FELLOWSHIP, new PacketWriter().Write((byte)eResult.SUCCESS).Write(other.Character.NickName, MAX_BUFFER.NAME)
				.Write(LoginHandlers.GameServerUid).Write((uint)Math.Max(other.RoomNum, 0)));
		}

		/// <summary> The room of that number, or null. </summary>
		public Room Find(int _number)
		{
			Room room;
			return m_Rooms.TryGetValue(_number, out room) ? room : null;
		}

		/// <summary> The room the account is in (not the lobby), or null. </summary>
		Room RoomOf(Account _account)
		{
			Room room;
			return _account != null && m_Rooms.TryGetValue(_account.RoomNum, out room) ? room : null;
		}

		Member MemberOf(Account _account, out Room _room)
		{
			_room = RoomOf(_account);
			return _room == null ? null : _room.Members.FirstOrDefault(m => m.Account == _account);
		}

		static void Send(Account _to, PacketType _type, PacketWriter _body)
		{
			if (_to.GameConnection != null)
				_to.GameConnection.Send(_type, new PacketWriter().Write(_body.ToArray()));
		}

		static void SendAll(Room _room, PacketType _type, PacketWriter _body, Account _except = null)
		{
			foreach (Member m in _room.Members.ToList())
				if (m.Account != _except)
					Send(m.Account, _type, _body);
		}

		// ---- the lobby's room list ----

		/// <summary> Network key, on or off. On: every room now, then each change as it happens. </summary>
		void RoomList(Connection _conn, PacketReader _pac)
		{
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (account == null) return;
			bool on = _pac.ReadBool();
			_conn.Send(PacketType.SC_ANS_ROOMLIST, new PacketWriter().Write(Ok));
			if (!on)
			{
				m_Subscribers.Remove(account);
				return;
			}
			m_Subscribers.Add(account);
			foreach (Room room in m_Rooms.Values.OrderBy(r => r.Number))
				Send(account, PacketType.SC_NOTIFY_ROOMLIST, ListEntry(room));
		}

		/// <summary> Status, number, secret, playing, name, mode, room type, users, the seats, watchers, ghosts, time, genders. </summary>
		static PacketWriter ListEntry(Room _room)
		{
			PacketWriter w = new PacketWriter().Write(ListRoom).Write((uint)_room.Number).Write(_room.Secret).Write(_room.Playing)
				.Write(_room.Name, MAX_BUFFER.NAME).Write((uint)_room.Mode).Write(_room.WRType)
				.Write((uint)_room.Members.Count(m => m.Type == ENTER_TYPE.PLAYER));
			WriteSeats(w, _room, ENTER_TYPE.PLAYER, false);
			w.Write((uint)_room.Members.Count(m => m.Type == ENTER_TYPE.OBSERVER));
			WriteSeats(w, _room, ENTER_TYPE.OBSERVER, false);
			w.Write(0u);
			WriteSeats(w, _room, ENTER_TYPE.HIDE, false);
			w.Write(0u);
			for (int i = 0; i < Seats; i++)
			{
				Member m = _room.At(ENTER_TYPE.PLAYER, i);
				w.Write((byte)(m == null ? SlotGender.ENUM_END : m.Account.Character.Gender == (byte)GENDER.FEMALE ? SlotGender.Female : SlotGender.Male));
			}
			return w;
		}

		/// <summary> Each seat's SlotState: taken (by gender), closed or open; ghosts seats are all open. </summary>
		static void WriteSeats(PacketWriter _w, Room _room, ENTER_TYPE _type, bool _counted)
		{
			int seats = _counted && _type == ENTER_TYPE.OBSERVER ? WatchSeats : Seats;
			if (_counted)
				_w.Write((uint)seats);
			for (int i = 0; i < seats; i++)
			{
				Member m = _type == ENTER_TYPE.HIDE ? null : _room.At(_type, i);
				bool closed = _type == ENTER_TYPE.PLAYER ? _room.Closed[i] : _type == ENTER_TYPE.OBSERVER && _room.ClosedWatch[i];
				SlotState state = m != null ? (m.Account.Character.Gender == (byte)GENDER.FEMALE ? SlotState.Female : SlotState.Male)
					: closed ? SlotState.Close : SlotState.Open;
				_w.Write((byte)state);
			}
		}

		void ListChanged(Room _room)
		{
			PacketWriter entry = m_Rooms.ContainsKey(_room.Number) ? ListEntry(_room)
				: new PacketWriter().Write(ListGone).Write((uint)_room.Number);
			foreach (Account a in m_Subscribers.ToList())
				Send(a, PacketType.SC_NOTIFY_ROOMLIST, entry);
		}

		// ---- create, enter, leave ----

		/// <summary> Network key, title, password, mode. The player becomes the room's master in its first seat. </summary>
		void CreateRoom(Connection _conn, PacketReader _pac)
		{
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (account == null) return;
			string name = _pac.ReadString(MAX_BUFFER.NAME);
			string password = _pac.ReadString(20);
			GAMEMODE mode = (GAMEMODE)_pac.ReadUInt32();
			if (account.Character == null || RoomOf(account) != null || !Enum.IsDefined(typeof(GAMEMODE), mode) || mode == GAMEMODE.NONE)
			{
				_conn.Send(PacketType.SC_ANS_CREATEROOM, new PacketWriter().Write((byte)2).Write(0u));
				return;
			}
			int number = 1;
			while (m_Rooms.ContainsKey(number))
				number++;
			Room room = new Room { Number = number, Name = name.Trim().Length > 0 ? name : account.Character.NickName, Password = password, Mode = mode, Master = account };
			m_Rooms[number] = room;
			Join(room, account, ENTER_TYPE.PLAYER, 0);
			_conn.Send(PacketType.SC_ANS_CREATEROOM, new PacketWriter().Write(Ok).Write((uint)number));
			ListChanged(room);
		}

		/// <summary>
		/// Network key, room number, password, entry type; answers RESULT and the room. Room 0 is the lobby. A full
		/// room, a wrong password, a room playing or gone are refused. Everyone in the room, the newcomer too, then hears of
		/// each of its users (the ranking match's popup takes its two players from these notices).
		/// </summary>
		void EnterRoom(Connection _conn, PacketReader _pac)
		{
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (account == null) return;
			int number = (int)_pac.ReadUInt32();
			string password = _pac.ReadString(20);
			ENTER_TYPE type = (ENTER_TYPE)_pac.ReadByte();

			RESULT result;
			Room room = null;
			int seat = -1;
			if (account.Character == null || RoomOf(account) != null)
				result = RESULT.ENTER_ROOM_HALT;
			else if (number == 0)
				result = RESULT.SUCCESS;
			else if (!m_Rooms.TryGetValue(number, out room) || room.Playing)
				result = RESULT.ENTER_ROOM_HALT;
			else if (room.Secret && room.Password != password)
				result = RESULT.ENTER_ROOM_PASSWORD;
			else if (type != ENTER_TYPE.PLAYER && type != ENTER_TYPE.OBSERVER)
				result = RESULT.NOT_PROPER_ENTER_TYPE;
			else if ((seat = room.FreeSeat(type)) >= 0)
				result = RESULT.SUCCESS;
			else
				result = type == ENTER_TYPE.PLAYER && room.FreeSeat(ENTER_TYPE.OBSERVER) >= 0 ? RESULT.ENTER_ROOM_MAX_PLAYER : RESULT.ENTER_ROOM_FULL;

			if (result == RESULT.SUCCESS)
			{
				if (room == null)
					account.RoomNum = 0;
				else
				{
					Join(room, account, type, seat);
					foreach (Member m in room.Members.ToList())
						SendAll(room, PacketType.SC_NOTIFY_USERINFO, UserInfo(room, m));
					ListChanged(room);
				}
			}
			_conn.Send(PacketType.SC_ANS_ENTERROOM, new PacketWriter().Write((byte)result).Write((uint)number));
		}

		void Join(Room _room, Account _account, ENTER_TYPE _type, int _seat)
		{
			m_Subscribers.Remove(_account);
			_account.RoomNum = _room.Number;
			Member member = new Member { Account = _account, Type = _type, Seat = _seat };
			if (_type == ENTER_TYPE.PLAYER)
				member.Team = FewestTeam(_room);
			_room.Members.Add(member);
		}

		/// <summary> In a team mode the team with fewer players (A first), else none. </summary>
		static TEAM FewestTeam(Room _room)
		{
			TEAM[] teams = Teams(_room);
			if (teams.Length == 0)
				return TEAM.NONE;
			return teams.OrderBy(t => _room.Members.Count(m => m.Type == ENTER_TYPE.PLAYER && m.Team == t)).First();
		}

		/// <summary> The teams of the room's mode: A and B, A to C in a three-team mode, none in another. </summary>
		static TEAM[] Teams(Room _room)
		{
			GAMEMODE_TEAM kind = CustomFunction.GetModeTeam(_room.Mode);
			if (kind != GAMEMODE_TEAM.TEAM && kind != GAMEMODE_TEAM.TRIPLE)
				return new TEAM[0];
			return kind == GAMEMODE_TEAM.TRIPLE ? new[] { TEAM.TEAM_A, TEAM.TEAM_B, TEAM.TEAM_C } : new[] { TEAM.TEAM_A, TEAM.TEAM_B };
		}

		/// <summary> Network key. Out of the room (or the lobby); the answer 1 sends the client back to the lobby. </summary>
		void LeaveRoom(Connection _conn, PacketReader _pac)
		{
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (account == null) return;
			Leave(account);
			account.RoomNum = -1;
			_conn.Send(PacketType.SC_ANS_LEAVEROOM, new PacketWriter().Write(Ok));
		}

		/// <summary> The player is gone from the game server: out of its room and of the list's news. </summary>
		public void Dropped(Account _account)
		{
			m_Subscribers.Remove(_account);
			Leave(_account);
		}

		/// <summary>
		/// Takes the account out of its room: the others are told, the next user becomes master when the master
		/// leaves, an empty room is gone.
		/// </summary>
		void Leave(Account _account)
		{
			Room room;
			Member member = MemberOf(_account, out room);
			if (member == null) return;
			room.Members.Remove(member);
			_account.RoomNum = -1;
			if (room.Members.Count == 0)
				m_Rooms.Remove(room.Number);
			else
			{
				SendAll(room, PacketType.SC_BROADCAST_LEAVEROOM, new PacketWriter().Write(_account.Uid));
				if (room.Master == _account)
				{
					Member next = room.Members.OrderBy(m => m.Type).ThenBy(m => m.Seat).First();
					room.Master = next.Account;
					next.Ready = false;
					SendAll(room, PacketType.SC_NOTIFY_USERINFO, UserInfo(room, next));
				}
			}
			ListChanged(room);
		}

		// ---- the waiting room ----

		/// <summary> Network key: every user of the room, one notice each. </summary>
		void UserList(Connection _conn, PacketReader _pac)
		{
			Room room;
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (MemberOf(account, out room) == null) return;
			foreach (Member m in room.Members.ToList())
				Send(account, PacketType.SC_NOTIFY_USERINFO, UserInfo(room, m));
		}

		/// <summary>
		/// One user as NetComponent_NotifyUserList reads it: uid, name, gender, level, master, entry, seat, team,
		/// ready, downloading, fam, ladder grade, the outfit (figure, then the parts and set worn, -1 for none: the figure's own),
		/// accessories, titles, meeting gender (1 a man, 2 a woman), IQ.
		/// </summary>
		PacketWriter UserInfo(Room _room, Member _m)
		{
			Character ch = _m.Account.Character;
			PacketWriter w = new PacketWriter().Write(_m.Account.Uid).Write(ch.NickName, 60).Write(ch.Gender).Write(ch.Level)
				.Write(_room.Master == _m.Account).Write((byte)_m.Type).Write((uint)_m.Seat).Write((byte)_m.Team)
				.Write((byte)(_m.Ready ? 1 : 0)).Write((byte)0)
				.Write(ch.Fam != null ? ch.Fam.Uid : 0).Write(ch.Fam != null ? ch.Fam.Name : string.Empty, 60).Write(ch.LadderGrade)
				.Write(m_Host.Shop.FigureItem(ch));
			foreach (uint part in m_Host.Shop.WornParts(ch, uint.MaxValue))
				w.Write(part);
			List<Item> acc = ch.Items.Where(i => i.Kind == USERINFO_TYPE.ACC_INVEN && i.Worn).ToList();
			w.Write((byte)acc.Count);
			foreach (Item a in acc)
				w.Write(a.Id);
			return w.Write((byte)(acc.Count > 0 ? 1 : 0)).Write(ch.TitlePrefix).Write(ch.TitleName).Write(ch.TitleSuffix).Write(0u)
				.Write((byte)(ch.Gender == (byte)GENDER.MALE ? 1 : 2)).Write(ch.CurrentIQ);
		}

		/// <summary>
		/// Network key, command: 2 asks for the room's options (to the asker), 1 and the options is the master's
		/// change (to everyone, and the list).
		/// </summary>
		void Option(Connection _conn, PacketReader _pac)
		{
			Room room;
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (MemberOf(account, out room) == null) return;
			byte command = _pac.ReadByte();
			if (command == 2)
			{
				Send(account, PacketType.SC_BROADCAST_GAMEROOMOPTION, Options(room));
				return;
			}
			if (command != 1 || room.Master != account || room.Playing) return;

			string name = _pac.ReadString(60);
			bool secret = _pac.ReadByte() == 1;
			string password = _pac.ReadString(20);
			uint wrType = _pac.ReadUInt32();
			GAMEMODE mode = (GAMEMODE)_pac.ReadUInt32();
			if (!Enum.IsDefined(typeof(GAMEMODE), mode) || mode == GAMEMODE.NONE) return;
			room.Name = name.Trim().Length > 0 ? name : room.Name;
			room.Password = secret ? password : string.Empty;
			room.WRType = wrType;
			room.Stage = _pac.ReadUInt32();
			room.MusicId = _pac.ReadUInt32();
			room.RandomMusic = _pac.ReadByte() != 1;
			room.RandomStage = _pac.ReadByte() != 1;
			room.MusicOption = _pac.ReadByte();
			room.Level = _pac.ReadByte();
			room.Bpm = _pac.ReadByte();
			bool modeChanged = room.Mode != mode;
			room.Mode = mode;
			SendAll(room, PacketType.SC_BROADCAST_GAMEROOMOPTION, Options(room));
			if (modeChanged)
			{
				// Into a team mode each player keeps a team the new mode has, the others get the team with fewer players;
				// out of one, none.
				List<Member> players = room.Members.Where(m => m.Type == ENTER_TYPE.PLAYER).ToList();
				foreach (Member m in players)
					if (!Teams(room).Contains(m.Team))
						m.Team = TEAM.NONE;
				foreach (Member m in players)
				{
					if (m.Team == TEAM.NONE)
						m.Team = FewestTeam(room);
					SendAll(room, PacketType.SC_NOTIFY_TEAM, new PacketWriter().Write(m.Account.Uid).Write((byte)m.Team));
				}
			}
			ListChanged(room);
		}

		/// <summary> The options as NetComponent_GameRoomOptionChange reads them, the seats counted. </summary>
		static PacketWriter Options(Room _room)
		{
			PacketWriter w = new PacketWriter().Write(_room.Name, 60).Write((byte)(_room.Secret ? 1 : 2)).Write(_room.Password, 20)
				.Write(_room.WRType).Write((uint)_room.Mode).Write(_room.Stage).Write(_room.MusicId)
				.Write((byte)(_room.RandomMusic ? 2 : 1)).Write((byte)(_room.RandomStage ? 2 : 1))
				.Write(_room.MusicOption).Write(_room.Level).Write(_room.Bpm);
			WriteSeats(w, _room, ENTER_TYPE.PLAYER, true);
			WriteSeats(w, _room, ENTER_TYPE.OBSERVER, true);
			WriteSeats(w, _room, ENTER_TYPE.HIDE, true);
			return w.Write(0u);
		}

		/// <summary> Network key, team. Only in a team mode of the room; everyone is told who moved where. </summary>
		void Team(Connection _conn, PacketReader _pac)
		{
			Room room;
			Member member = MemberOf(GameHandlers.KeyedAccount(_conn, _pac), out room);
			if (member == null || member.Type != ENTER_TYPE.PLAYER || room.Playing) return;
			TEAM team = (TEAM)_pac.ReadByte();
			GAMEMODE_TEAM kind = CustomFunction.GetModeTeam(room.Mode);
			bool ok = kind == GAMEMODE_TEAM.TEAM ? team == TEAM.TEAM_A || team == TEAM.TEAM_B
				: kind == GAMEMODE_TEAM.TRIPLE && (team == TEAM.TEAM_A || team == TEAM.TEAM_B || team == TEAM.TEAM_C);
			if (ok)
				member.Team = team;
			SendAll(room, PacketType.SC_NOTIFY_TEAM, new PacketWriter().Write(member.Account.Uid).Write((byte)member.Team));
		}

		/// <summary> Network key, ready or not; everyone is told. </summary>
		void Ready(Connection _conn, PacketReader _pac)
		{
			Room room;
			Member member = MemberOf(GameHandlers.KeyedAccount(_conn, _pac), out room);
			if (member == null || room.Playing) return;
			member.Ready = _pac.ReadBool() && member.Type == ENTER_TYPE.PLAYER;
			SendAll(room, PacketType.SC_NOTIFY_READY, new PacketWriter().Write(member.Account.Uid).Write(member.Ready));
		}

		/// <summary>
		/// Network key. The master starts when every other player is ready (and, in a team mode, no team is empty):
		/// the answer 1, then the start to everyone; otherwise 0. The master's start again once its game is under way (the
		/// ranking match's popup starts once for each player it hears of) is let pass without an answer.
		/// </summary>
		void Go(Connection _conn, PacketReader _pac)
		{
			Room room;
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (MemberOf(account, out room) == null || room.Playing && room.Master == account) return;
			List<Member> players = room.Members.Where(m => m.Type == ENTER_TYPE.PLAYER).ToList();
			GAMEMODE_TEAM kind = CustomFunction.GetModeTeam(room.Mode);
			bool teamsOk = kind != GAMEMODE_TEAM.TEAM || players.Select(m => m.Team).Distinct().Count() >= 2 || players.Count == 1;
			bool ok = room.Master == account && !room.Playing && players.All(m => m.Ready || m.Account == account) && teamsOk;
			Send(account, PacketType.SC_ANS_GO, new PacketWriter().Write((byte)(ok ? 1 : 0)));
			if (!ok) return;
			room.Playing = true;
			foreach (Member m in room.Members)
				m.Ready = false;
			SendAll(room, PacketType.SC_NOTIFY_START, new PacketWriter());
			m_Host.Ingame.Start(room.Number, room.Mode, room.MusicId, players.Select(m => new IngameHandlers.Seat { Account = m.Account, Slot = (byte)m.Seat, Team = m.Team }),
				() => { room.Playing = false; ListChanged(room); }, room.Members.Where(m => m.Type == ENTER_TYPE.OBSERVER).Select(m => m.Account));
			ListChanged(room);
		}

		/// <summary>
		/// Network key, kind (1 close, 2 open, 3 put out), seat, seat kind (1 player, 2 watcher). The master's alone;
		/// everyone is told, and the one put out leaves the room.
		/// </summary>
		void Slot(Connection _conn, PacketReader _pac)
		{
			Room room;
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (MemberOf(account, out room) == null) return;
			byte kind = _pac.ReadByte();
			int seat = _pac.ReadByte();
			byte seatKind = _pac.ReadByte();
			ENTER_TYPE type = seatKind == 2 ? ENTER_TYPE.OBSERVER : ENTER_TYPE.PLAYER;
			bool[] closed = type == ENTER_TYPE.PLAYER ? room.Closed : room.ClosedWatch;
			if (room.Master != account || seat >= closed.Length || room.Playing) return;
			Member there = room.At(type, seat);
			PacketWriter notice = new PacketWriter().Write(kind).Write((byte)seat).Write(seatKind);
			switch (kind)
			{
				case SlotClose:
				case SlotOpen:
					if (there != null) return;
					closed[seat] = kind == SlotClose;
					SendAll(room, PacketType.SC_BROADCAST_SLOT, notice);
					break;
				case SlotKick:
					if (there == null || there.Account == account) return;
					SendAll(room, PacketType.SC_BROADCAST_SLOT, notice);
					Leave(there.Account);
					Send(there.Account, PacketType.SC_ANS_LEAVEROOM, new PacketWriter().Write(Ok));
					return;
				default:
					return;
			}
			ListChanged(room);
		}

		/// <summary> Network key, 1 play or 2 watch: moves the user to a free seat of that kind; everyone reloads the list. </summary>
		void AlterRoom(Connection _conn, PacketReader _pac)
		{
			Room room;
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			Member member = MemberOf(account, out room);
			if (member == null) return;
			byte wanted = _pac.ReadByte();
			ENTER_TYPE type = wanted == 1 ? ENTER_TYPE.PLAYER : wanted == 2 ? ENTER_TYPE.OBSERVER : ENTER_TYPE.NONE;
			int seat = type == ENTER_TYPE.NONE ? -1 : room.FreeSeat(type);
			// 1 done, 2 no seat left, 5 the master stays a player, 6 not that way.
			byte result = type == ENTER_TYPE.NONE || type == member.Type ? (byte)6 : room.Master == account ? (byte)5 : seat < 0 ? (byte)2 : Ok;
			Send(account, PacketType.SC_ANS_ALTERROOM, new PacketWriter().Write(result));
			if (result != Ok) return;
			member.Type = type;
			member.Seat = seat;
			member.Ready = false;
			member.Team = type == ENTER_TYPE.PLAYER ? FewestTeam(room) : TEAM.NONE;
			SendAll(room, PacketType.SC_NOTIFY_ALTERROOM, new PacketWriter().Write(account.Uid).Write((byte)type));
			ListChanged(room);
		}

		/// <summary> Network key, move kind, walk kind, position, direction, time: passed on to the others with the uid. </summary>
		void Move(Connection _conn, PacketReader _pac)
		{
			Room room;
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (MemberOf(account, out room) == null) return;
			byte type = _pac.ReadByte();
			_pac.ReadByte();
			byte[] where = _pac.ReadBytes(24);
			long tick = _pac.ReadInt64();
			SendAll(room, PacketType.SC_ANS_MOVE, new PacketWriter().Write(type).Write(account.Uid).Write(where).Write(tick), account);
		}

		/// <summary> Network key, sub-type, then its fields (NetComponent_Emotion): shown to the room, or told to the one it is for. </summary>
		void Emotion(Connection _conn, PacketReader _pac)
		{
			Room room;
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (MemberOf(account, out room) == null) return;
			byte type = _pac.ReadByte();
			PacketWriter w = new PacketWriter().Write(type);
			switch (type)
			{
				case EmotionOne:
					{
						uint target = _pac.ReadUInt32();
						uint emotion = _pac.ReadUInt32();
						SendAll(room, PacketType.SC_ANS_EMOTION, w.Write(emotion).Write(account.Uid).Write(target));
					}
					break;
				case EmotionProposal:
				case EmotionResponse:
					{
						uint emotion = _pac.ReadUInt32();
						uint target = _pac.ReadUInt32();
						w.Write(emotion).Write(account.Uid);
						if (type == EmotionResponse)
							w.Write(_pac.ReadBool());
						Member to = room.Members.FirstOrDefault(m => m.Account.Uid == target);
						if (to != null)
							Send(to.Account, PacketType.SC_ANS_EMOTION, w);
					}
					break;
				case EmotionGroupPlay:
					{
						w.Write(_pac.ReadUInt32()).Write(_pac.ReadUInt32());
						byte count = _pac.ReadByte();
						w.Write(count);
						for (int i = 0; i < count; i++)
							w.Write(_pac.ReadUInt32());
						SendAll(room, PacketType.SC_ANS_EMOTION, w);
					}
					break;
				case DualRideInfo:
					// The others are asked for their rides (a master with a rider sends it again).
					SendAll(room, PacketType.SC_ANS_EMOTION, w.Write(account.Uid), account);
					break;
				case DualRideSuggestion:
				case DualRideAnswer:
					{
						uint target = _pac.ReadUInt32();
						w.Write(account.Uid);
						if (type == DualRideAnswer)
							w.Write(_pac.ReadBool());
						Member to = room.Members.FirstOrDefault(m => m.Account.Uid == target);
						if (to != null)
							Send(to.Account, PacketType.SC_ANS_EMOTION, w);
					}
					break;
				default:
					{
						// Ride, get off, let off: master and rider to everyone.
						uint other = _pac.ReadUInt32();
						uint master = type == 9 ? other : type == 10 ? account.Uid : other;
						uint rider = type == 8 ? _pac.ReadUInt32() : type == 9 ? account.Uid : other;
						SendAll(room, PacketType.SC_ANS_EMOTION, w.Write(master).Write(rider));
					}
					break;
			}
		}

		/// <summary>
		/// Network key, sub-type, its fields (NetComponent_WaitingRoomNotify): passed on with the sender's uid to the
		/// others of the room; a message naming one user goes to that user alone.
		/// </summary>
		void NotifyRoom(Connection _conn, PacketReader _pac)
		{
			Room room;
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (MemberOf(account, out room) == null) return;
			byte type = _pac.ReadByte();
			byte[] rest = _pac.ReadBytes(_pac.Length - 9);
			PacketWriter w = new PacketWriter().Write(type).Write(account.Uid).Write(rest);
			string target = type == NotifyMessage ? new PacketReader(rest).ReadString(60) : string.Empty;
			foreach (Member m in room.Members.Where(m => m.Account != account))
				if (target.Length == 0 || m.Account.Character.NickName == target)
					Send(m.Account, PacketType.SC_BROADCAST_NOTIFYROOM, w);
		}
	}
}
