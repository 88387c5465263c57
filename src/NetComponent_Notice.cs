/*
 * Handles two server pushes. Broadcast notices are shown through EventHub and the UI, but only
 * while in-game chatting is on. IQ tower record updates are shown as an item notice for other
 * players' records.
 */
using UnityEngine;

//==================================================================
// 서버->클라이언트 공지
//==================================================================
public class NetComponent_Notice : EventComponent_OneWay 
{
	public NetComponent_Notice()
	{
		m_PacketListner.AddPacketProc(PacketType.SC_BROADCAST_NOTICE, RecvNotice);
		m_PacketListner.AddPacketProc(PacketType.SC_ANS_IQTOWER, RecvIQTower );
	}

    // ------------------
    // 공지
    // ------------------
	private void RecvNotice( Packet _pac )
	{
		// This check comes before any read, so a suppressed notice leaves its packet unread.
		if( PlayerInfo.Inst.IsIngameChatting == false )	return;
		
		// UID 또는 Name
		string name = _pac.ReadAsString ( 100 );
		// 메시지
		
		int msgLength = _pac.ReadAsUInt16 ();
		
		// The 100-byte name field is read only to move past it. The length counts characters, so
		// 20 characters read 40 bytes.
		string msg = _pac.ReadAsString ( msgLength * 2 );

		EventHub.NoticeMessage(msg);

        // The EventHub notice fires even when no UIManager exists; only the UI notice is skipped.
        if(UIManager.Inst != null)
            UIManager.Inst.Notice(msg, NoticeType.Normal);
	}

	// ------------------
	// 탑 기록 갱신
	// ------------------
	private void RecvIQTower( Packet _pac )
	{
		// Updates are ignored only in game mode outside the IQ tower scene; outside game mode
		// every update is processed.
		if( SceneManager.InGameMode == true &&
		   SceneManager.NowScene != SCENE.QUIZ_IQTOWER )	return;
		
		int ansType = _pac.ReadAsUInt08();
		
		switch((AnsIQTowerType)ansType)
		{
		//=================================================
		// 다른 유저의 기록 갱신 알림
		//=================================================
		case AnsIQTowerType.ReqChangeRecord:
			
			int uid = (int)_pac.ReadAsUInt32 ();
			
			int record = (int)_pac.ReadAsUInt32 ();
			
			string name = _pac.ReadAsString ( MAX_BUFFER.UID_NAME );
			
			// The player's own record change is not announced.
			if( (long)(ulong)PlayerInfo.Inst.m_UID != uid )
			{
				UIManager.Inst.ItemNotice( string.Format( TextManager.Inst.GetText (TextEnum.Tower_Record), name, record ) );
			}
			
			break;
			
		}
	}
}
