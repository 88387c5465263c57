/*
 * Looks up where a named player is, by sending the name and reading back the player's name, server
 * UID and room number into public fields. SetName must come before the component runs, because the
 * name is consumed by the send.
 */
using UnityEngine;

public class NetComponent_Together : EventComponent_SuccessOrFailure
{
	#region Members...
	public string	Name;
	public uint		Server_UID;
	public int		RoomNum;
	#endregion

	#region Members...
	private string	m_TagetName;
	#endregion 

	#region system...
	public NetComponent_Together()
	{
		m_PacketListner.AddPacketProc( PacketType.SC_ANS_FELLOWSHIP, RecvInfo );
	}

	protected override void OnComponent()
	{
		// With no name set, nothing is sent and the base step is skipped too.
		if( m_TagetName == null )
			return ;

		base.OnComponent();

		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = (int)PacketType.CS_REQ_FELLOWSHIP;
		pac.Write( NetworkManager.Network_Key );
		pac.Write( m_TagetName, 60 );
		pac.Send();

		// The name is cleared after sending, so triggering again without SetName sends nothing.
		m_TagetName = null;
	}
	#endregion

	#region Function...
	public void		SetName( string _name )
	{
		m_TagetName = _name;
	}
	#endregion
	
	#region Recv Function...
	private void RecvInfo( Packet _pac )
	{
		int result = _pac.ReadAsUInt08();

		// On FAILURE the result fields keep their previous values; any other code is read as a
		// found player.
		if( result == (byte)eResult.FAILURE )
		{
			Failure();
			return ;
		}

		Name		= _pac.ReadAsString( 60 );
		Server_UID	= _pac.ReadAsUInt32();
		RoomNum		= (int)_pac.ReadAsUInt32();

		Success();
	}
	#endregion
}
