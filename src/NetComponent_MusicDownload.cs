/*
 * Tells the server a music download is starting or ending and relays its answer to EventHub. Both
 * requests call base.OnComponent first, then send the network key with a DMT_READY or DMT_END
 * byte. In the answer, a result byte of 1 means true and anything else false; it is paired with a
 * user table ID and sent to the animation event before the apply event.
 */
using UnityEngine;

public class NetComponent_MusicDownload : EventComponent_OneWay
{
	public NetComponent_MusicDownload()
	{
		m_PacketListner.AddPacketProc(PacketType.SC_ANS_DOWNLOAD, RecvDownload);	
	}

	//==================================================================
    // 새로운 음원 적용, 요청
    //==================================================================
	public void Download_Start()
	{
		base.OnComponent ();
		
		Packet reqPacket = new Packet();
		
		reqPacket.Refresh();
		
		reqPacket.Type = (ushort)PacketType.CS_REQ_DOWNLOAD;
		reqPacket.Write(NetworkManager.Network_Key);
		reqPacket.Write ((byte)DownloadMusicType.DMT_READY);

		reqPacket.Send();
	}
	
	public void Download_End()
	{
		base.OnComponent ();
		
		Packet reqPacket = new Packet();

		reqPacket.Refresh();
		
		reqPacket.Type = (ushort)PacketType.CS_REQ_DOWNLOAD;
		reqPacket.Write(NetworkManager.Network_Key);
		reqPacket.Write ((byte)DownloadMusicType.DMT_END);
		
		reqPacket.Send();
	}

	private void RecvDownload( Packet _pac )
	{
		bool bCensorshipResult;
		if( _pac.ReadAsUInt08() == 1 )
			bCensorshipResult = true;
		else
			bCensorshipResult = false;

		uint nUserTableID = _pac.ReadAsUInt32 ();

		EventHub.DownloadMusic_Ani( nUserTableID, bCensorshipResult );
		EventHub.DownloadMusic_Apply( nUserTableID, bCensorshipResult );
	}
}
