// Stand-in for the game's servers: the host (master, login and game server listeners on 127.0.0.1, the asset
// server beside them) and one client connection with the wire of src/Packet.cs and src/NetClient.cs:
// [ushort size][ushort type][body], little-endian, the key exchange of src/SecureKey.cs (this side is the
// sender of src/DrmCrypto.cs) and ARC4 with random tail bytes for every type the client registers as encrypted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace GameServer
{
	public delegate void PacketHandler(Connection _conn, PacketReader _pac);

	public enum ServerRole { Master, Login, Game }

	public class GameServerHost : IDisposable
	{
		public const int DefaultBasePort = 15100;

		/// <summary> Every handler runs under this lock, so the account state needs no other. </summary>
		public readonly object Sync = new object();
		public readonly AccountStore Accounts = new AccountStore();
		public readonly string DataDir;
		public readonly RoomHandlers Rooms;
		/// <summary> The dance games of the started rooms. </summary>
		public readonly IngameHandlers Ingame;
		public readonly ShopHandlers Shop;
		public readonly RewardHandlers Rewards;
		public readonly SocialHandlers Social;

		private readonly int m_BasePort;
		private readonly Dictionary<ServerRole, Dictionary<ushort, PacketHandler>> m_Handlers = new Dictionary<ServerRole, Dictionary<ushort, PacketHandler>>();
		private readonly List<TcpListener> m_Listeners = new List<TcpListener>();
		private readonly List<Connection> m_Connections = new List<Connection>();
		private AssetServer m_Assets;
		public AssetServer Assets { get { return m_Assets; } }
		private LogServer m_Log;
		private bool m_Disposed;

		public int MasterPort { get { return m_BasePort; } }
		public int LoginPort { get { return m_BasePort + 1; } }
		public int GamePort { get { return m_BasePort + 2; } }
		public int HttpPort { get { return m_BasePort + 3; } }
		public int LogPort { get { return m_BasePort + 4; } }
		/// <summary> The play logs the log server received. </summary>
		public List<PlayLog> PlayLogs { get { return m_Log != null ? m_Log.Logs : new List<PlayLog>(); } }

		public GameServerHost(int basePort)
		{
			// The server list carries the game port as a signed 16-bit number (NetComponent_ReqServerList).
			if (basePort < 1 || basePort + 4 > short.MaxValue)
				throw new ArgumentOutOfRangeException("basePort", "the ports must stay below 32768");
			m_BasePort = basePort;
			DataDir = Path.Combine(Path.GetDirectoryName(typeof(GameServerHost).Assembly.Location), "Data");
			foreach (ServerRole role in Enum.GetValues(typeof(ServerRole)))
				m_Handlers[role] = new Dictionary<ushort, PacketHandler>();
			new LoginHandlers(this);
			new GameHandlers(this);
			new LobbyHandlers(this);
			Social = new SocialHandlers(this);
			Rooms = new RoomHandlers(this);
			Ingame = new IngameHandlers(this);
			// Before QuizHandlers, which hands on the rankings it does not answer.
			Rewards = new RewardHandlers(this);
			// Last: it hands on the requests of other areas that share a packet type with the quiz modes.
			new QuizHandlers(this);
			Shop = new ShopHandlers(this);
			new LadderHandlers(this);
		}

		public void On(ServerRole _role, PacketType _type, PacketHandler _handler)
		{
			m_Handlers[_role][(ushort)_type] = _handler;
		}

		/// <summary> A table of the client's table bundle, read from its data file (an empty one where there is none). </summary>
		public T Table<T>(string _name) where T : new()
		{
			string file = Path.Combine(DataDir, "Bundles", "binarytable", _name + ".txt");
			return File.Exists(file) ? (T)TableFile.Read(file).Objects[0] : new T();
		}

		/// <summary> The handler now registered for a type, or null: a later area may hand on what is not its own. </summary>
		public PacketHandler Handler(ServerRole _role, PacketType _type)
		{
			PacketHandler handler;
			return m_Handlers[_role].TryGetValue((ushort)_type, out handler) ? handler : null;
		}

		public void Start()
		{
			Listen(ServerRole.Master, MasterPort);
			Listen(ServerRole.Login, LoginPort);
			Listen(ServerRole.Game, GamePort);
			m_Assets = new AssetServer(HttpPort, DataDir);
			m_Assets.Start();
			m_Log = new LogServer(LogPort);
			m_Log.Start();
		}

		private void Listen(ServerRole _role, int _port)
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, _port);
			listener.Start();
			m_Listeners.Add(listener);
			Thread thread = new Thread(() => AcceptLoop(listener, _role));
			thread.IsBackground = true;
			thread.Name = "GameServer " + _role;
			thread.Start();
		}

		private void AcceptLoop(TcpListener _listener, ServerRole _role)
		{
			while (true)
			{
				TcpClient client;
				try { client = _listener.AcceptTcpClient(); }
				catch (SocketException) { return; }
				catch (ObjectDisposedException) { return; }
				Connection conn = new Connection(this, _role, client);
				lock (Sync)
				{
					if (m_Disposed) { client.Close(); return; }
					m_Connections.Add(conn);
				}
				conn.Start();
			}
		}

		/// <summary> The game-server connections now open, each with the account logged in on it (or none yet). </summary>
		public List<Connection> GameConnections()
		{
			return m_Connections.Where(c => c.Role == ServerRole.Game).ToList();
		}

		internal void Dispatch(Connection _conn, ushort _type, PacketReader _pac)
		{
			PacketHandler handler;
			lock (Sync)
			{
				if (m_Handlers[_conn.Role].TryGetValue(_type, out handler))
				{
					try { handler(_conn, _pac); }
					catch (Exception e) { Console.WriteLine("GameServer: {0} failed on {1}", TypeName(_type), e); }
				}
				else
					Console.WriteLine("GameServer: {0} server ignores {1} ({2} bytes)", _conn.Role, TypeName(_type), _pac.Length);
			}
		}

		internal void Closed(Connection _conn)
		{
			lock (Sync)
			{
				m_Connections.Remove(_conn);
				if (_conn.Account != null && _conn.Role == ServerRole.Game && _conn.Account.GameConnection == _conn)
				{
					Rooms.Dropped(_conn.Account);
					_conn.Account.GameConnection = null;
					_conn.Account.RoomNum = -1;
					Social.LoggedIn(_conn.Account, false);
				}
			}
		}

		internal static string TypeName(ushort _type)
		{
			return Enum.IsDefined(typeof(PacketType), (PacketType)_type) ? ((PacketType)_type).ToString() : _type.ToString();
		}

		/// <summary> Closes every client connection and keeps listening: to the game, a lost connection. </summary>
		public void CloseClients()
		{
			List<Connection> open;
			lock (Sync)
				open = new List<Connection>(m_Connections);
			foreach (Connection conn in open)
				conn.Close();
		}

		public void Dispose()
		{
			lock (Sync)
			{
				if (m_Disposed) return;
				m_Disposed = true;
			}
			foreach (TcpListener listener in m_Listeners)
				listener.Stop();
			CloseClients();
			if (m_Assets != null)
				m_Assets.Stop();
			if (m_Log != null)
				m_Log.Stop();
		}
	}

	/// <summary> One client on one of the three listeners. </summary>
	public class Connection
	{
		static readonly HashSet<ushort> PlainTypes = new HashSet<ushort>(new[] { PacketType.NONE, PacketType.CS_REQ_MASTERSERVER,
			PacketType.SC_ANS_MASTERSERVER, PacketType.CS_REQ_KEY, PacketType.SC_ANS_INTERIMKEY, PacketType.CS_REQ_INTERIMKEY,
			PacketType.SC_ANS_KEY }.Select(t => (ushort)t));

		public readonly GameServerHost Host;
		public readonly ServerRole Role;
		/// <summary> The account logged in on this connection. </summary>
		public Account Account;

		private readonly TcpClient m_Client;
		private readonly NetworkStream m_Stream;
		private readonly object m_SendLock = new object();
		private readonly DrmCrypto m_Dh = new DrmCrypto();
		private ARCFour m_RecvArc = new ARCFour(Encoding.ASCII.GetBytes("ARC4_INITIAL_KEY"));
		private ARCFour m_SendArc = new ARCFour(Encoding.ASCII.GetBytes("ARC4_INITIAL_KEY"));
		private bool m_Closed;

		public Connection(GameServerHost _host, ServerRole _role, TcpClient _client)
		{
			Host = _host;
			Role = _role;
			m_Client = _client;
			m_Client.NoDelay = true;
			m_Stream = _client.GetStream();
		}

		public void Start()
		{
			Thread thread = new Thread(ReadLoop);
			thread.IsBackground = true;
			thread.Name = "GameServer " + Role + " client";
			thread.Start();
		}

		private static bool IsEncrypted(ushort _type)
		{
			return Enum.IsDefined(typeof(PacketType), (PacketType)_type) && !PlainTypes.Contains(_type);
		}

		private void ReadLoop()
		{
			try
			{
				byte[] head = new byte[4];
				while (ReadFully(head))
				{
					ushort size = BitConverter.ToUInt16(head, 0);
					ushort type = BitConverter.ToUInt16(head, 2);
					byte[] body = new byte[size];
					if (!ReadFully(body))
						break;
					if (IsEncrypted(type))
						body = Decrypt(body);
					PacketReader pac = new PacketReader(body);
					if (type == (ushort)PacketType.CS_REQ_KEY)
						SendInterimKey();
					else if (type == (ushort)PacketType.CS_REQ_INTERIMKEY)
						FinishKey(pac);
					else
						Host.Dispatch(this, type, pac);
				}
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
			catch (Exception e)
			{
				Console.WriteLine("GameServer: {0} connection ends on {1}", Role, e);
			}
			Close();
		}

		private bool ReadFully(byte[] _buffer)
		{
			int read = 0;
			while (read < _buffer.Length)
			{
				int n = m_Stream.Read(_buffer, read, _buffer.Length - read);
				if (n <= 0)
					return false;
				read += n;
			}
			return true;
		}

		// SecureLevel01 of src/Secure.cs: one key-stream byte gives the tail length (its top 3 bits), then the
		// body and the tail go through the same stream.
		private byte[] Decrypt(byte[] _body)
		{
			byte[] rb = new byte[1];
			m_RecvArc.Decrypt(rb, rb, 1);
			int tail = (rb[0] >> 5) & 7;
			m_RecvArc.Decrypt(_body, _body, _body.Length);
			byte[] plain = new byte[Math.Max(0, _body.Length - tail)];
			Array.Copy(_body, plain, plain.Length);
			return plain;
		}

		private byte[] Encrypt(byte[] _body)
		{
			byte[] rb = new byte[1];
			m_SendArc.Encrypt(rb, rb, 1);
			int tail = (rb[0] >> 5) & 7;
			byte[] rand = new byte[_body.Length + tail];
			Array.Copy(_body, rand, _body.Length);
			m_SendArc.Encrypt(rand, rand, rand.Length);
			return rand;
		}

		// Key exchange (NetComponent_SecurityKey): the primes and this side's interim key go out; the client
		// answers with its interim key and the MD5 of the key it reached, and both sides key ARC4 with it.
		private void SendInterimKey()
		{
			long generator = 0, modulus = 0, interim = 0;
			m_Dh.CreateKeys(ref generator, ref modulus);
			m_Dh.CreateSenderInterKey(ref interim);
			Send(PacketType.SC_ANS_INTERIMKEY, new PacketWriter().Write(generator).Write(modulus).Write(interim));
		}

		private void FinishKey(PacketReader _pac)
		{
			long recipientInterim = _pac.ReadInt64();
			byte[] hash = _pac.ReadBytes(16);
			long key = 0;
			m_Dh.CreateSenderEncryptionKey(ref key, recipientInterim);
			byte[] keyBytes = BitConverter.GetBytes(key);
			bool ok;
			using (MD5 md5 = MD5.Create())
				ok = md5.ComputeHash(keyBytes).SequenceEqual(hash);
			lock (m_SendLock)
			{
				Send(PacketType.SC_ANS_KEY, new PacketWriter().Write(ok));
				if (ok)
				{
					m_RecvArc.Init(keyBytes);
					m_SendArc.Init(keyBytes);
				}
			}
		}

		public void Send(PacketType _type, PacketWriter _body)
		{
			ushort type = (ushort)_type;
			lock (m_SendLock)
			{
				if (m_Closed) return;
				byte[] body = _body.ToArray();
				if (IsEncrypted(type))
					body = Encrypt(body);
				byte[] frame = new byte[4 + body.Length];
				Array.Copy(BitConverter.GetBytes((ushort)body.Length), 0, frame, 0, 2);
				Array.Copy(BitConverter.GetBytes(type), 0, frame, 2, 2);
				Array.Copy(body, 0, frame, 4, body.Length);
				try { m_Stream.Write(frame, 0, frame.Length); }
				catch (IOException) { }
				catch (ObjectDisposedException) { }
			}
		}

		public void Close()
		{
			lock (m_SendLock)
			{
				if (m_Closed) return;
				m_Closed = true;
			}
			m_Client.Close();
			Host.Closed(this);
		}
	}

	/// <summary> Reads a body the way src/Packet.cs does: little-endian numbers, strings as fixed UTF-16 fields cut at '\0'. </summary>
	public class PacketReader
	{
		private readonly byte[] m_Data;
		private int m_Pos;

		public PacketReader(byte[] _data) { m_Data = _data; }

		public int Length { get { return m_Data.Length; } }
		/// <summary> The bytes not read yet. </summary>
		public int Remaining { get { return Math.Max(0, m_Data.Length - m_Pos); } }

		/// <summary> A reader at the same place, to look ahead without moving this one. </summary>
		public PacketReader Copy() { return new PacketReader(m_Data) { m_Pos = m_Pos }; }

		public byte[] ReadBytes(int _size)
		{
			// Like Packet, reading past the body gives zeros rather than failing.
			byte[] result = new byte[_size];
			int n = Math.Max(0, Math.Min(_size, m_Data.Length - m_Pos));
			Array.Copy(m_Data, Math.Min(m_Pos, m_Data.Length), result, 0, n);
			m_Pos += _size;
			return result;
		}

		public byte ReadByte() { return ReadBytes(1)[0]; }
		public bool ReadBool() { return ReadByte() != 0; }
		public short ReadInt16() { return BitConverter.ToInt16(ReadBytes(2), 0); }
		public ushort ReadUInt16() { return BitConverter.ToUInt16(ReadBytes(2), 0); }
		public int ReadInt32() { return BitConverter.ToInt32(ReadBytes(4), 0); }
		public uint ReadUInt32() { return BitConverter.ToUInt32(ReadBytes(4), 0); }
		public long ReadInt64() { return BitConverter.ToInt64(ReadBytes(8), 0); }
		public ulong ReadUInt64() { return BitConverter.ToUInt64(ReadBytes(8), 0); }

		public string ReadString(int _size)
		{
			string text = Encoding.Unicode.GetString(ReadBytes(_size));
			int end = text.IndexOf('\0');
			return end >= 0 ? text.Remove(end) : text;
		}
	}

	/// <summary> Writes a body the way src/Packet.cs does; fixed strings are UTF-16, zero-padded or cut to the size. </summary>
	public class PacketWriter
	{
		private readonly MemoryStream m_Data = new MemoryStream();

		public PacketWriter Write(byte[] _data) { m_Data.Write(_data, 0, _data.Length); return this; }
		public PacketWriter Write(byte _value) { m_Data.WriteByte(_value); return this; }
		public PacketWriter Write(bool _value) { return Write(BitConverter.GetBytes(_value)); }
		public PacketWriter Write(short _value) { return Write(BitConverter.GetBytes(_value)); }
		public PacketWriter Write(ushort _value) { return Write(BitConverter.GetBytes(_value)); }
		public PacketWriter Write(int _value) { return Write(BitConverter.GetBytes(_value)); }
		public PacketWriter Write(uint _value) { return Write(BitConverter.GetBytes(_value)); }
		public PacketWriter Write(long _value) { return Write(BitConverter.GetBytes(_value)); }
		public PacketWriter Write(ulong _value) { return Write(BitConverter.GetBytes(_value)); }

		public PacketWriter Write(string _value, int _size)
		{
			byte[] field = new byte[_size];
			if (_value != null)
			{
				byte[] text = Encoding.Unicode.GetBytes(_value);
				Array.Copy(text, field, Math.Min(text.Length, _size));
			}
			return Write(field);
		}

		public byte[] ToArray() { return m_Data.ToArray(); }
	}
}
