/*
 * Sends family board requests and turns the server's replies into messages and success or failure
 * events. Write, delete and read all go out as CS_REQ_GUILDBBS with a leading command byte of 1, 2
 * or 3. The SC_ANS_GUILDBBS handler registered in the constructor reads that same byte back to
 * pick a parser. Each request method calls OnComponent before it builds its packet. Write results
 * drive Success or Failure, delete results go to a popup through EventHub, and each read reply
 * carries one message that is handed to EventHub.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Net.Sockets;
using System;

public class NetComponent_FamBoard : EventComponent_SuccessOrFailure
{
    public NetComponent_FamBoard()
    {
        m_PacketListner.AddPacketProc(PacketType.SC_ANS_GUILDBBS, RecvBBS);
    }

    //=====================================================================
    public void Wirte( string _text, UInt32 _famUID )
    {
        OnComponent();

        Packet SendBuffer = new Packet();

        SendBuffer.Refresh();
        SendBuffer.Type = (ushort)PacketType.CS_REQ_GUILDBBS;
        SendBuffer.Write(NetworkManager.Network_Key);

        SendBuffer.Write((byte)1);          // 글쓰기 플래그 ( 1 : 글쓰기 )
        SendBuffer.Write(_famUID);          // 패밀리 고유 번호
        // The text is capped at 150 characters and the byte count is twice the character count. A
        // 200-character post sends length 150 and 300 bytes, and an empty one sends 0 and 0.
        int length = _text.Length;
        if( length > 150 )
            length = 150;	
        SendBuffer.Write((ushort)length);   // 글의 길이
        SendBuffer.Write(_text, length * 2); // 유니코드에서는 문자당 크기가 2바이트이므로
        
        SendBuffer.Send();
    }

    public void Delete( System.UInt64 _messageUID )
    {
        OnComponent();

        Packet SendBuffer = new Packet();

        SendBuffer.Refresh();
        SendBuffer.Type = (ushort)PacketType.CS_REQ_GUILDBBS;
        SendBuffer.Write(NetworkManager.Network_Key);

        SendBuffer.Write((byte)2);          // 글쓰기 플래그 ( 2 : 글삭제 )
        SendBuffer.Write(_messageUID);      // 글 UID

        SendBuffer.Send();
    }

    public void Read( uint _uid, System.UInt64 _messageUID )
    {
        OnComponent();

        Packet SendBuffer = new Packet();

        SendBuffer.Refresh();
        SendBuffer.Type = (ushort)PacketType.CS_REQ_GUILDBBS;
        SendBuffer.Write(NetworkManager.Network_Key);

        SendBuffer.Write((byte)3);          // 글쓰기 플래그 ( 3 : 불러오기 )
        SendBuffer.Write(_uid);             // 유저 고유 번호
        SendBuffer.Write(_messageUID);      // 글 UID

        SendBuffer.Send();
    }
    public void Read(uint _uid)
    {
        OnComponent();

        Packet SendBuffer = new Packet();

        SendBuffer.Refresh();               
        SendBuffer.Type = (ushort)PacketType.CS_REQ_GUILDBBS;
        SendBuffer.Write(NetworkManager.Network_Key);

        SendBuffer.Write((byte)3);          // 글쓰기 플래그 ( 3 : 불러오기 )
        SendBuffer.Write(_uid);             // 유저 고유 번호
        // This overload sends a message UID of 0 in the slot where the other overload sends the
        // caller's specific UID.
        SendBuffer.Write((UInt64)0);        // 0

        SendBuffer.Send();
    }

    //=====================================================================
    void RecvBBS( Packet _pac )
    {
        int result = _pac.ReadAsUInt08();

        // Codes other than 1, 2 or 3 fall through, and the rest of the packet is left unread.
        switch( result )
        {
            case 1 :
                RecvWrite( _pac );
                break;
            case 2 :
                RecvDel( _pac );
                break;
            case 3 :
                RecvRead( _pac );
                break;
        }
    }

    void RecvWrite( Packet _pac )
    {
        int result = _pac.ReadAsUInt08();

        if( result == 1 )                                               // 글 쓰기 성공
        {
            Success();
            // After a successful write the board is read again through FamManager.
            FamManager.Inst.FirstReadBoard();
        }
        else        // 글작성 실패 
        {
            UIManager.Inst.Popup_Message(TextEnum.Fam_BBSError_Write);
            Failure();
        }

    }

    void RecvDel( Packet _pac )
    {
        int result = _pac.ReadAsUInt08();                   // 삭제 성공 유무

        if( result == 1 )
        {
            // 성공
            EventHub.SuccessSquence_Popup( true );
        }
        else
        {
            // 실패
            UIManager.Inst.Popup_Message(TextEnum.Fam_BBSError_Delete);
            EventHub.SuccessSquence_Popup( false );
        }
    }

    void RecvRead( Packet _pac )
    {
        // bbs 글의 오브젝트 생성됨.
        FamMessage message = new FamMessage();
        // Fields must be read in exactly this order and size, because each read advances the
        // packet cursor. The body length is in characters, so a length of 10 reads 20 bytes.
        message.MessageUID = _pac.ReadAsUInt64();		// 글의 고유 번호
        message.FamUID = _pac.ReadAsUInt32();           // 패밀리의 고유 번호
        message.Writer_UID = _pac.ReadAsUInt32();       // 쓴사람의 고유 번호
        message.Writer_Name = _pac.ReadAsString(60);    // 쓴 사람
        message.Day = ChangeDay( _pac.ReadAsString(60) );		// 날짜		
        int length = _pac.ReadAsUInt16();               // 글 길이
        message.Message = _pac.ReadAsString(length * 2);// 글본문
        message.isSpeechBalloonSystem = _pac.ReadAsUInt08() == 1 ? true : false;        // 알림 말풍선 글인지?

        EventHub.AddFamMessage(message);
    }

    //====================================================
    // 특수 문자 제거
    string ChangeDay(string _text)
    {
        // Drops the first two characters, then keeps only the next 17, so a 20-character input
        // comes back as characters 2 to 18. An input of 18 characters or fewer makes the second
        // Remove throw.
        _text = _text.Remove(0, 2);
        _text = _text.Remove(17);
        return _text;
    }

}
