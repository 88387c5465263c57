/*
 * Sends an account-withdrawal request with the network key while a spinner shows. It then routes
 * the reply's result byte to the success or failure callbacks.
 */
using UnityEngine;

public class NetComponent_Secession : EventComponent_SuccessOrFailure
{
	#region System...
	public NetComponent_Secession() 
	{
		m_PacketListner.AddPacketProc( PacketType.SC_ANS_SECESSION, RecvResult );
    }
		
	protected override void OnComponent()
	{
		base.OnComponent();

		NetLoading.Inst.StartLoading();

		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = (int)PacketType.CS_REQ_SECESSION;
		pac.Write( NetworkManager.Network_Key );
		pac.Send();
	}
	#endregion

	#region Functions...
	public void		ReqSecession()
	{
		// Calls OnComponent directly, which also runs the base component step before sending.
		OnComponent();
	}
	#endregion

	#region Recv Function...
	
	// 결과
	private void RecvResult( Packet _pac )
	{		
		// The spinner is stopped before the result is checked, so every reply ends it.
		NetLoading.Inst.EndLoadingImmediately( false );

		int result = _pac.ReadAsUInt08();
		if( result == (byte)eResult.SUCCESS )
		{
			SuccessCallback.Invoke();
		}
		else if( result == (byte)eResult.FAILURE )
		{
			// Both FAILURE and unexpected values reach the failure callback with the raw result;
			// unexpected values are also logged.
			FailureCallbackResult.Invoke( result );
		}
		else
		{
			FailureCallbackResult.Invoke( result );
			DEBUG.Log( "반환값 오류 : NetComponent_Secession" );
		}
	}
	#endregion
}
