/*
 * Sends guest book requests to write, delete, read or clear a user's book, and routes the replies.
 * All four requests share CS_REQ_BBS with a command byte from 1 to 4. The constructor's SC_ANS_BBS
 * handler reads the same byte back to choose a parser. Write and delete results go to a success
 * popup through EventHub, and each read reply adds one entry through EventHub. The clear-all
 * result goes to the callback that was given to DeleteAll.
 */
using System;
using UnityEngine;
using System.Net.Sockets;

public class NetComponent_GuestBook : EventComponent_OneWay
{
	/// 전체 삭제 완료 여부를 호출부에 전달하기 위한 콜백.
	private System.Action<bool> m_endDeleteAllFunc = null;
    //---------------------------------------------------
    // 방명록 에서
	public NetComponent_GuestBook()
	{
        m_PacketListner.AddPacketProc( PacketType.SC_ANS_BBS , RecvBBS );
	}

	//---------------------------------------------------
	public void Wirte(	string _text, uint _guestBookUID )
    {
        OnComponent();

        Packet SendBuffer = new Packet();

        SendBuffer.Refresh();
        SendBuffer.Type = (ushort)PacketType.CS_REQ_BBS;
        SendBuffer.Write(NetworkManager.Network_Key);

        SendBuffer.Write((byte)1);              // 글쓰기 플래그 ( 1 : 글쓰기 )
		SendBuffer.Write(_guestBookUID);		// 대상 유저의 UID
		// At most 150 characters are sent, as twice that many bytes. A 151-character entry sends
		// 300 bytes and loses its last character.
		int length = _text.Length;
		if( length > 150 )
			length = 150;	
		SendBuffer.Write((ushort)length);		// 글의 길이
		SendBuffer.Write(_text, length * 2);	// 유니코드에서는 문자당 크기가 2바이트이므로

		SendBuffer.Send();
    }

    public void Delete( System.UInt64 _TalkUID )
    {
        OnComponent();

        Packet SendBuffer = new Packet();

        SendBuffer.Refresh();
        SendBuffer.Type = (ushort)PacketType.CS_REQ_BBS;
        SendBuffer.Write(NetworkManager.Network_Key);

        SendBuffer.Write((byte)2);              // 글쓰기 플래그 ( 2 : 글삭제 )
        SendBuffer.Write(_TalkUID);				// 글 UID

        SendBuffer.Send();
    }

    public void Read( uint _uid, ulong _TalkUID )
    {
        OnComponent();

        Packet SendBuffer = new Packet();

        SendBuffer.Refresh();
        SendBuffer.Type = (ushort)PacketType.CS_REQ_BBS;
        SendBuffer.Write(NetworkManager.Network_Key);

        SendBuffer.Write((byte)3);              // 글쓰기 플래그 ( 3 : 불러오기 )
        SendBuffer.Write(_uid);					// 누구의 방명록인가?
        SendBuffer.Write(_TalkUID);				// 글 UID

        SendBuffer.Send();
    }
    public void Read( uint _uid )
    {
        OnComponent();

        Packet SendBuffer = new Packet();

        SendBuffer.Refresh();
        SendBuffer.Type = (ushort)PacketType.CS_REQ_BBS;
        SendBuffer.Write(NetworkManager.Network_Key);

        SendBuffer.Write((byte)3);              // 글쓰기 플래그 ( 3 : 불러오기 )
        SendBuffer.Write(_uid);					// 누구의 방명록인가?
        // A talk UID of 0 fills the slot that the other overload uses for a specific entry.
        SendBuffer.Write((UInt64)0);			// 0

        SendBuffer.Send();
    }

    //---------------------------------------------------
    // 방명록 전체를 삭제
    public void DeleteAll(System.Action<bool> func)
	{
        // The callback is stored before sending. A second DeleteAll before the reply replaces the
        // first callback, which is then never called.
        m_endDeleteAllFunc = func;

		OnComponent();

		Packet SendBuffer = new Packet();

		SendBuffer.Refresh();
		SendBuffer.Type = (ushort)PacketType.CS_REQ_BBS;
		SendBuffer.Write(NetworkManager.Network_Key);

		SendBuffer.Write((byte)4);              // 글쓰기 플래그 ( 4 : 전부 삭제 )

		SendBuffer.Send();
	}

	//---------------------------------------------------
	void RecvBBS( Packet _pac )
    {
        int result = _pac.ReadAsUInt08();

        // Unknown command codes are ignored, and the remaining bytes stay unread.
        switch( result )
        {
            case 1 :
                RecvWrite(_pac);
                break;
            case 2:
                RecvDel(_pac);
                break;
            case 3:
                RecvRead(_pac);
                break;
			case 4:
				RecvDeleteAll(_pac);
				break;
        }
    }

    // 쓰기 응답
    void RecvWrite( Packet _pac )
    {
        int result = _pac.ReadAsUInt08();

		if( result == 1 )
            EventHub.SuccessSquence_Popup( true );
		else
			EventHub.SuccessSquence_Popup( false );
    }

    // 삭제 응답
    void RecvDel( Packet _pac )
    {
        int result = _pac.ReadAsUInt08();					// 삭제 성공 유무
		
		if( result == 1 )					                // 삭제 성공
            EventHub.SuccessSquence_Popup( true );
        else                                                // 삭제 실패
            EventHub.SuccessSquence_Popup( false );
    }

    // 읽기
    void RecvRead( Packet _pac )
    {
        // 방명록 글의 오브젝트를 생성시킨다.
        TalkInfo t = new TalkInfo();
        // Read order and sizes must follow the reply layout. The body length is in characters, so
        // a length of 5 reads 10 bytes.
        t.TalkUID    = _pac.ReadAsUInt64();		    // 글의 고유 번호
        t.GuestBook_User_UID = _pac.ReadAsUInt32(); // 방명록 주인의 고유 번호
        t.Writer_UID = _pac.ReadAsUInt32();			// 쓴사람의 고유 번호
        t.Writer_Name = _pac.ReadAsString(60);		// 쓴 사람
        t.Day       = ChangeDay(_pac.ReadAsString(60));		// 날짜
        int length = _pac.ReadAsUInt16();                       // 글의 길이
        t.Talk      = _pac.ReadAsString(length * 2);	        // 글본문

        var su = _pac.ReadAsUInt08();
		EventHub.AddGuestBookTalk(t);                           // 방명록 글을 추가한다
    }
	//========================================
	// 특수 문자 제거
	string ChangeDay(string _text)
	{
		// Strips the first two characters and keeps the next 17. An input of 18 characters or
		// fewer makes the second Remove throw.
		_text = _text.Remove(0, 2);
		_text = _text.Remove(17);
		return _text;
	}

	//---------------------------------------------------
	void RecvDeleteAll( Packet _pac )
	{
		byte _result = _pac.ReadAsUInt08();

		if( m_endDeleteAllFunc != null )
		{
            // The callback gets true only for result 1 and is cleared afterward. A later clear-all
            // reply with no new DeleteAll call reaches no callback.
            m_endDeleteAllFunc(_result == 1 ? true : false);
			m_endDeleteAllFunc = null;
		}
	}
}
