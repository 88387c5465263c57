/*
 * Decodes SC_NOTIFY_ROOMLIST pushes into room removals or full room records and forwards them
 * through the OnDelete and OnAdd delegates. A listener must assign these delegates; with none
 * assigned, Add and Delete do nothing.
 */
using UnityEngine;

public class NetComponent_NotifyRoomList : EventComponent_OneWay 
{
	public delegate void _OnAdd( RoomInfo _info );
	public delegate void _OnDelete( int _id );

	public NetComponent_NotifyRoomList()
	{
		m_PacketListner.AddPacketProc(PacketType.SC_NOTIFY_ROOMLIST, RecvRoomInfo);
	}

	//==================================================================
	// Room List Notify에 대한 응답
	//==================================================================
	public _OnAdd OnAdd
	{
		get;
		set;
	}
	
	public void Add( RoomInfo _info )
	{
		if( OnAdd != null )
		{
			OnAdd( _info );
		}
	}
	
	public _OnDelete OnDelete
	{
		get;
		set;
	}
	
	public void Delete( int _id )
	{
		if( OnDelete != null )
		{
			OnDelete( _id );
		}
	}

	private void RecvRoomInfo( Packet _pac )
	{
		int status = _pac.ReadAsUInt08 ();

		// Status 2 carries only a room ID and means removal. Any other status is decoded as a full
		// room record and passed to OnAdd.
		if( status == 2 )
		{
			int roomID = (int)_pac.ReadAsUInt32 ();

			Delete ( roomID );

			return;
		}

		// The record layout is fixed, so every field, including ones that are discarded, must be
		// read in order to stay aligned.
		RoomInfo info = new RoomInfo();
		
		// 방ID
		info.m_RoomID = (int)_pac.ReadAsUInt32 ();
		
		// 비밀방인지
		info.m_isSecret = _pac.ReadAsBoolean ();
		
		// 대기방인지
		info.m_isWait = !(_pac.ReadAsBoolean ());

		// 방제
		info.m_RoomName = _pac.ReadAsString (MAX_BUFFER.NAME);
		
		// 게임모드
		info.m_Mode = (GAMEMODE)((int)_pac.ReadAsUInt32 ());
		
		// 웨이팅 룸 타입
		info.m_WRType =
		info.m_WaitRoomID = _pac.ReadAsUInt32 ();
		
		// 유저 인원
		info.m_UserCount = (int)_pac.ReadAsUInt32 ();
		int i;
		// The slot, observer and ghost loops always read the MAX_BUFFER count of bytes, whatever
		// count was sent just before them.
		for( i = 0; i < MAX_BUFFER.SLOTCOUNT; ++i )
		{
			info.Add_SlotState = (SlotState)_pac.ReadAsUInt08 ();
		}
		
		// 관전인원
		info.m_ObserverCount = (int)_pac.ReadAsUInt32 ();
		for( i = 0; i < MAX_BUFFER.OBSERVERCOUNT; ++i )
		{
			info.Add_ObserverState = (SlotState)_pac.ReadAsUInt08 ();
		}

		// 유령인원
		info.m_GhostCount= (int)_pac.ReadAsUInt32 ();
		for( i = 0; i < MAX_BUFFER.GHOSTCOUNT; ++i )
		{
			info.Add_GhostState = (SlotState)_pac.ReadAsUInt08 ();
		}
		
		// 타임
		_pac.ReadAsUInt32 ();
		
		// 슬롯 상황
		for ( i = 0; i < MAX_BUFFER.SLOTCOUNT; ++i) 
		{
			// Slot genders come after the discarded time field, one byte per slot.
			info.Add_SlotGender = (SlotGender)_pac.ReadAsUInt08 ();
		}

		Add ( info );
	}

}
