/*
 * Wraps a TcpClient in a framed packet channel that is pumped by calling Update each tick. Update
 * checks for a dropped link, drains readable bytes into mReceived, cuts complete frames (UInt16
 * length, UInt16 type) into Packets, decrypts them onto RecvQueue, then encrypts and writes all of
 * SendQueue. Each direction has its own ARCFour handed to Secure, rekeyed by ARCFourInit from the
 * SecureKey value, so packets must flow through Update in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using UnityEngine;

public class NetClient
{
    // Members
    TcpClient mTcpClient;
    Protocal mProtocal = new Protocal();
    byte[] mBuffer = new byte[8192];
    Queue<Packet> mSendQueue = new Queue<Packet>();
    Queue<Packet> mRecvQueue = new Queue<Packet>();

    bool mConnected = false;
    Secure mSecure = new Secure();
    SecureKey mSecureKey = new SecureKey();
    /// <summary>
    /// Separate instances are needed because each direction advances its own keystream; both use a
    /// fixed ASCII key until ARCFourInit.
    /// </summary>
    ARCFour mRecvARCFour = new ARCFour(System.Text.Encoding.ASCII.GetBytes("ARC4_INITIAL_KEY"));
    ARCFour mSendARCFour = new ARCFour(System.Text.Encoding.ASCII.GetBytes("ARC4_INITIAL_KEY"));

    public delegate void EventCallback(NetClient client);
    EventCallback mOnDisconnected;
    public event EventCallback OnDisconnected
    {
        add { mOnDisconnected += value; }
        remove { mOnDisconnected -= value; }
    }

    /// <summary>
    /// Bytes read but not yet framed; a partial frame waits here for later Updates. Recreated on
    /// each connect so no old bytes carry over.
    /// </summary>
    List<byte> mReceived;

    public SecureKey SecureKey { get { return mSecureKey; } }

    public ARCFour RecvARCFour { get { return mRecvARCFour; } }
    public ARCFour SendARCFour { get { return mSendARCFour; } }

    public Queue<Packet> SendQueue { get { return mSendQueue; } }
    public Queue<Packet> RecvQueue { get { return mRecvQueue; } }

    public String HostName { get; private set; }
    public int Port { get; private set; }

    // Properties
    public Protocal Protocal { get { return mProtocal; } }

    // Methods
    public void RegisterProtocal(ProtocalInfo pi)
    {
        mProtocal[pi.Type] = pi;
    }


    public void Connect(string hostname, int port)
    {
        // Closing first ends any earlier connection, firing OnDisconnected if it was live, and
        // empties both queues.
        Close();
        HostName = hostname;
        Port = port;
        mTcpClient = new TcpClient(hostname, port);
        mReceived = new List<byte>();

        mConnected = IsConnected;
    }

    public Int64 CreateInterimKey(Int64 generator, Int64 modulus)
    {
        return mSecureKey.CreateInterimKey(generator, modulus);
    }

    public Int64 CreateSecureKey(Int64 recvInterimKey)
    {
        return mSecureKey.CreateSecureKey(recvInterimKey);
    }

    public void ARCFourInit()
    {
        Int64 tmp_key = mSecureKey.Key;
        // Both directions rekey from the same 8 bytes of the Int64 in machine byte order; the peer
        // must rekey at the same point in the packet flow.
        mRecvARCFour.Init(System.BitConverter.GetBytes(tmp_key));
        mSendARCFour.Init(System.BitConverter.GetBytes(tmp_key));
    }

    public Byte[] GetSecurityHash()
    {
        return mSecureKey.GetSecurityHash();
    }

    public void Connect(string hostname, int port, TimeSpan timeout)
    {
        Close();
        HostName = hostname;
        Port = port;

        mTcpClient = new TcpClient();
        IAsyncResult result = mTcpClient.BeginConnect(hostname, port, null, null);

        var waitHandle = result.AsyncWaitHandle;

        try
        {
            // On timeout the client is closed and nulled before throwing, and the finally block
            // releases the wait handle on every path.
            if (!result.AsyncWaitHandle.WaitOne(timeout, false))
            {
                mTcpClient.Close();
                mTcpClient = null;
                throw new TimeoutException();
            }
            mTcpClient.EndConnect(result);
        }
        finally
        {
            waitHandle.Close();
        }

        mReceived = new List<byte>();

        mConnected = IsConnected;
    }

    public IAsyncResult BeginConnect(string hostname, int port)
    {
        Close();
        HostName = hostname;
        Port = port;

        Debug.Log("BeginConnect");
        mTcpClient = new TcpClient();
        mReceived = new List<byte>();
        // mConnected stays false until EndConnect, so Update ignores the socket while the connect
        // is pending.
        return mTcpClient.BeginConnect(hostname, port, null, null);
    }

    public void EndConnect(IAsyncResult ar)
    {
        Debug.Log("EndConnect");
        mTcpClient.EndConnect(ar);

        mReceived = new List<byte>();

        mConnected = IsConnected;
    }

    public void Close()
    {
        if (mConnected && mOnDisconnected != null) mOnDisconnected(this);
        if (mTcpClient != null)
        {
            mTcpClient.Close();
            mTcpClient = null;
        }
        mSendQueue.Clear();
        mRecvQueue.Clear();

        mConnected = false;
    }

    public void Update()
    {
        // 연결 끊기를 확인한다.
        bool connected = IsConnected;
        // Acting only on a change makes the disconnect callback fire once when the link drops, not
        // every Update.
        if (mConnected != connected)
        {
            mConnected = connected;
            if (!mConnected && mOnDisconnected != null)
            {
                mOnDisconnected(this);
                return;
            }
        }

        // 연결된 상태일 경우 송수신을 처리한다.
        if (!mConnected) return;

        NetworkStream netStream = mTcpClient.GetStream();

        // 수신
        if (netStream.CanRead)
        {
            while (netStream.DataAvailable)
            {
                int len = netStream.Read(mBuffer, 0, mBuffer.Length);
                // Take(len) appends only the bytes this Read filled.
                mReceived.AddRange(mBuffer.Take(len));
            }

            // 헤드 단위로 처리한다.
            while (mReceived.Count >= Packet.HeadSize)
            {
                byte[] test_head = new byte[Packet.HeadSize];
                mReceived.CopyTo(0, test_head, 0, Packet.HeadSize);

                UInt16 cmd_len = BitConverter.ToUInt16(test_head, 0);
                UInt16 cmd_type = BitConverter.ToUInt16(test_head, 2);

                // A frame is taken only when head and payload are all present; with cmd_len 10 the
                // list needs HeadSize + 10 bytes, else the loop stops and waits.
                if (Packet.HeadSize + cmd_len <= mReceived.Count)
                {
                    byte[] contents_bytes = new byte[cmd_len];

                    mReceived.CopyTo(Packet.HeadSize, contents_bytes, 0, cmd_len);
                    mReceived.RemoveRange(0, Packet.HeadSize + cmd_len);

                    // 패킷 생성
                    Packet packet = new Packet();
                    packet.Type = cmd_type;
                    packet.BeginWrite();
                    packet.Write(contents_bytes);
                    packet.EndWrite();
                    Decryption(packet);
                    mRecvQueue.Enqueue(packet);
                }
                else
                {
                    break;
                }
            }
        }

        // 송신
        if (netStream.CanWrite)
        {
            while (mSendQueue.Count > 0)
            {
                var packet = mSendQueue.Dequeue();
                // Dequeue order is the order the send keystream is consumed, which the peer's
                // decrypt order must match.
                Encryption(packet);
                var rawdata = packet.GetPacketBytes();
                netStream.BeginWrite(rawdata, 0, rawdata.Length, (ar) => { netStream.EndWrite(ar); }, null);
                packet.Dispose();
            }
        }
    }

    private void Encryption(Packet packet)
    {
        ProtocalInfo protocal = mProtocal[packet.Type];
        // Unregistered types get null here and go out unencrypted.
        if (protocal != null)
        {
            mSecure.Encryption(protocal.SecureLevel, packet, mSendARCFour);
        }
    }

    private void Decryption(Packet packet)
    {
        ProtocalInfo protocal = mProtocal[packet.Type];
        if (protocal != null)
        {
            mSecure.Decryption(protocal.SecureLevel, packet, mRecvARCFour);
        }
    }

    public bool IsConnected
    {
        get
        {
            if (mTcpClient != null && mTcpClient.Connected)
            {
                if (mTcpClient.Client.Poll(0, SelectMode.SelectRead))
                {
                    // Readable yet with no bytes available means the peer has closed the
                    // connection.
                    if (mTcpClient.Client.Available == 0) return false;
                    return true;
                }
                return true;
            }
            return false;
        }
    }
}
