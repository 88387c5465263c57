// Stand-in for the game's servers: a dance game once its room has started (NetScenario_Ingame): the seed the
// master picks passed on to all, each player's judged score passed on to all with the player's slot, the stop
// of each player, and when all have stopped the result (ranks by score, experience, beat, level up) computed
// from the scores the players sent, then the quit that sends them back to the waiting room; and the play records
// asked for before a game (the high scores kept, with their play). The room's watchers hear all that the players do and play no part.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GameServer
{
	public partial class IngameHandlers
	{
		// Kinds of the in-game reports (eInfoType): the client's score comes as 1 or 2 depending on the mode,
		// every relayed score goes out as Judge.
		const byte KindJudge = 2;
		const byte NoItem = 0xFF;
		const int LevelUpFlag = 0;
		const int TopScoreFlag = 1;
		const int PersonalBestFlag = 2;
		const int ExpBonusFlag = 4;
		const int BeatBonusFlag = 5;

		public partial class Seat
		{
			public Account Account;
			public byte Slot;
			public uint Score;
			public uint Mission;
			public MISSION_JUDGE Judge;
			public uint Combo;
			public bool Stopped;
			public TEAM Team;
			/// <summary> Team survival: out of the round, and reported the mission being judged. </summary>
			public bool Out, Reported;
			/// <summary> Zombie mode: caught by the zombies (its score stays the one it had as a human). </summary>
			public bool Zombie;
			/// <summary> Show me the beat: the player's report of each mission, by mission. </summary>
			public readonly Dictionary<uint, Report> Reports = new Dictionary<uint, Report>();
			/// <summary> The single modes: each mission's report as a play record keeps it ("score,judge[,fever],combo"). </summary>
			public readonly List<string> Notes = new List<string>();
		}

		public class Report
		{
			public uint Score, Combo;
			public MISSION_JUDGE Judge;
		}

		public class Game
		{
			public int Room;
			public GAMEMODE Mode;
			public uint MusicId;
			public readonly List<Seat> Seats = new List<Seat>();
			public bool HasSeed;
			public int Seed;
			public bool Ended;
			public Action OnEnd;
			/// <summary> Team survival: the rounds each team won, and the rounds played. </summary>
			public readonly Dictionary<TEAM, int> RoundWins = new Dictionary<TEAM, int>();
			public int Rounds;
			/// <summary> Bomb mode: who holds the bomb and its power, and each team's lives; whose bomb blew on the last board (it keeps it if no mission follows). </summary>
			public Seat Bomb, Blown;
			public byte BombPower;
			public readonly Dictionary<TEAM, int> Lives = new Dictionary<TEAM, int>();
			/// <summary> Show me the beat: the beats on the board, which the mission's best team takes; the last mission judged. </summary>
			public int Board;
			public uint Judged;
			/// <summary> The room's watchers: told all that the players are, play no part. </summary>
			public readonly List<Account> Watchers = new List<Account>();
		}

		readonly GameServerHost m_Host;
		readonly Dictionary<int, Game> m_Games = new Dictionary<int, Game>();
		SortedDictionary<uint, uint> m_LevelExp;
		/// <summary> The ladder points of each ranking match grade. </summary>
		SortedDictionary<uint, uint> m_GradePoints;

		public IngameHandlers(GameServerHost _host)
		{
			m_Host = _host;
			_host.On(ServerRole.Game, PacketType.CS_REQ_DANCESEED, DanceSeed);
			_host.On(ServerRole.Game, PacketType.CS_REQ_GAMEMODE, GameMode);
			_host.On(ServerRole.Game, PacketType.CS_REQ_STOP, Stop);
			_host.On(ServerRole.Game, PacketType.CS_REQ_PLAYDATA, PlayData);
		}

		/// <summary>
		/// Network key, kind (1 the player's record, 2 the top one, 3 the rewards), mode, music: the high score kept of the
		/// song in the mode's kind (classic or bubble), the player's own or the best of all, with its player, when, the
		/// score, (the top one: a reward, none) and its play; result 2 when there is none (or for the rewards).
		/// </summary>
		void PlayData(Connection _conn, PacketReader _pac)
		{
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (account == null) return;
			byte kind = _pac.ReadByte();
			GAMEMODE mode = (GAMEMODE)_pac.ReadUInt32();
			uint music = kind == 3 ? 0 : _pac.ReadUInt32();
			bool bubble = CustomFunction.GetModeType(mode) == GAMEMODE_TYPE.BUBBLE;
			Score score;
			var records = (kind == 1 ? new[] { account } : kind == 2 ? m_Host.Accounts.All() : new Account[0])
				.Where(a => a.Character != null && (bubble ? a.Character.BubbleScores : a.Character.ClassicScores).TryGetValue(music, out score) && score.HighScore > 0)
				.Select(a => new { Account = a, Score = (bubble ? a.Character.BubbleScores : a.Character.ClassicScores)[music] })
				.OrderByDescending(r => r.Score.HighScore).ThenBy(r => r.Score.Played).ToList();
			if (records.Count == 0)
			{
				_conn.Send(PacketType.SC_ANS_PLAYDATA, new PacketWriter().Write(kind).Write((byte)2));
				return;
			}
			var best = records[0];
			PacketWriter answer = new PacketWriter().Write(kind).Write((byte)1).Write((uint)mode).Write(music).Write(best.Account.Uid)
				.Write(best.Account.Character.NickName, 60).Write(best.Score.Played.ToString("yyyy-MM-dd HH:mm"), 60).Write(best.Score.HighScore);
			if (kind == 2)
				answer.Write(0u);
			_conn.Send(PacketType.SC_ANS_PLAYDATA, answer.Write(best.Score.Detail, 4096));
		}

		/// <summary>
		/// A room's game begins (called by the room's start): its mode, song and the players by slot, each
		/// player's account in the room; _onEnd runs when the result has gone out; the room's watchers.
		/// </summary>
		public Game Start(int _room, GAMEMODE _mode, uint _musicId, IEnumerable<Seat> _seats, Action _onEnd, IEnumerable<Account> _watchers = null)
		{
			Game game = new Game { Room = _room, Mode = _mode, MusicId = _musicId, OnEnd = _onEnd };
			game.Seats.AddRange(_seats);
			game.Watchers.AddRange(_watchers ?? new Account[0]);
			m_Games[_room] = game;
			return game;
		}

		/// <summary> The running game of the room, or null. </summary>
		public Game GameOf(int _room)
		{
			Game game;
			return m_Games.TryGetValue(_room, out game) && !game.Ended ? game : null;
		}

		/// <summary>
		/// The daily challenge's stage (RewardHandlers): the player alone against the stage's DJ, from where the player
		/// is; its end says won or lost instead of the result of a room.
		/// </summary>
		public void StartChallenge(Account _account, GAMEMODE _mode, uint _musicId)
		{
			Game game = new Game { Room = _account.RoomNum, Mode = _mode, MusicId = _musicId };
			game.Seats.Add(new Seat { Account = _account, Slot = 0 });
			game.OnEnd = () => m_Challenges.Remove(_account);
			m_Challenges[_account] = game;
		}

		readonly Dictionary<Account, Game> m_Challenges = new Dictionary<Account, Game>();

		Seat SeatOf(Account _account, out Game _game)
		{
			Game challenge;
			if (_account != null && m_Challenges.TryGetValue(_account, out challenge) && !challenge.Ended)
			{
				_game = challenge;
				return challenge.Seats[0];
			}
			_game = _account == null ? null : GameOf(_account.RoomNum);
			return _game == null ? null : _game.Seats.FirstOrDefault(s => s.Account == _account);
		}

		void SendAll(Game _game, PacketType _type, PacketWriter _body)
		{
			foreach (Account account in _game.Seats.Select(s => s.Account).Concat(_game.Watchers))
				if (account.GameConnection != null && account.RoomNum == _game.Room)
					account.GameConnection.Send(_type, new PacketWriter().Write(_body.ToArray()));
		}

		/// <summary>
		/// Network key, seed: every player asks with one. The room master's first is the game's and goes to everyone;
		/// one who asks once it is known gets it back, one who asks before waits for the master's. A watcher asks as a player does.
		/// </summary>
		void DanceSeed(Connection _conn, PacketReader _pac)
		{
			Game game;
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (SeatOf(account, out game) == null && (game == null || !game.Watchers.Contains(account))) return;
			int seed = _pac.ReadInt32();
			if (game.HasSeed)
				_conn.Send(PacketType.SC_NOTIFY_DANCESEED, new PacketWriter().Write(game.Seed));
			else if (m_Challenges.ContainsKey(account) || m_Host.Rooms.Find(game.Room).Master == account)
			{
				game.Seed = seed;
				game.HasSeed = true;
				SendAll(game, PacketType.SC_NOTIFY_DANCESEED, new PacketWriter().Write(game.Seed));
			}
		}

		/// <summary> Network key, mode, kind, then the mode's report (NetComponent_IngameScore's senders). </summary>
		void GameMode(Connection _conn, PacketReader _pac)
		{
			Game game;
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			Seat seat = SeatOf(account, out game);
			if (seat == null && (game == null || !game.Watchers.Contains(account))) return;
			GAMEMODE mode = (GAMEMODE)_pac.ReadUInt16();
			byte kind = _pac.ReadByte();
			if (mode != game.Mode)
			{
				Console.WriteLine("GameServer: a {0} report in a {1} game", mode, game.Mode);
				return;
			}
			// A watcher reports nothing (its score is its own); his ask as the game begins is answered as a player's (show me the
			// beat classic's first beats, the bomb's set-up, the title's id, the meeting's seats: each a kind 1), from no seat.
			if (seat == null)
			{
				if (kind != 1 || !new[] { GAMEMODE.SHOWMETHEBEAT_CLASSIC, GAMEMODE.BOMB_CLASSIC, GAMEMODE.BOMB_BUBBLE, GAMEMODE.TITLE_CLASSIC,
					GAMEMODE.TITLE_BUBBLE, GAMEMODE.MEETING_CLASSIC, GAMEMODE.MEETING_BUBBLE }.Contains(mode))
					return;
				seat = new Seat { Account = account };
			}
			switch (mode)
			{
				case GAMEMODE.INDIVIDUAL_CLASSIC:
				case GAMEMODE.ROTATION_INDIVIDUAL_CLASSIC:
				case GAMEMODE.RANK_INDIVIDUAL_CLASSIC:
				case GAMEMODE.RANK_CLASSIC:
				case GAMEMODE.CHALLENGE_CLASSIC:
					if (kind != 1) return;
					ReadScore(seat, _pac, true);
					break;
				case GAMEMODE.INDIVIDUAL_BUBBLE:
				case GAMEMODE.ROTATION_INDIVIDUAL_BUBBLE:
				case GAMEMODE.RANK_INDIVIDUAL_BUBBLE:
				case GAMEMODE.RANK_BUBBLE:
				case GAMEMODE.CHALLENGE_BUBBLE:
					// Kind 3 is a crazy judgement, which the individual bubble board does not show.
					if (kind != 1) return;
					ReadScore(seat, _pac, false);
					break;
				case GAMEMODE.TEAM_CLASSIC:
				case GAMEMODE.ROTATION_TEAM_CLASSIC:
				case GAMEMODE.TEAM_BUBBLE:
				case GAMEMODE.ROTATION_TEAM_BUBBLE:
					if (kind == 1)
						TeamSurvival(game, seat, _pac);
					else if (kind == 3 && CustomFunction.GetModeType(mode) == GAMEMODE_TYPE.BUBBLE)
						SendAll(game, PacketType.SC_ANS_GAMEMODE, new PacketWriter().Write((ushort)mode).Write((byte)3).Write(seat.Slot));
					break;
				case GAMEMODE.BOMB_CLASSIC:
				case GAMEMODE.BOMB_BUBBLE:
					if (kind == 1)
						BombInit(game, seat);
					else if (kind == 2)
						BombScore(game, seat, _pac);
					break;
				case GAMEMODE.ZOMBIE_CLASSIC:
				case GAMEMODE.ZOMBIE_BUBBLE:
					if (kind == 1)
						ZombieScore(game, seat, _pac);
					break;
				case GAMEMODE.TITLE_CLASSIC:
				case GAMEMODE.TITLE_BUBBLE:
					TitleMatch(game, seat, kind, _pac);
					break;
				case GAMEMODE.MEETING_CLASSIC:
				case GAMEMODE.MEETING_BUBBLE:
					MeetingMatch(game, seat, kind, _pac);
					break;
				case GAMEMODE.SHOWMETHEBEAT_CLASSIC:
					if (kind == 1)
						FirstBeat(game, seat.Account);
					else if (kind == 2)
						ShowMeTheBeat(game, seat, _pac);
					break;
				case GAMEMODE.SHOWMETHEBEAT_BUBBLE:
					// The bubble asks for no first beats: they come with the player's first report.
					if (kind == 2 && seat.Reports.Count == 0)
						FirstBeat(game, seat.Account);
					if (kind == 2)
						ShowMeTheBeat(game, seat, _pac);
					else if (kind == 3)
						SmtbCrazy(game, seat);
					break;
				default:
					Console.WriteLine("GameServer: no in-game rules for {0} (kind {1})", mode, kind);
					break;
			}
		}

		/// <summary>
		/// Mission, score, judge, [fever], combo: kept as the player's, and passed on to every player with the
		/// sender's slot.
		/// </summary>
		void ReadScore(Seat _seat, PacketReader _pac, bool _withFever)
		{
			Game game;
			SeatOf(_seat.Account, out game);
			_seat.Mission = _pac.ReadUInt32();
			_seat.Score = _pac.ReadUInt32();
			_seat.Judge = (MISSION_JUDGE)_pac.ReadByte();
			byte fever = _withFever ? _pac.ReadByte() : (byte)0;
			_seat.Combo = _pac.ReadUInt32();
			PacketWriter relay = new PacketWriter().Write((ushort)game.Mode).Write(KindJudge).Write(_seat.Slot)
				.Write(_seat.Mission).Write(_seat.Score).Write((byte)_seat.Judge);
			if (_withFever)
				relay.Write(fever);
			relay.Write(_seat.Combo);
			SendAll(game, PacketType.SC_ANS_GAMEMODE, relay);
			_seat.Notes.Add(string.Join(",", new[] { _seat.Score, (uint)_seat.Judge }.Concat(_withFever ? new uint[] { fever } : new uint[0]).Concat(new[] { _seat.Combo })));
		}

		bool InGame(Game _game, Seat _seat)
		{
			return _seat.Account.GameConnection != null && _seat.Account.RoomNum == _game.Room && !_seat.Stopped;
		}

		/// <summary>
		/// Team survival: mission, score, judge, combo. When every player still in the game has reported the
		/// mission, those judged below NORMAL are out of the round; a team with no one left in loses the round
		/// (the other team, if it has anyone in, wins it) and everyone comes back for the next. Each judged
		/// mission goes to all: round end or not, the teams' values (classic: rounds won by A, B, C and rounds
		/// played; bubble: rounds won by A, B, C, then the score of A, B, C), and every player's report. The classic's
		/// score is the mission's own (added up here), the bubble's the total.
		/// </summary>
		void TeamSurvival(Game _game, Seat _seat, PacketReader _pac)
		{
			_seat.Mission = _pac.ReadUInt32();
			uint score = _pac.ReadUInt32();
			_seat.Score = CustomFunction.GetModeType(_game.Mode) == GAMEMODE_TYPE.CLASSIC ? _seat.Score + score : score;
			_seat.Judge = (MISSION_JUDGE)_pac.ReadByte();
			_seat.Combo = _pac.ReadUInt32();
			_seat.Reported = true;
			List<Seat> playing = _game.Seats.Where(s => InGame(_game, s)).ToList();
			if (playing.Any(s => !s.Reported)) return;

			foreach (Seat s in playing)
				if (!s.Out && s.Judge < MISSION_JUDGE.NORMAL)
					s.Out = true;
			TEAM[] teams = playing.Select(s => s.Team).Distinct().ToArray();
			TEAM[] standing = teams.Where(t => playing.Any(s => s.Team == t && !s.Out)).ToArray();
			bool roundEnd = teams.Length > 0 && standing.Length < teams.Length;
			if (roundEnd)
			{
				_game.Rounds++;
				if (standing.Length == 1)
					_game.RoundWins[standing[0]] = Wins(_game, standing[0]) + 1;
			}

			PacketWriter board = new PacketWriter().Write((ushort)_game.Mode).Write(KindJudge).Write((byte)(roundEnd ? 2 : 1))
				.Write((uint)Wins(_game, TEAM.TEAM_A)).Write((uint)Wins(_game, TEAM.TEAM_B)).Write((uint)Wins(_game, TEAM.TEAM_C));
			if (CustomFunction.GetModeType(_game.Mode) == GAMEMODE_TYPE.BUBBLE)
				board.Write(TeamScore(_game, TEAM.TEAM_A)).Write(TeamScore(_game, TEAM.TEAM_B)).Write(TeamScore(_game, TEAM.TEAM_C));
			else
				board.Write((uint)_game.Rounds);
			board.Write((byte)playing.Count);
			foreach (Seat s in playing)
				board.Write(s.Slot).Write(s.Mission).Write(s.Score).Write((byte)s.Judge).Write(s.Combo)
					.Write((byte)(s.Out ? 2 : 1)).Write(true);
			SendAll(_game, PacketType.SC_ANS_GAMEMODE, board);

			foreach (Seat s in playing)
			{
				s.Reported = false;
				if (roundEnd)
					s.Out = false;
			}
		}

		/// <summary> Show me the beat: the beats a mission puts on the board, ten a player of the game. </summary>
		static int MissionBeat(Game _game)
		{
			return 10 * _game.Seats.Count;
		}

		/// <summary>
		/// Show me the beat, as the intro ends (the bubble: at a player's first report, and then to the watchers, who report
		/// nothing): the board's first beats (put on once), to the asker.
		/// </summary>
		void FirstBeat(Game _game, Account _to)
		{
			if (_game.Board == 0)
			{
				_game.Board = MissionBeat(_game);
				if (_game.Mode == GAMEMODE.SHOWMETHEBEAT_BUBBLE)
					_game.Watchers.Where(w => w.GameConnection != null && w.RoomNum == _game.Room).ToList().ForEach(w => FirstBeat(_game, w));
			}
			_to.GameConnection.Send(PacketType.SC_ANS_GAMEMODE, new PacketWriter().Write((ushort)_game.Mode).Write(KindJudge)
				.Write((uint)_game.Board).Write((uint)_game.Board));
		}

		/// <summary>
		/// Show me the beat: mission, the mission's score, judge, combo, kept by mission. A mission is judged, in turn,
		/// once every player still in the game has reported it: the team that scored most in it takes the board's
		/// beats (kept as its wins, which rank the teams at the end) and the board starts again; on a draw the beats
		/// stay and a mission's more are put on. To all: the board, the beats added on a draw, the winner (0 none),
		/// the teams' scores and beats (A, B, C), and the report of each player who made one.
		/// </summary>
		void ShowMeTheBeat(Game _game, Seat _seat, PacketReader _pac)
		{
			uint mission = _pac.ReadUInt32();
			Report report = new Report { Score = _pac.ReadUInt32(), Judge = (MISSION_JUDGE)_pac.ReadByte(), Combo = _pac.ReadUInt32() };
			if (_seat.Reports.ContainsKey(mission) || !SmtbBubbleGain(_game, _seat, mission, report)) return;
			_seat.Reports.Add(mission, report);
			_seat.Score += report.Score;
			for (uint m; (m = _game.Seats.SelectMany(s => s.Reports.Keys).Where(k => k > _game.Judged).DefaultIfEmpty().Min()) > 0; _game.Judged = m)
			{
				List<Seat> reported = _game.Seats.Where(s => s.Reports.ContainsKey(m)).ToList();
				if (reported.Count == 0 || _game.Seats.Any(s => InGame(_game, s) && !s.Reports.ContainsKey(m))) return;
				var gains = reported.GroupBy(s => s.Team).Select(g => new { Team = g.Key, Score = g.Sum(s => (long)s.Reports[m].Score) })
					.OrderByDescending(g => g.Score).ToList();
				bool won = gains[0].Score > 0 && (gains.Count == 1 || gains[1].Score < gains[0].Score);
				int drawBeat = won ? 0 : MissionBeat(_game);
				if (won)
				{
					_game.RoundWins[gains[0].Team] = Wins(_game, gains[0].Team) + _game.Board;
					_game.Board = 0;
				}
				_game.Board += MissionBeat(_game);
				PacketWriter board = new PacketWriter().Write((ushort)_game.Mode).Write((byte)1).Write((uint)_game.Board).Write((uint)drawBeat)
					.Write((byte)(won ? gains[0].Team : TEAM.NONE))
					.Write(TeamScore(_game, TEAM.TEAM_A)).Write(TeamScore(_game, TEAM.TEAM_B)).Write(TeamScore(_game, TEAM.TEAM_C))
					.Write((uint)Wins(_game, TEAM.TEAM_A)).Write((uint)Wins(_game, TEAM.TEAM_B)).Write((uint)Wins(_game, TEAM.TEAM_C));
				SmtbBubbleCrazies(_game, board);
				board.Write((byte)reported.Count);
				foreach (Seat s in reported)
					board.Write(s.Slot).Write(m).Write(s.Score).Write((byte)s.Reports[m].Judge).Write(s.Reports[m].Combo).Write(true);
				SendAll(_game, PacketType.SC_ANS_GAMEMODE, board);
			}
		}

		static int Wins(Game _game, TEAM _team)
		{
			int wins;
			return _game.RoundWins.TryGetValue(_team, out wins) ? wins : 0;
		}

		static uint TeamScore(Game _game, TEAM _team)
		{
			return (uint)_game.Seats.Where(s => s.Team == _team).Sum(s => (long)s.Score);
		}

		/// <summary> Network key: the player's song is over. Everyone hears of it; the last one ends the game. </summary>
		void Stop(Connection _conn, PacketReader _pac)
		{
			Game game;
			Seat seat = SeatOf(GameHandlers.KeyedAccount(_conn, _pac), out game);
			if (seat == null || seat.Stopped) return;
			seat.Stopped = true;
			SendAll(game, PacketType.SC_NOTIFY_STOP, new PacketWriter().Write(seat.Account.Uid));
			if (game.Seats.All(s => s.Stopped || s.Account.GameConnection == null || s.Account.RoomNum != game.Room))
				End(game);
		}

		/// <summary>
		/// Ranks by score, equal scores sharing a rank (in a team mode by team: the team with more rounds won (bomb: the winner),
		/// then more score, first); gives each player experience (a tenth of the score) and beat (a hundredth,
		/// and 100 more for each place above the last), each raised by its percent of the worn brooch (lighting its
		/// badge); raises levels from the level table, keeps personal
		/// bests (the ranking matches: ladder points, which raise the grade), then sends the result, the level ups and the quit.
		/// </summary>
		void End(Game _game)
		{
			_game.Ended = true;
			if (_game.Mode == GAMEMODE.CHALLENGE_CLASSIC || _game.Mode == GAMEMODE.CHALLENGE_BUBBLE)
			{
				// The DJ dances as well as the best on record of the song (of any player, in that mode): a higher score wins
				// the stage (1), another loses it (3).
				Seat player = _game.Seats[0];
				bool bubble = _game.Mode == GAMEMODE.CHALLENGE_BUBBLE;
				uint dj = m_Host.Accounts.All().Where(a => a.Character != null).Select(a => (bubble ? a.Character.BubbleScores : a.Character.ClassicScores))
					.Select(d => { Score best; return d.TryGetValue(_game.MusicId, out best) ? best.HighScore : 0; }).DefaultIfEmpty(0u).Max();
				bool won = player.Score > dj;
				KeepBest(player.Account.Character, _game, player);
				m_Host.Rewards.ChallengeEnded(player.Account.Character, won);
				m_Host.Rewards.SongPlayed(player.Account.Character);
				SendAll(_game, PacketType.SC_NOTIFY_GAMERESULT, new PacketWriter().Write((ushort)_game.Mode).Write((byte)(won ? 1 : 3)));
				// Then the quit, on which the game shows the stage's result.
				SendAll(_game, PacketType.SC_NOTIFY_QUIT, new PacketWriter());
				_game.OnEnd();
				return;
			}
			// The meeting modes rank each player alone, as their result window shows them.
			bool teams = CustomFunction.GetModeTeam(_game.Mode) != GAMEMODE_TEAM.INDIVIDUAL && _game.Mode != GAMEMODE.MEETING_CLASSIC && _game.Mode != GAMEMODE.MEETING_BUBBLE;
			// The game's rule (BombManager.GetWinner): more lives win; with equal lives the team without the bomb (a bomb
			// that blew on the last board is still its holder's, no mission having followed); a bomb game ranks its winner first.
			Seat bomb = _game.Blown ?? _game.Bomb;
			TEAM winner = Life(_game, TEAM.TEAM_A) != Life(_game, TEAM.TEAM_B) ? (Life(_game, TEAM.TEAM_A) > Life(_game, TEAM.TEAM_B) ? TEAM.TEAM_A : TEAM.TEAM_B)
				: bomb != null && bomb.Team == TEAM.TEAM_A ? TEAM.TEAM_B : TEAM.TEAM_A;
			Func<Seat, long> standing = s => teams ? (long)(IsBomb(_game.Mode) ? (s.Team == winner ? 1 : 0) : Wins(_game, s.Team)) << 40 | TeamScore(_game, s.Team) : s.Score;
			// A player who left (his connection or room gone, as Stop skips him) is neither ranked nor paid.
			List<Seat> seats = _game.Seats.Where(s => s.Account.Character != null && s.Account.GameConnection != null && s.Account.RoomNum == _game.Room)
				.OrderByDescending(standing).ThenByDescending(s => s.Score).ThenBy(s => s.Slot).ToList();
			// The song's record: the best kept of it in the mode's kind (the top record shown before a game), or of this game.
			uint top = m_Host.Accounts.All().Where(a => a.Character != null).Select(a => a.Character)
				.Select(c => { Score best; return (CustomFunction.GetModeType(_game.Mode) == GAMEMODE_TYPE.BUBBLE ? c.BubbleScores : c.ClassicScores).TryGetValue(_game.MusicId, out best) ? best.HighScore : 0; })
				.Concat(seats.Select(s => s.Score)).DefaultIfEmpty(0u).Max();
			PacketWriter result = new PacketWriter().Write((ushort)_game.Mode);
			if (IsBomb(_game.Mode))
			{
				result.Write((byte)winner);
				// Each player's record of wins, draws and losses, which the next bomb game shows for the teams.
				foreach (Seat s in seats)
					if (winner == TEAM.NONE) s.Account.Character.BombDraws++;
					else if (s.Team == winner) s.Account.Character.BombWins++;
					else s.Account.Character.BombLosses++;
			}
			result.Write((byte)seats.Count);
			List<Seat> levelUps = new List<Seat>();
			int rank = 0;
			long previous = long.MaxValue;
			int ranks = seats.Select(standing).Distinct().Count();
			foreach (Seat seat in seats)
			{
				if (standing(seat) < previous)
				{
					rank++;
					previous = standing(seat);
				}
				Character ch = seat.Account.Character;
				uint[] brooch = m_Host.Shop.WornBrooch(ch);
				uint exp = seat.Score / 10;
				uint beat = seat.Score / 100 + (uint)(ranks - rank) * 100;
				exp += exp * brooch[(int)STATE_TYPE.EXP - 1] / 100;
				beat += beat * brooch[(int)STATE_TYPE.BEAT - 1] / 100;
				ch.Exp += exp;
				ch.GameMoney += beat;
				uint flags = 0;
				if (brooch[(int)STATE_TYPE.EXP - 1] > 0)
					flags |= 1u << ExpBonusFlag;
				if (brooch[(int)STATE_TYPE.BEAT - 1] > 0)
					flags |= 1u << BeatBonusFlag;
				if (RaiseLevel(ch))
				{
					flags |= 1u << LevelUpFlag;
					levelUps.Add(seat);
				}
				if (seat.Score > 0 && seat.Score == top)
					flags |= 1u << TopScoreFlag;
				if (KeepBest(ch, _game, seat))
					flags |= 1u << PersonalBestFlag;
				// The ranking matches: ladder points, 10 for each place above the last. A one-on-one match's result is
				// the player's win (1), draw (2) or loss (3), grade, points, the points won, experience and beat.
				bool room = _game.Mode == GAMEMODE.RANK_INDIVIDUAL_CLASSIC || _game.Mode == GAMEMODE.RANK_INDIVIDUAL_BUBBLE;
				bool versus = _game.Mode == GAMEMODE.RANK_CLASSIC || _game.Mode == GAMEMODE.RANK_BUBBLE;
				uint points = room || versus ? (uint)(ranks - rank) * 10 : 0;
				ch.LadderPoint += points;
				if (room || versus)
					ch.RankingPlays.Add(DateTime.Today);
				RaiseGrade(ch);
				if (versus)
				{
					result.Write(seat.Account.Uid).Write((byte)(ranks == 1 ? 2 : rank == 1 ? 1 : 3)).Write(ch.LadderGrade)
						.Write(ch.LadderPoint).Write(points).Write(exp).Write(beat);
					continue;
				}
				result.Write(seat.Slot).Write((byte)rank).Write(seat.Score).Write(exp).Write(beat).Write(0u)
					.Write(NoItem).Write(0u).Write((byte)0).Write(flags);
				if (room)
					result.Write(ch.LadderPoint).Write(points);
			}
			foreach (Seat seat in seats)
				m_Host.Rewards.SongPlayed(seat.Account.Character);
			SendAll(_game, PacketType.SC_NOTIFY_GAMERESULT, result);
			foreach (Seat seat in levelUps)
				SendAll(_game, PacketType.SC_NOTIFY_LEVELUP, new PacketWriter().Write(seat.Account.Uid)
					.Write(seat.Account.Character.NickName, 60).Write(seat.Account.Character.Level));
			SendAll(_game, PacketType.SC_NOTIFY_QUIT, new PacketWriter());
			if (_game.OnEnd != null)
				_game.OnEnd();
		}

		bool KeepBest(Character _ch, Game _game, Seat _seat)
		{
			uint _score = _seat.Score;
			Dictionary<uint, Score> scores = CustomFunction.GetModeType(_game.Mode) == GAMEMODE_TYPE.BUBBLE ? _ch.BubbleScores : _ch.ClassicScores;
			Score best;
			if (!scores.TryGetValue(_game.MusicId, out best))
			{
				best = new Score();
				scores.Add(_game.MusicId, best);
			}
			if (_score <= best.HighScore) return false;
			best.HighScore = _score;
			best.Played = DateTime.Now;
			// The outfit worn, then the notes.
			best.Detail = string.Join("/", new[] { m_Host.Shop.Outfit(_ch) }.Concat(_seat.Notes));
			return true;
		}

		/// <summary> Raises the level while the experience reaches the next level's (leveltable); true when it rose. </summary>
		bool RaiseLevel(Character _ch)
		{
			if (m_LevelExp == null)
				m_LevelExp = ReadLevelTable();
			bool raised = false;
			uint next;
			while (m_LevelExp.TryGetValue(_ch.Level + 1, out next) && _ch.Exp >= next)
			{
				_ch.Level++;
				raised = true;
			}
			return raised;
		}

		/// <summary> Raises the ranking match's grade while the ladder points reach the next grade's (laddergradetable); true when it rose. </summary>
		public bool RaiseGrade(Character _ch)
		{
			if (m_GradePoints == null)
				m_GradePoints = ReadLevelTable(Path.Combine(m_Host.DataDir, "laddergradetable.txt"));
			bool raised = false;
			uint next;
			while (m_GradePoints.TryGetValue(_ch.LadderGrade + 1, out next) && _ch.LadderPoint >= next)
			{
				_ch.LadderGrade++;
				raised = true;
			}
			return raised;
		}

		SortedDictionary<uint, uint> ReadLevelTable(string _path = null)
		{
			SortedDictionary<uint, uint> levels = new SortedDictionary<uint, uint>();
			string path = _path ?? Path.Combine(m_Host.DataDir, "Bundles", "binarytable", "leveltable.txt");
			foreach (string line in File.ReadAllLines(path))
			{
				string[] cells = line.Split('\t');
				uint level, exp;
				if (cells.Length >= 2 && uint.TryParse(cells[0], out level) && uint.TryParse(cells[1], out exp))
					levels[level] = exp;
			}
			return levels;
		}

		// Bomb mode: each team starts with BombLives lives and team A's first player holds a bomb of power 1.
		const int BombLives = 3;
		const byte BombMaxPower = 3;
		const byte BombPassed = 1, BombBlown = 2;

		static bool IsBomb(GAMEMODE _mode)
		{
			return _mode == GAMEMODE.BOMB_CLASSIC || _mode == GAMEMODE.BOMB_BUBBLE;
		}

		static int Life(Game _game, TEAM _team)
		{
			int life;
			return _game.Lives.TryGetValue(_team, out life) ? life : 0;
		}

		/// <summary>
		/// Bomb mode, the player's ask for the start: the bomb's team, then each team's lives, its players' keys
		/// (0 for an empty place) and its record of wins, draws and losses (its players' own, added up). The first ask sets the
		/// game up.
		/// </summary>
		void BombInit(Game _game, Seat _seat)
		{
			if (_game.Bomb == null)
			{
				_game.Lives[TEAM.TEAM_A] = _game.Lives[TEAM.TEAM_B] = BombLives;
				_game.Bomb = _game.Seats.Where(s => s.Team == TEAM.TEAM_A).OrderBy(s => s.Slot).FirstOrDefault() ?? _game.Seats[0];
				_game.BombPower = 1;
			}
			PacketWriter init = new PacketWriter().Write((ushort)_game.Mode).Write(KindJudge).Write((byte)_game.Bomb.Team).Write((byte)2);
			foreach (TEAM team in new[] { TEAM.TEAM_A, TEAM.TEAM_B })
			{
				List<Seat> players = _game.Seats.Where(s => s.Team == team && s.Account.Character != null).OrderBy(s => s.Slot).ToList();
				uint[] uids = players.Select(s => s.Account.Uid).Concat(new uint[3]).Take(3).ToArray();
				init.Write((byte)team).Write((uint)Life(_game, team)).Write(uids[0]).Write(uids[1]).Write(uids[2])
					.Write((uint)players.Sum(s => s.Account.Character.BombWins)).Write((uint)players.Sum(s => s.Account.Character.BombDraws))
					.Write((uint)players.Sum(s => s.Account.Character.BombLosses));
			}
			_seat.Account.GameConnection.Send(PacketType.SC_ANS_GAMEMODE, init);
		}

		/// <summary>
		/// Bomb mode: mission, score (classic: the mission's own, added up here; bubble: the total), judge, combo.
		/// A report of mission 0 (the bubble's progress) only keeps the score. When every player still in the game
		/// has reported the mission, the holder's judge decides: NORMAL or better throws the bomb to the other
		/// team (its players in turn, by the mission), one power stronger (at most BombMaxPower); below it the bomb blows up, the
		/// holder's team loses a life and a new bomb of power 1 goes to the other team. All get the board: the
		/// outcome, the holder before (0 after a throw), its team and power, the new holder, its team and power,
		/// the lives of A and B, and every player's report.
		/// </summary>
		void BombScore(Game _game, Seat _seat, PacketReader _pac)
		{
			uint mission = _pac.ReadUInt32();
			uint score = _pac.ReadUInt32();
			MISSION_JUDGE judge = (MISSION_JUDGE)_pac.ReadByte();
			_seat.Combo = _pac.ReadUInt32();
			_seat.Score = CustomFunction.GetModeType(_game.Mode) == GAMEMODE_TYPE.CLASSIC ? _seat.Score + score : score;
			if (mission == 0 || _game.Bomb == null) return;
			_seat.Mission = mission;
			_seat.Judge = judge;
			_seat.Reported = true;
			List<Seat> playing = _game.Seats.Where(s => InGame(_game, s)).ToList();
			if (playing.Any(s => !s.Reported)) return;

			Seat holder = _game.Bomb;
			byte power = _game.BombPower;
			bool blown = holder.Judge < MISSION_JUDGE.NORMAL || !playing.Contains(holder);
			TEAM other = holder.Team == TEAM.TEAM_A ? TEAM.TEAM_B : TEAM.TEAM_A;
			List<Seat> receivers = playing.Where(s => s.Team == other).OrderBy(s => s.Slot).ToList();
			if (receivers.Count == 0)
				receivers = playing.OrderBy(s => s.Slot).ToList();
			Seat next = receivers[(int)(mission % receivers.Count)];
			if (blown)
			{
				_game.Lives[holder.Team] = Math.Max(0, Life(_game, holder.Team) - 1);
				_game.BombPower = 1;
			}
			else
				_game.BombPower = (byte)Math.Min(BombMaxPower, power + 1);
			_game.Bomb = next;
			_game.Blown = blown ? holder : null;

			PacketWriter board = new PacketWriter().Write((ushort)_game.Mode).Write((byte)1).Write(blown ? BombBlown : BombPassed)
				.Write(blown ? holder.Account.Uid : 0u).Write((byte)holder.Team).Write(power)
				.Write(next.Account.Uid).Write((byte)next.Team).Write(_game.BombPower)
				.Write((uint)Life(_game, TEAM.TEAM_A)).Write((uint)Life(_game, TEAM.TEAM_B)).Write((byte)playing.Count);
			foreach (Seat s in playing)
				board.Write(s.Slot).Write(s.Mission).Write(s.Score).Write((byte)s.Judge).Write(s.Combo).Write(true);
			SendAll(_game, PacketType.SC_ANS_GAMEMODE, board);
			foreach (Seat s in playing)
				s.Reported = false;
		}

		/// <summary>
		/// Zombie mode: mission, score, judge, [fever (classic)], combo. A human judged below NORMAL on a mission
		/// is caught and turns zombie for the rest of the song; a zombie's score is no longer kept, so the board (told the
		/// kept score, as its rows rank by the human one) and the result show the score made as a human.
		/// Each report goes to all with the sender's slot and state (1 human,
		/// 2 zombie); when every player still in the game has reported the mission, the zombie host (slot 99 on
		/// the players' side) dances it with the best judge among the zombies, NORMAL while there are none.
		/// A report of mission 0 (the bubble's progress) judges nothing.
		/// </summary>
		void ZombieScore(Game _game, Seat _seat, PacketReader _pac)
		{
			bool classic = CustomFunction.GetModeType(_game.Mode) == GAMEMODE_TYPE.CLASSIC;
			uint mission = _pac.ReadUInt32();
			uint score = _pac.ReadUInt32();
			MISSION_JUDGE judge = (MISSION_JUDGE)_pac.ReadByte();
			byte fever = classic ? _pac.ReadByte() : (byte)0;
			_seat.Combo = _pac.ReadUInt32();
			if (!_seat.Zombie)
				_seat.Score = score;
			if (mission > 0)
			{
				_seat.Mission = mission;
				_seat.Judge = judge;
				_seat.Reported = true;
				if (judge < MISSION_JUDGE.NORMAL)
					_seat.Zombie = true;
			}
			PacketWriter relay = new PacketWriter().Write((ushort)_game.Mode).Write(KindJudge).Write(_seat.Slot)
				.Write(mission).Write(_seat.Score).Write((byte)judge);
			if (classic)
				relay.Write(fever);
			relay.Write(_seat.Combo).Write((byte)(_seat.Zombie ? 2 : 1));
			SendAll(_game, PacketType.SC_ANS_GAMEMODE, relay);

			List<Seat> playing = _game.Seats.Where(s => InGame(_game, s)).ToList();
			if (mission == 0 || playing.Any(s => !s.Reported)) return;
			MISSION_JUDGE horde = playing.Where(s => s.Zombie).Select(s => s.Judge).DefaultIfEmpty(MISSION_JUDGE.NORMAL).Max();
			SendAll(_game, PacketType.SC_ANS_GAMEMODE, new PacketWriter().Write((ushort)_game.Mode).Write((byte)1).Write(mission).Write((byte)horde));
			foreach (Seat s in playing)
				s.Reported = false;
		}
	}
}
