/*
 * Sends mail requests (list, send, delete, read, claim item, end auto-reply) as CS_REQ_MAIL
 * packets and handles SC_ANS_MAIL answers. Each request writes the network key, a one-byte
 * ReqMailType and its payload, and all except the list request and silent deletes start NetLoading
 * first. RecvMail reads the AnsMailType byte and dispatches to a handler. Afterwards it ends
 * loading only while MailManager reports no running sequence. Incoming notice mail from a blocked
 * sender is deleted without reaching MailManager, except for the two gift types.
 */
using System;
using UnityEngine;

/// <summary>
/// 우편 시스템 
/// </summary>
public class NetComponent_MailSystem : EventComponent_SuccessOrFailure
{
	// --------------------------------------------------------------
	// 우편 시스템 TCP 요청 타입
	// --------------------------------------------------------------
	private enum ReqMailType
	{
		/// <summary>
		/// These values are the wire subtype byte and must match the server. Value 2 appears only
		/// in AnsMailType, as the notice-mail answer.
		/// </summary>
		ReqMailType_ReqMailList = 1,
		ReqMailType_SendMail = 3,
		ReqMailType_DeleteMail = 4,
		ReqMailType_ReadMail = 5,
		ReqMailType_ReceiveItem = 6,
		ReqMailType_EndPester = 7,
	}
	// --------------------------------------------------------------
	// 우편 시스템 TCP 응답 타입
	// --------------------------------------------------------------
	private enum AnsMailType
	{
		/// <summary>
		/// Read from the first byte of each SC_ANS_MAIL packet; RecvMail ignores values without a
		/// case.
		/// </summary>
		AnsMailType_NoticeMail = 2,
		AnsMailType_SendMail = 3,
		AnsMailType_DeleteMail = 4,
		AnsMailType_ReadMail = 5,
		AnsMailType_ReceiveItem = 6,
		AnsMailType_EndPester = 7,
	}

	public NetComponent_MailSystem()
	{
		m_PacketListner.AddPacketProc(PacketType.SC_ANS_MAIL, RecvMail );	
	}

	//=====================================================================================
	// TCP요청
	//=====================================================================================
	// ----------------------------------------
	// 우편 전체 리스트 요청
	// ----------------------------------------
	public void ReqMailList()
	{
		// Unlike the other requests, this one starts no loading indicator.
		Packet request = new Packet();
		
		request.Refresh();

		request.Type = (ushort)PacketType.CS_REQ_MAIL;
		request.Write(NetworkManager.Network_Key);
		request.Write( (byte)ReqMailType.ReqMailType_ReqMailList );
		
		request.Send();
	}
	// ----------------------------------------
	// 우편 보내기
	// ----------------------------------------
	public void ReqSendMail(eMailType _mailType, string _userID, string _title, string _message, eItemType _itemType, int _itemID, DAY _day, PRICE_TYPE _priceType )
	{
		NetLoading.Inst.StartLoading();

		Packet request = new Packet();
		
		request.Refresh();
		
		request.Type = (ushort)PacketType.CS_REQ_MAIL;
		request.Write(NetworkManager.Network_Key);
		request.Write( (byte)ReqMailType.ReqMailType_SendMail );
		request.Write( (byte)_mailType );
		request.Write( _userID, MAX_BUFFER.UID_NAME );
		request.Write( _title, MAX_BUFFER.TITLE );
		// The message is prefixed by its character count as a ushort. RecvNoticeMail reads a
		// message back as length * 2 bytes, so a 5-character body is taken as 10 bytes.
		request.Write( (ushort)_message.Length );
		request.Write( _message );
		request.Write( (byte)_itemType );
		// The item ID is narrowed to uint and the day and price type to single bytes, so their
		// enum values must fit those widths.
		request.Write( (uint)_itemID );
		request.Write( (byte)_day );
		request.Write( (byte)_priceType );
		
		request.Send();
	}

	// ----------------------------------------
	// 우편 삭제 요청
	// ----------------------------------------
	public void ReqDeleteMail( long _mailIndex, bool waitResult )
	{
		// With false, the request is sent without starting loading. RecvMail's delete case then
		// checks NetLoading.Inst.Count > 0 before ending loading, so it does not end loading when
		// none is active.
		if( waitResult == true )
		{
			NetLoading.Inst.StartLoading();
		}
		Packet request = new Packet();
		
		request.Refresh();
		
		request.Type = (ushort)PacketType.CS_REQ_MAIL;
		request.Write(NetworkManager.Network_Key);
		request.Write( (byte)ReqMailType.ReqMailType_DeleteMail );
		request.Write( _mailIndex );
		
		request.Send();
	}

