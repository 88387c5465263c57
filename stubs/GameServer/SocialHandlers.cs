// Stand-in for the game's servers: what players do with each other, relayed from the host's state: chat in the
// lobby or a room, whispers, fam chat and shouts; friends and blocks (messenger); mail with attached items; fams
// (creation, info, members, joining and leaving, the fam board, a penalised name); couples (proposal, answer,
// couple data, love talk and guest book, break-up); the free board with its comments and the players' guest books.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GameServer
{
	public class SocialHandlers
	{
		const string DateFormat = "yyyy/MM/dd-HH:mm:ss:fff";
		const int Name = 60;
		// Fixed text fields of NetComponent_Couple and the fam's introduction and notice.
		const int CoupleText = 400;
		const int FamText = 1000;
		const int MaxFamMembers = 30;
		// General items that carry a shout: one for the whole server (shout type 1), one for the channel (2).
		static readonly uint[] ShoutItems = { 0, 20, 21 };

		readonly GameServerHost m_Host;
		readonly List<Fam> m_Fams = new List<Fam>();
		// The free boards by board type (NetComponent_FreeBBS: 1 and 2), texts and comments.
		readonly Dictionary<byte, List<Post>> m_Boards = new Dictionary<byte, List<Post>>();
		readonly List<Post> m_Comments = new List<Post>();
		// One counter for every uid this host hands out (mails, fams, couples, posts).
		long m_NextId = 1;

		public SocialHandlers(GameServerHost _host)
		{
			m_Host = _host;
			_host.On(ServerRole.Game, PacketType.CS_REQ_CHATTING, Chat);
			_host.On(ServerRole.Game, PacketType.CS_REQ_WHISPER, Whisper);
			_host.On(ServerRole.Game, PacketType.CS_REQ_GUILDCHATTING, FamChat);
			_host.On(ServerRole.Game, PacketType.CS_REQ_SHOUT, Shout);
			_host.On(ServerRole.Game, PacketType.CS_REQ_MSN, Messenger);
			_host.On(ServerRole.Game, PacketType.CS_REQ_MAIL, Mail);
			_host.On(ServerRole.Game, PacketType.CS_REQ_GUILD, FamMaster);
			_host.On(ServerRole.Game, PacketType.CS_REQ_GUILD2, Fam);
			_host.On(ServerRole.Game, PacketType.CS_REQ_GUILDBBS, FamBoard);
			_host.On(ServerRole.Game, PacketType.CS_REQ_COUPLE, Couple);
			_host.On(ServerRole.Game, PacketType.CS_REQ_FREEBBS, FreeBoard);
			_host.On(ServerRole.Game, PacketType.CS_REQ_BBS, GuestBook);

		}

		#region helpers
		static string Date(DateTime _time)
		{
			return _time == default(DateTime) ? string.Empty : _time.ToString(DateFormat);
		}

		static Character Ch(Account _a)
		{
			return _a != null ? _a.Character : null;
		}

		Account Player(Connection _conn, PacketReader _pac)
		{
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			return account != null && account.Character != null ? account : null;
		}

		/// <summary> The players on the game server now. </summary>
		IEnumerable<Account> Online()
		{
			return m_Host.GameConnections().Select(c => c.Account)
				.Where(a => a != null && a.Character != null && a.GameConnection != null).Distinct();
		}

		static void SendTo(Account _to, PacketType _type, PacketWriter _body)
		{
			Connection conn = _to != null ? _to.GameConnection : null;
			if (conn != null)
				conn.Send(_type, _body);
		}

		static PacketWriter Text(PacketWriter _w, string _text)
		{
			return _w.Write((ushort)_text.Length).Write(_text, _text.Length * 2);
		}

		static string ReadText(PacketReader _pac)
		{
			int length = _pac.ReadUInt16();
			return _pac.ReadString(length * 2);
		}

		ulong NextId()
		{
			return (ulong)m_NextId++;
		}

		IEnumerable<Account> Players(IEnumerable<uint> _uids)
		{
			return _uids.Select(m_Host.Accounts.Find).Where(a => a != null && a.Character != null);
		}

		/// <summary> One read of a list of posts: the newest first, before a uid (0 from the newest), so many a read. </summary>
		internal static List<Post> Page(IEnumerable<Post> _posts, ulong _before, int _count)
		{
			return _posts.Where(p => _before == 0 || p.Uid < _before).OrderByDescending(p => p.Uid).Take(_count).ToList();
		}

		/// <summary> A message of the fam board or a guest book, one an answer: uid, owner, writer, name, date, length, text, a system line (0). </summary>
		internal static PacketWriter Message(byte _sub, Post _post)
		{
			return Text(new PacketWriter().Write(_sub).Write(_post.Uid).Write(_post.Owner).Write(_post.Writer)
				.Write(_post.WriterName, Name).Write(Date(_post.Written), Name), _post.Text).Write((byte)0);
		}
		#endregion

		#region chat
		/// <summary> A line to everyone in the same room (0 the lobby): name, length, text. </summary>
		void Chat(Connection _conn, PacketReader _pac)
		{
			Account account = Player(_conn, _pac);
			if (account == null) return;
			string text = ReadText(_pac);
			if (text.Trim().Length == 0 || account.RoomNum < 0) return;
			PacketWriter line = Text(new PacketWriter().Write(account.Character.NickName, Name), text);
			foreach (Account to in Online().Where(a => a.RoomNum == account.RoomNum))
				SendTo(to, PacketType.SC_BROADCAST_CHATTING, line);
		}

		/// <summary> Target name, length, text: to both ends (1), or back to the sender alone when nobody has that name online (2). </summary>
		void Whisper(Connection _conn, PacketReader _pac)
		{
			Account account = Player(_conn, _pac);
			if (account == null) return;
			string target = _pac.ReadString(Name);
			string text = ReadText(_pac);
			Account to = m_Host.Accounts.FindByNickName(target);
			bool found = to != null && to.GameConnection != null && to != account;
			PacketWriter answer = Text(new PacketWriter().Write((byte)(found ? 1 : 2)).Write(found ? to.Character.NickName : target, Name)
				.Write(account.Character.NickName, Name), found ? text : string.Empty);
			_conn.Send(PacketType.SC_ANS_WHISPER, answer);
			if (found && !to.Character.Blocks.Contains(account.Uid))
				SendTo(to, PacketType.SC_ANS_WHISPER, answer);
		}

		/// <summary> A line to the members of the player's fam who are online. </summary>
		void FamChat(Connection _conn, PacketReader _pac)
		{
			Account account = Player(_conn, _pac);
			if (account == null) return;
			string text = ReadText(_pac);
			Fam fam = account.Character.Fam;
			if (fam == null || text.Trim().Length == 0) return;
			PacketWriter line = Text(new PacketWriter().Write(account.Character.NickName, Name), text);
			foreach (Account to in Online().Where(a => a.Character.Fam == fam))
				SendTo(to, PacketType.SC_ANS_GUILDCHATTING, line);
		}

		/// <summary>
		/// Shout type (1 server, 2 channel), headline, text colour, length, text. Uses up one shout item of that
		/// type (2 when none is held), then every player online hears it.
		/// </summary>
		void Shout(Connection _conn, PacketReader _pac)
		{
			Account account = Player(_conn, _pac);
			if (account == null) return;
			byte type = _pac.ReadByte();
			byte headline = _pac.ReadByte();
			byte color = _pac.ReadByte();
			string text = ReadText(_pac);
			Character ch = account.Character;
			Item shout = type >= 1 && type < ShoutItems.Length
				? ch.ItemsOf(USERINFO_TYPE.GENERAL_INVEN).FirstOrDefault(i => i.Id == ShoutItems[type] && i.Count > 0) : null;
			if (shout == null || text.Trim().Length == 0)
			{
				_conn.Send(PacketType.SC_ANS_SHOUT, new PacketWriter().Write((byte)2));
				return;
			}
			if (--shout.Count == 0)
				ch.Items.Remove(shout);
			_conn.Send(PacketType.SC_ANS_SHOUT, new PacketWriter().Write((byte)1));
			PacketWriter line = Text(new PacketWriter().Write(ch.NickName, Name).Write(headline).Write(color), text);
			foreach (Account to in Online())
				SendTo(to, PacketType.SC_BROADCAST_SHOUT, line);
		}
		#endregion

		#region messenger
		/// <summary> An entry of the messenger's lists: uid, name, gender, and the group (1 friend, 2 asking me, 3 asked by me, which the client lists as a friend). </summary>
		static PacketWriter Entry(PacketWriter _w, Account _a, uint _group)
		{
			return _w.Write(_a.Uid).Write(_a.Character.NickName, Name).Write(_a.Character.Gender).Write(_group);
		}

		/// <summary>
		/// Sub-type (MSNSubType): 2 the friend list, 3 the blocked players, 4 block a name, 5 unblock a uid, 6 ask a
		/// name to be friends (the other hears 7), 8 accept a uid (both hear 8), 9 remove a friend or refuse a request.
		/// </summary>
		void Messenger(Connection _conn, PacketReader _pac)
		{
			Account account = Player(_conn, _pac);
			if (account == null) return;
			byte sub = _pac.ReadByte();
			Character ch = account.Character;
			PacketWriter answer = new PacketWriter().Write(sub);
			// A new friend comes into the client's list as offline: one online is then told as a login.
			Account befriended = null;
			switch (sub)
			{
				case 2:
					{
						List<KeyValuePair<Account, uint>> list = Players(ch.Friends).Select(a => new KeyValuePair<Account, uint>(a, 1))
							.Concat(Players(ch.FriendRequests).Select(a => new KeyValuePair<Account, uint>(a, 2)))
							.Concat(m_Host.Accounts.All().Where(a => a.Character != null && a.Character.FriendRequests.Contains(account.Uid))
								.Select(a => new KeyValuePair<Account, uint>(a, 3))).ToList();
						answer.Write((byte)list.Count);
						foreach (KeyValuePair<Account, uint> entry in list)
							Entry(answer, entry.Key, entry.Value);
						// The list marks no one online (only those asking): each friend online now follows as a login notice.
						_conn.Send(PacketType.SC_ANS_MSN, answer);
						foreach (Account friend in Players(ch.Friends).Where(a => a.GameConnection != null))
							_conn.Send(PacketType.SC_ANS_MSN, new PacketWriter().Write((byte)MSNSubType.AnsLoginCompleteFriend).Write(friend.Uid));
					}
					return;
				case 3:
					{
						List<Account> list = Players(ch.Blocks).ToList();
						answer.Write((byte)list.Count);
						foreach (Account entry in list)
							answer.Write(entry.Uid).Write(entry.Character.NickName, Name).Write(entry.Character.Gender);
					}
					break;
				case 4:
					{
						Account other = m_Host.Accounts.FindByNickName(_pac.ReadString(Name));
						bool ok = other != null && other != account && !ch.Blocks.Contains(other.Uid);
						if (ok)
						{
							ch.Blocks.Add(other.Uid);
							Unfriend(account, other);
						}
						answer.Write((byte)(ok ? 1 : 2)).Write(ok ? other.Uid : 0);
					}
					break;
				case 5:
					{
						uint uid = _pac.ReadUInt32();
						answer.Write((byte)(ch.Blocks.Remove(uid) ? 1 : 2)).Write(uid);
					}
					break;
				case 6:
					{
						Account other = m_Host.Accounts.FindByNickName(_pac.ReadString(Name));
						bool ok = other != null && other != account && !ch.Friends.Contains(other.Uid)
							&& !other.Character.FriendRequests.Contains(account.Uid) && !other.Character.Blocks.Contains(account.Uid);
						if (!ok)
						{
							answer.Write((byte)2);
							break;
						}
						if (ch.FriendRequests.Contains(other.Uid))
						{
							// Asking someone who already asked is saying yes; the other hears it as an acceptance.
							MakeFriends(account, other);
							befriended = other;
							answer = Entry(answer.Write((byte)1), other, 1);
							SendTo(other, PacketType.SC_ANS_MSN, Entry(new PacketWriter().Write((byte)8).Write((byte)1), account, 1));
							break;
						}
						other.Character.FriendRequests.Add(account.Uid);
						answer = Entry(answer.Write((byte)1), other, 3);
						SendTo(other, PacketType.SC_ANS_MSN, Entry(new PacketWriter().Write((byte)7).Write((byte)1), account, 2));
					}
					break;
				case 8:
					{
						Account other = m_Host.Accounts.Find(_pac.ReadUInt32());
						if (other == null || other.Character == null || !ch.FriendRequests.Contains(other.Uid))
						{
							answer.Write((byte)2);
							break;
						}
						MakeFriends(account, other);
						befriended = other;
						answer = Entry(answer.Write((byte)1), other, 1);
						SendTo(other, PacketType.SC_ANS_MSN, Entry(new PacketWriter().Write(sub).Write((byte)1), account, 1));
					}
					break;
				case 9:
					{
						uint uid = _pac.ReadUInt32();
						Account other = m_Host.Accounts.Find(uid);
						bool ok = other != null && other.Character != null && (ch.Friends.Contains(uid) || ch.FriendRequests.Contains(uid)
							|| other.Character.FriendRequests.Contains(account.Uid));
						if (ok)
						{
							Unfriend(account, other);
							SendTo(other, PacketType.SC_ANS_MSN, new PacketWriter().Write(sub).Write((byte)1).Write(account.Uid));
						}
						answer.Write((byte)(ok ? 1 : 2));
						if (ok)
							answer.Write(uid);
					}
					break;
				default:
					Console.WriteLine("GameServer: messenger request {0} ignored", sub);
					return;
			}
			_conn.Send(PacketType.SC_ANS_MSN, answer);
			if (befriended != null && befriended.GameConnection != null)
			{
				_conn.Send(PacketType.SC_ANS_MSN, new PacketWriter().Write((byte)MSNSubType.AnsLoginCompleteFriend).Write(befriended.Uid));
				SendTo(befriended, PacketType.SC_ANS_MSN, new PacketWriter().Write((byte)MSNSubType.AnsLoginCompleteFriend).Write(account.Uid));
			}
		}

		/// <summary> A player came (true) or left the game server: the friends online hear it (MSNSubType 10 or 12, the uid). </summary>
		public void LoggedIn(Account _account, bool _in)
		{
			if (Ch(_account) == null) return;
			PacketWriter notice = new PacketWriter().Write((byte)(_in ? MSNSubType.AnsReqLogin : MSNSubType.AnsLogoutUser)).Write(_account.Uid);
			foreach (Account friend in Players(_account.Character.Friends).Where(a => a.GameConnection != null && a != _account))
				SendTo(friend, PacketType.SC_ANS_MSN, notice);
		}

		static void MakeFriends(Account _a, Account _b)
		{
			_a.Character.FriendRequests.Remove(_b.Uid);
			_b.Character.FriendRequests.Remove(_a.Uid);
			if (!_a.Character.Friends.Contains(_b.Uid)) _a.Character.Friends.Add(_b.Uid);
			if (!_b.Character.Friends.Contains(_a.Uid)) _b.Character.Friends.Add(_a.Uid);
		}

		static void Unfriend(Account _a, Account _b)
		{
			_a.Character.Friends.Remove(_b.Uid);
			_b.Character.Friends.Remove(_a.Uid);
			_a.Character.FriendRequests.Remove(_b.Uid);
			_b.Character.FriendRequests.Remove(_a.Uid);
		}
		#endregion

		#region mail
		// How long a mail stays in the box.
		const int MailKeptDays = 30;

		/// <summary>
		/// A mail as the box lists it (answer 2, one mail each), in the order MailItemInfo's constructor takes it from
		/// NetComponent_MailSystem: index, type, sender, receiver, title, text, read, the item (type, id, DAY), the
		/// couple's uid, the item taken, the day sent and the day it leaves the box.
		/// </summary>
		static PacketWriter MailNotice(Mail _mail)
		{
			return Text(new PacketWriter().Write((byte)2).Write(_mail.Index).Write(_mail.Type).Write(_mail.Sender, Name)
				.Write(_mail.Receiver, Name).Write(_mail.Title, 100), _mail.Message ?? string.Empty)
				.Write((byte)(_mail.Read ? 1 : 0)).Write(_mail.ItemType).Write(_mail.ItemId).Write(_mail.Days).Write(_mail.CoupleUid)
				.Write((byte)(_mail.Taken ? 1 : 0)).Write(Date(_mail.Sent), Name).Write(Date(_mail.Expires), Name);
		}

		/// <summary>
		/// Sub-type 1: the box, one notice (2) a mail; 3 send (type, to, title, text, item type, id, DAY, price
		/// type): a gift is paid by the sender at the shop's price and lands with its item in the other's box, who
		/// hears of it at once; 4 delete, 5 read, 6 take the attached item into the inventory, 7 end a pester (marked answered).
		/// </summary>
		void Mail(Connection _conn, PacketReader _pac)
		{
			Account account = Player(_conn, _pac);
			if (account == null) return;
			Character ch = account.Character;
			byte sub = _pac.ReadByte();
			switch (sub)
			{
				case 1:
					ch.Mails.RemoveAll(m => m.Expires <= DateTime.Now);
					foreach (Mail mail in ch.Mails)
						_conn.Send(PacketType.SC_ANS_MAIL, MailNotice(mail));
					return;
				case 3:
					{
						byte type = _pac.ReadByte();
						Account to = m_Host.Accounts.FindByNickName(_pac.ReadString(Name));
						string title = _pac.ReadString(100);
						string message = ReadText(_pac);
						byte itemType = _pac.ReadByte();
						uint itemId = _pac.ReadUInt32();
						byte day = _pac.ReadByte();
						byte priceType = _pac.ReadByte();
						byte result = SendMail(account, to, type, title, message, itemType, itemId, day, priceType);
						_conn.Send(PacketType.SC_ANS_MAIL, new PacketWriter().Write(sub).Write(result));
					}
					return;
				case 4:
				case 5:
				case 7:
					{
						long index = _pac.ReadInt64();
						Mail mail = ch.Mails.FirstOrDefault(m => m.Index == index);
						if (mail != null && sub == 4)
							ch.Mails.Remove(mail);
						else if (mail != null && sub == 5)
							mail.Read = true;
						else if (mail != null)
							mail.Taken = true;
						_conn.Send(PacketType.SC_ANS_MAIL, new PacketWriter().Write(sub).Write((byte)(mail != null ? 1 : 2)));
					}
					return;
				case 6:
					{
						long index = _pac.ReadInt64();
						Mail mail = ch.Mails.FirstOrDefault(m => m.Index == index);
						USERINFO_TYPE kind;
						if (mail == null || mail.ItemId == 0 || mail.Taken || !Inventories.TryGetValue(mail.ItemType, out kind))
						{
							_conn.Send(PacketType.SC_ANS_MAIL, new PacketWriter().Write(sub).Write((byte)4));
							return;
						}
						GiveItem(ch, kind, mail.ItemId, (DAY)mail.Days);
						PacketWriter answer = new PacketWriter().Write(sub).Write((byte)1).Write(mail.ItemType).Write(mail.ItemId).Write(mail.Days);
						mail.Taken = true;
						mail.Read = true;
						_conn.Send(PacketType.SC_ANS_MAIL, answer);
					}
					return;
				default:
					Console.WriteLine("GameServer: mail request {0} ignored", sub);
					return;
			}
		}

		// The inventory an item of a kind (eItemType) goes to.
		static readonly Dictionary<byte, USERINFO_TYPE> Inventories = new Dictionary<byte, USERINFO_TYPE>
		{
			{ (byte)eItemType.Item_Parts, USERINFO_TYPE.PARTS_INVEN }, { (byte)eItemType.Item_Acce, USERINFO_TYPE.ACC_INVEN },
			{ (byte)eItemType.Item_Gene, USERINFO_TYPE.GENERAL_INVEN }, { (byte)eItemType.Item_Set, USERINFO_TYPE.SET_INVEN },
		};
		// Their tables, for the price of a gift.
		static readonly Dictionary<byte, string> ItemTables = new Dictionary<byte, string>
		{
			{ (byte)eItemType.Item_Parts, "lbm_itemtable" }, { (byte)eItemType.Item_Acce, "lbm_itemtable_acc" },
			{ (byte)eItemType.Item_Gene, "lbm_generalitemtable" }, { (byte)eItemType.Item_Set, "lbm_itemtable_set" },
		};

		/// <summary> The result of NetComponent_MailSystem's send answer: 1 sent, 3 money short, 5 no such item, 8 no such term, 11 nobody of that name, 12 a type not sent by players. </summary>
		byte SendMail(Account _from, Account _to, byte _type, string _title, string _message, byte _itemType, uint _itemId, byte _day, byte _priceType)
		{
			if (_to == null || _to == _from)
				return 11;
			if (_type != (byte)eMailType.Mail_Letter && _type != (byte)eMailType.Mail_Gift && _type != (byte)eMailType.Mail_Pester)
				return 12;
			Mail mail = new Mail { Index = (long)NextId(), Type = _type, Sender = _from.Character.NickName, Sent = DateTime.Now,
				Title = _title, Message = _message };
			// A gift is paid by its sender; a pester asks the receiver for the item, and nobody pays yet.
			if (_type != (byte)eMailType.Mail_Letter)
			{
				ItemInfo item = ShopItem(_itemType, _itemId);
				if (item == null || !item.IsSellEnable)
					return 5;
				int price = Price(item, (DAY)_day);
				if (price < 0)
					return 8;
				if (_type == (byte)eMailType.Mail_Gift && !Pay(_from.Character, item.PriceType, (uint)price))
					return 3;
				mail.ItemType = _itemType;
				mail.ItemId = _itemId;
				mail.Days = _day;
			}
			if (!_to.Character.Blocks.Contains(_from.Uid))
				Deliver(_to, mail);
			return 1;
		}

		readonly Dictionary<byte, System.Collections.IDictionary> m_ItemTables = new Dictionary<byte, System.Collections.IDictionary>();

		ItemInfo ShopItem(byte _itemType, uint _id)
		{
			string table;
			if (!ItemTables.TryGetValue(_itemType, out table))
				return null;
			System.Collections.IDictionary rows;
			if (!m_ItemTables.TryGetValue(_itemType, out rows))
			{
				string path = Path.Combine(m_Host.DataDir, "Bundles", "binarytable", table + ".txt");
				rows = File.Exists(path) ? TableFile.Read(path).Objects[0] as System.Collections.IDictionary : null;
				m_ItemTables[_itemType] = rows;
			}
			return rows != null && rows.Contains((int)_id) ? rows[(int)_id] as ItemInfo : null;
		}

		/// <summary> The price of a term; -1 when the item is not sold for it. </summary>
		static int Price(ItemInfo _item, DAY _day)
		{
			int price;
			switch (_day)
			{
				case DAY.Day1: price = _item.PriceDay; break;
				case DAY.Day7: price = _item.PriceWeek; break;
				case DAY.Day30: price = _item.PriceMonth; break;
				case DAY.UNLIMITED: price = _item.PriceIndefinite; break;
				default: return -1;
			}
			return price > 0 ? price : -1;
		}

		static bool Pay(Character _ch, PRICE_TYPE _type, uint _price)
		{
			switch (_type)
			{
				case PRICE_TYPE.GAMEMONEY:
					if (_ch.GameMoney < _price) return false;
					_ch.GameMoney -= _price;
					return true;
				case PRICE_TYPE.CASH:
					if (_ch.Cash < _price) return false;
					_ch.Cash -= _price;
					return true;
				case PRICE_TYPE.GOLD:
					if (_ch.Gold < _price) return false;
					_ch.Gold -= _price;
					return true;
			}
			return false;
		}

		/// <summary> A general item adds to the count of one held; any other comes for its term, or for good. </summary>
		static void GiveItem(Character _ch, USERINFO_TYPE _kind, uint _id, DAY _day)
		{
			List<Item> held = _ch.ItemsOf(_kind).ToList();
			Item same = _kind == USERINFO_TYPE.GENERAL_INVEN ? held.FirstOrDefault(i => i.Id == _id) : null;
			if (same != null)
			{
				same.Count++;
				return;
			}
			uint slot = 1;
			while (held.Any(i => i.Slot == slot))
				slot++;
			int days = _day == DAY.Day1 ? 1 : _day == DAY.Day7 ? 7 : _day == DAY.Day30 ? 30 : 0;
			Item item = new Item { Kind = _kind, Slot = slot, Id = _id, Serial = AccountStore.NewKey(), Count = 1 };
			if (_kind == USERINFO_TYPE.GENERAL_INVEN || days == 0)
				item.ExpireType = 1;
			else
			{
				item.ExpireType = 2;
				item.Expires = DateTime.Now.AddDays(days);
			}
			_ch.Items.Add(item);
		}
		#endregion

		#region fam
		IEnumerable<Account> Members(Fam _fam)
		{
			return Players(_fam.Members);
		}

		void ToMembers(Fam _fam, PacketType _type, PacketWriter _body, Account _except = null)
		{
			foreach (Account member in Members(_fam).Where(a => a != _except))
				SendTo(member, _type, _body);
		}

		/// <summary>
		/// CS_REQ_GUILD, sub-code 1: found a fam of the name (answer 1, result, uid, name); 2 (GUILD_DESTROY): the
		/// master ends the fam; 11 (CHANGE_PENALTY_FAMNAME): the master gives a fam whose name was penalised a new one.
		/// </summary>
		void FamMaster(Connection _conn, PacketReader _pac)
		{
			Account account = Player(_conn, _pac);
			if (account == null) return;
			Character ch = account.Character;
			byte sub = _pac.ReadByte();
			switch (sub)
			{
				case 1:
					{
						string name = _pac.ReadString(Name).Trim();
						bool ok = ch.Fam == null && FamNameFree(name);
						Fam fam = null;
						if (ok)
						{
							fam = new Fam { Uid = (uint)NextId(), Name = name, Master = account.Uid, Founded = DateTime.Now };
							fam.Members.Add(account.Uid);
							m_Fams.Add(fam);
							LeaveWaiting(account);
							ch.Fam = fam;
						}
						_conn.Send(PacketType.SC_ANS_GUILD, new PacketWriter().Write(sub).Write((byte)(ok ? 1 : 2))
							.Write(ok ? fam.Uid : 0).Write(ok ? fam.Name : name, Name));
					}
					break;
				case 2:
					{
						Fam fam = ch.Fam;
						bool ok = fam != null && fam.Master == account.Uid;
						PacketWriter answer = new PacketWriter().Write(sub).Write((byte)(ok ? 1 : 2));
						if (ok)
						{
							foreach (Account member in Members(fam).ToList())
								member.Character.Fam = null;
							foreach (Account waiting in Players(fam.Waiting).ToList())
								waiting.Character.FamAsked = null;
							m_Fams.Remove(fam);
						}
						_conn.Send(PacketType.SC_ANS_GUILD, answer);
					}
					break;
				case 11:
					{
						string name = _pac.ReadString(Name).Trim();
						Fam fam = ch.Fam;
						byte result = fam == null || fam.Master != account.Uid || !fam.NamePenalty ? (byte)2 : !FamNameFree(name) ? (byte)3 : (byte)1;
						PacketWriter answer = new PacketWriter().Write(sub).Write(result);
						if (result == 1)
						{
							fam.Name = name;
							fam.NamePenalty = false;
							answer.Write(name, Name);
						}
						_conn.Send(PacketType.SC_ANS_GUILD, answer);
					}
					break;
				case (byte)GUILD_REQ.FAM_EVENT_DONATE_INFO_SEND:
				case (byte)GUILD_REQ.FAM_EVENT_DONATE:
					{
						// Beat (7) or cash (8) from the player's purse into the fam's: the member's points, and this event's while it runs.
						uint amount = _pac.ReadUInt32();
						bool beat = sub == (byte)GUILD_REQ.FAM_EVENT_DONATE_INFO_SEND;
						Fam fam = ch.Fam;
						byte result = fam == null ? (byte)7 : amount == 0 || (beat ? ch.GameMoney : ch.Cash) < amount ? (beat ? (byte)16 : (byte)17)
							: (ulong)(beat ? fam.Beat : fam.Cash) + amount > uint.MaxValue ? (beat ? (byte)14 : (byte)15) : (byte)1;
						PacketWriter answer = new PacketWriter().Write(sub).Write(result);
						if (result == 1)
						{
							if (beat) { ch.GameMoney -= amount; fam.Beat += amount; }
							else { ch.Cash -= amount; fam.Cash += amount; }
							fam.Points[account.Uid] = Got(fam.Points, account.Uid) + amount;
							if (EventState(fam) == FAM_EVENT_STATE.IN_PROGRESS)
								fam.EventPoints[account.Uid] = Got(fam.EventPoints, account.Uid) + amount;
							answer.Write(fam.Name, Name).Write(amount);
						}
						_conn.Send(PacketType.SC_ANS_GUILD, answer);
					}
					break;
				case (byte)GUILD_REQ.FAM_EVENT_OPEN:
					{
						// The master opens an event of some days; its rewards (male and female alike counted once) come out of the fam's purse.
						uint type = _pac.ReadUInt32();
						string title = _pac.ReadString(Name);
						uint days = _pac.ReadUInt32();
						byte[] rewards = _pac.ReadBytes(48);
						Fam fam = ch.Fam;
						long beat = 0, cash = 0;
						for (int i = 0; i < 4; i++)
						{
							uint count = BitConverter.ToUInt32(rewards, i * 12 + 1);
							if (rewards[i * 12] == (byte)eItemType.Item_Beat) beat += count;
							else if (rewards[i * 12] == (byte)eItemType.Item_Cash) cash += count;
						}
						byte result = fam == null || fam.Master != account.Uid || EventState(fam) != FAM_EVENT_STATE.WAITING
							|| type != (uint)FAM_EVENT_TYPE.CONTRIBUTION || days < 1 || days > 7 || title.Trim().Length == 0 ? (byte)2
							: beat > fam.Beat ? (byte)11 : cash > fam.Cash ? (byte)12 : (byte)1;
						if (result == 1)
						{
							fam.Beat -= (uint)beat;
							fam.Cash -= (uint)cash;
							fam.EventType = type;
							fam.EventTitle = title;
							fam.EventStart = DateTime.Now;
							fam.EventEnd = fam.EventStart.AddDays(days);
							fam.EventRewards = rewards;
							fam.EventPoints.Clear();
						}
						_conn.Send(PacketType.SC_ANS_GUILD, new PacketWriter().Write(sub).Write(result));
					}
					break;
				case (byte)GUILD_REQ.FAM_EVENT_CALCULATE:
					{
						// After its end the master settles the event: ranks 1-4 by points (equal points share a rank) get their rewards; every member hears it.
						Fam fam = ch.Fam;
						bool ok = fam != null && fam.Master == account.Uid && EventState(fam) == FAM_EVENT_STATE.CALCULATE;
						if (!ok)
						{
							_conn.Send(PacketType.SC_ANS_GUILD, new PacketWriter().Write(sub).Write((byte)2));
							break;
						}
						List<uint> points = fam.EventPoints.Values.Where(p => p > 0).Distinct().OrderByDescending(p => p).ToList();
						foreach (Account member in Members(fam))
						{
							int rank = points.IndexOf(Got(fam.EventPoints, member.Uid));
							if (Got(fam.EventPoints, member.Uid) == 0 || rank < 0 || rank >= 4)
								continue;
							int at = rank * 12 + (member.Character.Gender == (byte)GENDER.FEMALE ? 6 : 0);
							RewardHandlers.Give(member.Character, (eItemType)fam.EventRewards[at], (int)BitConverter.ToUInt32(fam.EventRewards, at + 1));
						}
						fam.EventType = 0;
						fam.EventTitle = string.Empty;
						fam.EventStart = fam.EventEnd = default(DateTime);
						fam.EventRewards = new byte[48];
						fam.EventPoints.Clear();
						ToMembers(fam, PacketType.SC_ANS_GUILD, new PacketWriter().Write(sub).Write((byte)1));
					}
					break;
				default:
					Console.WriteLine("GameServer: fam master request {0} ignored", sub);
					break;
			}
		}

		static uint Got(Dictionary<uint, uint> _points, uint _uid)
		{
			uint points;
			return _points.TryGetValue(_uid, out points) ? points : 0;
		}

		/// <summary> A fam's points are its members' levels, as the fam ranking counts them. </summary>
		uint FamPoints(Fam _fam)
		{
			return (uint)Members(_fam).Sum(a => (long)a.Character.Level);
		}

		Dictionary<int, int> m_FamLevels;

		/// <summary> The fam's level from its points: the highest level of the fam level table (famleveltable, from 0) whose points it has. </summary>
		public uint FamLevel(Fam _fam)
		{
			if (m_FamLevels == null)
				m_FamLevels = m_Host.Table<Dictionary<int, int>>("famleveltable");
			uint points = FamPoints(_fam);
			return (uint)m_FamLevels.Where(l => points >= l.Value).Select(l => l.Key).DefaultIfEmpty(0).Max();
		}

		/// <summary> No event (waiting), running until its end, then waiting for the master to settle it. </summary>
		static FAM_EVENT_STATE EventState(Fam _fam)
		{
			return _fam.EventType == 0 ? FAM_EVENT_STATE.WAITING : DateTime.Now < _fam.EventEnd ? FAM_EVENT_STATE.IN_PROGRESS : FAM_EVENT_STATE.CALCULATE;
		}

		bool FamNameFree(string _name)
		{
			return _name.Length > 0 && _name.Length <= 12 && _name.All(char.IsLetterOrDigit)
				&& !m_Fams.Any(f => string.Equals(f.Name, _name, StringComparison.OrdinalIgnoreCase));
		}

		void LeaveWaiting(Account _account)
		{
			if (_account.Character.FamAsked != null)
				_account.Character.FamAsked.Waiting.Remove(_account.Uid);
			_account.Character.FamAsked = null;
		}

		/// <summary>
		/// CS_REQ_GUILD2, sub-code (GUILDINFO_REQ): 3 the player's fam; 4 a fam by name, then its members (5); 7 ask
		/// to join a fam by uid, 8 take that back; 9 the players asking (master); 10 take one in, 11 turn one away;
		/// 12 leave; 16 and 17 the introduction and the notice (master); 21 the fam's event. Answers repeat the sub-code; the members
		/// hear of who joins and leaves.
		/// </summary>
		void Fam(Connection _conn, PacketReader _pac)
		{
			Account account = Player(_conn, _pac);
			if (account == null) return;
			Character ch = account.Character;
			byte sub = _pac.ReadByte();
			Fam own = ch.Fam;
			bool master = own != null && own.Master == account.Uid;
			PacketWriter answer = new PacketWriter().Write(sub);
			switch (sub)
			{
				case 3:
					{
						// One asking to join shows that fam's uid and name, not yet a member.
						Fam shown = own ?? ch.FamAsked;
						answer.Write((byte)1).Write(own != null).Write(shown != null ? shown.Uid : 0)
							.Write(shown != null ? shown.Name : string.Empty, Name).Write(shown != null ? FamLevel(shown) : 0);
					}
					break;
				case 4:
					{
						string name = _pac.ReadString(Name);
						Fam fam = m_Fams.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
						if (fam == null)
						{
							answer.Write((byte)2);
							break;
						}
						Account head = m_Host.Accounts.Find(fam.Master);
						answer.Write((byte)1).Write(fam.Uid).Write(fam.Name, Name).Write(FamLevel(fam)).Write(FamPoints(fam)).Write(fam.Master)
							.Write(Ch(head) != null ? head.Character.Gender : (byte)0).Write(Ch(head) != null ? head.Character.NickName : string.Empty, Name)
							.Write(Date(fam.Founded), Name).Write(fam.Introduction, FamText).Write(fam.Notice, FamText)
							.Write((uint)MaxFamMembers).Write((uint)fam.Members.Count).Write(string.Empty, Name)
							.Write(fam.Cash).Write(fam.Beat).Write(0u).Write(0u);
						_conn.Send(PacketType.SC_ANS_GUILD2, answer);
						List<Account> members = Members(fam).ToList();
						PacketWriter list = new PacketWriter().Write((byte)5).Write((byte)1).Write((byte)members.Count);
						foreach (Account member in members)
						{
							DateTime seen = member.GameConnection != null ? DateTime.Now : fam.Founded;
							list.Write(member.Uid).Write(member.Character.Gender).Write(member.Character.NickName, Name)
								.Write((byte)(member.GameConnection != null ? 1 : 0)).Write((byte)(member.Uid == fam.Master ? FamGrade.MASTER : FamGrade.NORMAL))
								.Write(Got(fam.Points, member.Uid)).Write((ushort)seen.Year).Write((byte)seen.Month).Write((byte)seen.Day).Write((byte)seen.Hour)
								.Write((byte)seen.Minute).Write((byte)seen.Second).Write(Got(fam.EventPoints, member.Uid));
						}
						_conn.Send(PacketType.SC_ANS_GUILD2, list);
					}
					return;
				case 7:
					{
						uint uid = _pac.ReadUInt32();
						Fam fam = m_Fams.FirstOrDefault(f => f.Uid == uid);
						if (fam == null || own != null || fam.Members.Count >= MaxFamMembers)
						{
							answer.Write((byte)2);
							break;
						}
						LeaveWaiting(account);
						fam.Waiting.Add(account.Uid);
						ch.FamAsked = fam;
						answer.Write((byte)1).Write(fam.Uid).Write(fam.Name, Name);
					}
					break;
				case 8:
					answer.Write((byte)(ch.FamAsked != null ? 1 : 2));
					LeaveWaiting(account);
					break;
				case 9:
					{
						if (!master)
						{
							answer.Write((byte)2);
							break;
						}
						List<Account> waiting = Players(own.Waiting).ToList();
						answer.Write((byte)1).Write((byte)waiting.Count);
						foreach (Account one in waiting)
							answer.Write(one.Uid).Write(one.Character.Gender).Write(one.Character.NickName, Name);
					}
					break;
				case 10:
					{
						Account joining = m_Host.Accounts.Find(_pac.ReadUInt32());
						byte result = !master ? (byte)10 : joining == null || Ch(joining) == null || !own.Waiting.Contains(joining.Uid) ? (byte)2
							: joining.Character.Fam != null ? (byte)4 : own.Members.Count >= MaxFamMembers ? (byte)5 : (byte)1;
						answer.Write(result);
						if (result != 1)
							break;
						LeaveWaiting(joining);
						own.Members.Add(joining.Uid);
						joining.Character.Fam = own;
						answer.Write(joining.Uid).Write(joining.Character.NickName, Name).Write(own.Uid).Write(own.Name, Name);
						_conn.Send(PacketType.SC_ANS_GUILD2, answer);
						ToMembers(own, PacketType.SC_ANS_GUILD2, answer, account);
					}
					return;
				case 11:
					{
						uint uid = _pac.ReadUInt32();
						Account turned = m_Host.Accounts.Find(uid);
						bool ok = master && turned != null && Ch(turned) != null && own.Waiting.Contains(uid);
						answer.Write((byte)(ok ? 1 : master ? 2 : 10));
						if (ok)
						{
							LeaveWaiting(turned);
							answer.Write(uid);
						}
					}
					break;
				case 12:
					{
						// The master hands the fam on before leaving; the last member's leaving ends it.
						if (own == null)
						{
							answer.Write((byte)2);
							break;
						}
						answer.Write((byte)1).Write(account.Uid).Write(ch.NickName, Name);
						ToMembers(own, PacketType.SC_ANS_GUILD2, answer, account);
						own.Members.Remove(account.Uid);
						ch.Fam = null;
						if (own.Members.Count == 0)
							m_Fams.Remove(own);
						else if (master)
							own.Master = own.Members[0];
					}
					break;
				case 16:
				case 17:
					{
						string text = _pac.ReadString(FamText);
						if (!master)
						{
							answer.Write((byte)10);
							break;
						}
						if (sub == 16) own.Introduction = text; else own.Notice = text;
						answer.Write((byte)1).Write(text, FamText);
						ToMembers(own, PacketType.SC_ANS_GUILD2, answer, account);
					}
					break;
				case (byte)GUILDINFO_REQ.FAM_EVENT_DONATE_INFO:
					{
						// The player's fam's event: type, title, state, start, end, the rewards (FamEventInfoData).
						if (own == null)
						{
							answer.Write((byte)7);
							break;
						}
						answer.Write((byte)1).Write(own.EventType).Write(own.EventTitle, Name).Write((byte)EventState(own))
							.Write(Date(own.EventStart), Name).Write(Date(own.EventEnd), Name).Write(own.EventRewards);
					}
					break;
				default:
					Console.WriteLine("GameServer: fam request {0} ignored", sub);
					return;
			}
			_conn.Send(PacketType.SC_ANS_GUILD2, answer);
		}

		/// <summary>
		/// The fam board: 1 write (fam uid, length, text), 2 delete a message (its writer or the master), 3 read (a
		/// player uid, and the message before which to go on, 0 the newest): one answer a message, newest first.
		/// </summary>
		void FamBoard(Connection _conn, PacketReader _pac)
		{
			const int MessagesARead = 10;
			Account account = Player(_conn, _pac);
			if (account == null) return;
			Fam fam = account.Character.Fam;
			byte sub = _pac.ReadByte();
			switch (sub)
			{
				case 1:
					{
						uint famUid = _pac.ReadUInt32();
						string text = ReadText(_pac);
						bool ok = fam != null && fam.Uid == famUid && text.Trim().Length > 0;
						if (ok)
							fam.Board.Add(new Post { Uid = NextId(), Owner = fam.Uid, Writer = account.Uid, WriterName = account.Character.NickName,
								Written = DateTime.Now, Text = text });
						_conn.Send(PacketType.SC_ANS_GUILDBBS, new PacketWriter().Write(sub).Write((byte)(ok ? 1 : 2)));
					}
					break;
				case 2:
					{
						ulong uid = _pac.ReadUInt64();
						Post post = fam != null ? fam.Board.FirstOrDefault(p => p.Uid == uid) : null;
						bool ok = post != null && (post.Writer == account.Uid || fam.Master == account.Uid);
						if (ok)
							fam.Board.Remove(post);
						_conn.Send(PacketType.SC_ANS_GUILDBBS, new PacketWriter().Write(sub).Write((byte)(ok ? 1 : 2)));
					}
					break;
				case 3:
					{
						_pac.ReadUInt32();
						ulong before = _pac.ReadUInt64();
						if (fam == null) return;
						foreach (Post post in Page(fam.Board, before, MessagesARead))
							_conn.Send(PacketType.SC_ANS_GUILDBBS, Message(sub, post));
					}
					break;
				default:
					Console.WriteLine("GameServer: fam board request {0} ignored", sub);
					break;
			}
		}
		#endregion

		#region couple
		// The general item that breaks a couple up at once (BreakupPopup).
		const uint BreakupItem = 48;
		const int TalksARead = 20;

		PacketWriter Partner(PacketWriter _w, Account _a)
		{
			return _w.Write(_a.Uid).Write(_a.Character.NickName, Name).Write(_a.Character.Gender).Write(m_Host.Shop.Outfit(_a.Character), CoupleText).Write(0u);
		}

		static PacketWriter Talk(PacketWriter _w, Post _post)
		{
			return _w.Write(_post.Uid).Write(_post.Owner).Write(_post.Writer).Write(_post.WriterName, Name)
				.Write(Date(_post.Written), Name).Write(_post.Text, CoupleText);
		}

		List<int> m_CoupleLevels;

		/// <summary> The couple's level from its love points: one more for each level's points reached (tbl_couple_level, from 0). </summary>
		uint CoupleLevel(uint _love)
		{
			if (m_CoupleLevels == null)
			{
				string path = Path.Combine(m_Host.DataDir, "Bundles", "binarytable", "tbl_couple_level.txt");
				m_CoupleLevels = (File.Exists(path) ? TableFile.Read(path).Objects[0] as List<int> : null) ?? new List<int> { 0 };
			}
			return (uint)Math.Max(1, m_CoupleLevels.Count(p => _love >= p));
		}

		Couple FindCouple(uint _uid)
		{
			return m_Host.Accounts.All().Where(a => a.Character != null && a.Character.Couple != null)
				.Select(a => a.Character.Couple).FirstOrDefault(c => c.Uid == _uid);
		}

		void EndCouple(Couple _couple)
		{
			foreach (Account a in Players(new[] { _couple.Sender, _couple.Receiver }))
				if (a.Character.Couple == _couple)
					a.Character.Couple = null;
		}

		/// <summary>
		/// Kind (NetComponent_Couple.COUPLE_REQ) first in requests and answers: 1 propose to a uid (the other hears
		/// 2 with the proposer), 3 answer a proposal (both hear the new couple's uid, or the proposer a refusal), 4 a
		/// player's couple, 5 the couple's items, 6-8 and 9-11 read, write and delete the couple's guest book and love
		/// talk (the partner hears a new line at once), 12 the couple's introduction and the items it shows (the partner
		/// hears the couple's data again, as 4), 13 suggest breaking up, 14 break up at once with the break-up item, 15 a
		/// chat line to the partner.
		/// </summary>
		void Couple(Connection _conn, PacketReader _pac)
		{
			Account account = Player(_conn, _pac);
			if (account == null) return;
			Character ch = account.Character;
			byte kind = _pac.ReadByte();
			Couple own = ch.Couple;
			Account partner = own == null ? null : m_Host.Accounts.Find(own.Sender == account.Uid ? own.Receiver : own.Sender);
			PacketWriter answer = new PacketWriter().Write(kind);
			switch (kind)
			{
				case 1:
					{
						Account other = m_Host.Accounts.Find(_pac.ReadUInt32());
						bool ok = own == null && other != null && other != account && Ch(other) != null && other.GameConnection != null
							&& other.Character.Couple == null && !other.Character.Blocks.Contains(account.Uid);
						answer.Write((byte)(ok ? 1 : 2));
						if (ok)
						{
							other.Character.ProposalFrom = account.Uid;
							SendTo(other, PacketType.SC_ANS_COUPLE, new PacketWriter().Write((byte)2).Write(account.Uid).Write(ch.NickName, Name));
						}
					}
					break;
				case 3:
					{
						uint uid = _pac.ReadUInt32();
						bool yes = _pac.ReadBool();
						Account proposer = ch.ProposalFrom == uid ? m_Host.Accounts.Find(uid) : null;
						ch.ProposalFrom = 0;
						if (proposer == null || Ch(proposer) == null || own != null || proposer.Character.Couple != null)
						{
							answer.Write((byte)2);
							break;
						}
						if (!yes)
						{
							answer.Write((byte)2);
							SendTo(proposer, PacketType.SC_ANS_COUPLE, new PacketWriter().Write((byte)1).Write((byte)2));
							break;
						}
						Couple couple = new Couple { Uid = (uint)NextId(), Sender = proposer.Uid, Receiver = account.Uid, Since = DateTime.Now };
						ch.Couple = couple;
						proposer.Character.Couple = couple;
						answer.Write((byte)1).Write(couple.Uid);
						SendTo(proposer, PacketType.SC_ANS_COUPLE, answer);
					}
					break;
				case 4:
					{
						Account whose = m_Host.Accounts.Find(_pac.ReadUInt32());
						CoupleData(answer, Ch(whose) != null ? whose.Character.Couple : null);
					}
					break;
				case 5:
					{
						List<uint> items = own != null ? own.Items : new List<uint>();
						answer.Write((byte)1).Write((byte)items.Count);
						foreach (uint id in items)
							answer.Write(id);
					}
					break;
				case 6:
				case 9:
					{
						uint coupleUid = _pac.ReadUInt32();
						ulong before = _pac.ReadUInt64();
						Couple couple = FindCouple(coupleUid);
						if (couple == null || (kind == 9 && couple != own))
						{
							answer.Write((byte)2);
							break;
						}
						List<Post> talks = Page(kind == 6 ? couple.GuestBook : couple.LoveTalk, before, TalksARead);
						answer.Write((byte)1).Write((byte)talks.Count);
						foreach (Post talk in talks)
							Talk(answer, talk);
					}
					break;
				case 7:
				case 10:
					{
						uint coupleUid = _pac.ReadUInt32();
						string text = _pac.ReadString(CoupleText);
						Couple couple = kind == 10 ? (own != null && own.Uid == coupleUid ? own : null) : FindCouple(coupleUid);
						if (couple == null || text.Trim().Length == 0)
						{
							answer.Write((byte)2);
							break;
						}
						Post post = new Post { Uid = NextId(), Owner = couple.Uid, Writer = account.Uid, WriterName = ch.NickName, Written = DateTime.Now, Text = text };
						(kind == 7 ? couple.GuestBook : couple.LoveTalk).Add(post);
						answer.Write((byte)1);
						// The partner's open couple window shows the new line at once.
						if (kind == 10)
							SendTo(partner, PacketType.SC_ANS_COUPLE, Talk(new PacketWriter().Write((byte)9).Write((byte)1).Write((byte)1), post));
					}
					break;
				case 8:
				case 11:
					{
						ulong uid = _pac.ReadUInt64();
						List<Post> talks = own == null ? null : kind == 8 ? own.GuestBook : own.LoveTalk;
						int removed = talks == null ? 0 : talks.RemoveAll(p => p.Uid == uid);
						answer.Write((byte)(removed > 0 ? 1 : 2));
						if (removed > 0)
							answer.Write(uid);
					}
					break;
				case 12:
					{
						string introduction = _pac.ReadString(CoupleText);
						uint pose = _pac.ReadUInt32(), bg = _pac.ReadUInt32(), skin = _pac.ReadUInt32(), flower = _pac.ReadUInt32();
						if (own != null)
						{
							own.Introduction = introduction;
							own.Pose = pose;
							own.Bg = bg;
							own.Skin = skin;
							own.Flower = flower;
						}
						answer.Write((byte)(own != null ? 1 : 2));
						// The partner's couple data is pushed to him, so his couple window shows the new introduction and items.
						if (own != null && Ch(partner) != null)
							SendTo(partner, PacketType.SC_ANS_COUPLE, CoupleData(new PacketWriter().Write((byte)4), own));
					}
					break;
				case 13:
					{
						bool ok = own != null && own.BreakupSuggester == 0;
						answer.Write((byte)(ok ? 1 : 2));
						if (ok)
						{
							own.BreakupSuggester = account.Uid;
							own.BreakupSuggested = DateTime.Now;
							if (Ch(partner) != null)
								Deliver(partner, new Mail { Index = (long)NextId(), Type = (byte)eMailType.Mail_SuggestBreakup, Sender = ch.NickName, CoupleUid = own.Uid,
									Sent = DateTime.Now, Title = string.Empty, Message = string.Empty });
						}
					}
					break;
				case 14:
					{
						// Accepting the partner's suggestion (CoupleMailPopup) sends this too, and needs no item.
						bool accepting = own != null && partner != null && own.BreakupSuggester == partner.Uid;
						Item item = accepting ? null : ch.ItemsOf(USERINFO_TYPE.GENERAL_INVEN).FirstOrDefault(i => i.Id == BreakupItem && i.Count > 0);
						bool ok = own != null && (accepting || item != null);
						answer.Write((byte)(ok ? 1 : 2));
						if (ok)
						{
							if (item != null && --item.Count == 0)
								ch.Items.Remove(item);
							EndCouple(own);
							if (Ch(partner) != null)
							{
								Deliver(partner, new Mail { Index = (long)NextId(), Type = (byte)eMailType.Mail_NoticeBreakup, Sender = ch.NickName, CoupleUid = own.Uid,
									Sent = DateTime.Now, Title = string.Empty, Message = string.Empty });
								SendTo(partner, PacketType.SC_ANS_COUPLE, answer);
							}
						}
					}
					break;
				case 15:
					{
						string text = _pac.ReadString(CoupleText);
						bool ok = Ch(partner) != null && text.Trim().Length > 0;
						answer.Write((byte)(ok ? 1 : 2));
					}
					break;
				default:
					Console.WriteLine("GameServer: couple request {0} ignored", kind);
					return;
			}
			_conn.Send(PacketType.SC_ANS_COUPLE, answer);
		}

		/// <summary> The answer to 4 (a player's couple): whether there is one, then its data. </summary>
		PacketWriter CoupleData(PacketWriter _answer, Couple _couple)
		{
			Account sender = _couple != null ? m_Host.Accounts.Find(_couple.Sender) : null;
			Account receiver = _couple != null ? m_Host.Accounts.Find(_couple.Receiver) : null;
			bool has = Ch(sender) != null && Ch(receiver) != null;
			_answer.Write((byte)1).Write(has);
			if (has)
			{
				Partner(Partner(_answer.Write(_couple.Uid), sender), receiver).Write(CoupleLevel((uint)_couple.LoveTalk.Count)).Write((uint)_couple.LoveTalk.Count)
					.Write((uint)(DateTime.Now.Date - _couple.Since.Date).TotalDays).Write(Date(_couple.Since), Name)
					.Write(_couple.Introduction, CoupleText).Write(_couple.Flower).Write(_couple.Pose).Write(_couple.Skin).Write(_couple.Bg)
					.Write(_couple.BreakupSuggester).Write(Date(_couple.BreakupSuggested), Name);
			}
			return _answer;
		}

		void Deliver(Account _to, Mail _mail)
		{
			_mail.Receiver = _to.Character.NickName;
			_mail.Expires = _mail.Sent.AddDays(MailKeptDays);
			_to.Character.Mails.Add(_mail);
			SendTo(_to, PacketType.SC_ANS_MAIL, MailNotice(_mail));
		}
		#endregion

		#region boards
		/// <summary>
		/// The free board: request type, board type, then 1 write a text (uid 0, or one's own to edit; title, length, text), 2 delete one's
		/// text, 3 the texts before a uid (0 the newest) with the board's number, one answer a text; 4 comment on a
		/// text (type Like a like, once a player; a text's likes are not among its comments), 5 delete one's comment, 6 a text's
		/// comments, one answer each.
		/// </summary>
		void FreeBoard(Connection _conn, PacketReader _pac)
		{
			const int TextsARead = 10;
			const uint Like = (uint)NetPacket.FreeBBSWriteCommentType.Like;
			Account account = Player(_conn, _pac);
			if (account == null) return;
			Character ch = account.Character;
			byte req = _pac.ReadByte();
			byte board = _pac.ReadByte();
			List<Post> texts;
			if (!m_Boards.TryGetValue(board, out texts))
				m_Boards[board] = texts = new List<Post>();
			PacketWriter answer = new PacketWriter().Write(req).Write(board);
			switch (req)
			{
				case 1:
					{
						// Uid 0 writes a new text, another uid edits one's own text.
						ulong uid = _pac.ReadUInt64();
						string title = _pac.ReadString(200);
						int length = _pac.ReadUInt16();
						string text = _pac.ReadString(1000);
						if (text.Length > length) text = text.Remove(length);
						Post edited = uid == 0 ? null : texts.FirstOrDefault(p => p.Uid == uid && p.Writer == account.Uid);
						bool ok = title.Trim().Length > 0 && text.Trim().Length > 0 && (uid == 0 || edited != null);
						if (ok && edited != null)
						{
							edited.Title = title;
							edited.Text = text;
						}
						else if (ok)
							texts.Add(new Post { Uid = NextId(), Owner = board, Writer = account.Uid, WriterName = ch.NickName, Written = DateTime.Now, Title = title, Text = text });
						answer.Write((byte)(ok ? 1 : 2));
					}
					break;
				case 2:
					{
						ulong uid = _pac.ReadUInt64();
						bool ok = texts.RemoveAll(p => p.Uid == uid && p.Writer == account.Uid) > 0;
						if (ok)
							m_Comments.RemoveAll(c => c.Parent == uid);
						answer.Write((byte)(ok ? 1 : 2));
					}
					break;
				case 3:
					{
						ulong before = _pac.ReadUInt64();
						uint number = _pac.ReadUInt32();
						foreach (Post text in Page(texts, before, TextsARead))
						{
							Account writer = m_Host.Accounts.Find(text.Writer);
							string figure = Ch(writer) != null ? m_Host.Shop.Outfit(writer.Character) : string.Empty;
							PacketWriter entry = new PacketWriter().Write(req).Write(board).Write(number).Write(text.Uid).Write(text.Uid).Write(text.Writer)
								.Write(text.WriterName, Name);
							Text(entry, figure).Write(Date(text.Written), Name).Write(text.Title, 200);
							Text(entry, text.Text).Write((uint)m_Comments.Count(c => c.Parent == text.Uid && c.Kind != Like))
								.Write((uint)m_Comments.Count(c => c.Parent == text.Uid && c.Kind == Like));
							_conn.Send(PacketType.SC_ANS_FREEBBS, entry);
						}
					}
					return;
				case 4:
					{
						ulong textUid = _pac.ReadUInt64();
						_pac.ReadUInt64();
						uint type = _pac.ReadUInt32();
						string text = ReadText(_pac);
						// A like (type Like, no text) is taken once a player.
						bool ok = texts.Any(p => p.Uid == textUid) && (type == Like
							? !m_Comments.Any(c => c.Parent == textUid && c.Writer == account.Uid && c.Kind == Like) : text.Trim().Length > 0);
						if (ok)
							m_Comments.Add(new Post { Uid = NextId(), Parent = textUid, Owner = board, Writer = account.Uid, WriterName = ch.NickName,
								Written = DateTime.Now, Text = text, Kind = type });
						answer.Write((byte)(ok ? 1 : 2));
					}
					break;
				case 5:
					{
						ulong uid = _pac.ReadUInt64();
						answer.Write((byte)(m_Comments.RemoveAll(c => c.Uid == uid && c.Writer == account.Uid) > 0 ? 1 : 2));
					}
					break;
				case 6:
					{
						ulong textUid = _pac.ReadUInt64();
						foreach (Post comment in m_Comments.Where(c => c.Parent == textUid).OrderBy(c => c.Uid))
						{
							Account writer = m_Host.Accounts.Find(comment.Writer);
							// A comment's costume and text lengths count characters, as a text's do.
							string figure = Ch(writer) != null ? m_Host.Shop.Outfit(writer.Character) : string.Empty;
							PacketWriter entry = new PacketWriter().Write(req).Write(board).Write(comment.Parent).Write(comment.Uid).Write(comment.Writer)
								.Write(comment.WriterName, 30).Write((ushort)figure.Length).Write(figure, figure.Length * 2)
								.Write(Date(comment.Written), 30).Write((ushort)comment.Text.Length).Write(comment.Text, comment.Text.Length * 2).Write(comment.Kind);
							_conn.Send(PacketType.SC_ANS_FREEBBS, entry);
						}
					}
					return;
				default:
					Console.WriteLine("GameServer: free board request {0} ignored", req);
					return;
			}
			_conn.Send(PacketType.SC_ANS_FREEBBS, answer);
		}

		/// <summary>
		/// A player's guest book: 1 write in a player's book (uid, length, text), 2 delete an entry (its writer or the
		/// book's owner), 3 read a book (uid, and the entry before which to go on, 0 the newest), one answer an entry;
		/// 4 empty one's own book.
		/// </summary>
		void GuestBook(Connection _conn, PacketReader _pac)
		{
			const int EntriesARead = 10;
			Account account = Player(_conn, _pac);
			if (account == null) return;
			byte sub = _pac.ReadByte();
			switch (sub)
			{
				case 1:
					{
						Account owner = m_Host.Accounts.Find(_pac.ReadUInt32());
						string text = ReadText(_pac);
						bool ok = Ch(owner) != null && text.Trim().Length > 0 && !owner.Character.Blocks.Contains(account.Uid);
						if (ok)
							owner.Character.GuestBook.Add(new Post { Uid = NextId(), Owner = owner.Uid, Writer = account.Uid,
								WriterName = account.Character.NickName, Written = DateTime.Now, Text = text });
						_conn.Send(PacketType.SC_ANS_BBS, new PacketWriter().Write(sub).Write((byte)(ok ? 1 : 2)));
					}
					break;
				case 2:
					{
						ulong uid = _pac.ReadUInt64();
						Account owner = m_Host.Accounts.All().FirstOrDefault(a => a.Character != null && a.Character.GuestBook.Any(p => p.Uid == uid));
						bool ok = owner != null && owner.Character.GuestBook.RemoveAll(p => p.Uid == uid && (p.Writer == account.Uid || owner == account)) > 0;
						_conn.Send(PacketType.SC_ANS_BBS, new PacketWriter().Write(sub).Write((byte)(ok ? 1 : 2)));
					}
					break;
				case 3:
					{
						Account owner = m_Host.Accounts.Find(_pac.ReadUInt32());
						ulong before = _pac.ReadUInt64();
						if (Ch(owner) == null) return;
						foreach (Post post in Page(owner.Character.GuestBook, before, EntriesARead))
							_conn.Send(PacketType.SC_ANS_BBS, Message(sub, post));
					}
					break;
				case 4:
					account.Character.GuestBook.Clear();
					_conn.Send(PacketType.SC_ANS_BBS, new PacketWriter().Write(sub).Write((byte)1));
					break;
				default:
					Console.WriteLine("GameServer: guest book request {0} ignored", sub);
					break;
			}
		}

		#endregion
	}
}
