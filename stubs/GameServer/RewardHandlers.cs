// Stand-in for the game's servers: quests (counting and handing in, with the quest table's reward), the attendance
// event (days, rewards, stamps), collections, the rankings (level, fam, couple, IQ tower) computed from every character, the
// daily challenge's stages, the nickname change after a penalty, leaving the game for good, and an operator's notice.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GameServer
{
	public class RewardHandlers
	{
		// Sub-types of CS_REQ_QUEST (PROTOCOL_MISSION) and the answers (QUEST_END_RESULT: 1 done, 2 refused).
		const byte QuestCount = 1;
		const byte QuestEnd = 2;
		const byte Ok = 1;
		const byte Refused = 2;

		// Kinds of CS_REQ_RANK (NetComponent_ReqRanking).
		const byte RankLevel = 1;
		const byte RankFam = 2;
		const byte RankCouple = 3;
		const byte RankIQ = 4;
		const int RankEntries = 100;

		// NetComponent_Challenge.CHALLENGE_REQ and DailyChallenge_State on the wire.
		const byte ChallengeStart = 1;
		const byte ChallengeReset = 2;
		const byte ChallengeContinue = 3;
		const uint DailyProgress = 1;
		const uint DailySuccess = 2;
		const uint DailyFailure = 3;

		const int NickNameMaxLength = 12;

		readonly GameServerHost m_Host;
		Dictionary<int, QuestInfo> m_Quests;
		Dictionary<DayOfWeek, AttendanceInfo> m_Attendance;
		Dictionary<uint, CollectionData> m_Collections;

		public RewardHandlers(GameServerHost _host)
		{
			m_Host = _host;
			_host.On(ServerRole.Game, PacketType.CS_REQ_EVENT_ATTENDANCE, AttendanceEvent);
			_host.On(ServerRole.Game, PacketType.CS_REQ_QUEST, Quest);
			_host.On(ServerRole.Game, PacketType.CS_REQ_COLLECTION, Collection);
			_host.On(ServerRole.Game, PacketType.CS_REQ_RANK, Rank);
			_host.On(ServerRole.Game, PacketType.CS_REQ_CHALLENGE, Challenge);
			_host.On(ServerRole.Game, PacketType.CS_REQ_PENALTYNICKNAME, PenaltyNickname);
			_host.On(ServerRole.Game, PacketType.CS_REQ_SECESSION, Secession);
			_host.On(ServerRole.Game, PacketType.CS_REQ_CHARACTERINFORMATION, CharacterInformation);
		}

		T Table<T>(string _name) where T : class
		{
			string path = Path.Combine(m_Host.DataDir, "Bundles", "binarytable", _name + ".txt");
			return File.Exists(path) ? TableFile.Read(path).Objects.FirstOrDefault() as T : null;
		}

		Dictionary<int, QuestInfo> Quests
		{
			get { return m_Quests ?? (m_Quests = Table<Dictionary<int, QuestInfo>>("questtable") ?? new Dictionary<int, QuestInfo>()); }
		}

		Dictionary<DayOfWeek, AttendanceInfo> Attendance
		{
			get { return m_Attendance ?? (m_Attendance = Table<Dictionary<DayOfWeek, AttendanceInfo>>("attendancetable") ?? new Dictionary<DayOfWeek, AttendanceInfo>()); }
		}

		/// <summary>
		/// Type (eAttendanceType) 1: this week's check-ins, Sunday first, and the stamps held; 2 and a day: checks in
		/// today (another day is refused); 3 and a day: buys a missed day of this week for its price; 4 and a count:
		/// spends that many stamps. A check-in gives the day's reward; a full week earns a stamp.
		/// </summary>
		void AttendanceEvent(Connection _conn, PacketReader _pac)
		{
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (account == null || account.Character == null) return;
			Character ch = account.Character;
			byte type = _pac.ReadByte();
			DateTime today = DateTime.Now.Date;
			DateTime sunday = today.AddDays(-(int)today.DayOfWeek);
			PacketWriter answer = new PacketWriter().Write(type);
			switch (type)
			{
				case 1:
					answer.Write(Ok);
					for (int day = 0; day < 7; day++)
						answer.Write(ch.Attended.Contains(sunday.AddDays(day)));
					answer.Write(ch.Stamp);
					break;
				case 2:
				case 3:
					{
						byte day = _pac.ReadByte();
						DateTime date = sunday.AddDays(day);
						bool ok = day < 7 && !ch.Attended.Contains(date)
							&& (type == 2 ? date == today : date < today && PayAttendance(ch, day));
						if (ok)
						{
							ch.Attended.Add(date);
							GiveAttendance(ch, day);
							if (Enumerable.Range(0, 7).All(d => ch.Attended.Contains(sunday.AddDays(d))))
								ch.Stamp++;
						}
						answer.Write(ok ? Ok : Refused);
						if (ok) answer.Write(day);
					}
					break;
				case 4:
					{
						uint count = _pac.ReadUInt32();
						bool ok = count > 0 && ch.Stamp >= count;
						if (ok) ch.Stamp -= count;
						answer.Write(ok ? Ok : Refused);
						if (ok) answer.Write(ch.Stamp);
					}
					break;
				default:
					Console.WriteLine("GameServer: attendance request {0} ignored", type);
					return;
			}
			_conn.Send(PacketType.SC_ANS_EVENT_ATTENDANCE, answer);
		}

		/// <summary>
		/// Type 1 and a uid: that character's profile (name, level, fam, IQ, introduction, the day it was made, the figure
		/// it wears, its profile skin, pose and background); 2 and a text: the player's introduction; 3 and three ids:
		/// the player's profile skin, pose and background.
		/// </summary>
		void CharacterInformation(Connection _conn, PacketReader _pac)
		{
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (account == null || account.Character == null) return;
			byte type = _pac.ReadByte();
			PacketWriter answer = new PacketWriter().Write(type);
			Character own = account.Character;
			switch (type)
			{
				case 1:
					{
						Account who = m_Host.Accounts.Find(_pac.ReadUInt32());
						Character ch = who == null ? null : who.Character;
						if (ch == null) { answer.Write(Refused); break; }
						answer.Write(Ok).Write(who.Uid).Write(ch.NickName, 60).Write((int)ch.Level).Write((int)ch.Exp)
							.Write(ch.Fam == null ? 0u : ch.Fam.Uid).Write(ch.Fam == null ? string.Empty : ch.Fam.Name, 60)
							.Write((int)ch.LadderGrade).Write((int)ch.CurrentIQ)
							.Write((ushort)ch.Introduce.Length).Write(ch.Introduce, ch.Introduce.Length * 2)
							.Write(ch.Created.ToString("yyyy-MM-dd"), 60).Write(m_Host.Shop.FigureItem(ch));
						List<uint> accs = ch.ItemsOf(USERINFO_TYPE.ACC_INVEN).Where(i => i.Worn).Select(i => i.Id).ToList();
						foreach (uint part in m_Host.Shop.WornParts(ch, 0))
							answer.Write(part);
						answer.Write((byte)accs.Count);
						foreach (uint acc in accs) answer.Write(acc);
						answer.Write(ch.ProfileItems[0]).Write(ch.ProfileItems[1]).Write(ch.ProfileItems[2]);
						// The profile opens on the newest page of its guest book (the client asks for older pages itself).
						_conn.Send(PacketType.SC_ANS_CHARACTERINFORMATION, answer);
						foreach (Post post in SocialHandlers.Page(ch.GuestBook, 0, 10))
							_conn.Send(PacketType.SC_ANS_BBS, SocialHandlers.Message(3, post));
					}
					return;
				case 2:
					own.Introduce = _pac.ReadString(_pac.ReadUInt16() * 2);
					answer.Write(Ok);
					break;
				case 3:
					{
						// NetComponent_ReqUID: a player's uid by nickname.
						Account who = m_Host.Accounts.FindByNickName(_pac.ReadString(60));
						answer.Write(who == null || who.Character == null ? Refused : Ok).Write(who == null ? 0u : who.Uid);
					}
					break;
				case 4:
					for (int i = 0; i < 3; i++) own.ProfileItems[i] = _pac.ReadUInt32();
					answer.Write(Ok);
					break;
				default:
					Console.WriteLine("GameServer: character information request {0} ignored", type);
					return;
			}
			_conn.Send(PacketType.SC_ANS_CHARACTERINFORMATION, answer);
		}

		Dictionary<uint, CollectionData> CollectionTable
		{
			get { return m_Collections ?? (m_Collections = Table<Dictionary<uint, CollectionData>>("collection_info") ?? new Dictionary<uint, CollectionData>()); }
		}

		/// <summary>
		/// Sub-type 1 and a player's uid: that player's collections, each with the bits of its filled slots. 2: a
		/// collection, its slot, the item's kind (TABLE_TYPE) and inventory slot, and the outfit worn with it; the item
		/// must be owned and be the one of that slot for the player's figure; it stays in the inventory. 3: a player's
		/// uid, a collection and a slot: the outfit registered there.
		/// </summary>
		void Collection(Connection _conn, PacketReader _pac)
		{
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (account == null) return;
			byte sub = _pac.ReadByte();
			PacketWriter answer = new PacketWriter().Write(sub);
			switch (sub)
			{
				case 1:
					{
						uint uid = _pac.ReadUInt32();
						Account owner = m_Host.Accounts.Find(uid);
						Dictionary<uint, uint> states = owner != null && owner.Character != null ? owner.Character.Collections : new Dictionary<uint, uint>();
						answer.Write((byte)(owner != null ? 1 : 0)).Write(uid).Write((short)states.Count);
						foreach (KeyValuePair<uint, uint> state in states)
							answer.Write(state.Key).Write(state.Value);
					}
					break;
				case 2:
					{
						Character ch = account.Character;
						uint coll = _pac.ReadUInt32();
						byte slot = _pac.ReadByte();
						TABLE_TYPE kind = (TABLE_TYPE)_pac.ReadByte();
						uint invenSlot = _pac.ReadUInt32();
						string outfit = _pac.ReadString(_pac.ReadInt16() * 2);
						CollectionData data;
						uint state = 0;
						bool ok = ch != null && CollectionTable.TryGetValue(coll, out data) && slot < data.ItemCount
							&& ch.Items.Any(i => i.Kind == InventoryOf(kind) && i.Slot == invenSlot && SlotItem(data, slot, ch.Gender, kind) == i.Id)
							&& ((ch.Collections.TryGetValue(coll, out state) ? state : 0) & (1u << slot)) == 0;
						if (ok)
						{
							ch.Collections[coll] = state | (1u << slot);
							ch.CollectionOutfits[new KeyValuePair<uint, byte>(coll, slot)] = outfit;
							answer.Write(Ok).Write(coll).Write(ch.Collections[coll]);
						}
						else
							answer.Write(Refused).Write(coll);
					}
					break;
				case 3:
					{
						Account owner = m_Host.Accounts.Find(_pac.ReadUInt32());
						uint coll = _pac.ReadUInt32();
						byte slot = _pac.ReadByte();
						string outfit;
						if (owner != null && owner.Character != null && owner.Character.CollectionOutfits.TryGetValue(new KeyValuePair<uint, byte>(coll, slot), out outfit))
							answer.Write(Ok).Write(owner.Uid).Write(coll).Write(slot).Write((ushort)outfit.Length).Write(outfit, outfit.Length * 2);
						else
							answer.Write(Refused);
					}
					break;
				default:
					Console.WriteLine("GameServer: collection request {0} ignored", sub);
					return;
			}
			_conn.Send(PacketType.SC_ANS_COLLECTION, answer);
		}

		/// <summary> An operator's notice (SC_BROADCAST_NOTICE: sender, length, text) to every player online on the game server. </summary>
		public void Notice(string _from, string _text)
		{
			PacketWriter notice = new PacketWriter().Write(_from, 100).Write((ushort)_text.Length).Write(_text, _text.Length * 2);
			lock (m_Host.Sync)
				foreach (Connection conn in m_Host.GameConnections().Where(c => c.Account != null && c.Account.Character != null))
					conn.Send(PacketType.SC_BROADCAST_NOTICE, notice);
		}

		static USERINFO_TYPE InventoryOf(TABLE_TYPE _kind)
		{
			switch (_kind)
			{
				case TABLE_TYPE.PARTS: return USERINFO_TYPE.PARTS_INVEN;
				case TABLE_TYPE.ACCESSORY: return USERINFO_TYPE.ACC_INVEN;
				case TABLE_TYPE.SET: return USERINFO_TYPE.SET_INVEN;
				default: return USERINFO_TYPE.GENERAL_INVEN;
			}
		}

		/// <summary> The item id a collection asks for in a slot, for the figure of that gender, when its kind matches; 0 otherwise. </summary>
		static uint SlotItem(CollectionData _data, int _slot, byte _gender, TABLE_TYPE _kind)
		{
			const System.Reflection.BindingFlags Fields = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
			string side = _gender == (byte)GENDER.FEMALE ? "Female" : "Male";
			int[] ids = (int[])typeof(CollectionData).GetField("m_" + side + "ItemID", Fields).GetValue(_data);
			TABLE_TYPE[] kinds = (TABLE_TYPE[])typeof(CollectionData).GetField("m_" + side + "ItemType", Fields).GetValue(_data);
			return _slot < ids.Length && _slot < kinds.Length && kinds[_slot] == _kind ? (uint)ids[_slot] : 0;
		}

		/// <summary> Gives a reward of the tables (a currency or experience) to the character; items are not handed out here. </summary>
		public static bool Give(Character _ch, eItemType _type, int _count)
		{
			uint count = (uint)Math.Max(0, _count);
			switch (_type)
			{
				case eItemType.Item_Beat: _ch.GameMoney += count; return true;
				case eItemType.Item_Cash: _ch.Cash += count; return true;
				case eItemType.Item_Gold: _ch.Gold += count; return true;
				case eItemType.Item_Exp: _ch.Exp += count; return true;
				default:
					Console.WriteLine("GameServer: reward {0} x{1} not handed out", _type, _count);
					return false;
			}
		}

		/// <summary> The reward of an attendance day (Sunday 0 .. Saturday 6) by the character's gender. </summary>
		public void GiveAttendance(Character _ch, int _day)
		{
			AttendanceInfo info;
			if (!Attendance.TryGetValue((DayOfWeek)_day, out info))
				return;
			if (_ch.Gender == (byte)GENDER.FEMALE)
				Give(_ch, info.Female_ItemType, info.Female_ItemCount);
			else
				Give(_ch, info.Male_ItemType, info.Male_ItemCount);
		}

		/// <summary> The price of buying a missed attendance day; false when the purse is short or the day unknown. </summary>
		public bool PayAttendance(Character _ch, int _day)
		{
			AttendanceInfo info;
			if (!Attendance.TryGetValue((DayOfWeek)_day, out info))
				return false;
			uint price = (uint)Math.Max(0, info.Price);
			if (info.PriceType == PRICE_TYPE.CASH)
			{
				if (_ch.Cash < price) return false;
				_ch.Cash -= price;
			}
			else
			{
				if (_ch.GameMoney < price) return false;
				_ch.GameMoney -= price;
			}
			return true;
		}

		/// <summary> The tutorials of the quest table are every character's quests from the start, each in a slot of its own. </summary>
		public void HandOutQuests(Character _ch)
		{
			foreach (QuestInfo info in Quests.Values.Where(q => q.Type == QUEST_TYPE.TUTORIAL).OrderBy(q => q.ID))
				if (!_ch.Quests.Any(q => q.Id == info.ID))
					_ch.Quests.Add(new Quest { Slot = FreeSlot(_ch), Id = (uint)info.ID, Serial = AccountStore.NewKey() });
		}

		/// <summary>
		/// A song played to its end counts one for each quest of the table that counts songs (DEFAULT, as 'First song'),
		/// taken into a free slot on its first count, up to its maximum; the client counts only the invitations' quests.
		/// </summary>
		public void SongPlayed(Character _ch)
		{
			foreach (QuestInfo info in Quests.Values.Where(q => q.Type == QUEST_TYPE.DEFAULT))
			{
				Quest quest = _ch.Quests.FirstOrDefault(q => q.Id == info.ID);
				if (quest == null)
					_ch.Quests.Add(quest = new Quest { Slot = FreeSlot(_ch), Id = (uint)info.ID, Serial = AccountStore.NewKey() });
				if (!quest.Complete)
					quest.Count = (uint)Math.Min(info.MaxCount, (long)quest.Count + 1);
			}
		}

		static uint FreeSlot(Character _ch)
		{
			uint slot = 0;
			while (_ch.Quests.Any(q => q.Slot == slot)) slot++;
			return slot;
		}

		/// <summary>
		/// Count (1): slot, quest id, steps; the quest is taken into that slot on its first count, counts stop at
		/// its maximum. End (2): slot; a quest counted to its maximum, or a tutorial (played to its end), is
		/// handed in once and gives its reward.
		/// </summary>
		void Quest(Connection _conn, PacketReader _pac)
		{
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (account == null || account.Character == null) return;
			Character ch = account.Character;
			byte sub = _pac.ReadByte();
			uint slot = (uint)_pac.ReadInt32();
			Quest quest = ch.Quests.FirstOrDefault(q => q.Slot == slot);
			QuestInfo info;
			switch (sub)
			{
				case QuestCount:
					{
						int id = _pac.ReadInt32();
						int steps = _pac.ReadInt32();
						bool ok = Quests.TryGetValue(id, out info) && steps > 0 && (quest == null || (quest.Id == id && !quest.Complete))
							&& !ch.Quests.Any(q => q.Id == id && q.Slot != slot);
						if (ok)
						{
							if (quest == null)
							{
								// A quest not held yet (slot -1) takes the first free slot.
								quest = new Quest { Slot = slot == uint.MaxValue ? FreeSlot(ch) : slot, Id = (uint)id, Serial = AccountStore.NewKey() };
								ch.Quests.Add(quest);
							}
							quest.Count = (uint)Math.Min(info.MaxCount, (long)quest.Count + steps);
						}
						_conn.Send(PacketType.SC_ANS_QUEST, new PacketWriter().Write(sub).Write(ok ? Ok : Refused));
					}
					break;
				case QuestEnd:
					{
						bool ok = quest != null && !quest.Complete && Quests.TryGetValue((int)quest.Id, out info)
							&& (quest.Count >= info.MaxCount || info.Type == QUEST_TYPE.TUTORIAL);
						if (ok)
						{
							quest.Complete = true;
							quest.CompleteTime = DateTime.Now;
							info = Quests[(int)quest.Id];
							if (ch.Gender == (byte)GENDER.FEMALE)
								Give(ch, info.Female_ItemType, info.Female_ItemSeq);
							else
								Give(ch, info.Male_ItemType, info.Male_ItemSeq);
						}
						_conn.Send(PacketType.SC_ANS_QUEST, new PacketWriter().Write(sub).Write(ok ? Ok : Refused));
					}
					break;
				default:
					Console.WriteLine("GameServer: quest request {0} ignored", sub);
					break;
			}
		}

		/// <summary> A ranking list in pages of at most RankEntries, then an empty page that ends it (the IQ ranking, kind 4, is QuizHandlers'). </summary>
		void Rank(Connection _conn, PacketReader _pac)
		{
			if (GameHandlers.KeyedAccount(_conn, _pac) == null) return;
			byte kind = _pac.ReadByte();
			List<Character> players = m_Host.Accounts.All().Where(a => a.Character != null).Select(a => a.Character).ToList();
			Dictionary<Character, uint> uids = m_Host.Accounts.All().Where(a => a.Character != null).ToDictionary(a => a.Character, a => a.Uid);
			switch (kind)
			{
				case RankLevel:
					SendRank(_conn, kind, players.OrderByDescending(c => c.Level).ThenByDescending(c => c.Exp).ThenBy(c => uids[c]).ToList(),
						(w, c, rank) => w.Write(rank).Write(rank).Write(c.Level).Write(c.Gender).Write(uids[c]).Write(c.NickName, 60).Write(c.LadderPoint));
					break;
				case RankFam:
					{
						// A fam's points are its members' levels; its master the first member to have joined.
						var fams = players.Where(c => c.Fam != null).GroupBy(c => c.Fam.Uid)
							.Select(g => new { Fam = g.First().Fam, Points = (uint)g.Sum(c => c.Level), Master = uids[g.First()] })
							.OrderByDescending(f => m_Host.Social.FamLevel(f.Fam)).ThenByDescending(f => f.Points).ToList();
						SendRank(_conn, kind, fams, (w, f, rank) => w.Write(rank).Write(rank).Write(m_Host.Social.FamLevel(f.Fam)).Write(f.Fam.Uid)
							.Write(f.Fam.Name, 60).Write(f.Points).Write(f.Master));
					}
					break;
				case RankCouple:
					{
						// The couples made (SocialHandlers' proposal), by their points (the love talks, as the couple's info
						// gives them), the older first; the proposer first.
						var couples = players.Where(c => c.Couple != null).Select(c => c.Couple).Distinct()
							.Select(cp => new { Couple = cp, One = m_Host.Accounts.Find(cp.Sender), Two = m_Host.Accounts.Find(cp.Receiver) })
							.Where(cp => cp.One != null && cp.One.Character != null && cp.Two != null && cp.Two.Character != null)
							.OrderByDescending(cp => cp.Couple.LoveTalk.Count).ThenBy(cp => cp.Couple.Since).ToList();
						SendRank(_conn, kind, couples, (w, cp, rank) => w.Write(rank).Write(rank).Write(cp.Couple.Uid).Write(1u)
							.Write((uint)cp.Couple.LoveTalk.Count).Write(cp.One.Uid).Write(cp.One.Character.Gender).Write(cp.One.Character.NickName, 60)
							.Write(cp.Two.Uid).Write(cp.Two.Character.Gender).Write(cp.Two.Character.NickName, 60));
					}
					break;
				case RankIQ:
					// The IQ tower: players by the highest floor reached.
					SendRank(_conn, kind, players.OrderByDescending(c => c.MaxIQ).ThenBy(c => uids[c]).ToList(),
						(w, c, rank) => w.Write(rank).Write(rank).Write(c.Gender).Write(uids[c]).Write(c.NickName, 60).Write(c.MaxIQ));
					break;
				default:
					Console.WriteLine("GameServer: ranking {0} ignored", kind);
					break;
			}
		}

		static void SendRank<T>(Connection _conn, byte _kind, List<T> _entries, Action<PacketWriter, T, uint> _write)
		{
			for (int start = 0; start < _entries.Count; start += RankEntries)
			{
				List<T> part = _entries.Skip(start).Take(RankEntries).ToList();
				PacketWriter page = new PacketWriter().Write(_kind).Write(Ok).Write((byte)part.Count);
				for (int i = 0; i < part.Count; i++)
					_write(page, part[i], (uint)(start + i + 1));
				_conn.Send(PacketType.SC_ANS_RANK, page);
			}
			_conn.Send(PacketType.SC_ANS_RANK, new PacketWriter().Write(_kind).Write(Ok).Write((byte)0));
		}

		/// <summary>
		/// Start (1) and a stage: the stage reached (from 1) is played while the challenge is neither lost nor won, to the
		/// bubble song of that place in the song list; reset (2): the challenge starts again from stage 1; continue (3):
		/// a lost stage is played again.
		/// </summary>
		void Challenge(Connection _conn, PacketReader _pac)
		{
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (account == null || account.Character == null) return;
			Character ch = account.Character;
			byte kind = _pac.ReadByte();
			byte value = _pac.ReadByte();
			bool ok;
			switch (kind)
			{
				case ChallengeStart:
					{
						// The odd stages are danced in the bubble mode, the even ones in the classic.
						bool bubble = value % 2 == 1;
						List<int> songs = (Table<Dictionary<int, MusicInfo>>(bubble ? "musiclisttable_bubble" : "musiclisttable_classic") ?? new Dictionary<int, MusicInfo>()).Keys.Where(k => k > 0).OrderBy(k => k).ToList();
						ok = value == ch.DailyStage && ch.DailyState != DailyFailure && ch.DailyState != DailySuccess && songs.Count > 0;
						if (ok)
						{
							ch.DailyStage = value;
							ch.DailyState = DailyProgress;
							GAMEMODE mode = bubble ? GAMEMODE.CHALLENGE_BUBBLE : GAMEMODE.CHALLENGE_CLASSIC;
							uint song = (uint)songs[(value - 1) / 2 % songs.Count];
							m_Host.Ingame.StartChallenge(account, mode, song);
							_conn.Send(PacketType.SC_ANS_CHALLENGE, new PacketWriter().Write(kind).Write(Ok).Write((uint)mode).Write(song));
							return;
						}
					}
					break;
				case ChallengeReset:
					// With the byte 1 the reset item (GameDefine.DailyChallenge_Reset) held is used up; without one it is refused.
					ok = value == 0 || UseItem(ch, GameDefine.DailyChallenge_Reset);
					if (ok)
					{
						ch.DailyStage = 1;
						ch.DailyState = DailyProgress;
					}
					break;
				case ChallengeContinue:
					ok = ch.DailyState == DailyFailure && (value == 0 || UseItem(ch, GameDefine.DailyChallenge_Continue));
					if (ok) ch.DailyState = DailyProgress;
					break;
				default:
					Console.WriteLine("GameServer: challenge request {0} ignored", kind);
					return;
			}
			_conn.Send(PacketType.SC_ANS_CHALLENGE, new PacketWriter().Write(kind).Write(ok ? Ok : Refused));
		}

		/// <summary> A stage won moves on to the next (after the last DJ's, the challenge is won); one lost waits for a continue or a reset. </summary>
		public void ChallengeEnded(Character _ch, bool _won)
		{
			int stages = Math.Max(1, (Table<System.Collections.IDictionary>("tbl_challenge_dj") ?? new Dictionary<int, int>()).Count);
			if (!_won)
				_ch.DailyState = DailyFailure;
			else if (_ch.DailyStage >= stages)
				_ch.DailyState = DailySuccess;
			else
			{
				_ch.DailyStage++;
				_ch.DailyState = DailyProgress;
			}
		}

		/// <summary> Uses up one of a general item held; false when none is. </summary>
		static bool UseItem(Character _ch, int _id)
		{
			Item item = _ch.ItemsOf(USERINFO_TYPE.GENERAL_INVEN).FirstOrDefault(i => i.Id == _id && i.Count > 0);
			if (item == null)
				return false;
			if (--item.Count == 0)
				_ch.Items.Remove(item);
			return true;
		}

		/// <summary> A new nickname (60 bytes) after a penalty: 1 and the name, or 2 when it is empty, too long or taken. </summary>
		void PenaltyNickname(Connection _conn, PacketReader _pac)
		{
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (account == null || account.Character == null) return;
			string name = _pac.ReadString(60).Trim();
			bool ok = name.Length > 0 && name.Length <= NickNameMaxLength && !m_Host.Accounts.NickNameTaken(name);
			if (ok)
				account.Character.NickName = name;
			PacketWriter answer = new PacketWriter().Write(ok ? Ok : Refused);
			_conn.Send(PacketType.SC_ANS_PENALTYNICKNAME, ok ? answer.Write(name, 60) : answer);
		}

		/// <summary> Leaving the game for good: the character is gone (its nickname free again); the account may make a new one. </summary>
		void Secession(Connection _conn, PacketReader _pac)
		{
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (account == null) return;
			bool ok = account.Character != null;
			account.Character = null;
			_conn.Send(PacketType.SC_ANS_SECESSION, new PacketWriter().Write((byte)(ok ? eResult.SUCCESS : eResult.FAILURE)));
		}
	}
}
