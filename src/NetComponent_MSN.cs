/*
 * Sends messenger requests for the friend, request and block lists, and applies the server's
 * answers to MSNManager. Each request builds a CS_REQ_MSN packet holding the network key, one
 * subtype byte and, for some requests, a name or UID. The constructor registers RecvMSN for
 * SC_ANS_MSN, so every answer is routed by its leading subtype byte to one Recv method, which
 * reads the rest of the packet in a fixed field order. m_isWaiting is raised by every request and
 * lowered only for the user list, block list and block add/remove answers. Most result handlers
 * also end the loading indicator or raise EventHub notifications.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//==================================================================
// 메신저 
//==================================================================
public class NetComponent_MSN : EventComponent_SuccessOrFailure
{
	/// <summary>
	/// Set true by each of the seven request methods. RecvMSN clears it only after user list, block
	/// list, add block and remove block answers, so friend add, accept and remove answers leave it
	/// true.
	/// </summary>
	public bool m_isWaiting = false;

	public NetComponent_MSN()
	{
		// Binds SC_ANS_MSN to RecvMSN through the inherited listener; without this binding no
		// messenger answer reaches this class.
		m_PacketListner.AddPacketProc(PacketType.SC_ANS_MSN, RecvMSN);
	}

	#region 클라이언트->서버 요청

	// ------------------------
	// 친구,차단 유저리스트 요청
	// ------------------------
	public void ReqUserList()
	{
		m_isWaiting = true;

		Packet reqPacket = new Packet();

		reqPacket.Refresh();

		reqPacket.Type = (ushort)PacketType.CS_REQ_MSN;
		// Every request writes the key first and then the subtype byte, followed by any payload,
		// and the server reads them back in that order.
		reqPacket.Write(NetworkManager.Network_Key);
		reqPacket.Write ((byte)MSNSubType.ReqUserList);

		reqPacket.Send();
	}

	// ------------------------
	// 차단리스트 요청
	// ------------------------
	public void ReqBlockList()
	{
		m_isWaiting = true;

		Packet reqPacket = new Packet();
		
		reqPacket.Refresh();
		
		reqPacket.Type = (ushort)PacketType.CS_REQ_MSN;
		reqPacket.Write(NetworkManager.Network_Key);
		reqPacket.Write ((byte)MSNSubType.ReqBlockList);

		reqPacket.Send();
	}

	// ------------------------
	// 차단 추가 요청
	// ------------------------
	public void AddBlock( string _name )
	{
		m_isWaiting = true;

		Packet reqPacket = new Packet();
		
		reqPacket.Refresh();
		
		reqPacket.Type = (ushort)PacketType.CS_REQ_MSN;
		reqPacket.Write(NetworkManager.Network_Key);
		reqPacket.Write ((byte)MSNSubType.ReqAddBlock);
		// The name goes into a fixed MAX_BUFFER.UID_NAME field, while the UID-based requests below
		// write a 32-bit value instead.
		reqPacket.Write (_name, MAX_BUFFER.UID_NAME);
		
		reqPacket.Send();
	}

	// ------------------------
	// 차단 삭제 요청
	// ------------------------
	public void RemoveBlock( uint _uid )
	{
		m_isWaiting = true;
		
		Packet reqPacket = new Packet();
		
		reqPacket.Refresh();
		
		reqPacket.Type = (ushort)PacketType.CS_REQ_MSN;
		reqPacket.Write(NetworkManager.Network_Key);
		reqPacket.Write ((byte)MSNSubType.ReqRemoveBlock);
		// Blocks are removed by UID but added by name, so callers need a UID taken from a block
		// list the server has already sent.
		reqPacket.Write (_uid);
		
		reqPacket.Send();
	}

	// ------------------------
	// 친구추가 요청
	// ------------------------
	public void AddFriend( string _name )
	{
		m_isWaiting = true;

		Packet reqPacket = new Packet();
		
		reqPacket.Refresh();
		
		reqPacket.Type = (ushort)PacketType.CS_REQ_MSN;
		reqPacket.Write(NetworkManager.Network_Key);
		reqPacket.Write ((byte)MSNSubType.ReqAddFriend);
		reqPacket.Write (_name, MAX_BUFFER.UID_NAME);
		
		reqPacket.Send();
	}

	// ------------------------
	// 친구요청 수락 요청
	// ------------------------
	public void AcceptFriend( uint _uid )
	{
		m_isWaiting = true;

		Packet reqPacket = new Packet();
		
		reqPacket.Refresh();
		
		reqPacket.Type = (ushort)PacketType.CS_REQ_MSN;
		reqPacket.Write(NetworkManager.Network_Key);
		reqPacket.Write ((byte)MSNSubType.ReqAccept);
		reqPacket.Write (_uid);
		
		reqPacket.Send();
	}

	// ------------------------
	// 친구/요청 삭제 요청
	// ------------------------
	public void RemoveFriend( uint _uid )
	{
		m_isWaiting = true;

		Packet reqPacket = new Packet();
		
		reqPacket.Refresh();
		
		reqPacket.Type = (ushort)PacketType.CS_REQ_MSN;
		reqPacket.Write(NetworkManager.Network_Key);
		reqPacket.Write ((byte)MSNSubType.ReqRemoveFriend);
		// One subtype covers both deleting a friend and declining a pending request;
		// RecvRemoveFriend removes the UID from both lists.
		reqPacket.Write (_uid);
		
		reqPacket.Send();
	}

	#endregion

	#region 서버->클라이언트 응답
	
	// ---------------------------
	// 응답 분류
	// ---------------------------
	private void RecvMSN( Packet _pac )
	{
		// The subtype byte must be read first, because every Recv method below assumes the packet
		// position is just after it. A subtype with no case is ignored and the rest of its packet
		// stays unread.
		int sudType = _pac.ReadAsUInt08 ();

		MSNSubType msnType = (MSNSubType)sudType;
		
		switch( msnType )
		{
		//=====================
		// 로그인
		// 다른 패킷 처리를 위해 
		// 항상 먼저 날아옴
		// 로그인 성공 or 실패
		//=====================
		case MSNSubType.AnsLogin:
			RecvLogin( _pac );
			break;
			
		//=============
		// 유저 리스트
		//=============
		case MSNSubType.AnsUserList:
			RecvUserList( _pac );
			// Cleared only after RecvUserList returns, so the flag stays true while both lists are
			// being replaced.
			m_isWaiting = false;
			break;

		//=============
		// 차단 리스트
		//=============
		case MSNSubType.AnsBlockList:
			RecvBlockList( _pac );
			m_isWaiting = false;
			break;

		//===============
		// 차단 리스트 추가
		//===============
		case MSNSubType.AnsAddBlock:
			RecvAddBlock( _pac );
			m_isWaiting = false;
			break;

		//===============
		// 차단 삭제 리스트
		//===============
		case MSNSubType.AnsRemoveBlock:
			RecvRemoveBlock( _pac );
			m_isWaiting = false;
			break;

		//==============
		// 친구 요청 결과
		//==============
		case MSNSubType.AnsAddFriend:
			RecvAddFriend( _pac );
			break;

			//=================
			// 다른 유저의 요청!
			//=================
		case MSNSubType.AnsRequest:
			RecvRequest( _pac );
			break;
			
		//============
		// 요청 승락!
		//============
		case MSNSubType.AnsAccept:
			RecvAccept( _pac );
			break;
			
		//===========
		// 요청 삭제
		// 또는 친구 삭제
		//===========
		case MSNSubType.AnsRemoveFriend:
			RecvRemoveFriend( _pac );
			break;

		//=======
		// 로그인
		//=======
		case MSNSubType.AnsReqLogin:
		// Both subtypes carry only a UID and mark that user online.
		case MSNSubType.AnsLoginCompleteFriend:
			RecvLoginUser( _pac );
			break;
			
		//========
		// 로그 아웃
		//========
		case MSNSubType.AnsLogoutUser:
			RecvLogoutUser( _pac );
			break;
		}
	}
	
	// -------------------------------------
	// 로그인 결과
	// 다른 패킷 처리를 기다리기 위한 결과
	// -------------------------------------
	private void RecvLogin( Packet _pac )
	{
		string name = _pac.ReadAsString (MAX_BUFFER.NAME);
		
		// Result 1 only logs; 2 logs and calls NetworkManager's duplicate-connection handling; any
		// other value does nothing.
		int result = _pac.ReadAsUInt08 ();

		//==========
		// 로그인 성공
		//==========
		if( result == 1 )
		{
			DEBUG.Log(string.Format("{0} 메신저 로그인 성공\n시각 : {1}", name, TimeManager.GetDateTime ()));
		}
		//==========
		// 중복 로그인
		//==========
		else if( result == 2 )
		{
			DEBUG.Log(string.Format("{0} 메신저 중복 로그인\n시각 : {1}", name, TimeManager.GetDateTime ()));

			NetworkManager.Inst.Connect_Duplication();
		}
	}

	// -------------------------------------
	// 리스트
	// -------------------------------------
	private void RecvUserList( Packet _pac )
	{
		byte total = _pac.ReadAsUInt08 ();

		Dictionary<uint, MSNInfo> friendList = new Dictionary<uint, MSNInfo>();
		Dictionary<uint, MSNInfo> loginList = new Dictionary<uint, MSNInfo>();

		// total is a single byte, so at most 255 records arrive per answer. A total of zero still
		// replaces both manager lists with empty dictionaries.
		for( int i = 0; i < total; ++i )
		{
			MSNInfo info = new MSNInfo();

			// Each record is read as UID, name (MAX_BUFFER.NAME), gender byte, then group UID.
			// Reading them out of order would misalign every record that follows.
			info.UID = _pac.ReadAsUInt32 ();
			info.Name = _pac.ReadAsString (MAX_BUFFER.NAME);

			// Byte 2 maps to MALE and every other value, such as 0 or 1, maps to FEMALE; each
			// handler that reads a user record repeats this mapping.
			byte gender = _pac.ReadAsUInt08 ();

			if( gender == 2 )
			{
				info.Gender = GENDER.MALE;
			}
			else
			{
				info.Gender = GENDER.FEMALE;
			}

			// Groups 1 and 3 both go to the friend list, and group 2 goes to the request list with
			// IsLogin set. Any other group value is read but dropped, and for a duplicate UID the
			// first record is kept.
			info.GroupUID = _pac.ReadAsUInt32 ();

			// 친구
			if( info.GroupUID == 1 )
			{
				if( friendList.ContainsKey( info.UID ) == false )
				{
					friendList.Add( info.UID, info );
				}
			}
			// 요청
			else if( info.GroupUID == 2 )
			{
				info.IsLogin = true;

				if( loginList.ContainsKey(info.UID)==false )
				{
					loginList.Add( info.UID, info );
				}
			}
			else if( info.GroupUID == 3 )
			{
				if( friendList.ContainsKey( info.UID ) == false )
				{
					friendList.Add( info.UID, info );
				}
			}
		}

		//================
		// 친구 리스트/요청 리스트 결과 처리!
		//================
		MSNManager.Inst.Net_SetFriendList( friendList );
		// The friend list is replaced first, then the request list, and only then is UpdateFriend
		// raised.
		MSNManager.Inst.Net_SetRequestList( loginList );
		MSNManager.Inst.UpdateFriend = true;
	}

	// -------------------------------------
	// 차단리스트
	// -------------------------------------
	private void RecvBlockList( Packet _pac )
	{
		byte total = _pac.ReadAsUInt08 ();

		Dictionary<uint, MSNInfo> blockList = new Dictionary<uint, MSNInfo>();
		
		for( int i = 0; i < total; ++i )
		{
			// Block records carry no group UID, only UID, name and gender.
			MSNInfo info = new MSNInfo();
			
			info.UID = _pac.ReadAsUInt32 ();
			info.Name = _pac.ReadAsString (MAX_BUFFER.NAME);
			
			byte gender = _pac.ReadAsUInt08 ();
			
			if( gender == 2 )
			{
				info.Gender = GENDER.MALE;
			}
			else
			{
				info.Gender = GENDER.FEMALE;
			}

			// Same duplicate rule as the user list: the first record for a UID wins.
			if( blockList.ContainsKey( info.UID ) == false )
			{
				blockList.Add( info.UID, info );
			}
		}

		MSNManager.Inst.Net_SetBlockList( blockList );
		EventHub.UpdateMSN();
		MSNManager.Inst.UpdateBlock = true;
	}

	// ------------------------
	// 차단추가 결과
	// ------------------------
	private void RecvAddBlock( Packet _pac )
	{
		byte result = _pac.ReadAsUInt08 ();
		uint uid = _pac.ReadAsUInt32 ();

		// Result 1 shows a popup, calls ReloadBlcok and resolves the success/failure popup
		// sequence with true. Result 2 resolves it with false. Any other value only ends loading.
		if( result == 1 )
		{
			UIManager.Inst.Popup_Message( TextEnum.Popup_MSN_AddBlock );
			MSNManager.Inst.ReloadBlcok();
			EventHub.SuccessSquence_Popup(true);
		}
		else if( result == 2 )
		{
			EventHub.SuccessSquence_Popup(false);
		}
			
		// Runs for every result, so the loading indicator closes whether or not the block was
		// added.
		NetLoading.Inst.EndLoadingImmediately ();
	}

	// ------------------------
	// 차단리스트 삭제 결과
	// ------------------------
	private void RecvRemoveBlock( Packet _pac )
	{
		int result = _pac.ReadAsUInt08();
		uint uid = _pac.ReadAsUInt32 ();

		if( result == 1 )
		{	
			DEBUG.Log(string.Format("{0} 을 차단 해제했습니다", uid ));

			// Only result 1 removes the UID locally; result 2 only logs.
			MSNManager.Inst.Net_RemoveBlock( uid );
		}
		else if( result == 2 )
		{
			DEBUG.Log(string.Format("{0} 을 차단 해제에 실패했습니다", uid ));
		}

		NetLoading.Inst.EndLoadingImmediately ();
	}

	// ------------------------
	// 친구/요청 삭제 결과
	// ------------------------
	private void RecvRemoveFriend( Packet _pac )
	{
		int result = _pac.ReadAsUInt08();

		if( result == 1 )
		{
			// The UID follows the result byte only on success, so nothing after the result byte is
			// read on failure.
			uint uid = _pac.ReadAsUInt32 ();
			
			MSNManager.Inst.Net_RemoveFriend( uid );
			// Removed from both lists because one subtype covers friends and pending requests
			// alike.
			MSNManager.Inst.Net_RemoveRequest( uid );
		}
		else
		{
			DEBUG.Log("삭제에 실패했습니다");
		}
		
		NetLoading.Inst.EndLoadingImmediately ();
	}

	// ------------------------
	// 친구요청 결과
	// ------------------------
	private void RecvAddFriend( Packet _pac )
	{
		int result = _pac.ReadAsUInt08();
		
		if( result == 1 )
		{
			MSNInfo info = new MSNInfo();
			
			info.UID = _pac.ReadAsUInt32 ();
			info.Name = _pac.ReadAsString (MAX_BUFFER.NAME);
			
			int gender = _pac.ReadAsUInt08 ();
			
			if( gender == 2 )
			{
				info.Gender = GENDER.MALE;
			}
			else
			{
				info.Gender = GENDER.FEMALE;
			}
			
			info.GroupUID = _pac.ReadAsUInt32 ();
			
			// On success the full record is added to the friend list before UpdateMSN and the
			// popup sequence fire. On failure an error popup appears and the sequence is resolved
			// with false.
			MSNManager.Inst.Net_AddFriend( info );
			
			EventHub.UpdateMSN();
			EventHub.SuccessSquence_Popup(true);
		}
		else
		{
			UIManager.Inst.Popup_Message( TextEnum.Popup_MSN_Error_AddFriend );
			EventHub.SuccessSquence_Popup(false);
		}

		NetLoading.Inst.EndLoadingImmediately ();
	}

	// ------------------------
	// 다른 유저가 친구 요청했을 때
	// ------------------------
	private void RecvRequest( Packet _pac )
	{
		int result = _pac.ReadAsUInt08();
		
		if( result == 1 )
		{
			MSNInfo info = new MSNInfo();
			
			info.UID = _pac.ReadAsUInt32 ();
			info.Name = _pac.ReadAsString (MAX_BUFFER.NAME);
			
			int gender = _pac.ReadAsUInt08 ();
			
			if( gender == 2 )
			{
				info.Gender = GENDER.MALE;
			}
			else
			{
				info.Gender = GENDER.FEMALE;
			}
			
			info.GroupUID = _pac.ReadAsUInt32 ();

			// An incoming request is stored like a group-2 entry from RecvUserList, with IsLogin
			// true. This handler never ends loading.
			info.IsLogin = true;
			
			MSNManager.Inst.Net_AddRequest( info );

			EventHub.UpdateMSN();
		}
		else
		{
			DEBUG.Log("요청에 실패했습니다(네트워크)");
		}
	}

	// ------------------------
	// 요청 수락 결과
	// ------------------------
	private void RecvAccept( Packet _pac )
	{
		int result = _pac.ReadAsUInt08();
		
		if( result == 1 )
		{
			MSNInfo info = new MSNInfo();
			
			info.UID = _pac.ReadAsUInt32 ();
			info.Name = _pac.ReadAsString (MAX_BUFFER.NAME);
			
			int gender = _pac.ReadAsUInt08 ();
			
			if( gender == 2 )
			{
				info.Gender = GENDER.MALE;
			}
			else
			{
				info.Gender = GENDER.FEMALE;
			}
			
			info.GroupUID = _pac.ReadAsUInt32 ();

			// 요청 삭제
			MSNManager.Inst.Net_RemoveRequest( info.UID );
			// 친구 추가
			MSNManager.Inst.Net_AddFriend( info );

			EventHub.UpdateMSN();
		}
		else
		{
            // Failure shows a popup and adds nothing; loading still ends below in both cases.
            UIManager.Inst.Popup_Message( TextEnum.Popup_MSN_AcceptError );
			DEBUG.Log("요청수락 실패");
		}

		NetLoading.Inst.EndLoadingImmediately ();
	}

	// --------------
	// 다른 유저가 로그인했을 때
	// --------------
	private void RecvLoginUser( Packet _pac )
	{
		uint uid = _pac.ReadAsUInt32 ();

		// The Chat_Login template is filled with the numeric UID, not a name.
		DEBUG.Log( string.Format(TextManager.Inst.GetText (TextEnum.Chat_Login), uid) );

		MSNManager.Inst.Net_Login( uid, true );
	}

	// --------------
	// 다른 유저가 로그 아웃했을 때
	// --------------
	private void RecvLogoutUser( Packet _pac )
	{
		uint uid = _pac.ReadAsUInt32 ();

		DEBUG.Log( string.Format(TextManager.Inst.GetText (TextEnum.Chat_Logout), uid) );
		
		// Same MSNManager call as for a login, with false marking the user offline.
		MSNManager.Inst.Net_Login( uid, false );
	}

	#endregion
}
