/*
 * Asks the server to change a penalized nickname and reports the answer through Success or
 * FailureCallbackResult.
 */
using UnityEngine;

public class NetComponent_PenaltyNickname : EventComponent_SuccessOrFailure
{
    public NetComponent_PenaltyNickname()
	{
		m_PacketListner.AddPacketProc( PacketType.SC_ANS_PENALTYNICKNAME, RecvPenaltyNickname );
	}

    /// <summary>
    /// 닉네임 변경 요청
    /// </summary>
    /// <param name="nickName">바꿀 닉넴</param>
    public void ReqPenaltyNickname( string nickName )
	{
		Packet pac	= new Packet();
		pac.Refresh();
		pac.Type = (ushort)PacketType.CS_REQ_PENALTYNICKNAME;
		pac.Write( NetworkManager.Network_Key );
		// The name is written at the same fixed width of 60 that the reply is read with.
		pac.Write( nickName, 60 );
		pac.Send();
	}

    void RecvPenaltyNickname(Packet pac)
    {
        pac.Refresh();
        int resultType = pac.ReadAsUInt08();

        // Any result other than SUCCESS, known or not, is passed on as a failure code.
        switch (resultType)
        {
			case (int)CHANGE_PENALTY_NICKNAME_RESULT.SUCCESS:
				{
                    string penaltyNickname = pac.ReadAsString(60);
					DEBUG.Log(penaltyNickname);

					Success();
				}
				break; ;

            default:
				{
					FailureCallbackResult(resultType);
				}
				break;
        }
    }
}
