// Stand-in for the game's servers: the master server (which login server and update address serve this
// version) and the login server (login, the game-server list, the update information); the game server gives the list too.
using System;
using System.IO;
using System.Linq;

namespace GameServer
{
	public class LoginHandlers
	{
		// Answer codes of NetComponent_ConnectLoginServer.
		const byte LoginSuccess = 1;
		const byte LoginNoAccount = 2;
		// ConnectionError.ServerInspection: the client then asks for the update information and shows its notice.
		const byte LoginInspection = 11;

		// The server list accepts ids 1000 to 1099 only (NetComponent_ReqServerList).
		internal const uint GameServerUid = 1000;
		const string GameServerName = "Stand-in 1";

		readonly GameServerHost m_Host;

		public LoginHandlers(GameServerHost _host)
		{
			m_Host = _host;
			_host.On(ServerRole.Master, PacketType.CS_REQ_MASTERSERVER, MasterServer);
			_host.On(ServerRole.Login, PacketType.CS_REQ_LOGIN, Login);
			_host.On(ServerRole.Login, PacketType.CS_REQ_SERVERLIST, ServerList);
			// The lobby's server change asks the game server it is on (MenuBar_Lobby.ServerChange).
			_host.On(ServerRole.Game, PacketType.CS_REQ_SERVERLIST, ServerList);
			_host.On(ServerRole.Login, PacketType.CS_REQ_UPDATEINFO, UpdateInfo);
		}

		/// <summary> "version/ip/type" entries split by ';'; a DEV entry for this build, at the asset server's address. </summary>
		void MasterServer(Connection _conn, PacketReader _pac)
		{
			string info = string.Format("{0}/127.0.0.1:{1}/DEV", Version.NowBundleCode, m_Host.HttpPort);
			_conn.Send(PacketType.SC_ANS_MASTERSERVER, new PacketWriter().Write((short)info.Length).Write(info, info.Length * 2));
		}

		/// <summary>
		/// Sub-type 2 with email, device id, unique id, OS, platform, device id, hash (fixed UTF-16 fields). A guest
		/// gets the account of its device id, made on first login; other platforms have no account here.
		/// </summary>
		void Login(Connection _conn, PacketReader _pac)
		{
			if (_pac.ReadByte() != 2) return;
			_pac.ReadString(200);
			string udid = _pac.ReadString(200);
			_pac.ReadString(200);
			_pac.ReadString(200);
			string platform = _pac.ReadString(200);

			PacketWriter answer = new PacketWriter().Write((byte)2);
			string notice;
			if (m_Host.Assets != null && m_Host.Assets.UnderInspection(udid, out notice))
			{
				_conn.Send(PacketType.SC_ANS_LOGIN, answer.Write(LoginInspection));
				return;
			}
			Account account = platform == "Guest" ? m_Host.Accounts.Find(udid, true) : null;
			if (account == null)
			{
				_conn.Send(PacketType.SC_ANS_LOGIN, answer.Write(LoginNoAccount));
				return;
			}
			account.NetworkKey = AccountStore.NewKey();
			_conn.Account = account;
			answer.Write(LoginSuccess).Write(account.Uid).Write(account.NetworkKey);
			// A new account has no level yet: the answer then stops after the key.
			if (account.Character != null)
				answer.Write(account.Character.Level);
			_conn.Send(PacketType.SC_ANS_LOGIN, answer);
		}

		/// <summary> The game servers, then an empty list that ends it. </summary>
		void ServerList(Connection _conn, PacketReader _pac)
		{
			if (GameHandlers.KeyedAccount(_conn, _pac) == null) return;
			int users = m_Host.GameConnections().Count(c => c.Account != null);
			PacketWriter list = new PacketWriter().Write((ushort)1)
				.Write(GameServerUid).Write(GameServerName, 100).Write("127.0.0.1", 200).Write((short)m_Host.GamePort).Write(users);
			_conn.Send(PacketType.SC_ANS_SERVERLIST, list);
			_conn.Send(PacketType.SC_ANS_SERVERLIST, new PacketWriter().Write((ushort)0));
		}

		/// <summary>
		/// The bundle this server wants (this build's), the resource version (the data files' newest time), and whether
		/// updateinfo.txt puts the servers under inspection, with its notice. Also asked by a player whose login the
		/// inspection refused, who holds no key.
		/// </summary>
		void UpdateInfo(Connection _conn, PacketReader _pac)
		{
			_pac.ReadUInt64();
			DateTime newest = Directory.Exists(m_Host.DataDir)
				? Directory.GetFiles(m_Host.DataDir, "*", SearchOption.AllDirectories).Select(File.GetLastWriteTimeUtc).DefaultIfEmpty().Max()
				: DateTime.MinValue;
			string notice = string.Empty;
			bool inspection = m_Host.Assets != null && m_Host.Assets.UnderInspection(_conn.Account != null ? _conn.Account.Login : string.Empty, out notice);
			if (!inspection) notice = string.Empty;
			_conn.Send(PacketType.SC_ANS_UPDATEINFO, new PacketWriter().Write((uint)Version.NowBundleCode)
				.Write(newest.ToString("yyyyMMddHHmmss"), 40).Write(inspection).Write((ushort)notice.Length).Write(notice, notice.Length * 2));
		}
	}
}
