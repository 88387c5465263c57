// Stand-in for the game's servers: the quiz modes. Questions come from the quiz table rows of the data folder
// (quizTable.txt: the first entry of Wrongs is the right answer) and every answer a client sends is judged
// against it. The IQ tower (CS_REQ_IQTOWER): floors climbed by right answers, a fall or the day's resurrection on a
// wrong one, each try paid with the gold of the floor to reach (tbl_reward_iq.txt), a new best announced to the others (the ranking of
// best floors is RewardHandlers' CS_REQ_RANK kind 4). Quiz king and team (CS_REQ_GAMEMODE): the room's twelve questions, gold for the right answers
// by order (tbl_quiz_gameresult_gold.txt), the chance, the game's result, all heard by the room's watchers too. Quiz survival (room 301, CS_REQ_GAMEMODE): the event
// announced in the lobby (SC_ANS_EVENT), rounds of twelve questions, a wrong answer eliminates, lucky numbers,
// the coupon gauge filled by right answers and the prize shared by the survivors.
// Requests of other areas that share a packet type (entering a room, room options, leaving, the game's end,
// other game modes) go on to the handler registered before.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace GameServer
{
	public class QuizHandlers
	{
		public const int QuizCount = 12;
		public const int SurvivalRoom = 301;
		// Seconds between the first entry to the survival event and its start.
		public const int SurvivalEntrySeconds = 8;
		public const uint SurvivalPrizePool = 1000;
		public const uint CouponPerRightAnswer = 100;
		public const int LuckyNumbers = 99;
		const string DateFormat = "yyyy/MM/dd-HH:mm:ss:fff";

		// NetComponent_QuizSurvival's sub-types.
		const byte SvInit = 1, SvNowIndex = 2, SvQuizStart = 3, SvDecision = 4, SvTurnResult = 5, SvResult = 6, SvLuckyNum = 7, SvStatistics = 8;

		readonly GameServerHost m_Host;
		readonly Dictionary<int, QUIZDATA> m_Quizzes;
		readonly Dictionary<int, IQTOWER_REWARD_DATA> m_Floors;
		readonly Dictionary<int, QUIZ_REWARD_DATA> m_KingRewards;
		readonly Dictionary<int, QUIZ_CHANCE_DATA> m_Chances;
		readonly Random m_Random = new Random();
		readonly PacketHandler m_NextGameMode, m_NextEnterRoom, m_NextRoomOption, m_NextLeave, m_NextStop, m_NextRoomList;

		/// <summary> The IQ tower question each player was given and not answered yet, by uid. </summary>
		readonly Dictionary<uint, QUIZDATA> m_TowerQuiz = new Dictionary<uint, QUIZDATA>();
		/// <summary> The day each player's resurrection was used on, by uid. </summary>
		readonly Dictionary<uint, DateTime> m_Resurrected = new Dictionary<uint, DateTime>();
		readonly Dictionary<int, KingGame> m_KingGames = new Dictionary<int, KingGame>();
		SurvivalGame m_Survival = new SurvivalGame();
		SurvivalGame m_LastSurvival = new SurvivalGame();
		Timer m_SurvivalStart;

		public QuizHandlers(GameServerHost _host)
		{
			m_Host = _host;
			m_Quizzes = Table<QUIZDATA>("quizTable");
			m_Floors = Table<IQTOWER_REWARD_DATA>("tbl_reward_iq");
			m_KingRewards = Table<QUIZ_REWARD_DATA>("tbl_quiz_gameresult_gold");
			m_Chances = Table<QUIZ_CHANCE_DATA>("tbl_quiz_chance");

			_host.On(ServerRole.Game, PacketType.CS_REQ_IQTOWER, IQTower);
			m_NextGameMode = Chain(PacketType.CS_REQ_GAMEMODE, GameMode);
			m_NextEnterRoom = Chain(PacketType.CS_REQ_ENTERROOM, EnterRoom);
			m_NextRoomOption = Chain(PacketType.CS_REQ_GAMEROOMOPTION, RoomOption);
			m_NextLeave = Chain(PacketType.CS_REQ_LEAVEROOM, LeaveRoom);
			m_NextStop = Chain(PacketType.CS_REQ_STOP, Stop);
			m_NextRoomList = Chain(PacketType.CS_REQ_ROOMLIST, RoomList);
		}

		Dictionary<int, T> Table<T>(string _name)
		{
			string path = Path.Combine(m_Host.DataDir, "Bundles", "binarytable", _name + ".txt");
			return File.Exists(path) ? (Dictionary<int, T>)TableFile.Read(path).Objects[0] : new Dictionary<int, T>();
		}

		PacketHandler Chain(PacketType _type, PacketHandler _handler)
		{
			PacketHandler next = m_Host.Handler(ServerRole.Game, _type);
			m_Host.On(ServerRole.Game, _type, _handler);
			return next;
		}

		static bool HandOn(PacketHandler _next, Connection _conn, PacketReader _pac)
		{
			if (_next != null)
				_next(_conn, _pac);
			else
				Console.WriteLine("GameServer: no handler for this request outside the quiz modes");
			return true;
		}

		// ---------------------------------------------------------------- the rules

		/// <summary> An answer as the client sends it: a number gets a leading '_' (QuizRightAnswerPanel). </summary>
		public static string Sent(string _answer)
		{
			int number;
			return int.TryParse(_answer, out number) ? "_" + _answer : _answer;
		}

		/// <summary> Right when the answer sent is the first of the question's Wrongs, as a client sends it. </summary>
		public static bool IsRight(QUIZDATA _quiz, string _sent)
		{
			return _quiz != null && _quiz.Wrongs != null && _quiz.Wrongs.Length > 0 && !string.IsNullOrEmpty(_sent)
				&& _sent == Sent(_quiz.Wrongs[0]);
		}

		/// <summary> The price of a try at a floor: the table's gold, half rounded up for a floor reached before. </summary>
		public static int FloorGold(Dictionary<int, IQTOWER_REWARD_DATA> _floors, int _floor, int _best)
		{
			IQTOWER_REWARD_DATA row;
			if (!_floors.TryGetValue(_floor, out row))
				return 0;
			return _floor <= _best ? (row.Gold + 1) / 2 : row.Gold;
		}

		/// <summary>
		/// A right answer climbs a floor. A wrong one is a resurrection (the floor kept) when the day's resurrection is
		/// still there and there is a floor to lose, otherwise a fall of one floor.
		/// </summary>
		public static EIQTowerResult TowerResult(bool _right, int _floor, bool _resurrectionLeft, out int _newFloor)
		{
			if (_right)
			{
				_newFloor = _floor + 1;
				return EIQTowerResult.Success;
			}
			if (_resurrectionLeft && _floor > 0)
			{
				_newFloor = _floor;
				return EIQTowerResult.Resurrection;
			}
			_newFloor = Math.Max(0, _floor - 1);
			return EIQTowerResult.Fail;
		}

		/// <summary>
		/// The gold of a right quiz king answer, as the client shows it (IngameQuizUI.SetPrizeMoney): the reward rows of
		/// this many players in table order, the row of the question's difficulty (1 up), the place of the answer's order
		/// (0 first); the team mode gives a fifth more.
		/// </summary>
		public static int KingGold(Dictionary<int, QUIZ_REWARD_DATA> _rewards, int _players, int _difficulty, int _order, bool _team)
		{
			QUIZ_REWARD_DATA[] rows = _rewards.OrderBy(r => r.Key).Select(r => r.Value).Where(r => r.Player == _players).ToArray();
			if (_difficulty < 1 || _difficulty > rows.Length || _order < 0 || _order >= rows[_difficulty - 1].Rewards.Length)
				return 0;
			int amount = rows[_difficulty - 1].Rewards[_order];
			return _team ? (int)Math.Round(amount * 1.2) : amount;
		}

		/// <summary> The coupon gauge after a right answer; a full gauge gives a coupon and starts again. </summary>
		public static uint FillCoupon(uint _gauge, out bool _coupon)
		{
			uint gauge = _gauge + CouponPerRightAnswer;
			_coupon = gauge >= GameDefine.CouponGaugeMax;
			return _coupon ? gauge - (uint)GameDefine.CouponGaugeMax : gauge;
		}

		/// <summary> Each survivor's share of the prize pool (none without survivors). </summary>
		public static uint Prize(uint _pool, int _survivors)
		{
			return _survivors > 0 ? _pool / (uint)_survivors : 0;
		}

		QUIZDATA[] PickQuizzes(int _count, Func<QUIZDATA, bool> _fit)
		{
			List<QUIZDATA> fit = m_Quizzes.Values.Where(_fit).OrderBy(q => m_Random.Next()).ToList();
			QUIZDATA[] picked = new QUIZDATA[fit.Count == 0 ? 0 : _count];
			for (int i = 0; i < picked.Length; i++)
				picked[i] = fit[i % fit.Count];
			return picked;
		}

		// ---------------------------------------------------------------- IQ tower

		/// <summary> Sub-type 1 asks for a question (answer 1: 1 and its id, 2 the top is reached); 2 and "O"/"X" answers it (answer 2: EIQTowerResult). </summary>
		void IQTower(Connection _conn, PacketReader _pac)
		{
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (account == null || account.Character == null) return;
			Character ch = account.Character;
			byte sub = _pac.ReadByte();
			if (sub == 1)
			{
				// A try costs the gold of the floor to reach, half for a floor reached before, as the tower's lobby shows
				// it; 3 when the gold is short.
				QUIZDATA quiz = null;
				uint price = (uint)FloorGold(m_Floors, (int)ch.CurrentIQ + 1, (int)ch.MaxIQ);
				bool afford = ch.Gold >= price;
				if (ch.CurrentIQ < m_Floors.Count && afford)
					quiz = PickQuizzes(1, q => q.Type == EQuizType.OX || q.Type == EQuizType.IQTOWER_Random).FirstOrDefault();
				if (quiz != null)
				{
					m_TowerQuiz[account.Uid] = quiz;
					ch.Gold -= price;
				}
				byte reply = (byte)(quiz != null ? 1 : ch.CurrentIQ < m_Floors.Count && !afford ? 3 : 2);
				_conn.Send(PacketType.SC_ANS_IQTOWER, new PacketWriter().Write(sub).Write(reply).Write(quiz != null ? (uint)quiz.ID : 0u));
				return;
			}
			if (sub != 2)
			{
				Console.WriteLine("GameServer: IQ tower request {0} ignored", sub);
				return;
			}
			string answer = _pac.ReadString(_pac.Remaining);
			QUIZDATA asked;
			if (!m_TowerQuiz.TryGetValue(account.Uid, out asked))
			{
				_conn.Send(PacketType.SC_ANS_IQTOWER, new PacketWriter().Write(sub).Write((byte)EIQTowerResult.NotAnswer));
				return;
			}
			m_TowerQuiz.Remove(account.Uid);

			DateTime used;
			bool resurrectionLeft = !m_Resurrected.TryGetValue(account.Uid, out used) || used != DateTime.Today;
			int floor;
			EIQTowerResult result = TowerResult(IsRight(asked, answer), (int)ch.CurrentIQ, resurrectionLeft, out floor);
			if (result == EIQTowerResult.Resurrection)
				m_Resurrected[account.Uid] = DateTime.Today;
			ch.CurrentIQ = (uint)floor;
			if (ch.CurrentIQ > ch.MaxIQ)
			{
				ch.MaxIQ = ch.CurrentIQ;
				foreach (Connection other in m_Host.GameConnections().Where(c => c.Account != null && c.Account != account))
					other.Send(PacketType.SC_ANS_IQTOWER, new PacketWriter().Write((byte)AnsIQTowerType.ReqChangeRecord)
						.Write(account.Uid).Write(ch.MaxIQ).Write(ch.NickName, 60));
			}
			_conn.Send(PacketType.SC_ANS_IQTOWER, new PacketWriter().Write(sub).Write((byte)result));
		}

		// ---------------------------------------------------------------- the game-mode requests

		void GameMode(Connection _conn, PacketReader _pac)
		{
			PacketReader peek = _pac.Copy();
			peek.ReadUInt64();
			GAMEMODE mode = (GAMEMODE)peek.ReadUInt16();
			if (mode != GAMEMODE.QUIZ_KING && mode != GAMEMODE.QUIZ_TEAM && mode != GAMEMODE.QUIZ_SURVIVAL && HandOn(m_NextGameMode, _conn, _pac))
				return;
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (account == null || account.Character == null) return;
			_pac.ReadUInt16();
			byte sub = _pac.ReadByte();
			if (mode == GAMEMODE.QUIZ_SURVIVAL)
				Survival(_conn, account, sub, _pac);
			else
				King(_conn, account, mode, sub, _pac);
		}

		/// <summary> The end of a player's game (CS_REQ_STOP): a quiz king game ends when all its players have ended it. </summary>
		void Stop(Connection _conn, PacketReader _pac)
		{
			PacketReader peek = _pac.Copy();
			Account peeked = m_Host.Accounts.FindByKey(peek.ReadUInt64());
			KingGame game = peeked != null ? KingGameOf(peeked) : null;
			bool survival = peeked != null && (m_Survival.Players.Contains(peeked) || m_LastSurvival.Players.Contains(peeked));
			if (game == null && !survival && HandOn(m_NextStop, _conn, _pac)) return;
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (account == null) return;
			if (survival)
			{
				// The player goes back to the lobby, with the result first when the event ended and it has not had it.
				if (m_Survival.Players.Contains(account) && m_Survival.State == EventRoomState.Playing)
					m_Survival.Out.Add(account);
				else
				{
					SendSurvivalResult(m_LastSurvival, account);
					m_LastSurvival.Players.Remove(account);
				}
				_conn.Send(PacketType.SC_NOTIFY_QUIT, new PacketWriter());
				return;
			}
			game.Stopped.Add(account);
			if (game.Players.Where(Connected).All(game.Stopped.Contains))
				EndKingGame(game);
		}

		static bool Connected(Account _a)
		{
			return _a.GameConnection != null;
		}

		static void Send(IEnumerable<Account> _to, PacketType _type, PacketWriter _body)
		{
			foreach (Account a in _to.Where(Connected))
				a.GameConnection.Send(_type, _body);
		}

		// ---------------------------------------------------------------- quiz king and team

		class KingGame
		{
			public GAMEMODE Mode;
			public int Room;
			public QUIZDATA[] Quizzes;
			public readonly List<Account> Players = new List<Account>();
			/// <summary> The room's watchers (its game's): told all that the players are, play no part. </summary>
			public List<Account> Watchers = new List<Account>();
			public IEnumerable<Account> All { get { return Players.Concat(Watchers.Where(w => w.RoomNum == Room)); } }
			public int Index;
			/// <summary> The question now asked: the room's of Index, or a chance's question. </summary>
			public QUIZDATA Current;
			/// <summary> The player whose chance is now asked (0 for none), the chance, and the player who asked for one for the next question. </summary>
			public uint ChanceUid, ChanceId;
			public Account ChanceAsked;
			public readonly HashSet<Account> ChanceUsed = new HashSet<Account>();
			/// <summary> The answers to the question now asked, in the order they came. </summary>
			public readonly List<KeyValuePair<Account, string>> Answers = new List<KeyValuePair<Account, string>>();
			public readonly HashSet<Account> Asked = new HashSet<Account>();
			/// <summary> The players whose game has asked for the quiz (INFO), and the seed's call to the others. </summary>
			public readonly HashSet<Account> Joined = new HashSet<Account>();
			public Timer SeedCall;
			public readonly Dictionary<Account, int> Gold = new Dictionary<Account, int>();
			public readonly Dictionary<Account, int> Right = new Dictionary<Account, int>();
			public readonly HashSet<Account> Stopped = new HashSet<Account>();
		}

		KingGame KingGameOf(Account _account)
		{
			KingGame game;
			return m_KingGames.TryGetValue(_account.RoomNum, out game) && game.Players.Contains(_account) ? game : null;
		}

		/// <summary>
		/// INFO: the room's twelve questions and the chances; QUIZ_START: the question of that number starts once every
		/// player asked for it; QUIZ_DECISION: the answer, judged once every player answered; QUIZ_SPIN: the chance roulette.
		/// </summary>
		void King(Connection _conn, Account _account, GAMEMODE _mode, byte _sub, PacketReader _pac)
		{
			KingGame game;
			if (_sub == (byte)QuizDataType.INFO)
			{
				if (!m_KingGames.TryGetValue(_account.RoomNum, out game) || game.Stopped.Count > 0)
				{
					game = new KingGame { Mode = _mode, Room = _account.RoomNum, Quizzes = PickQuizzes(QuizCount, q => q.Type != EQuizType.IQTOWER_Random) };
					m_KingGames[_account.RoomNum] = game;
					// The game is the room's players, whether or not their game has asked yet.
					IngameHandlers.Game seats = m_Host.Ingame.GameOf(_account.RoomNum);
					if (seats != null)
					{
						game.Players.AddRange(seats.Seats.Select(seat => seat.Account));
						game.Watchers = seats.Watchers;
						game.SeedCall = new Timer(CallSeed, game, 1000, 1000);
					}
				}
				game.Joined.Add(_account);
				// A watcher asks for no start time: his comes with the quiz, as if he asked without a ping.
				if (game.Watchers.Contains(_account))
					_conn.Send(PacketType.SC_NOTIFY_LATENCY, new PacketWriter().Write(DateTime.Now.AddMilliseconds(GameHandlers.StartDelayMs).ToString(DateFormat), 60));
				else if (!game.Players.Contains(_account))
					game.Players.Add(_account);
				foreach (Account p in game.Players.Where(p => !game.Gold.ContainsKey(p)))
				{
					game.Gold[p] = 0;
					game.Right[p] = 0;
				}
				PacketWriter info = KingHead(_mode, QuizDataType.INFO).Write((byte)game.Quizzes.Length);
				foreach (QUIZDATA q in game.Quizzes)
					info.Write((uint)q.ID);
				info.Write((byte)m_Chances.Count);
				foreach (int id in m_Chances.Keys)
					info.Write((uint)id);
				_conn.Send(PacketType.SC_ANS_GAMEMODE, info);
				return;
			}
			game = KingGameOf(_account);
			if (game == null)
			{
				Console.WriteLine("GameServer: quiz request {0} from a player in no quiz game", _sub);
				return;
			}
			switch ((QuizDataType)_sub)
			{
				case QuizDataType.QUIZ_START:
					{
						bool chance = _pac.ReadByte() == (byte)QuizDataType.QUIZ_START_CHANCE;
						int index = _pac.ReadByte();
						// A player late for the question under way joins it.
						if (index == game.Index && game.Index > 0 && game.ChanceUid == 0 && !game.Answers.Any(a => a.Key == _account))
						{
							_conn.Send(PacketType.SC_ANS_GAMEMODE, KingStart(game));
							return;
						}
						if (index != game.Index + 1 || index > game.Quizzes.Length) return;
						// A chance (one a player, with others in the game) is the next question's: everyone hears it is taken.
						if (chance && game.ChanceAsked == null && !game.ChanceUsed.Contains(_account) && game.Players.Count > 1 && m_Chances.Count > 0)
						{
							game.ChanceAsked = _account;
							game.ChanceUsed.Add(_account);
							Send(game.All, PacketType.SC_ANS_GAMEMODE, KingHead(game.Mode, QuizDataType.QUIZ_CHANCE_USE_PERCENT).Write(_account.Uid));
						}
						game.Asked.Add(_account);
						if (!game.Players.Where(Connected).All(game.Asked.Contains)) return;
						game.Asked.Clear();
						game.Answers.Clear();
						if (game.ChanceAsked != null)
						{
							// The chance's question comes before the room's next, which is asked for again after it.
							game.ChanceUid = game.ChanceAsked.Uid;
							game.ChanceId = (uint)m_Chances.Keys.OrderBy(k => m_Random.Next()).First();
							game.Current = PickQuizzes(1, q => q.Type != EQuizType.IQTOWER_Random && !game.Quizzes.Contains(q)).FirstOrDefault()
								?? PickQuizzes(1, q => q.Type != EQuizType.IQTOWER_Random).First();
							game.ChanceAsked = null;
						}
						else
						{
							game.Index = index;
							game.ChanceUid = game.ChanceId = 0;
							game.Current = game.Quizzes[index - 1];
						}
						Send(game.All, PacketType.SC_ANS_GAMEMODE, KingStart(game));
					}
					break;
				case QuizDataType.QUIZ_DECISION:
					{
						string answer = _pac.ReadString(100);
						if (game.Current == null || game.Answers.Any(a => a.Key == _account)) return;
						// Everyone sees the order the answers came in (QUIZ_ORDER_USER, 1 first: the desk's table_rank1, and the
						// prize shown is the next answer's, Rewards[order]).
						if (answer.Length > 0)
							Send(game.All, PacketType.SC_ANS_GAMEMODE, KingHead(game.Mode, QuizDataType.QUIZ_ORDER_USER).Write(_account.Uid)
								.Write((byte)(game.Answers.Count(a => a.Value.Length > 0) + 1)));
						game.Answers.Add(new KeyValuePair<Account, string>(_account, answer));
						if (game.Players.Where(Connected).All(p => game.Answers.Any(a => a.Key == p)))
							JudgeKing(game);
					}
					break;
				case QuizDataType.QUIZ_SPIN:
					// Only the chance's holder spins its roulette.
					if (game.ChanceUid != _account.Uid) return;
					Send(game.All, PacketType.SC_ANS_GAMEMODE, KingHead(game.Mode, QuizDataType.QUIZ_SPIN));
					break;
				default:
					Console.WriteLine("GameServer: quiz request {0} ignored", _sub);
					break;
			}
		}

		/// <summary>
		/// Only the master's game asks for the seed (NetComponent_ReqDanceSeed), which the others' games wait for before
		/// their quiz: a game that started late missed it, and hears it each second until it asks for the quiz.
		/// </summary>
		void CallSeed(object _game)
		{
			lock (m_Host.Sync)
			{
				KingGame game = (KingGame)_game;
				IngameHandlers.Game seats = m_Host.Ingame.GameOf(game.Room);
				List<Account> late = game.All.Where(p => !game.Joined.Contains(p) && Connected(p)).ToList();
				if (late.Count == 0 || seats == null || !m_KingGames.TryGetValue(game.Room, out KingGame now) || now != game)
				{
					game.SeedCall.Dispose();
					return;
				}
				if (seats.HasSeed)
					Send(late, PacketType.SC_NOTIFY_DANCESEED, new PacketWriter().Write(seats.Seed));
			}
		}

		static PacketWriter KingHead(GAMEMODE _mode, QuizDataType _type)
		{
			return new PacketWriter().Write((ushort)_mode).Write((byte)_type);
		}

		/// <summary> The question now asked: its number, then whether it is a chance, whose, which chance and its question. </summary>
		static PacketWriter KingStart(KingGame _game)
		{
			bool chance = _game.ChanceUid != 0;
			return KingHead(_game.Mode, QuizDataType.QUIZ_START).Write((byte)_game.Index).Write((byte)(chance ? 1 : 0))
				.Write(_game.ChanceUid).Write(_game.ChanceId).Write(chance ? (uint)_game.Current.ID : 0u);
		}

		/// <summary>
		/// A right answer's place is its order among the answers (1 first) and earns that order's gold; a wrong answer has
		/// place 0. In the team mode a team's place is the order its last member answered in among the teams, as the desks
		/// count it, and each right member earns that place's gold. A chance's question is the chance holder's alone.
		/// </summary>
		void JudgeKing(KingGame _game)
		{
			QUIZDATA quiz = _game.Current;
			bool team = _game.Mode == GAMEMODE.QUIZ_TEAM;
			RoomHandlers.Room room = m_Host.Rooms.Find(_game.Room);
			List<Account> answered = _game.Answers.Where(a => a.Value.Length > 0).Select(a => a.Key).ToList();
			List<TEAM> teamOrder = _game.Players.GroupBy(p => Member(room, p).Team).Where(t => t.All(answered.Contains))
				.OrderBy(t => t.Max(p => answered.IndexOf(p))).Select(t => t.Key).ToList();
			PacketWriter result = KingHead(_game.Mode, QuizDataType.QUIZ_DECISION).Write(Sent(quiz.Wrongs[0]), 200)
				.Write((byte)(_game.ChanceUid != 0 ? 1 : 0)).Write(_game.ChanceUid).Write((byte)_game.Players.Count);
			var judged = new Dictionary<Account, KeyValuePair<int, int>>();
			foreach (Account player in _game.Players)
			{
				string answer = _game.Answers.Where(a => a.Key == player).Select(a => a.Value).FirstOrDefault() ?? string.Empty;
				int rank = 0, gold = 0;
				if (IsRight(quiz, answer) && (_game.ChanceUid == 0 || _game.ChanceUid == player.Uid))
				{
					int order = _game.ChanceUid != 0 ? 0 : !team ? answered.IndexOf(player)
						: teamOrder.Contains(Member(room, player).Team) ? teamOrder.IndexOf(Member(room, player).Team) : teamOrder.Count;
					rank = order + 1;
					gold = KingGold(m_KingRewards, _game.Players.Count, quiz.Difficulty, order, team);
					if (_game.ChanceUid == 0)
						_game.Right[player]++;
				}
				_game.Gold[player] += gold;
				player.Character.Gold += (uint)gold;
				judged[player] = new KeyValuePair<int, int>(rank, gold);
			}
			// Each desk counts the gold won in this game: the player's own, or in the team mode its team's (one desk a
			// team, which shows the gain of the member it hears of last: each member's line carries the team's).
			foreach (Account player in _game.Players)
			{
				string answer = _game.Answers.Where(a => a.Key == player).Select(a => a.Value).FirstOrDefault() ?? string.Empty;
				List<Account> desk = team ? _game.Players.Where(p => Member(room, p).Team == Member(room, player).Team).ToList() : new List<Account> { player };
				result.Write(player.Uid).Write((uint)desk.Sum(p => _game.Gold[p])).Write(answer, 200).Write((byte)judged[player].Key)
					.Write(desk.Sum(p => judged[p].Value));
			}
			Send(_game.All, PacketType.SC_ANS_GAMEMODE, result);
		}

		static RoomHandlers.Member Member(RoomHandlers.Room _room, Account _account)
		{
			return _room != null ? _room.Members.FirstOrDefault(m => m.Account == _account) ?? new RoomHandlers.Member() : new RoomHandlers.Member();
		}

		/// <summary> The game's result, ranked by the gold won (then the right answers), then the end of the game. </summary>
		void EndKingGame(KingGame _game)
		{
			List<Account> ranked = _game.Players.OrderByDescending(p => _game.Gold[p]).ThenByDescending(p => _game.Right[p]).ToList();
			PacketWriter result = new PacketWriter().Write((ushort)_game.Mode).Write((byte)ranked.Count);
			// Each line names the player by its seat in the room (the client's slot number); its beat is 0, none being paid.
			RoomHandlers.Room room = m_Host.Rooms.Find(_game.Room);
			for (int i = 0; i < ranked.Count; i++)
			{
				Account p = ranked[i];
				result.Write((byte)Member(room, p).Seat).Write((byte)(i + 1)).Write((uint)_game.Gold[p]).Write(0u)
					.Write(0u).Write((byte)0).Write(0u).Write((byte)0).Write(0u);
			}
			Send(_game.All, PacketType.SC_NOTIFY_GAMERESULT, result);
			Send(_game.All, PacketType.SC_NOTIFY_QUIT, new PacketWriter());
			m_KingGames.Remove(_game.Room);
		}

		// ---------------------------------------------------------------- quiz survival

		class SurvivalGame
		{
			public EventRoomState State = EventRoomState.Enter;
			public DateTime StartTime;
			public QUIZDATA[] Quizzes;
			public readonly List<Account> Players = new List<Account>();
			public readonly HashSet<Account> Out = new HashSet<Account>();
			public readonly Dictionary<Account, uint> Lucky = new Dictionary<Account, uint>();
			/// <summary> The question now asked (1 to 12), 0 before the first. </summary>
			public int Index;
			public readonly List<KeyValuePair<Account, string>> Answers = new List<KeyValuePair<Account, string>>();
			public int Total;
			/// <summary> The event's result once it ended, and who has not had it yet. </summary>
			public PacketWriter Result;
			public readonly HashSet<Account> ResultDue = new HashSet<Account>();

			public List<Account> Survivors { get { return Players.Where(p => !Out.Contains(p)).ToList(); } }
		}

		/// <summary> The event as the lobby and the event room show it (NetComponent_RecvQuizEventInfo). </summary>
		PacketWriter EventInfo()
		{
			SurvivalGame g = m_Survival;
			DateTime start = g.StartTime != default(DateTime) ? g.StartTime : DateTime.Now.AddSeconds(SurvivalEntrySeconds);
			int users = g.State == EventRoomState.Enter ? g.Players.Count : g.Survivors.Count;
			return new PacketWriter().Write((byte)g.State).Write((byte)start.Day).Write(start.ToString(DateFormat), 60)
				.Write((int)Math.Max(0, Math.Ceiling((start - DateTime.Now).TotalMinutes))).Write((uint)users)
				.Write((byte)eItemType.Item_Gold).Write(SurvivalPrizePool).Write(Prize(SurvivalPrizePool, Math.Max(1, users)));
		}

		void AnnounceEvent()
		{
			PacketWriter info = EventInfo();
			foreach (Connection c in m_Host.GameConnections().Where(c => c.Account != null && c.Account.RoomNum >= 0))
				c.Send(PacketType.SC_ANS_EVENT, info);
		}

		/// <summary> The lobby's room list, asked for each time the lobby loads (also back from the IQ tower, which sends no enter-lobby request), hears of the event. </summary>
		void RoomList(Connection _conn, PacketReader _pac)
		{
			PacketReader peek = _pac.Copy();
			peek.ReadUInt64();
			HandOn(m_NextRoomList, _conn, _pac);
			if (peek.ReadBool() && _conn.Account != null && _conn.Account.RoomNum == 0)
				_conn.Send(PacketType.SC_ANS_EVENT, EventInfo());
		}

		/// <summary> Room 301 is the survival event, open to enter until it starts; entering the lobby hears of the event. </summary>
		void EnterRoom(Connection _conn, PacketReader _pac)
		{
			PacketReader peek = _pac.Copy();
			peek.ReadUInt64();
			if (peek.ReadUInt32() != SurvivalRoom)
			{
				HandOn(m_NextEnterRoom, _conn, _pac);
				if (_conn.Account != null && _conn.Account.RoomNum == 0)
					_conn.Send(PacketType.SC_ANS_EVENT, EventInfo());
				return;
			}
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (account == null) return;
			// 1 SUCCESS, 3 ENTER_ROOM_HALT (the event is not open).
			bool ok = account.Character != null && m_Survival.State == EventRoomState.Enter;
			if (ok)
			{
				account.RoomNum = SurvivalRoom;
				if (!m_Survival.Players.Contains(account))
					m_Survival.Players.Add(account);
				if (m_Survival.StartTime == default(DateTime))
				{
					m_Survival.StartTime = DateTime.Now.AddSeconds(SurvivalEntrySeconds);
					m_SurvivalStart = new Timer(StartSurvival, m_Survival, SurvivalEntrySeconds * 1000, Timeout.Infinite);
				}
			}
			// The entrant hears the start set by the first entry before its answer: the waiting room reads it once, as it loads.
			if (ok)
				AnnounceEvent();
			_conn.Send(PacketType.SC_ANS_ENTERROOM, new PacketWriter().Write((byte)(ok ? 1 : 3)).Write((uint)SurvivalRoom));
		}

		/// <summary> Leaving the event room before it starts gives up the place; once it runs the player is out. </summary>
		void LeaveRoom(Connection _conn, PacketReader _pac)
		{
			Account peeked = m_Host.Accounts.FindByKey(_pac.Copy().ReadUInt64());
			if ((peeked == null || peeked.RoomNum != SurvivalRoom) && HandOn(m_NextLeave, _conn, _pac)) return;
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (account == null) return;
			if (m_Survival.State == EventRoomState.Enter)
				m_Survival.Players.Remove(account);
			else
				m_Survival.Out.Add(account);
			account.RoomNum = -1;
			_conn.Send(PacketType.SC_ANS_LEAVEROOM, new PacketWriter().Write((byte)1));
		}

		/// <summary> Sub-type 2 in the event room: its options (SC_BROADCAST_GAMEROOMOPTION), the first stage of the table. </summary>
		void RoomOption(Connection _conn, PacketReader _pac)
		{
			Account peeked = m_Host.Accounts.FindByKey(_pac.Copy().ReadUInt64());
			if ((peeked == null || peeked.RoomNum != SurvivalRoom) && HandOn(m_NextRoomOption, _conn, _pac)) return;
			if (GameHandlers.KeyedAccount(_conn, _pac) == null) return;
			if (_pac.ReadByte() != 2) return;
			Dictionary<int, STAGEINFO> stages = Table<STAGEINFO>("stagetable");
			uint stage = stages.Count > 0 ? (uint)stages.Keys.Min() : 0;
			_conn.Send(PacketType.SC_BROADCAST_GAMEROOMOPTION, new PacketWriter().Write("Quiz event", 60).Write((byte)2).Write(string.Empty, 20)
				.Write(0u).Write((uint)GAMEMODE.QUIZ_SURVIVAL).Write(stage).Write(0u).Write((byte)1).Write((byte)1)
				.Write((byte)0).Write((byte)0).Write((byte)0).Write(0u).Write(0u).Write(0u).Write(0u));
		}

		/// <summary> The entry time is over: the event plays with those in the room. </summary>
		void StartSurvival(object _game)
		{
			lock (m_Host.Sync)
			{
				SurvivalGame g = (SurvivalGame)_game;
				if (g != m_Survival || g.State != EventRoomState.Enter) return;
				g.State = EventRoomState.Playing;
				g.Quizzes = PickQuizzes(QuizCount, q => q.Type != EQuizType.IQTOWER_Random);
				g.Total = g.Players.Count;
				Send(g.Players, PacketType.SC_NOTIFY_START, new PacketWriter());
				AnnounceEvent();
			}
		}

		/// <summary>
		/// INIT: the twelve questions; NOW_INDEX: the question now asked, the first starting (QUIZ_START) when a player has
		/// reached it; DECISION: an answer, judged when every player still in answered; LUCKY_NUM: a number of 1 to 99
		/// that no other player took.
		/// </summary>
		void Survival(Connection _conn, Account _account, byte _sub, PacketReader _pac)
		{
			SurvivalGame g = m_Survival;
			// A player of the event that ended asks for its next question once its turn's result has shown: the result.
			if (_sub == SvNowIndex && m_LastSurvival.ResultDue.Contains(_account))
			{
				SendSurvivalResult(m_LastSurvival, _account);
				return;
			}
			if (g.State != EventRoomState.Playing || !g.Players.Contains(_account))
			{
				Console.WriteLine("GameServer: survival request {0} from a player not in the event", _sub);
				return;
			}
			switch (_sub)
			{
				case SvInit:
					{
						PacketWriter answer = SurvivalHead(SvInit).Write((byte)g.Quizzes.Length);
						foreach (QUIZDATA q in g.Quizzes)
							answer.Write((uint)q.ID);
						_conn.Send(PacketType.SC_ANS_GAMEMODE, answer);
					}
					break;
				case SvNowIndex:
					{
						int reached = _pac.ReadByte();
						if (g.Index == 0 && reached == 1)
						{
							g.Index = 1;
							Send(g.Players, PacketType.SC_ANS_GAMEMODE, SurvivalHead(SvQuizStart));
						}
						_conn.Send(PacketType.SC_ANS_GAMEMODE, SurvivalHead(SvNowIndex).Write((byte)Math.Max(1, g.Index)));
					}
					break;
				case SvDecision:
					{
						string answer = _pac.ReadString(100);
						if (g.Index == 0 || g.Answers.Any(a => a.Key == _account)) return;
						// The players out still send their answer at their time-out: neither counted nor waited for.
						if (!g.Out.Contains(_account))
							g.Answers.Add(new KeyValuePair<Account, string>(_account, answer));
						if (g.Survivors.Where(Connected).All(p => g.Answers.Any(a => a.Key == p)))
							JudgeSurvival(g);
					}
					break;
				case SvLuckyNum:
					{
						uint num = _pac.ReadUInt32();
						bool ok = num >= 1 && num <= LuckyNumbers && !g.Lucky.Any(l => l.Key != _account && l.Value == num);
						if (ok)
							g.Lucky[_account] = num;
						_conn.Send(PacketType.SC_ANS_GAMEMODE, SurvivalHead(SvLuckyNum).Write(ok).Write(num));
					}
					break;
				default:
					Console.WriteLine("GameServer: survival request {0} ignored", _sub);
					break;
			}
		}

		static void SendSurvivalResult(SurvivalGame _g, Account _account)
		{
			if (_g.ResultDue.Remove(_account) && Connected(_account))
				_account.GameConnection.Send(PacketType.SC_ANS_GAMEMODE, _g.Result);
		}

		static PacketWriter SurvivalHead(byte _type)
		{
			return new PacketWriter().Write((ushort)GAMEMODE.QUIZ_SURVIVAL).Write(_type);
		}

		/// <summary>
		/// A wrong (or no) answer puts a player still in out; a right one fills the coupon gauge. Each player hears its
		/// verdict, the answers' count, then the turn (the first three right by speed); at the end the survivors share
		/// the prize.
		/// </summary>
		void JudgeSurvival(SurvivalGame _g)
		{
			QUIZDATA quiz = _g.Quizzes[_g.Index - 1];
			foreach (Account p in _g.Players)
			{
				string answer = _g.Answers.Where(a => a.Key == p).Select(a => a.Value).FirstOrDefault() ?? string.Empty;
				bool right = IsRight(quiz, answer);
				bool wasIn = !_g.Out.Contains(p);
				if (!right)
					_g.Out.Add(p);
				else if (wasIn)
				{
					bool coupon;
					p.Character.CouponGauge = FillCoupon(p.Character.CouponGauge, out coupon);
					if (coupon)
						p.Character.Coupons.Add(new Coupon { Slot = (uint)p.Character.Coupons.Count + 1, Id = 1, Uid = AccountStore.NewKey(), Limited = true, Expires = DateTime.Now.AddDays(7) });
				}
				if (Connected(p))
					p.GameConnection.Send(PacketType.SC_ANS_GAMEMODE, SurvivalHead(SvDecision).Write(!_g.Out.Contains(p)).Write(right).Write(p.Character.CouponGauge));
			}

			List<IGrouping<string, KeyValuePair<Account, string>>> counts = _g.Answers.Where(a => a.Value.Length > 0).GroupBy(a => a.Value)
				.OrderByDescending(c => c.Count()).ToList();
			PacketWriter statistics = SurvivalHead(SvStatistics).Write((byte)_g.Index).Write((uint)_g.Answers.Count).Write((byte)counts.Count);
			foreach (IGrouping<string, KeyValuePair<Account, string>> c in counts)
				statistics.Write(c.Key, 200).Write((uint)c.Count());
			Send(_g.Players, PacketType.SC_ANS_GAMEMODE, statistics);

			List<Account> survivors = _g.Survivors;
			List<string> fastest = _g.Answers.Where(a => survivors.Contains(a.Key)).Select(a => a.Key.Character.NickName).Take(3).ToList();
			while (fastest.Count < 3) fastest.Add(string.Empty);
			Send(_g.Players, PacketType.SC_ANS_GAMEMODE, SurvivalHead(SvTurnResult).Write(Sent(quiz.Wrongs[0]), 200).Write((byte)_g.Index)
				.Write(SurvivalPrizePool).Write(Prize(SurvivalPrizePool, survivors.Count)).Write((uint)_g.Total).Write((uint)survivors.Count)
				.Write(fastest[0], 60).Write(fastest[1], 60).Write(fastest[2], 60));

			_g.Answers.Clear();
			// The event ends after the last question (the twelfth, as the client counts them), or when nobody is left.
			if (_g.Index < _g.Quizzes.Length && survivors.Count > 0)
			{
				_g.Index++;
				return;
			}
			uint prize = Prize(SurvivalPrizePool, survivors.Count);
			foreach (Account s in survivors)
				s.Character.Gold += prize;
			// Each player has the result once it has shown the last turn's (it asks for the next question or ends its game):
			// the client holds a turn's result back while its statistics show.
			_g.Result = SurvivalHead(SvResult).Write(SurvivalPrizePool).Write(prize).Write((uint)_g.Total).Write((uint)survivors.Count);
			_g.ResultDue.UnionWith(_g.Players);
			// The next event opens for entry, told to the lobby; the players of this one still end their game.
			m_LastSurvival = _g;
			m_Survival = new SurvivalGame();
			AnnounceEvent();
		}
	}
}
