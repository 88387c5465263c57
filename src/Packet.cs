using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Layout is a 2-byte Size at offset 0, a 2-byte Type at offset 2, then the body. Size counts body
/// bytes only. One cursor, _focus, serves both reading and writing.
/// </summary>
public class Packet : IDisposable
{
	/// <summary>
	/// 16384 bytes, so a body holds at most 16380 bytes, which fits the ushort Size.
	/// </summary>
	public static int BufferSize { get { return 1024 * 16; } }			// 버퍼 사이즈
	public static int HeadSize { get { return 2 + 2; } }				// 패킷 구조 중 size 와 type 부분

	private bool disposed = false;			// bool Value for try Dispose
	private byte[] _buffer = new byte[BufferSize];		// Data For Send
	/// <summary>
	/// Starts after the header, so reads and writes never touch Size or Type.
	/// </summary>
	private int _focus = HeadSize;			// buffer 중 읽고 쓸 부분

	/// <summary>
	/// Destructor
	/// </summary>
	~Packet()
	{
		Dispose(false);
	}

	/// <summary>
	/// Dispose 객체
	/// </summary>
	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Dispose Method
	/// </summary>
	/// <param name="disposing"> dispose 호출 조건 검사 </param>
	protected virtual void Dispose(bool disposing)
	{
		// Only marks the packet as disposed. Nothing is released, and the buffer stays usable.
		if (disposed)
			return;

		disposed = true;
	}
	#region Packet 헤드 정보
	/// <summary>
	/// 패킷 사이즈 정보
	/// </summary>
	public ushort Size
	{
		// BitConverter uses the platform's byte order, so both ends need to agree on it.
		get { return BitConverter.ToUInt16(_buffer, 0); }
		set { Array.Copy(BitConverter.GetBytes(value), 0, _buffer, 0, sizeof(ushort)); }
	}

	/// <summary>
	/// 패킷 타입 정보
	/// </summary>
	public ushort Type
	{
		get { return BitConverter.ToUInt16(_buffer, 2); }
		set { Array.Copy(BitConverter.GetBytes(value), 0, _buffer, 2, sizeof(ushort)); }
	}
	#endregion

	/// <summary>
	/// 현재 패킷을 그대로 복사한 패킷 반환
	/// </summary>
	/// <returns></returns>
	public Packet GetPacket()
	{
		Packet packet = new Packet();
		// Only the body is copied, so the new packet's Type stays 0.
		packet.Write(GetData());
		packet.Refresh();                               // 새로운 패킷에 쓰여진 데이타를 읽기위해 refresh 실행
		return packet;
	}

	/// <summary>
	/// 패킷의 읽기, 쓰기 포인터 초기화
	/// </summary>
	public void Refresh()
	{
		_focus = HeadSize;
	}
	#region 패킷 Wtrite 모션
	/// <summary>
	/// 패킷에 데이터를 Write 할때 시작시 호출(Write 패킷 조작을 준비)
	/// </summary>
	public void BeginWrite()
	{
		_focus = HeadSize;          // 패킷 size 를 제외한 read, write index setting
		// Old body bytes stay in the buffer, but they are ignored because GetData and
		// GetPacketBytes stop at Size.
		Size = 0;                   // size 초기화
	}

	/// <summary>
	/// Packet using Write end
	/// </summary>
	public void EndWrite()
	{
		// After writing an int and a short, _focus is 4 + 4 + 2 = 10, so Size is 6. Rewinding lets
		// the same packet be read back from the body start.
		Size = (ushort)(_focus - HeadSize);     // 패킷 사이즈 설정
		_focus = HeadSize;                      // 패킷 size 를 제외한 read, write index setting
	}
	#endregion
	#region 패킷 Read 모션
	/// <summary>
	/// 패킷에 데이터를 Read 할때 시작시 호출(Read 패킷 조작을 시작을 준비)
	/// </summary>
	public void BeginRead()
	{
		_focus = HeadSize;          // 데이터 읽기 초기화
	}