	// ----------------------------------------
	// 우편 읽기 요청
	// ----------------------------------------
	public void ReqReadMail( long _mailIndex )
	{
		NetLoading.Inst.StartLoading();

		Packet request = new Packet();
		
		request.Refresh();
		
		request.Type = (ushort)PacketType.CS_REQ_MAIL;
		request.Write(NetworkManager.Network_Key);
		request.Write( (byte)ReqMailType.ReqMailType_ReadMail );
		request.Write( _mailIndex );
		
		request.Send();
	}
	
	// --------------------------------------------
	// 아이템 받기 요청
	// --------------------------------------------
	public void ReqReciveItem( long _mailIndex )
	{
		NetLoading.Inst.StartLoading();

		Packet request = new Packet();
		
		request.Refresh();
		
		request.Type = (ushort)PacketType.CS_REQ_MAIL;
		request.Write(NetworkManager.Network_Key);
		request.Write( (byte)ReqMailType.ReqMailType_ReceiveItem );
		request.Write( _mailIndex );
		
		request.Send();
	}

	// ------------------------------------------
	// 자동응답 해제 메일
	// ------------------------------------------
	public void ReqEndPester( long _mailIndex )
	{
		NetLoading.Inst.StartLoading();

		Packet request = new Packet();

		request.Refresh();

		request.Type = (ushort)PacketType.CS_REQ_MAIL;
		request.Write(NetworkManager.Network_Key);
		request.Write( (byte)ReqMailType.ReqMailType_EndPester );
		request.Write( _mailIndex );

		request.Send();
	}

	//=====================================================================================
	// TCP응답
	//=====================================================================================
	// -------------------------------------------
	// 메일에 대한 응답
	// -------------------------------------------
	private void RecvMail( Packet _pac )
	{
		// Every case except notice mail ends loading only when MailManager has no running
		// sequence, so a sequence of several mails keeps the indicator up across answers.
		int ansMailType = _pac.ReadAsUInt08();
	
		switch( (AnsMailType)ansMailType )
		{
			// ---------------------------------
			// 메일 알림 메일
			// ---------------------------------
		case AnsMailType.AnsMailType_NoticeMail:
			RecvNoticeMail( _pac );
			break;

			// ---------------------------------
			// 메일 보내기
			// ---------------------------------
		case AnsMailType.AnsMailType_SendMail:
			RecvSendMail( _pac );

			if( MailManager.Inst.GetRunningSequence() == false )
			{
				NetLoading.Inst.EndLoadingImmediately();
			}
			break;
			
			// ---------------------------------
			// 메일 삭제
			// ---------------------------------
		case AnsMailType.AnsMailType_DeleteMail:
			RecvDeleteMail( _pac );

			// Delete additionally requires an active loading count, because deletes sent with
			// waitResult false never started one.
			if( MailManager.Inst.GetRunningSequence() == false && NetLoading.Inst.Count > 0 )
			{
				NetLoading.Inst.EndLoadingImmediately();
			}
			break;
			
			// ---------------------------------
			// 메일 읽기
			// ---------------------------------
		case AnsMailType.AnsMailType_ReadMail:
			RecvReadMail( _pac );

			if( MailManager.Inst.GetRunningSequence() == false )
			{
				NetLoading.Inst.EndLoadingImmediately();
			}
			break;
			
			// --------------------------------
			// 아이템 받기
			// --------------------------------
		case AnsMailType.AnsMailType_ReceiveItem:
			RecvReciveItem( _pac );

			if( MailManager.Inst.GetRunningSequence() == false )
			{
				NetLoading.Inst.EndLoadingImmediately();
			}
			break;

			// --------------------------------
			// 자동응답 해제 결과
			// --------------------------------
		case AnsMailType.AnsMailType_EndPester:
			ReciveEndPester( _pac );

			if( MailManager.Inst.GetRunningSequence() == false )
			{
				NetLoading.Inst.EndLoadingImmediately();
			}
			break;
		}
	}
	// ----------------------------------------
	// 메일 알림 메일
	// ----------------------------------------
	private void RecvNoticeMail( Packet _pac )
	{
		// Fields are read strictly in this order: index, type, sender, registration date, title,
		// length-prefixed message, item flag, item type, item ID, day, end time, read flag, then
		// two UID_NAME strings. All of them are read before the block check, so the whole packet
		// is consumed even when the mail is dropped.
		long mailIndex = _pac.ReadAsInt64 ();

		eMailType mailType = (eMailType)_pac.ReadAsUInt08 ();

		string sendUser = _pac.ReadAsString (MAX_BUFFER.UID_NAME);

		string regDate = _pac.ReadAsString (MAX_BUFFER.UID_NAME);

		string title = _pac.ReadAsString (MAX_BUFFER.TITLE);

		ushort messageLength = _pac.ReadAsUInt16 ();

		// messageLength counts characters and the byte count passed is twice that; for example, 12
		// characters read 24 bytes.
		string message = _pac.ReadAsString (messageLength * 2);

		byte itemFlag = _pac.ReadAsUInt08 ();
		bool isItem = ( itemFlag == 1? true :false );
		
		eItemType itemType = (eItemType)_pac.ReadAsUInt08 ();
		
		int itemID = (int)_pac.ReadAsUInt32 ();
		
		DAY dayType = (DAY)_pac.ReadAsUInt08 ();

		long endTime = _pac.ReadAsInt64();

		byte isReadFlag = _pac.ReadAsUInt08 ();
		bool isRead = ( isReadFlag == 1 ? true : false );

		string groomUid = _pac.ReadAsString( MAX_BUFFER.UID_NAME );

		string groomName = _pac.ReadAsString( MAX_BUFFER.UID_NAME );


		// Gift types skip the sender check. Any other type whose sender CheckListBlock reports is
		// deleted without a loading indicator and returns before MailManager sees it.
		switch( mailType )
		{
		case eMailType.Mail_Gift:
		case eMailType.Mail_Gift2:
			break;
		default :
			if( MSNManager.Inst.CheckListBlock( sendUser ) )
			{
				// 차단목록에 있다면 안읽고 메일을 지운다.
				ReqDeleteMail( mailIndex, false );
				return;
			}
			break;
		}

		MailItemInfo mailInfo = new MailItemInfo( mailIndex, mailType, sendUser, regDate, title, message, isItem, itemType, itemID, dayType, endTime,
		                                         isRead, groomUid, groomName );


		MailManager.Inst.ReceiveMail( mailInfo );
	}

