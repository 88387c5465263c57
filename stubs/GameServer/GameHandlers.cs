// Stand-in for the game's servers: the game server's session (network key login, alive check, logout),
// character creation and connection health (ping, latency, server time).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public class GameHandlers
	{
		// Sub-types of CS_REQ_NETWORKKEY.
		const byte KeyConfirm = 2;
		const byte KeyLogout = 3;
		const byte KeyLogin = 4;

		// Answers of the game-server login (NetComponent_ConnectGameServer): 1 in, 2 in without a character
		// (the client goes to gender selection), 3 unknown, 4 another version.
		const byte LoginIn = 1;
		const byte LoginNoCharacter = 2;
		const byte LoginUnknown = 3;
		const byte LoginVersion = 4;
		/// <summary> How long an older session of an account that logged in again is kept open to hear of it. </summary>
		const int OlderCloseMs = 5000;
		// No restriction (6 would block chat).
		const byte RestrictNone = 1;

		// Answers of character creation, on the numbers the nickname change answers with (NetComponent_ItemUse),
		// each shown as TextEnum.CreateCharacter_Error_*: 3 CreatedCharacter, 4 Duplication, 5 UnfitForUseName,
		// 6 ProhibitionName.
		const byte CreateOk = 1;
		const byte CreateFailed = 2;
		const byte CreateHasCharacter = 3;
		const byte CreateTaken = 4;
		const byte CreateUnfit = 5;
		const byte CreateProhibited = 6;
		const int NickNameMaxLength = 12;
		List<string> m_AbusiveNames;

		const byte Male = (byte)GENDER.MALE;
		const byte Female = (byte)GENDER.FEMALE;

		// How long after the latency report a game starts, beyond the player's own ping.
		public const int StartDelayMs = 3000;

		readonly GameServerHost m_Host;

		public GameHandlers(GameServerHost _host)
		{
			m_Host = _host;
			_host.On(ServerRole.Game, PacketType.CS_REQ_NETWORKKEY, NetworkKey);
			_host.On(ServerRole.Game, PacketType.CS_REQ_CREATECHARACTER, CreateCharacter);
			_host.On(ServerRole.Game, PacketType.CS_REQ_PING, Ping);
			_host.On(ServerRole.Game, PacketType.CS_REQ_LATENCY, Latency);
			_host.On(ServerRole.Game, PacketType.CS_REQ_STANDARDTIME, StandardTime);
		}

		/// <summary>
		/// Reads the network key that starts a request and gives the connection's account when it matches; a wrong
		/// key is logged and the request dropped.
		/// </summary>
		public static Account KeyedAccount(Connection _conn, PacketReader _pac)
		{
			ulong key = _pac.ReadUInt64();
			if (_conn.Account != null && _conn.Account.NetworkKey == key)
				return _conn.Account;
			Console.WriteLine("GameServer: {0} server drops a request with a network key it did not hand out", _conn.Role);
			return null;
		}

		void NetworkKey(Connection _conn, PacketReader _pac)
		{
			byte sub = _pac.ReadByte();
			switch (sub)
			{
				case KeyLogin: GameLogin(_conn, _pac); break;
				case KeyConfirm:
					{
						ulong key = _pac.ReadUInt64();
						bool ok = _conn.Account != null && _conn.Account.NetworkKey == key;
						_conn.Send(PacketType.SC_ANS_NETWORKKEY, new PacketWriter().Write(KeyConfirm).Write((byte)(ok ? 1 : 2))
							.Write(ok ? key : 0UL));
					}
					break;
				case KeyLogout:
					{
						// Also sent on a fresh connection at the next start, to end a session left behind
						// (NetScenario_DisconnectGameServer): the key alone names the account.
						Account account = m_Host.Accounts.FindByKey(_pac.ReadUInt64());
						if (account != null)
						{
							EndOlderSession(account, _conn);
							m_Host.Rooms.Dropped(account);
							if (account.GameConnection != null)
								m_Host.Social.LoggedIn(account, false);
							account.GameConnection = null;
							account.RoomNum = -1;
						}
						_conn.Account = null;
						_conn.Send(PacketType.SC_ANS_NETWORKKEY, new PacketWriter().Write(KeyLogout).Write((byte)(account != null ? 1 : 2)));
					}
					break;
				default:
					Console.WriteLine("GameServer: network-key request of sub-type {0} ignored", sub);
					break;
			}
		}

		/// <summary>
		/// Email, device id and unique id, then the client's version. The account must have logged in at the login
		/// server, whose key it gets back; an older session of the account is told and closed.
		/// </summary>
		void GameLogin(Connection _conn, PacketReader _pac)
		{
			string email = _pac.ReadString(200);
			string udid = _pac.ReadString(200);
			string unique = _pac.ReadString(200);
			string version = _pac.ReadString(100);
			Account account = m_Host.Accounts.Find(string.IsNullOrEmpty(udid) ? unique : udid, false);

			byte result;
			if (account == null || account.NetworkKey == 0)
				result = LoginUnknown;
			else if (version != global::Version.NowVersion)
				result = LoginVersion;
			else
				result = account.Character != null ? LoginIn : LoginNoCharacter;

			PacketWriter answer = new PacketWriter().Write(KeyLogin).Write(result);
			if (result == LoginIn || result == LoginNoCharacter)
			{
				EndOlderSession(account, _conn);
				account.GameConnection = _conn;
				_conn.Account = account;
				answer.Write(account.NetworkKey).Write((byte)0).Write(string.Empty, 60).Write(string.Empty, 60)
					.Write(RestrictNone).Write(string.Empty, 1000);
			}
			_conn.Send(PacketType.SC_ANS_NETWORKKEY, answer);
			// The messenger's login notice comes first of the player's messenger answers (sub-type 1, name, 1 in).
			if (result == LoginIn)
			{
				_conn.Send(PacketType.SC_ANS_MSN, new PacketWriter().Write((byte)1).Write(account.Character.NickName, 60).Write((byte)1));
				m_Host.Social.LoggedIn(account, true);
			}
		}

		/// <summary>
		/// The account's session on another connection (another device, or one that started again): it hears of the new
		/// login from the messenger's login answer (sub-type 1, name, 2 logged in elsewhere) and closes itself; the session
		/// is dropped now and its connection closed a moment later (closed at once, the answer could be lost).
		/// </summary>
		void EndOlderSession(Account _account, Connection _conn)
		{
			Connection older = _account.GameConnection;
			if (older == null || older == _conn) return;
			older.Send(PacketType.SC_ANS_MSN, new PacketWriter().Write((byte)1)
				.Write(_account.Character != null ? _account.Character.NickName : string.Empty, 60).Write((byte)2));
			m_Host.Closed(older);
			System.Threading.Tasks.Task.Delay(OlderCloseMs).ContinueWith(t => older.Close());
		}

		/// <summary> Network key, gender (2 male, 3 female), nickname (60 bytes). The answer: result, then nickname and gender. </summary>
		void CreateCharacter(Connection _conn, PacketReader _pac)
		{
			Account account = KeyedAccount(_conn, _pac);
			if (account == null) return;
			byte gender = _pac.ReadByte();
			string nickName = _pac.ReadString(60);

			byte result;
			if (account.Character != null)
				result = CreateHasCharacter;
			else if (gender != Male && gender != Female)
				result = CreateFailed;
			else if (nickName.Length == 0 || nickName.Length > NickNameMaxLength || !nickName.All(char.IsLetterOrDigit))
				result = CreateUnfit;
			else if (AbusiveNames().Any(w => nickName.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0))
				result = CreateProhibited;
			else if (m_Host.Accounts.NickNameTaken(nickName))
				result = CreateTaken;
			else
				result = CreateOk;

			PacketWriter answer = new PacketWriter().Write(result);
			if (result == CreateOk)
			{
				account.Character = new Character(nickName, gender);
				m_Host.Shop.GiveStartingOutfit(account.Character);
				answer.Write(nickName, 60).Write(gender);
			}
			_conn.Send(PacketType.SC_ANS_CREATECHARACTER, answer);
		}

		/// <summary> The words a nickname may not hold: the game's own name table (abusivename), as the client reads it. </summary>
		List<string> AbusiveNames()
		{
			return m_AbusiveNames ?? (m_AbusiveNames = m_Host.Table<List<string>>("abusivename"));
		}

		/// <summary> The ping comes straight back under its own type. </summary>
		void Ping(Connection _conn, PacketReader _pac)
		{
			_conn.Send(PacketType.CS_REQ_PING, new PacketWriter());
		}

		/// <summary> The player's ping; the answer is when the game starts, on the server's clock. </summary>
		void Latency(Connection _conn, PacketReader _pac)
		{
			if (KeyedAccount(_conn, _pac) == null) return;
			uint ping = _pac.ReadUInt32();
			DateTime start = DateTime.Now.AddMilliseconds(StartDelayMs + ping);
			_conn.Send(PacketType.SC_NOTIFY_LATENCY, new PacketWriter().Write(start.ToString("yyyy/MM/dd-HH:mm:ss:fff"), 60));
		}

		void StandardTime(Connection _conn, PacketReader _pac)
		{
			if (KeyedAccount(_conn, _pac) == null) return;
			DateTime now = DateTime.Now;
			_conn.Send(PacketType.SC_ANS_STANDARDTIME, new PacketWriter().Write(now.Year).Write(now.Month).Write(now.Day)
				.Write(now.Hour).Write(now.Minute).Write(now.Second).Write(now.Millisecond));
		}
	}
}