	/// <summary>
	/// Packet using Read end
	/// </summary>
	public void EndRead()
	{
		_focus = HeadSize;          // 데이터 읽기 초기화
	}
	#endregion
	#region 데이터 Write 함수
	/// <summary>
	/// Write Data
	/// </summary>
	/// <param name="data"> write Data </param>
	public void Write(byte[] data)
	{
		// Array.Copy throws if the data would run past the 16 KB buffer. Size is updated after
		// every write.
		Array.Copy(data, 0, _buffer, _focus, data.Length);
		_focus += data.Length;
		Size = (ushort)(_focus - HeadSize);     // 패킷 사이즈 설정
	}

	/// <summary>
	/// Write Data with data length
	/// </summary>
	/// <param name="data"> write Data </param>
	/// <param name="length"> write Data Size </param>
	public void Write(byte[] data, int length)
	{
		// Unlike Write(byte[]), this leaves Size unchanged. EndWrite or a later Write(byte[]) sets
		// it.
		Array.Copy(data, 0, _buffer, _focus, length);
		_focus += length;
	}

	/// <summary>
	/// Wrtie byte character
	/// </summary>
	/// <param name="data"> write Data </param>
	public void Write(byte data)
	{
		Write(new byte[] { data });
	}

	/// <summary>
	/// Wrtie bool character
	/// </summary>
	/// <param name="data"> write Data </param>
	public void Write(bool data)
	{
		Write(BitConverter.GetBytes(data));
	}

	/// <summary>
	/// Wrtie char character
	/// </summary>
	/// <param name="data"> write Data </param>
	public void Write(char data)
	{
		// A char is written as 2 UTF-16 bytes, matching ReadAsChar.
		Write(BitConverter.GetBytes(data));
	}

	/// <summary>
	/// Array Write char[]
	/// </summary>
	/// <param name="data"> write Data </param>
	public void Write(char[] data)
	{
		for (int i = 0; i < data.Length; i++)
			Write(BitConverter.GetBytes(data[i]));
	}

	/// <summary>
	/// Wrtie double character
	/// </summary>
	/// <param name="data"> write Data </param>
	public void Write(double data)
	{
		Write(BitConverter.GetBytes(data));
	}

	/// <summary>
	/// Wrtie float character
	/// </summary>
	/// <param name="data"> write Data </param>
	public void Write(float data)
	{
		Write(BitConverter.GetBytes(data));
	}

	/// <summary>
	/// Wrtie int character
	/// </summary>
	/// <param name="data"> write Data </param>
	public void Write(int data)
	{
		Write(BitConverter.GetBytes(data));
	}

	/// <summary>
	/// Wrtie long character
	/// </summary>
	/// <param name="data"> write Data </param>
	public void Write(long data)
	{
		Write(BitConverter.GetBytes(data));
	}

	/// <summary>
	/// Wrtie short character
	/// </summary>
	/// <param name="data"> write Data </param>
	public void Write(short data)
	{
		Write(BitConverter.GetBytes(data));
	}

	/// <summary>
	/// Wrtie uint character
	/// </summary>
	/// <param name="data"> write Data </param>
	public void Write(uint data)
	{
		Write(BitConverter.GetBytes(data));
	}

	/// <summary>
	/// Wrtie unsigned long character
	/// </summary>
	/// <param name="data"> write Data </param>
	public void Write(ulong data)
	{
		Write(BitConverter.GetBytes(data));
	}

	/// <summary>
	/// Wrtie ushort character
	/// </summary>
	/// <param name="data"> write Data </param>
	public void Write(ushort data)
	{
		Write(BitConverter.GetBytes(data));
	}

	/// <summary>
	/// string 을 유니코드로 인코딩하여 쓴다.
	/// </summary>
	/// <param name="data"> write Data </param>
	public void Write(string data)
	{
		// Written as UTF-16 with no length prefix, so the reader has to know the byte count.
		byte[] temp = Encoding.Unicode.GetBytes(data);
		Write(temp);
	}