	// ----------------------------------------
	// 메일 보내기
	// ----------------------------------------
	private void RecvSendMail( Packet _pac )
	{
		int result = _pac.ReadAsUInt08();

		// Result 1 is success and returns before the failure tail. Codes 2 through 13 each show a
		// popup, and any other code shows none but still runs the failure tail.
		switch( result )
		{
		case 1:
			if( MailManager.Inst.GetRunningSequence() )
			{
				MailManager.Inst.IsSuccess = true;
			}
			
			// A waiting yes/no sequence is resolved with true; with none waiting, the mail popup
			// is closed directly.
			if( EventHub.GetYesOrSquenceCount() > 0 )
			{
				EventHub.YesOrNoSquence( true );
			}
			else
			{
				MailManager.Inst.MailPopupScript.Close();
			}
			return;
		case 2:
			UIManager.Inst.Popup_Message( TextEnum.UnKnown_Error );
			break;
		case 3:
			UIManager.Inst.Popup_Message( TextEnum.Shop_Buy_Error_Money );
			break;
		case 4:
			UIManager.Inst.Popup_Message( TextEnum.Shop_Buy_Error_ItemType );
			break;
		case 5:
			UIManager.Inst.Popup_Message( TextEnum.Shop_Buy_Error_ItemID );
			break;
		case 6:
			UIManager.Inst.Popup_Message( TextEnum.Shop_Buy_Error_BuyType );
			break;
		case 7:
			UIManager.Inst.Popup_Message( TextEnum.Mail_Error_Amount );
			break;
		case 8:
			UIManager.Inst.Popup_Message( TextEnum.Mail_Error_Day );
			break;
		case 9:
			UIManager.Inst.Popup_Message( TextEnum.Shop_Buy_Error_Cost );
			break;
		case 10:
			UIManager.Inst.Popup_Message( TextEnum.Shop_Buy_Error_Gender );
			break;
		case 11:
			UIManager.Inst.Popup_Message( TextEnum.User_Error_NotFind );
			break;
		case 12:
			UIManager.Inst.Popup_Message( TextEnum.Mail_Error_Type );
			break;

		case 13:
			UIManager.Inst.Popup_Message( TextEnum.Shop_Msg_PresentLevelLimit );
			break;
		}
		
		// Failures inside a running sequence are recorded on MailManager. For example, two failed
		// sends raise FailSendMailCount by 2 and leave ExistFailSendMail true.
		if( MailManager.Inst.GetRunningSequence() )
		{
			MailManager.Inst.ExistFailSendMail = true;
			MailManager.Inst.FailSendMailCount += 1;
			MailManager.Inst.IsSuccess = true;
		}

		// Unlike the success path, this call does not first check GetYesOrSquenceCount.
		EventHub.YesOrNoSquence( false );
	}
	// ----------------------------------------
	// 메일 삭제
	// ----------------------------------------
	private void RecvDeleteMail( Packet _pac )
	{
		int result = _pac.ReadAsUInt08();

		// Results other than 1 and 2 change nothing.
		switch( result )
		{
		case 1:
			MailManager.Inst.CompleteDelete();
			break;
		case 2:
			MailManager.Inst.FailDelete();
			UIManager.Inst.Popup_Message( TextEnum.Msg_Fail );
			break;
		}
	}
	// ----------------------------------------
	// 메일 읽기
	// ----------------------------------------
	private void RecvReadMail( Packet _pac )
	{
		int result = _pac.ReadAsUInt08();

		switch( result )
		{
		case 1:
			MailManager.Inst.SuccessReadMail();
			break;

		case 2:
			UIManager.Inst.Popup_Message( TextEnum.Msg_Fail );
			break;
		}
	}
	// --------------------------------------------
	// 아이템 받기
	// --------------------------------------------
	private void RecvReciveItem( Packet _pac )
	{
		int result = _pac.ReadAsUInt08();
		int itemType;
		int itemID;
		DAY dayType;

		switch( result )
		{
		// Only success carries item type, ID and day. It returns early, skipping the failure calls
		// at the end.
		case 1:
			itemType = _pac.ReadAsUInt08();
			itemID = (int)_pac.ReadAsUInt32();
			dayType = (DAY)_pac.ReadAsUInt08();
			MailManager.Inst.SuccessReceiveItem( (eItemType)itemType, itemID, dayType );
			return;
		case 2:
			// Result 2 carries one extra byte, an item type. Item_Love shows the couple message
			// and any other type shows the generic error.
			int noPairItemType = _pac.ReadAsUInt08();

			if( noPairItemType == (int)eItemType.Item_Love )
			{
				UIManager.Inst.Popup_Message( TextEnum.Couple_IsNotCouple );
			}
			else
			{
				UIManager.Inst.Popup_Message( TextEnum.UnKnown_Error );
			}
			break;
		case 3:
			UIManager.Inst.Popup_Message( TextEnum.Shop_Buy_Error_Money );
			break;
		case 4:
			UIManager.Inst.Popup_Message( TextEnum.Shop_Buy_Error_ItemType );
			break;
		case 5:
			UIManager.Inst.Popup_Message( TextEnum.Shop_Buy_Error_ItemID );
			break;
		case 6:
			UIManager.Inst.Popup_Message( TextEnum.Shop_Buy_Error_BuyType );
			break;
		case 7:
			UIManager.Inst.Popup_Message( TextEnum.Shop_Buy_Error_Amount_over );
			break;
		case 8:
			UIManager.Inst.Popup_Message( TextEnum.Shop_Buy_Error_Level );
			break;
		case 9:
			UIManager.Inst.Popup_Message( TextEnum.Shop_Buy_Error_Day );
			break;
		case 10:
			UIManager.Inst.Popup_Message( TextEnum.Shop_Buy_Error_Cost );
			break;
		case 11:
			UIManager.Inst.Popup_Message( TextEnum.Shop_Buy_Error_Gender );
			break;
		case 12:
			UIManager.Inst.Popup_Message( TextEnum.Shop_Buy_Error_Inventory );
			break;
		}

		// Every non-success result reaches these two calls, including codes with no case.
		MailManager.Inst.FailReceiveAllItem();
		EventHub.YesOrNoSquence( false );
    }

	// ----------------------------------------
	// 자동응답 해제 결과 보기
	// ----------------------------------------
	private void ReciveEndPester( Packet _pac )
	{
		int result = _pac.ReadAsUInt08();

		// Any result other than 1 counts as failure and shows the generic error.
		if( result == 1 )
			MailManager.Inst.SuccessEndPester();
		else 
			UIManager.Inst.Popup_Message( TextEnum.UnKnown_Error );
	}
}
