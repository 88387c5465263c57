// Stand-in for the game's log server (src/RecordLog/LogTcpClient.cs): frames of [ushort body size][ushort 1][body],
// the body a uint command: 1 start (the player's uid, a tag of 50 UTF-16 chars), 2 data (ushort size, that many
// bytes of the log), 3 end. Every frame is answered with 4 bytes; at the end the log is kept, whole, as UTF-8 text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	public class PlayLog
	{
		public uint Uid;
		public string Tag;
		public string Text;
	}

	public class LogServer
	{
		const uint CmdStart = 1;
		const uint CmdData = 2;
		const uint CmdEnd = 3;
		const int TagChars = 50;

		readonly TcpListener m_Listener;
		readonly List<PlayLog> m_Logs = new List<PlayLog>();

		public LogServer(int _port)
		{
			m_Listener = new TcpListener(IPAddress.Loopback, _port);
		}

		/// <summary> The logs received whole so far. </summary>
		public List<PlayLog> Logs { get { lock (m_Logs) return new List<PlayLog>(m_Logs); } }

		public void Start()
		{
			m_Listener.Start();
			Thread thread = new Thread(AcceptLoop);
			thread.IsBackground = true;
			thread.Name = "GameServer Log";
			thread.Start();
		}

		public void Stop()
		{
			m_Listener.Stop();
		}

		void AcceptLoop()
		{
			while (true)
			{
				TcpClient client;
				try { client = m_Listener.AcceptTcpClient(); }
				catch (SocketException) { return; }
				catch (ObjectDisposedException) { return; }
				Thread thread = new Thread(() => Serve(client));
				thread.IsBackground = true;
				thread.Start();
			}
		}

		void Serve(TcpClient _client)
		{
			PlayLog log = null;
			MemoryStream text = new MemoryStream();
			try
			{
				using (_client)
				{
					NetworkStream stream = _client.GetStream();
					byte[] head = new byte[4];
					while (ReadFully(stream, head))
					{
						byte[] body = new byte[BitConverter.ToUInt16(head, 0)];
						if (!ReadFully(stream, body) || body.Length < 4)
							return;
						uint cmd = BitConverter.ToUInt32(body, 0);
						if (cmd == CmdStart && body.Length >= 8)
						{
							string tag = Encoding.Unicode.GetString(body, 8, Math.Min(TagChars * 2, body.Length - 8));
							log = new PlayLog { Uid = BitConverter.ToUInt32(body, 4), Tag = tag.Split('\0')[0] };
							text.SetLength(0);
						}
						else if (cmd == CmdData && log != null && body.Length >= 6)
							text.Write(body, 6, Math.Min(BitConverter.ToUInt16(body, 4), body.Length - 6));
						else if (cmd == CmdEnd && log != null)
						{
							log.Text = Encoding.UTF8.GetString(text.ToArray());
							lock (m_Logs) m_Logs.Add(log);
							Console.WriteLine("GameServer: log server keeps a play log of {0} bytes from uid {1} ({2})", text.Length, log.Uid, log.Tag);
							log = null;
						}
						stream.Write(BitConverter.GetBytes(cmd), 0, 4);
					}
				}
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
		}

		static bool ReadFully(Stream _stream, byte[] _buffer)
		{
			int read = 0;
			while (read < _buffer.Length)
			{
				int n = _stream.Read(_buffer, read, _buffer.Length - read);
				if (n <= 0)
					return false;
				read += n;
			}
			return true;
		}
	}
}
