/*
 * Uploads a log, either a file's bytes or a UTF-8 string, to a log server over TCP. Each
 * constructor splits the log into chunks of at most 4096 bytes and then opens the connection. The
 * caller polls CurrentState; the first poll that sees the socket connected sends a start frame and
 * begins reading replies. Each reply from the server sends either the next chunk or, once every
 * chunk has gone, an end frame. The reply to the end frame moves the state to Complete, and any
 * exception moves it to Error with its text kept in error.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using System.IO;

namespace RecordLog
{
    /// <summary>
    /// TCP 로그 클라이언트
    /// </summary>
    class LogTcpClient : BaseDisposable
    {
        /// <summary>
        /// Progress of one upload, advanced by CurrentState and the read callback DoRead.
        /// </summary>
        public enum NetworkState
        {
            None,
            Connect,
            SendStart,
            SendData,
            SendEnd,
            Complete,
            Error,
        }

        private const string sNetIP = "203.0.113.12";       // 로그저장서버 IP
        private const int PORT_NUM = 11001;                 // 포트
        // Settings (Server.LogServerIPKey, LogServerPortKey) point the log server at this machine.

        private const int HEAD_SIZE = 4;                    // 데이터 헤더사이즈
        /// <summary>
        /// Each server reply is read into a buffer of at most this many bytes, and its contents are
        /// never inspected: any read of at least one byte advances the upload.
        /// </summary>
        private const int READ_BUFFER_SIZE = 4;             // 읽기 버퍼크기
        private const int WRITE_BUFFER_MAX_SIZE = 4096;     // 쓰기 버퍼크기

        private const uint CMD_START = 1;
        private const uint CMD_DATA = 2;
        private const uint CMD_END = 3;
        /// <summary>
        /// Length, in characters, of the fixed version/date field in the start frame.
        /// </summary>
        private const int MAX_DATA_SIZE = 50;

        TcpClient client;                                   // TCP 객체
        bool isConnect;
        uint uid;                                           // 유저 ID
        /// <summary>
        /// Chunks filled by SendLog or SendLog2 before the connection is opened, then sent in list
        /// order.
        /// </summary>
        List<byte[]> logDataBytes = new List<byte[]>();     // 로그 데이터들
        /// <summary>
        /// Index of the next chunk to send; it equals logDataBytes.Count once all chunks have gone
        /// out.
        /// </summary>
        int logDataCount;                                   // 로그 갯수

        byte[] readBuffer = new byte[READ_BUFFER_SIZE];     // 읽기버퍼

        NetworkState _currentState;                         

        /// <summary>
        /// The log is chunked before connecting, so a missing or unreadable file stops construction
        /// before any socket exists.
        /// </summary>
        public LogTcpClient(string path, uint _uid)
        {
            uid = _uid;

            try
            {
                SendLog(path);

                // This TcpClient constructor connects at once; a server address or port saved in
                // PlayerPrefs overrides the defaults.
                client = new TcpClient(PlayerPrefs.GetString(Server.LogServerIPKey, sNetIP), PlayerPrefs.GetInt(Server.LogServerPortKey, PORT_NUM));
            }
            catch (Exception e)
            {
                // After a failure client may be null, so later polls of CurrentState just return
                // Error.
                _currentState = NetworkState.Error;
                error = e.ToString();
            }
        }

        public LogTcpClient(string text, uint _uid, string temp)
        {
            uid = _uid;

            try
            {
                // UTF-8 text is chunked the same way as file bytes.
                SendLog2(text);

                client = new TcpClient(PlayerPrefs.GetString(Server.LogServerIPKey, sNetIP), PlayerPrefs.GetInt(Server.LogServerPortKey, PORT_NUM));
            }
            catch (Exception e)
            {
                _currentState = NetworkState.Error;
                error = e.ToString();
            }
        }

        public NetworkState CurrentState
        {
            get
            {
                // Reading the property has side effects: on the first poll after connecting it
                // sends the start frame and arms the first read, and isConnect stops this from
                // repeating.
                if (isConnect == false && client != null)
                {
                    if (client.Connected == true)
                    {
                        _currentState = NetworkState.Connect;
                        
                        SendStart();

                        // Reading is armed only after the start frame is queued, so the first
                        // reply is taken as the answer to it.
                        client.GetStream().BeginRead(readBuffer, 0, READ_BUFFER_SIZE, DoRead, null);

                        isConnect = true;
                    }
                }

                return _currentState;
            }
        }

        public string error
        {
            get;
            private set;
        }

        protected override void ReleaseManaged()
        {
            if (client != null)
            {
                client.Close();
            }
            client = null;

            base.ReleaseManaged();
        }

        void DoRead(IAsyncResult ar)
        {
            try
            {
                int bytesRead = client.GetStream().EndRead(ar);

                // A zero-byte read means the server closed; no new read is armed, so the state
                // stays where it was.
                if (bytesRead < 1)
                {
                    // The connection has been closed.
                    return;
                }

                switch (_currentState)
                {
                    case NetworkState.SendStart:
                    case NetworkState.SendData:
                        // The post-increment sends chunk logDataCount and then advances it. With
                        // no chunks at all, the first reply goes straight to the end frame.
                        if (logDataCount < logDataBytes.Count)
                        {
                            _currentState = NetworkState.SendData;
                            SendData(logDataCount++);
                        }
                        else
                        {
                            _currentState = NetworkState.SendEnd;
                            SendEnd();
                        }

                        // Each reply arms the next read, which keeps the exchange to one frame per
                        // reply.
                        client.GetStream().BeginRead(readBuffer, 0, READ_BUFFER_SIZE, DoRead, null);
                        break;

                    case NetworkState.SendEnd:
                        // The reply to the end frame finishes the upload, and no further read is
                        // armed.
                        _currentState = NetworkState.Complete;
                        break;
                }
            }
            catch (Exception e)
            {
                _currentState = NetworkState.Error;
                error = e.ToString();
            }
        }

        void SendData(byte[] bodyBytes)
        {
            // Frame layout: 2 bytes of body length, then 2 bytes holding the value 1, then the
            // body, all in the machine's byte order. The largest body, a 4096-byte chunk plus 6
            // bytes of prefix, fits in a ushort.
            byte[] headBytes = BitConverter.GetBytes((ushort)bodyBytes.Length);
            byte[] cmdBytes = BitConverter.GetBytes((ushort)1);

            byte[] totalBytes = new byte[HEAD_SIZE + bodyBytes.Length];
            Array.Copy(headBytes, 0, totalBytes, 0, sizeof(ushort));
            Array.Copy(cmdBytes, 0, totalBytes, sizeof(ushort), sizeof(ushort));
            Array.Copy(bodyBytes, 0, totalBytes, HEAD_SIZE, bodyBytes.Length);

            // The write is asynchronous and returns before the bytes are sent; ordering relies on
            // one frame going out per server reply.
            client.GetStream().BeginWrite(totalBytes, 0, totalBytes.Length, (ar) => {
                client.GetStream().EndWrite(ar);
            }, null);
        }

        void SendStart()
        {
            _currentState = NetworkState.SendStart;

            byte[] cmdBytes = BitConverter.GetBytes(CMD_START);

            byte[] uidBytes = BitConverter.GetBytes(uid);

            // 버전 + 날짜
            char[] date = null;
            string char_date = string.Empty;
            if (PlayerInfo.Inst != null && !PlayerInfo.Inst.m_isLive)
            {
                string[] ver = Version.m_Version.Split('.');
                char_date = string.Format("_{0}_{1}", ver[2], ver[3]);
            }
            else if (TimeManager.Inst != null)
            {
                DateTime dateTime = TimeManager.GetDateTime();
                char_date = dateTime.ToString("yyyy_MM_dd");
            }
            else
            {
                char_date = DateTime.Now.ToString("yyyy_MM_dd");
            }

            // 안드로이드
            char_date += "_and";

            date = char_date.ToCharArray();

            // The field is truncated or zero-padded to exactly 50 characters, which UTF-16 encodes
            // as 100 bytes.
            char[] dates = new char[MAX_DATA_SIZE];
            Array.Copy(date, 0, dates, 0, Math.Min(date.Length, dates.Length));

            byte[] dateBytes = Encoding.Unicode.GetBytes(dates);

            int offset = 0;
            // Start body: 4-byte command, 4-byte uid, 100-byte field, so 108 bytes.
            byte[] bodyBytes = new byte[cmdBytes.Length + uidBytes.Length + dateBytes.Length];

            Array.Copy(cmdBytes, 0, bodyBytes, 0, cmdBytes.Length);
            Array.Copy(uidBytes, 0, bodyBytes, offset += cmdBytes.Length, uidBytes.Length);
            Array.Copy(dateBytes, 0, bodyBytes, offset += uidBytes.Length, dateBytes.Length);

            SendData(bodyBytes);
        }

        void SendData(int index)
        {
            _currentState = NetworkState.SendData;

            byte[] cmdBytes = BitConverter.GetBytes(CMD_DATA);

            byte[] logBytes = logDataBytes[index];
            byte[] dataSizeBytes = BitConverter.GetBytes((ushort)logBytes.Length);

            int offset = 0;
            // Data body: 4-byte command, 2-byte chunk length, then the chunk bytes.
            byte[] bodyBytes = new byte[cmdBytes.Length + dataSizeBytes.Length + logBytes.Length];

            Array.Copy(cmdBytes, 0, bodyBytes, 0, cmdBytes.Length);
            Array.Copy(dataSizeBytes, 0, bodyBytes, offset += cmdBytes.Length, dataSizeBytes.Length);
            Array.Copy(logBytes, 0, bodyBytes, offset += dataSizeBytes.Length, logBytes.Length);

            SendData(bodyBytes);
        }

        void SendEnd()
        {
            _currentState = NetworkState.SendEnd;

            byte[] cmdBytes = BitConverter.GetBytes(CMD_END);

            int offset = 0;
            // The end body is only the 4-byte command.
            byte[] bodyBytes = new byte[cmdBytes.Length];

            Array.Copy(cmdBytes, 0, bodyBytes, offset, cmdBytes.Length);

            SendData(bodyBytes);
        }

        void SendLog(string path)
        {
            // 전체가 byte[]형태의 로그
            byte[] bytes = File.ReadAllBytes(path);

            int totalCount = bytes.Length;
            int currCount = 0;

            // 청크단위 로그
            while (totalCount - currCount > 0)
            {
                int readSize = Mathf.Min(totalCount - currCount, WRITE_BUFFER_MAX_SIZE);

                byte[] log = new byte[readSize];
                Array.Copy(bytes, currCount, log, 0, log.Length);

                logDataBytes.Add(log);

                // Steps by a full buffer, so a 10000-byte file gives chunks of 4096, 4096 and 1808
                // bytes, and currCount ends at 12288.
                currCount += WRITE_BUFFER_MAX_SIZE;
            }
        }

        void SendLog2(string text)
        {
            // 전체가 byte[]형태의 로그
            byte[] bytes = Encoding.UTF8.GetBytes(text);

            int totalCount = bytes.Length;
            int currCount = 0;

            // 청크단위 로그
            while (totalCount - currCount > 0)
            {
                int readSize = Mathf.Min(totalCount - currCount, WRITE_BUFFER_MAX_SIZE);

                byte[] log = new byte[readSize];
                Array.Copy(bytes, currCount, log, 0, log.Length);

                logDataBytes.Add(log);

                currCount += WRITE_BUFFER_MAX_SIZE;
            }
        }
    }
}