	/// <summary>
	/// Fixed size string wrtie
	/// </summary>
	/// <param name="data"> write Data </param>
	/// <param name="size"> write data size </param>
	/// <returns></returns>
	public bool Write(string data, int size)
	{
		// Writes exactly size bytes, zero-padded when short and cut when long. For example, "abc"
		// is 6 bytes: size 10 adds 4 zeros and returns true, while size 4 keeps "ab" and returns
		// false. Null writes size zeros and returns true. An odd size cuts a character in half.
		int strSize = 0;
		byte[] reult = new byte[size];
		if (data != null)
		{
			byte[] temp = Encoding.Unicode.GetBytes(data);
			strSize = temp.Length;

			for (int i = 0; i < strSize && i < size; i++)
				reult[i] = temp[i];
		}

		Write(reult);

		// 완전하게 인코딩되었는지 체크
		return (size < strSize) ? false : true;
	}

	/// <summary>
	/// Fix Size string Write
	/// </summary>
	/// <param name="data"> write Data </param>
	/// <param name="size"> write data size </param>
	/// <param name="encoding"> encoding type </param>
	public void Write(string data, int size, Encoding encoding)
	{
		byte[] temp = new byte[size];
		// CopyTo throws if the encoded string is longer than size. Shorter strings are
		// zero-padded.
		encoding.GetBytes(data).CopyTo(temp, 0);
		Write(temp);
	}
	#endregion
	#region 데이터 Read 함수
	/// <summary>
	/// 지정한 만큼 바이트를 읽는다.
	/// </summary>
	/// <param name="size"> 읽을 Data Size </param>
	/// <returns></returns>
	public byte[] ReadAsBytes(int size)
	{
		byte[] result = new byte[size];
		// Reads are bounded by the buffer end, not by Size.
		Array.Copy(_buffer, _focus, result, 0, size);
		_focus += size;
		return result;
	}

	/// <summary>
	/// 1바이트를 읽는다.
	/// </summary>
	/// <returns></returns>
	public byte ReadAsByte()
	{
		byte[] temp = ReadAsBytes(1);
		return temp[0];
	}

	/// <summary>
	/// 논리값으로 읽는다.
	/// </summary>
	/// <returns></returns>
	public bool ReadAsBoolean()
	{
		return BitConverter.ToBoolean(ReadAsBytes(1), 0);
	}

	/// <summary>
	/// 유니코드 문자로 읽는다.
	/// </summary>
	/// <returns></returns>
	public char ReadAsChar()
	{
		return BitConverter.ToChar(ReadAsBytes(2), 0);
	}

	/// <summary>
	/// 4byte 실수로 읽는다.
	/// </summary>
	/// <returns></returns>
	public float ReadAsFloat()
	{
		return BitConverter.ToSingle(ReadAsBytes(4), 0);
	}

	/// <summary>
	/// 8byte 실수로 읽는다.	
	/// </summary>
	/// <returns></returns>
	public double ReadAsDouble()
	{
		return BitConverter.ToDouble(ReadAsBytes(8), 0);
	}

	/// <summary>
	/// 8바이트를 읽어 앞의 2바이트를 부호 있는 16비트 정수로 읽는다. 
	/// </summary>
	/// <returns></returns>
	public int ReadAsInt08()
	{
		return BitConverter.ToInt16(ReadAsBytes(8), 0);
	}

	/// <summary>
	/// 부호 있는 2바이트(16비트) 정수로 읽는다. 
	/// </summary>
	/// <returns></returns>
	public short ReadAsInt16()
	{
		return BitConverter.ToInt16(ReadAsBytes(2), 0);
	}

	/// <summary>
	/// 부호 있는 4바이트(32비트) 정수로 읽는다. 
	/// </summary>
	/// <returns></returns>
	public int ReadAsInt32()
	{
		return BitConverter.ToInt32(ReadAsBytes(4), 0);
	}

	/// <summary>
	/// 부호 있는 8바이트(64비트) 정수로 읽는다. 
	/// </summary>
	/// <returns></returns>
	public long ReadAsInt64()
	{
		return BitConverter.ToInt64(ReadAsBytes(8), 0);
	}

