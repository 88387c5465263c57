// Stand-in for the game's servers: the title match's rules once its room has started (NetComponent_IngameTitleMode and
// the title modes of NetComponent_IngameScore): the song's title drawn from the title table, each score passed on
// with the beads the player holds (one for every three Wows: a WOW, or a bubble mission's ALL_WOW or ALL_CRAZY, as the
// game's own gauge counts them), the votes spent from those beads, and once every player has asked for it the winner
// (most votes, then score), whose title it becomes; and the meeting modes' rules: the seats of the men and the women,
// the scores passed on with the partner's, and the partner votes.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GameServer
{
	public partial class IngameHandlers
	{
		const int WowsABead = 3;

		class TitleState
		{
			public uint TitleId;
			public readonly Dictionary<Seat, int> Wows = new Dictionary<Seat, int>();
			public readonly Dictionary<Seat, int> Spent = new Dictionary<Seat, int>();
			public readonly Dictionary<uint, int> Votes = new Dictionary<uint, int>();
			public readonly HashSet<Seat> Asked = new HashSet<Seat>();
			public uint Winner;
		}

		readonly Dictionary<Game, TitleState> m_Titles = new Dictionary<Game, TitleState>();

		static int Count(Dictionary<Seat, int> _counts, Seat _seat)
		{
			int n;
			return _counts.TryGetValue(_seat, out n) ? n : 0;
		}

		int Beads(TitleState _title, Seat _seat)
		{
			return Count(_title.Wows, _seat) / WowsABead - Count(_title.Spent, _seat);
		}

		/// <summary>
		/// Kind 1: the song's title (answer 1, its id). Kind 2: mission, score, judge, [fever], combo: passed on to all
		/// (kind 2) with the sender's slot and beads. Kind 3: the voted player's uid: a bead of the voter's spent on
		/// it, everyone told (kind 3, voter, voted). Kind 4: the winner asked for; when all have asked, the winner
		/// (kind 4, its uid) to all.
		/// </summary>
		void TitleMatch(Game _game, Seat _seat, byte _kind, PacketReader _pac)
		{
			TitleState title;
			if (!m_Titles.TryGetValue(_game, out title))
				m_Titles[_game] = title = new TitleState { TitleId = DrawTitle() };
			PacketWriter head = new PacketWriter().Write((ushort)_game.Mode).Write(_kind);
			switch (_kind)
			{
				case 1:
					_seat.Account.GameConnection.Send(PacketType.SC_ANS_GAMEMODE, head.Write(title.TitleId));
					break;
				case 2:
					bool fever = _game.Mode == GAMEMODE.TITLE_CLASSIC;
					_seat.Mission = _pac.ReadUInt32();
					_seat.Score = _pac.ReadUInt32();
					_seat.Judge = (MISSION_JUDGE)_pac.ReadByte();
					byte feverCount = fever ? _pac.ReadByte() : (byte)0;
					_seat.Combo = _pac.ReadUInt32();
					if (_seat.Judge == MISSION_JUDGE.WOW || _seat.Judge == MISSION_JUDGE.ALL_WOW || _seat.Judge == MISSION_JUDGE.ALL_CRAZY)
						title.Wows[_seat] = Count(title.Wows, _seat) + 1;
					head.Write(_seat.Slot).Write(_seat.Mission).Write(_seat.Score).Write((byte)_seat.Judge);
					if (fever)
						head.Write(feverCount);
					SendAll(_game, PacketType.SC_ANS_GAMEMODE, head.Write(_seat.Combo).Write((uint)Beads(title, _seat)));
					break;
				case 3:
					uint voted = _pac.ReadUInt32();
					if (Beads(title, _seat) <= 0 || !_game.Seats.Any(s => s.Account.Uid == voted) || title.Winner != 0) return;
					title.Spent[_seat] = Count(title.Spent, _seat) + 1;
					title.Votes[voted] = (title.Votes.TryGetValue(voted, out int n) ? n : 0) + 1;
					SendAll(_game, PacketType.SC_ANS_GAMEMODE, head.Write(_seat.Account.Uid).Write(voted));
					break;
				case 4:
					title.Asked.Add(_seat);
					if (title.Winner != 0 || _game.Seats.Any(s => InGame(_game, s) && !title.Asked.Contains(s))) return;
					Seat winner = _game.Seats.Where(s => s.Account.Character != null)
						.OrderByDescending(s => title.Votes.TryGetValue(s.Account.Uid, out int v) ? v : 0)
						.ThenByDescending(s => s.Score).ThenBy(s => s.Slot).First();
					title.Winner = winner.Account.Uid;
					winner.Account.Character.TitleName = title.TitleId;
					SendAll(_game, PacketType.SC_ANS_GAMEMODE, head.Write(title.Winner));
					break;
			}
		}

		/// <summary> A title of the title table (titletable), drawn at random. </summary>
		uint DrawTitle()
		{
			string path = Path.Combine(m_Host.DataDir, "Bundles", "binarytable", "titletable.txt");
			List<uint> ids = new List<uint>();
			foreach (string line in File.ReadAllLines(path))
			{
				uint id;
				if (uint.TryParse(line.Split('\t')[0], out id))
					ids.Add(id);
			}
			return ids[new System.Random().Next(ids.Count)];
		}

		/// <summary>
		/// The meeting modes (NetComponent_IngameScore's meeting senders). Kind 1: the seats, to the asker (kind 2):
		/// the men's uids, then the women's (three each by slot, 0 for an empty one). Kind 2: mission, the mission's
		/// score (added up; a bubble's report of mission 0 is its progress, not added), judge, combo, the partner
		/// danced with (0 none): to all (kind 1) the slot, mission, the partner's score, the player's, judge, combo
		/// and partner. Kind 3: the partner voted for, to all (kind 3) with the voter's slot.
		/// </summary>
		void MeetingMatch(Game _game, Seat _seat, byte _kind, PacketReader _pac)
		{
			PacketWriter head = new PacketWriter().Write((ushort)_game.Mode);
			switch (_kind)
			{
				case 1:
					head.Write((byte)2);
					foreach (GENDER gender in new[] { GENDER.MALE, GENDER.FEMALE })
						foreach (uint uid in _game.Seats.Where(s => s.Account.Character.Gender == (byte)gender).OrderBy(s => s.Slot)
							.Select(s => s.Account.Uid).Concat(new uint[3]).Take(3))
							head.Write(uid);
					_seat.Account.GameConnection.Send(PacketType.SC_ANS_GAMEMODE, head);
					break;
				case 2:
					uint mission = _pac.ReadUInt32(), score = _pac.ReadUInt32();
					if (_game.Mode == GAMEMODE.MEETING_CLASSIC || mission > 0)
						_seat.Score += score;
					_seat.Mission = mission;
					_seat.Judge = (MISSION_JUDGE)_pac.ReadByte();
					_seat.Combo = _pac.ReadUInt32();
					uint partner = _pac.ReadUInt32();
					Seat other = _game.Seats.FirstOrDefault(s => s.Account.Uid == partner);
					SendAll(_game, PacketType.SC_ANS_GAMEMODE, head.Write((byte)1).Write(_seat.Slot).Write(_seat.Mission)
						.Write(other != null ? other.Score : 0u).Write(_seat.Score).Write((byte)_seat.Judge).Write(_seat.Combo).Write(partner));
					break;
				case 3:
					SendAll(_game, PacketType.SC_ANS_GAMEMODE, head.Write((byte)3).Write(_seat.Slot).Write(_pac.ReadUInt32()));
					break;
			}
		}
	}
}
