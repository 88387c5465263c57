/*
 * Runs the key exchange that sets up encryption of secure packets. The request carries no payload.
 * The server first sends two numbers and a security key, which NetworkManager turns into an
 * interim key and a secure key before it sets up its cipher. The client then sends back the
 * interim key and a security hash. A second reply carries a boolean that decides Success or
 * Failure.
 */
using UnityEngine;

/// <summary>
/// 보안 패킷 암호화를 위한 키를 받아옵니다.
/// </summary>
public class NetComponent_SecurityKey : EventComponent_SuccessOrFailure
{
	#region Members...
	/// <summary>
	/// Derived in RecvKey from the two server numbers and sent back to the server.
	/// </summary>
	private long		Iterimkey;		// 서버에서 보낸 imterimkey
	#endregion

	#region System...
	public NetComponent_SecurityKey() 
	{
		// Two separate handlers split the exchange: SC_ANS_INTERIMKEY carries the key material and
		// SC_ANS_KEY carries the final verdict.
		m_PacketListner.AddPacketProc( PacketType.SC_ANS_INTERIMKEY, RecvKey );
		m_PacketListner.AddPacketProc( PacketType.SC_ANS_KEY, RecvResult );
    }

	protected override void OnComponent()
	{
		base.OnComponent();

		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = (int)PacketType.CS_REQ_KEY;
		pac.Send();
		Debug.Log("CS_REQ_KEY send");
	}
	#endregion

	#region Functions...
	// 받아온 키를 확인하고 응답패킷 보냄
	private void RecvKey( Packet _pac )
	{
		// interimkey를 생성할 소수
		long prime1		= _pac.ReadAsInt64();
		long prime2		= _pac.ReadAsInt64();

		// 보안패킷 암호화에 사용할 키
		long securitykey		= _pac.ReadAsInt64();
		
		// Both keys must exist before the cipher is set up, and the cipher must be set up before
		// the hash is sent.
		Iterimkey				= NetworkManager.Inst.CreateInterimKey( prime1, prime2 );
		NetworkManager.Inst.CreateSecureKey( securitykey );

		NetworkManager.Inst.ARCFourInit();

		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = (int)PacketType.CS_REQ_INTERIMKEY;
		pac.Write( Iterimkey );
		pac.Write( NetworkManager.Inst.GetSecurityHash() );
		pac.Send();
	}

	// 결과
	private void RecvResult( Packet _pac )
	{
		// The final verdict is a single boolean: true calls Success and false calls Failure.
		bool result = _pac.ReadAsBoolean();

		if( result == true )
			Success();
		else
			Failure();

		Debug.Log( "result = " + result );
	}
	#endregion
}