	/// <summary>
	/// DateTime 에 저장 될 Ticks를 얻어오는 함수
	/// </summary>
	/// <returns></returns>
	public long ReadAsDateTimeTicks()
	{
		// Expects eight 16-bit fields (16 bytes): year, month, an ignored field, day, hour,
		// minute, second, millisecond. The DateTime constructor throws on out-of-range values such
		// as month 0.
		int nTime_Year = ReadAsInt16();
		int nTime_Month = ReadAsInt16();
		ReadAsInt16();
		int nTime_Day = ReadAsInt16();
		int nTime_Hour = ReadAsInt16();
		int nTime_Minute = ReadAsInt16();
		int nTime_Second = ReadAsInt16();
		int nTime_Millisecond = ReadAsInt16();

		DateTime rhostTime = new DateTime(nTime_Year, nTime_Month, nTime_Day, nTime_Hour, nTime_Minute, nTime_Second, nTime_Millisecond);
		return rhostTime.Ticks;
	}

	/// <summary>
	/// 부호 없는 1바이트(8비트) 정수로 읽는다.
	/// </summary>
	/// <returns></returns>
	public byte ReadAsUInt08()
	{
		return ReadAsByte();
	}

	/// <summary>
	/// 부호 없는 2바이트(16비트) 정수로 읽는다.
	/// </summary>
	/// <returns></returns>
	public ushort ReadAsUInt16()
	{
		return BitConverter.ToUInt16(ReadAsBytes(2), 0);
	}

	/// <summary>
	/// 부호 없는 4바이트(32비트) 정수로 읽는다.
	/// </summary>
	/// <returns></returns>
	public uint ReadAsUInt32()
	{
		return BitConverter.ToUInt32(ReadAsBytes(4), 0);
	}

	/// <summary>
	/// 부호 없는 8바이트(64비트) 정수로 읽는다.
	/// </summary>
	/// <returns></returns>
	public ulong ReadAsUInt64()
	{
		return BitConverter.ToUInt64(ReadAsBytes(8), 0);
	}

	/// <summary>
	/// 문자열로 읽는다.
	/// </summary>
	/// <returns></returns>
	public string ReadAsString()
	{
		string temp = Encoding.Unicode.GetString(ReadAsBytes(Size));
		return temp;
	}

	/// <summary>
	/// 고정 사이즈의 문자열로 읽는다.
	/// </summary>
	/// <param name="size"></param>
	/// <returns></returns>
	public string ReadAsString(int size)
	{
		string temp = Encoding.Unicode.GetString(ReadAsBytes(size));
		// Drops everything from the first '\0', undoing the zero padding of Write(string, int).
		int end = temp.IndexOf('\0');

		if (end >= 0)
			return temp.Remove(end);

		return temp;
	}

	/// <summary>
	/// 고정 사이즈의 문자열로 읽는다.
	/// </summary>
	/// <param name="size">읽을 크기</param>
	/// <param name="encoding">인코딩 타입</param>
	/// <returns></returns>
	public string ReadAsString(int size, Encoding encoding)
	{
		string temp = encoding.GetString(ReadAsBytes(size));
		int end = temp.IndexOf('\0');

		if (end >= 0)
			return temp.Remove(end);

		return temp;
	}
	#endregion

	/// <summary>
	/// packet data get
	/// </summary>
	/// <returns> packet data array </returns>
	public byte[] GetData()
	{
		// Returns the body only, without the 4-byte header. GetPacketBytes includes the header.
		byte[] buffer = new byte[Size];
		Array.Copy(_buffer, HeadSize, buffer, 0, Size);
		return buffer;
	}

	/// <summary>
	/// 패킷 버퍼 넘겨주는 함수(헤드의 Size, type 까지)
	/// </summary>
	/// <returns></returns>
	public byte[] GetPacketBytes()
	{
		byte[] bytes = new byte[GetPacketSize()];
		Array.Copy(_buffer, bytes, GetPacketSize());
		return bytes;
	}

	/// <summary>
	/// 패킷 사이즈 반환(Heaad포함 사이즈)
	/// </summary>
	/// <returns> 패킷의 사이즈 </returns>
	private int GetPacketSize()
	{
		// Size 6 gives 10 bytes.
		return (HeadSize + Size);
	}

	/// <summary>
	/// 패킷의 Send
	/// </summary>
	public void Send()
	{
		NetworkManager.Inst.Send(this);
	}
}
