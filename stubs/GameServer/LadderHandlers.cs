// Stand-in for the game's servers: the ranking match's ladder requests (CS_REQ_LADDER of NetComponent_Ladder and
// NetComponent_ReqRanking): the hours the ranking match is open, the asker's group ranking (the characters of the
// asker's ladder group, up to a hundred of its grade, by ladder points), and the one-on-one match: the players who ask
// for one are paired by mode a moment later, told of each other and of a song, the first of them to make the room and
// invite the other.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace GameServer
{
	public class LadderHandlers
	{
		const byte KindMatch = 1, KindUsers = 2, KindInvite = 3, KindCancel = 5;
		const byte KindGroupRanking = 6;
		const byte Ok = 1;
		/// <summary> How long after a player asks the waiting players are paired. </summary>
		const int MatchDelayMs = 3000;
		const byte KindOpenHours = 8;
		/// <summary> The hours of the day the ranking match is open: all day. </summary>
		const uint OpenFrom = 0, OpenTo = 24;
		/// <summary> The most characters a ladder group holds (the group ranking's count is a byte); a grade's characters fill
		/// its groups in the order they came. </summary>
		const int GroupSize = 100;

		readonly GameServerHost m_Host;
		/// <summary> The players waiting for a match, with the mode each asked for, in the order they asked. </summary>
		readonly List<KeyValuePair<Account, GAMEMODE>> m_Waiting = new List<KeyValuePair<Account, GAMEMODE>>();
		readonly List<Timer> m_Timers = new List<Timer>();
		readonly System.Random m_Random = new System.Random();

		public LadderHandlers(GameServerHost _host)
		{
			m_Host = _host;
			_host.On(ServerRole.Game, PacketType.CS_REQ_LADDER, Ladder);
		}

		/// <summary> Network key, kind, then the kind's values. </summary>
		void Ladder(Connection _conn, PacketReader _pac)
		{
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (account == null || account.Character == null) return;
			byte kind = _pac.ReadByte();
			PacketWriter answer = new PacketWriter().Write(kind);
			if (kind == KindOpenHours)
				answer.Write(OpenFrom).Write(OpenTo);
			else if (kind == KindMatch)
			{
				GAMEMODE mode = (GAMEMODE)_pac.ReadUInt32();
				m_Waiting.RemoveAll(w => w.Key == account);
				m_Waiting.Add(new KeyValuePair<Account, GAMEMODE>(account, mode));
				m_Timers.Add(new Timer(Match, mode, MatchDelayMs, Timeout.Infinite));
				answer.Write(Ok);
			}
			else if (kind == KindInvite)
			{
				uint master = _pac.ReadUInt32(), invited = _pac.ReadUInt32(), server = _pac.ReadUInt32(), room = _pac.ReadUInt32();
				string password = _pac.ReadString(20);
				Account other = m_Host.Accounts.Find(invited);
				if (other == null || other.GameConnection == null) return;
				other.GameConnection.Send(PacketType.SC_ANS_LADDER, new PacketWriter().Write(KindInvite)
					.Write(master).Write(invited).Write(server).Write(room).Write(password, 20));
				return;
			}
			else if (kind == KindCancel)
			{
				m_Waiting.RemoveAll(w => w.Key == account);
				answer.Write(Ok);
			}
			else if (kind == KindGroupRanking)
			{
				uint grade = account.Character.LadderGrade;
				Account[] graded = m_Host.Accounts.All().Where(a => a.Character != null && a.Character.LadderGrade == grade)
					.OrderBy(a => a.Uid).ToArray();
				int index = System.Array.IndexOf(graded, account) / GroupSize;
				Account[] group = graded.Skip(index * GroupSize).Take(GroupSize)
					.OrderByDescending(a => a.Character.LadderPoint).ThenBy(a => a.Uid).ToArray();
				answer.Write(grade).Write((uint)index + 1).Write((byte)group.Length);
				foreach (Account a in group)
					answer.Write(a.Uid).Write(a.Character.Gender).Write(a.Character.NickName, 60).Write(a.Character.LadderPoint);
			}
			else
			{
				System.Console.WriteLine("GameServer: no ladder rules for kind {0}", kind);
				return;
			}
			_conn.Send(PacketType.SC_ANS_LADDER, answer);
		}

		/// <summary>
		/// Pairs the players waiting for the mode, in the order they asked: each pair hears of a song of the mode's
		/// list and of both players (the first asker the room's master).
		/// </summary>
		void Match(object _mode)
		{
			lock (m_Host.Sync)
			{
				GAMEMODE mode = (GAMEMODE)_mode;
				m_Waiting.RemoveAll(w => w.Key.GameConnection == null);
				List<Account> waiting = m_Waiting.Where(w => w.Value == mode).Select(w => w.Key).ToList();
				for (int i = 0; i + 1 < waiting.Count; i += 2)
				{
					Account[] pair = { waiting[i], waiting[i + 1] };
					m_Waiting.RemoveAll(w => pair.Contains(w.Key));
					uint[] songs = Songs(mode);
					PacketWriter users = new PacketWriter().Write(KindUsers).Write(pair[0].Uid).Write((uint)mode)
						.Write(songs[m_Random.Next(songs.Length)]).Write((byte)pair.Length);
					foreach (Account a in pair)
						users.Write(a.Uid).Write(a.Character.LadderGrade).Write(a.Character.LadderPoint).Write(a.Character.Gender)
							.Write(a.Character.NickName, 60);
					foreach (Account a in pair)
						a.GameConnection.Send(PacketType.SC_ANS_LADDER, new PacketWriter().Write(users.ToArray()));
				}
			}
		}

		/// <summary> The songs of the mode's song list (musiclisttable_classic or _bubble), ID 0 (a random song) left out. </summary>
		uint[] Songs(GAMEMODE _mode)
		{
			string type = CustomFunction.GetModeType(_mode) == GAMEMODE_TYPE.BUBBLE ? "bubble" : "classic";
			string path = Path.Combine(m_Host.DataDir, "Bundles", "binarytable", "musiclisttable_" + type + ".txt");
			uint id;
			return File.ReadAllLines(path).Select(l => l.Split('\t')[0]).Where(c => uint.TryParse(c, out id) && id > 0)
				.Select(uint.Parse).ToArray();
		}
	}
}
