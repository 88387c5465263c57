// Stand-in for the game's servers: the accounts kept in memory, each with its character, money, items, quests
// and scores, from which every answer is computed. One store a host; the host's lock guards it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace GameServer
{
	public class AccountStore
	{
		// Account ids start here, like the numbers the client shows as its UID.
		private const uint FirstUid = 10001;

		private readonly List<Account> m_Accounts = new List<Account>();

		/// <summary> The account of a device (guest) or of a sign-in id; made on first sight when asked to. </summary>
		public Account Find(string _login, bool _create)
		{
			if (string.IsNullOrEmpty(_login))
				return null;
			Account account = m_Accounts.FirstOrDefault(a => a.Login == _login);
			if (account == null && _create)
			{
				account = new Account((uint)(FirstUid + m_Accounts.Count), _login);
				m_Accounts.Add(account);
			}
			return account;
		}

		public IEnumerable<Account> All()
		{
			return m_Accounts;
		}

		/// <summary> The account whose character has this nickname. </summary>
		public Account FindByNickName(string _nickName)
		{
			return string.IsNullOrEmpty(_nickName) ? null
				: m_Accounts.FirstOrDefault(a => a.Character != null && string.Equals(a.Character.NickName, _nickName, StringComparison.OrdinalIgnoreCase));
		}

		public Account Find(uint _uid)
		{
			return m_Accounts.FirstOrDefault(a => a.Uid == _uid);
		}

		public Account FindByKey(ulong _key)
		{
			return _key == 0 ? null : m_Accounts.FirstOrDefault(a => a.NetworkKey == _key);
		}

		public bool NickNameTaken(string _nickName)
		{
			return m_Accounts.Any(a => a.Character != null && string.Equals(a.Character.NickName, _nickName, StringComparison.OrdinalIgnoreCase));
		}

		public static ulong NewKey()
		{
			byte[] bytes = new byte[8];
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
				rng.GetBytes(bytes);
			return BitConverter.ToUInt64(bytes, 0) | 1;
		}
	}

	public class Account
	{
		public readonly uint Uid;
		/// <summary> The guest's device id, or the sign-in id. </summary>
		public readonly string Login;
		/// <summary> Handed out at each login; every later request carries it. </summary>
		public ulong NetworkKey;
		public Character Character;
		public Connection GameConnection;
		/// <summary> The room the player is in on the game server: 0 the lobby, -1 none. </summary>
		public int RoomNum = -1;

		public Account(uint _uid, string _login)
		{
			Uid = _uid;
			Login = _login;
		}
	}

	public class Character
	{
		public const uint StartLevel = 1;
		public const uint StartGameMoney = 10000;

		public string NickName;
		/// <summary> On the wire numbers of GENDER: 2 male, 3 female. </summary>
		public byte Gender;
		public uint Level = StartLevel;
		public uint Exp;
		public uint Cash;
		public uint GameMoney = StartGameMoney;
		public uint Gold;
		public uint Mileage;
		public uint Stamp;
		public uint InApp;
		public uint InventoryLevel;
		public uint MacroLevel;
		public uint CoordiSlotLevel;
		public uint MaxIQ;
		public uint CurrentIQ;
		/// <summary> The ranking match games played today (the client shows them, up to five, as today's plays). </summary>
		public uint TodayPlayTime { get { return (uint)RankingPlays.Count(d => d == DateTime.Today); } }
		/// <summary> The day of each ranking match game played. </summary>
		public readonly List<DateTime> RankingPlays = new List<DateTime>();
		public uint SeasonPlayTime;
		public uint CouponGauge;
		/// <summary> The ranking match's grade: a new character's is the lowest, 1 (bronze). </summary>
		public uint LadderGrade = 1;
		public uint LadderPoint;
		/// <summary> The bomb mode's games won, drawn and lost. </summary>
		public uint BombWins, BombDraws, BombLosses;
		/// <summary> 0 none, 1 in progress, 2 succeeded, 3 failed. </summary>
		public uint DailyState;
		/// <summary> The stage reached, from 1 as the client counts the stages. </summary>
		public byte DailyStage = 1;
		public uint TitlePrefix, TitleName, TitleSuffix;
		public readonly List<Item> Items = new List<Item>();
		public readonly List<Quest> Quests = new List<Quest>();
		public readonly List<Coupon> Coupons = new List<Coupon>();
		/// <summary> High scores by music id, of the single classic mode and of the bubble mode. </summary>
		public readonly Dictionary<uint, Score> ClassicScores = new Dictionary<uint, Score>();
		public readonly Dictionary<uint, Score> BubbleScores = new Dictionary<uint, Score>();
		/// <summary> Collection uid to the bits of its filled slots. </summary>
		public readonly Dictionary<uint, uint> Collections = new Dictionary<uint, uint>();
		/// <summary> The outfit (CustomFunction.CostumeConverter's text) registered with each collection slot. </summary>
		public readonly Dictionary<KeyValuePair<uint, byte>, string> CollectionOutfits = new Dictionary<KeyValuePair<uint, byte>, string>();
		public Fam Fam;
		/// <summary> The fam the player asked to join, waiting for its master's answer. </summary>
		public Fam FamAsked;
		public Couple Couple;
		/// <summary> The uid of the player whose couple proposal waits for this player's answer. </summary>
		public uint ProposalFrom;
		public readonly List<Post> GuestBook = new List<Post>();
		/// <summary> Account uids: friends, players asking to be friends, blocked players. </summary>
		public readonly List<uint> Friends = new List<uint>();
		public readonly List<uint> FriendRequests = new List<uint>();
		public readonly List<uint> Blocks = new List<uint>();
		public readonly List<Mail> Mails = new List<Mail>();
		/// <summary> The days the player checked in on (the attendance event). </summary>
		public readonly HashSet<DateTime> Attended = new HashSet<DateTime>();
		/// <summary> The profile's introduction, the day the character was made, its profile skin, pose and background. </summary>
		public string Introduce = string.Empty;
		public readonly DateTime Created = DateTime.Now;
		public readonly uint[] ProfileItems = new uint[3];

		public Character(string _nickName, byte _gender)
		{
			NickName = _nickName;
			Gender = _gender;
		}

		public IEnumerable<Item> ItemsOf(USERINFO_TYPE _kind)
		{
			return Items.Where(i => i.Kind == _kind).OrderBy(i => i.Slot);
		}
	}

	/// <summary> An owned item; Kind is the inventory it is listed in (PARTS_INVEN, ACC_INVEN, ...). </summary>
	public class Item
	{
		public USERINFO_TYPE Kind;
		public uint Slot;
		public uint Id;
		public ulong Serial;
		public bool Worn;
		/// <summary> EXPIRE_TYPE: 0 default, 1 no limit (or counted), 2 until Expires. </summary>
		public byte ExpireType;
		/// <summary> Days, or how many for counted items (general, material, profile). </summary>
		public uint Count;
		public DateTime Expires;
		public readonly uint[] Abilities = new uint[5];
		public uint EnchantLevel;
		/// <summary> When the weaving of a blueprint ends. </summary>
		public DateTime WeaveEnds;
	}

	public class Quest
	{
		public uint Slot;
		public uint Id;
		public ulong Serial;
		public bool Complete;
		public bool YearLimit;
		public uint Count;
		public DateTime LimitTime;
		public DateTime CompleteTime;
	}

	public class Coupon
	{
		public uint Slot;
		public uint Id;
		public ulong Uid;
		public bool Used;
		public bool Limited;
		public DateTime Expires;
	}

	public class Score
	{
		public string MusicName;
		public uint HighScore;
		/// <summary> The play of the high score, as the record asked before a game gives it: the outfit worn, then each
		/// mission's report ("outfit/score,judge[,fever],combo/..."); when it was made. </summary>
		public string Detail = string.Empty;
		public DateTime Played;
	}

	public class Fam
	{
		public uint Uid;
		public string Name;
		public uint Master;
		public DateTime Founded;
		public string Introduction = string.Empty;
		public string Notice = string.Empty;
		/// <summary> Set by the operators: the master must give the fam a new name. </summary>
		public bool NamePenalty;
		/// <summary> Account uids of the members and of the players asking to join. </summary>
		public readonly List<uint> Members = new List<uint>();
		public readonly List<uint> Waiting = new List<uint>();
		public readonly List<Post> Board = new List<Post>();
		/// <summary> The fam's purse, filled by its members' donations, and each member's points (all donated) and this event's. </summary>
		public uint Cash, Beat;
		public readonly Dictionary<uint, uint> Points = new Dictionary<uint, uint>();
		public readonly Dictionary<uint, uint> EventPoints = new Dictionary<uint, uint>();
		/// <summary> The fam's event (FAM_EVENT_TYPE, 0 none), its title, start and end, and the rewards of ranks 1-4 (FamEvent_RewardInfo's 48 bytes). </summary>
		public uint EventType;
		public string EventTitle = string.Empty;
		public DateTime EventStart, EventEnd;
		public byte[] EventRewards = new byte[48];
	}

	public class Couple
	{
		public uint Uid;
		/// <summary> The proposer and the one who said yes. </summary>
		public uint Sender, Receiver;
		public DateTime Since;
		public string Introduction = string.Empty;
		/// <summary> The couple items bought by either partner, and those it shows (0 none). </summary>
		public readonly List<uint> Items = new List<uint>();
		public uint Flower, Pose, Skin, Bg;
		public uint BreakupSuggester;
		public DateTime BreakupSuggested;
		public readonly List<Post> LoveTalk = new List<Post>();
		public readonly List<Post> GuestBook = new List<Post>();
	}

	/// <summary> A written entry: of a board, a guest book, a couple's talk, or a comment (Parent the text's uid). </summary>
	public class Post
	{
		public ulong Uid;
		public ulong Parent;
		public uint Owner;
		public uint Writer;
		public string WriterName;
		public DateTime Written;
		public string Title = string.Empty;
		public string Text;
		public uint Kind;
	}

	public class Mail
	{
		public long Index;
		/// <summary> eMailType. </summary>
		public byte Type;
		public string Sender;
		public string Receiver;
		public DateTime Sent;
		/// <summary> When the mail leaves the box. </summary>
		public DateTime Expires;
		public string Title;
		public string Message;
		/// <summary> An attached item (eItemType, id, DAY), 0 for none; Taken once it went to the inventory. </summary>
		public byte ItemType;
		public uint ItemId;
		public byte Days;
		public bool Taken;
		public bool Read;
		/// <summary> The couple a break-up mail is of. </summary>
		public long CoupleUid;
	}
}
